// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Geometry
{
    public partial class PointOnCurve2d : Autodesk.AutoCAD.Geometry.Entity2d
    {
        public PointOnCurve2d() { }
        public virtual double Parameter { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point2d Point { get; set; }
    }
}
