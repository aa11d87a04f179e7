// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// The definition of an image file, kept in the drawing's image dictionary (ACAD_IMAGE_DICT in the named
    /// objects dictionary). Load reads the file's pixel size.
    /// </summary>
    public partial class RasterImageDef : Autodesk.AutoCAD.DatabaseServices.DBObject
    {
        private const string ImageDictionaryKey = "ACAD_IMAGE_DICT";

        public RasterImageDef() { }
        public virtual string ActiveFileName { get; set; }
        /// <summary>The drawing's image dictionary, made in the named objects dictionary when it is missing.</summary>
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId CreateImageDictionary(Autodesk.AutoCAD.DatabaseServices.Database database)
        {
            ObjectId id = GetImageDictionary(database);
            return id.IsNull ? NamedObjects(database).SetAt(ImageDictionaryKey, new DBDictionary()) : id;
        }
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId CreateImageDictionary() => CreateImageDictionary(HostApplicationServices.WorkingDatabase);
        /// <summary>The drawing's image dictionary, or ObjectId.Null when the drawing has none yet.</summary>
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId GetImageDictionary(Autodesk.AutoCAD.DatabaseServices.Database database)
        {
            DBDictionary nod = NamedObjects(database);
            return nod.Contains(ImageDictionaryKey) ? nod.GetAt(ImageDictionaryKey) : ObjectId.Null;
        }
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId GetImageDictionary() => GetImageDictionary(HostApplicationServices.WorkingDatabase);
        public virtual bool IsLoaded { get; set; }
        /// <summary>Reads the source file's size in pixels (and its resolution); a missing or unreadable file is refused.</summary>
        public virtual void Load()
        {
            string path = System.IO.Path.GetFullPath(SourceFileName);
            if (!System.IO.File.Exists(path)) throw new Runtime.Exception(Runtime.ErrorStatus.FileNotFound, "Image file not found: " + SourceFileName);
            try
            {
                using (var stream = System.IO.File.OpenRead(path))
                using (var image = System.Drawing.Image.FromStream(stream, false, false))
                {
                    Size = new Geometry.Vector2d(image.Width, image.Height);
                    if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
                        ResolutionMMPerPixel = new Geometry.Vector2d(25.4 / image.HorizontalResolution, 25.4 / image.VerticalResolution);
                }
            }
            catch (System.ArgumentException e) { throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "Not an image file: " + SourceFileName + " (" + e.Message + ")"); }
            ActiveFileName = path;
            IsLoaded = true;
        }
        public virtual int Resolution { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector2d ResolutionMMPerPixel { get; set; }
        public virtual int ResolutionUnits { get; set; }
        public virtual Autodesk.AutoCAD.Geometry.Vector2d Size { get; set; }
        public virtual string SourceFileName { get; set; }
        public virtual void Unload() { IsLoaded = false; }

        private static DBDictionary NamedObjects(Database database) => (DBDictionary)database.Lookup(database.NamedObjectsDictionaryId);
    }
}
