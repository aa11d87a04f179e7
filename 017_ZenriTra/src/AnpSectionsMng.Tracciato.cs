using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public partial class AnpSectionsMng
    {
        #region Tracciato a pendenza costante sul modello

        /// <summary>
        /// Tracciato sul modello a pendenza costante (metodo del compasso): dal punto di partenza,
        /// alla quota data, ogni passo di lunghezza dRaggio in pianta sale (o scende, secondo la quota
        /// del modello nel punto finale) di dIntQuote e cade dove il terreno ha quella quota. Il primo
        /// passo va verso cDirezione, i seguenti verso cPtEnd; arrivato a meno di un passo dalla fine,
        /// il tracciato si chiude su cPtEnd. Disegna la polilinea 3D e, con bDrawPoints, i punti dei passi.
        /// </summary>
        public bool DrawTracciato(AnpModel cModel, Point3d cPtStart, Point3d cDirezione, Point3d cPtEnd, double dIntQuote, double dRaggio, bool bDrawPoints)
        {
            if (cModel == null || dRaggio <= 0)
                return false;

            List<AnpEntity> cFaces;
            if (!AnpModelMng.GetFaces3DFromModel(cModel, out cFaces) || cFaces.Count == 0)
            {
                AnpPromptMng.WriteMessage("\nNo faces in model " + cModel.Name);
                return false;
            }

            List<Point3d> cPoints = GetTracciatoPoints(p => AnpFacesMng.FindElevation2(cFaces, p), cPtStart, cDirezione, cPtEnd, dIntQuote, dRaggio);
            if (cPoints.Count < 2)
            {
                AnpPromptMng.WriteMessage("\nNo path found with this radius");
                return false;
            }

            string csLayer = AnpCommon.LayerTracciati + "_" + cModel.Name.ToUpper();
            ObjectId cLayerId;
            AnpLayerMng.Create(csLayer, out cLayerId);
            AnpPromptMng.DrawPolyline3D(cPoints, csLayer);

            if (bDrawPoints)
            {
                AnpLayerMng.Create(AnpCommon.LayerPointsTracc, out cLayerId);
                AnpPromptMng.DrawPoints(cPoints, AnpCommon.LayerPointsTracc);
            }

            AnpPromptMng.Regen();
            return true;
        }

        /// <summary>
        /// Vertici del tracciato a pendenza costante; cQuota dà la quota del terreno (-9999 fuori dal modello).
        /// </summary>
        internal static List<Point3d> GetTracciatoPoints(Func<Point3d, double> cQuota, Point3d cPtStart, Point3d cDirezione, Point3d cPtEnd, double dIntQuote, double dRaggio)
        {
            const double NO_QUOTA = -9999;
            const int N_ANGLES = 360;

            List<Point3d> cPoints = new List<Point3d> { cPtStart };

            double dEndZ = cQuota(new Point3d(cPtEnd.X, cPtEnd.Y, 0));
            if (dEndZ == NO_QUOTA)
                dEndZ = cPtEnd.Z;
            double dStep = Math.Abs(dIntQuote) * Math.Sign(dEndZ - cPtStart.Z);

            Vector2d vHeading = new Vector2d(cDirezione.X - cPtStart.X, cDirezione.Y - cPtStart.Y);
            if (vHeading.Length < 1e-9)
                vHeading = new Vector2d(cPtEnd.X - cPtStart.X, cPtEnd.Y - cPtStart.Y);

            Point3d cCur = cPtStart;
            Vector2d vPrev = vHeading;
            double dTotal = new Point2d(cPtStart.X, cPtStart.Y).GetDistanceTo(new Point2d(cPtEnd.X, cPtEnd.Y));
            int nMax = (int)(dTotal / dRaggio) * 10 + 100;

            for (int i = 0; i < nMax; i++)
            {
                Vector2d vToEnd = new Vector2d(cPtEnd.X - cCur.X, cPtEnd.Y - cCur.Y);
                if (vToEnd.Length <= dRaggio)
                {
                    cPoints.Add(new Point3d(cPtEnd.X, cPtEnd.Y, dEndZ));
                    break;
                }
                if (i > 0)
                    vHeading = vToEnd;

                // raggiunta la quota della fine il tracciato prosegue in piano
                double dTarget = cCur.Z + dStep;
                if ((dStep > 0 && dTarget > dEndZ) || (dStep < 0 && dTarget < dEndZ))
                    dTarget = dEndZ;

                // intersezioni del cerchio di raggio dRaggio con la curva di livello dTarget
                Point2d? cBest = null;
                double dBestAng = double.MaxValue;
                bool bBestForward = false;
                for (int k = 0; k < N_ANGLES; k++)
                {
                    double a0 = 2 * Math.PI * k / N_ANGLES;
                    double a1 = 2 * Math.PI * (k + 1) / N_ANGLES;
                    double z0 = cQuota(new Point3d(cCur.X + dRaggio * Math.Cos(a0), cCur.Y + dRaggio * Math.Sin(a0), 0));
                    double z1 = cQuota(new Point3d(cCur.X + dRaggio * Math.Cos(a1), cCur.Y + dRaggio * Math.Sin(a1), 0));
                    if (z0 == NO_QUOTA || z1 == NO_QUOTA)
                        continue;
                    double f0 = z0 - dTarget;
                    double f1 = z1 - dTarget;
                    if (f0 != 0 && f0 * f1 >= 0)
                        continue;

                    double a = f0 == 0 ? a0 : a0 + (a1 - a0) * f0 / (f0 - f1);
                    Vector2d v = new Vector2d(Math.Cos(a), Math.Sin(a));
                    double dAng = v.GetAngleTo(vHeading);
                    // non si torna indietro rispetto al passo precedente, se si può evitare
                    bool bForward = v.GetAngleTo(vPrev) <= Math.PI / 2;
                    if ((bForward && !bBestForward) || (bForward == bBestForward && dAng < dBestAng))
                    {
                        cBest = new Point2d(cCur.X + dRaggio * v.X, cCur.Y + dRaggio * v.Y);
                        dBestAng = dAng;
                        bBestForward = bForward;
                    }
                }

                // il terreno non raggiunge la quota a questa distanza (o si è usciti dal modello)
                if (cBest == null)
                    break;

                Point3d cNext = new Point3d(cBest.Value.X, cBest.Value.Y, dTarget);
                vPrev = new Vector2d(cNext.X - cCur.X, cNext.Y - cCur.Y);
                cPoints.Add(cNext);
                cCur = cNext;
            }

            return cPoints;
        }

        #endregion

        #region Taglio delle polilinee del modello

        /// <summary>
        /// Spezza le polilinee e le linee del modello attraversate (in pianta) dal segmento
        /// ptStart-ptEnd: ogni entità tagliata è sostituita, sul suo layer, dalle polilinee 3D dei
        /// tratti fra le intersezioni (quota interpolata sul lato tagliato).
        /// </summary>
        public bool ExTrimPolylineFromModel(AnpModel cModel, Point3d ptStart, Point3d ptEnd)
        {
            if (cModel == null)
                return false;

            List<ObjectId> cIds;
            if (!AnpModelMng.GetEntitiesFromModel(cModel, "LWPOLYLINE,POLYLINE,LINE", out cIds))
                return false;

            int nCut = 0;
            foreach (ObjectId cId in cIds)
            {
                DBObject cObj;
                if (!AnpPromptMng.GetEntityById(cId, out cObj) || !(cObj is Entity))
                    continue;
                string csLayer = ((Entity)cObj).Layer;
                bool bClosed = cObj is Curve && ((Curve)cObj).Closed;

                List<Point3d> cVertices = AnpPolylineMng.GetPoints3DFromPolyline(cId);
                if (bClosed && cVertices.Count > 2 && !cVertices[0].IsEqualTo(cVertices[cVertices.Count - 1]))
                    cVertices.Add(cVertices[0]);

                List<List<Point3d>> cPieces = SplitPolylineByLine(cVertices, ptStart, ptEnd);
                if (cPieces.Count < 2)
                    continue;

                foreach (List<Point3d> cPiece in cPieces)
                    AnpPromptMng.DrawPolyline3D(cPiece, csLayer);
                AnpPromptMng.DeleteEntity(cId);
                nCut++;
            }

            AnpPromptMng.WriteMessage("\n" + nCut.ToString() + " entities cut");
            AnpPromptMng.Regen();
            return true;
        }

        /// <summary>
        /// Tratti della spezzata cVertices fra le sue intersezioni in pianta col segmento cA-cB
        /// (un solo tratto, la spezzata intera, se non ce ne sono).
        /// </summary>
        internal static List<List<Point3d>> SplitPolylineByLine(List<Point3d> cVertices, Point3d cA, Point3d cB)
        {
            List<List<Point3d>> cPieces = new List<List<Point3d>>();
            if (cVertices.Count < 2)
                return cPieces;

            List<Point3d> cCur = new List<Point3d> { cVertices[0] };
            for (int i = 0; i < cVertices.Count - 1; i++)
            {
                Point3d p = cVertices[i];
                Point3d q = cVertices[i + 1];
                double rX = q.X - p.X, rY = q.Y - p.Y;
                double sX = cB.X - cA.X, sY = cB.Y - cA.Y;
                double dDen = rX * sY - rY * sX;
                if (Math.Abs(dDen) > 1e-12)
                {
                    double t = ((cA.X - p.X) * sY - (cA.Y - p.Y) * sX) / dDen;
                    double u = ((cA.X - p.X) * rY - (cA.Y - p.Y) * rX) / dDen;
                    // il taglio nel vertice iniziale del lato è già stato fatto sul lato precedente
                    if (t > 1e-9 && t <= 1 && u >= 0 && u <= 1)
                    {
                        Point3d cX = new Point3d(p.X + t * rX, p.Y + t * rY, p.Z + t * (q.Z - p.Z));
                        cCur.Add(cX);
                        cPieces.Add(cCur);
                        cCur = new List<Point3d> { cX };
                        if (t >= 1)
                            continue;
                    }
                }
                cCur.Add(q);
            }
            if (cCur.Count > 1)
                cPieces.Add(cCur);
            return cPieces;
        }

        #endregion
    }
}
