/*
 * Asks for a station name, a choice from the caller's AnData list shown by its Name property, and
 * an optional quota. On OK the choice, the quota and the instrument height are exposed through
 * properties.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Norrimex
{
    /// <summary>
    /// Interaction logic for AnStationGraficaDlg.xaml
    /// </summary>
    public partial class AnStationGraficaDlg : Window
    {
        private AnData m_cStationSel; 
        public AnData StationSel
        {
            get { return m_cStationSel; }
            set { m_cStationSel = value; }
        }

        /// <summary>
        /// Reads the text box directly rather than a value saved on OK, so it returns whatever the
        /// box holds when it is read.
        /// </summary>
        public string StationName
        {
            get { return m_txtNomeStazione.Text; }
        }
        
        private double m_dQuotaStaz;
        public double QuotaStazione
        {
            get { return m_dQuotaStaz; }
        }

        private double m_dHStrum;
        public double HStrum
        {
            get { return m_dHStrum; }
        }

        public AnStationGraficaDlg(string csStationName, List<AnData> cStationsList, bool bIsPianoQuot)
        {
            InitializeComponent();

            m_txtNomeStazione.Text = csStationName;
            m_cmbStations.DisplayMemberPath = "Name";
            m_cmbStations.ItemsSource = cStationsList;

            // Preselects the first station so OK succeeds without the user choosing. An empty list
            // leaves no selection, and OK is then refused.
            if (m_cmbStations.Items.Count > 0)
            {
                m_cmbStations.SelectedIndex = 0;
            }

            // Hidden still keeps the panel's layout space, and the window height is reduced by a
            // fixed 55 as well.
            if (!bIsPianoQuot)
            {
                m_pnlQuota.Visibility = Visibility.Hidden;
                this.Height -= 55;
            }
        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void m_btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(m_txtNomeStazione.Text))
            {
                Program.MessageBox("Attenzione il campo Nome Stazione è obbligatorio.");
                return;
            }
            if (m_cmbStations.SelectedItem == null)
            {
                Program.MessageBox("Attenzione nessuna Stazione selezionata.");
                return;
            }
            m_cStationSel = m_cmbStations.SelectedItem as AnData;
            // Both numbers are parsed even when the quota panel is hidden, taking whatever text
            // their boxes hold.
            m_dQuotaStaz = AnUtility.ConvertToDouble(m_txtQuotaStaz.Text);
            m_dHStrum = AnUtility.ConvertToDouble(m_txtHStrum.Text);
            
            this.DialogResult = true;
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_txtQuotaStaz.SelectAll();
            m_txtQuotaStaz.Focus();
        }

    }
}
