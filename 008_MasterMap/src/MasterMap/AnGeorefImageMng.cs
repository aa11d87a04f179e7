using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace MasterMap
{
    /// <summary>
    /// Georeferenziazione baricentrica dell'estratto di mappa: coppie di punti (punto dell'estratto, punto
    /// rilevato) e rototraslazione con scala ai minimi quadrati attorno ai baricentri delle coppie spuntate.
    /// I punti dell'estratto stanno sul layer AnCommon.LayerEstrattiPoints, quelli rilevati su
    /// AnCommon.LayerEstrattiPointsRil; ognuno ha il suo cerchio e la sua etichetta (XData ANP_ESTRATTI_POINTINFO).
    /// </summary>
    public class AnGeorefImageMng
    {
        /// <summary>
        /// Crea (o aggiorna nei colori della configurazione) i layer dell'estratto.
        /// </summary>
        public static void CreateLayers()
        {
            ObjectId cLayerId;
            AnpLayerMng.Create(AnCommon.LayerEstrattiPoints, true, Color.FromColorIndex(ColorMethod.ByAci, Properties.Settings.Default.m_nColorIndexPoint), false, out cLayerId);
            AnpLayerMng.Create(AnCommon.LayerEstrattiPointsRil, true, Color.FromColorIndex(ColorMethod.ByAci, Properties.Settings.Default.m_nColorIndexPointRil), false, out cLayerId);
            AnpLayerMng.Create(AnCommon.LayerEstrattiLines, true, Color.FromColorIndex(ColorMethod.ByAci, Properties.Settings.Default.m_nColorIndexLines), false, out cLayerId);
            AnpLayerMng.Create(AnCommon.LayerEstrattiImage, false, Color.FromColorIndex(ColorMethod.ByAci, 7), false, out cLayerId);
            AnpLayerMng.Create(AnCommon.LayerEstrattiBlocks, false, Color.FromColorIndex(ColorMethod.ByAci, 7), false, out cLayerId);
        }

        /// <summary>
        /// Chiede il punto dell'estratto e poi il punto rilevato corrispondente, li disegna e li ritorna come coppia.
        /// False quando l'utente termina (Invio o Esc).
        /// </summary>
        public static bool SelectPairPoint(string csName, bool bPrimo, out AnpPairPoints cPairPoint)
        {
            cPairPoint = null;

            if (bPrimo)
                AnpPromptMng.EditorWriteMessage("\nCoppie di punti: punto dell'estratto, poi punto rilevato (Invio per terminare).");

            Point3d cPointFrom, cPointTo;
            if (AnpPromptMng.SelectPoint(out cPointFrom, "Punto " + csName + " dell'estratto") != 0)
                return false;

            if (Properties.Settings.Default.m_bPointsFromDraw)
            {
                // Il punto rilevato è un POINT già presente nel disegno.
                Entity cEntity;
                if (AnpPromptMng.SelectEntity(out cEntity, "POINT", "Punto rilevato " + csName) != 0)
                    return false;
                cPointTo = ((DBPoint)cEntity).Position;
            }
            else if (AnpPromptMng.SelectPoint(out cPointTo, cPointFrom, "Punto " + csName + " rilevato") != 0)
                return false;

            AnpPoint cFrom = DrawPoint(csName, cPointFrom, AnCommon.LayerEstrattiPoints);
            AnpPoint cTo = DrawPoint(csName, cPointTo, AnCommon.LayerEstrattiPointsRil);

            AnDatabase cDb = Program.AnpDocument.Database;
            string csApp = AnCommon.AppXDataName;
            cDb.SetXData(cFrom.ObjectId, csApp, "ANP_ESTRATTO_POINTFROM", csName);
            cDb.SetXData(cFrom.ObjectId, csApp, "ANP_ESTRATTO_POINTFROM_OLD", cPointFrom.X + ";" + cPointFrom.Y + ";" + cPointFrom.Z);
            cDb.SetXData(cFrom.ObjectId, csApp, "ANP_ESTRATTO_POINTFROM_CHECKED", "1");
            cDb.SetXData(cTo.ObjectId, csApp, "ANP_ESTRATTO_POINTTO", csName);

            // Spostando il cerchio del punto rilevato si sposta il punto (AnpPromptMng.cEntity_Modified).
            AnpPromptMng.AddEventModifiedToEntiy(cTo.CircleId);

            cPairPoint = new AnpPairPoints(csName, cFrom, cTo);
            return true;
        }

        /// <summary>
        /// Punto, cerchio ed etichetta sul layer dato; cerchio ed etichetta riportano l'handle del punto.
        /// </summary>
        private static AnpPoint DrawPoint(string csName, Point3d cPosition, string csLayer)
        {
            AnpPoint cPoint = new AnpPoint(csName, cPosition, AnpPointType.MODELPOINT);
            double dRadius = Properties.Settings.Default.m_dCircleRadius;

            ObjectId cId;
            AnpPromptMng.AddEntityToDatabase(new DBPoint(cPosition), csLayer, out cId);
            cPoint.ObjectId = cId;
            string csHandle = cId.Handle.Value.ToString();

            AnpPromptMng.AddEntityToDatabase(new Circle(cPosition, Vector3d.ZAxis, dRadius), csLayer, out cId);
            cPoint.CircleId = cId;
            Program.AnpDocument.Database.SetXData(cId, AnCommon.AppXDataName, "ANP_ESTRATTI_POINTINFO", csHandle);

            DBText cText = new DBText();
            cText.Position = new Point3d(cPosition.X + dRadius, cPosition.Y + dRadius, 0);
            cText.Height = dRadius;
            cText.TextString = csName;
            AnpPromptMng.AddEntityToDatabase(cText, csLayer, out cId);
            cPoint.NameId = cId;
            Program.AnpDocument.Database.SetXData(cId, AnCommon.AppXDataName, "ANP_ESTRATTI_POINTINFO", csHandle);

            return cPoint;
        }

        /// <summary>
        /// Porta l'estratto (layer immagine, blocchi e punti dell'estratto) sulla trasformazione che manda i punti
        /// locali delle coppie spuntate sui punti rilevati. Ritorna le coppie spuntate (punti dell'estratto nella
        /// nuova posizione), angolo (gradi, come li mostra la finestra) e scala. Senza coppie spuntate l'estratto torna alla posizione locale.
        /// </summary>
        public static void Georeferenza(List<AnpPairPoints> cPairPoints, ObjectId cBlockId, out List<AnpPoint> cPointsFromList, out List<AnpPoint> cPointsToList, out double dAngle, out double dScale)
        {
            cPointsFromList = new List<AnpPoint>();
            cPointsToList = new List<AnpPoint>();

            // Posizione attuale dell'estratto: i punti dell'estratto si sono mossi tutti insieme.
            List<Point3d> cLocal = new List<Point3d>(), cCurrent = new List<Point3d>();
            List<Point3d> cLocalChecked = new List<Point3d>(), cTarget = new List<Point3d>();
            foreach (AnpPairPoints cPair in cPairPoints)
            {
                if (cPair.PointFrom == null) continue;
                cLocal.Add(cPair.PointFrom.PointLocal);
                cCurrent.Add(GetPosition(cPair.PointFrom));
                if (cPair.Checked && cPair.PointTo != null)
                {
                    cLocalChecked.Add(cPair.PointFrom.PointLocal);
                    cTarget.Add(GetPosition(cPair.PointTo));
                    cPointsFromList.Add(cPair.PointFrom);
                    cPointsToList.Add(cPair.PointTo);
                }
            }

            double dCurAngle, dCurScale;
            Matrix3d cCurrentMat = GetTransform(cLocal, cCurrent, out dCurAngle, out dCurScale);
            double dRadAngle;
            Matrix3d cNewMat = GetTransform(cLocalChecked, cTarget, out dRadAngle, out dScale);
            dAngle = AnpUtil.GetGradi(dRadAngle);
            Matrix3d cMove = cNewMat * cCurrentMat.Inverse();

            List<string> cLayers = new List<string> { AnCommon.LayerEstrattiImage, AnCommon.LayerEstrattiBlocks, AnCommon.LayerEstrattiPoints };
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                Database db = Program.AnpDocument.ActiveDatabase;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                    foreach (ObjectId cId in btr)
                    {
                        Entity cEnt = tr.GetObject(cId, OpenMode.ForRead) as Entity;
                        if (cEnt == null || !cLayers.Contains(cEnt.Layer)) continue;
                        cEnt.UpgradeOpen();
                        cEnt.TransformBy(cMove);
                    }
                    tr.Commit();
                }
            }

            foreach (AnpPoint cPoint in cPointsFromList)
                cPoint.Point = GetPosition(cPoint);

            Program.AnpDocument.Database.SetXData(cBlockId, AnCommon.AppXDataName, "ANP_POINTS_ROTOANGOLO", dAngle.ToString());
            Program.AnpDocument.Database.SetXData(cBlockId, AnCommon.AppXDataName, "ANP_POINTS_ROTOSCALA", dScale.ToString());
        }

        /// <summary>
        /// Rototraslazione con scala ai minimi quadrati (Helmert piano) che porta cFrom su cTo attorno ai baricentri.
        /// Una sola coppia: traslazione; nessuna: identità.
        /// </summary>
        public static Matrix3d GetTransform(List<Point3d> cFrom, List<Point3d> cTo, out double dAngle, out double dScale)
        {
            dAngle = 0;
            dScale = 1;
            int n = Math.Min(cFrom.Count, cTo.Count);
            if (n == 0) return Matrix3d.Identity;

            double fx = 0, fy = 0, tx = 0, ty = 0;
            for (int i = 0; i < n; i++) { fx += cFrom[i].X; fy += cFrom[i].Y; tx += cTo[i].X; ty += cTo[i].Y; }
            Point3d cBarFrom = new Point3d(fx / n, fy / n, 0);
            Point3d cBarTo = new Point3d(tx / n, ty / n, 0);

            if (n > 1)
            {
                double a = 0, b = 0, d = 0;
                for (int i = 0; i < n; i++)
                {
                    double px = cFrom[i].X - cBarFrom.X, py = cFrom[i].Y - cBarFrom.Y;
                    double qx = cTo[i].X - cBarTo.X, qy = cTo[i].Y - cBarTo.Y;
                    a += px * qx + py * qy;
                    b += px * qy - py * qx;
                    d += px * px + py * py;
                }
                if (d > 0)
                {
                    dAngle = Math.Atan2(b, a);
                    dScale = Math.Sqrt(a * a + b * b) / d;
                }
            }

            return Matrix3d.Displacement(cBarTo - cBarFrom)
                 * Matrix3d.Rotation(dAngle, Vector3d.ZAxis, cBarFrom)
                 * Matrix3d.Scaling(dScale, cBarFrom);
        }

        /// <summary>
        /// Ridisegna cerchi ed etichette delle coppie col raggio della configurazione.
        /// </summary>
        public static void RedrawPoints(List<AnpPairPoints> cPairPoints)
        {
            double dRadius = Properties.Settings.Default.m_dCircleRadius;
            Document doc = Program.AnpDocument.ActiveDocument;
            using (doc.LockDocument())
            {
                using (Transaction tr = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction())
                {
                    foreach (AnpPairPoints cPair in cPairPoints)
                    {
                        foreach (AnpPoint cPoint in new[] { cPair.PointFrom, cPair.PointTo })
                        {
                            if (cPoint == null) continue;
                            Point3d cCenter = GetPosition(cPoint);
                            if (!cPoint.CircleId.IsNull && !cPoint.CircleId.IsErased)
                            {
                                Circle cCircle = (Circle)tr.GetObject(cPoint.CircleId, OpenMode.ForWrite);
                                cCircle.Center = cCenter;
                                cCircle.Radius = dRadius;
                            }
                            if (!cPoint.NameId.IsNull && !cPoint.NameId.IsErased)
                            {
                                DBText cText = (DBText)tr.GetObject(cPoint.NameId, OpenMode.ForWrite);
                                cText.Position = new Point3d(cCenter.X + dRadius, cCenter.Y + dRadius, 0);
                            }
                        }
                    }
                    tr.Commit();
                }
            }
        }

        private static Point3d GetPosition(AnpPoint cPoint)
        {
            DBObject cObj;
            if (!cPoint.ObjectId.IsNull && AnpPromptMng.GetEntityById(cPoint.ObjectId, out cObj) && cObj is DBPoint)
                return ((DBPoint)cObj).Position;
            return cPoint.Point;
        }
    }
}
