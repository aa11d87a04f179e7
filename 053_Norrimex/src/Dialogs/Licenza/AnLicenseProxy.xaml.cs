/*
 * Edits proxy settings stored as string values in a Proxy subkey under HKEY_CURRENT_USER. The
 * constructor hides the settings panel and then loads Type, Host, Port, Username and Password into
 * the radio buttons and input boxes. The radio-button handlers decide whether the panel is
 * visible. OK writes the chosen type and the four fields back to the same subkey and closes with a
 * true DialogResult. Cancel closes with false and writes nothing. The type is kept as one of the
 * exact strings NoProxy, USS, Socks5 or Http.
 */
using System.Windows;
using System.Windows.Controls;

namespace Norrimex.Dialogs.Licenza
{
    /// <summary>
    /// Logica di interazione per AnLicenseProxy.xaml
    /// </summary>
    public partial class AnLicenseProxy : Window
    {
        public AnLicenseProxy()
        {
            InitializeComponent();

            // Starts hidden, so NoProxy, USS or no selection shows no host and credential fields
            // unless a radio-button handler later makes the panel visible.
            m_pnlProxySettings.Visibility = System.Windows.Visibility.Hidden;

            LoadProxySettings();
        }

        /// <summary>
        /// Returns early, leaving the XAML defaults in place, when the subkey is reported absent.
        /// Otherwise Host, Port, Username and Password are each copied only when the stored value
        /// is non-null and its text is non-empty, so an empty registry string never clears what the
        /// box already shows.
        /// </summary>
        private void LoadProxySettings()
        {
         

            if (!SupportLibrary.License2020Mngr.ExistKeysRegistro(@"SOFTWARE\Melbelix Group\Serial\CurrentVersion\Melbelix\Settings\Proxy"))
                return;

            Microsoft.Win32.RegistryKey KeyRegMelbelix = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Melbelix Group\Serial\CurrentVersion\Melbelix\Settings\Proxy", true);

            object objRegValue = KeyRegMelbelix.GetValue("Type");

            // Type is passed on even when it is null; ProxyRadioValueSet turns a missing value
            // into the NoProxy selection.
            ProxyRadioValueSet(objRegValue);
         
            objRegValue = null;
          
            objRegValue = KeyRegMelbelix.GetValue("Host");
            if (objRegValue != null && !string.IsNullOrEmpty(objRegValue.ToString()))
                m_txtHost.Text = objRegValue.ToString();

            objRegValue = null;
            objRegValue = KeyRegMelbelix.GetValue("Port");
            if (objRegValue != null && !string.IsNullOrEmpty(objRegValue.ToString()))
                m_txtPort.Text = objRegValue.ToString();

            objRegValue = null;
            objRegValue = KeyRegMelbelix.GetValue("Username");
            if (objRegValue != null && !string.IsNullOrEmpty(objRegValue.ToString()))
                m_txtUsername.Text = objRegValue.ToString();

            objRegValue = null;
            objRegValue = KeyRegMelbelix.GetValue("Password");
            if (objRegValue != null && !string.IsNullOrEmpty(objRegValue.ToString()))
                m_txtPassword.Password = objRegValue.ToString();
        }

        /// <summary>
        /// Maps the stored text to a radio button using exact, case-sensitive matches. Null, empty
        /// or NoProxy checks NoProxy, and USS, Socks5 and Http check their own buttons. Any other
        /// text, such as http in lower case, checks nothing, so the XAML default stays.
        /// </summary>
        private void ProxyRadioValueSet(object cValue)
        {
            if (cValue == null || string.IsNullOrEmpty(cValue.ToString()) || cValue.ToString().Equals("NoProxy"))
                m_rdbtNoProxy.IsChecked = true;
            else if (cValue.ToString().Equals("USS"))
                m_rdbnUSS.IsChecked = true;
            else if (cValue.ToString().Equals("Socks5"))
                m_rdbtnSocks5.IsChecked = true;
            else if (cValue.ToString().Equals("Http"))
                m_rdbtnHttp.IsChecked = true;
        }

        /// <summary>
        /// Saves first and closes afterwards, so the caller's ShowDialog returns true only after
        /// the registry writes have run.
        /// </summary>
        private void m_btmOK_Click(object sender, RoutedEventArgs e)
        {
            DoSetProxy();

            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Creates the subkey when it is reported absent, then reopens it writable and stores every
        /// value as a string.
        /// </summary>
        private void DoSetProxy()
        {
            string csMsgErro;
            if (!ValidaForm(out csMsgErro))
            {
                MessageBox.Show(csMsgErro, "Melbelix");
                return;
            }

            Microsoft.Win32.RegistryKey KeyRegProxy = null;

            if (!SupportLibrary.License2020Mngr.ExistKeysRegistro(@"SOFTWARE\Melbelix Group\Serial\CurrentVersion\Melbelix\Settings\Proxy"))
                KeyRegProxy = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Melbelix Group\Serial\CurrentVersion\Melbelix\Settings\Proxy");

            KeyRegProxy = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Melbelix Group\Serial\CurrentVersion\Melbelix\Settings\Proxy", true);

            // This call must come before the box values are read: for NoProxy or USS it empties
            // the four boxes, so the writes below overwrite any earlier Host, Port, Username and
            // Password with empty strings.
            string cValue = RadioButtonProxyValueGet();
            // Type is written only when a button is checked; with none checked the previous stored
            // Type stays.
            if (!string.IsNullOrEmpty(cValue))
                KeyRegProxy.SetValue("Type", cValue);

            // A WPF TextBox reports an empty string rather than null, so these values are written
            // even when blank.
            cValue = m_txtHost.Text;
            if (cValue != null)
                KeyRegProxy.SetValue("Host", cValue);

            cValue = m_txtPort.Text;
            if (cValue != null)
                KeyRegProxy.SetValue("Port", cValue);

            cValue = m_txtUsername.Text;
            if (cValue != null)
                KeyRegProxy.SetValue("Username", cValue);

            cValue = m_txtPassword.Password;
            if (cValue != null)
                KeyRegProxy.SetValue("Password", cValue);


        }

        /// <summary>
        /// Returns the type string for the first checked button, tested in the order NoProxy, USS,
        /// Socks5, Http, or an empty string when none is checked. For NoProxy and USS it first
        /// clears the host, port and credential boxes as a side effect.
        /// </summary>
        private string RadioButtonProxyValueGet()
        {
            if (m_rdbtNoProxy.IsChecked.Value || m_rdbnUSS.IsChecked.Value)
            {
                m_txtHost.Text = string.Empty;
                m_txtPort.Text = string.Empty;
                m_txtUsername.Text = string.Empty;
                m_txtPassword.Password = string.Empty;
            }

            if (m_rdbtNoProxy.IsChecked.Value)
                return "NoProxy";
            else if (m_rdbnUSS.IsChecked.Value)
                return "USS";
            else if (m_rdbtnSocks5.IsChecked.Value)
                return "Socks5";
            else if (m_rdbtnHttp.IsChecked.Value)
                return "Http";
            else
                return string.Empty;
        }

        private bool ValidaForm(out string csMessage)
        {
            csMessage = string.Empty;

            return true;
         }

        private void m_btmCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void m_cmbProxyType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }

        /// <summary>
        /// Holds the visibility rule shared by all four radio buttons. NoProxy or USS hides the
        /// panel, and Socks5 or Http shows it. With no button checked, the panel keeps its current
        /// state.
        /// </summary>
        private void m_rdbtNoProxy_Click(object sender, RoutedEventArgs e)
        {
            if (m_rdbtNoProxy.IsChecked.Value || m_rdbnUSS.IsChecked.Value)
            {
                m_pnlProxySettings.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (m_rdbtnSocks5.IsChecked.Value || m_rdbtnHttp.IsChecked.Value)
            {
                m_pnlProxySettings.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Each Checked handler reuses the click logic, so the panel follows the selection however
        /// it was made.
        /// </summary>
        private void m_rdbtNoProxy_Checked(object sender, RoutedEventArgs e)
        {
            m_rdbtNoProxy_Click(sender, e);
        }

        private void m_rdbnUSS_Checked(object sender, RoutedEventArgs e)
        {
            m_rdbtNoProxy_Click(sender, e);
        }

        private void m_rdbtnSocks5_Checked(object sender, RoutedEventArgs e)
        {
            m_rdbtNoProxy_Click(sender, e);
        }

        private void m_rdbtnHttp_Checked(object sender, RoutedEventArgs e)
        {
            m_rdbtNoProxy_Click(sender, e);
        }
    }
}
