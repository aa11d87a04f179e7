/*
 * Stores where a raster image sits in the drawing (Position), its size in drawing units (Width,
 * Height) and in pixels (ImageWidth, ImageHeight), and converts drawing points to pixel indices.
 * The values come from one of three readers: drawing-dictionary keys with the REFLECTANCE_ prefix,
 * the same keys with the DSM_ prefix, or DSM_ xdata strings on a given RasterImage. Each reader
 * stops at the first key it cannot read and returns false, so properties assigned before that
 * point keep their new values. GetPixelCoord divides by Width and Height, so a reader should
 * succeed before it is called.
 */
using static ZenriTra.AnpCommon;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using acadApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace ZenriTra
{
    public class CAnImageParameters
    {

        /// <summary>
        /// Zeroed sizes mark the object as not yet loaded; pixel conversion before a successful
        /// read would divide by zero.
        /// </summary>
        public CAnImageParameters()
        {
            Position = Point3d.Origin;
            Width = 0;
            Height = 0;
            ImageWidth = 0;
            ImageHeight = 0;
         }

        public bool ReadFromDictionary()
        {
            // dTmp is reused for each size key, and each property is set only after its own read
            // succeeds.
            double dTmp = 0;
            double dX = 0;
            double dY = 0;
            double dZ = 0;
            if (!AnpPromptMng.ReadFromDbDictionaryAsDouble("REFLECTANCE_IMAGE_POSITION_X", ref dX))
                return false;
            if (!AnpPromptMng.ReadFromDbDictionaryAsDouble("REFLECTANCE_IMAGE_POSITION_Y", ref dY))
                return false;
            if (!AnpPromptMng.ReadFromDbDictionaryAsDouble("REFLECTANCE_IMAGE_POSITION_Z", ref dZ))
                return false;
            // Position is built only after all three coordinates were read.
            Position = new Point3d(dX, dY, dZ);
            if (!AnpPromptMng.ReadFromDbDictionaryAsDouble("REFLECTANCE_IMAGE_WIDTH", ref dTmp))
                return false;
            Width = dTmp;
            if (!AnpPromptMng.ReadFromDbDictionaryAsDouble("REFLECTANCE_IMAGE_HEIGHT", ref dTmp))
                return false;
            Height = dTmp;
            if (!AnpPromptMng.ReadFromDbDictionaryAsDouble("REFLECTANCE_IMAGE_IM_WIDTH", ref dTmp))
                return false;
            ImageWidth = dTmp;
            if (!AnpPromptMng.ReadFromDbDictionaryAsDouble("REFLECTANCE_IMAGE_IM_HEIGHT", ref dTmp))
                return false;
            ImageHeight = dTmp;
            return true;
               
        }

        /// <summary>
        /// Same key order and partial-update behaviour as ReadFromDictionary, but with the DSM_ key
        /// prefix.
        /// </summary>
        public bool ReadDSMFromDictionary()
        {
            double dTmp = 0;
            double dX = 0;
            double dY = 0;
            double dZ = 0;
            
            if (!AnpPromptMng.ReadFromDbDictionaryAsDouble("DSM_IMAGE_POSITION_X", ref dX))
                return false;
            if (!AnpPromptMng.ReadFromDbDictionaryAsDouble("DSM_IMAGE_POSITION_Y", ref dY))
                return false;
            if (!AnpPromptMng.ReadFromDbDictionaryAsDouble("DSM_IMAGE_POSITION_Z", ref dZ))
                return false;
            Position = new Point3d(dX, dY, dZ);
            if (!AnpPromptMng.ReadFromDbDictionaryAsDouble("DSM_IMAGE_WIDTH", ref dTmp))
                return false;
            Width = dTmp;
            if (!AnpPromptMng.ReadFromDbDictionaryAsDouble("DSM_IMAGE_HEIGHT", ref dTmp))
                return false;
            Height = dTmp;
            if (!AnpPromptMng.ReadFromDbDictionaryAsDouble("DSM_IMAGE_IM_WIDTH", ref dTmp))
                return false;
            ImageWidth = dTmp;
            if (!AnpPromptMng.ReadFromDbDictionaryAsDouble("DSM_IMAGE_IM_HEIGHT", ref dTmp))
                return false;
            ImageHeight = dTmp;
            return true;

        }

        /// <summary>
        /// Reads the DSM_ values as strings from the image's xdata under the "DSM" application name
        /// and parses each with double.TryParse, so both a missing entry and text that does not
        /// parse as a number return false.
        /// </summary>
        public bool ReadDSMFromDictionary(RasterImage cImage)
        {
            double dTmp = 0;
            double dX = 0;
            double dY = 0;
            double dZ = 0;
            double _dx;
            double _dy;
            double _dz;
            string sTmp;
            if (!Program.AnpDocument.Database.GetXData(cImage.ObjectId, "DSM", "DSM_IMAGE_POSITION_X", out sTmp))
                return false;
            if (!double.TryParse(sTmp, out _dx))
                return false;
            dX = _dx;
            if (!Program.AnpDocument.Database.GetXData(cImage.ObjectId, "DSM", "DSM_IMAGE_POSITION_Y", out sTmp))
                return false;
            if (!double.TryParse(sTmp, out _dy))
                return false;
            dY = _dy;
            if (!Program.AnpDocument.Database.GetXData(cImage.ObjectId, "DSM", "DSM_IMAGE_POSITION_Z", out sTmp))
                return false;
            if (!double.TryParse(sTmp, out _dz))
                return false;
            dZ = _dz;
            // Position is assigned only once X, Y and Z have all parsed.
            Position = new Point3d(dX, dY, dZ);
            if (!Program.AnpDocument.Database.GetXData(cImage.ObjectId, "DSM", "DSM_IMAGE_WIDTH", out sTmp))
                return false;
            if (!double.TryParse(sTmp, out dTmp))
                return false;
            Width = dTmp;
            if (!Program.AnpDocument.Database.GetXData(cImage.ObjectId, "DSM", "DSM_IMAGE_HEIGHT", out sTmp))
                return false;
            if (!double.TryParse(sTmp, out dTmp))
                return false;
            Height = dTmp;
            if (!Program.AnpDocument.Database.GetXData(cImage.ObjectId, "DSM", "DSM_IMAGE_IM_WIDTH", out sTmp))
                return false;
            if (!double.TryParse(sTmp, out dTmp))
                return false;
            ImageWidth = dTmp;
            if (!Program.AnpDocument.Database.GetXData(cImage.ObjectId, "DSM", "DSM_IMAGE_IM_HEIGHT", out sTmp))
                return false;
            if (!double.TryParse(sTmp, out dTmp))
                return false;
            ImageHeight = dTmp;
            return true;

        }

        public Autodesk.AutoCAD.Geometry.Point3d Position { get; set; }
        public double Width { get; set; }

        public double Height { get; set; }

        public double ImageWidth { get; set; }

        public double ImageHeight { get; set; }


        /// <summary>
        /// Scales the point linearly from drawing units to pixels. Y is negated so points below the
        /// origin give positive row numbers. Example: Width 100, ImageWidth 1000, X 25 gives column
        /// 250; Height 60, ImageHeight 600, Y -30 gives row 300.
        /// </summary>
        internal AnpCommon.Status GetPixelCoord(Point3d cCurPos, out int nX, out int nY)
        {

            nX = 0;
            nY = 0;

            double dX = (cCurPos.X / Width) * ImageWidth;
            double dY = -(cCurPos.Y / Height) * ImageHeight;

            // The cast truncates toward zero, so a value such as -0.4 becomes 0 and passes the
            // range check below.
            nX = (int)dX;
            nY = (int)dY;
            // Accepted columns run from 0 up to and including ImageWidth; rows are checked the
            // same way against ImageHeight.
            if ((nX > ImageWidth) || (nX < 0))
            {
                return Status.Error;
            }

            if ((nY > ImageHeight) || (nY < 0))
            {
                return Status.Error;
            }

            return Status.Ok;
        }

        /// <summary>
        /// Same conversion, but it takes the sizes from the given raster rather than from this
        /// object's properties.
        /// </summary>
        internal AnpCommon.Status GetPixelCoord(RasterImage cRaster, Point3d cCurPos, out int nX, out int nY)
        {

            nX = 0;
            nY = 0;

            double dX = (cCurPos.X / cRaster.Width) * cRaster.ImageWidth;
            double dY = -(cCurPos.Y / cRaster.Height) * cRaster.ImageHeight;

            nX = (int)dX;
            nY = (int)dY;
            if ((nX > cRaster.ImageWidth) || (nX < 0))
            {
                return Status.Error;
            }

            if ((nY > cRaster.ImageHeight) || (nY < 0))
            {
                return Status.Error;
            }

            return Status.Ok;
        }

        internal AnpCommon.Status GetScreenCoord(int nX, int nY, out Point3d cCurPos)
        {

            cCurPos = new Point3d(0, 0, 0);

            return Status.Ok;
        }

    }
}
