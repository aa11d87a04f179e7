// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Face : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public Face() { }
        public Face(Autodesk.AutoCAD.Geometry.Point3d point3d, Autodesk.AutoCAD.Geometry.Point3d point3d1, Autodesk.AutoCAD.Geometry.Point3d point3d2, bool flag, bool flag4, bool flag5, bool flag6) { }
        public virtual double Area { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.BoundBlock3d BoundBlock { get; set; }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.Brep Brep { get; set; }
        public virtual double GetArea() { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.Surface GetSurface() { return default; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d GetVertexAt(int index) { return default; }
        public virtual bool IsEdgeVisibleAt { get; set; }
        public virtual bool IsOrientToSurface { get; set; }
        public virtual Autodesk.AutoCAD.BoundaryRepresentation.FaceLoopCollection Loops { get; set; }
        public virtual void MakeEdgeInvisibleAt() { }
        public virtual void MakeEdgeVisibleAt() { }
        public virtual void SetVertexAt() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.FullSubentityPath SubentityPath { get; set; }
    }
}
