// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Geometry
{
    public partial class SplineEntity2d : Autodesk.AutoCAD.Geometry.Curve2d
    {
        public SplineEntity2d() { }
    }
}
