/*
 * A dialog that shows a list of error entries in a grid. Cancel sets DialogResult to false and
 * closes, which requires the window to have been opened with ShowDialog.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using AnJobs;

namespace Norrimex
  {
  /// <summary>
  /// Logica di interazione per AnReportErrorDlg.xaml
  /// </summary>
  public partial class AnReportErrorDlg : Window
    {

    public AnReportErrorDlg(List<AnData> cErrorList)
      {
      InitializeComponent();

      m_dgErrori.ItemsSource = cErrorList;
      }

    private void m_btnCancel_Click(object sender, RoutedEventArgs e)
      {
      DialogResult = false;
      Close();
      }
    }
  }
