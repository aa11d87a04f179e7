// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Geometry
{
    public partial class Sphere : Autodesk.AutoCAD.Geometry.Surface
    {
        public Sphere() { }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Center { get; set; }
        public virtual double Radius { get; set; }
    }
}
