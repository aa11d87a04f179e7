// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class SubDMesh : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public SubDMesh() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.Solid3d ConvertToSolid(bool flag, bool flag1) { return default; }
        public virtual object FaceArray { get; set; }
        public virtual object GetFacePlane(Autodesk.AutoCAD.DatabaseServices.SubentityId subentityId) { return default; }
        public virtual int NumberOfFaces { get; set; }
        public virtual void SetSubDMesh(Autodesk.AutoCAD.Geometry.Point3dCollection point3dCollection, object value, int index) { }
        public virtual object Vertices { get; set; }
    }
}
