// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Polyline2d : Autodesk.AutoCAD.DatabaseServices.Curve, System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId>
    {
        public Polyline2d() { }
        public System.Collections.Generic.IEnumerator<Autodesk.AutoCAD.DatabaseServices.ObjectId> GetEnumerator() => ((System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId>)System.Array.Empty<Autodesk.AutoCAD.DatabaseServices.ObjectId>()).GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId AppendVertex() { return default; }
        public virtual double Elevation { get; set; }
        public virtual double Length { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d Normal { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.Poly2dType PolyType { get; set; }
    }
}
