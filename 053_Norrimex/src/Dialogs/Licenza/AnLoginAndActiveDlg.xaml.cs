/*
 * Activates a license from an email and password, with a fallback that trades a request code for
 * an activation code typed in by hand. Login validates the form and calls the license manager,
 * which fills the serial, product, subscription flag, remaining days and an offline flag through
 * out arguments. On failure the dialog obtains a request code, online or offline, and shows it in
 * the hidden second row. The manual button then splits a product code off that request code and
 * submits it with the activation code and serial. Both success paths save the trimmed email and
 * password and close with true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Norrimex.Class.Controller;
using Norrimex.Class.Utility;
using System.Windows.Input;

using AnCommon = Norrimex.AnCommon;
using SupportLibrary;
using System.Collections.Generic;
using System.Windows.Media;

namespace Norrimex.Dialogs.Licenza
{
    /// <summary>
    /// Logica di interazione per AnLoginAndActiveDlg.xaml
    /// </summary>
    public partial class AnLoginAndActiveDlg : Window
    {
     
        /// <summary>
        /// Filled by the activation call or by the serial dialog. DoActiveManual rejects an
        /// activation code equal to it and sends it along with manual activation.
        /// </summary>
        string m_csSerial;
        /// <summary>
        /// IsSubscription, MissingDays and ActivatedProduct are written as out arguments of the
        /// activation call in DoLoginandActive.
        /// </summary>
        public bool IsSubscription = false;
        public double MissingDays = 0;
        public string ActivatedProduct;
        public int MaxConcurrentLicenses = 0;
        private string m_csRegisterLinkIT = "https://www.register-portal.example/it/register?return=L2l0Lw==";
        private string m_csRegisterLinkEN = "https://www.register-portal.example/en/register?return=L2l0Lw==";

        /// <summary>
        /// Prefills the saved email and focuses the password box when an email exists; otherwise it
        /// focuses the empty email box. The manual-activation row stays hidden until a request code
        /// has been produced.
        /// </summary>
        public AnLoginAndActiveDlg()
        {
            InitializeComponent();

            m_txtProgramName.Content = "MELBELIX 2027";

            m_lblCodRichiesta.Content = "Codice Richiesta";
            m_lblCodAttivazione.Content = "Codice Attivazione";

            string csEmail = License2020Mngr.RegGetEmail();

            if (string.IsNullOrEmpty(csEmail))
            {
                m_csEmail.SelectAll();
                m_csEmail.Focus();
            }
            else
            {
                m_csEmail.Text = csEmail;
                m_csPassword.SelectAll();
                m_csPassword.Focus();
            }

            main_Row2.Visibility = System.Windows.Visibility.Hidden;
        }

        private void m_btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void m_btmLogin_Click(object sender, RoutedEventArgs e)
        {

            DoLoginandActive();

        }

        /// <summary>
        /// Does nothing when ValidateForm fails; the red borders and labels it sets explain why.
        /// </summary>
        private void DoLoginandActive()
        {
            string csMsgError = string.Empty;

            if (ValidateForm())
            {
                bool b_OffLine = false;

                // A false result whose message is exactly Success is treated as success and falls
                // through to saving the credentials. Any other message is shown and starts the
                // request-code path.
                if (!License2020Mngr.ActiveMelbelix(m_csEmail.Text.Trim(), m_csPassword.Password.Trim(), out m_csSerial, out ActivatedProduct, out IsSubscription, out MissingDays, out csMsgError, out b_OffLine))
                {
                    if (csMsgError != "Success")
                    {
                        MessageBox.Show(csMsgError, "Melbelix", MessageBoxButton.OK, MessageBoxImage.Error);

                        List<string> lstRequestCode = new List<string>();
                        string requestCode;

                        // Online path: with no serial returned, the attempt ends after the error
                        // box. Otherwise request codes are fetched for the serial, using the same
                        // Success-message convention, and an empty list is reported as an error.
                        if (!b_OffLine)
                        {
                            #region verify online
                            if (string.IsNullOrEmpty(m_csSerial))
                            {
                                return;
                            }

                            if (!License2020Mngr.GetActivationRequestCode(m_csSerial, out lstRequestCode, out csMsgError))
                            {
                                if (csMsgError != "Success")
                                {
                                    MessageBox.Show(csMsgError, "Melbelix", MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                            }

                            if (lstRequestCode.Count <= 0)
                            {
                                MessageBox.Show("Error on create Request Code", "Melbelix", MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                            #endregion verify online
                        }
                        else
                        {
                            #region verify offline
                            // Offline path: only when no serial came back is the user asked for
                            // one. Cancel ends the attempt, and the offline request code is
                            // generated from the entered serial.
                            if (string.IsNullOrEmpty(m_csSerial))
                            {
                                AnLicenseGetSerialDlg AnlicSerial = new AnLicenseGetSerialDlg();
                                AnlicSerial.ShowDialog();

                                if (AnlicSerial.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                                    return;

                                m_csSerial = AnlicSerial.Seriale;

                                if (!License2020Mngr.GetActivationRequestCodeOffline(m_csSerial, out lstRequestCode, out csMsgError))
                                {
                                    if (csMsgError != "Success")
                                    {
                                        MessageBox.Show(csMsgError, "Melbelix", MessageBoxButton.OK, MessageBoxImage.Error);
                                        return;
                                    }
                                }
                            }
                            #endregion verify offline
                        }

                        // Only the first request code is used, with each | replaced by -. For
                        // example, ABCD|1234|77 becomes ABCD-1234-77, and DoActiveManual later
                        // takes 77, the text after the last dash, as the product code.
                        requestCode = lstRequestCode[0].Replace("|", "-");

                        m_csCodRichiesta.Text = requestCode;
                        // Showing the second row opens the manual path. The method returns without
                        // closing, so the user can type the activation code and press the manual
                        // button.
                        main_Row2.Visibility = System.Windows.Visibility.Visible;

                        return;
                    }
                }

                // Reached on success or on a false result whose message is Success.
                License2020Mngr.RegSaveEmail(m_csEmail.Text.Trim());
                License2020Mngr.RegSavePassword(m_csPassword.Password.Trim());

                this.DialogResult = true;
                this.Close();
            }
        }

        /// <summary>
        /// First resets both fields to a 1-pixel SlateGray border with hidden error labels, then
        /// marks each empty or invalid field with a 2-pixel red border and a message. Both checks
        /// always run, so both errors can show at once. The email must pass Utilities.IsValidEmail
        /// after trimming; the password only has to be non-empty after trimming.
        /// </summary>
        private bool ValidateForm()
        {
            bool bRes = true;
            bool bEmailOk = true;
            bool bPasswordOk = true;

            m_LblEmailError.Content = "";
            m_LblEmailError.Visibility = Visibility.Hidden;
            m_cBorderEmail.BorderBrush = Brushes.SlateGray;
            m_cBorderEmail.BorderThickness = new Thickness(1, 1, 1, 1);

            m_LblPasswordError.Content = "";
            m_LblPasswordError.Visibility = Visibility.Hidden;
            m_cBorderPassword.BorderBrush = Brushes.SlateGray;
            m_cBorderPassword.BorderThickness = new Thickness(1, 1, 1, 1);

            if (string.IsNullOrEmpty(m_csEmail.Text.Trim()))
            {
                m_cBorderEmail.BorderBrush = Brushes.Red;
                m_cBorderEmail.BorderThickness = new Thickness(2, 2, 2, 2);

                m_csEmail.SelectAll();
                m_csEmail.Focus();

                m_LblEmailError.Content = "Insert email!";
                m_LblEmailError.Visibility = Visibility.Visible;
                bEmailOk = false;
            }
            else if (!Utilities.IsValidEmail(m_csEmail.Text.Trim()))
            {
                m_cBorderEmail.BorderBrush = Brushes.Red;
                m_cBorderEmail.BorderThickness = new Thickness(2, 2, 2, 2);

                m_csEmail.SelectAll();
                m_csEmail.Focus();
                m_LblEmailError.Content = "Insert a valid email!";
                m_LblEmailError.Visibility = Visibility.Visible;

                bEmailOk = false;
            }

            if (string.IsNullOrEmpty(m_csPassword.Password.Trim()))
            {
                m_cBorderPassword.BorderBrush = Brushes.Red;
                m_cBorderPassword.BorderThickness = new Thickness(2, 2, 2, 2);

                m_csPassword.SelectAll();
                m_csPassword.Focus();

                m_LblPasswordError.Content = "Insert Password!";
                m_LblPasswordError.Visibility = Visibility.Visible;
                bPasswordOk = false;
            }

            // Focus is set again because the password check runs last and would otherwise leave
            // focus on the password even when the email is the first bad field.
            if (!bEmailOk || !bPasswordOk)
            {
                if (!bEmailOk)
                {
                    m_csEmail.SelectAll();
                    m_csEmail.Focus();
                    return false;

                }
                else if (!bPasswordOk)
                {
                    m_csPassword.SelectAll();
                    m_csPassword.Focus();
                    return false;

                }
            }

            return bRes;
        }


        private void m_btnCreateAccount_Click(object sender, RoutedEventArgs e)
        {
            AnCommon.GoToUrl(m_csRegisterLinkIT);
        }


        private void m_btmManual_Click(object sender, RoutedEventArgs e)
        {
            DoActiveManual();
        }

        /// <summary>
        /// Checks the request code, product code and activation code in turn; each failed check
        /// throws an exception instead of showing a message box.
        /// </summary>
        private void DoActiveManual()
        {
            string reqCode = m_csCodRichiesta.Text;
            string ProdCode;

            if (string.IsNullOrEmpty(reqCode))
            {
                throw new Exception("Codice Richiesta non corretto, ripetere l'operazione di attivazione");
            }

            // The product code is the text after the last dash. With no dash, LastIndexOf gives -1
            // and the whole request code is used. A trailing dash gives an empty string, which
            // throws below.
            ProdCode = reqCode.Substring(reqCode.LastIndexOf('-') + 1);
            if (string.IsNullOrEmpty(ProdCode))
            {
                throw new Exception("Codice Prodotto non corretto, ripetere l'operazione di attivazione");
            }

            string regCode = m_csCodAttivazione.Text;

            if (string.IsNullOrEmpty(regCode))
            {
                throw new Exception("Codice Attivazione obbligatorio, contattare il supporo Melbelix Group!");
            }

            // An activation code identical to the serial is rejected, so the serial cannot be
            // entered in its place.
            if (regCode == m_csSerial)
            {
                throw new Exception("Codice Attivazione non corretto, contattare il supporo Melbelix Group!");
            }

           // Uses the same convention: a false result with the message Success still counts as
           // activated and goes on to save the credentials.
           if(!License2020Mngr.DoManualActivation(regCode,ProdCode,m_csSerial,out string csMsgError))
            {
                if (csMsgError != "Success")
                {
                    MessageBox.Show(csMsgError, "Melbelix", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            License2020Mngr.RegSaveEmail(m_csEmail.Text.Trim());
            License2020Mngr.RegSavePassword(m_csPassword.Password.Trim());

            this.DialogResult = true;
            this.Close();
        }
        
        /// <summary>
        /// Opens the proxy dialog modally; it writes its own settings, and its DialogResult is not
        /// read here.
        /// </summary>
        private void m_btmProxy_Click(object sender, RoutedEventArgs e)
        {
            new Norrimex.Dialogs.Licenza.AnLicenseProxy().ShowDialog();
        }

        /// <summary>
        /// Tab released in the email box moves focus explicitly to the password box.
        /// </summary>
        private void m_csEmail_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                m_csPassword.Focus();
            }
        }

        /// <summary>
        /// Tab released in the password box starts login at once; the null event argument is passed
        /// to m_btmLogin_Click, which does not read it.
        /// </summary>
        private void m_csPassword_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                m_btmLogin_Click(sender, null);
            }
        }
    }
}
