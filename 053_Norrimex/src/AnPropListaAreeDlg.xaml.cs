/*
 * A dialog that lists areas in a grid. Double-clicking zooms the drawing onto the centroid of the
 * first selected area, using the ZoomParticelle setting as the zoom value.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using AnJobs;

namespace Norrimex
  {
  /// <summary>
  /// Logica di interazione per AnPropListaAreeDlg.xaml
  /// </summary>
  public partial class AnPropListaAreeDlg : Window
    {
    #region Construction Destruction
    public AnPropListaAreeDlg(List<AnGlobalArea> cAreeList)
      {
      InitializeComponent();
      m_cAreeList = cAreeList;
      m_dgAree.ItemsSource = null;
      m_dgAree.ItemsSource = m_cAreeList;

      }
    #endregion


    private void m_btnCancel_Click(object sender, RoutedEventArgs e)
      {
      Close();
      }

    private List<AnGlobalArea> m_cAreeList;

    private void m_dgAree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
      {
      // A double-click with nothing selected does nothing.
      if (m_dgAree.SelectedItems.Count == 0)
        return;

      double dPos = Norrimex.Properties.Settings.Default.ZoomParticelle;
      AnGlobalArea cArea = m_dgAree.SelectedItems[0] as AnGlobalArea;

      // The setting is truncated toward zero, so 150.9 is passed as 150.
      Program.PromptMng.ZoomCenter(cArea.Baricentro.X,cArea.Baricentro.Y, (int)dPos);
      }

    }
  }
