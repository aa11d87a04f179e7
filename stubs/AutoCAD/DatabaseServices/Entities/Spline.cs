// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Spline : Autodesk.AutoCAD.DatabaseServices.Curve
    {
        public Spline() { }
        /// <summary>
        /// A spline through its fit points: degree 1 is the polyline through them, a higher degree the (uniform)
        /// Catmull-Rom curve through them; the parameter runs from 0 at the first fit point to n-1 at the last.
        /// </summary>
        public Spline(Autodesk.AutoCAD.Geometry.Point3dCollection fitPoints, int order, double fitTolerance)
        {
            fit = new System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d>(fitPoints.Cast<Autodesk.AutoCAD.Geometry.Point3d>());
            Degree = order;
        }
        public Spline(Autodesk.AutoCAD.Geometry.Point3dCollection fitPoints, Autodesk.AutoCAD.Geometry.Vector3d startTangent, Autodesk.AutoCAD.Geometry.Vector3d endTangent, int order, double fitTolerance) : this(fitPoints, order, fitTolerance) { }
        private System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d> fit = new System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d>();
        public override double EndParam => System.Math.Max(0, fit.Count - 1);
        public override Autodesk.AutoCAD.Geometry.Point3d GetPointAtParameter(double parameter)
        {
            if (fit.Count < 2) throw NotHere("GetPointAtParameter");
            CheckParameter(parameter);
            int i = System.Math.Min((int)System.Math.Floor(parameter), fit.Count - 2);
            double t = parameter - i;
            Autodesk.AutoCAD.Geometry.Point3d p1 = fit[i], p2 = fit[i + 1];
            if (Degree <= 1) return p1 + (p2 - p1) * t;
            Autodesk.AutoCAD.Geometry.Point3d p0 = i > 0 ? fit[i - 1] : p1, p3 = i + 2 < fit.Count ? fit[i + 2] : p2;
            Autodesk.AutoCAD.Geometry.Vector3d m1 = (p2 - p0) * 0.5, m2 = (p3 - p1) * 0.5;
            double t2 = t * t, t3 = t2 * t;
            return p1 + (p2 - p1) * (3 * t2 - 2 * t3) + m1 * (t3 - 2 * t2 + t) + m2 * (t3 - t2);
        }
        public override void TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d m) { fit = fit.Select(p => p.TransformBy(m)).ToList(); NotifyModified(); }
        protected override void CloneMembers(DBObject source) => fit = new System.Collections.Generic.List<Autodesk.AutoCAD.Geometry.Point3d>(fit);
        public Spline(int degree, bool rational, bool closed, bool periodic, Autodesk.AutoCAD.Geometry.Point3dCollection controlPoints, Autodesk.AutoCAD.Geometry.DoubleCollection knots, Autodesk.AutoCAD.Geometry.DoubleCollection weights, double controlPointTolerance, double knotTolerance) { }
        public virtual int Degree { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d GetControlPointAt() { return default; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d GetFitPointAt(int index) => fit[index];
        public virtual int NumControlPoints { get; set; }
        public virtual int NumFitPoints => fit.Count;
        public virtual object NurbsData { get; set; }
        public virtual void SetControlPointAt() { }
        public virtual void SetFitPointAt(int index, Autodesk.AutoCAD.Geometry.Point3d point3d) { fit[index] = point3d; NotifyModified(); }
        public virtual Autodesk.AutoCAD.DatabaseServices.Curve ToPolyline(bool flag, bool flag1) { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.SplineType Type { get; set; }
    }
}
