using System.Windows;
using System.Windows.Controls;
using AnJobs;

namespace Norrimex
{
    /// <summary>
    /// Le misure con la stazione totale (Program.StartStationDialog): dalla stazione scelta si batte un punto, o i punti
    /// di una spezzata che diventa un contorno; ogni misura arriva dallo strumento ad AnComunicationDataMng.
    /// </summary>
    public partial class AnRTStationDlg : Window
    {
        public AnRTStationDlg()
        {
            InitializeComponent();
            // Le stazioni celerimetriche del libretto; si parte dall'ultima.
            List<AnData> cStations;
            Program.EngineMng.GetStationsList(out cStations);
            m_cmbStation.ItemsSource = cStations.Where(s => s.Value2 is AnStationCel).ToList();
            m_cmbStation.SelectedIndex = m_cmbStation.Items.Count - 1;
        }

        private void m_cmbStation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AnData cStation = m_cmbStation.SelectedItem as AnData;
            if (cStation != null)
                m_txtPointName.Text = Program.EngineMng.GetNextPointName(cStation.Name);
        }

        // La stazione e il nome del punto sono obbligatori.
        private bool GetMeasureData(out AnStationCel cStation, out string csPointName)
        {
            AnData cData = m_cmbStation.SelectedItem as AnData;
            cStation = cData == null ? null : (AnStationCel)cData.Value2;
            csPointName = m_txtPointName.Text;
            if (cStation == null)
            {
                Program.MessageBox("Attenzione nessuna Stazione selezionata.", false);
                return false;
            }
            if (string.IsNullOrEmpty(csPointName))
            {
                Program.MessageBox("Attenzione il campo Nome Punto è obbligatorio.", false);
                return false;
            }
            return true;
        }

        private void m_btnMisura_Click(object sender, RoutedEventArgs e)
        {
            AnStationCel cStation;
            string csPointName;
            if (GetMeasureData(out cStation, out csPointName))
                Program.ComunicationPortManager.StartMeasure(csPointName, m_txtComm.Text, AnUtility.ConvertToDouble(m_txtHPrisma.Text), cStation);
        }

        private void m_btnPoly_Click(object sender, RoutedEventArgs e)
        {
            AnStationCel cStation;
            string csPointName;
            if (GetMeasureData(out cStation, out csPointName))
                Program.ComunicationPortManager.StartDrawPoly(csPointName, m_txtComm.Text, AnUtility.ConvertToDouble(m_txtHPrisma.Text), cStation);
        }

        private void m_btnPolyNext_Click(object sender, RoutedEventArgs e)
        {
            AnStationCel cStation;
            string csPointName;
            if (GetMeasureData(out cStation, out csPointName))
                Program.ComunicationPortManager.DrawPolyline(csPointName, m_txtComm.Text, AnUtility.ConvertToDouble(m_txtHPrisma.Text), cStation);
        }

        private void m_btnPolyClose_Click(object sender, RoutedEventArgs e)
        {
            if (!Program.ComunicationPortManager.ClosePolyline())
                Program.MessageBox("Attenzione nessuna spezzata da chiudere.", false);
        }

        private void m_btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
