using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.Diagnostics;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnHelpPreviewDlg.xaml
    /// </summary>
    public partial class AnHelpPreviewDlg : Window
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        public AnHelpPreviewDlg()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Bottone Cancel
        /// </summary>
        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // salva l'oggetto
            bool bValue = m_ckStartView.IsChecked.Value;
            // The setting is saved only on Chiudi; closing the window any other way leaves
            // ViewIntro unchanged.
            Properties.Settings.Default.ViewIntro = bValue;
            Properties.Settings.Default.Save();

            // restituisce FALSE
            DialogResult = false;

            this.Close();
        }

        /// <summary>
        /// Visualizza documento
        /// </summary>
        private void m_linkVideo1_MouseDown(object sender, MouseButtonEventArgs e)
        {


        }

        /// <summary>
        /// Evento che precede il caricamento della finestra
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Restores the saved choice so the checkbox shows what the next startup will do.
            m_ckStartView.IsChecked = Properties.Settings.Default.ViewIntro;
        }

        private void m_btnView_Click(object sender, RoutedEventArgs e)
        {
            Process p = new Process();

            // A URL works as FileName only because UseShellExecute is true,
            // so the shell opens it with the default browser.
            p.StartInfo.UseShellExecute = true;
            p.StartInfo.FileName = "http://video.example/intro";

            p.StartInfo.Verb = "Open";

            p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;

            p.Start();
        }



    }
}
