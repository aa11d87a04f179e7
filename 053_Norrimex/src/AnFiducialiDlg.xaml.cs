using System.Collections.ObjectModel;
using System.Windows;

namespace Norrimex
{
    /// <summary>
    /// classe di AnFiducialiDlg: la riga dei punti fiduciali (nome, nord, est, attendibilità,
    /// quota, commento). La lista passata per ref è quella che il dialogo modifica.
    /// </summary>
    public partial class AnFiducialiDlg : Window
    {
        ObservableCollection<AnGlobalPF> m_cPoints;

        public AnFiducialiDlg(ref ObservableCollection<AnGlobalPF> cPoints)
        {
            InitializeComponent();
            m_cPoints = cPoints;
            m_dgPoints.ItemsSource = m_cPoints;
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            m_dgPoints.CommitEdit();
            foreach (AnGlobalPF cPF in m_cPoints)
            {
                if (string.IsNullOrEmpty(cPF.Nome))
                {
                    Program.MessageBox("Attenzione il nome del punto fiduciale è obbligatorio.");
                    return;
                }
            }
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
