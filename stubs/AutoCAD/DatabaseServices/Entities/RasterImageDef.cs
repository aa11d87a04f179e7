// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class RasterImageDef : Autodesk.AutoCAD.DatabaseServices.DBObject
    {
        public RasterImageDef() { }
        public virtual string ActiveFileName { get; set; }
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId CreateImageDictionary(Autodesk.AutoCAD.DatabaseServices.Database database) { return default; }
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId CreateImageDictionary() { return default; }
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId GetImageDictionary(Autodesk.AutoCAD.DatabaseServices.Database database) { return default; }
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId GetImageDictionary() { return default; }
        public virtual bool IsLoaded { get; set; }
        public virtual void Load() { }
        public virtual int Resolution { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector2d ResolutionMMPerPixel { get; set; }
        public virtual int ResolutionUnits { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector2d Size { get; set; }
        public virtual string SourceFileName { get; set; }
        public virtual void Unload() { }
    }
}
