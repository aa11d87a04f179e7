/*
 * Shows the caller's AnGlobalPoint collection in a grid, and Cancel closes the window with a false
 * result. The grid is bound to that same collection object, so changes made through the grid reach
 * the caller's list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnAllAltFiliMediDlg.xaml
    /// </summary>
    public partial class AnAllAltFiliMediDlg : Window
    {
        private ObservableCollection<AnGlobalPoint> m_cPointsList;

        public AnAllAltFiliMediDlg(ref ObservableCollection<AnGlobalPoint> cPointsList)
        {
            InitializeComponent();

            m_cPointsList = cPointsList;
            m_dgPoints.ItemsSource = m_cPointsList;
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
