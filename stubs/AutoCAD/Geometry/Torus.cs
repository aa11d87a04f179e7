// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Geometry
{
    public partial class Torus : Autodesk.AutoCAD.Geometry.Surface
    {
        public Torus() { }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d AxisOfSymmetry { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Center { get; set; }
        public virtual double MajorRadius { get; set; }
        public virtual double MinorRadius { get; set; }
    }
}
