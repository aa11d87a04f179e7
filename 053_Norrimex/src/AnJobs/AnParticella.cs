/*
 * Gives read-only access to one particella record, identified by an int handle. All six string
 * properties go through the same native call, anDbParticellaGetName, which fills six 50-character
 * buffers in one pass. Each property keeps only its own buffer and discards the other five, so
 * reading all six values makes six native calls. When the native call returns 0, every property
 * returns an empty string instead of buffer contents.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace AnJobs
{
    /// <summary>
    /// Classe che gestisce ogni particella appartenente ad un db
    /// Il db è gestito a livello del file .CED
    /// </summary>
    public class AnParticella : AnObject
    {
        /// <summary>
        /// Fills, in order, the number, classe, qualita, SN, SR and tipo buffers. A nonzero result
        /// means the buffers hold data.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anDbParticellaGetName", ExactSpelling = true, CharSet = CharSet.Unicode)]
        extern static int iPartGetName(int hHandle, StringBuilder csbName, StringBuilder csbClasse, 
                                                    StringBuilder csbQualita, StringBuilder csbSN, StringBuilder csbSR, StringBuilder csbTipo);
        /// <summary>
        /// Recupera il numero della particella
        /// </summary>
        public string
        Name
        {
            get
            {
                // The empty string is the result whenever the native call reports 0.
                string csVal = "";
                StringBuilder csbParticella = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQualita = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);
                // Only the first buffer, the particella number, is used here.
                if (iPartGetName(m_hHandle, csbParticella, csbClasse, csbQualita, csbSN, csbSR, csbTipo) != 0)
                    csVal = csbParticella.ToString();
                return csVal;
            }
        }
        /// <summary>
        /// Recupera il valore della classe
        /// </summary>
        public string
        Classe
        {
            // Same native call as Name, but returns the second buffer.
            get
            {
                string csVal = "";
                StringBuilder csbParticella = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQualita = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);
                // An empty string here can mean either that the call failed or that the classe
                // field is empty; the two cases cannot be told apart.
                if (iPartGetName(m_hHandle, csbParticella, csbClasse, csbQualita, csbSN, csbSR, csbTipo) != 0)
                    csVal = csbClasse.ToString();
                return csVal;
            }
        }
        /// <summary>
        /// Recupera il valore della qualità
        /// </summary>
        public string
        Qualita
        {
            // Returns the third buffer, qualita. All six buffers are still allocated, because the
            // native signature fills every one of them.
            get
            {
                string csVal = "";
                StringBuilder csbParticella = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQualita = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);
                if (iPartGetName(m_hHandle, csbParticella, csbClasse, csbQualita, csbSN, csbSR, csbTipo) != 0)
                    csVal = csbQualita.ToString();
                return csVal;
            }
        }

        /// <summary>
        /// Recupera il valore di SN
        /// </summary>
        public string
        SN
        {
            // Returns the fourth buffer, SN, under the same nonzero rule.
            get
            {
                string csVal = "";
                StringBuilder csbParticella = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQualita = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);
                if (iPartGetName(m_hHandle, csbParticella, csbClasse, csbQualita, csbSN, csbSR, csbTipo) != 0)
                    csVal = csbSN.ToString();
                return csVal;
            }
        }

        /// <summary>
        /// Recupera il valore di SR
        /// </summary>
        public string
        SR
        {
            // Returns the fifth buffer, SR.
            get
            {
                string csVal = "";
                StringBuilder csbParticella = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQualita = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);
                if (iPartGetName(m_hHandle, csbParticella, csbClasse, csbQualita, csbSN, csbSR, csbTipo) != 0)
                    csVal = csbSR.ToString();
                return csVal;
            }
        }
        /// <summary>
        /// Recupera il valore di Tipo
        /// </summary>
        public string
        Tipo
        {
            // Returns the sixth buffer, tipo.
            get
            {
                string csVal = "";
                StringBuilder csbParticella = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQualita = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);
                if (iPartGetName(m_hHandle, csbParticella, csbClasse, csbQualita, csbSN, csbSR, csbTipo) != 0)
                    csVal = csbTipo.ToString();
                return csVal;
            }
        }
        #region Metodi
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="hHandle"></param>
        public
        AnParticella(int hHandle)
        {
            // Unlike the other wrappers, this constructor stores the handle even when it is zero.
            m_hHandle = hHandle;
        }
        #endregion
    }
}
