/*
 * Holds a named vertex with a Quota and a Progressiva, and offers string views of both numbers.
 */
using System.Xml.Serialization;

namespace ZenriTra
{
    public class AnpVertex
    {
        #region private_var
        private string m_csName;
        private double m_dQuota;
        private double m_dProgressiva;
        #endregion
        #region properties
        public string Name
        {
            get
            {
                return m_csName;
            }
            set
            {
                m_csName = value;
            }
        }

        public double Quota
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

        public double Progressiva
        {
            get
            {
                return m_dProgressiva;
            }
            set
            {
                m_dProgressiva = value;
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// This is the only constructor, so every vertex is created with its name and both values.
        /// </summary>
        public AnpVertex(string csName, double dQuota, double dProgr)
        {
            m_csName = csName;
            m_dQuota = dQuota;
            m_dProgressiva = dProgr;
        }
        #endregion

        #region helper_properties
        /// <summary>
        /// The getter formats with double.ToString(), which follows the current culture, and the
        /// setter parses through AnpCommon.ConvertToDouble. Only the parsed number is kept, never
        /// the text.
        /// </summary>
        public string QuotaText
        {
            get
            {
                return m_dQuota.ToString();
            }
            set
            {
                m_dQuota = AnpCommon.ConvertToDouble(value);
            }
        }
        /// <summary>
        /// Same pattern for Progressiva: reading after a write returns the stored number formatted
        /// again, not the exact text that was written.
        /// </summary>
        public string ProgressivaText
        {
            get
            {
                return m_dProgressiva.ToString();
            }
            set
            {
                m_dProgressiva = AnpCommon.ConvertToDouble(value);
            }
        }
        #endregion

    }
}
