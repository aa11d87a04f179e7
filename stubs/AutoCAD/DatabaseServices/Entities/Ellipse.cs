// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Ellipse : Autodesk.AutoCAD.DatabaseServices.Curve
    {
        public Ellipse() { }
        public Ellipse(Autodesk.AutoCAD.Geometry.Point3d point3d, Autodesk.AutoCAD.Geometry.Vector3d vector3d, Autodesk.AutoCAD.Geometry.Vector3d vector3d2, double value, double value4, double value5) { }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Center { get; set; }
        public virtual double EndAngle { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d MajorAxis { get; set; }
        public virtual double MajorRadius { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d MinorAxis { get; set; }
        public virtual double MinorRadius { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector3d Normal { get; set; }
        public virtual double RadiusRatio { get; set; }
        public virtual void Set() { }
        public virtual double StartAngle() { return default; }
    }
}
