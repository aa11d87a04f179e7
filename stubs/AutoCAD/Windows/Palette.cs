// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>One tab of a PaletteSet, holding the control added with it.</summary>
    public partial class Palette
    {
        public Palette() { }
        public virtual string Name { get; set; }
        /// <summary>The control shown on the tab (not part of the API: the stand-in keeps it here).</summary>
        internal System.Windows.Forms.Control Content { get; set; }
    }
}
