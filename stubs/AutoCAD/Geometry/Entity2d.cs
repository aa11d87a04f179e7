// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Geometry
{
    public partial class Entity2d : Autodesk.AutoCAD.Runtime.RXObject
    {
        public Entity2d() { }
    }
}
