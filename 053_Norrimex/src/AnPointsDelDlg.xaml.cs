/*
 * Window that gathers point names into a collection bound to its data grid, one name per selection
 * made through AnMenuController.SelectPointName.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace Norrimex
{
  ///<summary>
  ///Finestra di selezione dei punti da cancellare
  ///</summary>
  public partial class AnPointsDelDlg : Window
  {
    ObservableCollection<AnGlobalPoint> m_cPointsList;

    public AnPointsDelDlg()
    {
      InitializeComponent();
      m_cPointsList = new ObservableCollection<AnGlobalPoint>();
      m_dgPoints.ItemsSource = m_cPointsList;
    }

    private void m_btnCampiona_Click(object sender, RoutedEventArgs e)
    {
      // Keeps asking for points until SelectPointName returns false. Each name is added with an
      // empty code and no duplicate check, so picking a point twice lists it twice.
      while (true)
      {
        string csName;
        bool bIsSelected = AnMenuController.SelectPointName(out csName);
        if (!bIsSelected)
          break;
        AnGlobalPoint cPoint = new AnGlobalPoint(csName, "");
        m_cPointsList.Add(cPoint);
      }
      // Rebinding and refreshing after the loop makes the grid redraw with every name added.
      m_dgPoints.ItemsSource = m_cPointsList;
      m_dgPoints.Items.Refresh();
    }

    private void m_btnOk_Click(object sender, RoutedEventArgs e)
    {
    }

    private void m_btnCancel_Click(object sender, RoutedEventArgs e)
    {
    }
  }
}
