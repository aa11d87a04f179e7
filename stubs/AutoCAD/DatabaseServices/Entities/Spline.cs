// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Spline : Autodesk.AutoCAD.DatabaseServices.Curve
    {
        public Spline() { }
        public Spline(Autodesk.AutoCAD.Geometry.Point3dCollection fitPoints, int order, double fitTolerance) { }
        public Spline(Autodesk.AutoCAD.Geometry.Point3dCollection fitPoints, Autodesk.AutoCAD.Geometry.Vector3d startTangent, Autodesk.AutoCAD.Geometry.Vector3d endTangent, int order, double fitTolerance) { }
        public Spline(int degree, bool rational, bool closed, bool periodic, Autodesk.AutoCAD.Geometry.Point3dCollection controlPoints, Autodesk.AutoCAD.Geometry.DoubleCollection knots, Autodesk.AutoCAD.Geometry.DoubleCollection weights, double controlPointTolerance, double knotTolerance) { }
        public virtual int Degree { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d GetControlPointAt() { return default; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d GetFitPointAt(int index) { return default; }
        public virtual int NumControlPoints { get; set; }
        public virtual int NumFitPoints { get; set; }
        public virtual object NurbsData { get; set; }
        public virtual void SetControlPointAt() { }
        public virtual void SetFitPointAt(int index, Autodesk.AutoCAD.Geometry.Point3d point3d) { }
        public virtual Autodesk.AutoCAD.DatabaseServices.Curve ToPolyline(bool flag, bool flag1) { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.SplineType Type { get; set; }
    }
}
