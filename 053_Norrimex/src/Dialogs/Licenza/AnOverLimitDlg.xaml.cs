/*
 * Three-button modal prompt whose header can show a program name passed to the constructor. Verify
 * closes with true. Exit closes with false. Buy opens the stored URL through AnCommon.GoToUrl and
 * then closes with false.
 */
using System.Windows;
using Norrimex.Class.Controller;

namespace Norrimex.Dialogs.Licenza
{
    /// <summary>
    /// Logica di interazione per AnOverLimitDlg.xaml
    /// </summary>
    public partial class AnOverLimitDlg : Window
    {
        private string m_csBuyUrl = "";

        /// <summary>
        /// Leaves the program-name label as the XAML defines it.
        /// </summary>
        public AnOverLimitDlg()
        {
            InitializeComponent();
        
        }

        public AnOverLimitDlg(string csProgramName)
        {
            InitializeComponent();

            m_txtProgramName.Content = csProgramName;
        }

        private void m_btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void m_btnVerify_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void m_btnBuy_Click(object sender, RoutedEventArgs e)
        {
            Norrimex.AnCommon.GoToUrl(m_csBuyUrl);

            this.DialogResult = false;
            this.Close();
        }
    }
}
