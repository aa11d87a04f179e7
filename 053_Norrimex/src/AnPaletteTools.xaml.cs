using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;

namespace Norrimex
{
    /// <summary>
    /// Gestisce la Palette degli Strumenti
    /// </summary>
    public partial class AnPaletteTools : System.Windows.Controls.UserControl
    {
        //
        #region Costruttori e Distruttori

        /// <summary>
        /// Costruttore
        /// </summary>
        public AnPaletteTools()
        {
            // The panels hidden or shown by InitializeControls exist only after this call.
            InitializeComponent();
        }

        #endregion

        //
        #region Gestione Controlli Utente

        /// <summary>
        /// Inizializza i Controlli
        /// </summary>
        internal void InitializeControls()
        {
            // Only the exact string "en-US" hides the registry panels; any other culture value,
            // including an empty one, shows them.
            if (Norrimex.Properties.Settings.Default.g_csCurrentCulture == "en-US")
            {
                // In English mode the Proposta/DocFa links and the registry buttons (Monografia,
                // InterTAF, CXF, Pregeo) are hidden, because they belong to the Italian workflow.
                m_pnlPregeo.Visibility = Visibility.Collapsed;
                m_pnlCatatsto.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_pnlPregeo.Visibility = Visibility.Visible;
                m_pnlCatatsto.Visibility = Visibility.Visible;
            }
        }
        #endregion

        //
        #region Gestione Eventi

        /// <summary>
        /// Visualizzazione del libretto in GE
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnViewLibGE_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AnWgs84CoordMng.ViewLibInGE();
        }
        /// <summary>
        /// Crea i file kml/kmz da visualizzare in GE
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnExpGE_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AnWgs84CoordMng.EsportaFileKmz();
        }
        /// <summary>
        /// Crea dilure di trasformazione coordinate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnTransfWgs84_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AnWgs84CoordMng.TransformCoordWgs84Libretto();
        }
        /// <summary>
        /// Crea file di esportazione delle coordinate Guaus_Bodlander e WGS84
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnExpWgs84_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AnMenuController.ExpCoordWgs84();
        }

        private void m_btnGeoCalc_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AnMenuController.StartGeoCalc();
        }

        /// <summary>
        /// Richiama la monografia topografica (free)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnMonografia_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The CAD main window handle is passed so the external tool has an owner window.
            AnTAFMng.StartMonograf(Program.MainWindowHandle);
        }
        /// <summary>
        /// Richiama InterTAF
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnInterTAF_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AnTAFMng.StartInterTAF(Program.MainWindowHandle);
        }
        /// <summary>
        /// Importa file frazionamento formato CXF
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnCxf_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AnMenuController.ImportCxfFile();
        }

        private void m_btnDivParallela_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AnMenuController.FrazForDivParallel();
        }
        private void m_btnDivPoint_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The flag picks the division mode: false divides through a point, true through a
            // vertex.
            AnMenuController.FrazForPointInternal(false);
        }
        private void m_btnDivVertex_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AnMenuController.FrazForPointInternal(true);
        }
        private void m_btnDivPerpend_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AnMenuController.FrazPerpendSide();
        }

        private void m_btnPregeo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //invoco avvio programma
            if (!AnPregeoMng.ExistPregeo())
                return;

      
            // Runs only after ExistPregeo succeeds, so Process.Start is given a path that has been
            // checked first.
            System.Diagnostics.Process.Start(AnPregeoMng.PathPregeoExe);
        }

        /// <summary>
        /// Gestisce apertura maschera di parametratura fiduciali
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnParametratura_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AnMenuController.Parametratura();
        }

        /// <summary>
        /// INVIA IL COMANDO PER LA VISUALIZZAZIONE DEL LIBRETTO
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_linkPaletteLibretto_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.ViewLibretto();
        }

        /// <summary>
        /// INVIA IL COMANDO PER LA VISUALIZZAZIONE DELLA DIFFERENZA FRA PROPOSTA E LIBRETTO
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_linkPaletteProposta_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.ViewProposta();
        }

        /// <summary>
        /// INVIA IL COMANDO PER LA VISUALIZZAZIONE DELLA CONFRONTO DOCFA LIBRETTO
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_linkPaletteInDocfa_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.ViewInDocfa();
        }

        /// <summary>
        /// Utility varie
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_linkPaletteInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.ViewUtility();
        }
        /// <summary>
        /// GeoRaferimento immagini
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnGeoRef_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //invia comando
            string strCmd = "_ALIGN ";
            // The trailing space acts as Enter on the command line, so ALIGN starts straight away.
            Program.PromptMng.SendCommand(strCmd);

        }

        private void m_btnImpLibGE_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AnWgs84CoordMng.ImportGoogleEarth();
        }

        private void m_btnTifTfw_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            AnMenuController.ImportTifTfwFile();
        }

        private void m_btnScaleImg_Click(object sender, System.Windows.RoutedEventArgs e) 
        {
            AnMenuController.ScaleImage();
        }
        /// <summary>
        /// Avvio Utility SIT
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnSIT_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Norrimex.AnWebBrowserDlg dlg = new Norrimex.AnWebBrowserDlg();
            // Shown modeless so the user can keep working in the drawing while the dialog stays
            // open.
            Program.ShowModeless(dlg);
        }
        //
        /// <summary>
        /// Gestione Testi
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_btnTextsMng_Click(object sender, RoutedEventArgs e)
        {
            Norrimex.AnTextsMngDlg dlg = new Norrimex.AnTextsMngDlg();
            Program.ShowModeless(dlg);
        }

        #endregion
    }
}
