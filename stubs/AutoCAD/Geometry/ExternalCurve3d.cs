// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Geometry
{
    public partial class ExternalCurve3d : Autodesk.AutoCAD.Geometry.Curve3d
    {
        public ExternalCurve3d() { }
        public virtual Autodesk.AutoCAD.Geometry.Curve3d NativeCurve { get; set; }
    }
}
