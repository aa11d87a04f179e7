// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public enum DocumentLockMode
    {
        NotLocked = 0,
        AutoWrite = 1,
        NotLockedOrAutoWrite = 2,
        Write = 4,
        ProtectedAutoWrite = 20,
        Read = 32,
        ExclusiveWrite = 64,
    }
}
