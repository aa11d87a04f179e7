/*
 * Dialog that collects an email and password for license verification. It builds its own license
 * manager from the given context, prefills the username from the manager's stored email and
 * focuses the first empty field. On login, when the context's DoLogin is set, it activates through
 * the manager itself; otherwise it only checks the fields and hands them back to the caller
 * through Username and Password with DialogResult true.
 */
using RalleRix.License.Managers;
using RalleRix.License.Models;
using System;
using System.Threading.Tasks;
using System.Windows;
using RalleRix.License.Resources;
using System.Windows.Controls;
using Resource = RalleRix.License.Resources.Resource;

namespace RalleRix.License.Forms
{
    /// <summary>
    /// Логика взаимодействия для PDActivationForm.xaml
    /// </summary>
    public partial class PDActivationForm : Window
    {
        private PDLicenseContext _cLicenseContext;
        private PDLicenseMngr _cLicenseMngr;
        /// <summary>
        /// Filled only on the path without DoLogin, just before the dialog closes with DialogResult
        /// true; the caller reads them after the dialog returns.
        /// </summary>
        public string Username;
        public string Password;

        public PDActivationForm(PDLicenseContext cLicenseContext)
        {
            InitializeComponent();

            _cLicenseContext = cLicenseContext;
            _cLicenseMngr = new PDLicenseMngr(_cLicenseContext);

            TxtProgramName.Text = _cLicenseContext.ProgramName;
            TxtTitle.Text = Resource.lblVerifyLicense;
            // With a stored email the username is prefilled, so focus goes straight to the
            // password box.
            string email = _cLicenseMngr.RegGetEmail();
            if (string.IsNullOrEmpty(email))
            {
                TxtUsername.Focus();
            }
            else
            {
                TxtUsername.Text = email;
                TxtPassword.Focus();
            }

        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            if (_cLicenseContext.DoLogin)
            {
                // The returned task is discarded, so the handler returns at once and activation
                // continues on the UI thread after each await; Username and Password stay unset on
                // this path.
                _ = DoLoginandActiveAsync();
                return;
            }
            Username = TxtUsername.Text;
            Password = TxtPassword.Password;
            if(string.IsNullOrWhiteSpace(Username) || string.IsNullOrWhiteSpace(Password))
            {
                MessageBox.Show(Resource.msgValidateLoginform, Resource.lblWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            DialogResult = true;
            Close();
        }

        private async Task DoLoginandActiveAsync()
        {
            try
            {
                string username = TxtUsername.Text;
                string password = TxtPassword.Password;

                if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
                {
                    MessageBox.Show(Resource.msgValidateLoginform, Resource.lblWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // On false the dialog stays open and shows the manager's LastError, so the user
                // can correct the input and try again.
                if (await _cLicenseMngr.ActiveProgramAsync(username, password))
                {
                    MessageBox.Show(Resource.msgLicenseOk, Resource.lblAccessOK, MessageBoxButton.OK, MessageBoxImage.Information);
                    DialogResult = true;
                    Close();
                }
                else
                {
                    MessageBox.Show(_cLicenseMngr.LastError, "Contoso Software Ltd.", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
