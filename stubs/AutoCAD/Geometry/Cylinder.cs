// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Geometry
{
    public partial class Cylinder : Autodesk.AutoCAD.Geometry.Surface
    {
        public Cylinder() { }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d AxisOfSymmetry { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Origin { get; set; }
        public virtual double Radius { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d ReferenceAxis { get; set; }
    }
}
