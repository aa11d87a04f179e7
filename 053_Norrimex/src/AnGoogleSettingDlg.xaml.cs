/*
 * Lets the user enter the Google API key. It shows a localized prompt followed by a link that
 * opens in the default browser. The key is loaded from the application settings. If the stored key
 * is blank, it falls back to a value under the current user's CurrentVersion registry key. OK
 * rejects a blank or whitespace-only key. Otherwise it saves the key to the settings as typed and
 * to the registry trimmed, creating the registry key if needed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;
using System.Diagnostics;

using LanguageMelbelix = Norrimex.LanguageRes.Language;

namespace Norrimex
{
    /// <summary>
    /// Logica di interazione per AnGoogleSettingDlg.xaml
    /// </summary>
    public partial class AnGoogleSettingDlg : Window
    {
        public  String          StyleName       = "";
        public  bool            IsExportOtherEnt = true;
        public  bool            IsExportContourn = true;

        /// <summary>
        /// Classe di gestione della finestra di impostazione della Google Api Key.
        /// </summary>
        public AnGoogleSettingDlg()
        {
            InitializeComponent();

            // Replaces the text block's content with the localized prompt and a hyperlink built in
            // code.
            m_txtLoginGoogle.Inlines.Clear();
            m_txtLoginGoogle.Inlines.Add(LanguageMelbelix.GoogleApiKeyText);
            Hyperlink linkGoogle = new Hyperlink();
            linkGoogle.NavigateUri = new Uri("https://cloud.google.com/maps-platform/");
            linkGoogle.Inlines.Add(new Run(" link"));
            // A Hyperlink inside a plain Window does not navigate by itself, so the handler starts
            // the browser.
            linkGoogle.RequestNavigate += new
            System.Windows.Navigation.RequestNavigateEventHandler(Hyperlink_RequestNavigate);
            
            m_txtLoginGoogle.Inlines.Add(linkGoogle);


            // A whitespace-only setting counts as empty and triggers the registry fallback.
            string googleApiKey = Properties.Settings.Default.GoogleApiKey.Trim();
            if (string.IsNullOrEmpty(googleApiKey))
            {
                // The key is opened read-only. If it is missing, the key text stays empty.
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Melbelix Group\\Melbelix\\CurrentVersion", false);
                if (regKey != null)
                    googleApiKey = Convert.ToString(regKey.GetValue("GKEY", string.Empty));
            }


            m_cTxtGoogleApiKey.Text = googleApiKey.Trim();
            m_cTxtGoogleApiKey.SelectAll();
            m_cTxtGoogleApiKey.Focus();
        }

        private void m_btnCancel_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The second check also rejects text that is only whitespace.
            if (string.IsNullOrEmpty(m_cTxtGoogleApiKey.Text) || string.IsNullOrEmpty(m_cTxtGoogleApiKey.Text.Trim()))
            {
                MessageBox.Show("Google Api Key obbligatoria");
                return;
            }

            Properties.Settings.Default.GoogleApiKey = m_cTxtGoogleApiKey.Text;
            Properties.Settings.Default.Save();


            // Creates the registry key when it does not exist yet, so the writable open below
            // finds it.
            if (Registry.CurrentUser.OpenSubKey("SOFTWARE\\Melbelix Group\\Melbelix\\CurrentVersion", true) == null)
            {
                Registry.CurrentUser.CreateSubKey("SOFTWARE\\Melbelix Group\\Melbelix\\CurrentVersion");
            }

            Registry.CurrentUser.OpenSubKey("SOFTWARE\\Melbelix Group\\Melbelix\\CurrentVersion", true).SetValue("GKEY", m_cTxtGoogleApiKey.Text.Trim());

            this.DialogResult = true;
            this.Close();
        }
    
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // UseShellExecute lets the shell open the URL with the default browser.
            Process.Start(new ProcessStartInfo(e.Uri.ToString()) { UseShellExecute = true });
        }

        private void m_lnkVideoMelbelix_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Opens the video link the same way as the Google link.
            Process.Start(new ProcessStartInfo(e.Uri.ToString()) { UseShellExecute = true });
        }
    }
}
