using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AnJobs;
using AnGeoAffine = ReMap.AnGeoAffine;

namespace Norrimex
{
    /// <summary>
    /// Letture delle entità del disegno e georeferenziazione delle immagini per l'esportazione e l'importazione
    /// Google Earth (AnWgs84CoordMng).
    /// </summary>
    partial class AnPromptMng
    {
        /// <summary>
        /// I quattro vertici dell'immagine raster nell'ordine BL, TL, TR, BR (basso-sinistra, alto-sinistra,
        /// alto-destra, basso-destra).
        /// </summary>
        public bool GetImageStreachPoints(long nImageId, out List<AnPoint3d> cPoints)
        {
            cPoints = new List<AnPoint3d>();
            DBObject cEntity;
            if (!GetEntityById(nImageId, out cEntity) || !(cEntity is RasterImage))
                return false;
            CoordinateSystem3d cOrient = ((RasterImage)cEntity).Orientation;
            Point3d[] acCorners = { cOrient.Origin, cOrient.Origin + cOrient.Yaxis, cOrient.Origin + cOrient.Xaxis + cOrient.Yaxis, cOrient.Origin + cOrient.Xaxis };
            foreach (Point3d p in acCorners)
                cPoints.Add(new AnPoint3d(p.X, p.Y, p.Z));
            return true;
        }

        /// <summary>
        /// Applica all'immagine la rototraslazione con scala calcolata (origine e versori trasformati).
        /// </summary>
        public bool GeorefImage(long nImageId, AnGeoAffine cAffine)
        {
            ObjectId cImageId = GetObjectId(nImageId);
            Document doc = ActiveDocument;
            using (LockIfNeeded(doc))
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                Entity cImage = tr.GetObject(cImageId, OpenMode.ForWrite) as Entity;
                if (cImage == null)
                    return false;
                double x0 = 0, y0 = 0, x1 = 1, y1 = 0, x2 = 0, y2 = 1;
                cAffine.ApplyTo(ref x0, ref y0);
                cAffine.ApplyTo(ref x1, ref y1);
                cAffine.ApplyTo(ref x2, ref y2);
                Matrix3d cMat = new Matrix3d(new double[] {
                    x1 - x0, x2 - x0, 0, x0,
                    y1 - y0, y2 - y0, 0, y0,
                    0, 0, 1, 0,
                    0, 0, 0, 1 });
                cImage.TransformBy(cMat);
                tr.Commit();
            }
            return true;
        }

        /// <summary>Indice colore dell'entità (256 = DaLayer).</summary>
        public int GetColorByEntityId(long nId)
        {
            DBObject cEntity;
            if (!GetEntityById(nId, out cEntity) || !(cEntity is Entity))
                return 256;
            return ((Entity)cEntity).ColorIndex;
        }

        /// <summary>Il nome Dxf del tipo dell'entità (LINE, TEXT, LWPOLYLINE, POLYLINE, CIRCLE, IMAGE ...).</summary>
        public string GetEntityType(long nId)
        {
            DBObject cEntity;
            if (!GetEntityById(nId, out cEntity))
                return "";
            return cEntity.GetRXClass().DxfName;
        }

        public bool GetPointsFromLineId(long nId, out AnPoint3d cStart, out AnPoint3d cEnd)
        {
            cStart = new AnPoint3d();
            cEnd = new AnPoint3d();
            DBObject cEntity;
            if (!GetEntityById(nId, out cEntity) || !(cEntity is Line))
                return false;
            Line cLine = (Line)cEntity;
            cStart = new AnPoint3d(cLine.StartPoint.X, cLine.StartPoint.Y, cLine.StartPoint.Z);
            cEnd = new AnPoint3d(cLine.EndPoint.X, cLine.EndPoint.Y, cLine.EndPoint.Z);
            return true;
        }

        public AnPoint3d GetTextPositionFromId(long nId)
        {
            DBObject cEntity;
            if (!GetEntityById(nId, out cEntity) || !(cEntity is DBText))
                return new AnPoint3d();
            Point3d p = ((DBText)cEntity).Position;
            return new AnPoint3d(p.X, p.Y, p.Z);
        }

        public bool GetCircleFromId(long nId, out AnPoint3d cCenter, out double dRadius)
        {
            cCenter = new AnPoint3d();
            dRadius = 0;
            DBObject cEntity;
            if (!GetEntityById(nId, out cEntity) || !(cEntity is Circle))
                return false;
            Circle cCircle = (Circle)cEntity;
            cCenter = new AnPoint3d(cCircle.Center.X, cCircle.Center.Y, cCircle.Center.Z);
            dRadius = cCircle.Radius;
            return true;
        }

        /// <summary>
        /// Il file dell'immagine raster (dalla sua definizione), il punto di inserimento e le dimensioni nel disegno.
        /// </summary>
        public bool GetRasterImageFromId(long nId, out string csUrl, out AnPoint3d cInsertPoint, out double dWidth, out double dHeight)
        {
            csUrl = "";
            cInsertPoint = new AnPoint3d();
            dWidth = dHeight = 0;
            DBObject cEntity;
            if (!GetEntityById(nId, out cEntity) || !(cEntity is RasterImage))
                return false;
            RasterImage cImage = (RasterImage)cEntity;
            DBObject cDef;
            if (!GetEntityById(cImage.ImageDefId, out cDef) || !(cDef is RasterImageDef))
                return false;
            RasterImageDef cImageDef = (RasterImageDef)cDef;
            csUrl = string.IsNullOrEmpty(cImageDef.ActiveFileName) ? cImageDef.SourceFileName : cImageDef.ActiveFileName;
            CoordinateSystem3d cOrient = cImage.Orientation;
            cInsertPoint = new AnPoint3d(cOrient.Origin.X, cOrient.Origin.Y, cOrient.Origin.Z);
            dWidth = cOrient.Xaxis.Length;
            dHeight = cOrient.Yaxis.Length;
            return !string.IsNullOrEmpty(csUrl);
        }
    }
}
