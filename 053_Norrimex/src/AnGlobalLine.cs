/*
 * Holds a segment between two AnJobs.AnPoint3d values, plus integer and double attributes that
 * callers set freely through plain properties. Only the endpoints come from the constructor, and
 * the other values stay at zero until assigned. IDisposable follows the usual dispose pattern, but
 * disposing only sets a private flag.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace Norrimex
{
    public class AnGlobalLine : IDisposable 
    {
        private int m_nObjectId;
        public int ObjectId
        {
            get { return m_nObjectId; }
            set { m_nObjectId = value;  }
        }

        private AnJobs.AnPoint3d m_cPointStart;
        public AnJobs.AnPoint3d PointStart
        {
            get { return m_cPointStart; }
            set { m_cPointStart = value; }
        }

        private AnJobs.AnPoint3d m_cPointEnd;
        public AnJobs.AnPoint3d PointEnd
        {
            get { return m_cPointEnd; }
            set { m_cPointEnd = value; }
        }

        public AnGlobalLine(AnJobs.AnPoint3d cPointStart, AnJobs.AnPoint3d cPointEnd)
        {
            m_cPointStart = cPointStart;
            m_cPointEnd = cPointEnd;
        }

        private double m_dAlfa;
        public double Alfa
        {
            get { return m_dAlfa;  }
            set { m_dAlfa = value;  }
        }

        private int m_nIndex1;
        public int Index1
        {
            get { return m_nIndex1;  }
            set { m_nIndex1 = value;  }
        }
        private int m_nIndex2;
        public int Index2
        {
            get { return m_nIndex2; }
            set { m_nIndex2 = value; }
        }
        
        private int m_nSterroRiporto;
        public int SterroRiporto
        {
            get { return m_nSterroRiporto;  }
            set { m_nSterroRiporto = value; }
        }


        /// <summary>
        /// Set on the first Dispose call, so later calls do nothing.
        /// </summary>
        private Boolean disposed;

        #region IDisposable Members

        public void Dispose()
        {
            // Suppressing finalization after Dispose(true) stops the destructor from running again
            // for an object that is already disposed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (disposed == false)
            {
                disposed = true;
            }
        }

        ~AnGlobalLine()
        {
            // Runs only when Dispose was never called, and passes false as the pattern requires
            // for calls from a finalizer.
            Dispose(false);
        }

        #endregion




    }
}
