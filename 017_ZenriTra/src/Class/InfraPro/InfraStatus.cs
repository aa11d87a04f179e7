/*
 * Result codes where kError, not kOk, is zero and the default.
 */
namespace ZenriTra.Class.InfraPro
{
    public enum InfraStatus
    {
        kError,
        kOk,
        kBadParam
    }
}
