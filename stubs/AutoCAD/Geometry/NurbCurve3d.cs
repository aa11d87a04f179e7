// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Geometry
{
    public partial class NurbCurve3d : Autodesk.AutoCAD.Geometry.SplineEntity3d
    {
        public NurbCurve3d() { }
        public virtual Autodesk.AutoCAD.Geometry.Point3d ControlPointAt { get; set; }
        public virtual int Degree { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d FitPointAt { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.KnotCollection Knots { get; set; }
        public virtual int NumberOfControlPoints { get; set; }
        public virtual int NumberOfFitPoints { get; set; }
    }
}
