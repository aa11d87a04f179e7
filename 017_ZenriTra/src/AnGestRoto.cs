using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    /// <summary>
    /// Rototraslazione con variazione di scala (trasformazione conforme piana ai minimi quadrati)
    /// dai punti locali ai punti globali, passati a coppie nello stesso ordine. In quota si
    /// applica il dislivello medio delle coppie. Con una sola coppia resta la sola traslazione.
    /// </summary>
    public class AnGestRoto
    {
        private readonly List<Point3d> m_cPLocal = new List<Point3d>();
        private readonly List<Point3d> m_cPGlobal = new List<Point3d>();
        private bool m_bCalcolato = false;
        private double m_dA = 1.0;
        private double m_dB = 0.0;
        private Point3d m_cBaricLocal;
        private Point3d m_cBaricGlobal;

        /// <summary>
        /// Scarto medio (distanza piana media tra punti trasformati e punti globali).
        /// </summary>
        public double SM { get; private set; }
        /// <summary>
        /// Angolo di rotazione in gradi (antiorario).
        /// </summary>
        public double AN { get; private set; }
        /// <summary>
        /// Fattore di scala.
        /// </summary>
        public double SC { get; private set; } = 1.0;
        /// <summary>
        /// Dislivello medio globale - locale, sommato alle quote.
        /// </summary>
        public double DislivelloMedio { get; private set; }

        public void AddPLocal(Point3d cPoint)
        {
            m_cPLocal.Add(cPoint);
            m_bCalcolato = false;
        }

        public void AddPGlobal(Point3d cPoint)
        {
            m_cPGlobal.Add(cPoint);
            m_bCalcolato = false;
        }

        /// <summary>
        /// Calcola i parametri dalle coppie di punti inserite.
        /// </summary>
        private void Calcola()
        {
            if (m_bCalcolato) return;
            int n = Math.Min(m_cPLocal.Count, m_cPGlobal.Count);
            if (n == 0)
                throw new InvalidOperationException("Nessuna coppia di punti per la rototraslazione");

            double xl = 0, yl = 0, zl = 0, xg = 0, yg = 0, zg = 0;
            for (int i = 0; i < n; i++)
            {
                xl += m_cPLocal[i].X; yl += m_cPLocal[i].Y; zl += m_cPLocal[i].Z;
                xg += m_cPGlobal[i].X; yg += m_cPGlobal[i].Y; zg += m_cPGlobal[i].Z;
            }
            m_cBaricLocal = new Point3d(xl / n, yl / n, zl / n);
            m_cBaricGlobal = new Point3d(xg / n, yg / n, zg / n);
            DislivelloMedio = (zg - zl) / n;

            double dNumA = 0, dNumB = 0, dDen = 0;
            for (int i = 0; i < n; i++)
            {
                double dxl = m_cPLocal[i].X - m_cBaricLocal.X, dyl = m_cPLocal[i].Y - m_cBaricLocal.Y;
                double dxg = m_cPGlobal[i].X - m_cBaricGlobal.X, dyg = m_cPGlobal[i].Y - m_cBaricGlobal.Y;
                dNumA += dxl * dxg + dyl * dyg;
                dNumB += dxl * dyg - dyl * dxg;
                dDen += dxl * dxl + dyl * dyl;
            }
            if (dDen > 0)
            {
                m_dA = dNumA / dDen;
                m_dB = dNumB / dDen;
            }
            else
            {
                m_dA = 1.0;
                m_dB = 0.0;
            }
            SC = Math.Sqrt(m_dA * m_dA + m_dB * m_dB);
            AN = Math.Atan2(m_dB, m_dA) * 180.0 / Math.PI;

            double dScarti = 0;
            for (int i = 0; i < n; i++)
            {
                Point3d cT = Trasforma(m_cPLocal[i]);
                dScarti += Math.Sqrt(Math.Pow(cT.X - m_cPGlobal[i].X, 2) + Math.Pow(cT.Y - m_cPGlobal[i].Y, 2));
            }
            SM = dScarti / n;
            m_bCalcolato = true;
        }

        /// <summary>
        /// Punto locale trasformato nel sistema globale.
        /// </summary>
        public Point3d Trasforma(Point3d cPoint)
        {
            double dx = cPoint.X - m_cBaricLocal.X, dy = cPoint.Y - m_cBaricLocal.Y;
            return new Point3d(m_cBaricGlobal.X + m_dA * dx - m_dB * dy,
                               m_cBaricGlobal.Y + m_dB * dx + m_dA * dy,
                               cPoint.Z + DislivelloMedio);
        }

        /// <summary>
        /// La stessa trasformazione come matrice, per le entità del disegno.
        /// </summary>
        public Matrix3d GetMatrix()
        {
            Calcola();
            Vector3d cTrasl = new Vector3d(m_cBaricGlobal.X - m_cBaricLocal.X, m_cBaricGlobal.Y - m_cBaricLocal.Y, DislivelloMedio);
            return Matrix3d.Displacement(cTrasl)
                * Matrix3d.Rotation(Math.Atan2(m_dB, m_dA), Vector3d.ZAxis, m_cBaricLocal)
                * Matrix3d.Scaling(SC, m_cBaricLocal);
        }

        /// <summary>
        /// Trasforma le coordinate dei punti e le loro entità punto nel disegno.
        /// </summary>
        public void ApplyRototraslazione(ref List<AnpPoint> cPoints)
        {
            Calcola();
            List<ObjectId> cIds = new List<ObjectId>();
            foreach (AnpPoint cPoint in cPoints)
            {
                cPoint.Point = Trasforma(cPoint.Point);
                if (cPoint.ObjectId.IsValid && !cPoint.ObjectId.IsErased)
                    cIds.Add(cPoint.ObjectId);
            }
            TransformEntities(cIds);
        }

        /// <summary>
        /// Trasforma le etichette (testi) dei punti.
        /// </summary>
        public void ApplyRototraslazioneText(List<DBObject> cTexts)
        {
            TransformEntities(GetIds(cTexts));
        }

        /// <summary>
        /// Trasforma i simboli (cerchi) dei punti.
        /// </summary>
        public void ApplyRototraslazioneCircle(List<DBObject> cCircles)
        {
            TransformEntities(GetIds(cCircles));
        }

        private static List<ObjectId> GetIds(List<DBObject> cObjects)
        {
            List<ObjectId> cIds = new List<ObjectId>();
            if (cObjects == null) return cIds;
            foreach (DBObject cObj in cObjects)
            {
                if (cObj != null && cObj.ObjectId.IsValid && !cObj.ObjectId.IsErased)
                    cIds.Add(cObj.ObjectId);
            }
            return cIds;
        }

        private void TransformEntities(List<ObjectId> cIds)
        {
            if (cIds.Count == 0) return;
            Matrix3d cMatrix = GetMatrix();
            Document cDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (cDoc.LockDocument())
            using (Transaction cTr = cDoc.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId cId in cIds)
                {
                    if (cTr.GetObject(cId, OpenMode.ForWrite) is Entity cEnt)
                        cEnt.TransformBy(cMatrix);
                }
                cTr.Commit();
            }
        }
    }
}
