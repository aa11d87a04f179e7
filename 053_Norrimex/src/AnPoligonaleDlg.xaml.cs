using System.Collections.ObjectModel;
using System.Windows;

namespace Norrimex
{
    /// <summary>
    /// classe di AnPoligonaleDlg: i vertici (punti del libretto) di una poligonale, in ordine.
    /// La lista passata per ref è quella che il dialogo modifica.
    /// </summary>
    public partial class AnPoligonaleDlg : Window
    {
        ObservableCollection<AnGlobalPoint> m_cPoints;

        public AnPoligonaleDlg(ref ObservableCollection<AnGlobalPoint> cPoints)
        {
            InitializeComponent();
            m_cPoints = cPoints;
            m_dgPoints.ItemsSource = m_cPoints;
        }

        private void m_btnAdd_Click(object sender, RoutedEventArgs e)
        {
            string csName = m_txtPunto.Text.Trim();
            if (string.IsNullOrEmpty(csName))
                return;
            if (!Program.EngineMng.ExistPoint(csName))
            {
                Program.MessageBox("Attenzione punto " + csName + " non trovato.");
                return;
            }
            m_cPoints.Add(new AnGlobalPoint(csName, ""));
            m_txtPunto.Text = "";
        }

        private void m_btnRemove_Click(object sender, RoutedEventArgs e)
        {
            AnGlobalPoint cPnt = m_dgPoints.SelectedItem as AnGlobalPoint;
            if (cPnt != null)
                m_cPoints.Remove(cPnt);
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            // A polygonal needs at least two vertices.
            if (m_cPoints.Count < 2)
            {
                Program.MessageBox("Attenzione inserire almeno due punti.");
                return;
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
