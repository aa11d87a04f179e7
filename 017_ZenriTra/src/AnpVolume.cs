/*
 * Holds two areas, the distance between them and a SterroRiporto tag, and computes a signed volume
 * as the average of the two areas times the distance.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public class AnpVolume
    {
        #region private_var
        private double m_dArea1;
        private double m_dArea2;
        private double m_dDistance;
        private int m_nSterroRiporto;
        #endregion
        #region properties
        /// <summary>
        /// Returns the stored area as positive only when SterroRiporto is 1 and negated for any
        /// other value. With SterroRiporto 2, an area stored as 10 reads back as -10.
        /// </summary>
        public double Area1
        {
            get
            {
                //modifico il segno se si tratta di scavo
                if (SterroRiporto == 1)
                    return m_dArea1;
                else
                    return -m_dArea1;
            }
            set
            {
                m_dArea1 = value;
            }
        }
        public double Area2
        {
            get
            {
                //modifico il segno se si tratta di scavo
                if (SterroRiporto == 1)
                    return m_dArea2;
                else
                    return -m_dArea2;
            }
            set
            {
                m_dArea2 = value;
            }
        }
        public double Distance
        {
            get
            {
                return m_dDistance;
            }
            set
            {
                m_dDistance = value;
            }
        }
        public int SterroRiporto
        {
            get
            {
                return m_nSterroRiporto;
            }
            set
            {
                m_nSterroRiporto = value;
            }
        }
        #endregion

        #region constructor
        public AnpVolume(double dArea1, double dArea2, double dDistance, int nSterroRiporto)
        {
            m_dArea1 = dArea1;
            m_dArea2 = dArea2;
            m_dDistance = dDistance;
            m_nSterroRiporto = nSterroRiporto;

        }
        #endregion
        /// <summary>
        /// Uses the raw fields, not the signed getters, and computes ((A1 + A2) / 2) × D, negated
        /// only when SterroRiporto is 2. With areas 10 and 20 and distance 5 this gives 15 × 5 =
        /// 75, or -75 when SterroRiporto is 2.
        /// </summary>
        public double GetVolume()
        {
            double vol = ((m_dArea1 + m_dArea2) / 2) * m_dDistance;
            if(m_nSterroRiporto == 2)
                vol = -vol;
            return vol;
        }

        /// <summary>
        /// The same average area without the distance: for areas 10 and 20 it returns 15, or -15
        /// when SterroRiporto is 2.
        /// </summary>
        public double GetSurfaceMedia()
        {
            double vol = ((m_dArea1 + m_dArea2) / 2);
            if (m_nSterroRiporto == 2)
                vol = -vol;
            return vol;
        }
    }
}
