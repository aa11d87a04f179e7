/*
 * Holds the values of one profile point, an integer Picchetto and seven doubles, all set at once
 * by the only constructor and changeable afterwards through plain properties. Nothing is derived,
 * checked or kept in step between the values.
 */
using System;

namespace ZenriTra
{
    public class AnpProfilePoint
    {
        /// <summary>
        /// These zero initializers are always overwritten, because the only constructor assigns
        /// every field.
        /// </summary>
        private Int32 m_nPicch = 0;
        private Double m_dDistParz = 0.0;
        private Double m_dDistProgr = 0.0;
        private Double m_dQuota = 0.0;
        private Double m_dDistIncl = 0.0;
        private Double m_dPendPerc = 0.0;
        private Double m_dPendAngle = 0.0;
        private Double m_dDiffQuotaProj = 0.0;

        public Int32 Picchetto
        {
            get
            {
                return m_nPicch;
            }
            set
            {
                m_nPicch = value;
            }
        }


        public Double DistParz
        {
            get
            {
                return m_dDistParz;
            }
            set
            {
                m_dDistParz = value;
            }
        }

        public Double DistProgr
        {
            get
            {
                return m_dDistProgr;
            }
            set
            {
                m_dDistProgr = value;
            }
        }

        public Double Quota
        {
            get
            {
                return m_dQuota;
            }
            set
            {
                m_dQuota = value;
            }
        }

        public Double DistIncl
        {
            get
            {
                return m_dDistIncl;
            }
            set
            {
                m_dDistIncl = value;
            }
        }

        /// <summary>
        /// PendPerc and PendAngle are stored independently and nothing here converts one to the
        /// other, so whoever sets one must set the other to match.
        /// </summary>
        public Double PendPerc
        {
            get
            {
                return m_dPendPerc;
            }
            set
            {
                m_dPendPerc = value;
            }
        }

        public Double PendAngle
        {
            get
            {
                return m_dPendAngle;
            }
            set
            {
                m_dPendAngle = value;
            }
        }

        public Double DiffQuotaProj
        {
            get
            {
                return m_dDiffQuotaProj;
            }
            set
            {
                m_dDiffQuotaProj = value;
            }
        }

        /// <summary>
        /// The parameters are positional and seven are doubles. Swapping two of them, such as
        /// DistParz and DistProgr or PendPerc and PendAngle, still compiles but stores the wrong
        /// values. There is no parameterless constructor, so every point needs all eight values.
        /// </summary>
        public AnpProfilePoint(Int32 nPicch, Double dDistParz, Double dDistProgr, Double dQuota, Double dDistIncl, Double dPendPerc, Double dPendAngle, Double dDiffQuotaProj)
        {
            m_nPicch = nPicch;
            m_dDistParz = dDistParz;
            m_dDistProgr = dDistProgr;
            m_dQuota = dQuota;
            m_dDistIncl = dDistIncl;
            m_dPendPerc = dPendPerc;
            m_dPendAngle = dPendAngle;
            m_dDiffQuotaProj = dDiffQuotaProj;
        }
    }
}
