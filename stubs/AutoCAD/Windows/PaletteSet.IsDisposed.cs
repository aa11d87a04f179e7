// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.

namespace Autodesk.AutoCAD.Windows
{
    public partial class PaletteSet
    {
        /// <summary>True once the set has been disposed.</summary>
        public bool IsDisposed => disposed;
    }
}
