using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace ZenriTra
{
    /// <summary>
    /// Progetto InfraPro: file di blocchi dentro un confine, parallele alla polilinea di
    /// origine (dall'inizio alla fine), alla quota del modello se dato.
    /// </summary>
    public static class AnpInfraProMng
    {
        public static string LastError = string.Empty;

        /// <summary>
        /// Parametri del progetto: distanza della prima fila dall'origine (Offset), passo tra le
        /// file (Step), spazio tra due blocchi della stessa fila (Gap), il modello che dà la
        /// quota e il blocco tipo.
        /// </summary>
        public class AnpInfraProDesignContext
        {
            public double Offset { get; set; }
            public double Step { get; set; }
            public double Gap { get; set; }
            public AnpModel Model { get; set; }
            public BlockReference Block { get; set; }
        }

        /// <summary>
        /// Le posizioni (in pianta) dei blocchi: file parallele alla direzione inizio-fine
        /// dell'origine, dal lato del confine, a Offset + k * Step; lungo ogni fila un blocco
        /// ogni dLength + Gap, tenuto se la sua impronta (dLength x dDepth) è tutta dentro il
        /// confine.
        /// </summary>
        public static List<Point2d> Layout(IList<Point2d> cBorder, Point2d ptOrigStart, Point2d ptOrigEnd,
                                           double dOffset, double dStep, double dGap, double dLength, double dDepth)
        {
            var cResult = new List<Point2d>();
            Vector2d vDir = ptOrigEnd - ptOrigStart;
            if (vDir.Length < 1e-9 || dStep <= 0 || dLength <= 0 || cBorder.Count < 3)
                return cResult;
            vDir = vDir.GetNormal();
            var vNorm = new Vector2d(-vDir.Y, vDir.X);
            // Le file vanno verso il confine
            var ptCenter = new Point2d(cBorder.Average(p => p.X), cBorder.Average(p => p.Y));
            if ((ptCenter - ptOrigStart).DotProduct(vNorm) < 0)
                vNorm = vNorm.Negate();

            // Estensione del confine nelle coordinate (lungo la fila, verso le file)
            double dAlongMin = cBorder.Min(p => (p - ptOrigStart).DotProduct(vDir));
            double dAlongMax = cBorder.Max(p => (p - ptOrigStart).DotProduct(vDir));
            double dAcrossMax = cBorder.Max(p => (p - ptOrigStart).DotProduct(vNorm));

            for (double dAcross = dOffset; dAcross <= dAcrossMax; dAcross += dStep)
            {
                for (double dAlong = dAlongMin; dAlong + dLength <= dAlongMax + 1e-9; dAlong += dLength + dGap)
                {
                    Point2d p0 = ptOrigStart + vDir * dAlong + vNorm * dAcross;
                    Point2d[] aCorners = { p0, p0 + vDir * dLength, p0 + vDir * dLength + vNorm * dDepth, p0 + vNorm * dDepth };
                    if (aCorners.All(c => PointInPolygon(c, cBorder)))
                        cResult.Add(p0);
                }
            }
            return cResult;
        }

        private static bool PointInPolygon(Point2d p, IList<Point2d> cPoly)
        {
            bool bInside = false;
            for (int i = 0, j = cPoly.Count - 1; i < cPoly.Count; j = i++)
            {
                if ((cPoly[i].Y > p.Y) != (cPoly[j].Y > p.Y) &&
                    p.X < (cPoly[j].X - cPoly[i].X) * (p.Y - cPoly[i].Y) / (cPoly[j].Y - cPoly[i].Y) + cPoly[i].X)
                    bInside = !bInside;
            }
            return bInside;
        }

        private static List<Point2d> Vertices(Curve cCurve)
        {
            var cList = new List<Point2d>();
            if (cCurve is Polyline pl)
            {
                for (int i = 0; i < pl.NumberOfVertices; i++)
                    cList.Add(pl.GetPoint2dAt(i));
            }
            else
            {
                cList.Add(new Point2d(cCurve.StartPoint.X, cCurve.StartPoint.Y));
                cList.Add(new Point2d(cCurve.EndPoint.X, cCurve.EndPoint.Y));
            }
            return cList;
        }

        /// <summary>
        /// Inserisce le copie del blocco tipo (stesso blocco, scala e layer, ruotate come
        /// l'origine) nelle posizioni di Layout; false se mancano confine, origine o blocco.
        /// </summary>
        public static bool Build(Entity cBorder, Entity cOrigin, AnpInfraProDesignContext cCtx)
        {
            try
            {
                if (!(cBorder is Curve cBorderCurve) || !(cOrigin is Curve cOriginCurve) || cCtx?.Block == null)
                {
                    LastError = "Border, origin and block are required.";
                    return false;
                }
                List<Point2d> cBorderPts = Vertices(cBorderCurve);
                var ptStart = new Point2d(cOriginCurve.StartPoint.X, cOriginCurve.StartPoint.Y);
                var ptEnd = new Point2d(cOriginCurve.EndPoint.X, cOriginCurve.EndPoint.Y);
                double dRotation = Math.Atan2(ptEnd.Y - ptStart.Y, ptEnd.X - ptStart.X);

                // Dimensioni del blocco tipo, nel suo sistema (senza rotazione)
                Extents3d cExt = cCtx.Block.GeometricExtents;
                double dAngle = cCtx.Block.Rotation;
                Matrix3d mUnrotate = Matrix3d.Rotation(-dAngle, Vector3d.ZAxis, cCtx.Block.Position);
                cExt.TransformBy(mUnrotate);
                double dLength = cExt.MaxPoint.X - cExt.MinPoint.X;
                double dDepth = cExt.MaxPoint.Y - cExt.MinPoint.Y;

                List<Point2d> cPlaces = Layout(cBorderPts, ptStart, ptEnd, cCtx.Offset, cCtx.Step, cCtx.Gap, dLength, dDepth);
                if (cPlaces.Count == 0)
                {
                    LastError = "No block fits inside the border.";
                    return false;
                }

                List<AnpEntity> cFaces = null;
                if (cCtx.Model != null)
                    AnpModelMng.GetFaces3DFromModel(cCtx.Model, out cFaces);

                Document cDoc = Application.DocumentManager.MdiActiveDocument;
                Database db = cDoc.Database;
                using (cDoc.LockDocument())
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                    foreach (Point2d p in cPlaces)
                    {
                        var pt = new Point3d(p.X, p.Y, 0);
                        if (cFaces != null && cFaces.Count > 0)
                            pt = new Point3d(p.X, p.Y, AnpFacesMng.FindElevation(cFaces, pt));
                        var cRef = new BlockReference(pt, cCtx.Block.BlockTableRecord)
                        {
                            Rotation = dRotation,
                            ScaleFactors = cCtx.Block.ScaleFactors,
                            Layer = cCtx.Block.Layer
                        };
                        ms.AppendEntity(cRef);
                        tr.AddNewlyCreatedDBObject(cRef, true);
                    }
                    tr.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }
    }
}
