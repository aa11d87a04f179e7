// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A point of a curve with its parameter.</summary>
    public partial class PointOnCurve3d : Entity3d
    {
        public PointOnCurve3d() { }
        public PointOnCurve3d(Curve3d curve, double parameter) { Curve = curve; Parameter = parameter; Point = curve.EvaluatePoint(parameter); }

        public virtual Curve3d Curve { get; set; }
        public virtual double Parameter { get; set; }
        public virtual Point3d Point { get; set; }
        public virtual double GetParameter() => Parameter;
        public virtual Point3d GetPoint() => Point;
    }
}
