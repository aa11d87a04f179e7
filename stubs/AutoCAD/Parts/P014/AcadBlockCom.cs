// Stand-in for the AutoCAD API: members that part 014 calls, written from its callers.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;

namespace Autodesk.AutoCAD.StandIn
{
    public sealed partial class AcadBlockCom
    {
        /// <summary>
        /// An image of the file (its definition loaded and kept in the image dictionary under the file's name): lower-left
        /// corner at the insertion point, scaleFactor drawing units wide and as high as its pixels' proportion gives,
        /// turned by rotationAngle (radians) about that corner.
        /// </summary>
        public AcadRasterImage AddRaster(string imageFileName, double[] insertionPoint, double scaleFactor, double rotationAngle)
        {
            Database db = Block.Database;
            var def = new RasterImageDef { SourceFileName = imageFileName };
            def.Load();
            var images = (DBDictionary)db.Lookup(RasterImageDef.CreateImageDictionary(db));
            string name = System.IO.Path.GetFileNameWithoutExtension(imageFileName), key = name;
            for (int i = 1; images.Contains(key); i++) key = name + i;
            ObjectId defId = images.SetAt(key, def);

            Vector3d x = new Vector3d(scaleFactor, 0, 0).RotateBy(rotationAngle, Vector3d.ZAxis);
            Vector3d y = new Vector3d(0, scaleFactor * def.Size.Y / def.Size.X, 0).RotateBy(rotationAngle, Vector3d.ZAxis);
            var image = new RasterImage { ImageDefId = defId, ShowImage = true, Orientation = new CoordinateSystem3d(P(insertionPoint), x, y) };
            return (AcadRasterImage)Append(image);
        }
    }
}
