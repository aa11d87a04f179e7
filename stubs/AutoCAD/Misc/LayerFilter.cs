// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.LayerManager
{
    public partial class LayerFilter
    {
        public LayerFilter() { }
        public virtual bool AllowDelete { get; set; }
        public virtual string Name { get; set; }
        public virtual Autodesk.AutoCAD.LayerManager.LayerFilterCollection NestedFilters { get; set; }
    }
}
