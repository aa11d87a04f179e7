// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Geometry
{
    public partial class NurbCurve2d : Autodesk.AutoCAD.Geometry.SplineEntity2d
    {
        public NurbCurve2d() { }
        public virtual int Degree { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point2d GetControlPointAt(int index) { return default; }
        public virtual double GetKnotAt(int index) { return default; }
        public virtual double GetWeightAt(int index) { return default; }
        public virtual bool IsClosed() { return default; }
        public virtual bool IsRational { get; set; }
        public virtual int NumControlPoints { get; set; }
        public virtual int NumKnots { get; set; }
        public virtual int NumWeights { get; set; }
    }
}
