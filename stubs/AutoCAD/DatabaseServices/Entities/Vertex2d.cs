// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Vertex2d : Autodesk.AutoCAD.DatabaseServices.Vertex
    {
        public Vertex2d() { }
        public virtual double Bulge { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Position { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.Vertex2dType VertexType { get; set; }
    }
}
