// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Database
    {
        private static long lastUnmanagedObject;
        private System.IntPtr unmanagedObject;

        /// <summary>
        /// A distinct, non-zero pointer for each database: part 031 keys its per-drawing caches
        /// (styles, vani, levels...) on it, loading again only when it changes.
        /// </summary>
        public override System.IntPtr UnmanagedObject
        {
            get
            {
                if (unmanagedObject == System.IntPtr.Zero)
                    unmanagedObject = new System.IntPtr(System.Threading.Interlocked.Increment(ref lastUnmanagedObject));
                return unmanagedObject;
            }
            set => unmanagedObject = value;
        }
    }
}
