/*
 * Three status values; Create is zero and the enum default.
 */
namespace ZenriTra.Class
{
    public enum AbStatus {
        Create,
        Append,
        GenI
    }
}
