using System.Windows;
using System.Windows.Media;

namespace Norrimex
{
    /// <summary>
    /// I passi della palette Proposta che i bottoni del ribbon "Proposta di aggiornamento"
    /// (RibbonSet/AnRibbonProposta, RibbonCommands) eseguono: gli stessi dei link e bottoni della palette.
    /// </summary>
    public partial class AnPaletteProposta
    {
        /// <summary>
        /// Mostra il pannello Adatta come il bottone Adatta della palette; false se nessun Estratto è
        /// caricato e l'utente non lo carica.
        /// </summary>
        public bool ViewAdattaPanel()
        {
            if (IsEstrattoLoad() == false) { return false; }
            DisablePanels();
            m_pnlAdatta.Visibility = Visibility.Visible;
            m_btnAdatta.Background = Brushes.LightSteelBlue;
            return true;
        }

        /// <summary>
        /// Raggio massimo dell'adattamento automatico, letto da Adatta.
        /// </summary>
        public void SetRadiusMax(string csRadiusMax)
        {
            m_txtRadiusMax.Text = csRadiusMax;
        }

        public void Adatta()
        {
            m_btnAdattaLib_Click(null, null);
        }

        public void DoAdattaManual()
        {
            m_linkAdattaManuale_MouseDown(null, null);
        }

        /// <summary>
        /// Se il disegno ha già le coppie di punti di orientamento, il Libretto viene orientato su di
        /// esse e torna true; senza coppie torna false e i punti vanno selezionati (SelectOrientaPoints).
        /// </summary>
        public bool MatchOrienta()
        {
            Program.EngineMng.GetOrientaPoints(out m_cOrientaPointsList);
            if (m_cOrientaPointsList.Count == 0) { return false; }
            m_dgOrientaPoints.ItemsSource = m_cOrientaPointsList;
            Program.EngineMng.Orienta(m_cOrientaPointsList, true);
            return true;
        }

        /// <summary>
        /// Mostra il pannello Orienta e seleziona i punti come il bottone "Seleziona punti".
        /// </summary>
        public void SelectOrientaPoints()
        {
            m_btnOrienta_Click(null, null);
            if (m_pnlOrienta.Visibility != Visibility.Visible) { return; }
            m_btnSelectPoints_Click(null, null);
        }
    }
}
