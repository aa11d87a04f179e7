// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Windows
{
    public partial class PaneCollection
    {
        public PaneCollection() { }
        public virtual object this[int key] { get => default; set { } }
    }
}
