// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Geometry
{
    public partial class EllipticalArc2d : Autodesk.AutoCAD.Geometry.Curve2d
    {
        public EllipticalArc2d() { }
        public virtual Autodesk.AutoCAD.Geometry.Point2d Center { get; set; }
        public virtual double EndAngle { get; set; }
        public virtual bool IsClockWise { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector2d MajorAxis { get; set; }
        public virtual double MajorRadius { get; set; }
        public virtual double MinorRadius { get; set; }
        public virtual double StartAngle { get; set; }
    }
}
