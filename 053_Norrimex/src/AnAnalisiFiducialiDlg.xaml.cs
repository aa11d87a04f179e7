/*
 * Shows a list of fiducial analysis rows in a grid and, on OK, hands that same list to the
 * external measured-fiducials analysis, with this window as its owner. The grid is bound to the
 * caller's collection itself, not to a copy, and OK passes that same instance on.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.Windows.Interop;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnAnalisiFiducialiDlg.xaml
    /// </summary>
    public partial class AnAnalisiFiducialiDlg : Window
    {
        ObservableCollection<AnGlobalAnalisiFid> m_cAnalisiFidList;

        public AnAnalisiFiducialiDlg(ObservableCollection<AnGlobalAnalisiFid> cAnalisiFidList)
        {
            InitializeComponent();

            m_cAnalisiFidList = cAnalisiFidList;


            m_dgPoints.ItemsSource = null;

            m_dgPoints.ItemsSource = cAnalisiFidList;
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {

            DialogResult = false;

            this.Close();
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {


            this.Cursor = Cursors.Wait;

            // The HWND from WindowInteropHelper is how the WinForms-side tool gets this WPF window
            // as its owner.
            IntPtr hwnd = new WindowInteropHelper(this).Handle;

            AnTAFMng.StartInterTAFMisurate(m_cAnalisiFidList, hwnd);

            this.Cursor = Cursors.Arrow;
        }
    }
}
