using System.Windows;

namespace Norrimex
{
    /// <summary>
    /// classe di AnPropAreaDlg: il nome di una particella della proposta, proposto dal motore.
    /// </summary>
    public partial class AnPropAreaDlg : Window
    {
        public AnPropAreaDlg(string csName)
        {
            InitializeComponent();
            m_txtName.Text = csName;
            m_txtName.Focus();
            m_txtName.SelectAll();
        }

        /// <summary>
        /// nome scelto
        /// </summary>
        public string NameSel { get; private set; }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            string csName = m_txtName.Text.Trim();
            if (string.IsNullOrEmpty(csName))
            {
                Program.MessageBox("Attenzione il nome della particella è obbligatorio.");
                return;
            }
            NameSel = csName;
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
