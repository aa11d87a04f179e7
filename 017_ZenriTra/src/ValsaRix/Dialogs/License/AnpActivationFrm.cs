/*
 * Runs a license activation dialog that first tries online activation and falls back to a manual
 * exchange of request and activation codes. The login button checks the email and password fields,
 * gets the customer's serial through the REST API client, then sends a request code derived from
 * that serial to the remote license service and checks the checksum of its reply. A verified reply
 * is written under HKEY_CURRENT_USER with the serial, and the license helper's IsEnabled check
 * decides whether BValid becomes true. When there is no connection or online activation fails, the
 * manual group is shown, and its button reuses the serial an earlier online attempt saved.
 */
using System;
using System.Windows.Forms;
using ZenriTra;
using ZenriTra.Properties;
using ActivationKeyCode;
using RentaRo.Api.Models;
using RentaRo.Api;
using SupportLibrary;
using System.Security.Cryptography;
using Microsoft.Win32;
using LicUtility;

namespace ValsaRix.Dialogs.License
{
    public partial class AnpActivationFrm : Form
    {
        #region -------------------------STRUCT E ENUMERAZIONI

        /// <summary>
        /// Registry value name, under the serial key, for the Base64-encoded password written after
        /// a successful online activation.
        /// </summary>
        public const string KEY_QTOKEN = "QToken";

        /// <summary>
        /// Zero-based index of the dash-separated field holding the payload checksum, counted after
        /// the leading CRC field has been removed from the service reply.
        /// </summary>
        private const int CUR_FIELD = 7;

        /// <summary>
        /// Subkey of HKEY_CURRENT_USER used by both activation paths; it holds QSerial, QMail and
        /// the token value.
        /// </summary>
        private const string REG_SERIAL_PATH = "SOFTWARE\\Melbelix Group\\Serial\\CurrentVersion";
        #endregion
        #region------------------------ attr--

        /// <summary>
        /// RegFirstInstall and RegProgram are passed to IsEnabled, and RegProgram is also the
        /// subkey that receives QSerial and QOut.
        /// </summary>
        public string RegFirstInstall { get; set; }
        public string RegProgram { get; set; }
        public string ProgramName { get; set; }
        public string CodProd { get; set; }

        /// <summary>
        /// Becomes true only after IsEnabled passes, on either path, and is reset to false when an
        /// attempt starts.
        /// </summary>
        public bool BValid { get; set; }

        public string Cmd { get; set; }

        #endregion

        #region-------------------------COSTRUTTORI

        /// <summary>
        /// Leaves the product code and registry paths null, so activation attempts from a form
        /// built this way have no registry paths to use.
        /// </summary>
        public AnpActivationFrm()
        {
            InitializeComponent();
        }

        public AnpActivationFrm(string csCodProd, string csProgramName,
            string csRegFirstInstall, string csRegKeyProgram)
        {
            CodProd = csCodProd;
            ProgramName = csProgramName;
            RegProgram = csRegKeyProgram;
            RegFirstInstall = csRegFirstInstall;

            InitializeComponent();
            // Only the login group shows at start. Focus is set here and again on Load because a
            // Focus call made before the window is shown may not take effect, while ActiveControl
            // is applied once the form appears.
            m_groupLogin.Visible = true;
            m_grpAttManual.Visible = false;
            m_lblProgramName.Text = csProgramName;
            m_txtPassword.UseSystemPasswordChar = true;
            m_txtLogin.Focus();
            ActiveControl = m_txtLogin;
        }
        #endregion

        #region---------------------METODI PRIVATI
        private void AnpActivationFrm_Load(object sender, EventArgs e)
        {
            m_txtLogin.Focus();
            ActiveControl = m_txtLogin;
        }
        private void m_btnLogin_Click(object sender, EventArgs e)
        {
            OnAttInternet();
        }
        /// <summary>
        /// Clears the previous error labels, validates the fields, then runs the online path; any
        /// exception from these steps is shown in a message box instead of being passed on.
        /// </summary>
        private void OnAttInternet()
        {
            try
            {
                m_lblErrorMail.Text = "";
                m_lblErrorMail.Visible = false;
                m_lblErrorPassword.Text = "";
                m_lblErrorPassword.Visible = false;
                if (!ValidateForm())
                {
                    return;
                }

                // Without a connection the manual group is shown with no request code, since no
                // serial has been fetched yet.
                if (!License2019Mngr.CheckInternetConnection())
                {
                    MessageBox.Show(AnpCustomResource.LBL_NO_INTERNET_CONNECTION, "Melbelix Group");
                    StartAttivazionManuale();
                    return;
                }
                BValid = false;

                string csSeriale;
                // GetCustomer assigns the serial only just before it returns true, so a failed
                // lookup always leaves it empty and takes this branch.
                if (!GetCustomer(m_txtLogin.Text, m_txtPassword.Text, out csSeriale) && string.IsNullOrEmpty(csSeriale))
                {
                    MessageBox.Show("Invalid Login", "Melbelix Group", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return;
                }
                Cmd = "1000";
                // On failure the request code is computed locally from the serial and shown with
                // pipes turned into dashes, so the user can finish activation by hand.
                if (!OnRequestActivation(csSeriale, Cmd))
                {
                    MessageBox.Show("Error on activation " + ProductName, "ZenriTra");
                    string csCode = "";
                    AnlLicServiceSupp licSup = new AnlLicServiceSupp(CodProd, false);
                    csCode = licSup.LicCalcCode(csSeriale);
                    csCode = csCode.Replace("|", "-");
                    m_txtCodiceRichiesta.Text = csCode;
                    m_grpAttManual.Visible = true;
                    StartAttivazionManuale();
                    return;
                }
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        private void StartAttivazionManuale()
        {
            m_grpAttManual.Visible = true;
        }

        /// <summary>
        /// Sets every error label that applies before returning, then focuses the login box if it
        /// failed, otherwise the password box. A login equal to the fixed example address is
        /// rejected the same way as an empty one.
        /// </summary>
        private bool ValidateForm()
        {
            bool bValidUser = true;
            bool bValidPassword = true;

            if (string.IsNullOrEmpty(m_txtLogin.Text) || m_txtLogin.Text == "name@example.com")
            {
                m_lblErrorMail.Text = AnpCustomResource.LBL_EMAIL_REQUIRED;
                m_lblErrorMail.Visible = true;

                bValidUser = false;
            }
            if (string.IsNullOrEmpty(m_txtPassword.Text))
            {
                m_lblErrorPassword.Text = AnpCustomResource.LBL_PASSWORD_REQUIRED;
                m_lblErrorPassword.Visible = true;
                bValidPassword = false;
            }

            if ((bValidUser == false) || (bValidPassword == false))
            {
                if (!bValidUser)
                {
                    m_txtLogin.Select();
                    return false;
                }

                if (!bValidPassword)
                {
                    m_txtPassword.Select();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Turns any exception into false and sets BValid when the request succeeds.
        /// </summary>
        public bool OnRequestActivation(string csSeriale, string csCommand)
        {
            try
            {
                if (!RequestWithSerial(csSeriale, csCommand))
                {
                    return false;
                }

                BValid = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves the serial and email under the serial key before contacting the service, so the
        /// manual path can find the serial even if this call fails. Only a verified reply leads to
        /// QSerial and QOut being written under RegProgram and IsEnabled being run; the token is
        /// stored only after that check passes. Both keys are closed in finally whatever the
        /// outcome.
        /// </summary>
        private bool RequestWithSerial( string csSeriale, string csCommand)
        {
            RegistryKey conf = null;
            RegistryKey softwareAG = null;
            try
            {
                AnlLicServiceSupp licSup = new AnlLicServiceSupp(CodProd, false);
                // Creating a missing key or opening an existing one with write access gives a
                // writable key either way.
                if (!License2019Mngr.ExistKeysRegistro(REG_SERIAL_PATH))
                {
                    conf = Registry.CurrentUser.CreateSubKey(REG_SERIAL_PATH);
                }
                else
                {
                    conf = Registry.CurrentUser.OpenSubKey(REG_SERIAL_PATH, true);
                }
                conf.SetValue("QSerial", csSeriale);
                conf.SetValue("QMail", m_txtLogin.Text);
                string csOut = string.Empty;
                // The request code computed from the serial is the parameter sent to the service,
                // and csOut receives the full reply text only when its checksum matches.
                if (OnRequestCodeCalc(licSup.LicCalcCode(csSeriale), csSeriale, csCommand, ref csOut))
                {
                    if (!License2019Mngr.ExistKeysRegistro(RegProgram))
                        softwareAG = Registry.CurrentUser.CreateSubKey(RegProgram);
                    else
                        softwareAG = Registry.CurrentUser.OpenSubKey(RegProgram, true);

                    softwareAG.SetValue("QSerial", csSeriale);
                    softwareAG.SetValue("QOut", csOut);

                    // When this check fails, the QSerial and QOut values just written stay in the
                    // registry.
                    if (!licSup.IsEnabled(RegFirstInstall, RegProgram))
                    {
                        return false;
                    }
                    BValid = true;
                    string csToken = AnpUtil.Base64Encode(m_txtPassword.Text);
                    conf.SetValue(KEY_QTOKEN, csToken);
                }
                else
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (conf != null)
                {
                    conf.Close();
                }
                if (softwareAG != null)
                {
                    softwareAG.Close();
                }
            }
        }

        /// <summary>
        /// Asks the remote service to run the command on the request code, then checks the reply.
        /// Example reply "AB12-a-b-c-d-e-f-g-C3D4": field 0 "AB12" is taken and "AB12-" removed,
        /// leaving "a-b-c-d-e-f-g-C3D4"; field 7 "C3D4" is taken and "-C3D4" removed, leaving
        /// "a-b-c-d-e-f-g". The reply is accepted only if the CRC of that text, written as four
        /// uppercase hex digits, equals "C3D4".
        /// </summary>
        private static bool OnRequestCodeCalc(string csParam, string csSerial,
                                                string csCommand, ref string csMsgOut)
        {
            // Trailing whitespace in the serial is ignored, and a blank serial fails without
            // calling the service.
            csSerial = csSerial.TrimEnd();
            if (string.IsNullOrEmpty(csSerial))
                return false;

            bool bRetVal = false;

            string command = String.Empty;
            string csValueOut = String.Empty;
            string csValueTemp = String.Empty;
            string csCrcTemp = String.Empty;
            string csCode = String.Empty;
            string csCrcCode = String.Empty;
            command = csCommand;
            ushort nCrc = 0;
            long lRet = 0L;
            LicRemoteService ws = new LicRemoteService();
            // A non-success status leads to a false return below, with csMsgOut left unchanged.
            if (ws.ExecuteCommand(command, csParam, out csValueOut) != LicUtility.LicService.eStatus.SUCCESS)
            {
                lRet = 0L;
                csValueOut = "ERROR-" + csValueOut;
            }
            else
            {
                lRet = 1;
            }


            string t_csTemp = csValueOut;
            if (lRet == 1)
            {
                csValueOut = t_csTemp;
                AfxExtractSubString(ref csCrcCode, csValueOut, 0, '-');
                csValueOut = csValueOut.Replace(csCrcCode + "-", "");
                // If fewer than eight fields remain, the extraction leaves csCode empty and the
                // empty check below rejects the reply.
                AfxExtractSubString(ref csCode, csValueOut, CUR_FIELD, '-');
                csValueOut = csValueOut.Replace("-" + csCode, "");
                lRet = AnlLicServiceWrapper.AnlCalcCrc(csValueOut, ref nCrc);
                if (lRet == 1 && string.Format("{0:X4}", nCrc) == csCode && !string.IsNullOrEmpty(csCode))
                {
                    csMsgOut = t_csTemp;
                    bRetVal = true;
                }
            }
            else
            {
                return false;
            }

            if (!bRetVal)
            {
                // On a checksum mismatch the caller gets a fixed message in csMsgOut.
                csMsgOut = "Codice non valido";
                return false;
            }

            lRet = AnlLicServiceWrapper.AnlCalcCrc(csValueTemp, ref nCrc);
            if (lRet == 1)
            {
                if (string.Format("0:X4", nCrc) == csCrcCode && !string.IsNullOrEmpty(csCrcCode))
                {
                    bRetVal = true;
                }
            }
            else
            {
                return false;
            }


            return bRetVal;
        }

        /// <summary>
        /// Returns the zero-based nPos-th piece of csValue split on cChar. With "A-B-C" and nPos 1
        /// it yields "B"; with nPos 3 it returns false and leaves csTemp unchanged. Empty pieces
        /// count, so "A--B" has three fields.
        /// </summary>
        private static bool AfxExtractSubString(ref string csTemp, string csValue, int nPos, char cChar)
        {
            string[] t_sTemp = csValue.Split(cChar);
            if (t_sTemp.Length <= nPos)
            {
                return false;
            }
            csTemp = t_sTemp[nPos];
            return true;


        }

        /// <summary>
        /// Logs in through the API client, then requests customer details on the same client and
        /// returns their serial; any failed step or exception returns false with the serial empty.
        /// </summary>
        private bool GetCustomer(string csLogin, string csPassword, out string csSeriale)
        {
            csSeriale = string.Empty;
            try
            {
                ApiClientSettings settings = new ApiClientSettings() {RestUrl = "https://cloud.licensing.example"};
                ApiClient client = new ApiClient(settings);

                MPVisitorRestModel mp;
                if (!LoginCustomer(client, csLogin, csPassword, out mp))
                {
                    return false;
                }
                PersonRestModel cd;
                if (!GetCustomerDetail(client, out cd))
                {
                    return false;
                }

                csSeriale = cd.Serial;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        private void m_btnAttManual_Click(object sender, EventArgs e)
        {
            CreaCodiceAttivazioneManuale();
        }

        /// <summary>
        /// If an activation code was typed, checks it against the saved serial and, when it is
        /// valid, stores it as QOut and closes the form if IsEnabled passes. With the box empty, it
        /// only computes and shows the request code.
        /// </summary>
        private void CreaCodiceAttivazioneManuale()
        {
            RegistryKey conf = null;
            RegistryKey softwareAG = null;
            try
            {
                BValid = false;

                string csOut = String.Empty;
                // CreateSubKey opens the key if it already exists; if no online attempt saved a
                // serial, the method returns without a message.
                conf = Registry.CurrentUser.CreateSubKey(REG_SERIAL_PATH);
                string csSeriale = Convert.ToString(conf.GetValue("QSerial"));
                if (string.IsNullOrEmpty(csSeriale))
                {
                    return;
                }
                conf.SetValue("QSerial", csSeriale);
                string csActCode = m_txtCodiceAttivazione.Text;
                AnlLicServiceSupp licSup = new AnlLicServiceSupp(CodProd, false);
                if (!string.IsNullOrEmpty(csActCode))
                {
                    if (licSup.OnProcessCodeCalcAttMan(csSeriale, csActCode, ref csOut))
                    {
                        softwareAG = Registry.CurrentUser.CreateSubKey(RegProgram);
                        softwareAG.SetValue("QSerial", csSeriale);
                        softwareAG.SetValue("QOut", csActCode);
                        if (!licSup.IsEnabled(RegFirstInstall, RegProgram))
                        {
                            return;
                        }
                        BValid = true;
                        Close();
                    }
                    else
                    {
                        // csOut carries the helper's error text for the rejected code.
                        MessageBox.Show(csOut);
                        return;
                    }
                }
                // Also reached after a successful Close, so the request field is refreshed on the
                // closing form; after an empty code, it relabels the button and shows the request
                // code.
                m_btnAttManual.Text = "Attiva";
                string csRet = licSup.LicCalcCode(csSeriale);
                csRet = csRet.Replace("|", "-");
                m_txtCodiceRichiesta.Text = csRet;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                if (conf != null)
                {
                    conf.Close();
                }
                if (softwareAG != null)
                {
                    softwareAG.Close();
                }
            }
        }
    }
}
