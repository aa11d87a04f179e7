// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class BulgeVertex
    {
        public BulgeVertex() { }
        public BulgeVertex(Autodesk.AutoCAD.Geometry.Point2d vertex, double bulge) { Vertex = vertex; Bulge = bulge; }
        public virtual double Bulge { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point2d Vertex { get; set; }
    }
}
