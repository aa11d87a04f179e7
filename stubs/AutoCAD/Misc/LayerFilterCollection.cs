// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.LayerManager
{
    public partial class LayerFilterCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.LayerManager.LayerFilter>
    {
        public LayerFilterCollection() { }
        public System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.LayerManager.LayerFilter> GetEnumerator() => ((System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.LayerManager.LayerFilter>)System.Array.Empty<Autodesk.AutoCAD.LayerManager.LayerFilter>()).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public virtual int Count { get; set; }
        public virtual void Remove(Autodesk.AutoCAD.LayerManager.LayerFilter layerFilter) { }
        public virtual Autodesk.AutoCAD.LayerManager.LayerFilter this[int index] { get => default; set { } }
    }
}
