/*
 * Works out which edition of the program is licensed on this machine and, when none is, shows an
 * activation dialog for it. The probe helpers try each edition's product code against its registry
 * keys in a fixed order. The first enabled edition is stored in ActiveVersion, and each failed
 * probe clears it to null. The public Check methods set m_eCurrentProve and call
 * _onCheckActivation, which probes first and otherwise opens ActivationFrm. When that form reports
 * a failed activation, the handler moves m_eCurrentProve to the next edition and sends a new
 * request, and after the dialog closes the probes run again. IsFull and the Is* queries only read
 * ActiveVersion, so they depend on an earlier check, and the Melbelix+ node license is checked
 * separately with its own form.
 */
using System;
using ActivationKeyCode;
using ActivationKeyCode.Event;
using System.Windows.Forms;
using ZenriTra.Properties;
using System.Net.Cache;
using ValsaRix.Dialogs.License;

namespace SupportLibrary
{
    /// <summary>
    /// Вспомогательный класс для работы с функционалом активации Softwarte-key
    /// </summary>
    public static class LicenseMngr
    {
        #region types

        /// <summary>
        /// Members have values 0 to 5 in declaration order, and the failure handler does arithmetic
        /// on these values, so reordering or inserting members changes which edition is tried next
        /// and when the sequence wraps.
        /// </summary>
        public enum eActiveVersion
        {
            MelbelixCloud,
            MelbelixCloudEn,
            Melbelix,
            MelbelixEn,
            MelbelixSub,
            MelbelixSubEn,
        }

        #endregion

        #region constants

        /// <summary>
        /// Имя программы
        /// </summary>
        public const string PROGRAM_NAME = "Melbelix";
        /// <summary>
        /// Titles shown on the activation form for the cloud and subscription editions; both
        /// desktop editions use PROGRAM_NAME.
        /// </summary>
        private const string PROGRAM_NAME_CLOUD = "Melbelix Cloud";
        private const string PROGRAM_NAME_SUB = "Melbelix Subscription";

        /// <summary>
        /// Код продукта
        /// </summary>
        private const string COD_PROD_CLOUD = "2067";
        /// <summary>
        /// Each edition has its own product code, while an English variant uses the same registry
        /// keys as its base edition.
        /// </summary>
        private const string COD_PROD_CLOUD_EN = "2066";
        private const string COD_PROD_MELBELIX = "2046";
        private const string COD_PROD_MELBELIX_EN = "2064";
        private const string COD_PROD_SUB= "2078";
        private const string COD_PROD_SUB_EN = "2109";

        /// <summary>
        /// Each edition family has a pair of keys, a first-install key and a program key, which are
        /// always passed together to the license service and the form.
        /// </summary>
        private const string FILE_REG_FIRST_INSTALL_SUB = "SOFTWARE\\Microsoft\\Windows\\MelbelixOEMCldsubInch17\\DataInst";
        private const string FILE_REG_PROGRAM_SUB = "Software\\Melbelix Group\\Norrimex017subCld\\CurrentVersion";
        private const string FILE_REG_FIRST_INSTALL_CLOUD = "SOFTWARE\\Microsoft\\Windows\\MelbelixOEMCldInch17\\DataInst";
        private const string FILE_REG_PROGRAM_CLOUD = "Software\\Melbelix Group\\Norrimex017Cld\\CurrentVersion";
        private const string FILE_REG_FIRST_INSTALL_MELBELIX = "SOFTWARE\\Microsoft\\Windows\\MelbelixOEMInch17\\DataInst";
        private const string FILE_REG_PROGRAM_MELBELIX = "Software\\Melbelix Group\\Norrimex017\\CurrentVersion";

        #endregion

        #region variables

        /// <summary>
        /// Edition currently offered in the activation dialog. The failure handler advances it, and
        /// CheckActivation resets it to Melbelix.
        /// </summary>
        private static eActiveVersion m_eCurrentProve;

        #endregion

        #region properties

        /// <summary>
        /// Stays null until a probe finds an enabled edition, and every failed probe sets it back
        /// to null, so after _checkActiveVersion it holds the first enabled edition in probe order,
        /// or null.
        /// </summary>
        public static eActiveVersion? ActiveVersion { get; private set; } = null;

        #endregion
        /// <summary>
        /// Проверяет на полную верисю
        /// </summary>
        /// <returns>true - если полная версия</returns>
        public static bool IsFull()
        {
            // Needs an earlier successful check; unlike the Is* queries, this throws instead of
            // returning false.
            if (!ActiveVersion.HasValue)
                throw new Exception("Failed check IsFull on null version!");

            bool bIsDemo = true;
            // The product code follows the exact edition, while the registry keys follow the
            // family, so Melbelix and MelbelixEn query the same keys with different codes.
            switch (ActiveVersion.Value)
            {
                case eActiveVersion.Melbelix:
                    bIsDemo = _isDemo(COD_PROD_MELBELIX, FILE_REG_FIRST_INSTALL_MELBELIX, FILE_REG_PROGRAM_MELBELIX);
                    break;
                case eActiveVersion.MelbelixEn:
                    bIsDemo = _isDemo(COD_PROD_MELBELIX_EN, FILE_REG_FIRST_INSTALL_MELBELIX, FILE_REG_PROGRAM_MELBELIX);
                    break;
                case eActiveVersion.MelbelixCloud:
                    bIsDemo = _isDemo(COD_PROD_CLOUD, FILE_REG_FIRST_INSTALL_CLOUD, FILE_REG_PROGRAM_CLOUD);
                    break;
                case eActiveVersion.MelbelixCloudEn:
                    bIsDemo = _isDemo(COD_PROD_CLOUD_EN, FILE_REG_FIRST_INSTALL_CLOUD, FILE_REG_PROGRAM_CLOUD);
                    break;
                case eActiveVersion.MelbelixSub:
                    bIsDemo = _isDemo(COD_PROD_SUB, FILE_REG_FIRST_INSTALL_SUB, FILE_REG_PROGRAM_SUB);
                    break;
                case eActiveVersion.MelbelixSubEn:
                    bIsDemo = _isDemo(COD_PROD_SUB_EN, FILE_REG_FIRST_INSTALL_SUB, FILE_REG_PROGRAM_SUB);
                    break;
                default:
                    throw new Exception("Failed detect type of activation!");
            }

            // The service reports demo state, so the result is its inverse: false means demo.
            return !bIsDemo;
        }
        /// <summary>
        /// Проверяет, активна ли версия "Аналист"
        /// </summary> 
        /// <returns>true, если активна. иначе - false</returns>
        public static bool IsMelbelix()
        {
            // Returns false when no edition is known yet, rather than throwing.
            if (!ActiveVersion.HasValue)
                return false;
            else
                return ActiveVersion == eActiveVersion.Melbelix || ActiveVersion == eActiveVersion.MelbelixEn;
        }
        /// <summary>
        /// Проверяет, активна ли версия "Аналист Облако"
        /// </summary> 
        /// <returns>true, если активна. иначе - false</returns>
        public static bool IsCloud()
        {
            if (!ActiveVersion.HasValue)
                return false;
            else
                return ActiveVersion == eActiveVersion.MelbelixCloud || ActiveVersion == eActiveVersion.MelbelixCloudEn;
        }
        /// <summary>
        /// Проверяет, активна ли версия "Аналист Подписка"
        /// </summary> 
        /// <returns>true, если активна. иначе - false</returns>
        public static bool IsSub()
        {
            if (!ActiveVersion.HasValue)
                return false;
            else
                return ActiveVersion == eActiveVersion.MelbelixSub || ActiveVersion == eActiveVersion.MelbelixSubEn;
        }
        /// <summary>
        /// Проверка активации
        /// </summary>
        public static bool CheckActivation()
        {
            // The dialog starts at Melbelix. Each failed attempt moves it on through the remaining
            // editions in declaration order.
            m_eCurrentProve = eActiveVersion.Melbelix;
            // The form is prepared for the desktop edition, but _onCheckActivation first probes
            // all six editions, so any enabled edition, cloud included, returns true without
            // showing the form.
            return _onCheckActivation(COD_PROD_MELBELIX, PROGRAM_NAME, FILE_REG_FIRST_INSTALL_MELBELIX, FILE_REG_PROGRAM_MELBELIX);
        }
        /// <summary>
        /// Activation check of the cloud edition.
        /// </summary>
        public static bool CheckActivationCloud()
        {
            // Same flow as CheckActivation, but a failed first attempt in the dialog moves on from
            // MelbelixCloud (0), so every edition is tried once before the wrap.
            m_eCurrentProve = eActiveVersion.MelbelixCloud;
            return _onCheckActivation(COD_PROD_CLOUD, PROGRAM_NAME_CLOUD, FILE_REG_FIRST_INSTALL_CLOUD, FILE_REG_PROGRAM_CLOUD);
        }
        /// <summary>
        /// Activation check of the cloud subscription edition.
        /// </summary>
        public static bool CheckActivationCloudSub()
        {
            // Starting at MelbelixSub (4), a failure moves to MelbelixSubEn (5) and then wraps to
            // MelbelixCloud.
            m_eCurrentProve = eActiveVersion.MelbelixSub;
            return _onCheckActivation(COD_PROD_SUB, PROGRAM_NAME_SUB, FILE_REG_FIRST_INSTALL_SUB, FILE_REG_PROGRAM_SUB);
        }
        /// <summary>
        /// Reopens the dialog for the edition already detected, skipping the initial probe and
        /// passing false for bAllowDemo.
        /// </summary>
        public static bool ShowActivationForm()
        {
            string csCodeProd = string.Empty;
            string csProgramName = string.Empty;
            string csRegFirstInstall = string.Empty;
            string csRegProgram = string.Empty;

            // With no edition known, this falls back to the full check, which probes first and may
            // return without showing a dialog.
            if (ActiveVersion == null)
                return CheckActivation();

            // Seeds the retry sequence from the current edition, so a failed activation in the
            // dialog moves on from here.
            m_eCurrentProve = ActiveVersion.Value;
            switch (m_eCurrentProve)
            {
                case eActiveVersion.Melbelix:
                    csCodeProd = COD_PROD_MELBELIX;
                    csProgramName = PROGRAM_NAME;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_MELBELIX;
                    csRegProgram = FILE_REG_PROGRAM_MELBELIX;
                    break;
                case eActiveVersion.MelbelixEn:
                    csCodeProd = COD_PROD_MELBELIX_EN;
                    csProgramName = PROGRAM_NAME;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_MELBELIX;
                    csRegProgram = FILE_REG_PROGRAM_MELBELIX;
                    break;
                case eActiveVersion.MelbelixCloud:
                    csCodeProd = COD_PROD_CLOUD;
                    csProgramName = PROGRAM_NAME_CLOUD;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;
                case eActiveVersion.MelbelixCloudEn:
                    csCodeProd = COD_PROD_CLOUD_EN;
                    csProgramName = PROGRAM_NAME_CLOUD;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;
                case eActiveVersion.MelbelixSub:
                    csCodeProd = COD_PROD_SUB;
                    csProgramName = PROGRAM_NAME_SUB;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;
                case eActiveVersion.MelbelixSubEn:
                    csCodeProd = COD_PROD_SUB_EN;
                    csProgramName = PROGRAM_NAME_SUB;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;
                default:
                    throw new Exception("Failed detect type of activation!");
            }

            // true skips the probe so the dialog always opens, and false is passed for bAllowDemo.
            return _onCheckActivation(csCodeProd, csProgramName, csRegFirstInstall, csRegProgram, true, false);
        }
        #region inner

        /// <summary>
        /// Builds a new license service for the product code on each call; note that IsDemo takes
        /// the program key first, the reverse of the argument order IsEnabled uses elsewhere.
        /// </summary>
        private static bool _isDemo(string csCodProg, string csRegFistInstall, string csRegProgram)
        {
            AnlLicServiceSupp cSrvApp = new AnlLicServiceSupp(csCodProg, false);
            return cSrvApp.IsDemo(csRegProgram, csRegFistInstall);
        }

        /// <summary>
        /// Desktop edition probe; on success it records the edition, and on failure it clears
        /// ActiveVersion so a failed chain leaves it null.
        /// </summary>
        private static bool _isActiveMelbelix()
        {
            AnlLicServiceSupp cSrvApp = new AnlLicServiceSupp(COD_PROD_MELBELIX, false);
            bool bActive = cSrvApp.IsEnabled(FILE_REG_FIRST_INSTALL_MELBELIX, FILE_REG_PROGRAM_MELBELIX);
            if (bActive)
            {
                ActiveVersion = eActiveVersion.Melbelix;
                return bActive;
            }
            
            ActiveVersion = null;
            return bActive;
        }
        /// <summary>
        /// Same probe with the English desktop code and the shared desktop keys.
        /// </summary>
        private static bool _isActiveMelbelixEn()
        {
            AnlLicServiceSupp cSrvApp = new AnlLicServiceSupp(COD_PROD_MELBELIX_EN, false);
            bool bActive = cSrvApp.IsEnabled(FILE_REG_FIRST_INSTALL_MELBELIX, FILE_REG_PROGRAM_MELBELIX);
            if (bActive)
            {
                ActiveVersion = eActiveVersion.MelbelixEn;
                return bActive;
            }

            ActiveVersion = null;
            return bActive;
        }
        /// <summary>
        /// Cloud probe with the cloud code and cloud keys; it resets ActiveVersion to null on
        /// failure like the other probes.
        /// </summary>
        private static bool _isActiveCloud()
        {
            AnlLicServiceSupp cSrvApp = new AnlLicServiceSupp(COD_PROD_CLOUD, false);
            bool bActive = cSrvApp.IsEnabled(FILE_REG_FIRST_INSTALL_CLOUD, FILE_REG_PROGRAM_CLOUD);
            if (bActive)
            {
                ActiveVersion = eActiveVersion.MelbelixCloud;
                return bActive;
            }

            ActiveVersion = null;
            return bActive;
        }
        /// <summary>
        /// English cloud probe, using the cloud keys shared with MelbelixCloud.
        /// </summary>
        private static bool _isActiveCloudEn()
        {
            AnlLicServiceSupp cSrvApp = new AnlLicServiceSupp(COD_PROD_CLOUD_EN, false);
            bool bActive = cSrvApp.IsEnabled(FILE_REG_FIRST_INSTALL_CLOUD, FILE_REG_PROGRAM_CLOUD);
            if (bActive)
            {
                ActiveVersion = eActiveVersion.MelbelixCloudEn;
                return bActive;
            }

            ActiveVersion = null;
            return bActive;
        }
        /// <summary>
        /// Subscription probe against the subscription keys.
        /// </summary>
        private static bool _isActiveSub()
        {
            AnlLicServiceSupp cSrvApp = new AnlLicServiceSupp(COD_PROD_SUB, false);
            bool bActive = cSrvApp.IsEnabled(FILE_REG_FIRST_INSTALL_SUB, FILE_REG_PROGRAM_SUB);
            if (bActive)
            {
                ActiveVersion = eActiveVersion.MelbelixSub;
                return bActive;
            }

            ActiveVersion = null;
            return bActive;
        }
        /// <summary>
        /// English subscription probe, the last one in the chain.
        /// </summary>
        private static bool _isActiveSubEn()
        {
            AnlLicServiceSupp cSrvApp = new AnlLicServiceSupp(COD_PROD_SUB_EN, false);
            bool bActive = cSrvApp.IsEnabled(FILE_REG_FIRST_INSTALL_SUB, FILE_REG_PROGRAM_SUB);
            if (bActive)
            {
                ActiveVersion = eActiveVersion.MelbelixSubEn;
                return bActive;
            }

            ActiveVersion = null;
            return bActive;
        }
        /// <summary>
        /// The || operator stops at the first enabled edition, so if both Melbelix and
        /// MelbelixCloud are enabled, ActiveVersion becomes Melbelix; this probe order is not the
        /// enum order.
        /// </summary>
        private static bool _checkActiveVersion()
        {
            return
                   _isActiveMelbelix()
                || _isActiveMelbelixEn()
                || _isActiveCloud()
                || _isActiveCloudEn()
                || _isActiveSub()
                || _isActiveSubEn()
                ;
        }

        /// <summary>
        /// Shared body for every dialog path; by default it probes first and passes true for
        /// bAllowDemo.
        /// </summary>
        private static bool _onCheckActivation(string csCodeProd, string csProgramName, string csRegFirstInstall, string csRegProgram,
                                                      bool bIgnoreInitialCheck = false, bool bAllowDemo = true)
        {
            try
            {
                // An edition that is already enabled makes the dialog unnecessary, and
                // ActiveVersion has already been set by the probe.
                if (!bIgnoreInitialCheck && _checkActiveVersion())
                    return true;

                // bAllowDemo is passed for both of the two matching constructor parameters, and
                // the last argument is fixed to true.
                var cActivationForm = new ActivationFrm(
                    csCodeProd,
                    csProgramName,
                    csRegFirstInstall,
                    csRegProgram,
                    bAllowDemo,
                    bAllowDemo,
                    true)
                { TopMost = true };
                
                // Writes the code, title and keys for m_eCurrentProve onto the form with
                // SilentServiceResult set to true, so the form's settings follow the current
                // edition and not only the constructor arguments.
                _setActivationParameters(cActivationForm, m_eCurrentProve, true);
                // The static handler carries out the retry sequence on this same form instance
                // while the dialog is open.
                cActivationForm.OnSoftwareActivationCompleted += cActivationForm_OnSoftwareActivationCompleted;
                DialogResult cResult = cActivationForm.ShowDialog();

                // Probes again so that ActiveVersion reflects an activation made in the dialog;
                // the result returned by this call is ignored, and the method's result comes from
                // BValid.
                _checkActiveVersion();

                return cActivationForm.BValid;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Maps an edition to its code, title and registry keys and applies them to an open form;
        /// an undefined enum value throws, which the handler avoids by wrapping before it calls
        /// this method.
        /// </summary>
        private static void   _setActivationParameters(ActivationFrm cActivationForm, eActiveVersion eVersion, 
                                                        bool bSilentServiceResult)
        {
            string csCodeProd = string.Empty;
            string csProgramName = string.Empty;
            string csRegFirstInstall = string.Empty;
            string csRegProgram = string.Empty;
            switch (eVersion)
            {
                case eActiveVersion.Melbelix:
                    csCodeProd = COD_PROD_MELBELIX;
                    csProgramName = PROGRAM_NAME;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_MELBELIX;
                    csRegProgram = FILE_REG_PROGRAM_MELBELIX;
                    break;
                case eActiveVersion.MelbelixEn:
                    csCodeProd = COD_PROD_MELBELIX_EN;
                    csProgramName = PROGRAM_NAME;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_MELBELIX;
                    csRegProgram = FILE_REG_PROGRAM_MELBELIX;
                    break;
                case eActiveVersion.MelbelixCloud:
                    csCodeProd = COD_PROD_CLOUD;
                    csProgramName = PROGRAM_NAME_CLOUD;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;
                case eActiveVersion.MelbelixCloudEn:
                    csCodeProd = COD_PROD_CLOUD_EN;
                    csProgramName = PROGRAM_NAME_CLOUD;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;
                case eActiveVersion.MelbelixSub:
                    csCodeProd = COD_PROD_SUB;
                    csProgramName = PROGRAM_NAME_SUB;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;
                case eActiveVersion.MelbelixSubEn:
                    csCodeProd = COD_PROD_SUB_EN;
                    csProgramName = PROGRAM_NAME_SUB;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;
                default:
                    throw new Exception("Failed detect type of activation!");
            }

            cActivationForm.RegFirstInstall = csRegFirstInstall;
            cActivationForm.RegProgram      = csRegProgram;
            cActivationForm.CodProd         = csCodeProd;
            cActivationForm.ProgramName     = csProgramName;
            cActivationForm.SetLabelProgramName(csProgramName);
            cActivationForm.SilentServiceResult = bSilentServiceResult;
        }

        /// <summary>
        /// Runs after each activation request from the form; on success it changes no state here.
        /// </summary>
        private static void cActivationForm_OnSoftwareActivationCompleted(object sender, ActivationKeyCode.Event.SoftwareActivationEventArgs e)
        {
            // The form passed as sender is the one whose settings are replaced before it retries.
            ActivationFrm cActivationForm = sender as ActivationFrm;

            if (!e.Success)
            {
                // Moves to the next edition in enum order. For example, starting at Melbelix (2),
                // a failure moves to MelbelixEn (3), then MelbelixSub (4), then MelbelixSubEn (5).
                m_eCurrentProve += 1;

                // Number of editions, six with the current enum.
                int iAiteration = Enum.GetValues(typeof(eActiveVersion)).Length;
                // With six editions, the last index is 5, so MelbelixSubEn is the last one and its
                // result is not silent.
                bool bIsLast = (int)m_eCurrentProve == iAiteration - 1;
                // After the last edition fails, the index wraps to MelbelixCloud (0). The form is
                // set up there with a visible result, and no further request is issued
                // automatically.
                if ((int)m_eCurrentProve > iAiteration - 1)
                {
                    m_eCurrentProve = eActiveVersion.MelbelixCloud;
                    _setActivationParameters(cActivationForm, m_eCurrentProve, false);
                    return;
                }
                else
                {
                    _setActivationParameters(cActivationForm, m_eCurrentProve, !bIsLast);
                }
                // Sends the request again with the new edition's settings, and its completion
                // calls this handler again, so the chain continues until one request succeeds or
                // the sequence wraps.
                cActivationForm.OnRequestActivation("1000");
            }
        }

        /// <summary>
        /// Checks the Melbelix+ node license using its own fixed code and keys, without touching
        /// ActiveVersion or m_eCurrentProve. It returns true when the license is already enabled,
        /// otherwise the result of AnpActivationFrm, and false on any exception.
        /// </summary>
        public static bool VerifyMelbelixPlusNodeLicense()
        {
            bool bValid = true;
            try
            {
                bValid = false;
                string codeProduct = "4870";
                string programName = "Melbelix+";
                string csRegFirstInstall = "SOFTWARE\\Microsoft\\Windows\\MelbelixPlusInch\\DataInst";
                string csRegProgram = "Software\\Melbelix Group\\MelbelixPlus\\CurrentVersion";

                AnlLicServiceSupp cSrvApp = new AnlLicServiceSupp(codeProduct, false);
                bValid = cSrvApp.IsEnabled(csRegFirstInstall, csRegProgram);

                if (bValid)
                    return bValid;

                var cActivationForm = new AnpActivationFrm(
                    codeProduct, 
                    programName,
                    csRegFirstInstall,
                    csRegProgram)
                { TopMost = true };
                DialogResult cResult = cActivationForm.ShowDialog();

                return cActivationForm.BValid;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }

}
