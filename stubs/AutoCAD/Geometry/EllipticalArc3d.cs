// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Geometry
{
    public partial class EllipticalArc3d : Autodesk.AutoCAD.Geometry.Curve3d
    {
        public EllipticalArc3d() { }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Center { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d MajorAxis { get; set; }
        public virtual double MajorRadius { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d MinorAxis { get; set; }
        public virtual double MinorRadius { get; set; }
    }
}
