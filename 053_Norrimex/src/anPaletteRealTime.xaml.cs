/*
 * Palette control whose buttons forward to the serial configuration dialog, to job creation, to
 * data import, to properties and to starting the station dialog. The station button runs a chain
 * of checks: the configured port must exist, a libretto must exist, and only then does the station
 * dialog open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Norrimex.Properties;
using Norrimex.LanguageRes;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for anPaletteRealTime.xaml
    /// </summary>
    public partial class AnPaletteRealTime : UserControl
    {
        /// <summary>
        /// init
        /// </summary>
        public AnPaletteRealTime()
        {
            InitializeComponent();
        } // end init

        /// <summary>
        /// InitializeControls 
        /// </summary>

        public void InitializeControls()
        { 
        } 

        /// <summary>
        /// m_btnConfig_Click
        /// </summary>
        private void m_btnConfig_Click(object sender, RoutedEventArgs e)
        {
            AnRTConfigDlg dlg = new AnRTConfigDlg();
            // Any values saved by the dialog go to RealTimeSettings.
            Program.ShowDialog(dlg);
        } // end m_btnConfig_Click

        /// <summary>
        /// m_btnNew_Click
        /// </summary>
        private void m_btnNew_Click(object sender, RoutedEventArgs e)
        {
            // The new job is created before the controls are refreshed, so the refresh shows the
            // new job.
            Program.ComunicationPortManager.NewLavoro();
            Program.InitializeControls();
        }  // end m_btnNew_Click

        /// <summary>
        /// m_btnImport_Click
        /// </summary>
        private void m_btnImport_Click(object sender, RoutedEventArgs e)
        {
            // The two import buttons share ImportData and differ only in the flag.
            AnMenuController.ImportData(false);
        } // end m_btnImport_Click

        /// <summary>
        /// m_btnImportFile_Click
        /// </summary>
        private void m_btnImportFile_Click(object sender, RoutedEventArgs e)
        {
            AnMenuController.ImportData(true);
        } // end m_btnImportFile_Click

        /// <summary>
        /// m_btnProprieta_Click
        /// </summary>
        private void m_btnProprieta_Click(object sender, RoutedEventArgs e)
        {
            AnMenuController.Proprieta(); 
        } // end m_btnProprieta_Click

        /// <summary>
        /// m_btnStrum_Click
        /// </summary>
        private void m_btnStrum_Click(object sender, RoutedEventArgs e)
        {
            // The stored name is upper-cased before the existence check.
            string csPort = RealTimeSettings.Default.g_csPortName.ToUpper();
            bool bFound = Program.ComunicationPortManager.ExistPortName(csPort);
            if (!bFound)
            {
                Program.MessageBox(LanguageRes.Language.msgAttPortName + " " + csPort + " " + LanguageRes.Language.msgNotFound);
                AnRTConfigDlg config = new AnRTConfigDlg();
                // If the configuration dialog is cancelled, the station is not started; after OK
                // the port is not checked again, because the dialog already checked it.
                if (!Program.ShowDialog(config))
                    return;
            }

            // With no libretto, a new job is created first, and a failure here also aborts.
            bFound = Program.EngineMng.ExistLibretto();
            if (!bFound)
            {
                bFound = Program.ComunicationPortManager.NewLavoro();
                if (!bFound)
                    return;
                // The controls are refreshed only when a job was just created.
                Program.InitializeControls();
            }
            Program.StartStationDialog();
        } // end m_btnStrum_Click
    } // end  class
} // end namespace
