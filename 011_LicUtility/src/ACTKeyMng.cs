/*
 * Checks and builds license codes kept under the current user's registry hive, and marks licenses
 * as activated through a remote service. A code has six dash-separated fields: product code, user
 * value, expiry as an integer OLE date (0 means no expiry), a CRC of the first three fields, a
 * machine value from the MAC, and a CRC of the first five. CalcSerialeExt and CalcCodLicenza build
 * the code, SetActivation stores it, and IsEnabled splits it up again to recheck each field. A
 * second registry key holds the install date, the last date seen and an activation state;
 * ChkDateInstall and IsLicScaduta read and rewrite these on every IsEnabled call.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using LicUtility;
using LicUtility.PelvaRia;
using LicUtility.LicService;
using MPProduct = LicUtility.PelvaRia.MPProduct;

namespace LicUtility
{
    /// <summary>
    /// Every method opens the registry afresh and keeps no key open between calls, so the only
    /// state held here is the two key paths and the product id.
    /// </summary>
    public class ACTKeyMng
    {
        /// <summary>
        /// Activation state stored as an Int64 in ValueC of the first-install key. ChkDateInstall
        /// refuses on Blocca and accepts Illimitato1 without a date check. For FirstAvvio or
        /// Temporanea it compares today with the last date seen.
        /// </summary>
        public enum cTypeActivate
        {
            Blocca = 1,
            Illimitato1 = -1,
            FirstAvvio = 0,
            Temporanea = 2
        }

        /// <summary>
        /// Illimitato = 0 matches the expiry value 0, which the checks below treat as a license
        /// without expiry.
        /// </summary>
        public enum cTypeScad
        {
            Illimitato = 0,
        }

        /// <summary>
        /// Path under HKEY_CURRENT_USER holding the values Codice, CodNazione, NSerie, MAC and Path
        /// that are read and written below.
        /// </summary>
        private string m_csKeyRegRegistration;
        /// <summary>
        /// Path under HKEY_CURRENT_USER holding ValueA (install date), ValueB (last date seen) and
        /// ValueC (a cTypeActivate value).
        /// </summary>
        private string m_csKeyRegFirstInstall;

        /// <summary>
        /// String form of the product Oid; ValidateCrcProdotto requires its CRC to equal field 0 of
        /// the stored code.
        /// </summary>
        private string m_csProductId;
        public const string SEPARATOR_CHAR = "-";
        /// <summary>
        /// Number of fields in a current license code; each field getter refuses any other count.
        /// </summary>
        public int MAX_LEN_CODSPLIT = 6;
        /// <summary>
        /// Field count of older codes, which ReadKeysRegistro pads to six with "-0-0".
        /// </summary>
        public int OLD_MAX_LEN_CODSPLIT = 4;

        #region costruttori
        /// <summary>
        /// Leaves both key paths null, so on such an instance only the pure calculations such as
        /// QTFCalcLicCap and CalcCRC apply; CalcSerialeExt creates one for that use.
        /// </summary>
        public ACTKeyMng ()
        {
        }

        public ACTKeyMng(MPProduct cProduct, string csRegKeyRegistration, string csKeyRegFirstInstall) 
        {
            // An empty path makes the constructor return early with every field still null.
            if (String.IsNullOrEmpty(csRegKeyRegistration))
                return;
            if (String.IsNullOrEmpty(csKeyRegFirstInstall))
                return;
            
            m_csKeyRegRegistration = csRegKeyRegistration;
            m_csKeyRegFirstInstall = csKeyRegFirstInstall;
            // Only this constructor sets the product id that ValidateCrcProdotto needs.
            m_csProductId = cProduct.Oid.ToString(); 
        }

        public ACTKeyMng(string csRegKeyRegistration, string csKeyRegFirstInstall)
        {
            if (String.IsNullOrEmpty(csRegKeyRegistration))
                return;
            if (String.IsNullOrEmpty(csKeyRegFirstInstall))
                return;

            m_csKeyRegRegistration = csRegKeyRegistration;
            m_csKeyRegFirstInstall = csKeyRegFirstInstall;
        }
        #endregion

        #region public function

	    /// <summary>
	    /// Runs the checks in turn, stops at the first failure and returns true only if all of them
	    /// pass. Several checks write to the first-install key, so each call has side effects.
	    /// </summary>
	    public bool IsEnabled()   
        {
		    // Runs first because it creates the first-install key on a first run and reads the
		    // state that IsLicScaduta rewrites later in this call, so it sees the state left by
		    // the previous call.
		    if (!ChkDateInstall())
            {
			    return false;
            }

            if (!IsLicUtentEnabled())
            {
                return false;
            }

            // Besides deciding expiry, this stores Illimitato1 or Temporanea in ValueC and today
            // in ValueB, and the next ChkDateInstall relies on both.
            if (IsLicScaduta())
            {
                return false;
            }

            // Fields 0, 3 and 5 are each recomputed from the product id or from other fields, so
            // changing any field of the code makes one of these three checks fail.
            if (!ValidateCrcProdotto())
            {
                return false;
            }

            if (!ValidateFirstCrc())
            {
                return false;
            }

            if (!ValidateLastCrc())
            {
                return false;
            }

            // Rebuilds the whole code from the stored country, customer and MAC values, which ties
            // the code to the MAC string recorded on this machine.
            if (!ValidateLocalActivation())
            {
                return false;
            }

		    return true;
	    }

        /// <summary>
        /// Verifica che la licenza sia correttamente attivabile su questa macchina 
        /// </summary>
        private bool ValidateLocalActivation()
        {
            try
            {
                string csLicense = string.Empty;
                RegistryKey rKey = null;
                // A missing registration key ends the check with false. The "Codice" read here is
                // the raw stored text, without the padding that ReadKeysRegistro applies.
                rKey = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration);
                if (rKey != null)
                {
                    csLicense = (string)rKey.GetValue("Codice");
                    rKey.Close();
                }
                if (rKey == null)
                    return false;

                string csCodNazione = string.Empty;
                string csCodCliente = string.Empty;
                string csMac = string.Empty;
                string csCodLicenzaReg = string.Empty;
                //Verifico la chiave di registro
                if (!ReadKeysRegistro(out csCodNazione, out csCodCliente, out csCodLicenzaReg, out csMac))
                    return false;

                // The product code and expiry come from the stored code itself, while country,
                // customer (NSerie) and MAC come from their own registry values.
                string csCodProd = string.Empty;
                if (!GetCodProdFromCodice(csLicense, out csCodProd))
                    return false;

                Int64 nDataScad = -1;
                if (!GetDataScadFromCodice(csLicense, out nDataScad))
                    return false;

                // The expiry goes back in as its decimal text, so an unlimited code is rebuilt
                // with "0" exactly as it was issued.
                string csLicenseClc = string.Empty;
                string csMessage = string.Empty;
                //Verifico la chiave di registro
                if (!CalcCodLicenza(csCodNazione, csCodCliente, csCodProd, nDataScad.ToString(), 
                    csMac, out csLicenseClc, out csMessage))
                    return false;

                // Any difference in country, customer, MAC, product or expiry changes the machine
                // value or one of the CRCs, so the strings differ and activation is refused.
                if (csLicenseClc != csCodLicenzaReg)
                    return false;
            }
            catch (Exception cE)
            {
                throw cE;
            }

            return true;
        }

        /// <summary>
        /// Returns the "Path" value of the registration key. Unlike the checks, it reports a
        /// missing key by throwing rather than by returning false.
        /// </summary>
        public string GetInstallationDir()
        {
            RegistryKey rKey = null;
            string csPath = string.Empty;
            try
            {
                if (!ExistKeysRegistro())
                {
                    throw new Exception("Chiave di registro assente. Software non registrato su questa macchina.");
                }

                rKey = Registry.CurrentUser.OpenSubKey(this.m_csKeyRegRegistration);
                if (rKey != null)
                {
                    // If "Path" is absent, the cast yields null and null is returned.
                    csPath = (string)rKey.GetValue("Path");
                    rKey.Close();
                    return csPath;
                }
                else
                {
                    throw new Exception("Impossibile aprire la chiave di registro.");
                }
            }
            catch (Exception cE)
            {
                throw cE;
            }
        }
        #endregion

        #region try //funzioni private - chiamate in IsEnabled
        /// <summary>
        /// Eesegue il controllo che il codice prodotto della licenza corrisponda al CRC dell'id del prodotto
        /// </summary>
        private bool ValidateCrcProdotto()   
        {
            RegistryKey rKey = null;
            string sLicense = string.Empty;
            try
            {
                if (!ExistKeysRegistro())
                {
                    return false;
                }

                rKey = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration);
                if (rKey != null)
                {
                    sLicense = (string)rKey.GetValue("Codice");
                    rKey.Close();
                }
                if (rKey == null)
                    return false;

                string csCodProd;
                // The result flag is ignored here. When the code has the wrong field count,
                // csCodProd stays empty, no CRC equals it, and the method returns false below.
                GetCodProdFromCodice(sLicense, out csCodProd);
                if (csCodProd == null)
                    return false;

                string csCRC = null;
                // CalcCRC always gives four uppercase hex digits, so field 0 must match that text
                // exactly, including case.
                CalcCRC(m_csProductId, out csCRC);
                if (csCRC.Equals(csCodProd))
                    return true;
                else
                    return false;

            }
            catch (Exception cE)
            {
                throw cE;
            }
        }

        /// <summary>
        /// Checks field 1 of the stored code against the user value recalculated from the stored
        /// country and customer values.
        /// </summary>
        private bool IsLicUtentEnabled()  
        {
            string csCodNazione = string.Empty;
            string csCodCliente = string.Empty;
            string csCodice = string.Empty;
            string csMac = string.Empty;

            try
            {
                if (!ExistKeysRegistro())
                {
                    return false;
                }

                csCodNazione = string.Empty;
                csCodCliente = string.Empty;
                csCodice = string.Empty;
                if (!ReadKeysRegistro(out csCodNazione, out csCodCliente, out csCodice, out csMac))
                {
                    return false;
                }

                string csCRC = string.Empty;
                if (!GetLicUtentFromCodice(csCodice, out csCRC))
                {
                    return false;
                }

                // The country string is passed as both name arguments, the same way CalcSerialeExt
                // builds field 1, so the two calls must be changed together.
                string calcLicLib = QTFCalcLicCap(csCodNazione, csCodNazione, csCodCliente);
                if (calcLicLib == csCRC)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception cE)
            {
                throw cE;
            }
        }

        /// <summary>
        /// Verifica se la licenza è scaduta
        /// </summary>
        private bool IsLicScaduta()   
        {
            // True means expired; a missing key or an unreadable code also counts as expired.
            string sLicense = string.Empty;
            try
            {
                RegistryKey rKey = null;
                rKey = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration);
                if (rKey != null)
                {
                    sLicense = (string)rKey.GetValue("Codice");
                    rKey.Close();
                }
                if (rKey == null)
                    return true;

                Int64 nDataScad = 0;
                if (!GetDataScadFromCodice(sLicense, out nDataScad))
                    return true;

                // Expiry 0 means no expiry. ValueC becomes Illimitato1 so that ChkDateInstall
                // skips its date check. If the first-install key can't be opened, the license is
                // treated as expired.
                if (nDataScad == 0)
                {
                    if (!SetValueRegChkDate(cTypeActivate.Illimitato1))
                        return true;
                    return false;
                }

                // Now carries the time of day as a fraction while nDataScad is a whole day, so the
                // license lapses at the start of its expiry day: with nDataScad 45000, a value of
                // 44999.9 still passes and 45000.0 fails.
                if (DateTime.Now.ToOADate() >= nDataScad)
                {
                    // Writes Temporanea, not Blocca, so an expired code is refused only by this
                    // check, and a replacement code can pass again later.
                    SetValueRegChkDate(cTypeActivate.Temporanea);
                    return true;
                }
                else
                {
                    // A temporary code that is still valid also needs the first-install key to be
                    // writable; otherwise it is reported as expired.
                    if (!SetValueRegChkDate(cTypeActivate.Temporanea))
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception cE)
            {
                throw cE;
            }
        }

        public bool GetDateFromOle(Int64 nOleData, out DateTime cData)
        {
            // FromOADate throws on values outside the OLE date range; that case returns false and
            // leaves cData at DateTime's default.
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

        private bool ValidateLastCrc()  
        {
            // Rebuilds field 5 from fields 0, 1, 2 and 4 and compares the result with the stored
            // field 5.
            string sLicense = string.Empty;

            try
            {
                RegistryKey rKey = null;
                rKey = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration);
                if (rKey != null)
                {
                    sLicense = (string)rKey.GetValue("Codice");
                    rKey.Close();
                }
                if (rKey == null)
                    return false;

                string csCodPc = string.Empty;
                if (!GetLastCrcFromCodice(sLicense, out csCodPc))
                {
                    return false;
                }

                string csCodProd = string.Empty;
                if (!GetCodProdFromCodice(sLicense, out csCodProd))
                {
                    return false;
                }

                string csLicUtent = string.Empty;
                if (!GetLicUtentFromCodice(sLicense, out csLicUtent))
                {
                    return false;
                }

                Int64 nDataScad = -1;
                if (!GetDataScadFromCodice(sLicense, out nDataScad))
                {
                    return false;
                }

                string csCodMacchina = string.Empty;
                if (!GetCodMacchinaFromCodice(sLicense, out csCodMacchina))
                {
                    return false;
                }

                // The expiry passes through Int64 and ToString, so a field written as "045000" is
                // rebuilt as "45000" and fails the CRC.
                string csLicCalc = csCodProd + SEPARATOR_CHAR + csLicUtent + SEPARATOR_CHAR + nDataScad.ToString();

                //calcolo CRC
                string csCRC = string.Empty;
                // For example, "1A2B-43303-0" gives a four-hex CRC C. Then "1A2B-43303-0-C-<field
                // 4>" is CRC'd again and compared with field 5.
                if (!CalcCRC(csLicCalc, out csCRC))
                {
                    return false;
                }

                //concateno la stringa al CRC appena calcolato
                csLicCalc = csLicCalc + SEPARATOR_CHAR + csCRC + SEPARATOR_CHAR + csCodMacchina;

                //ricalcolo CRC sulla concatenzione
                string csCRC_VPN = string.Empty;
                // The middle CRC here is the recalculated one, not the stored field 3;
                // ValidateFirstCrc checks field 3 on its own.
                if (!CalcCRC(csLicCalc, out csCRC_VPN))
                {
                    return false;
                }

                string csCRC_Lic = string.Empty;
                if (!GetLastCrcFromCodice(sLicense, out csCRC_Lic))
                {
                    return false;
                }

                if (csCRC_VPN == csCRC_Lic)
                    return true;
                else
                    return false;

            }
            catch (Exception cE)
            {
                throw cE;
            }
        }

        private bool ValidateFirstCrc()   
        {
            // Field 3 must equal the CRC of "field0-field1-field2", with field 2 normalised
            // through Int64 as in ValidateLastCrc.
            string csCodice = string.Empty;
            try
            {
                RegistryKey rKey = null;
                rKey = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration);
                if (rKey != null)
                {
                    csCodice = (string)rKey.GetValue("Codice");
                    rKey.Close();
                }
                if (rKey == null)
                    return false;

                string csCRC = string.Empty;
                if (!GetFirstCrcFromCodice(csCodice, out csCRC))
                {
                    return false;
                }

                string csCodProd = string.Empty;
                if (!GetCodProdFromCodice(csCodice, out csCodProd))
                {
                    return false;
                }

                string csLicUt = string.Empty;
                if (!GetLicUtentFromCodice(csCodice, out csLicUt))
                {
                    return false;
                }

                Int64 nDataScad = -1;
                if (!GetDataScadFromCodice(csCodice, out nDataScad))
                {
                    return false;
                }

                string csCodBase = csCodProd + SEPARATOR_CHAR + csLicUt + SEPARATOR_CHAR + nDataScad.ToString();

                string csCodVerifica = string.Empty;
                if (!CalcCRC(csCodBase, out csCodVerifica))
                {
                    return false;
                }

                if (csCRC == csCodVerifica)
                    return true;
                else
                    return false;

            }
            catch (Exception cE)
            {
                throw cE;
            }
        }

        private DateTime ConvertDate(DateTime cTime,  int nHour,  int nMin,  int nSec)   
        {
            // Keeps the date part of cTime and replaces its time with the given hour, minute and
            // second. Out-of-range values throw from the DateTime constructor.
            try
            {
                int nYear = cTime.Year;
                int nMonth = cTime.Month;
                int nDay = cTime.Day;
                return new DateTime(nYear, nMonth, nDay, nHour, nMin, nSec);
            }
            catch (Exception cE)
            {
                throw cE;
            }
        }


        //-------------------------------------------------------------------------------
        /// <summary>
        /// Get data scadenza from codice
        /// </summary>
        public bool GetDataScadFromCodice(string csLic, out Int64 nDataScad)
        {
            // Field 2 is the expiry as an integer OLE date, and every caller in this class reads 0
            // as no expiry. nDataScad is also 0 on failure, so check the returned flag before
            // trusting it.
            nDataScad = 0;
            if (String.IsNullOrEmpty(csLic))
                return false;

            try
            {
                // Splitting keeps empty entries, so a doubled dash adds a field: "A--B" gives
                // three fields.
                string[] splittedLicense = csLic.Split(Convert.ToChar(SEPARATOR_CHAR),
                    new System.StringSplitOptions());
                // For example, "1A2B-43303-0-9F3C-123456-77E1" has six fields, and this method
                // gives 0 for it.
                if (splittedLicense.Length != MAX_LEN_CODSPLIT)
                    return false;

                // Non-numeric or out-of-range text makes Convert throw; the exception is caught
                // and reported as false.
                nDataScad = Convert.ToInt64(splittedLicense[2]);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Estrae CRC prodotto da codice
        /// </summary>
        private bool GetFirstCrcFromCodice(string csLic, out string csCrc)
        {
            csCrc = string.Empty;
            if (String.IsNullOrEmpty(csLic))
                return false;

            try
            {
                string[] splittedLicense = csLic.Split(Convert.ToChar(SEPARATOR_CHAR),
                    new System.StringSplitOptions());
                if (splittedLicense.Length != MAX_LEN_CODSPLIT)
                    return false;

                // Field 3 is the CRC over fields 0 to 2.
                csCrc = Convert.ToString(splittedLicense[3]);
            }
            catch (Exception cE)
            {
                throw cE;
            }
            return true;
        }
        /// <summary>
        ///  Estrae CRC codice macchina da codice
        /// </summary>
        private bool GetLastCrcFromCodice(string csLic, out string csCrc)
        {
            csCrc = string.Empty;
            if (String.IsNullOrEmpty(csLic))
                return false;

            try
            {
                string[] splittedLicense = csLic.Split(Convert.ToChar(SEPARATOR_CHAR),
                    new System.StringSplitOptions());
                if (splittedLicense.Length != MAX_LEN_CODSPLIT)
                    return false;

                // Field 5 is the CRC over fields 0 to 4.
                csCrc = Convert.ToString(splittedLicense[5]);
            }
            catch (Exception cE)
            {
                throw cE;
            }
            return true;
        }

        /// <summary>
        /// Estrae codice MAC address da codice
        /// </summary>
        private bool GetCodMacchinaFromCodice(string csLic, out string csCodMacchina)
        {
            csCodMacchina = string.Empty;
            if (String.IsNullOrEmpty(csLic))
                return false;

            try
            {
                string[] splittedLicense = csLic.Split(Convert.ToChar(SEPARATOR_CHAR),
                    new System.StringSplitOptions());
                if (splittedLicense.Length != MAX_LEN_CODSPLIT)
                    return false;

                // Field 4 is the machine value that QTFCalcLicCap computes from the MAC.
                csCodMacchina = Convert.ToString(splittedLicense[4]);
            }
            catch (Exception cE)
            {
                throw cE;
            }
            return true;
        }

        /// <summary>
        /// Estrae crc licenze dal codice
        /// </summary>
        private bool GetLicUtentFromCodice(string csLic, out string csNumLic)
        {
            csNumLic = string.Empty;
            if (String.IsNullOrEmpty(csLic))
                return false;

            try
            {
                string[] splittedLicense = csLic.Split(Convert.ToChar(SEPARATOR_CHAR), 
                    new System.StringSplitOptions());
                if (splittedLicense.Length != MAX_LEN_CODSPLIT)
                    return false;

                // Field 1 is the user value that QTFCalcLicCap computes from country and customer.
                csNumLic = Convert.ToString(splittedLicense[1]);
            }
            catch (Exception cE)
            {
                throw cE;
            }
            return true;
        }

        /// <summary>
        /// estra codice prodotto dal codice
        /// </summary>
        public bool GetCodProdFromCodice(string csLic, out string csCodProd)
        {
            csCodProd = string.Empty;
            if (String.IsNullOrEmpty(csLic))
                return false;

            try
            {
                string[] splittedLicense = csLic.Split(Convert.ToChar(SEPARATOR_CHAR), 
                    new System.StringSplitOptions());
                if (splittedLicense.Length != MAX_LEN_CODSPLIT)
                    return false;

                // Field 0 is the product code.
                csCodProd = Convert.ToString(splittedLicense[0]);
            }
            catch (Exception cE)
            {
                throw cE;
            }
            return true;
        }

        /// <summary>
        /// Estrae da codice la licenza è temporanea o full/demo
        /// </summary>
        public bool GetTypeAttivazioneFromCodice(string csLic, out LicenseType eLicenType)
        {
            // Demo stays for any nonzero expiry, and a failed parse also leaves Demo, so callers
            // must check the returned flag.
            eLicenType = LicenseType.Demo;
            if (String.IsNullOrEmpty(csLic))
                return false;

            try
            {
                Int64 nDataScad = -1;
                if (!GetDataScadFromCodice(csLic, out nDataScad))
                    return false; 

                if(nDataScad == 0)
                    eLicenType = LicenseType.Full;
            }
            catch (Exception cE)
            {
                throw cE;
            }
            return true;
        }


        //-------------------------------------------------------------------------------
        public string QTFCalcLicCap(string csCognome, string csNome, string csSIAE)
        {
            // The two name arguments are uppercased and trimmed before summing, but csSIAE is
            // summed as given, so case and spaces in it change the result.
            csCognome = csCognome.ToUpper();
            csNome = csNome.ToUpper();
            csCognome = csCognome.Trim();
            csNome = csNome.Trim();

            Int64 nSIAE = 0;
            // Sums the UTF-16 code units of csSIAE into an Int64.
            for (int i = 0; i < csSIAE.Length; i++)
            {
                nSIAE += csSIAE[i];
            }

            Int64 nImportLic = 0;
            char[] charCognome = csCognome.ToCharArray();
            foreach (var b in charCognome)
            {
                nImportLic += (char)b;
            }
            char[] charNome = csNome.ToCharArray();
            foreach (var b in charNome)
            {
                nImportLic += (char)b;
            }

            // Result = (char sum of both names) × length of the trimmed second name × 142 + (char
            // sum of csSIAE) × 507. For "A", "A", "1": (65+65)×1×142 + 49×507 = 18460 + 24843 =
            // 43303. An empty second name makes the first term 0.
            nImportLic = nImportLic * csNome.Length * 142 + nSIAE * 507;

            return nImportLic.ToString();
        }

        //-------------------------------------------------------------------------------
        private int QTFCR(string csLinea, char c)
        {
            // Counts how often c occurs in csLinea; "A-B-C" with '-' gives 2.
            int nid = 0;
            for (int i = 0; i < csLinea.Length; i++)
            {
                if (csLinea[i] == c)
                {
                    nid++;
                }
            }
            return nid;
        }
        #endregion

        #region try // funzioni per gestire la chiave di registro

        public bool ExistKeysRegistro()
        {
            try
            {
                RegistryKey rKey = null;
                // Opens the key for writing, so a key that exists but can't be written makes
                // OpenSubKey throw, and the exception is rethrown instead of being reported as
                // false.
                rKey = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration, true);
                if (rKey == null)
                {
                    return false;
                }
                rKey.Close();
            }
            catch (Exception cE)
            {
                throw cE;
            }

            return true;
        }

        /// <summary>
        /// Metodo con accesso diretto in scritture al registro di configurazione
        /// </summary>
        public bool SetKeysRegistro(string csCodNazione, string csNSerie, string csCodice, string csMAC)
        {
            RegistryKey rKey = null;
            try
            {
                // Creates the key if it is missing and otherwise opens it for writing; all four
                // values are then written as strings.
                if (!ExistKeysRegistro())
                {
                    rKey = Registry.CurrentUser.CreateSubKey(m_csKeyRegRegistration);
                }
                else
                {
                    rKey = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration, true);
                }

                rKey.SetValue("CodNazione", csCodNazione);
                rKey.SetValue("NSerie", csNSerie);
                rKey.SetValue("Codice", csCodice);
                rKey.SetValue("MAC", csMAC);

                rKey.Close();
            }
            catch (Exception cE)
            {
                throw cE;
            }
            return true;
        }

        /// <summary>
        /// Stores this machine's MAC string and blanks the code, country and customer. Every check
        /// in IsEnabled then fails until SetActivation writes a code.
        /// </summary>
        public bool InitKeysRegistro()
        {
            string csMac = string.Empty;
            if (!LicHdwSupp.GetMac(out csMac))
                return false;

            if (!SetKeysRegistro(string.Empty, string.Empty, string.Empty, csMac))
                return false;

            return true;
        }

        public string GetLicenseData()
        {
            // Returns null when the registration key is absent. Missing values read as null and
            // concatenate as empty text.
            if(!ExistKeysRegistro())
                return null;

            RegistryKey rKey = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration, true);
            string csCognome = (string)rKey.GetValue("Cognome");
            string csNome = (string)rKey.GetValue("Nome");
            string csLicense = (string)rKey.GetValue("Codice");
            string nSerie = (string)rKey.GetValue("NSerie");

            Int64 nDataScad;
            // If the code can't be parsed, nDataScad stays 0 and the full-license text is
            // returned.
            GetDataScadFromCodice(csLicense, out nDataScad);

            DateTime cData = new DateTime();
            GetDateFromOle(nDataScad, out cData);

            if (nDataScad == 0)
                return "Licenza d'uso concessa a " + csCognome + " " + csNome + " " + nSerie;
            
            return "Copia di valutazione . Data di scadenza " + cData.ToShortDateString();
        }

        /// <summary>
        /// Metodo con accesso diretto in lettura al registro di configurazione
        /// </summary>
        public bool ReadKeysRegistro(out string csCodNazione, out string csNSerie, out string csCodice, out string csMac)
        {
            // All outputs start empty, so a missing key returns false with empty strings.
            csCodNazione = string.Empty;
            csNSerie = string.Empty;
            csCodice = string.Empty;
            csMac = string.Empty;

            try
            {
                if (!ExistKeysRegistro())
                {
                    return false;
                }

                RegistryKey rKey = null;
                rKey = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration, true);
                csCodNazione = (string)rKey.GetValue("CodNazione");
                csNSerie = (string)rKey.GetValue("NSerie");
                csCodice = (string)rKey.GetValue("Codice");
                csMac = (string)rKey.GetValue("MAC");

                //Adeguamento versione 3.0
                if (csCodice.Split(Convert.ToChar(SEPARATOR_CHAR),
                    new System.StringSplitOptions()).Length == OLD_MAX_LEN_CODSPLIT)
                    csCodice += "-0-0";

                // The padding above turns a four-field code "A-B-C-D" into "A-B-C-D-0-0" only in
                // the returned csCodice; the registry keeps the old text.
                rKey.Close();
            }
            catch (Exception cE)
            {
                throw cE;
            }
            return true;
        }

        private bool InitKeysRegFirstInstall()
        {
            // Creates the first-install key only once. On the first run it stamps ValueA and
            // ValueB with today and sets ValueC to FirstAvvio; later calls change nothing.
            try
            {
                RegistryKey rKey = null;
                rKey = Registry.CurrentUser.OpenSubKey(m_csKeyRegFirstInstall, true);
                if(rKey == null)
                {
                    rKey = Registry.CurrentUser.CreateSubKey(m_csKeyRegFirstInstall);
                    // Today has no time part, so its OLE value is whole and Convert.ToInt64 loses
                    // nothing.
                    Int64 nDate = Convert.ToInt64(DateTime.Today.ToOADate());
                    rKey.SetValue("ValueA", nDate);
                    rKey.SetValue("ValueB", nDate);
                    // SetValueRegChkDate opens the key a second time and writes the same date to
                    // ValueB, so the order of these writes does not change the result.
                    if (!SetValueRegChkDate(cTypeActivate.FirstAvvio))
                        return false;
                    rKey.Close();
                }
            }
            catch (Exception cE)
            {
                throw cE;
            }
            return true;
        }

        /// <summary>
        /// Refuses use when the clock seems to have gone back, that is, when today is earlier than
        /// the last date stored in ValueB.
        /// </summary>
        private bool ChkDateInstall()
        {
            RegistryKey rKey = null;
            Int64 nSerial = 0;
            Int64 nOldDate = 0;
            Int64 nType = 0;

            string license = null;
            try
            {
                if (!InitKeysRegFirstInstall())
                    return false;

                rKey = Registry.CurrentUser.OpenSubKey(m_csKeyRegRegistration);
                if (rKey != null)
                {
                    license = (string)rKey.GetValue("Codice");
                    rKey.Close();
                }
                // With no registration key yet, this check passes and the later checks decide.
                if (rKey == null)
                    return true;

                Int64 nDataScad = 0;
                if (!GetDataScadFromCodice(license, out nDataScad))
                    return false;

                // Codes without expiry skip the date tracking entirely.
                if (nDataScad == 0)
                    return true;

                rKey = Registry.CurrentUser.OpenSubKey(m_csKeyRegFirstInstall, true);
                if (rKey == null)
                    return false;

                // Missing values convert from null to 0, so a missing ValueC reads as FirstAvvio.
                nSerial = Convert.ToInt64(rKey.GetValue("ValueA"));
                nOldDate = Convert.ToInt64(rKey.GetValue("ValueB"));
                nType = Convert.ToInt64(rKey.GetValue("ValueC"));
                

                //Prima di qualsiasi controllo verifico che il valore sia stato inzializzatio per la prima volta
                if (nType == (Int64) cTypeActivate.Blocca)
                {
                    // Only IsLicScaduta overwrites this state, and it runs only after this check
                    // passes, as for a code with expiry 0 that returns above.
                    return false;
                }
                else if (nType == (Int64) cTypeActivate.Illimitato1)
                {
                    // Accepted without any date comparison; ValueC values other than the four
                    // listed also fall through and pass.
                    return true;
                }
                else if(nType == (Int64)cTypeActivate.FirstAvvio ||
                        nType == (Int64) cTypeActivate.Temporanea)
                {
                    Int64 nTodayNow = Convert.ToInt64(DateTime.Today.ToOADate());
                    // For example, ValueB 45010 and today 45005 means the clock went back five
                    // days, so the state becomes Blocca.
                    if (nTodayNow < nOldDate)
                    {
                        SetValueRegChkDate(cTypeActivate.Blocca);
                        return false;
                    }
                    // Moving ValueB forward keeps the reference at the latest date seen.
                    rKey.SetValue("ValueB", nTodayNow);
                }
            }
            catch (Exception cE)
            {
                throw cE;
            }

            return true;
        }

        private bool SetValueRegChkDate(cTypeActivate cValue)
        {
            // Writes today into ValueB together with the new state, so every state change also
            // moves the last-seen date. Returns false only when the first-install key is missing.
            try
            {
                RegistryKey rKey = null;
                rKey = Registry.CurrentUser.OpenSubKey(m_csKeyRegFirstInstall, true);
                if (rKey == null)
                    return false;

                Int64 nCurrDate = Convert.ToInt64(DateTime.Today.ToOADate());
                rKey.SetValue("ValueB", nCurrDate);
                // Stores Blocca as 1 and Illimitato1 as -1 in a QWORD registry value, the form
                // that ChkDateInstall reads back with Convert.ToInt64.
                rKey.SetValue("ValueC", (Int64)(int)cValue);
                rKey.Close();
            }
            catch (Exception cE)
            {
                throw cE;
            }

            return true;
        }

        #endregion 

        #region CRC
        public bool CalcCRC(string csValue, out string csCRC)
        {
            // Computes CRC-CCITT over the ASCII bytes and writes it as exactly four uppercase hex
            // digits; a CRC of 0x00AF becomes "00AF". Encoding.ASCII turns non-ASCII characters
            // into '?' before hashing.
            csCRC = string.Empty;
            try
            {
                MasterActivationKeyCode.CRCTool cCRC = new MasterActivationKeyCode.CRCTool(MasterActivationKeyCode.CRCCode.CRC_CCITT);
                byte[] baBuff = Encoding.ASCII.GetBytes(csValue);
                ushort nCrc = cCRC.CalcCRCITT(baBuff);
                csCRC = String.Format("{0:X4}", nCrc);
            }
            catch (Exception cE)
            {
                throw cE;
            }

            return true;
        }

        #endregion

        #region serialExt - newCode

        /// <summary>
        /// Calcola seriale esterno versione 3.5
        /// </summary>
        private bool CalcSerialeExt(string csCodProd, string csCodNazione, string csCodUtente,
                string csOLEDataScad, 
                out string csCodiceExt)
        {
            // Builds the first four fields, "product-user-expiry-CRC"; every argument must be
            // non-empty.
            csCodiceExt = string.Empty;
            if (string.IsNullOrEmpty(csCodProd))
                return false;
            if (string.IsNullOrEmpty(csCodNazione))
                return false;
            if (string.IsNullOrEmpty(csCodUtente))
                return false;
            if (string.IsNullOrEmpty(csOLEDataScad))
                return false;

            try
            {
                // A fresh instance serves only for QTFCalcLicCap, which reads no instance fields.
                ACTKeyMng cMng = new ACTKeyMng();	
                string csCodLicUtente = cMng.QTFCalcLicCap(csCodNazione, csCodNazione, csCodUtente);
                string csLicCalc = csCodProd + SEPARATOR_CHAR + csCodLicUtente + SEPARATOR_CHAR + csOLEDataScad;
                
                string csCrcLic = string.Empty;

                //calcolo CRC
                if (!CalcCRC(csLicCalc, out csCrcLic))
                {
                    return false;
                }

                //Concateno la nuova stringa  al CRC appena calcolato
                csLicCalc = csLicCalc + SEPARATOR_CHAR + csCrcLic;
                csCodiceExt = csLicCalc;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// creazione licenza finale
        /// </summary>
        public bool SetActivation(string csCodNazione, string csCodCliente, string csCodProd, string csOleDataScad, string csMac, out string csLicense)
        {
            // Builds the code and stores csCodCliente as the NSerie value, which IsLicUtentEnabled
            // and ValidateLocalActivation later read back as the customer.
            csLicense = string.Empty;
            try
            {
		        string csMess = string.Empty;
                if (!CalcCodLicenza(csCodNazione, csCodCliente, csCodProd,
                    csOleDataScad, csMac, out csLicense, 
                    out csMess))
                {
                    return false;
                }

                if (!SetKeysRegistro(csCodNazione, csCodCliente, csLicense, csMac))
                {
                    return false;
                }
            }
            catch(Exception cE)
            {
                throw cE;
            }
            return true;
        }

        /// <summary>
        /// CreazioneSeieFinale
        /// </summary>
        public bool CalcCodLicenza(string csCodNazione, string csCodCliente, string csCodProd,
            string csOLEDataScad, string csMac, out string csCodLicenza, out string csMess)
        {
            // csCodCliente isn't checked here, but CalcSerialeExt refuses an empty one.
            csCodLicenza = string.Empty;
            csMess = string.Empty;

            if (string.IsNullOrEmpty(csCodNazione))
                return false;
            if (string.IsNullOrEmpty(csCodProd))
                return false;
            if (string.IsNullOrEmpty(csOLEDataScad))
                return false;
            if (string.IsNullOrEmpty(csMac))
                return false;

            try
            {
                string csCodiceExt = string.Empty;
                if (!CalcSerialeExt(csCodProd, csCodNazione, csCodCliente,  csOLEDataScad, out csCodiceExt))
                {
                    return false;
                }

                // Passes the four-field code as the first name and the MAC as the second, so both
                // are uppercased and trimmed, and the MAC length multiplies the character sum.
                string csCodMac = QTFCalcLicCap(csCodiceExt, csMac, csCodCliente);

                string csCrcCodMac = string.Empty;
                csCodLicenza = csCodiceExt + SEPARATOR_CHAR + csCodMac;
                if (!CalcCRC(csCodLicenza, out csCrcCodMac))
                {
                    return false;
                }

                // The result looks like "1A2B-43303-0-<crc3>-<machine>-<crc5>": six fields, as the
                // getters expect.
                csCodLicenza = csCodLicenza + SEPARATOR_CHAR + csCrcCodMac;
            }
            catch (Exception cE)
            {
                throw cE;
            }
            return true;
        }        

        /// <summary>
        /// Versione senza CRC aggiunto in fondo
        /// </summary>
        public bool CalcCodLicenzaNoCrc(string csCodNazione, string csCodCliente, string csCodProd,
            string csOLEDataScad, string csMac, out string csCodLicenza, out string csMess)
        {
            // Same steps as CalcCodLicenza, but it stops at five fields, so every six-field getter
            // refuses its output until a CRC is appended.
            csCodLicenza = string.Empty;
            csMess = string.Empty;

            if (string.IsNullOrEmpty(csCodNazione))
                return false;
            if (string.IsNullOrEmpty(csCodProd))
                return false;
            if (string.IsNullOrEmpty(csOLEDataScad))
                return false;
            if (string.IsNullOrEmpty(csMac))
                return false;

            try
            {
                string csCodiceExt = string.Empty;
                if (!CalcSerialeExt(csCodProd, csCodNazione, csCodCliente,
                    csOLEDataScad, out csCodiceExt))
                {
                    return false;
                }

                string csCodMac = QTFCalcLicCap(csCodiceExt, csMac, csCodCliente);

                csCodLicenza = csCodiceExt + SEPARATOR_CHAR + csCodMac;
            }
            catch (Exception cE)
            {
                throw cE;
            }
            return true;
        }        

        #endregion

        #region attivazione prodotto 
        //------------------    
        public LicStatus.eStatus ActivateLicense(int nCodCliente, string csCodProdAttiv, 
            out LicenseObj cLicense, out string csMess)
        {
            // Makes three remote calls in order: existence check, fetch, then update with
            // BActivated set. It returns the first status that isn't SUCCESS, so cLicense can be
            // filled even when the update fails.
            cLicense = null;
            csMess = String.Empty;
 
            // Customer codes must be positive; the int is sent as decimal text.
            if (nCodCliente <= 0)
                return LicStatus.eStatus.INVALID_COD_CLIENTE;
            if (String.IsNullOrEmpty(csCodProdAttiv))
                return LicStatus.eStatus.STRING_REQUIRED;

            try
            {
                LicStatus.eStatus eStatus = LicStatus.eStatus.SUCCESS;
                LicRemoteService cService = new LicRemoteService();

                eStatus =  (LicStatus.eStatus) cService.ExistLicenseByCodCliente_CodProdAttiv(
                    nCodCliente.ToString(), csCodProdAttiv, out csMess);
                if (eStatus != LicStatus.eStatus.SUCCESS)
                    return eStatus;

                eStatus = (LicStatus.eStatus) cService.GetLicenseByCodCliente_CodProdAttiv(
                    nCodCliente.ToString(), csCodProdAttiv, out cLicense, out csMess);
                if (eStatus != LicStatus.eStatus.SUCCESS)
                    return eStatus;

                cLicense.BActivated = true;

                eStatus = (LicStatus.eStatus)cService.UpdateLicenseToDb(cLicense,
                    out csMess);
                if (eStatus != LicStatus.eStatus.SUCCESS)
                    return eStatus;

            }
            catch(Exception cE)
            {
                throw cE;
            }

            return LicStatus.eStatus.SUCCESS;
        }
        #endregion
    }
}
