/*
 * Defines status codes for results of interface calls.
 */
namespace RBInterface
{
    public enum RBStatus
    {
        eOk,
        eError,
        eFailConnection,
        eBadLogin,
        eCancel,
        eBadParameter
    }
}
