/*
 * Tracks which edition of the program is licensed on this machine and drives the activation
 * dialog. Each edition pairs a product code with a first-install registry key and a program
 * registry key. Each check builds an AnlLicServiceSupp for one code and asks whether that edition
 * is enabled or in demo. A successful check stores the edition in ActiveVersion, which IsFull,
 * IsAnalist, IsCloud and IsSub read, so a Check method or ShowActivationForm has to run first.
 * While the dialog is open, m_eCurrentProve holds the edition being tried, and each failed
 * activation moves it to the next enum value and reconfigures the same form.
 */
using System;
using System.Windows.Forms;
using ActivationKeyCode;
using ActivationKeyCode.Event;
using System.Collections.Concurrent;
using System.Resources;
using Microsoft.Win32;

namespace SupportLibrary
{
    public static class License2018Mngr
    {
        public const string PROGRAM_NAME = "Analist";
        private const string PROGRAM_NAME_CLOUD = "Analist Cloud";
        private const string PROGRAM_NAME_SUB = "Analist Subscription";

        /// <summary>
        /// Product codes, one per edition and language, passed to AnlLicServiceSupp and
        /// ActivationFrm; the Italian and English codes of an edition share the same registry keys.
        /// </summary>
        private const string COD_PROD_CLOUD = "2341";
        private const string COD_PROD_CLOUD_EN = "2386";
        private const string COD_PROD_ANALIST = "2339";
        private const string COD_PROD_ANALIST_EN = "2384";
        private const string COD_PROD_SUB = "2343";
        private const string COD_PROD_SUB_EN = "2388";

        /// <summary>
        /// Registry keys go in pairs per edition family: the first-install key and the program key
        /// are always passed together to the license service and to the form.
        /// </summary>
        private const string FILE_REG_FIRST_INSTALL_CLOUD = "SOFTWARE\\Microsoft\\Windows\\AnalistOEMCldInch18\\DataInst";
        private const string FILE_REG_PROGRAM_CLOUD = @"Software\Analist Group\Norrimex018Cld\CurrentVersion";

        private const string FILE_REG_FIRST_INSTALL_ANALIST = @"SOFTWARE\Microsoft\Windows\AnalistOEMInch18\DataInst";
        private const string FILE_REG_PROGRAM_ANALIST = @"Software\Analist Group\Norrimex018\CurrentVersion";

        private const string FILE_REG_FIRST_INSTALL_SUB = @"SOFTWARE\Microsoft\Windows\AnalistOEMCldsubInch18\DataInst";
        private const string FILE_REG_PROGRAM_SUB = @"Software\Analist Group\Norrimex018subCld\CurrentVersion";

        /// <summary>
        /// The values must stay consecutive integers from zero in this order, because the
        /// activation-completed handler steps through editions with ++ and wraps by comparing
        /// against the number of values.
        /// </summary>
        public enum eActiveVersion { AnalistCloud = 0, AnalistCloudEn, Analist, AnalistEn, AnalistSub, AnalistSubEn }

        /// <summary>
        /// In questa variabile è presente la versione di Analist risultata attiva dall'ultimo controllo della licenza.
        /// </summary>
        public static eActiveVersion? ActiveVersion { get; private set; } = null;

        /// <summary>
        /// Identifica se l'utente ha attivato la versione FULL o DEMO
        /// </summary>
        /// <returns>False la versione attivata è una versione di prova, True la versione è completa</returns>
        public static bool IsFull()
        {
            // Calling this before any successful check or ShowActivationForm throws, whereas
            // IsAnalist, IsCloud and IsSub simply return false on null.
            if (ActiveVersion == null)
                throw new Exception("Failed check IsFull on null version!");

            bool bIsDemo = false;
            // The license service is queried again on every call rather than caching a result; the
            // Italian and English variants differ only in product code.
            switch(ActiveVersion)
            {
                case eActiveVersion.Analist:
                    bIsDemo = _isDemo(COD_PROD_ANALIST, FILE_REG_FIRST_INSTALL_ANALIST, FILE_REG_PROGRAM_ANALIST);
                    break;
                case eActiveVersion.AnalistEn:
                    bIsDemo = _isDemo(COD_PROD_ANALIST_EN, FILE_REG_FIRST_INSTALL_ANALIST, FILE_REG_PROGRAM_ANALIST);
                    break;
                case eActiveVersion.AnalistCloud:
                    bIsDemo = _isDemo(COD_PROD_CLOUD, FILE_REG_FIRST_INSTALL_CLOUD, FILE_REG_PROGRAM_CLOUD);
                    break;
                case eActiveVersion.AnalistCloudEn:
                    bIsDemo = _isDemo(COD_PROD_CLOUD_EN, FILE_REG_FIRST_INSTALL_CLOUD, FILE_REG_PROGRAM_CLOUD);
                    break;
                case eActiveVersion.AnalistSub:
                    bIsDemo = _isDemo(COD_PROD_SUB, FILE_REG_FIRST_INSTALL_SUB, FILE_REG_PROGRAM_SUB);
                    break;
                case eActiveVersion.AnalistSubEn:
                    bIsDemo = _isDemo(COD_PROD_SUB_EN, FILE_REG_FIRST_INSTALL_SUB, FILE_REG_PROGRAM_SUB);
                    break;
                // Reached only for a value cast to eActiveVersion outside its declared members.
                default:
                    throw new Exception("Failed detect type of activation!");
            }
            
            // Demo means not full, so the service result is negated.
            return !bIsDemo;
        }

        /// <summary>
        /// Determina se la versione attivata è Analist (italiano o inglese)
        /// </summary>
        /// <returns>True se la versione attivata è Analist</returns>
        public static bool IsAnalist()
        {
            // A null edition means no check has succeeded yet, and it counts as not Analist.
            if (ActiveVersion == null)
                return false;
            if (ActiveVersion == eActiveVersion.Analist || ActiveVersion == eActiveVersion.AnalistEn)
                return true;
            return false;
        }

        /// <summary>
        /// Determina se la versione attivata è AnalistCloud (italiano o inglese)
        /// </summary>
        /// <returns>True se la versione attivata è AnalistCloud</returns>
        public static bool IsCloud()
        {
            if (ActiveVersion == null)
                return false;
            if (ActiveVersion == eActiveVersion.AnalistCloud || ActiveVersion == eActiveVersion.AnalistCloudEn)
                return true;
            return false;
        }

        /// <summary>
        /// Determina se la versione attivata è Analist Subscription
        /// </summary>
        /// <returns>True se è stata attivata la versione Sub</returns>
        public static bool IsSub()
        {
            if (ActiveVersion == null)
                return false;
            if (ActiveVersion == eActiveVersion.AnalistSub || ActiveVersion == eActiveVersion.AnalistSubEn)
                return true;
            return false;
        }

        /// <summary>
        /// Controlla se la licenza di Analist risulta attiva, senza mostrare la form di attivazione
        /// </summary>
        /// <returns>True se la licenza risulta valida</returns>
        public static bool CheckActivation()
        {
            // Only the Italian Analist code is checked here, with no dialog. On success
            // ActiveVersion becomes Analist; on failure it keeps whatever value it had.
            // ShowActivationForm overwrites m_eCurrentProve from ActiveVersion before the dialog
            // uses it.
            m_eCurrentProve = eActiveVersion.AnalistCloud;


            return _isActiveAnalist();
        }

        public static bool CheckActivationCloud()
        {
            // Only the Italian Cloud code is checked, and m_eCurrentProve is set to the edition
            // being checked.
            m_eCurrentProve = eActiveVersion.AnalistCloud;

            return _isActiveCloud();
        }

        public static bool CheckActivationSub()
        {
            // Only the Italian Subscription code is checked, against the Subscription registry
            // keys.
            m_eCurrentProve = eActiveVersion.AnalistSub;

            return _isActiveSub();
        }

        /// <summary>
        /// Programma Analist, richiede all'utente di inseire la chiave licenza visualizzando la form di ativazione,
        /// non conduce nessun controllo preventivo
        /// </summary>
        /// <returns>True se l'attivazione risulta valida</returns>
        public static bool ShowActivationForm()
        {
            string csCodeProd = string.Empty;
            string csProgramName = string.Empty;
            string csFisrtInstall = string.Empty;
            string csProgramDir = string.Empty;
            // With no edition known yet, the dialog starts from AnalistCloud. This also sets
            // ActiveVersion itself, so IsFull no longer throws afterwards even if activation
            // fails.
            if (ActiveVersion == null)
                ActiveVersion = eActiveVersion.AnalistCloud;

            m_eCurrentProve = ActiveVersion.Value;

            // Picks the values handed to the form's constructor; _setActivationParameters then
            // writes the same values again for the same edition. The Sub editions get the Cloud
            // registry keys here, just as they do in _setActivationParameters.
            switch (m_eCurrentProve)
            {
                case eActiveVersion.Analist:
                    csCodeProd = COD_PROD_ANALIST;
                    csProgramName = PROGRAM_NAME;
                    csFisrtInstall = FILE_REG_FIRST_INSTALL_ANALIST;
                    csProgramDir = FILE_REG_PROGRAM_ANALIST;
                    break;
                case eActiveVersion.AnalistEn:
                    csCodeProd = COD_PROD_ANALIST_EN;
                    csProgramName = PROGRAM_NAME;
                    csFisrtInstall = FILE_REG_FIRST_INSTALL_ANALIST;
                    csProgramDir = FILE_REG_PROGRAM_ANALIST;
                    break;
                case eActiveVersion.AnalistCloud:
                    csCodeProd = COD_PROD_CLOUD;
                    csProgramName = PROGRAM_NAME_CLOUD;
                    csFisrtInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csProgramDir = FILE_REG_PROGRAM_CLOUD;
                    break;
                case eActiveVersion.AnalistCloudEn:
                    csCodeProd = COD_PROD_CLOUD_EN;
                    csProgramName = PROGRAM_NAME_CLOUD;
                    csFisrtInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csProgramDir = FILE_REG_PROGRAM_CLOUD;
                    break;
                case eActiveVersion.AnalistSub:
                    csCodeProd = COD_PROD_SUB;
                    csProgramName = PROGRAM_NAME_SUB;
                    csFisrtInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csProgramDir = FILE_REG_PROGRAM_CLOUD;
                    break;
                case eActiveVersion.AnalistSubEn:
                    csCodeProd = COD_PROD_SUB_EN;
                    csProgramName = PROGRAM_NAME_SUB;
                    csFisrtInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csProgramDir = FILE_REG_PROGRAM_CLOUD;
                    break;
                default:
                    throw new NotImplementedException();
            }
            // Passing true for bIgnoreInitialCheck forces the dialog even when some edition is
            // already enabled. Passing false for bAllowDemo fills both demo-related constructor
            // parameters of the form.
            return _onCheckActivation(csCodeProd, csProgramName, csFisrtInstall, csProgramDir, true, false);
        }

        private static bool _isDemo(string csCodProg, string csRegFistInstall, string csRegProgram)
        {
            // A fresh service object is built per call from the product code and false, so no
            // state is kept between calls.
            AnlLicServiceSupp clAnlLicService = new AnlLicServiceSupp(csCodProg, false);

            // IsDemo takes the program key first and the first-install key second, which is the
            // reverse of the order the IsEnabled calls below use.
            return clAnlLicService.IsDemo(csRegProgram, csRegFistInstall);
        }

        private static bool _isActiveAnalist()
        {
            // Each _isActive helper checks one product code and writes ActiveVersion only on
            // success, so a failed check never clears an edition found earlier.
            AnlLicServiceSupp cSoftwareActivation = new AnlLicServiceSupp(COD_PROD_ANALIST, false);

            bool bRes = cSoftwareActivation.IsEnabled(FILE_REG_FIRST_INSTALL_ANALIST, FILE_REG_PROGRAM_ANALIST);
            if (bRes)
                ActiveVersion = eActiveVersion.Analist;
            return bRes;
        }

        private static bool _isActiveAnalistEn()
        {
            AnlLicServiceSupp cSoftwareActivation = new AnlLicServiceSupp(COD_PROD_ANALIST_EN, false);

            bool bRes = cSoftwareActivation.IsEnabled(FILE_REG_FIRST_INSTALL_ANALIST, FILE_REG_PROGRAM_ANALIST);
            if (bRes)
                ActiveVersion = eActiveVersion.AnalistEn;
            return bRes;
        }

        private static bool _isActiveCloud()
        {
            AnlLicServiceSupp cSoftwareActivation = new AnlLicServiceSupp(COD_PROD_CLOUD, false);

            bool bRes = cSoftwareActivation.IsEnabled(FILE_REG_FIRST_INSTALL_CLOUD, FILE_REG_PROGRAM_CLOUD);
            if (bRes)
                ActiveVersion = eActiveVersion.AnalistCloud;
            return bRes;
        }

        private static bool _isActiveCloudEn()
        {
            AnlLicServiceSupp cSoftwareActivation = new AnlLicServiceSupp(COD_PROD_CLOUD_EN, false);

            bool bRes = cSoftwareActivation.IsEnabled(FILE_REG_FIRST_INSTALL_CLOUD, FILE_REG_PROGRAM_CLOUD);
            if (bRes)
                ActiveVersion = eActiveVersion.AnalistCloudEn;
            return bRes;
        }

        private static bool _isActiveSub()
        {
            AnlLicServiceSupp cSoftwareActivation = new AnlLicServiceSupp(COD_PROD_SUB, false);

            bool bRes = cSoftwareActivation.IsEnabled(FILE_REG_FIRST_INSTALL_SUB, FILE_REG_PROGRAM_SUB);
            if (bRes)
                ActiveVersion = eActiveVersion.AnalistSub;
            return bRes;
        }

        private static bool _isActiveSubEn()
        {
            AnlLicServiceSupp cSoftwareActivation = new AnlLicServiceSupp(COD_PROD_SUB_EN, false);

            bool bRes = cSoftwareActivation.IsEnabled(FILE_REG_FIRST_INSTALL_SUB, FILE_REG_PROGRAM_SUB);
            if (bRes)
                ActiveVersion = eActiveVersion.AnalistSubEn;
            return bRes;
        }

        private static bool _checkActiveVersion()
        {
            // Short-circuit order decides the result. The first enabled edition in the order
            // Analist, AnalistEn, Cloud, CloudEn, Sub, SubEn becomes ActiveVersion, and later ones
            // are not queried. For example, with both Analist and Cloud enabled, ActiveVersion
            // ends up as Analist. If none is enabled, ActiveVersion is left unchanged.
            return _isActiveAnalist() || _isActiveAnalistEn() || _isActiveCloud() || _isActiveCloudEn() || _isActiveSub() || _isActiveSubEn();
        }

        private static bool _onCheckActivation(string csCodeProd, string csProgramName, string csRegFirstInstall, string csRegProgram, bool bIgnoreInitialCheck = false, bool bAllowDemo = true)
        {
            try
            {
                // When the initial check is not skipped, any enabled edition, not only the one
                // named by the arguments, returns true without showing the form.
                if (!bIgnoreInitialCheck && _checkActiveVersion())
                    return true;

                ActivationFrm cActivationForm = new ActivationFrm(csCodeProd, csProgramName, csRegFirstInstall, csRegProgram, bAllowDemo, bAllowDemo, true);
                cActivationForm.TopMost = true;
                // Rewrites the form's product settings from m_eCurrentProve with silent service
                // results on, so the edition shown is the one the completion handler will step
                // forward from.
                _setActivationParameters(cActivationForm, m_eCurrentProve, true);

                // A new form instance is built on each call, so the handler is attached once per
                // dialog; it reads and advances the shared m_eCurrentProve.
                cActivationForm.OnSoftwareActivationCompleted += cActivationForm_OnSoftwareActivationCompleted;
                // ShowDialog blocks until the form closes, and failed attempts inside it may
                // already have moved m_eCurrentProve forward.
                cActivationForm.ShowDialog();

                // Refreshes ActiveVersion after the dialog, since the edition that finally
                // activated may differ from the one first shown. The boolean result is ignored in
                // favour of the form's BValid.
                _checkActiveVersion();

                return cActivationForm.BValid;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Edition the activation form is currently set up for. It is state shared by
        /// ShowActivationForm, the Check methods and the completion handler.
        /// </summary>
        private static eActiveVersion m_eCurrentProve;
        /// <summary>
        /// Maps an edition to its product code, display name and registry keys, and pushes them
        /// into an existing form so the same dialog can retry another edition without being
        /// rebuilt. bSilentServiceResult is copied to the form's SilentServiceResult.
        /// </summary>
        private static void _setActivationParameters(ActivationFrm cActivationForm, eActiveVersion eVersion, bool bSilentServiceResult)
        {
            string csCodProd = string.Empty;
            string csProgramName = string.Empty;
            string csFileRegFirstInstall = string.Empty;
            string csFileRegProgram = string.Empty;

            switch (eVersion)
            {
                case eActiveVersion.Analist:
                    csCodProd = COD_PROD_ANALIST;
                    csProgramName = PROGRAM_NAME;
                    csFileRegFirstInstall = FILE_REG_FIRST_INSTALL_ANALIST;
                    csFileRegProgram = FILE_REG_PROGRAM_ANALIST;
                    break;
                case eActiveVersion.AnalistEn:
                    csCodProd = COD_PROD_ANALIST_EN;
                    csProgramName = PROGRAM_NAME;
                    csFileRegFirstInstall = FILE_REG_FIRST_INSTALL_ANALIST;
                    csFileRegProgram = FILE_REG_PROGRAM_ANALIST;
                    break;
                case eActiveVersion.AnalistCloud:
                    csCodProd = COD_PROD_CLOUD;
                    csProgramName = PROGRAM_NAME_CLOUD;
                    csFileRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csFileRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;
                case eActiveVersion.AnalistCloudEn:
                    csCodProd = COD_PROD_CLOUD_EN;
                    csProgramName = PROGRAM_NAME_CLOUD;
                    csFileRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csFileRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;
                case eActiveVersion.AnalistSub:
                    csCodProd = COD_PROD_SUB;
                    csProgramName = PROGRAM_NAME_SUB;
                    csFileRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csFileRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;
                case eActiveVersion.AnalistSubEn:
                    csCodProd = COD_PROD_SUB_EN;
                    csProgramName = PROGRAM_NAME_SUB;
                    csFileRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csFileRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;
                default:
                    throw new NotImplementedException();
            }
            cActivationForm.RegFirstInstall = csFileRegFirstInstall;
            cActivationForm.RegProgram = csFileRegProgram;
            cActivationForm.CodProd = csCodProd;
            cActivationForm.ProgramName = csProgramName;
            cActivationForm.SetLabelProgramName(csProgramName);
            cActivationForm.SilentServiceResult = bSilentServiceResult;
        }

        private static void cActivationForm_OnSoftwareActivationCompleted(object sender, SoftwareActivationEventArgs e)
        {
            ActivationFrm cSender = sender as ActivationFrm;

            // A successful activation changes nothing here; the _checkActiveVersion call after
            // ShowDialog picks up the newly enabled edition.
            if (!e.Success)
            {
                // Moving to the next edition depends on the enum values being consecutive
                // integers.
                m_eCurrentProve++;
                // With six editions iLastProg is 6, so the last valid value is 5, AnalistSubEn.
                int iLastProg = Enum.GetValues(typeof(eActiveVersion)).Length;
                bool bIsLastProg = ((int)m_eCurrentProve) == (iLastProg - 1);

                // Trace: a failure on AnalistSubEn (5) moves to 6, which is past the end. The
                // edition then wraps to AnalistCloud (0), and the form is reconfigured with silent
                // off but no new request is made, so the cycle stops until the user acts again.
                if (((int)m_eCurrentProve) > (iLastProg - 1))
                {
                    m_eCurrentProve = eActiveVersion.AnalistCloud;
                    _setActivationParameters(cSender, m_eCurrentProve, false);
                }
                else
                {
                    // SilentServiceResult stays true for intermediate editions and is false only
                    // for the last one. For example, a failure on AnalistCloud (0) moves to
                    // AnalistCloudEn (1) with silent on, while a failure on AnalistSub (4) moves
                    // to AnalistSubEn (5) with silent off.
                    _setActivationParameters(cSender, m_eCurrentProve, !bIsLastProg);
                    // Asks the form to run activation again for the newly set edition, passing the
                    // literal argument shown.
                    cSender.OnRequestActivation("1000");
                }
            }
        }
    }
}
