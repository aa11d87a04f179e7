// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Solid3d : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public Solid3d() { }
        public virtual double Area { get; set; }
        public virtual void BooleanOperation(Autodesk.AutoCAD.DatabaseServices.BooleanOperationType booleanOperationType, Autodesk.AutoCAD.DatabaseServices.Solid3d solid3d) { }
        public virtual bool CheckInterference() { return default; }
        public virtual void ConvertToBrepAtSubentPaths() { }
        public virtual void CreateBox() { }
        public virtual void CreateExtrudedSolid(Autodesk.AutoCAD.DatabaseServices.Entity entity, Autodesk.AutoCAD.Geometry.Vector3d vector3d, Autodesk.AutoCAD.DatabaseServices.SweepOptions sweepOptions) { }
        public virtual void CreateFrustum() { }
        public virtual void CreateLoftedSolid(object[] objects, object[] objects1, object value, Autodesk.AutoCAD.DatabaseServices.LoftOptions loftOptions) { }
        public virtual void CreatePyramid() { }
        public virtual void CreateRevolvedSolid() { }
        public virtual void CreateSphere() { }
        public virtual void CreateSweptSolid(Autodesk.AutoCAD.DatabaseServices.Region region, Autodesk.AutoCAD.DatabaseServices.Curve curve, Autodesk.AutoCAD.DatabaseServices.SweepOptions sweepOptions) { }
        public virtual void CreateTorus() { }
        public virtual void CreateWedge() { }
        public virtual void Extrude(Autodesk.AutoCAD.DatabaseServices.Region region, double value, double value2) { }
        public virtual void ExtrudeAlongPath() { }
        public virtual void ExtrudeFaces() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.Region GetSection() { return default; }
        public virtual Autodesk.AutoCAD.Colors.Color GetSubentityColor() { return default; }
        public virtual void Intersect() { }
        public virtual bool IsNull { get; set; }
        public virtual object MassProperties { get; set; }
        public virtual void OffsetBody() { }
        public virtual void OffsetFaces() { }
        public virtual bool RecordHistory { get; set; }
        public virtual void Revolve() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.Solid3d[] Separate() { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.Solid3d[] SeparateBody() { return default; }
        public virtual void SetSubentityColor() { }
        public virtual bool ShowHistory { get; set; }
        public virtual Autodesk.AutoCAD.DatabaseServices.Solid3d Slice(Autodesk.AutoCAD.Geometry.Plane plane, bool flag) { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.Solid3d SliceByPlane() { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.Solid3d SliceBySurface() { return default; }
        public virtual void Subtract() { }
        public virtual void Union() { }
    }
}
