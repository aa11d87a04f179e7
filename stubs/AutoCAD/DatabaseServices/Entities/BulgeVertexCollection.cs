// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class BulgeVertexCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.BulgeVertex>
    {
        private readonly System.Collections.Generic.List<Autodesk.AutoCAD.DatabaseServices.BulgeVertex> items = new System.Collections.Generic.List<Autodesk.AutoCAD.DatabaseServices.BulgeVertex>();

        public BulgeVertexCollection() { }
        public System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.DatabaseServices.BulgeVertex> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public virtual int Count { get => items.Count; set { } }
        public virtual Autodesk.AutoCAD.DatabaseServices.BulgeVertex this[int index] { get => items[index]; set => items[index] = value; }
        public int Add(Autodesk.AutoCAD.DatabaseServices.BulgeVertex value) { items.Add(value); return items.Count - 1; }
    }
}
