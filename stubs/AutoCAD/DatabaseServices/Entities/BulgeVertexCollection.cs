// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class BulgeVertexCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.BulgeVertex>
    {
        public BulgeVertexCollection() { }
        public System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.DatabaseServices.BulgeVertex> GetEnumerator() => ((System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.BulgeVertex>)System.Array.Empty<Autodesk.AutoCAD.DatabaseServices.BulgeVertex>()).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public virtual int Count { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.BulgeVertex this[int index] { get => default; set { } }
    }
}
