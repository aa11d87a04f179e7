// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.LayerManager
{
    public partial class LayerFilterTree
    {
        public LayerFilterTree() { }
        public virtual Autodesk.AutoCAD.LayerManager.LayerFilter Root { get; set; }
    }
}
