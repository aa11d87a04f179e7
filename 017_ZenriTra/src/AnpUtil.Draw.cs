using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AcadEntity = Autodesk.AutoCAD.Interop.Common.AcadEntity;

namespace ZenriTra
{
    //Disegno di progressive e pendenze
    public static partial class AnpUtil
    {
        #region Progressive

        //Testo della progressiva in cPoint (con bDrawPoint anche il punto)
        public static void DrawProgressiva(Point3d cPoint, double dDist, string csLayer, bool bDrawPoint, double dHeightText)
        {
            DrawProgressivaEx(cPoint, Vector3d.YAxis, dDist, csLayer, bDrawPoint, dHeightText);
        }

        /// <summary>
        /// Tacca lungo la direzione cDir (perpendicolare all'asse) e testo della progressiva alla sua fine,
        /// ruotato come la tacca; con bDrawPoint anche il punto in cPoint.
        /// </summary>
        public static void DrawProgressivaEx(Point3d cPoint, Vector3d cDir, double dDist, string csLayer, bool bDrawPoint, double dHeightText)
        {
            if (Program.AnpDocument.DocumentDestroyed) return;
            Vector3d v = new Vector3d(cDir.X, cDir.Y, 0);
            v = v.Length < 1e-12 ? Vector3d.YAxis : v.GetNormal();

            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                if (bDrawPoint)
                    Append(ms, ta, new DBPoint(cPoint), csLayer);

                Point3d cEnd = cPoint + v * dHeightText * 2;
                Append(ms, ta, new Line(cPoint, cEnd), csLayer);

                DBText cText = new DBText();
                cText.TextString = dDist.ToString("0.00");
                cText.Height = dHeightText;
                cText.Rotation = Math.Atan2(v.Y, v.X);
                cText.Position = cEnd + v * dHeightText * 0.5;
                Append(ms, ta, cText, csLayer);
                ta.Commit();
            }
        }

        private static ObjectId Append(BlockTableRecord ms, Transaction ta, Entity cEnt, string csLayer)
        {
            if (!string.IsNullOrEmpty(csLayer)) cEnt.Layer = csLayer;
            ObjectId id = ms.AppendEntity(cEnt);
            ta.AddNewlyCreatedDBObject(cEnt, true);
            return id;
        }

        #endregion

        #region Pendenze

        /// <summary>
        /// Scrive sopra ogni lato della polilinea di profilo la sua pendenza reale: dislivello/distanza
        /// riportati alle scale del disegno (dScaleY per le quote, dScaleX per le progressive);
        /// bIsPerc in percentuale, bIsGrad in gradi, altrimenti come rapporto.
        /// </summary>
        public static bool DrawPendenze(ObjectId cPolyId, string csLayer, double dScaleX, double dScaleY, double dFontSize, ref List<AcadEntity> cEntities, bool bIsPerc, bool bIsGrad)
        {
            if (Program.AnpDocument.DocumentDestroyed || !cPolyId.IsValid || cPolyId.IsErased) return false;
            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                bool bRet = DrawPendenzeOneTr(ta, db, cPolyId, csLayer, dScaleX, dScaleY, dFontSize, cEntities, bIsPerc, bIsGrad);
                ta.Commit();
                return bRet;
            }
        }

        public static bool DrawPendenzeTr(ObjectId cPolyId, string csLayer, double dScaleX, double dScaleY, double dFontSize, ref List<AcadEntity> cEntities, bool bIsPerc, bool bIsGrad)
        {
            if (Program.AnpDocument.DocumentDestroyed || !cPolyId.IsValid || cPolyId.IsErased) return false;
            return DrawPendenzeOneTr(AnpTransactionMng.m_ta, AnpTransactionMng.m_cCurDB, cPolyId, csLayer, dScaleX, dScaleY, dFontSize, cEntities, bIsPerc, bIsGrad);
        }

        // Come sopra sulla polilinea scelta dall'utente (cPolyId); con csLayer vuoto i testi vanno sul layer della polilinea
        public static bool DrawPendenze(string csLayer, double dScaleX, double dScaleY, double dFontSize, ref List<AcadEntity> cEntities, out ObjectId cPolyId, bool bIsPerc, bool bIsGrad)
        {
            cPolyId = ObjectId.Null;
            if (Program.AnpDocument.DocumentDestroyed) return false;
            PromptEntityOptions peo = new PromptEntityOptions("\n" + Properties.AnpCustomResource.msgSelPolyline);
            peo.SetRejectMessage("\n" + Properties.AnpCustomResource.msgErrObjectSel);
            peo.AddAllowedClass(typeof(Polyline), false);
            peo.AddAllowedClass(typeof(Polyline2d), false);
            peo.AddAllowedClass(typeof(Polyline3d), false);
            PromptEntityResult per = Program.AnpDocument.ActiveEditor.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return false;
            cPolyId = per.ObjectId;
            return DrawPendenze(cPolyId, csLayer, dScaleX, dScaleY, dFontSize, ref cEntities, bIsPerc, bIsGrad);
        }

        private static bool DrawPendenzeOneTr(Transaction ta, Database db, ObjectId cPolyId, string csLayer, double dScaleX, double dScaleY, double dFontSize, List<AcadEntity> cEntities, bool bIsPerc, bool bIsGrad)
        {
            if (dScaleX == 0 || dScaleY == 0) return false;
            List<Point3d> cPoints = AnpPolylineMng.GetPoints3DFromPolylineOneTr(ta, cPolyId);
            if (cPoints == null || cPoints.Count < 2) return false;
            if (string.IsNullOrEmpty(csLayer)) csLayer = ((Entity)ta.GetObject(cPolyId, OpenMode.ForRead)).Layer;

            BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            for (int i = 1; i < cPoints.Count; i++)
            {
                Point3d a = cPoints[i - 1], b = cPoints[i];
                double dx = (b.X - a.X) / dScaleX;
                if (Math.Abs(dx) < 1e-12) continue;
                double dSlope = ((b.Y - a.Y) / dScaleY) / dx;

                string csText = bIsPerc ? (dSlope * 100).ToString("0.00") + "%" : bIsGrad ? "" : dSlope.ToString("0.000");
                if (bIsGrad)
                    csText += (csText.Length > 0 ? " " : "") + (Math.Atan(dSlope) * 180.0 / Math.PI).ToString("0.00") + "°";

                Vector3d dir = (b - a).GetNormal();
                if (dir.X < 0) dir = dir.Negate();
                Vector3d up = new Vector3d(-dir.Y, dir.X, 0);
                DBText cText = new DBText();
                cText.TextString = csText;
                cText.Height = dFontSize;
                cText.Rotation = Math.Atan2(dir.Y, dir.X);
                cText.HorizontalMode = TextHorizontalMode.TextCenter;
                cText.AlignmentPoint = new Point3d((a.X + b.X) / 2, (a.Y + b.Y) / 2, 0) + up * dFontSize * 0.5;
                Append(ms, ta, cText, csLayer);
                if (cText.AcadObject is AcadEntity cAcadEnt) cEntities.Add(cAcadEnt);
            }
            return true;
        }

        #endregion
    }
}
