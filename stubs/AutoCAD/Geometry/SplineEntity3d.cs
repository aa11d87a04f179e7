// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Geometry
{
    public partial class SplineEntity3d : Autodesk.AutoCAD.Geometry.Curve3d
    {
        public SplineEntity3d() { }
    }
}
