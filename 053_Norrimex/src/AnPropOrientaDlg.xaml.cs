/*
 * Shows the orientation points in a grid and lets the user rerun or undo the orientation from
 * them. The collection is the caller's own, so deleting rows here changes it for the caller too.
 * Every path that calls Orienta or OrientaClear first clears the adapted points in the database.
 * Closing the window sends an escape command to the prompt.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnPropOrientaDlg.xaml
    /// </summary>
    public partial class AnPropOrientaDlg : Window
    {
        private ObservableCollection<AnOrientaPoint> m_cPointsList;

        public AnPropOrientaDlg(ObservableCollection<AnOrientaPoint> cPointsList)
        {
            InitializeComponent();
            m_cPointsList = cPointsList;

            this.m_dgPoints.ItemsSource = null;
            this.m_dgPoints.ItemsSource = m_cPointsList;
        }
        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void m_btnSelectPoints_Click(object sender, RoutedEventArgs e)
        {
        }
        private void m_btnOrienta_Click(object sender, RoutedEventArgs e)
        {
            // Orienta is not called with an empty list; the user is warned instead.
            if (m_cPointsList.Count == 0)
            {
                Program.MessageBox("Attenzione nessun Punto trovato.");
                return;
            }
            Program.Database.ClearAdattaPoints();
            Program.EngineMng.Orienta(m_cPointsList, true);
        }

        private void m_btnRipristina_Click(object sender, RoutedEventArgs e)
        {
            Program.Database.ClearAdattaPoints();
            Program.EngineMng.OrientaClear(true);
        }
        private void m_dgPoints_KeyUp(object sender, KeyEventArgs e)
        {
            if (this.m_dgPoints.SelectedItems.Count == 0)
                return;
            if (e.Key == Key.Delete)
            {
                int ndel = this.m_dgPoints.SelectedItems.Count;
                for (int i = 0; i < ndel; i++)
                {
                    // Index 0 is read on each pass because removing an item from the bound
                    // collection also takes it out of the selection; the count is captured
                    // beforehand since SelectedItems shrinks.
                    AnOrientaPoint p =  this.m_dgPoints.SelectedItems[0] as AnOrientaPoint;
                    this.m_cPointsList.Remove(p);
                }
                Program.Database.ClearAdattaPoints();
                // With no points left, the orientation is cleared instead of recomputed.
                if (m_cPointsList.Count == 0)
                {
                    Program.EngineMng.OrientaClear(true);
                    return;
                }
                Program.EngineMng.Orienta(m_cPointsList, true);
            }
        }
        
        
        private void AnPropOrientaDlg_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Program.PromptMng.EscCommand();
        }
    }
}
