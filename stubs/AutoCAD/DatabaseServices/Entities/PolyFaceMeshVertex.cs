// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class PolyFaceMeshVertex : Autodesk.AutoCAD.DatabaseServices.Vertex
    {
        public PolyFaceMeshVertex() { }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Position { get; set; }
    }
}
