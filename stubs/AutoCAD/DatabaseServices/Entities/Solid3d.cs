// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Solid3d : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public Solid3d() { }
        public virtual double Area { get; set; }
        public virtual void BooleanOperation(Autodesk.AutoCAD.DatabaseServices.BooleanOperationType booleanOperationType, Autodesk.AutoCAD.DatabaseServices.Solid3d solid3d) { volume = null; }
        public virtual bool CheckInterference() { return default; }
        public virtual void ConvertToBrepAtSubentPaths() { }
        public virtual void CreateBox() { }
        /// <summary>Extrudes a region or closed curve along the vector: area times the vector's height over the profile.</summary>
        public virtual void CreateExtrudedSolid(Autodesk.AutoCAD.DatabaseServices.Entity entity, Autodesk.AutoCAD.Geometry.Vector3d vector3d, Autodesk.AutoCAD.DatabaseServices.SweepOptions sweepOptions)
        {
            double area; Autodesk.AutoCAD.Geometry.Vector3d normal;
            if (entity is Region region) { area = region.Area; normal = region.Normal; }
            else if (entity is Curve curve) { area = curve.Area; normal = curve.CurveNormal; }
            else { volume = null; return; }
            double height = normal.Length > 0 ? System.Math.Abs(vector3d.DotProduct(normal.GetNormal())) : vector3d.Length;
            volume = System.Math.Abs(area) * height;
        }
        public virtual void CreateFrustum() { }
        public virtual void CreateLoftedSolid(object[] objects, object[] objects1, object value, Autodesk.AutoCAD.DatabaseServices.LoftOptions loftOptions) { }
        public virtual void CreatePyramid() { }
        public virtual void CreateRevolvedSolid() { }
        public virtual void CreateSphere() { }
        public virtual void CreateSweptSolid(Autodesk.AutoCAD.DatabaseServices.Region region, Autodesk.AutoCAD.DatabaseServices.Curve curve, Autodesk.AutoCAD.DatabaseServices.SweepOptions sweepOptions) { }
        public virtual void CreateTorus() { }
        public virtual void CreateWedge() { }
        /// <summary>Extrudes the region by the height; without taper the volume is area times height.</summary>
        public virtual void Extrude(Autodesk.AutoCAD.DatabaseServices.Region region, double value, double value2) { volume = value2 == 0 ? System.Math.Abs(region.Area * value) : (double?)null; }
        public virtual void ExtrudeAlongPath() { }
        public virtual void ExtrudeFaces() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.Region GetSection() { return default; }
        public virtual Autodesk.AutoCAD.Colors.Color GetSubentityColor() { return default; }
        public virtual void Intersect() { }
        public virtual bool IsNull { get; set; }
        /// <summary>Volume of the solid as made by Extrude/CreateExtrudedSolid; other solids of the stand-in cannot be measured.</summary>
        public virtual Autodesk.AutoCAD.DatabaseServices.Solid3dMassProperties MassProperties =>
            volume.HasValue ? new Autodesk.AutoCAD.DatabaseServices.Solid3dMassProperties(volume.Value)
                : throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.NotApplicable, "The AutoCAD stand-in cannot measure this solid.");
        private double? volume;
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

    /// <summary>Mass properties of a solid (the members the callers read).</summary>
    public partial struct Solid3dMassProperties
    {
        public Solid3dMassProperties(double volume) : this() { Volume = volume; }
        public double Volume { get; }
    }
}
