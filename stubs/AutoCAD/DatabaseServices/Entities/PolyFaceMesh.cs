// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class PolyFaceMesh : Autodesk.AutoCAD.DatabaseServices.Entity, System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId>
    {
        public PolyFaceMesh() { }
        public System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.DatabaseServices.ObjectId> GetEnumerator() => ((System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId>)System.Array.Empty<Autodesk.AutoCAD.DatabaseServices.ObjectId>()).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
