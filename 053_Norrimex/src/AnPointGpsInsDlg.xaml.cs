using System.Windows;

namespace Norrimex
{
    /// <summary>
    /// classe di AnPointGpsInsDlg: un punto misurato da una stazione GPS (nome, commento e
    /// componenti DX, DY, DZ della base).
    /// </summary>
    public partial class AnPointGpsInsDlg : Window
    {
        public AnPointGpsInsDlg(string csStation, string csPointName, double dX, double dY, double dZ)
        {
            InitializeComponent();
            m_lblStation.Content = csStation;
            m_txtName.Text = csPointName;
            m_txtDX.Text = dX.ToString("f4");
            m_txtDY.Text = dY.ToString("f4");
            m_txtDZ.Text = dZ.ToString("f4");
        }

        public string PointName { get; private set; }
        public string Commento { get; private set; }
        public double DX { get; private set; }
        public double DY { get; private set; }
        public double DZ { get; private set; }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(m_txtName.Text.Trim()))
            {
                Program.MessageBox("Attenzione il nome del punto è obbligatorio.");
                return;
            }
            if (!AnUtility.IsNumber(m_txtDX.Text) || !AnUtility.IsNumber(m_txtDY.Text) || !AnUtility.IsNumber(m_txtDZ.Text))
            {
                Program.MessageBox("Attenzione le componenti DX, DY, DZ devono essere numeriche.");
                return;
            }
            PointName = m_txtName.Text.Trim();
            Commento = m_txtComm.Text;
            DX = AnUtility.ConvertToDouble(m_txtDX.Text);
            DY = AnUtility.ConvertToDouble(m_txtDY.Text);
            DZ = AnUtility.ConvertToDouble(m_txtDZ.Text);
            DialogResult = true;
            Close();
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
