// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class AttributeCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId>
    {
        public AttributeCollection() { }
        public System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.DatabaseServices.ObjectId> GetEnumerator() => ((System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId>)System.Array.Empty<Autodesk.AutoCAD.DatabaseServices.ObjectId>()).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId AppendAttribute(Autodesk.AutoCAD.DatabaseServices.AttributeReference attributeReference) { return default; }
        public virtual int Count { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId this[int key] { get => default; set { } }
    }
}
