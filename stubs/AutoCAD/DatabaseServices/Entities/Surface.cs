// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Surface : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public Surface() { }
        public virtual Autodesk.AutoCAD.Geometry.Point3d ClosestPointTo() { return default; }
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId CreateLoftedSurface() { return default; }
        public virtual void Explode() { }
        public virtual Autodesk.AutoCAD.Geometry.Point2d ParameterOf() { return default; }
    }
}
