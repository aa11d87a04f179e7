using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    //Curve, colori, nuvole di punti
    public static partial class AnpUtil
    {
        //Numero di entità dello spazio modello
        public static int CountEnts()
        {
            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                int n = ms.Cast<ObjectId>().Count(id => !id.IsErased);
                ta.Commit();
                return n;
            }
        }

        //Inverte il verso della curva scelta dall'utente
        public static void RevertCurve()
        {
            PromptEntityOptions peo = new PromptEntityOptions("\n" + Properties.AnpCustomResource.msgSelPolyline);
            peo.SetRejectMessage("\n" + Properties.AnpCustomResource.msgErrObjectSel);
            peo.AddAllowedClass(typeof(Curve), false);
            PromptEntityResult per = Program.AnpDocument.ActiveEditor.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;
            ReverseCurve(per.ObjectId, false);
        }

        //Orienta la curva da sinistra a destra (inizio con la X minore)
        public static void CurveRevertToRightSide(ObjectId cCurveId)
        {
            ReverseCurve(cCurveId, true);
        }

        private static void ReverseCurve(ObjectId cCurveId, bool bOnlyIfLeftward)
        {
            if (!cCurveId.IsValid || cCurveId.IsErased) return;
            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                Curve cCurve = ta.GetObject(cCurveId, OpenMode.ForRead) as Curve;
                if (cCurve != null && (!bOnlyIfLeftward || cCurve.StartPoint.X > cCurve.EndPoint.X))
                {
                    cCurve.UpgradeOpen();
                    cCurve.ReverseCurve();
                }
                ta.Commit();
            }
        }

        /// <summary>
        /// nColors colori in gradiente lineare da cStart a cEnd. Con bSkipFixed il colore nFixed
        /// (indice del colore fisso, p.es. delle nuvole di punti) non entra nella lista.
        /// </summary>
        public static void GetGradientColors(System.Drawing.Color cStart, System.Drawing.Color cEnd, bool bSkipFixed, int nFixed, int nColors, out List<System.Drawing.Color> cColors)
        {
            cColors = new List<System.Drawing.Color>();
            for (int i = 0; i < nColors; i++)
            {
                if (bSkipFixed && i == nFixed) continue;
                double t = nColors == 1 ? 0 : (double)i / (nColors - 1);
                cColors.Add(System.Drawing.Color.FromArgb(
                    (int)Math.Round(cStart.A + (cEnd.A - cStart.A) * t),
                    (int)Math.Round(cStart.R + (cEnd.R - cStart.R) * t),
                    (int)Math.Round(cStart.G + (cEnd.G - cStart.G) * t),
                    (int)Math.Round(cStart.B + (cEnd.B - cStart.B) * t)));
            }
        }

        //Punto della nuvola più vicino (in pianta) a cPoint entro dDistMin
        public static bool PointCloudGetNearestPoint(List<Point3d> cCloud, Point3d cPoint, double dDistMin, ref Point3d cNearest)
        {
            bool bFound = false;
            double dBest = dDistMin;
            foreach (Point3d p in cCloud)
            {
                double d = Math.Sqrt((p.X - cPoint.X) * (p.X - cPoint.X) + (p.Y - cPoint.Y) * (p.Y - cPoint.Y));
                if (d <= dBest)
                {
                    dBest = d;
                    cNearest = p;
                    bFound = true;
                }
            }
            return bFound;
        }

        //Scrive i punti in un file PLY ascii (solo vertici)
        public static AnpCommon.Status ExportPLY(Point3dCollection cPoints, string csFileOut)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("ply\nformat ascii 1.0\nelement vertex ").Append(cPoints.Count)
                  .Append("\nproperty double x\nproperty double y\nproperty double z\nend_header\n");
                foreach (Point3d p in cPoints)
                    sb.Append(p.X.ToString("R", System.Globalization.CultureInfo.InvariantCulture)).Append(' ')
                      .Append(p.Y.ToString("R", System.Globalization.CultureInfo.InvariantCulture)).Append(' ')
                      .Append(p.Z.ToString("R", System.Globalization.CultureInfo.InvariantCulture)).Append('\n');
                File.WriteAllText(csFileOut, sb.ToString());
                return AnpCommon.Status.Ok;
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                return AnpCommon.Status.Error;
            }
        }
    }
}

namespace ZenriTra
{
    //Operazioni booleane sui poligoni (in pianta)
    public static partial class AnpUtil
    {
        /// <summary>
        /// Unione in pianta dei due poligoni: uno se si sovrappongono, altrimenti i due di partenza.
        /// Ogni vertice prende la quota del vertice di partenza più vicino.
        /// </summary>
        public static void UnionPolygon(List<Point3d> cPoly1, List<Point3d> cPoly2, out List<List<Point3d>> cResult)
        {
            Clipper2Lib.PathsD subj = new Clipper2Lib.PathsD { ToPathD(cPoly1) };
            Clipper2Lib.PathsD clip = new Clipper2Lib.PathsD { ToPathD(cPoly2) };
            Clipper2Lib.PathsD union = Clipper2Lib.Clipper.Union(subj, clip, Clipper2Lib.FillRule.NonZero, 6);

            List<Point3d> cAll = cPoly1.Concat(cPoly2).ToList();
            cResult = new List<List<Point3d>>();
            foreach (Clipper2Lib.PathD path in union)
            {
                List<Point3d> cPoly = new List<Point3d>();
                foreach (Clipper2Lib.PointD p in path)
                {
                    Point3d cNear = cAll.OrderBy(q => (q.X - p.x) * (q.X - p.x) + (q.Y - p.y) * (q.Y - p.y)).First();
                    cPoly.Add(new Point3d(p.x, p.y, cNear.Z));
                }
                if (cPoly.Count > 0) cPoly.Add(cPoly[0]);
                cResult.Add(cPoly);
            }
        }

        private static Clipper2Lib.PathD ToPathD(List<Point3d> cPoints)
        {
            Clipper2Lib.PathD path = new Clipper2Lib.PathD();
            foreach (Point3d p in cPoints) path.Add(new Clipper2Lib.PointD(p.X, p.Y));
            return path;
        }
    }
}
