// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Geometry
{
    public partial class CircularArc2d : Autodesk.AutoCAD.Geometry.Curve2d
    {
        public CircularArc2d() { }
        public CircularArc2d(Autodesk.AutoCAD.Geometry.Point2d point2d, Autodesk.AutoCAD.Geometry.Point2d point2d1, Autodesk.AutoCAD.Geometry.Point2d point2d2) { }
        public virtual Autodesk.AutoCAD.Geometry.Point2d Center { get; set; }
        public virtual double EndAngle { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point2d[] IntersectWith(Autodesk.AutoCAD.Geometry.Line2d line2d) { return default; }
        public virtual bool IsClockWise { get; set; }
        public virtual double Radius { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector2d ReferenceVector { get; set; }
        public virtual double StartAngle { get; set; }
    }
}
