/*
 * Asks for a point's name, quota, comment and prism height, prefilled from the caller. The edited
 * text is copied into the public fields only when the confirm button is pressed. With bIsGPS set,
 * the height field is labelled for an antenna instead.
 */
using System.Windows;
using System.Windows.Controls;

namespace Norrimex
{
    /// <summary>
    /// Logica di interazione per AnPuntoQuotatoDlg.xaml
    /// </summary>
    public partial class AnPuntoQuotatoDlg : Window
    {
        public string   PointName;
        public string   Commento;
        public double   Quota;
        public double HPrisma;

        public AnPuntoQuotatoDlg(string csName, double dQuota, bool bIsGPS)
        {
            InitializeComponent();
            m_txtName.Text = csName;
            // Shown with two decimals in the current culture, so for example 12.3 becomes "12.30".
            m_txtQuota.Text = dQuota.ToString("f2");
            m_txtHPrisma.Text = "0";
            if (bIsGPS)
            {
                m_lblHPrisma.Content = "H Antenna";
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            PointName = m_txtName.Text;
            Quota = AnUtility.ConvertToDouble(m_txtQuota.Text);
            Commento = m_txtComm.Text;
            HPrisma = AnUtility.ConvertToDouble(m_txtHPrisma.Text);
            DialogResult = true;
            Close();
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus plus SelectAll lets typing replace the prefilled quota at once.
            m_txtQuota.Focus();
            m_txtQuota.SelectAll();
        }

    }
}
