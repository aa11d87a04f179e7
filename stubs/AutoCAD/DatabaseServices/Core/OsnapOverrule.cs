// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class OsnapOverrule : Autodesk.AutoCAD.Runtime.Overrule
    {
        public OsnapOverrule() { }
        public virtual void GetObjectSnapPoints(Autodesk.AutoCAD.DatabaseServices.Entity entity, Autodesk.AutoCAD.DatabaseServices.ObjectSnapModes objectSnapModes, System.IntPtr intPtr, Autodesk.AutoCAD.Geometry.Point3d point3d, Autodesk.AutoCAD.Geometry.Point3d point3d4, Autodesk.AutoCAD.Geometry.Matrix3d matrix3d, Autodesk.AutoCAD.Geometry.Point3dCollection point3dCollection, Autodesk.AutoCAD.Geometry.IntegerCollection integerCollection) { }
    }
}
