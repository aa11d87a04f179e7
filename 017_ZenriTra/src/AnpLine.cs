using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;

namespace ZenriTra
{
    /// <summary>
    /// Questa classe viene utilizzata per contenere le informazioni della classe LINE
    /// </summary>
    public class AnpLine: IDisposable
    {
        private long m_nObjectId;
        private Point3d m_cModStart;
        private Point3d m_cModEnd;
        private bool m_bModStart;
        private bool m_bModEnd;
        private Point3d m_cPointStart;
        private Point3d m_cPointEnd;
        private double m_dAlfa;
        private int m_nIndex1;
        private int m_nIndex2;
        private int m_nSterroRiporto;
        private double m_dPerc;
        private bool m_bIsSigned;
        
        /// <summary>
        /// Permette di conservare il vecchio object id della linea, in modo da valutare il poi i valori inseriti
        /// </summary>
        public long OldObjectId { get => m_nObjectId; set => m_nObjectId = value; }

        /// <summary>
        /// Questo metodo permette di conservare il nuovo punto, questo utilizzando il metodo HasPoint
        /// </summary>
        /// <returns>Il punto modificato</returns>
        internal Point3d StartMod()
        {
            // Only meaningful after HasPoint matched the start; check IsStartModified first.
            return m_cModStart;
        }
        /// <summary>
        /// Questo metodo permette di conservare il nuovo punto, questo utilizzando il metodo HasPoint
        /// </summary>
        /// <returns>Il punto modificato</returns>
        internal Point3d EndMod()
        {
            return m_cModEnd;
        }

        /// <summary>
        /// Clears the flags but keeps the stored points, so StartMod and EndMod still return the
        /// old values.
        /// </summary>
        public void ResetMod()
        {
            m_bModStart = false;
            m_bModEnd = false;
        }
        public void TrasformBy(Matrix3d cMat)
        {
            // Only the endpoints are transformed; the stored modified points keep their old
            // coordinates.
            m_cPointStart = m_cPointStart.TransformBy(cMat);
            m_cPointEnd = m_cPointEnd.TransformBy(cMat);
        }
        #region PROPRIETA'
        public Point3d PointStart { get => m_cPointStart; set => m_cPointStart = value; }
        public Point3d PointEnd { get => m_cPointEnd; set => m_cPointEnd = value; }
        public AnpLine(Point3d cPointStart, Point3d cPointEnd)
        {
            m_cPointStart = cPointStart;
            m_cPointEnd = cPointEnd;
        }

        public double Alfa { get => m_dAlfa; set => m_dAlfa = value; }
        public int Index1 { get => m_nIndex1; set => m_nIndex1 = value; }
        public int Index2 { get => m_nIndex2; set => m_nIndex2 = value; }
        public int SterroRiporto { get => m_nSterroRiporto; set => m_nSterroRiporto = value; }
        public double Perc { get => m_dPerc; set => m_dPerc = value; }
        public bool IsSigned { get => m_bIsSigned; set => m_bIsSigned = value; }

        public ObjectId ObjectID { get; internal set; }
        #endregion

        private bool disposed = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                disposed = true;
            }
        }

        ~AnpLine()
        {
            Dispose(false);
        }
        /// <summary>
        /// Calcola la lunghezza della linea
        /// </summary>
        /// <returns>La lunghezza</returns>
        public double GetLenght()
        {
            // Builds a temporary Line only to read its length, which is the 3D distance between
            // the endpoints.
            Line cLn = new Line(PointStart, PointEnd);
            return cLn.Length;
        }

        private double isLeft(Point3d P2)
        {
            // 2D cross product: positive when P2 lies left of start-to-end, negative when right, 0
            // when collinear; Z is ignored.
            return (PointEnd.X - PointStart.X) * (P2.Y - PointStart.Y) - (P2.X - PointStart.X) * (PointEnd.Y - PointStart.Y);
        }

        public bool Intersect(AnpLine s2)
        {
            double a1 = isLeft(s2.PointStart);
            double a2 = isLeft(s2.PointEnd);
            // The ">=" means touching at an endpoint or collinear overlap does not count as a
            // crossing.
            if (a1 * a2 >= 0)
            {
                return false;
            }
            // Both tests are needed: each segment's endpoints must lie on opposite sides of the
            // other segment.
            double b1 = s2.isLeft(PointStart);
            double b2 = s2.isLeft(PointEnd);
            if (b1 * b2 >= 0)
            {
                return false;
            }
           
            return true;
        }

        /// <summary>
        /// Questo metodo permette di suddividere una linea, e crearne una seconda a partire dal punto specificato
        /// il punto viene verificato e solo se questo è contenuto tra i due punti allora la linea viene divisa
        /// </summary>
        /// <param name="cP">Sul punto specificato viene fatta la verifica </param>
        internal bool HasPoint(Point3d cP)
        {
            Point2d cP1 = new Point2d(PointStart.X, PointStart.Y);
            Point2d cP2 = new Point2d(PointEnd.X, PointEnd.Y);

            Point2d cPt = new Point2d(cP.X, cP.Y);

            // Start is tested first; on a very short line a point near both ends only ever marks
            // the start.
            if (cP1.GetDistanceTo(cPt) < 0.001)
            {
                m_bModStart = true;
                // Stores the full 3D point, so its Z may differ from the endpoint's.
                m_cModStart = cP;
                return true;
            }

            if (cP2.GetDistanceTo(cPt) < 0.001)
            {
                m_bModEnd = true;
                m_cModEnd = cP;
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Verifica se il punto iniziale è stato modificato
        /// </summary>
        /// <returns></returns>
        internal bool IsStartModified()
        {
            return m_bModStart;
        }

        /// <summary>
        /// Verifica se il punto finale è stato modificato
        /// </summary>
        /// <returns></returns>
        internal bool IsEndModified()
        {
            return m_bModEnd;
        }

        /// <summary>
        /// Verifica se la linea è stata modificata
        /// </summary>
        /// <returns></returns>
        internal bool IsModified()
        {
            // True if either endpoint was marked by HasPoint since the last ResetMod.
            if (!m_bModEnd && !m_bModStart)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
