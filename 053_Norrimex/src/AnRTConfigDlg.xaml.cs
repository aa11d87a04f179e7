/*
 * Modal dialog for serial-port parameters: port name, baud rate, data bits, stop bits and parity.
 * The choice lists come from the current serial settings and the two enums. The preselected values
 * come from RealTimeSettings, and OK writes the values back there as ints and saves them. Each
 * check on OK stops at the first failure, shows a message and leaves the dialog open, so nothing
 * is saved until every check passes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Norrimex.Properties;
using Norrimex.LanguageRes;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnRTConfigDlg.xaml
    /// </summary>
    public partial class AnRTConfigDlg : Window
    {
        /// <summary>
        /// init
        /// </summary>
        public AnRTConfigDlg()
        {
            InitializeComponent();
            // The serial settings object supplies only the lists of allowed values; the stored
            // choices are read from RealTimeSettings below.
            AnSerialSettings mySettings = Program.ComunicationPortManager.SerialPortManager.CurrentSerialSettings;
            
            m_cmbPortName.ItemsSource = mySettings.PortNameCollection;
            m_cmbBoundRate.ItemsSource = mySettings.BaudRateCollection;
            m_cmbDataBits.ItemsSource = mySettings.DataBitsCollection;
            m_cmbBitsStop.ItemsSource = Enum.GetValues(typeof(AnStopBits));
            m_cmbParity.ItemsSource = Enum.GetValues(typeof(AnParity));
        
            // la carico dalle impostazioni di Default
            m_cmbPortName.Text = RealTimeSettings.Default.g_csPortName;
            // If no list item equals the stored value, the selection stays empty and OK reports
            // it.
            m_cmbBoundRate.SelectedItem = RealTimeSettings.Default.g_nBoundRate;
            m_cmbDataBits.SelectedItem = RealTimeSettings.Default.g_nDataBits;
            // The stored ints are cast to the enum types so that they can match the items produced
            // by Enum.GetValues.
            m_cmbBitsStop.SelectedItem = (AnStopBits)RealTimeSettings.Default.g_nStopBits;
            m_cmbParity.SelectedItem = (AnParity)RealTimeSettings.Default.g_nParity;
        } // end init

        /// <summary>
        /// m_btnOk_Click
        /// </summary>
        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Text is read rather than SelectedItem, so a typed name is accepted as long as the
            // next check finds it.
            string csPortName = m_cmbPortName.Text;
            if (string.IsNullOrEmpty(csPortName))
            {
                MessageBox.Show("Attenzione nessuna Porta di Comunicazione selezionata.");
                return;
            }
            
            // The port must exist according to the communication manager, not merely be non-empty.
            if (!Program.ComunicationPortManager.ExistPortName(csPortName))
            {
                MessageBox.Show("Attenzione nome porta " + csPortName + " non trovato.");
                return;
            }
            
            if (m_cmbBoundRate.SelectedItem == null)
            {
                MessageBox.Show("Attenzione nessuna Velocità selezionata.");
                return;
            }

            if (m_cmbBitsStop.SelectedItem == null)
            {
                MessageBox.Show("Attenzione nessun Bit Stop selezionato.");
                return;
            }

            if (m_cmbParity.SelectedItem == null)
            {
                MessageBox.Show("Attenzione nessuna Parità selezionata.");
                return;
            }

            if (m_cmbDataBits.SelectedItem == null)
            {
                MessageBox.Show("Attenzione nessuna Lunghezza selezionata.");
                return;
            }
            
            RealTimeSettings.Default.g_csPortName = csPortName;
            // The int casts require the lists to hold int values; the enum selections are stored
            // as their numeric values.
            RealTimeSettings.Default.g_nBoundRate = (int)m_cmbBoundRate.SelectedItem;
            RealTimeSettings.Default.g_nStopBits = (int)m_cmbBitsStop.SelectedItem;
            RealTimeSettings.Default.g_nDataBits = (int)m_cmbDataBits.SelectedItem;
            RealTimeSettings.Default.g_nParity = (int)m_cmbParity.SelectedItem;
            // Save persists all five values together; on Cancel none of them change.
            RealTimeSettings.Default.Save();
       
            DialogResult = true;
            Close();
        } // end m_btnOk_Click

        /// <summary>
        /// m_btnCancel_Click
        /// </summary>
        private void m_btnCancel_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        } // end m_btnCancel_Click

        private void m_cmbPortName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    } // end class
} // end namespace
