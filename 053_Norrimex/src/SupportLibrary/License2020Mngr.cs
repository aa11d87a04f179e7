/*
 * Handles licensing for four product editions, each tied to a product code and a pair of per-user
 * registry keys. Callers either check a stored activation or run an activation. CheckActivation*
 * records the edition in ActiveVersion and asks AnlLicServiceSupp whether it is enabled.
 * ActiveMelbelix logs in through AnRentaRoApiMngr, picks a license for the customer's serial, and
 * falls back to ShowActivationForm, which either shows an activation form or sends an online
 * request whose reply OnRequestCodeCalc checks by CRC before it is stored. Other paths build
 * request codes from the serial and the C: volume serial, or store a manually entered activation
 * code. The shared static state is ActiveVersion and m_eCurrentProve, which sets the edition the
 * activation form is configured for.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ActivationKeyCode;
using LicUtility;
using Microsoft.Win32;
using Norrimex.Class;
using Norrimex.Class.Support;
using System.Text;
using System.Data;
using System.Security.Cryptography;


namespace SupportLibrary
{
    public static class License2020Mngr
    {
        //Chiavi e Prodotti
        public const string KEY_PROXY_SETTINGS_FOLDER = @"SOFTWARE\Melbelix Group\Serial\CurrentVersion\Melbelix\Settings\Proxy";
        public const string KEY_PROXY_TYPE = "Type";
        public const string KEY_PROXY_HOST = "Host";
        public const string KEY_PROXY_PORT = "Port";
        public const string KEY_PROXY_USER = "Username";
        public const string KEY_PROXY_PASSWORD = "Password";

        /// <summary>
        /// Parent key under Registry.CurrentUser for per-user login data: the e-mail (QMail), the
        /// protected password (QToken), and the QSerial value that the serial-based online
        /// activation writes before it contacts the service.
        /// </summary>
        public const string ANLIC_KEY = @"SOFTWARE\Melbelix Group\Serial\CurrentVersion";
        public const string KEY_QMAIL = "QMail";
        public const string KEY_QTOKEN = "QToken";

        /// <summary>
        /// Each product group holds a display name, a product code, a first-install key and a
        /// program key; only the four eActiveVersion editions below are used by the methods in this
        /// class.
        /// </summary>
        public const string MELBELIX_PLUS = "Melbelix+";
        public const string COD_PROD_MELBELIX_PLUS = "4870";
        public const string FILE_REG_FIRST_INSTALL_MELBELIX_PLUS = @"SOFTWARE\Microsoft\Windows\MelbelixPlusInch\DataInst";
        public const string FILE_REG_PROGRAM_MELBELIX_PLUS = @"Software\Melbelix Group\MelbelixPlus\CurrentVersion";

        public const string MELBELIX_INFRAPRO = "InfraPRO";
        public const string COD_PROD_MELBELIX_INFRAPRO = "3913";
        public const string FILE_REG_FIRST_INSTALL_MELBELIX_INFRAPRO = @"SOFTWARE\Microsoft\Windows\MelbelixInfrPROInch\DataInst";
        public const string FILE_REG_PROGRAM_MELBELIX_INFRAPRO = @"Software\Melbelix Group\MelbelixInfrPRO\CurrentVersion";

        public const string MTPRegFirstInstall = @"SOFTWARE\Microsoft\Windows\ANPJ1.MTP\DataInst";
        public const string MTPRegKeyProgram = "Software\\Melbelix Group\\MelbelixMatterport\\CurrentVersion";
        public const string MTPActivecode = "4349";

        public const string PhotoRegFirstInstall = "SOFTWARE\\Microsoft\\Windows\\ANPJ1.Photo\\DataInst";
        public const string PhotoRegKeyProgram = "Software\\Melbelix Group\\MelbelixPhoto\\CurrentVersion";
        public const string PhotoActivecode = "4183";

        public const string AbacosRegFirstInstaller = "SOFTWARE\\Microsoft\\Windows\\ANPJ1.Abacos\\DataInst";
        public const string AbacosRegProgram = "Software\\Melbelix Group\\MelbelixAbacos\\CurrentVersion";
        public const string AbacosActiveCode = "4181";

        public const string FramerRegFirstInstaller = @"SOFTWARE\Microsoft\Windows\ANPJ1.Framer\DataInst";
        public const string FramerRegProgram = @"Software\Melbelix Group\MelbelixFramer\CurrentVersion";
        public const string FramerActiveCode = "4182";
        public const string TakeOffRegFirstInstaller = @"SOFTWARE\Microsoft\Windows\ANPJ1.TakeOff\DataInst";
        public const string TakeOffRegProgram = @"Software\Melbelix Group\TalroVio\CurrentVersion";
        public const string TakeOffActiveCode = "4518";

        public const string EvroTecRegFirstInstaller = @"SOFTWARE\Microsoft\Windows\MelbelixEvroTecInch\DataInst";
        public const string EvroTecRegProgram = @"Software\Melbelix Group\MelbelixEvroTec\CurrentVersion";
        public const string EvroTecActiveCode = "6010";
        public const string ProMeshRegFirstInstaller = @"SOFTWARE\Microsoft\Windows\MelbelixProMeshInch\DataInst";
        public const string ProMeshRegProgram = @"Software\Melbelix Group\MelbelixProMesh\CurrentVersion";
        public const string ProMeshActiveCode = "6012";
        public const string ProVecRegFirstInstaller = @"SOFTWARE\Microsoft\Windows\MelbelixProVecInch\DataInst";
        public const string ProVecRegProgram = @"Software\Melbelix Group\MelbelixProVec\CurrentVersion";
        public const string ProVecActiveCode = "6013";

        /// <summary>
        /// Display names handed to the activation form as ProgramName and label text, chosen by the
        /// same switch that picks the product code.
        /// </summary>
        public const string MELBELIX = "Melbelix 2027";
        public const string MELBELIX_CLOUD = "Melbelix 2027 Cloud";
        public const string MELBELIX_SUB = "Melbelix 2027 Subscription";
        public const string MELBELIX_CLOUD_SUB = "Melbelix 2027 Cloud Subscription";

        /// <summary>
        /// Product codes compared with LicenseCode and CsCodProdAttiv in remote license records,
        /// and passed to AnlLicServiceSupp to pick the product it validates.
        /// </summary>
        public const string COD_PROD_MELBELIX = "5991";
        public const string COD_PROD_MELBELIX_SUB = "5992";
        public const string COD_PROD_CLOUD = "5993";
        public const string COD_PROD_CLOUD_SUB = "5994";




        /// <summary>
        /// First-install and program keys for each edition, as relative paths; wherever this class
        /// opens a program key itself, it does so under Registry.CurrentUser, and the program key
        /// receives QSerial and QOut after a successful activation.
        /// </summary>
        public const string FILE_REG_FIRST_INSTALL_MELBELIX = @"SOFTWARE\Microsoft\Windows\MelbelixOEMInch27\DataInst";
        public const string FILE_REG_PROGRAM_MELBELIX = @"Software\Melbelix Group\Norrimex027\CurrentVersion";
        public const string FILE_REG_FIRST_INSTALL_MELBELIX_SUB = @"SOFTWARE\Microsoft\Windows\MelbelixOEMInch27\Sub\DataInst";
        public const string FILE_REG_PROGRAM_MELBELIX_SUB = @"Software\Melbelix Group\Norrimex027\Sub\CurrentVersion";

        public const string FILE_REG_FIRST_INSTALL_CLOUD = @"SOFTWARE\Microsoft\Windows\MelbelixOEMInch27\Cld\DataInst";
        public const string FILE_REG_PROGRAM_CLOUD = @"Software\Melbelix Group\Norrimex027\Cld\CurrentVersion";
        public const string FILE_REG_FIRST_INSTALL_CLOUD_SUB = @"SOFTWARE\Microsoft\Windows\MelbelixOEMInch27\Cld\Sub\DataInst";
        public const string FILE_REG_PROGRAM_CLOUD_SUB = @"Software\Melbelix Group\Norrimex027\Cld\Sub\CurrentVersion";
        public const string LICENSE_SERVICE = "";

        /// <summary>
        /// Edition used by the _onCheckActivation overloads to configure the form through
        /// _setActivationParameters; each CheckActivation* call and the parameterless
        /// ShowActivationForm overwrite it, so it reflects whichever ran last.
        /// </summary>
        private static eActiveVersion m_eCurrentProve = eActiveVersion.MelbelixCloud;
        /// <summary>
        /// Zero-based index of the checksum field once the first dash-separated field has been
        /// stripped from the service reply; e.g. in "F1-F2-F3-F4-F5-F6-F7-1A2B" index 7 is "1A2B".
        /// </summary>
        private const int CUR_FIELD = 7;

        /// <summary>
        /// Explicit values 0 to 3 name the four editions; every switch below has a case for each
        /// one and throws NotImplementedException for any other value.
        /// </summary>
        public enum eActiveVersion
        {
            Melbelix = 0,
            MelbelixCloud = 1,
            MelbelixSub = 2,
            MelbelixCloudSub = 3,
        }

        /// <summary>
        /// Null until a CheckActivation* call or ShowActivationForm() sets it; the CheckActivation*
        /// methods assign it before testing, so it keeps the tested edition even when that test
        /// fails.
        /// </summary>
        public static eActiveVersion? ActiveVersion { get; private set; }

        /// <summary>
        /// Like the other three Is* checks, this returns false while ActiveVersion is null, so a
        /// false result cannot tell "no check has run yet" apart from "a different edition was
        /// set".
        /// </summary>
        public static bool IsMelbelix()
        {
            if (!ActiveVersion.HasValue) return false;

            return ActiveVersion.Value == eActiveVersion.Melbelix;
        }

        public static bool IsMelbelixSub()
        {
            if (!ActiveVersion.HasValue) return false;

            return ActiveVersion.Value == eActiveVersion.MelbelixSub;
        }

        public static bool IsMelbelixCloud()
        {
            if (!ActiveVersion.HasValue) return false;

            return ActiveVersion.Value == eActiveVersion.MelbelixCloud;
        }

        public static bool IsMelbelixCloudSub()
        {
            if (!ActiveVersion.HasValue)
                return false;

            return ActiveVersion.Value == eActiveVersion.MelbelixCloudSub;
        }

        /// <summary>
        /// Null or empty input is ignored, so an earlier stored e-mail is never cleared through
        /// this method.
        /// </summary>
        internal static void RegSaveEmail(string csEmail)
        {
            if (string.IsNullOrEmpty(csEmail)) return;

            RegistryKey cRootKeyLic = null;

            // ExistKeysRegistro opens with write access and closes again, so the key is reopened
            // here writable, or created if absent.
            if (!ExistKeysRegistro(ANLIC_KEY))
                cRootKeyLic = Registry.CurrentUser.CreateSubKey(ANLIC_KEY);
            else
                cRootKeyLic = Registry.CurrentUser.OpenSubKey(ANLIC_KEY, true);

            // The e-mail is stored as plain text, unlike the password, which RegSavePassword
            // protects first.
            cRootKeyLic.SetValue(KEY_QMAIL, csEmail);
        }

        /// <summary>
        /// Any failure yields an empty string: a missing key returns early, and a missing QMail
        /// value makes GetValue return null, so ToString throws and the catch takes over.
        /// </summary>
        internal static string RegGetEmail()
        {
            try
            {
                if (!ExistKeysRegistro(ANLIC_KEY)) return string.Empty;
                return Registry.CurrentUser.OpenSubKey(ANLIC_KEY, true).GetValue(KEY_QMAIL).ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Same null/empty guard and create-or-open step as RegSaveEmail; only the stored value and
        /// its encoding differ.
        /// </summary>
        internal static void RegSavePassword(string csPassword)
        {
            if (string.IsNullOrEmpty(csPassword)) return;

            RegistryKey cRootKeyLic = null;

            if (!ExistKeysRegistro(ANLIC_KEY))
                cRootKeyLic = Registry.CurrentUser.CreateSubKey(ANLIC_KEY);
            else
                cRootKeyLic = Registry.CurrentUser.OpenSubKey(ANLIC_KEY, true);

            // DPAPI with CurrentUser scope ties the ciphertext to the Windows account, so another
            // user cannot unprotect it; the bytes are then Base64 encoded because the registry
            // value is written as a string.
            byte[] abProtected = ProtectedData.Protect(Encoding.UTF8.GetBytes(csPassword), null, DataProtectionScope.CurrentUser);
            string base64Encoded = Convert.ToBase64String(abProtected);

            cRootKeyLic.SetValue(KEY_QTOKEN, base64Encoded);
        }

        /// <summary>
        /// Reverses RegSavePassword: Base64 to bytes, then DPAPI unprotect. A malformed Base64
        /// string throws FormatException outside the try, which reaches the catch in
        /// RegGetPassword.
        /// </summary>
        private static string _unprotectPassword(string csStored)
        {
            byte[] abStored = Convert.FromBase64String(csStored);
            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(abStored, null, DataProtectionScope.CurrentUser));
            }
            catch (CryptographicException)
            {
                // When the bytes are not valid DPAPI data, they are read directly as UTF-8 text,
                // so a QToken that holds only Base64-encoded UTF-8 is still returned as text.
                return Encoding.UTF8.GetString(abStored);
            }
        }

        /// <summary>
        /// Returns an empty string for a missing key, a missing or empty QToken, or a bad Base64
        /// value, since every exception is caught below.
        /// </summary>
        public static string RegGetPassword()
        {
            try
            {
                if (!ExistKeysRegistro(ANLIC_KEY)) return string.Empty;
                string csStored = Registry.CurrentUser.OpenSubKey(ANLIC_KEY, true).GetValue(KEY_QTOKEN).ToString();
                if (string.IsNullOrEmpty(csStored)) return string.Empty;

                return _unprotectPassword(csStored);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Plain UTF-8 plus Base64 with no protection; e.g. "abc" becomes "YWJj". Base64Decode
        /// throws FormatException when given input that is not valid Base64.
        /// </summary>
        public static string Base64Encode(string plainText)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }

        public static string Base64Decode(string base64EncodedData)
        {
            var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
            return Encoding.UTF8.GetString(base64EncodedBytes);
        }

        /// <summary>
        /// The four CheckActivation* methods follow one pattern: set m_eCurrentProve and
        /// ActiveVersion to their edition, then return whether AnlLicServiceSupp reports that
        /// edition enabled from its two registry keys.
        /// </summary>
        public static bool CheckActivation()
        {
            string csSerial = string.Empty;
            m_eCurrentProve = eActiveVersion.Melbelix;
            ActiveVersion = eActiveVersion.Melbelix;
            return _isActiveMelbelix();
        }

        public static bool CheckActivationSub()
        {
            string csSerial = string.Empty;
            m_eCurrentProve = eActiveVersion.MelbelixSub;
            ActiveVersion = eActiveVersion.MelbelixSub;
            return _isActiveMelbelixSub();
        }

        public static bool CheckActivationCloud()
        {
            string csSerial = string.Empty;
            m_eCurrentProve = eActiveVersion.MelbelixCloud;
            ActiveVersion = eActiveVersion.MelbelixCloud;
            return _isActiveCloud();
        }

        public static bool CheckActivationCloudSub()
        {
            string csSerial = string.Empty;
            m_eCurrentProve = eActiveVersion.MelbelixCloudSub;
            ActiveVersion = eActiveVersion.MelbelixCloudSub;
            return _isActiveCloudSub();
        }

        /// <summary>
        /// Each _isActive* helper builds AnlLicServiceSupp with its product code and false as the
        /// second argument, and asks IsEnabled with that edition's first-install and program keys;
        /// ActiveVersion changes only when the check passes.
        /// </summary>
        private static bool _isActiveMelbelix()
        {
            var cLicensServicesSupp = new AnlLicServiceSupp(COD_PROD_MELBELIX, false);
            bool bEnabled = cLicensServicesSupp.IsEnabled(FILE_REG_FIRST_INSTALL_MELBELIX, FILE_REG_PROGRAM_MELBELIX);

            if (bEnabled)
                ActiveVersion = eActiveVersion.Melbelix;

            return bEnabled;
        }

        private static bool _isActiveMelbelixSub()
        {
            var cLicensServicesSupp = new AnlLicServiceSupp(COD_PROD_MELBELIX_SUB, false);
            bool bEnabled = cLicensServicesSupp.IsEnabled(FILE_REG_FIRST_INSTALL_MELBELIX_SUB, FILE_REG_PROGRAM_MELBELIX_SUB);

            if (bEnabled)
                ActiveVersion = eActiveVersion.MelbelixSub;

            return bEnabled;
        }

        private static bool _isActiveCloud()
        {
            var cLicensServicesSupp = new AnlLicServiceSupp(COD_PROD_CLOUD, false);
            bool bEnabled = cLicensServicesSupp.IsEnabled(FILE_REG_FIRST_INSTALL_CLOUD, FILE_REG_PROGRAM_CLOUD);

            if (bEnabled)
                ActiveVersion = eActiveVersion.MelbelixCloud;

            return bEnabled;
        }

        private static bool _isActiveCloudSub()
        {
            var cLicensServicesSupp = new AnlLicServiceSupp(COD_PROD_CLOUD_SUB, false);
            bool bEnabled = cLicensServicesSupp.IsEnabled(FILE_REG_FIRST_INSTALL_CLOUD_SUB, FILE_REG_PROGRAM_CLOUD_SUB);

            if (bEnabled)
                ActiveVersion = eActiveVersion.MelbelixCloudSub;

            return bEnabled;
        }

        /// <summary>
        /// Takes the edition from ActiveVersion, copies it into m_eCurrentProve so the form
        /// configuration matches, maps it to product code, name and keys, and shows the activation
        /// form.
        /// </summary>
        public static bool ShowActivationForm()
        {
            string csCodProd = string.Empty;
            string csProgramName = string.Empty;
            string csRegFirstInstall = string.Empty;
            string csRegProgram = string.Empty;


            // The switch must see a value, so a null edition becomes Melbelix here.
            if (!ActiveVersion.HasValue) ActiveVersion = eActiveVersion.Melbelix;
            m_eCurrentProve = ActiveVersion.Value;
            switch (m_eCurrentProve)
            {
                case eActiveVersion.Melbelix:
                    csCodProd = COD_PROD_MELBELIX;
                    csProgramName = MELBELIX;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_MELBELIX;
                    csRegProgram = FILE_REG_PROGRAM_MELBELIX;

                    break;
                case eActiveVersion.MelbelixSub:
                    csCodProd = COD_PROD_MELBELIX_SUB;
                    csProgramName = MELBELIX_SUB;
                    // For the subscription editions this overload passes the non-subscription
                    // registry keys to the form constructor; _setActivationParameters then assigns
                    // the keys for m_eCurrentProve to the form's properties.
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_MELBELIX;
                    csRegProgram = FILE_REG_PROGRAM_MELBELIX;
                    break;

                case eActiveVersion.MelbelixCloud:
                    csCodProd = COD_PROD_CLOUD;
                    csProgramName = MELBELIX_CLOUD;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;
                case eActiveVersion.MelbelixCloudSub:
                    csCodProd = COD_PROD_CLOUD_SUB;
                    csProgramName = MELBELIX_CLOUD_SUB;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;

                default:
                    throw new NotImplementedException();
            }



            // bIgnoreInitialCheck skips the _checkActiveVersion shortcut so the form is always
            // shown, and bAllowDemo false is passed to both demo-related constructor arguments.
            return _onCheckActivation(csCodProd, csProgramName, csRegFirstInstall, csRegProgram, bIgnoreInitialCheck: true, bAllowDemo: false);
        }

        /// <summary>
        /// Runs the online activation with a known serial; the form is built but not shown, and its
        /// configuration comes from m_eCurrentProve rather than eVersion, so a matching
        /// CheckActivation* call should set the edition first, as ActiveMelbelix does.
        /// </summary>
        public static bool ShowActivationForm(string csSerialCode, eActiveVersion eVersion)
        {
            string csCodProd = string.Empty;
            string csProgramName = string.Empty;
            string csRegFirstInstall = string.Empty;
            string csRegProgram = string.Empty;

            switch (eVersion)
            {
                case eActiveVersion.Melbelix:
                    csCodProd = COD_PROD_MELBELIX;
                    csProgramName = MELBELIX;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_MELBELIX;
                    csRegProgram = FILE_REG_PROGRAM_MELBELIX;

                    break;
                case eActiveVersion.MelbelixSub:
                    csCodProd = COD_PROD_MELBELIX_SUB;
                    csProgramName = MELBELIX_SUB;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_MELBELIX_SUB;
                    csRegProgram = FILE_REG_PROGRAM_MELBELIX_SUB;
                    break;

                case eActiveVersion.MelbelixCloud:
                    csCodProd = COD_PROD_CLOUD;
                    csProgramName = MELBELIX_CLOUD;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;
                case eActiveVersion.MelbelixCloudSub:
                    csCodProd = COD_PROD_CLOUD_SUB;
                    csProgramName = MELBELIX_CLOUD_SUB;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD_SUB;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD_SUB;
                    break;

                default:
                    throw new NotImplementedException();
            }



            return _onCheckActivation(csCodProd, csProgramName, csRegFirstInstall, csRegProgram, csSerialCode, bIgnoreInitialCheck: true, bAllowDemo: false);
        }

        /// <summary>
        /// Optionally returns early when a plain or cloud activation already exists, otherwise
        /// shows the form modally and returns its BValid flag once it closes.
        /// </summary>
        private static bool _onCheckActivation(string csCodeProd, string csProgramName, string csRegFirstInstall, string csRegProgram, bool bIgnoreInitialCheck = false, bool bAllowDemo = true)
        {
            try
            {
                if (!bIgnoreInitialCheck)
                    if (_checkActiveVersion()) return true;

                // bAllowDemo is passed to two consecutive constructor parameters, so both switch
                // together.
                var cActivationForm = new ActivationKeyCode.ActivationFrm2(csCodeProd, csProgramName, csRegFirstInstall, csRegProgram, bAllowDemo, bAllowDemo, true);
                cActivationForm.TopMost = true;
                // Overwrites the form's codes, keys and names with those for m_eCurrentProve,
                // after the constructor received the caller's values.
                _setActivationParameters(cActivationForm, m_eCurrentProve, false);

                cActivationForm.OnSoftwareActivationCompleted += cActivationForm_OnSoftwareActivationCompleted;

                // ShowDialog blocks until the user closes the form, so BValid and the registry
                // state below reflect what happened inside it.
                cActivationForm.ShowDialog();

                // Run only for its side effect: ActiveVersion becomes Melbelix or MelbelixCloud
                // when either is now enabled; its result is not returned.
                _checkActiveVersion();
                return cActivationForm.BValid;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Serial-based activation without user interaction: picks a command code, writes the
        /// serial, asks the remote service, checks the reply, and on success stores it under the
        /// edition's program key.
        /// </summary>
        private static bool _onCheckActivation(string csCodeProd, string csProgramName, string csRegFirstInstall, string csRegProgram, string csSerialCode, bool bIgnoreInitialCheck = false, bool bAllowDemo = true)
        {
            try
            {
                if (!bIgnoreInitialCheck)
                    if (_checkActiveVersion()) return true;

                var cActivationForm = new ActivationKeyCode.ActivationFrm2(csCodeProd, csProgramName, csRegFirstInstall, csRegProgram, bAllowDemo, bAllowDemo, true);
                _setActivationParameters(cActivationForm, m_eCurrentProve, false);
                cActivationForm.OnSoftwareActivationCompleted += cActivationForm_OnSoftwareActivationCompleted;

                AnlLicServiceSupp cLicensServicesSupp = new AnlLicServiceSupp(csCodeProd, true);

                // Chooses between two command strings according to whether the form requests a
                // sentinel key check and whether AnlSentinelKey.ExistKey returns 0.
                if (cActivationForm.CheckSentinelKey && LicUtility.AnlSentinelKey.ExistKey() == 0)
                    cActivationForm.Cmd = "8000";
                else
                    cActivationForm.Cmd = "1000";
                RegistryKey cRootKeyLic = null;
                RegistryKey cRootKey = null;
                if (!ExistKeysRegistro(ANLIC_KEY))
                    cRootKeyLic = Registry.CurrentUser.CreateSubKey(ANLIC_KEY);
                else
                    cRootKeyLic = Registry.CurrentUser.OpenSubKey(ANLIC_KEY, true);
                // The serial is stored under ANLIC_KEY before the service is contacted, so it
                // remains there even when the request below fails.
                cRootKeyLic.SetValue("QSerial", csSerialCode);

                string csMsg = string.Empty;
                // LicCalcCode builds the request parameter from the serial; csMsg receives the
                // full verified reply only when OnRequestCodeCalc returns true.
                if (OnRequestCodeCalc(cLicensServicesSupp.LicCalcCode(csSerialCode), csSerialCode, cActivationForm.Cmd, ref csMsg))
                {
                    if (!ExistKeysRegistro(csRegProgram))
                        cRootKey = Registry.CurrentUser.CreateSubKey(csRegProgram);
                    else
                        cRootKey = Registry.CurrentUser.OpenSubKey(csRegProgram, true);

                    // QSerial and QOut under the program key are the values a later IsEnabled or
                    // date check can read for this edition.
                    cRootKey.SetValue("QSerial", csSerialCode);
                    cRootKey.SetValue("QOut", csMsg);
                    // Even after a valid reply, activation fails when the install-date check fails
                    // or the license is reported expired for these keys.
                    if (!CheckDateActivation(csCodeProd, csRegFirstInstall, csRegProgram, true))
                        return false;

                    return true;
                }
                else
                    _checkActiveVersion();
                // Reached only when the reply was rejected; _checkActiveVersion may update
                // ActiveVersion, and BValid comes from a form that was never shown.
                return cActivationForm.BValid;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Splits csValue on cChar and copies field nPos into csTemp; e.g. ("A-B-C", 1, '-') gives
        /// "B". An index past the last field returns false and leaves csTemp unchanged.
        /// </summary>
        private static bool AfxExtractSubString(ref string csTemp, string csValue, int nPos, char cChar)
        {
            var acTemp = csValue.Split(cChar);
            if (acTemp.Count() <= nPos)
                return false;

            csTemp = acTemp[nPos];
            return true;
        }

        /// <summary>
        /// Sends csCommand with csParam to LicRemoteService and accepts the reply only when its
        /// trailing field equals the 4-digit hex CRC of the fields between the first and the last;
        /// csMsgOut then gets the whole reply.
        /// </summary>
        private static bool OnRequestCodeCalc(string csParam, string csSerial, string csCommand, ref string csMsgOut)
        {
            // Trailing whitespace is trimmed before the empty test, so a serial of only spaces is
            // rejected without a network call.
            csSerial = csSerial.TrimEnd();

            if (string.IsNullOrEmpty(csSerial))
                return false;

            bool bValidCode = false;
            string csMsgIn = string.Empty;
            string csMsg = string.Empty;
            string csCode = string.Empty;
            string csPrime = string.Empty;
            string csElab = string.Empty;

            csMsgIn = csCommand;

            long nRes = 0;
            UInt16 crc = 0;
            LicUtility.LicService.eStatus eReturnValue = LicUtility.LicService.eStatus.SUCCESS;
            var cclient = new LicUtility.LicRemoteService();
            // Any status other than SUCCESS makes nRes 0 and leads to a false result with csMsgOut
            // left unchanged; the "ERROR-" prefix is applied only to the local copy.
            eReturnValue = cclient.ExecuteCommand(csCommand, csParam, out csMsg);
            if (eReturnValue != LicUtility.LicService.eStatus.SUCCESS)
            {
                nRes = 0;
                csMsg="ERROR-"+ csMsg;
            }
            else
                nRes = 1;

            string csMsg1 = csMsg;
            if (nRes == 1)
            {
                csMsg = csMsg1;

                // Trace for "P-F1-F2-F3-F4-F5-F6-F7-1A2B": csPrime becomes "P", the Replace leaves
                // "F1-…-F7-1A2B", field CUR_FIELD gives csElab "1A2B", and removing "-1A2B" leaves
                // "F1-…-F7" for the CRC.
                AfxExtractSubString(ref csPrime, csMsg, 0, '-');

                // Replace removes every occurrence, not just the leading one, so a field equal to
                // the prefix text elsewhere in the reply is removed as well.
                csMsg = csMsg.Replace(csPrime + "-", "");

                // With fewer than eight fields left, extraction fails and csElab stays empty,
                // which the non-empty test below rejects.
                AfxExtractSubString(ref csElab, csMsg, CUR_FIELD, '-');

                csMsg = csMsg.Replace("-" + csElab, "");
                // AnlCalcCrc signals success with 1 and writes the checksum into crc; any other
                // return value rejects the reply.
                nRes = ActivationKeyCode.AnlLicServiceWrapper.AnlCalcCrc(csMsg, ref crc);
                if (nRes == 1)
                {
                    // X4 gives four uppercase hex digits padded with zeros, e.g. crc 0x00AF
                    // becomes "00AF", so the reply's checksum must be uppercase to match.
                    csCode = string.Format("{0:X4}", crc);
                    if (csCode == (csElab) && !string.IsNullOrEmpty(csElab))
                    {
                        csMsgOut = csMsg1;
                        bValidCode = true;
                    }
                }
                else
                    return false;
            }
            else
                return false;

            if (!bValidCode)
            {
                Console.WriteLine("Invalid code");
                // Rejected replies overwrite csMsgOut with an Italian message, even though the
                // caller only stores csMsgOut on success.
                csMsgOut = "Codice non valido";
                return false;
            }



            // bValidCode is already true at this point, so the result hinges on whether this CRC
            // call on the first field returns 1; the comparison can only confirm the true value.
            nRes = ActivationKeyCode.AnlLicServiceWrapper.AnlCalcCrc(csPrime, ref crc);
            if (nRes == 1)
            {
                if (csCode == (csPrime) && !string.IsNullOrEmpty(csPrime))
                    bValidCode = true;
            }
            else
                return false;

            return bValidCode;
        }


        /// <summary>
        /// Builds offline request codes for a serial: with no remote activation records it returns
        /// two codes (plain and cloud editions); otherwise it returns one code for the first record
        /// whose product code is one of the four editions. Every return path shown yields true.
        /// </summary>
        public static bool GetManualRequestCodes(string csSerialCode, out List<string> cCodeList)
        {
            cCodeList = new List<string>();
            List<LicUtility.LicService.LicUtenteProdAttiv> cListLic;
            string csError;
            var cclient = new LicUtility.LicRemoteService();
            cclient.GetActivationBySeriale2(csSerialCode, false, out cListLic, out csError);

            // Falls back to both non-subscription editions because the records cannot say which
            // one applies to this serial.
            if (cListLic.Count <= 0)
            {
                var cLicensServicesSuppMelbelix = new ActivationKeyCode.AnlLicServiceSupp(COD_PROD_MELBELIX, true);
                string csMsg;
                csMsg = cLicensServicesSuppMelbelix.LicCalcCode(csSerialCode);

                cCodeList.Add(csMsg);
                var cLicensServicesSuppCloud = new ActivationKeyCode.AnlLicServiceSupp(COD_PROD_CLOUD, true);

                csMsg = cLicensServicesSuppCloud.LicCalcCode(csSerialCode);

                cCodeList.Add(csMsg);
                return true;



            }




            // The loop returns at the first matching record; when no record matches any edition,
            // the list stays empty and true is still returned.
            foreach (var item in cListLic)
            {
                if (item.CsCodProdAttiv == COD_PROD_MELBELIX)
                {
                    var cLicensServicesSupp = new AnlLicServiceSupp(COD_PROD_MELBELIX, true);
                    string csMsg;
                    csMsg = cLicensServicesSupp.LicCalcCode(csSerialCode);

                    cCodeList.Add(csMsg);
                    return true;
                }
                else if (item.CsCodProdAttiv == COD_PROD_MELBELIX_SUB)
                {
                    var cLicensServicesSupp = new AnlLicServiceSupp(COD_PROD_MELBELIX_SUB, true);
                    string csMsg;
                    csMsg = cLicensServicesSupp.LicCalcCode(csSerialCode);

                    cCodeList.Add(csMsg);
                    return true;
                }
                else if (item.CsCodProdAttiv == COD_PROD_CLOUD)
                {
                    var cLicensServicesSupp = new AnlLicServiceSupp(COD_PROD_CLOUD, true);
                    string csMsg;
                    csMsg = cLicensServicesSupp.LicCalcCode(csSerialCode);

                    cCodeList.Add(csMsg);
                    return true;
                }
                else if (item.CsCodProdAttiv == COD_PROD_CLOUD_SUB)
                {
                    var cLicensServicesSupp = new AnlLicServiceSupp(COD_PROD_CLOUD_SUB, true);
                    string csMsg;
                    csMsg = cLicensServicesSupp.LicCalcCode(csSerialCode);

                    cCodeList.Add(csMsg);
                    return true;
                }


            }

            return true;


        }

        /// <summary>
        /// True only when ChkDateInstall passes and IsLicScaduta returns false for the given keys;
        /// exceptions from AnlLicServiceSupp propagate to the caller.
        /// </summary>
        public static bool CheckDateActivation(string csCodProd, string csRegFirstInstall, string csRegProgram, bool bCheckSentinelKey)
        {
            try
            {
                AnlLicServiceSupp cLicensServicesSupp = new AnlLicServiceSupp(csCodProd, bCheckSentinelKey);

                if (!cLicensServicesSupp.ChkDateInstall(csRegFirstInstall, csRegProgram))
                    return false;

                if (cLicensServicesSupp.IsLicScaduta(csRegFirstInstall, csRegProgram))
                    return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        /// <summary>
        /// Tests for a key under Registry.CurrentUser by opening it writable and closing it at
        /// once; an exception from OpenSubKey, such as an access error, reaches the caller rather
        /// than yielding false.
        /// </summary>
        public static bool ExistKeysRegistro(string csKey)
        {
            try
            {
                RegistryKey cRootKey = null;
                cRootKey = Registry.CurrentUser.OpenSubKey(csKey, true);
                if (cRootKey == null) return false ;
                else
                    cRootKey.Close();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        private static void cActivationForm_OnSoftwareActivationCompleted(object sender, ActivationKeyCode.Event.SoftwareActivationEventArgs e)
        {
            var bSuccess = e.Success;
        }

        /// <summary>
        /// Maps an edition to its product code, name and key pair and writes them onto the form,
        /// replacing whatever the constructor received; the callers in this class pass false for
        /// bSilentServiceResult.
        /// </summary>
        private static void _setActivationParameters(ActivationKeyCode.ActivationFrm2 cActivationForm, eActiveVersion eVersion, bool bSilentServiceResult)
        {
            string csCodProd = string.Empty;
            string csProgramName = string.Empty;
            string csRegFirstInstall = string.Empty;
            string csRegProgram = string.Empty;

            switch (eVersion)
            {
                case eActiveVersion.Melbelix:
                    csCodProd = COD_PROD_MELBELIX;
                    csProgramName = MELBELIX;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_MELBELIX;
                    csRegProgram = FILE_REG_PROGRAM_MELBELIX;

                    break;
                case eActiveVersion.MelbelixSub:
                    csCodProd = COD_PROD_MELBELIX_SUB;
                    csProgramName = MELBELIX_SUB;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_MELBELIX_SUB;
                    csRegProgram = FILE_REG_PROGRAM_MELBELIX_SUB;
                    break;


                case eActiveVersion.MelbelixCloud:
                    csCodProd = COD_PROD_CLOUD;
                    csProgramName = MELBELIX_CLOUD;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;
                case eActiveVersion.MelbelixCloudSub:
                    csCodProd = COD_PROD_CLOUD_SUB;
                    csProgramName = MELBELIX_CLOUD_SUB;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD_SUB;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD_SUB;
                    break;

                default:
                    throw new NotImplementedException();

            }

            cActivationForm.RegFirstInstall = csRegFirstInstall;
            cActivationForm.RegProgram = csRegProgram;
            cActivationForm.CodProd = csCodProd;
            cActivationForm.ProgramName = csProgramName;
            // ProgramName alone does not update the visible caption, so the label is set
            // explicitly as well.
            cActivationForm.SetLabelProgramName(csProgramName);
            cActivationForm.SilentServiceResult = bSilentServiceResult;
        }

        /// <summary>
        /// Tries the plain edition first and the cloud edition only if that fails; each successful
        /// _isActive* call also updates ActiveVersion.
        /// </summary>
        private static bool _checkActiveVersion()
        {
            bool bRes = _isActiveMelbelix();
            if (!bRes)
                bRes = _isActiveCloud();
            return bRes;
        }



        /// <summary>
        /// Online activation from account credentials: requires an Internet connection, logs in,
        /// reads the customer's serial, selects a license from the remote list and makes sure it is
        /// active locally. Every failure becomes an exception whose message lands in csError with a
        /// false result.
        /// </summary>
        public static bool ActiveMelbelix(string csEmail, string csPassword, out string csSerialCode, out string csActivatedProduct, out bool isSubScription, out double nDayMissing, out string csError, out bool bNotInternetConnection)
        {
            csError = "Success";
            bNotInternetConnection = false;
            csSerialCode = string.Empty;
            isSubScription = false;
            nDayMissing = 0;
            csActivatedProduct = string.Empty;
            try
            {
                // bNotInternetConnection is set before throwing so callers can tell a missing
                // connection apart from other errors carried in csError.
                if (!Norrimex.NetSupport.IsConnectedToInternet())
                {
                    bNotInternetConnection = true;
                    throw new Exception("No Internet access");
                }

                // The API manager is initialised before LoginCustomer; GetCustomerDetail takes no
                // credentials and follows the login.
                AnRentaRoApiMngr.InitLicenseCloud();
                // The password is trimmed but the e-mail is passed as is; a customer with Oid of
                // zero or less counts as a failed login.
                if (!AnRentaRoApiMngr.LoginCustomer(csEmail, csPassword.Trim(), out WelraTor.Api.Models.MPVisitorRestModel cCustomer) || cCustomer == null || cCustomer.Oid <= 0)
                    throw new Exception("Invalid Login!");

                if (!AnRentaRoApiMngr.GetCustomerDetail(out WelraTor.Api.Models.PersonRestModel cCustomerDetail) || cCustomerDetail == null || cCustomerDetail.Oid <= 0)
                    throw new Exception("Invalid customer!");

                csSerialCode = cCustomerDetail.Serial;
                if (string.IsNullOrEmpty(csSerialCode))
                    throw new Exception("Invalid serial!");


                // The serial from the customer detail selects the license list, so a customer with
                // no serial stops here before any license lookup.
                if (!AnRentaRoApiMngr.GetLicenseBySeriale(csSerialCode, out List<WelraTor.Api.Models.LicenseRestModel> cLicenseList) || cLicenseList == null || cLicenseList.Count <= 0)
                    throw new Exception("No license for you!");


                // Only records whose LicenseCode is one of the four edition codes are considered;
                // others in the list are ignored.
                var cLicenseAvailable = cLicenseList.Where(l => l.LicenseCode == License2020Mngr.COD_PROD_MELBELIX || l.LicenseCode == License2020Mngr.COD_PROD_MELBELIX_SUB || l.LicenseCode == License2020Mngr.COD_PROD_CLOUD || l.LicenseCode == License2020Mngr.COD_PROD_CLOUD_SUB).ToList();
                if (cLicenseAvailable.Count <= 0)
                    throw new Exception("No license for you!");

                List<WelraTor.Api.Models.LicenseRestModel> cValidLicenseList = new List<WelraTor.Api.Models.LicenseRestModel>();
                bool bExistValidLicense = false;
                bool bIsExpired = false;
                bool bMaxActivationReached = false;
                string csMaxActivationError = string.Empty;
                // Entries are tested in list order. No free seats or an expiration date at or
                // before the server time skips the entry; an entry is added only while bIsExpired
                // is still false, and the loop breaks after the first add.
                foreach (var cLicense in cLicenseAvailable)
                {
                    int nTotalActivation = 0;
                    // Free seats are total minus current; e.g. TotalActivations 5 and
                    // CurrentActivations 5 give 0, which sets the message "No licenses available
                    // 5/5!".
                    nTotalActivation = cLicense.TotalActivations - cLicense.CurrentActivations;
                    if (nTotalActivation <= 0)
                    {
                        csMaxActivationError = $"No licenses available {cLicense.CurrentActivations}/{cLicense.TotalActivations}!";
                        bMaxActivationReached = true;
                        bExistValidLicense = false;
                        continue;
                    }
                    if (cLicense.ExpirationDate.HasValue)
                    {
                        // Expiry is compared with AnRentaRoApiMngr.GetNowDateTime rather than the
                        // local clock; a license with no expiration date never counts as expired
                        // here.
                        if (cLicense.ExpirationDate.Value <= AnRentaRoApiMngr.GetNowDateTime())
                        {
                            bIsExpired = true;
                            bExistValidLicense = false;
                            continue;
                        }
                    }

                    if (nTotalActivation > 0 && !bIsExpired)
                    {
                        cValidLicenseList.Add(cLicense);
                        bExistValidLicense = true;
                        bIsExpired = false;
                        bMaxActivationReached = false;
                        break;
                    }
                }

                // Expiry is reported ahead of the seat limit when both flags are set; when neither
                // is set, the empty-list check below supplies the error.
                if (!bExistValidLicense)
                {
                    if (bIsExpired)
                        throw new Exception("License expired!");
                    if (bMaxActivationReached)
                        throw new Exception(csMaxActivationError);
                }

                if (cValidLicenseList.Count <= 0)
                    throw new Exception("No valid license for you!");


                if (cValidLicenseList.Count >= 1)
                {
                    // At most one license is added, so index 0 is the chosen one and at most one
                    // of the four branches below runs.
                    WelraTor.Api.Models.LicenseRestModel cLic = cValidLicenseList[0];
                    if (cLic.LicenseCode == License2020Mngr.COD_PROD_MELBELIX)
                    {
                        // The local check runs first; the serial-based online activation runs only
                        // when no local activation for this edition exists.
                        if (!CheckActivation() && !ShowActivationForm(csSerialCode.Trim(), License2020Mngr.eActiveVersion.Melbelix))
                            throw new Exception("No license for you!");
                        isSubScription = false;
                        nDayMissing = 0;
                        csActivatedProduct = License2020Mngr.COD_PROD_MELBELIX;
                    }
                    if (cLic.LicenseCode == License2020Mngr.COD_PROD_MELBELIX_SUB)
                    {
                        if (!CheckActivationSub() && !ShowActivationForm(csSerialCode.Trim(), License2020Mngr.eActiveVersion.MelbelixSub))
                            throw new Exception("No license for you!");
                        isSubScription = true;
                        // Days left as a fraction; e.g. an expiry 10.5 days after the server time
                        // gives 10.5. A subscription record with no expiration date makes .Value
                        // throw, and the catch reports it through csError.
                        nDayMissing = (cLic.ExpirationDate.Value - AnRentaRoApiMngr.GetNowDateTime()).TotalDays;
                        csActivatedProduct = License2020Mngr.COD_PROD_MELBELIX_SUB;
                    }

                    if (cLic.LicenseCode == License2020Mngr.COD_PROD_CLOUD)
                    {
                        if (!CheckActivationCloud() && !ShowActivationForm(csSerialCode.Trim(), License2020Mngr.eActiveVersion.MelbelixCloud))
                            throw new Exception("No license for you!");
                        isSubScription = false;
                        nDayMissing = 0;
                        csActivatedProduct = License2020Mngr.COD_PROD_CLOUD;
                    }

                    if (cLic.LicenseCode == License2020Mngr.COD_PROD_CLOUD_SUB)
                    {
                        if (!CheckActivationCloudSub() && !ShowActivationForm(csSerialCode.Trim(), License2020Mngr.eActiveVersion.MelbelixCloudSub))
                            throw new Exception("No license for you!");
                        isSubScription = true;
                        nDayMissing = (cLic.ExpirationDate.Value - AnRentaRoApiMngr.GetNowDateTime()).TotalDays;
                        csActivatedProduct = License2020Mngr.COD_PROD_CLOUD_SUB;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                csError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Validates the serial and wraps GetManualRequestCodes; since that method returns true on
        /// every shown path, failures reach csError only as exceptions.
        /// </summary>
        public static bool GetActivationRequestCode(string csSErialCode, out List<string> cCodeList, out string csError)
        {
            csError = "Success";
            cCodeList = new List<string>();
            try
            {


                if (string.IsNullOrEmpty(csSErialCode))
                    throw new Exception("Invalid serial!");

                if (!GetManualRequestCodes(csSErialCode, out cCodeList))
                    throw new Exception("Error during code computation!");
            }
            catch (Exception ex)
            {
                csError = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a single request code locally with LicCalcCode, without the remote activation
        /// lookup that GetActivationRequestCode performs.
        /// </summary>
        public static bool GetActivationRequestCodeOffline(string csSErialCode, out List<string> cCodeList, out string csError)
        {
            csError = "Success";
            cCodeList = new List<string>();
            try
            {
                if (string.IsNullOrEmpty(csSErialCode))
                    throw new Exception("Invalid serial!");
                string csMsg = LicCalcCode(csSErialCode);
                cCodeList.Add(csMsg);
            }
            catch (Exception ex)
            {


                csError = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a pipe-separated request string of a fixed prefix, the serial, the digits of the
        /// C: volume serial, and a product code literal equal to COD_PROD_CLOUD.
        /// </summary>
        public static string LicCalcCode(string csSerial)
        {
            try
            {
                string QT1 = string.Empty;
                QT1 = QT_GetSerial();
                // The value from QT_GetSerial is non-negative because of Math.Abs, so this Replace
                // has no dash to remove from it.
                QT1 = QT1.Replace("-", "");
                string csMsg;
                csMsg = "A509R" + "|" + csSerial + "|" + QT1 + "|" + "5993";
                return csMsg;
            }
            catch (Exception ex)
            {
                throw ex;
            }



        }

        /// <summary>
        /// Always reads the C: drive volume serial and returns it as a decimal string.
        /// </summary>
        private static string QT_GetSerial()
        {
            try
            {
                string QT_ScanDrive = string.Empty;
                QT_ScanDrive = @"C:\";

                return Convert.ToString(GetSerialNumber(QT_ScanDrive));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Win32 volume query through P/Invoke; only the volume serial output is used by this
        /// class.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        static extern bool GetVolumeInformation(string lpRootPathName, System.Text.StringBuilder lpVolumeNameBuffer, int nVolumeNameSize, ref long lpVolumeSerialNumber, ref int lpMaximumComponentLength, ref int lpFileSystemFlags, System.Text.StringBuilder lpFileSystemNameBuffer, int nFileSystemNameSize);

        /// <summary>
        /// Returns the serial of the given volume, or UInt32.MaxValue (4294967295) when
        /// GetVolumeInformation fails, so an unreadable drive still yields a number.
        /// </summary>
        private static long GetSerialNumber(string strDrive)
        {
            try
            {

                System.Text.StringBuilder VolumeSerialNo = new System.Text.StringBuilder(256);

                System.Text.StringBuilder FileSystemName = new System.Text.StringBuilder(256);

                long strSerialNo = 0;

                int MaxFileNameLen = 0;

                int FileSysFlags = 0;

                if (!GetVolumeInformation(strDrive, VolumeSerialNo, 256, ref strSerialNo, ref MaxFileNameLen, ref FileSysFlags, FileSystemName, 256))

                {
                    strSerialNo = Convert.ToInt64(UInt32.MaxValue);
                }

                return Math.Abs((long)strSerialNo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Accepts a manually entered activation code: OnProcessCodeCalcAttMan validates it for the
        /// serial, then QSerial and QOut are stored under the product's program key, followed by
        /// the same install-date and expiry checks as CheckDateActivation.
        /// </summary>
        public static bool DoManualActivation(string csActivationCode, string csProductCode, string csSerial, out string csError)
        {
            csError = "Success";
            RegistryKey cRootKey = null;
            try
            {

                var cLicensServicesSupp = new AnlLicServiceSupp(csProductCode, false);

                string csCodeCalc = string.Empty;

                if (cLicensServicesSupp.OnProcessCodeCalcAttMan(csSerial, csActivationCode, ref csCodeCalc))
                {
                    string csKeyVal = string.Empty;
                    string csRegFirstInstall = string.Empty;

                    // Maps the product code to the edition's program key and first-install key,
                    // matching the pairs used by _setActivationParameters.
                    if (csProductCode == COD_PROD_MELBELIX)
                    {
                        csKeyVal = FILE_REG_PROGRAM_MELBELIX;
                        csRegFirstInstall = FILE_REG_FIRST_INSTALL_MELBELIX;
                    }
                    else if (csProductCode == COD_PROD_MELBELIX_SUB)
                    {
                        csKeyVal = FILE_REG_PROGRAM_MELBELIX_SUB;
                        csRegFirstInstall = FILE_REG_FIRST_INSTALL_MELBELIX_SUB;
                    }
                    else if (csProductCode == COD_PROD_CLOUD)
                    {
                        csKeyVal = FILE_REG_PROGRAM_CLOUD;
                        csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    }
                    else if (csProductCode == COD_PROD_CLOUD_SUB)
                    {
                        csKeyVal = FILE_REG_PROGRAM_CLOUD_SUB;
                        csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD_SUB;
                    }

                    if (!ExistKeysRegistro(csKeyVal))
                        cRootKey = Registry.CurrentUser.CreateSubKey(csKeyVal);
                    else
                        cRootKey = Registry.CurrentUser.OpenSubKey(csKeyVal, true);


                    // The values are written before the date checks, so they stay in the registry
                    // even when the checks below return false.
                    cRootKey.SetValue("QSerial", csSerial);
                    cRootKey.SetValue("QOut", csActivationCode);
                    if (!cLicensServicesSupp.ChkDateInstall(csRegFirstInstall, csKeyVal))
                    {
                        csError = "Error on manual activation.";
                        return false;
                    }

                    if (cLicensServicesSupp.IsLicScaduta(csRegFirstInstall, csKeyVal))
                    {
                        csError = "Error on manual activation.";
                        return false;
                    }
                    return true;
                }
                else
                    csError = "Error on manual activation.";
                return false;
            }
            catch (Exception ex)
            {
                csError = ex.Message;
                return false;
            }
        }
    }
}
