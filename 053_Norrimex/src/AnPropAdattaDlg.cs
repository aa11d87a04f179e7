/*
 * Window listing the points returned by Program.Database.GetAdattaPointsEsl. From it the user can
 * run AnPregeoMng.AdattaAuto with a maximum radius, apply AdattaPoint to one point by
 * double-clicking it, or restore all original coordinates. After each operation the grid is
 * rebound to a fresh collection. On closing, the pending command is cancelled and the current list
 * is written back with SetAdattaPointsEsl.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls;

namespace Norrimex
{
    /// <summary>
    /// Logica di interazione per AnPropAdattaDlg.xaml
    /// </summary>
    public partial class AnPropAdattaDlg : System.Windows.Window
    {
        ObservableCollection<AnGlobalPoint> m_cPointsList;

        public AnPropAdattaDlg()
        {
            InitializeComponent();

            Program.Database.GetAdattaPointsEsl(out m_cPointsList);

            m_dgPoints.ItemsSource = m_cPointsList;

        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void m_btnAdatta_Click(object sender, RoutedEventArgs e)
        {
            string s = m_txtRadiusMax.Text;
            double iValore = AnUtility.ConvertToDouble(s);

            // AdattaAuto hands back a new collection through out, so the grid has to be rebound to
            // it on the next line; the radius is used as parsed, limited only by the key and focus
            // handlers.
            AnPregeoMng.AdattaAuto(iValore, out m_cPointsList);

            m_dgPoints.ItemsSource = m_cPointsList;
        }


        /// <summary>
        /// Clamps the radius text while typing: above 2 it becomes "2" and below 0 it becomes
        /// "0.1", so typing 3 leaves "2". Exactly 0 passes here and is handled when focus is lost.
        /// </summary>
        private void m_txthStrum_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            string s = m_txtRadiusMax.Text;
            double iValore = AnUtility.ConvertToDouble(s);

            if (iValore > 2) m_txtRadiusMax.Text = "2";

            if (iValore < 0)
            {
                m_txtRadiusMax.Text = "0.1";
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Program.PromptMng.EscCommand();
            // Runs on every close, Cancel included, so the last list shown is what gets stored,
            // including the empty one left by Ripristina.
            Program.Database.SetAdattaPointsEsl(m_cPointsList);
        }

        private void m_txtRadiusMax_LostFocus(object sender, RoutedEventArgs e)
        {
            string s = m_txtRadiusMax.Text;
            double iValore = AnUtility.ConvertToDouble(s);

            // A radius of exactly zero is replaced by 0.1 once the box loses focus.
            if (iValore == 0)
            {
                iValore = 0.1;
                m_txtRadiusMax.Text = "0.1";
            }
        }

        private void m_btnRipristina_Click(object sender, RoutedEventArgs e)
        {
            if (!Program.MessageBox("Sicuro di ripristinare le coordinate originali di tutti i punti Adattati?", true))
                return;

            Program.Database.ClearAdattaPoints(); // reimposto originali
            Program.EngineMng.DrawLibretto(true, true, false);
      
            // After the database reset and the redraw, the grid is given an empty collection
            // instead of a reload.
            m_cPointsList = new ObservableCollection<AnGlobalPoint>();
            m_dgPoints.ItemsSource = m_cPointsList;
        }

        private void m_dgPoints_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_dgPoints.SelectedItems.Count == 0) return;
            // Only the first selected row is used.
            AnGlobalPoint p = m_dgPoints.SelectedItems[0] as AnGlobalPoint;
            // The point must exist in the drawing before AdattaPoint is tried; the list is
            // reloaded only when AdattaPoint returns true.
            bool bFound = Program.EngineMng.FindPoint(p.Nome);
            if (!bFound)
            {
                Program.MessageBox("Attenzione punto " + p.Nome + " non trovato nel disegno.");
                return;
            }

            bool bObbl = AnPregeoMng.AdattaPoint(p.Nome);
            if (bObbl)
            {
                Program.Database.GetAdattaPointsEsl(out m_cPointsList);
                m_dgPoints.ItemsSource = m_cPointsList;
            }
        }     
    }
}
