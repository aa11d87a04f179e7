/*
 * Holds a set of string parameters: five are given to the constructor, and SiglaProv can only be
 * set afterwards through its property.
 */
namespace InterTAF
{
    class ItfTAFParam
    {
        private string m_csProv;
        public string Provincia { get { return m_csProv; } set { m_csProv = value; } }
        
        private string m_csSiglaProv;
        public string SiglaProv { get { return m_csSiglaProv; } set { m_csSiglaProv = value; } }
        
        private string m_csCode;
        public string Code { get { return m_csCode; } set { m_csCode = value; } }

        private string m_csFoglio;
        public string Foglio { get { return m_csFoglio; } set { m_csFoglio = value; } }

        private string m_csAllegato;
        public string Allegato { get { return m_csAllegato; } set { m_csAllegato = value; } }

        private string m_csNamePF;

        public string NamePF { get { return m_csNamePF; } set { m_csNamePF = value; } }

        /// <summary>
        /// Stores each argument as given, with no checks, so null or empty strings pass straight
        /// through. SiglaProv is not a parameter, so it stays null until a caller assigns it.
        /// </summary>
        public ItfTAFParam(string csProv, string csCode, string csFoglio, string csAllegato, string csNamePF)
        {
            m_csProv = csProv;
            m_csCode = csCode;
            m_csFoglio = csFoglio;
            m_csNamePF = csNamePF;
            m_csAllegato = csAllegato;
        }
    }
}
