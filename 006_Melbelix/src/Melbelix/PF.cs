/*
 * Holds a named point whose latitude and longitude are kept both as the given text and as doubles
 * parsed by AnCommon.ConvertToDouble, and builds point names from their parts.
 */
using System;

namespace Melbelix
{
    public class PF
    {
        public string m_csPFName;
        public string m_csLatitude;
        public string m_csLoncitude;
        public double m_dLat;
        public double m_dLong;

        /// <summary>
        /// Example: GetPFName("12", "3", "A", "7") gives "PF12/3A/7". An empty or null first part
        /// drops the PF prefix and gives "/3A/7".
        /// </summary>
        public static string GetPFName(string csPF, string csFoglio, string csAlleg, string csCod)
        {
            string csNamePF = (String.IsNullOrEmpty(csPF) == false ? "PF" + csPF : "");
            return csNamePF + "/" + csFoglio + csAlleg + "/" + csCod;
        }

        public PF() { }
        public PF(string csLat, string csLong, string csNamePf)
        {
            Create(csLat, csLong, csNamePf);
        }
        public PF(string csLat, string csLong)
        {
            // Without a name, one is built from the raw text, e.g. "pf on Lat: 45.1 ; Long: 9.2".
            Create(csLat, csLong, "pf on Lat: " + csLat + " ; Long: " + csLong);
        }

        void Create(string csLat, string csLong, string csNamePf)
        {
            m_csLatitude = csLat;
            m_csLoncitude = csLong;
            m_dLat = AnCommon.ConvertToDouble(csLat);
            m_dLong = AnCommon.ConvertToDouble(csLong);
            m_csPFName = csNamePf;
        }

        /// <summary>
        /// Checks only the stored text, not the parsed values, so a text of "0" counts as present.
        /// </summary>
        public bool HasLatELong()
        {
            if(String.IsNullOrEmpty(m_csLatitude) == false && String.IsNullOrEmpty(m_csLoncitude) == false) return true;
            return false;
        }
    }
}
