// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Base of the host objects that can be disposed.</summary>
    public partial class DisposableWrapper : System.IDisposable
    {
        public DisposableWrapper() { }

        public virtual bool AutoDelete { get; set; } = true;
        public virtual bool IsDisposed { get; protected set; }
        public virtual System.IntPtr UnmanagedObject { get; set; }

        public virtual void Dispose()
        {
            IsDisposed = true;
        }
    }
}
