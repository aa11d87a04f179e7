// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class DynamicBlockReferencePropertyCollection : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.DynamicBlockReferenceProperty>
    {
        public DynamicBlockReferencePropertyCollection() { }
        public System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.DatabaseServices.DynamicBlockReferenceProperty> GetEnumerator() => ((System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.DynamicBlockReferenceProperty>)System.Array.Empty<Autodesk.AutoCAD.DatabaseServices.DynamicBlockReferenceProperty>()).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public virtual int Count { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.DynamicBlockReferenceProperty this[int key] { get => default; set { } }
    }
}
