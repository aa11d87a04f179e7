/*
 * Loads nine layer color indices from the application settings and shows them in a WPF dialog as
 * colored swatches. Each index goes through Program.PromptMng.GetColor to get red, green and blue
 * values, and those fill the matching rectangle. Each color button opens SelectColor and uses its
 * own Tag to decide which field and swatch take the new index. OK and Cancel only set
 * DialogResult. The dialog saves nothing itself, so the chosen indices stay in the public fields
 * for whoever opened it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;

namespace Norrimex
{
    /// <summary>
    /// Gestisce la scelta dei Colori dei Layer
    /// </summary>
    public partial class AnLayersColorMngDlg : System.Windows.Window
    {
        //
        #region Definizioni Membri

        public short m_nCerchiStazioni = 0;
        /// <summary>
        /// Each field holds the color index behind one swatch. The constructor replaces the zero
        /// defaults with the saved settings, and Button_Click replaces a field only after a
        /// successful pick, so a field and its swatch always show the same index.
        /// </summary>
        public short m_nNomiStazioni = 0;
        public short m_nCerchiPunti = 0;
        public short m_nNomiPunti = 0;
        public short m_nQuote = 0;
        public short m_nCommenti = 0;
        public short m_nFiduciali = 0;
        public short m_nCollFid = 0;
        public short m_nCollStazioni = 0;


        #endregion

        //
        #region Costruttori e Distruttori

        /// <summary>
        /// Costruttore
        /// </summary>
        public AnLayersColorMngDlg()
        {
            InitializeComponent();

            //caricamento colori autocad
            m_nCerchiStazioni = Norrimex.Properties.Settings.Default.LayerCerchiStazioniColorIndex;
            // Shared out targets for all nine conversions below. Each GetColor call overwrites
            // them before the next brush is built, so the order of the load-convert-fill blocks
            // doesn't matter.
            byte red = 0;
            byte green = 0;
            byte blue = 0;
            //colore cerchi stazioni
            Program.PromptMng.GetColor(m_nCerchiStazioni, out red, out green, out blue);
            // Color.FromRgb gives an opaque color with alpha 255, so every swatch is drawn fully
            // opaque whatever index it shows.
            m_rStationCircle.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));

            // Each remaining layer repeats the same three steps: read the index from settings,
            // keep it in its field, then turn it into a brush for its rectangle.
            m_nNomiStazioni = Norrimex.Properties.Settings.Default.LayerTestiStazioniColorIndex;
            Program.PromptMng.GetColor(m_nNomiStazioni, out red, out green, out blue);
            m_rStationName.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
            //colore cerchi punti, blocco _PLUSXYZ
            m_nCerchiPunti = Norrimex.Properties.Settings.Default.LayerCerchiPuntiColorIndex;
            Program.PromptMng.GetColor(m_nCerchiPunti, out red, out green, out blue);
            m_rPointCircle.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
            //colore test i punti
            m_nNomiPunti = Norrimex.Properties.Settings.Default.LayerTestiPuntiColorIndex;
            Program.PromptMng.GetColor(m_nNomiPunti, out red, out green, out blue);
            m_rPointName.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
            //colore piano quotato
            m_nQuote = Norrimex.Properties.Settings.Default.LayerPianoQuotatoColorIndex;
            Program.PromptMng.GetColor(m_nQuote, out red, out green, out blue);
            m_rQuote.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
            //colore layer commento
            m_nCommenti = Norrimex.Properties.Settings.Default.LayerCommentiColorIndex;
            Program.PromptMng.GetColor(m_nCommenti, out red, out green, out blue);
            m_rCommenti.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
            //colore fiduciali della RIL
            m_nFiduciali = Norrimex.Properties.Settings.Default.LayerRILFiducialiColorIndex;
            Program.PromptMng.GetColor(m_nFiduciali, out red, out green, out blue);
            m_rFiduciali.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
            //colore elementi collegamento fiduciali
            m_nCollFid = Norrimex.Properties.Settings.Default.LayerCollFiducialiColorIndex;
            Program.PromptMng.GetColor(m_nCollFid, out red, out green, out blue);
            m_rCollFiduciali.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
            //colore collegamenti stazioni ril
            m_nCollStazioni = Norrimex.Properties.Settings.Default.LayerReteRilievoColorIndex;
            // This field is loaded from LayerReteRilievoColorIndex. Its name does not match the
            // setting, so keep this pairing if either side is renamed.
            Program.PromptMng.GetColor(m_nCollStazioni, out red, out green, out blue);
            m_rCollStazioni.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
        }

        #endregion

        //
        #region Gestione Pulstanti

        /// <summary>
        /// Handles the Click event of the m_btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void m_btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // false tells the code that called ShowDialog to discard the picks. Setting
            // DialogResult only works on a window opened with ShowDialog.
            this.DialogResult = false;// _Chiude e restituisce il risultato;
            this.Close();// _Chiude la maschera;
        }

        /// <summary>
        /// Handles the Click event of the m_btnOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void m_btnOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // true tells the caller that the public fields now hold the accepted indices.
            this.DialogResult = true;// _Chiude e restituisce il risultato;
            this.Close();// _Chiude la maschera;
        }

        #endregion
        //
        #region Gestione Eventi UI

        /// <summary>
        /// Handles the Click event of the color selection buttons.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            byte red = 0;
            byte green = 0;
            byte blue = 0;
            // Receives the index chosen in the picker. It is used only if SelectColor returns
            // true.
            short iCol = 0;

            //gestione colore selezionato
            if (Program.PromptMng.SelectColor(out iCol) == false)
                return;
            // Reached only after a confirmed pick. A cancelled picker returns before this line and
            // leaves every field and swatch as it was.
            Program.PromptMng.GetColor(iCol, out red, out green, out blue);

            // The sender's Tag string, not the button's name, decides which of the nine field and
            // swatch pairs changes, so every color button needs a Tag that matches a case below.
            Button btn = sender as Button;
            string strTag = btn.Tag.ToString();
            // The switch compares whole, case-sensitive strings. For example, picking index 3 on a
            // button tagged "NP" sets m_nNomiPunti to 3 and refills m_rPointName with the RGB that
            // GetColor returned for 3. A tag that matches no case discards the pick without
            // changing anything.
            switch (strTag)
            {
                case "CS":
                    this.m_nCerchiStazioni = iCol;
                    m_rStationCircle.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
               break;
                case "NS":
                    this.m_nNomiStazioni = iCol;
                    m_rStationName.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
                    break;
                case "CP":
                    this.m_nCerchiPunti = iCol;
                    this.m_rPointCircle.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
                    break;
                case "NP":
                    this.m_nNomiPunti = iCol;
                    this.m_rPointName.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
                    break;
                case "Q":
                    this.m_nQuote = iCol;
                    this.m_rQuote.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
                    break;
                case "C":
                    this.m_nCommenti = iCol;
                    this.m_rCommenti.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
                    break;
                case "F":
                    this.m_nFiduciali = iCol;
                    this.m_rFiduciali.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
                    break;
                // "CF" is its own case and does not overlap with "C" or "F", because each case
                // matches the exact string.
                case "CF":
                    this.m_nCollFid = iCol;
                    this.m_rCollFiduciali.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
                    break;
                // "RR" updates m_nCollStazioni, the field the constructor loads from
                // LayerReteRilievoColorIndex, together with the m_rCollStazioni swatch.
                case "RR":
                    this.m_nCollStazioni = iCol;
                    this.m_rCollStazioni.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(red, green, blue));
                    break;
            }

        }

        #endregion
    }
}
