// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class RasterImage : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public RasterImage() { }
        public virtual void AssociateRasterDef(Autodesk.AutoCAD.DatabaseServices.RasterImageDef rasterImageDef) { }
        public virtual sbyte Brightness { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point2dCollection ClipBoundary { get; set; }
        public virtual sbyte Contrast { get; set; }
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId CreateImageDictionary() { return default; }
        public virtual object DisplayOptions { get; set; }
        public static void EnableReactors(bool flag) { }
        public virtual sbyte Fade { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point2dCollection GetClipBoundary() { return default; }
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId GetImageDictionary() { return default; }
        public virtual Autodesk.AutoCAD.Geometry.Matrix3d GetPixelToModelTransform() { return default; }
        /// <summary>The corners of the image's frame, in the drawing, closed (the first again at the end).</summary>
        public virtual Autodesk.AutoCAD.Geometry.Point3dCollection GetVertices()
        {
            Autodesk.AutoCAD.Geometry.CoordinateSystem3d o = Orientation;
            return new Autodesk.AutoCAD.Geometry.Point3dCollection(new[] { o.Origin, o.Origin + o.Xaxis, o.Origin + o.Xaxis + o.Yaxis, o.Origin + o.Yaxis, o.Origin });
        }
        public virtual double Height { get; set; }
        private Autodesk.AutoCAD.DatabaseServices.ObjectId imageDefId;
        /// <summary>The image's definition: setting it takes from the definition the pixel size, the file and a frame of that
        /// size at the origin (one drawing unit per pixel).</summary>
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId ImageDefId
        {
            get => imageDefId;
            set
            {
                imageDefId = value;
                if (!(value.Target is RasterImageDef def)) return;
                ImageWidth = def.Size.X;
                ImageHeight = def.Size.Y;
                Path = def.SourceFileName;
                Orientation = new Autodesk.AutoCAD.Geometry.CoordinateSystem3d(Autodesk.AutoCAD.Geometry.Point3d.Origin,
                    new Autodesk.AutoCAD.Geometry.Vector3d(def.Size.X, 0, 0), new Autodesk.AutoCAD.Geometry.Vector3d(0, def.Size.Y, 0));
            }
        }
        public virtual double ImageHeight { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector2d ImageSize { get; set; }
        public virtual bool ImageTransparency { get; set; }
        public virtual double ImageWidth { get; set; }
        public virtual bool IsClipped { get; set; }
        public virtual string Name { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.CoordinateSystem3d Orientation { get; set; }
        public virtual string Path { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Matrix3d PixelToModelTransform { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d Position { get; set; }
        public virtual double Rotation { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector2d Scale { get; set; }
        public virtual void SetClipBoundary() { }
        public virtual void SetImageDefinition() { }
        public virtual bool ShowImage { get; set; }
        public virtual double Width { get; set; }
    }
}
