using Microsoft.Win32;
using System;
using System.Windows.Forms;
using System.Text;


namespace MasterActivationKeyCode
{
    public class ACTKeyMng
    {
        public int MAX_LEN_CODSPLIT = 4;            // maximum split code lengt for regular licese code (NOT SH!)
        
        public ACTKeyMng() { }

        public ACTKeyMng(ProductType cProduct, string csRegKeyRegistration, string csKeyRegFirstInstall)
        {
            if (string.IsNullOrEmpty(csRegKeyRegistration) || string.IsNullOrEmpty(csKeyRegFirstInstall)) return;

            m_csKeyRegRegistration = csRegKeyRegistration;
            m_csKeyRegFirstInstall = csKeyRegFirstInstall;
            m_csProductName = cProduct.ToString();
        }

        public bool IsEnabled()
        {
            // Inserito per blocco software fino alla data di installazione
            if (!ChkDateInstall())
            {
                return false;
            }

            // Verifica nominatività utente
            if (!IsLicUtentEnabled())
            {
                return false;
            }

            // Verifica scadenza
            if (IsLicScaduta())
            {
                return false;
            }

            // Verifica congruenza prodotto
            if (!ValidateCrcProdotto())
            {
                return false;
            }

            // Verifica il codice di licenza con l' utente e il numero di serie
            if (!ValidateCrc())
            {
                return false;
            }

            return true;
        }

        public string GetInstallationDir()
        {
            RegistryKey cReg = null;
            string csDir = string.Empty;
            try
            {
                // Verifica se esiste la chiuave di registro del prodotto
                if (!ExistKeysRegistro()) throw new Exception("Chiave di registro assente. Software Fatto non registrato su questa macchina.");

                cReg = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration);
                if (cReg != null)
                {
                    csDir = (string)cReg.GetValue("Path");
                    cReg.Close();
                    return csDir;
                }
                else
                {
                    throw new Exception("Impossibile aprire la chiave di registro.");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Queste funzione provvede a validare il Codice di licenza con il Prodotto 
        /// </summary>
        private bool ValidateCrcProdotto()
        {
            RegistryKey cReg = null;
            string csCode = string.Empty;

            try
            {
                // Verifica se esiste la chiuave di registro del prodotto
                if (!ExistKeysRegistro()) return false;

                cReg = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration);
                if (cReg != null)
                {
                    csCode = (string)cReg.GetValue("Codice");
                    cReg.Close();
                }

                if (cReg == null) return false;

                // Prelevo il codice prodotto dal 
                string csCodProductFile;
                GetCodProdFromCodice(csCode, out csCodProductFile);
                if (csCodProductFile == null) return false;
                string csCodProduct;
                CalcCRC(m_csProductName, out csCodProduct);
                if (!csCodProduct.Equals(csCodProductFile)) return false;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Queste funzione provvede a validare il Codice di licenza con il il numero NLut 
        /// </summary>
        private bool IsLicUtentEnabled()
        {
            string csCognome = string.Empty;
            string csNome = string.Empty;
            string csSIAE = string.Empty;
            string csCodLic = string.Empty;

            try
            {
                // Verifica se esiste la chiuave di registro del prodotto
                if (!ExistKeysRegistro()) return false;

                // Codice utente salvato all' interno di Registry  
                csCognome = string.Empty;
                csNome = string.Empty;
                csSIAE = string.Empty;
                csCodLic = string.Empty;

                if (!ReadKeysRegistro(out csCognome, out csNome, out csSIAE, out csCodLic)) return false;

                // Codice utente secondo il file di Licenza
                string csCodiceUtente = string.Empty;

                // Prelevo dal codice di licenza, il codice utente
                if (!GetLicUtentFromCodice(csCodLic, out csCodiceUtente)) return false;
                string csQTFcodiceUtente = QTFCalcLicCap(csCognome, csNome, csSIAE);
                if (csQTFcodiceUtente != csCodiceUtente) return false;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Queste funzione provvede a validare il Codice di licenza con la data di scedenza
        /// </summary>
        private bool IsLicScaduta()
        {
            string csCodice = string.Empty;

            try
            {
                RegistryKey cReg = null;
                cReg = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration);
                if (cReg != null)
                {
                    csCodice = (string)cReg.GetValue("Codice");
                    cReg.Close();
                }
                if (cReg == null) return true;

                // Prelevo la data di scadenza prevista dal codice di licenza
                long cDataScad = 0;
                if (!GetDataScadFromCodice(csCodice, out cDataScad)) return true;

                // Scadenza illimitata 
                if (cDataScad == 0)         // SCADENZA ILLIMITATA, (cType_Scad.Illimitato)
                {
                    if (!SetValueRegChkDate(cTypeActivate.Illimitato1)) return true;
                    return false;
                }

                double nOleToday = DateTime.Now.ToOADate();
                if (nOleToday >= cDataScad)
                {
                    if (!SetValueRegChkDate(cTypeActivate.Temporanea)) return true;
                    return true;
                }

                if (!SetValueRegChkDate(cTypeActivate.Temporanea)) return true;
                return false;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
        }

        public bool GetDateFromOle(long nOleData, out DateTime cData)
        {
            cData = new DateTime();
            try
            {
                cData = DateTime.FromOADate(nOleData);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Queste funzione provvede a validare il Codice di licenza
        /// </summary>
        private bool ValidateCrc()
        {
            string csCodice = string.Empty;

            try
            {
                RegistryKey cReg = null;
                cReg = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration);
                if (cReg != null)
                {
                    csCodice = (string)cReg.GetValue("Codice");
                    cReg.Close();
                }
                if (cReg == null) return false;

                // Prelevo il Crc dal codice di licenza
                string csCRC = string.Empty;
                if (!GetCrcFromCodice(csCodice, out csCRC)) return false;

                // Prelevo il codice prodotto dal codice di licenza
                string csCodProduct = string.Empty;
                if (!GetCodProdFromCodice(csCodice, out csCodProduct)) return false;

                // Prelevo il codice utente dal codice di licenza
                string csCodUtente = string.Empty;
                if (!GetLicUtentFromCodice(csCodice, out csCodUtente)) return false;

                // Prelevo la data di scadenza prevista dalla licenza
                long cDataScad = -1;
                if (!GetDataScadFromCodice(csCodice, out cDataScad)) return false;

                // Verifico la congruenza del codice di licenza
                string csStringa = csCodProduct + "-" + csCodUtente + "-" + cDataScad;
                string csClcCRC = string.Empty;
                if (!CalcCRC(csStringa, out csClcCRC)) return false;

                if (csCRC != csClcCRC) return false;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Questa funzione provvede ad impostare una data con a fine le parti oltre il giorno 
        /// </summary>
        /// <param name="cTime"></param>
        /// <param name="nHour"></param>
        /// <param name="nMin"></param>
        /// <param name="nSec"></param>
        /// <returns></returns>
        private DateTime ConvertDate(DateTime cTime, int nHour, int nMin, int nSec)
        {
            try
            {
                int anno = cTime.Year;
                int mese = cTime.Month;
                int giorno = cTime.Day;
                DateTime dtRetExit = new DateTime(anno, mese, giorno, nHour, nMin, nSec);
                return dtRetExit;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return DateTime.Now;
            }
        }

        public bool GetDataScadFromCodice(string csLic, out long nDataScad)
        {
            string[] split;
            nDataScad = 0;
            if (string.IsNullOrEmpty(csLic)) return false;
            
            try
            {
                split = csLic.Split(Convert.ToChar(SEPARATOR_CHAR));
                if (split.Length != MAX_LEN_CODSPLIT) return false;
                nDataScad = Convert.ToInt64(split[2]);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Questa funzione provvede ad estrarre il CRC dal codice di licenza 
        /// </summary>
        /// <param name="csLic"></param>
        /// <param name="csCrc"></param>
        /// <returns></returns>
        private bool GetCrcFromCodice(string csLic, out string csCrc)
        {
            csCrc = string.Empty;
            string[] split;
            if (string.IsNullOrEmpty(csLic)) return false;
            
            try
            {
                split = csLic.Split(Convert.ToChar(SEPARATOR_CHAR));
                if (split.Length != MAX_LEN_CODSPLIT) return false;
                csCrc = Convert.ToString(split[3]);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Questa funzione provvede ad estrarre il numero del codice utente positivo la procedura di Licensing 
        /// </summary>
        /// <param name="csLic"></param>
        /// <param name="csNumLic"></param>
        /// <returns></returns>
        private bool GetLicUtentFromCodice(string csLic, out string csNumLic)
        {
            csNumLic = string.Empty;
            string[] split;
            if (string.IsNullOrEmpty(csLic)) return false;

            try
            {
                split = csLic.Split(Convert.ToChar(SEPARATOR_CHAR));
                if (split.Length != MAX_LEN_CODSPLIT) return false;
                csNumLic = Convert.ToString(split[1]);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Questa funzione provvede ad estrarre il codice prodotto dal codice di licenza 
        /// </summary>
        /// <param name="csLic"></param>
        /// <param name="csCodProd"></param>
        /// <returns></returns>
        private bool GetCodProdFromCodice(string csLic, out string csCodProd)
        {
            csCodProd = string.Empty;
            string[] split;
            if (string.IsNullOrEmpty(csLic)) return false;

            try
            {
                split = csLic.Split(Convert.ToChar(SEPARATOR_CHAR));
                if (split.Length != MAX_LEN_CODSPLIT) return false;
                csCodProd = Convert.ToString(split[0]);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Questa funzione provvede a calcolare il codice utente positivo la procedura di Licensing 
        /// </summary>
        /// <param name="csCognome"></param>
        /// <param name="csNome"></param>
        /// <param name="csSIAE"></param>
        /// <returns></returns>
        public string QTFCalcLicCap(string csCognome, string csNome, string csSIAE)
        {
            csCognome = csCognome.ToUpper();
            csNome = csNome.ToUpper();
            csCognome = csCognome.Trim();
            csNome = csNome.Trim();

            Int64 nAdd = 0;
            for (int nI = 0; nI < csSIAE.Length; nI++) nAdd += csSIAE[nI];

            Int64 CodiceUtente = 2 * csCognome.Length - (
                QTFCR(csCognome, 'A') +
                QTFCR(csCognome, 'E') +
                QTFCR(csCognome, 'I') +
                QTFCR(csCognome, 'O') +
                QTFCR(csCognome, 'U'));

            CodiceUtente = CodiceUtente * 2066 + (
                QTFCR(csNome, 'A') +
                QTFCR(csNome, 'E') +
                QTFCR(csNome, 'O') +
                csNome.Length * 1422 +
                nAdd * 507);

            string csCodice = string.Empty;
            csCodice = CodiceUtente.ToString();
            return csCodice;
        }


        /// <summary>
        /// Questa funzione provvede ad estrarre i caratteri c dalla stringa csLinea
        /// </summary>
        /// <param name="csLinea"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        private int QTFCR(string csLinea, char c)
        {
            int nC = 0;
            for (int i = 0; i < csLinea.Length; i++) if (csLinea[i] == c) nC++;
            return nC;
        }

        public bool ExistKeysRegistro()
        {
            try
            {
                RegistryKey cReg = null;
                cReg = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration, true);
                if (cReg == null) return false;
                cReg.Close();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Impostazione delle chiavi di registro del S.O
        /// </summary>
        /// <param name="csCognome"></param>
        /// <param name="csNome"></param>
        /// <param name="csNSerie"></param>
        /// <param name="csCodice"></param>
        /// <returns></returns>
        public bool SetKeysRegistro(string csCognome, string csNome, string csNSerie, string csCodice)
        {
            RegistryKey cReg = null;

            try
            {
                // Creo la chiave softwere
                if (!ExistKeysRegistro())
                    cReg = Registry.CurrentUser.CreateSubKey(m_csKeyRegRegistration);
                else
                    cReg = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration, true);

                // Ne aggiungo il subkey path 
                cReg.SetValue("Cognome", csCognome);
                cReg.SetValue("Nome", csNome);
                cReg.SetValue("NSerie", csNSerie);
                cReg.SetValue("Codice", csCodice);

                // Chiudo la chiave eventualmente aperta!
                cReg.Close();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Impostazione delle chiavi di registro del S.O
        /// </summary>
        /// <returns></returns>
        public bool InitKeysRegistro()
        {
            if (!SetKeysRegistro(string.Empty, string.Empty, string.Empty, string.Empty)) return false;

            return true;
        }

        public string GetLicenseData()
        {
            if (!ExistKeysRegistro()) return null;

            RegistryKey cReg = null;
            cReg = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration, true);

            string csCognome = (string)cReg.GetValue("Cognome");
            string csNome = (string)cReg.GetValue("Nome");
            string csCodice = (string)cReg.GetValue("Codice");
            string csNSerie = (string)cReg.GetValue("NSerie");

            long cDataScad;
            GetDataScadFromCodice(csCodice, out cDataScad);
            DateTime cData = new DateTime();
            GetDateFromOle(cDataScad, out cData);

            if (cDataScad == 0)
                return "Licenza d'uso concessa a " + csCognome + " " + csNome + " " + csNSerie;
            else
                return "Copia di valutazione . Data di scadenza " + cData.ToShortDateString();
        }

        public bool ReadKeysRegistro(out string csCognome, out string csNome, out string csNSerie, out string csCodice)
        {
            csCognome = string.Empty;
            csNome = string.Empty;
            csNSerie = string.Empty;
            csCodice = string.Empty;

            try
            {
                if (!ExistKeysRegistro()) return false;

                RegistryKey cReg = null;

                cReg = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration, true);

                // Ne aggiungo il subkey path 
                csCognome = (string)cReg.GetValue("Cognome");
                csNome = (string)cReg.GetValue("Nome");
                csNSerie = (string)cReg.GetValue("NSerie");
                csCodice = (string)cReg.GetValue("Codice");

                // Chiudo la chiave eventualmente aperta!
                cReg.Close();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        private bool InitKeysRegFirstInstall()
        {  
            try
            {
                RegistryKey cReg = null;
                cReg = Registry.CurrentUser.OpenSubKey(m_csKeyRegFirstInstall, true);
                if (cReg == null)
                {
                    cReg = Registry.CurrentUser.CreateSubKey(m_csKeyRegFirstInstall);
                    long nOleDt = (long)DateTime.Today.ToOADate();
                    cReg.SetValue("ValueA", nOleDt);
                    cReg.SetValue("ValueB", nOleDt);

                    // Firma l' inizio validità della licenza utente
                    if (!SetValueRegChkDate(cTypeActivate.FirstAvvio)) return false;

                    cReg.Close();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        private bool ChkDateInstall()
        {
            RegistryKey cReg = null;
            Int64 nDtA = 0;
            Int64 nDtB = 0;
            Int64 nValue = 0;

            try
            {
                // Se non esiste creo le chiavi di registro di riferimento
                if (!InitKeysRegFirstInstall()) return false;
                cReg = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration);

                string csCodice = null;
                if (cReg != null)
                {
                    csCodice = (string)cReg.GetValue("Codice");
                    cReg.Close();
                }
                if (cReg == null) return true;

                // Verifico se la licenza ha scadenza illimitata
                long cDataScad = 0;
                if (!GetDataScadFromCodice(csCodice, out cDataScad)) return true;
                if (cDataScad == 0) return true;        // SCADENZA ILLIMITATA

                // Faccio i controlli sulle date di esecuzione
                cReg = Registry.CurrentUser.OpenSubKey(m_csKeyRegFirstInstall, true);
                if (cReg == null) return false;

                // Ricavo le date di installazione e di ultima esecuzione
                nDtA = Convert.ToInt64(cReg.GetValue("ValueA"));
                nDtB = Convert.ToInt64(cReg.GetValue("ValueB"));
                nValue = Convert.ToInt64(cReg.GetValue("ValueC"));

                // Controlla il valore del blocco software soglia di tempo
                if (nValue == (int)ACTKeyMng.cTypeActivate.Blocca) return false;
                if (nValue == (int)ACTKeyMng.cTypeActivate.Illimitato1) return true;

                // Firma l' inizio validità della licenza NonIllimitata/SharewareRestricted/Registred
                if (nValue == (int)ACTKeyMng.cTypeActivate.FirstAvvio || nValue == (int)ACTKeyMng.cTypeActivate.Temporanea)
                {
                    // Verifica se la configurazione è stata modificata
                    long nOleToday = (long)DateTime.Today.ToOADate();
                    if (nOleToday < nDtB)
                    {
                        if (!SetValueRegChkDate(cTypeActivate.Blocca)) return false;
                        return false;
                    }
                    // Modifica data ultimo utilizzo
                    cReg.SetValue("ValueB", nOleToday);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("CheckLicense - " + ex.Message);
                return false;
            }

            return true;
        }

        private bool SetValueRegChkDate(cTypeActivate cValue)
        {
            try
            {
                RegistryKey cReg = null;
                cReg = Registry.CurrentUser.OpenSubKey(m_csKeyRegFirstInstall, true);
                if (cReg == null) return false;

                // Firma data ultimo utilizzo
                long nOleDt = (long)DateTime.Today.ToOADate();
                cReg.SetValue("ValueB", nOleDt);

                // Firma conferma della durata
                cReg.SetValue("ValueC", (long)cValue);
                cReg.Close();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Questa funzione provvede a calcolare il CRC di una stringa 
        /// </summary>
        /// <param name="csValue"></param>
        /// <returns></returns>
        public bool CalcCRC(string csValue, out string csCRC)
        {
            csCRC = string.Empty;
            try
            {
                CRCTool cCrc = new CRCTool();
                cCrc.Init(CRCCode.CRC_CCITT);

                byte[] bytes = Encoding.ASCII.GetBytes(csValue);
                ushort nParam = (ushort)cCrc.CalcCRCITT(bytes);
                csCRC = string.Format("{0:X4}", nParam);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Calcola il codice di licenza esteso dai parametri in input
        /// </summary>
        /// <param name="csCodProd"></param>
        /// <param name="csCognome"></param>
        /// <param name="csNome"></param>
        /// <param name="csCodUtente"></param>
        /// <param name="csOLEDataScad"></param>
        /// <param name="csCodiceExt"></param>
        /// <returns></returns>
        public bool CalcCodiceExt(string csCodProd, string csCognome, string csNome, string csCodUtente, string csOLEDataScad, out string csCodiceExt)
        {
            csCodiceExt = string.Empty;
            if (string.IsNullOrEmpty(csCognome)) return false;
            if (string.IsNullOrEmpty(csNome)) return false;
            if (string.IsNullOrEmpty(csCodUtente)) return false;
            if (string.IsNullOrEmpty(csOLEDataScad)) return false;

            try
            {
                ACTKeyMng cOBJBlock = new ACTKeyMng();

                // Codice utente
                string csCodiceUtente = cOBJBlock.QTFCalcLicCap(csCognome, csNome, csCodUtente);

                // Calcolo la stringa del codice di licenza
                string csStringa = csCodProd + "-" + csCodiceUtente + "-" + csOLEDataScad;

                // Codice di controllo
                string csCRC = string.Empty;
                if (!CalcCRC(csStringa, out csCRC)) return false;

                // Ricalcolo il codice 
                csStringa = csStringa + "-" + csCRC;
                csCodiceExt = csStringa;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }

            return true;
        }

        public enum cTypeScad
        {
            Illimitato = 0
        }

        public enum cTypeActivate
        {
            FirstAvvio = 0,
            Blocca = 1,
            Illimitato1 = -1,
            Temporanea = 2
        }

// VARIABILI
        public const string SEPARATOR_CHAR = "-";
        
        private string m_csKeyRegRegistration; 
        private string m_csKeyRegFirstInstall;
        private string m_csProductName;
    }
}
