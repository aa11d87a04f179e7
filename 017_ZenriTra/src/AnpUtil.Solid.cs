using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    //Solidi per estrusione lungo un percorso (tubi e profili)
    public static partial class AnpUtil
    {
        private const string FILTER_PATHS = "LINE,ARC,CIRCLE,LWPOLYLINE,POLYLINE,SPLINE,ELLIPSE";

        /// <summary>
        /// Il primo solido di una sessione carica il modellatore: lo si crea (e si scarta) all'apertura,
        /// così i comandi dei solidi non attendono il caricamento.
        /// </summary>
        public static void InitModeler()
        {
            try
            {
                using (Solid3d cSolid = new Solid3d())
                    cSolid.CreateBox(1, 1, 1);
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage("\n" + ex.Message);
            }
        }

        /// <summary>
        /// Tubo di raggio dRadius lungo i percorsi: cPathId se valido, altrimenti il segmento fra due punti
        /// chiesti (bPointToPoint), i percorsi selezionati (bSelect) o quello scelto. Con csLayer vuoto il tubo
        /// va sul layer del percorso.
        /// </summary>
        public static bool SweepAlongPath(double dRadius, bool bPointToPoint, bool bSelect, ObjectId cPathId, string csLayer)
        {
            if (Program.AnpDocument.DocumentDestroyed || dRadius <= 0) return false;
            Editor ed = Program.AnpDocument.ActiveEditor;

            List<ObjectId> cPathIds = new List<ObjectId>();
            Curve cTmpPath = null;
            if (cPathId.IsValid && !cPathId.IsErased)
                cPathIds.Add(cPathId);
            else if (bPointToPoint)
            {
                PromptPointResult ppr1 = ed.GetPoint(new PromptPointOptions("\n" + Properties.AnpCustomResource.msgSelPoint));
                if (ppr1.Status != PromptStatus.OK) return false;
                PromptPointOptions ppo2 = new PromptPointOptions("\n" + Properties.AnpCustomResource.msgSelPoint);
                ppo2.BasePoint = ppr1.Value;
                ppo2.UseBasePoint = true;
                PromptPointResult ppr2 = ed.GetPoint(ppo2);
                if (ppr2.Status != PromptStatus.OK) return false;
                Matrix3d cUcs = ed.CurrentUserCoordinateSystem;
                cTmpPath = new Line(ppr1.Value.TransformBy(cUcs), ppr2.Value.TransformBy(cUcs));
            }
            else if (bSelect)
            {
                PromptSelectionResult psr = ed.GetSelection(new SelectionFilter(new[] { new TypedValue((int)DxfCode.Start, FILTER_PATHS) }));
                if (psr.Status != PromptStatus.OK) return false;
                cPathIds.AddRange(psr.Value.GetObjectIds());
            }
            else
            {
                if (!SelectCurve(ed, Properties.AnpCustomResource.msgSelPolyline, out ObjectId cId)) return false;
                cPathIds.Add(cId);
            }

            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                if (cTmpPath != null)
                    SweepCircle(ms, ta, cTmpPath, dRadius, csLayer);
                foreach (ObjectId cId in cPathIds)
                {
                    Curve cPath = ta.GetObject(cId, OpenMode.ForRead) as Curve;
                    if (cPath != null)
                        SweepCircle(ms, ta, cPath, dRadius, string.IsNullOrEmpty(csLayer) ? cPath.Layer : csLayer);
                }
                ta.Commit();
            }
            cTmpPath?.Dispose();
            return true;
        }

        //Cerchio perpendicolare al percorso nel suo inizio, estruso lungo il percorso
        private static void SweepCircle(BlockTableRecord ms, Transaction ta, Curve cPath, double dRadius, string csLayer)
        {
            Vector3d vTan = cPath.GetFirstDerivative(cPath.StartParam);
            if (vTan.Length < TOL) return;
            using (Circle cProfile = new Circle(cPath.StartPoint, vTan.GetNormal(), dRadius))
            {
                Solid3d cSolid = new Solid3d();
                cSolid.CreateSweptSolid(cProfile, cPath, new SweepOptions());
                Append(ms, ta, cSolid, csLayer);
            }
        }

        /// <summary>
        /// Solido dal profilo chiuso scelto lungo il percorso scelto: il profilo è portato all'inizio del
        /// percorso, perpendicolare ad esso (centro del profilo sul percorso), poi estruso.
        /// </summary>
        public static bool SweepCurveAlongPath2()
        {
            if (Program.AnpDocument.DocumentDestroyed) return false;
            Editor ed = Program.AnpDocument.ActiveEditor;
            if (!SelectCurve(ed, Properties.AnpCustomResource.msgSelectClosedPolyline, out ObjectId cProfileId)) return false;
            if (!SelectCurve(ed, Properties.AnpCustomResource.msgSelPolyline, out ObjectId cPathId)) return false;

            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                Curve cProfile = (Curve)ta.GetObject(cProfileId, OpenMode.ForRead);
                Curve cPath = (Curve)ta.GetObject(cPathId, OpenMode.ForRead);
                if (!cProfile.Closed)
                {
                    AnpPromptMng.WriteMessage("\n" + Properties.AnpCustomResource.msgSelectClosedPolyline);
                    return false;
                }
                Vector3d vTan = cPath.GetFirstDerivative(cPath.StartParam);
                if (vTan.Length < TOL) return false;

                Extents3d cExt = cProfile.GeometricExtents;
                Point3d cCenter = cExt.MinPoint + (cExt.MaxPoint - cExt.MinPoint) / 2.0;
                Vector3d vNormal = cProfile is Polyline cPl ? cPl.Normal : cProfile is Circle cCi ? cCi.Normal : Vector3d.ZAxis;
                Matrix3d cMat = Matrix3d.PlaneToWorld(new Plane(cPath.StartPoint, vTan.GetNormal())) *
                                Matrix3d.WorldToPlane(new Plane(cCenter, vNormal));

                using (Curve cMoved = (Curve)cProfile.GetTransformedCopy(cMat))
                {
                    BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    Solid3d cSolid = new Solid3d();
                    cSolid.CreateSweptSolid(cMoved, cPath, new SweepOptions());
                    Append(ms, ta, cSolid, cPath.Layer);
                }
                ta.Commit();
            }
            return true;
        }

        private static bool SelectCurve(Editor ed, string csMessage, out ObjectId cId)
        {
            cId = ObjectId.Null;
            PromptEntityOptions peo = new PromptEntityOptions("\n" + csMessage);
            peo.SetRejectMessage("\n" + Properties.AnpCustomResource.msgErrObjectSel);
            peo.AddAllowedClass(typeof(Curve), false);
            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return false;
            cId = per.ObjectId;
            return true;
        }
    }
}
