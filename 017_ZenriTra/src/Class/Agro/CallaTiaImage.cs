/*
 * Connects raster images in the drawing to the DorsaNia image routines. DoWaterShed hands the
 * image file to DorsaNia.AnImage, reads back each contour it reports, and draws it as a polyline
 * on layer AGRO_CLASS, mapping pixel coordinates into the image's drawing extents.
 * DoProcessForDiff passes two images to DorsaNia.EmWrap.Align and returns its bitmap and output
 * file with a placement point; failures land in LastError.
 */
using AnGdalNet;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using static Autodesk.AutoCAD.Geometry.Point2dCollection;

namespace ZenriTra.Class.Agro
{
    class CallaTiaImage
    {
        public static string LastError { get; private set; }

        public static void DoWaterShed(RasterImage cImage)
        {
            DorsaNia.AnImage.DoWaterShed(cImage.Path);

            var position = cImage.Position;
            var geoExtent = cImage.GeometricExtents;

            // Drawing units per pixel, e.g. a raster 100 units wide over 2000 pixels gives 0.05.
            double xScale = cImage.Width / cImage.ImageWidth;
            double yScale = cImage.Height / cImage.ImageHeight;

            int n = DorsaNia.AnImage.GetContours();
            List<Point2d> cPts = new List<Point2d>();
            for (int i = 0; i < n; i++)
            {
                var nSize = DorsaNia.AnImage.GetContourSizeAt(i);
                int x = 0, y = 0;
                // The list is reused and cleared for each contour so every polyline gets only its
                // own points.
                cPts.Clear();
                for (int j = 0; j < nSize; j++)
                {
                    DorsaNia.AnImage.GetContourPointAt(i, j, out x, out y);
                    // Pixel rows count down from the top while drawing Y grows upwards, so y is
                    // flipped: with 1000 rows, yScale 0.05 and MinPoint.Y 0, pixel y 200 maps to Y
                    // 40.
                    cPts.Add(new Point2d(geoExtent.MinPoint.X + x * xScale, geoExtent.MinPoint.Y + (cImage.ImageHeight - y) * yScale));
                }
                string csLayerNameRif = "AGRO_CLASS";
                // The layer call runs once per contour, just before that contour is drawn on it.
                AnpLayerMng.Create(csLayerNameRif, 1, out ObjectId id);
                AnpPromptMng.DrawPolyline(cPts, csLayerNameRif, true);
            }
        }

        internal static AnpCommon.Status DoProcessForDiff(RasterImage cImageA, RasterImage cImageB, out Bitmap cBitmap, out Point3d cAtPos, out string csOutFileName)
        {
            csOutFileName = string.Empty;
            cBitmap = null;
            cAtPos = new Point3d();
            try
            {                
                Point3d position1 = cImageA.Position;
                Point3d position2 = cImageB.Position;                

                // The target offsets B by dx = (B.X - A.X) - B.Width, e.g. A at X 0 and B at X 150
                // and 100 wide gives X 200, with Y lowered by B's height.
                double dx = position2.X - position1.X;
                dx -= cImageB.Width;
                Point3d ptDest = new Point3d(position2.X + dx, position2.Y - cImageB.Height, 0);
                // Align returning 0 is the only success; any other result is rethrown with
                // EmWrap.LastError, so it ends in this class's LastError, Error is returned and
                // cAtPos stays at the origin.
                if (DorsaNia.EmWrap.Align(cImageA.Path, cImageB.Path, out csOutFileName, out cBitmap) == 0)
                {
                    cAtPos = ptDest;
                    return AnpCommon.Status.Ok;
                }
                else
                {
                    throw new Exception(DorsaNia.EmWrap.LastError);
                }
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
            }
            return AnpCommon.Status.Error;
        }
    }
}
