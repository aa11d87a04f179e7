// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Geometry
{
    public partial class Curve2dCollection : Runtime.StandInCollection<Curve2d>
    {
        public Curve2dCollection() { }
    }
}
