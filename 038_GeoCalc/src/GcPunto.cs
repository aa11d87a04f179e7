namespace GeoCalc
{
    /// <summary>
    /// Questa classe rappresenta un punto geodetico
    /// </summary>
    public class GcPunto
    {
        #region Variabili Private

        private double m_dLatitudine = 0;
        private double m_dLongitudine = 0;
        private double m_dAltitudine = 0;

        /// <summary>
        /// Projected values default to 0, which cannot be told apart from a real zero coordinate.
        /// </summary>
        private double m_dNord = 0;
        private double m_dEst = 0;
        private double m_dQuota = 0;

        /// <summary>
        /// Text fields start as empty strings rather than null, so a point built by any constructor
        /// reads back non-null strings unless a setter assigns null.
        /// </summary>
        private string m_csName = "";
        private string m_csSiglaProv = "";
        private string m_csCodice = "";
        
        #endregion

        #region Proprietà 
        
        /// <summary>
        /// Nome del Punto
        /// </summary>
        public string Nome
        {
            get { return m_csName; }
            set { m_csName = value; }
        }

        /// <summary>
        /// Sigla della Provincia del Punto
        /// </summary>
        public string SiglaProv
        {
            get { return m_csSiglaProv; }
            set { m_csSiglaProv = value; }
        }

        /// <summary>
        /// Codice Posizione del Punto
        /// </summary>
        public string Codice
        {
            get { return m_csCodice; }
            set { m_csCodice = value; }
        }

        /// <summary>
        /// Latitudine del Punto
        /// </summary>
        public double Latitudine
        {
            get { return m_dLatitudine; }
            set { m_dLatitudine = value; }
        }

        /// <summary>
        /// Longitudine del Punto
        /// </summary>
        public double Longitudine
        {
            get { return m_dLongitudine; }
            set { m_dLongitudine = value; }
        }

        /// <summary>
        /// Altitudine del Punto
        /// </summary>
        public double Altitudine
        {
            get { return m_dAltitudine; }
            set { m_dAltitudine = value; }
        }

        /// <summary>
        /// Coordinata Gauss Boaga Nord del Punto, espressa in metri
        /// </summary>
        public double Nord
        {
            get { return m_dNord; }
            set { m_dNord = value; }
        }

        /// <summary>
        /// Coordinata Gauss Boaga Est del Punto, espressa in metri
        /// </summary>
        public double Est
        {
            get { return m_dEst; }
            set { m_dEst = value; }
        }

        /// <summary>
        /// Projected height paired with Nord and Est, separate from the geographic Altitudine.
        /// </summary>
        public double Quota
        { 
            get { return m_dQuota; }
            set { m_dQuota = value; }
        }
#endregion

        /// <summary>
        /// All numbers 0 and all strings empty until the properties are set.
        /// </summary>
        public GcPunto() { }
        /// <summary>
        /// costruttore 
        /// </summary>
        public GcPunto(string csName, double dLat, double dLong)
        {
            m_csName = csName;
            m_dLatitudine = dLat;
            m_dLongitudine = dLong;
        }
        /// <summary>
        /// costruttore con altitudine e codice
        /// </summary>
        public GcPunto(string csName, double dLat, double dLong, double dAlt, string csCode)
        {
            m_csName = csName;
            m_dLatitudine = dLat;
            m_dLongitudine = dLong;
            m_dAltitudine = dAlt;
            m_csCodice = csCode;
        }
        /// <summary>
        /// Order differs from the property names: dX goes to Est, dY to Nord and dZ to Quota, so
        /// callers must pass east before north. SiglaProv is not set here and stays an empty
        /// string.
        /// </summary>
        public GcPunto(string csName, double dX, double dY,double dZ, double dLat, double dLong,double dAlt, string csCode)
        {
            m_csName = csName;
            m_dEst = dX;
            m_dNord = dY;
            m_dQuota = dZ; 
            m_dLatitudine = dLat;
            m_dLongitudine = dLong;
            m_dAltitudine = dAlt;
            m_csCodice = csCode;  
        }
    } //END-CLASS
}
