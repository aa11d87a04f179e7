// Stand-in for the AutoCAD COM objects: members that part 017 calls, written from its callers.
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;

namespace Autodesk.AutoCAD.StandIn
{
    public sealed partial class AcadBlockCom
    {
        /// <summary>
        /// Attaches the image file at the insertion point (x,y,z): its definition goes in the drawing's image dictionary
        /// (the file read for its pixel size), the image is scaleFactor wide, as high as its pixels' proportion gives,
        /// turned by rotation (radians) about the insertion point.
        /// </summary>
        public AcadRasterImage AddRaster(string imageFileName, double[] insertionPoint, double scaleFactor, double rotationAngle)
        {
            Database db = Block.Database;
            var def = new RasterImageDef { SourceFileName = imageFileName };
            def.Load();
            var dict = (DBDictionary)db.Lookup(RasterImageDef.CreateImageDictionary(db));
            string name = System.IO.Path.GetFileNameWithoutExtension(imageFileName), key = name;
            for (int i = 1; dict.Contains(key); i++) key = name + "_" + i;
            ObjectId defId = dict.SetAt(key, def);

            var u = new Vector3d(Math.Cos(rotationAngle), Math.Sin(rotationAngle), 0) * scaleFactor;
            var v = Vector3d.ZAxis.CrossProduct(u) * (def.Size.Y / def.Size.X);
            var image = new RasterImage { ImageDefId = defId, Name = key, Path = imageFileName, Orientation = new CoordinateSystem3d(P(insertionPoint), u, v), ShowImage = true };
            return (AcadRasterImage)Append(image);
        }
    }
}
