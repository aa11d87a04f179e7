// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Vertex : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public Vertex() { }
        public virtual object Edges { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Point { get; set; }
    }
}
