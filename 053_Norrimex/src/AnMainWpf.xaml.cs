/*
 * Runs the main window and the application-wide state the rest of the program reads. The window
 * hosts the drawing canvas, its menu panels and palettes, a borderless full-screen mode and custom
 * minimize, maximize and close buttons. On load it records itself and its handle in App and
 * Program, opens a new drawing and initializes the controls and the canvas. After the first render
 * it checks the license, closes the window if the check fails, and otherwise may show the intro
 * dialog. The static Program part holds lookup lists filled once by Initialize, size settings for
 * circles and texts, shared managers, the dialog helpers that use the main window handle as owner,
 * and the switch for listening to drawing changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;


namespace Norrimex
{
	/// <summary>
	/// Interaction logic for AnMainWpf.xaml
	/// </summary>
	public partial class AnMainWpf : System.Windows.Window
	{
        /// <summary>
        /// Set to true only after the license check in Window_ContentRendered passes;
        /// Window_Closing reads it to skip the save prompt when the window closes before that
        /// point, such as after a failed check.
        /// </summary>
        bool m_bIsActive = false;

        /// <summary>
        /// Passes through the canvas's m_hLcWnd field unchanged, so callers get the canvas's value
        /// without reaching into m_Canvas.
        /// </summary>
        public int LcWnd
        {
            get
            {
                return m_Canvas.m_hLcWnd;
            }//fine get
        }//fine LcWnd

        /// <summary>
        /// Passes through the canvas's m_hDrw field unchanged, in the same way as LcWnd.
        /// </summary>
        public int HDrw
        {
            get
            {
                return m_Canvas.m_hDrw;
            }//fine get
        }//fine HDrw

        public AnPaletteDrawFooter GetMenuFooter()
        {
            return m_pnlMenuFooter;
        }//fine GetMenuFooter

        public AnLiteCAD GetCad()
        {
            return m_Canvas;
        }//fine GetCad

        public AnMainWpf()
		{
			this.InitializeComponent();
            // Sets the culture of the thread that builds the window, so number text from here on
            // uses "." as the decimal separator.
            Program.InitializeLanguage();
		}//fine AnMainWpf

        /// <summary>
        /// Each panel initializes its own controls; Window_Loaded calls this after the new drawing
        /// is opened.
        /// </summary>
        public void InitializeControls()
        {
            m_pnlMenuFooter.InitializeControls();
            m_pnlMenuRight.InitializeControls();
        }//fine InitializeControls

        /// <summary>
        /// Builds a new solid brush on every call and replaces the drawing panel's background with
        /// it.
        /// </summary>
        public void SetColorBack(System.Windows.Media.Color cColor)
        {
            m_pnlDraw.Background = new System.Windows.Media.SolidColorBrush(cColor);
        }//fine SetColorBack

        public void ViewLibretto()
        {
        }//fine ViewLibretto

        public void ViewProposta()
        {
        }//fine ViewProposta

        public void ViewInfo()
        {
        }//fine ViewInfo

        /// <summary>
        /// Toggles full screen. The visibility of m_pnlSchIntero is the state flag: Collapsed means
        /// windowed. Returns 0 when entering full screen and 1 when leaving it.
        /// </summary>
        public int SetSchermoIntero()
        {
            //SCHERMO INTERO ATTIVO
            int iStateOut = 0;  
            if (m_pnlSchIntero.Visibility == System.Windows.Visibility.Collapsed)
            {
                // Removes the title bar and border before maximizing, so the maximized window
                // covers the whole screen.
                WindowStyle = System.Windows.WindowStyle.None;
                m_pnlSchIntero.Visibility = System.Windows.Visibility.Visible;
                // Going through Normal makes the following Maximized assignment a real change even
                // when the window was already maximized, so the borderless size is applied.
                WindowState = System.Windows.WindowState.Normal;
                WindowState = System.Windows.WindowState.Maximized;
                m_imgWinMax.Source = new BitmapImage(new Uri("/Norrimex;component/Images/Interfaccia/windows.png", UriKind.Relative));
                iStateOut = 0;
            }//fine if
            else
            {
                // Leaving full screen restores the border but leaves WindowState as it is, so the
                // window stays maximized until the user changes it.
                WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
                m_pnlSchIntero.Visibility = System.Windows.Visibility.Collapsed;
                iStateOut = 1;
            }//fine else
            return iStateOut;
        }//fine SetSchermoIntero

        /// <summary>
        /// Runs once, when the window is loaded and before content rendering, and therefore before
        /// the license check in Window_ContentRendered.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            //Imposto l'icona dell'applicativo
            string sIconFile = AnCommon.ExecutingAssemblyFolderPath + "//SIMMCAD.ico";
            // The icon is optional: when the file is missing, the window keeps its default icon
            // and loading goes on.
            if (System.IO.File.Exists(sIconFile) == true)
            {
                System.Uri myUriImage = new System.Uri(sIconFile, System.UriKind.RelativeOrAbsolute);
                this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(myUriImage);
            }//fine if

            App.WindowMain = this;

            // Program.ShowDialog and ShowModeless use this handle as the owner of their dialogs,
            // so dialogs opened before this line have no owner window.
            Program.MainWindowHandle = new WindowInteropHelper(Application.Current.MainWindow).Handle;
            AnCadMenuController.NewDwg("Disegno1");

             Title = "SimmCad - L'Unico Cad pensato per le Agenzie Immobiliari";
            InitializeControls();
            // The Libretto and Proposta links start hidden, so the user can only reach those
            // palettes once other code makes the links visible.
            m_linkLibretto.Visibility = System.Windows.Visibility.Collapsed;
            m_linkProposta.Visibility = System.Windows.Visibility.Collapsed;
            m_Canvas.InitializeLiteCad();
        }//fine Window_Loaded

        private void Window_Closed(object sender, EventArgs e)
        {
        }//fine Window_Closed

        /// <summary>
        /// The license check runs here, after the window is first shown, not in the constructor or
        /// in Loaded, so the activation dialog appears over a visible main window.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (CheckLicense() == false)
            {
                // Close raises Window_Closing, and because m_bIsActive is still false the save
                // prompt is skipped.
                Close();
                return;
            }//fine if

            m_bIsActive = true;

            // The intro dialog is modal; this handler waits until the user closes it.
            if (Properties.Settings.Default.ViewIntro == true)
            {
                AnHelpPreviewDlg cDlg = new AnHelpPreviewDlg();
                Program.ShowDialog(cDlg);
            }//fine if
        }//fine Window_ContentRendered

        private void m_btnMin_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// Toggles between Maximized and Normal and swaps the button image to match the state the
        /// window is now in.
        /// </summary>
        private void m_btnMax_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Maximized)
            {
                WindowState = System.Windows.WindowState.Normal;
                m_imgWinMax.Source = new BitmapImage(new Uri("/Norrimex;component/Images/Interfaccia/window.png", UriKind.Relative));
            }//fine if
            else
            {
                WindowState = System.Windows.WindowState.Maximized;
                m_imgWinMax.Source = new BitmapImage(new Uri("/Norrimex;component/Images/Interfaccia/windows.png", UriKind.Relative));
            }//fine else
        }

        private void m_btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// DragMove lets the user move the borderless window by dragging it. It throws
        /// InvalidOperationException when the left button is no longer pressed, and the empty catch
        /// ignores that case.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch { };
        }

        /// <summary>
        /// Yes saves the drawing and cancels the close if the save returns false. Cancel, or
        /// closing the message box, keeps the window open. No closes without saving.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_bIsActive == false)
                return;
            int result =  Program.MessageBoxYesNoCancel("Salvare le modifiche al Disegno?");
            if (result == 0)
            {
                if (AnCadMenuController.SaveDwg() == false)
                    e.Cancel = true;
            }//fine if
            else
            {
                if (result == 2)
                    e.Cancel = true;
            }//fine else
        }//fine Window_Closing

        /// <summary>
        /// Shared handler for all menu links. The Tag of the TextBlock chooses the palette to show:
        /// "Draw", "Libretto", "Proposta" or "Info". A thickness of 1 marks the active link.
        /// </summary>
        private void m_linkMenu_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Every panel is hidden first, even when the sender turns out not to be a TextBlock,
            // so at most one palette is visible afterwards. An unknown tag leaves all of them
            // hidden.
            DisablePanelsDraw();
            TextBlock link = sender as TextBlock;
            if (link == null)
                return;
            string csTag = link.Tag.ToString();
            if (csTag == "Draw")
            {
                m_pnlMenuRight.Visibility = Visibility.Visible;
                m_linkDraw.BorderThickness = new Thickness(1);
            }//fine if
            else if(csTag == "Libretto")
            {
                m_cPaletteLibretto.Visibility = Visibility.Visible;
                m_linkLibretto.BorderThickness = new Thickness(1);
            }//fine else
            else if (csTag == "Proposta")
            {
                m_cPaletteProposta.Visibility = Visibility.Visible;
                m_linkProposta.BorderThickness = new Thickness(1);
            }//fine else
            else if (csTag == "Info")
            {
                m_cPaletteInfoCad.Visibility = Visibility.Visible;
                m_linkInfo.BorderThickness = new Thickness(1);
            }//fine if
        }//fine m_linkMenu_MouseDown

        /// <summary>
        /// Collapses every palette and panel and clears the border of every menu link, leaving
        /// m_linkMenu_MouseDown to show exactly one.
        /// </summary>
        private void DisablePanelsDraw()
        {
            m_cPaletteLibretto.Visibility = Visibility.Collapsed;
            m_cPaletteProposta.Visibility = Visibility.Collapsed;
            m_cPaletteInfo.Visibility = Visibility.Collapsed;
            m_pnlMenuRight.Visibility = Visibility.Collapsed;
            m_cPaletteInfoCad.Visibility = Visibility.Collapsed;
            m_linkDraw.BorderThickness = new Thickness(0);
            m_linkProposta.BorderThickness = new Thickness(0);
            m_linkLibretto.BorderThickness = new Thickness(0);
            m_linkInfo.BorderThickness = new Thickness(0);
        }//fine DisablePanelsDraw

        /// <summary>
        /// Returns true when the license service already reports the product as enabled. Otherwise
        /// it shows the activation dialog and returns its BValid result.
        /// </summary>
        static bool CheckLicense()
        {
            try
            {
                ActivationKeyCode.AnlLicServiceSupp lClient = new ActivationKeyCode.AnlLicServiceSupp("773", false);
                if (lClient.IsEnabled("SOFTWARE\\Microsoft\\Windows\\SimmCadInch1\\DataInst", "Software\\Melbelix Group\\SimmCad\\CurrentVersion") == false)
                {
                    ActivationKeyCode.ActivationFrm dlg = new ActivationKeyCode.ActivationFrm("773", "SimmCad", "SOFTWARE\\Microsoft\\Windows\\SimmCadInch1\\DataInst", "Software\\Melbelix Group\\SimmCad\\CurrentVersion");
                    dlg.ShowDialog();
                    if (dlg.BValid == false)
                        return false;
                    else
                        return true;
                }//fine if
                return true;

            }//fine try
            catch (Exception excp)
            {
                // Any exception, from the service or from the dialog, is shown to the user and
                // counts as a failed check, which closes the main window.
                Program.MessageBox(excp.Message);
                return false;
            }//fine catch
        }//fine CheckLicense
	}//fine classe AnMainWpf


    internal static partial class Program
    {
        /// <summary>
        /// The lookup lists below are static and shared by the whole program. Most of them are null
        /// until Initialize has run the matching Load method, and callers iterate them directly.
        /// </summary>
        public static List<string> ContorniColoriList
        {
            get
            {
                return m_cContorniColoriList;
            }
        }//fine ContorniColoriList

        public static List<string> ContorniStylesList
        {
            get
            {
                return m_cContorniStylesList;
            }
        }//fine ContorniStylesList

        public static List<AnData> QualitaList
        {
            get
            {
                return m_cQualitaList;
            }
        }//fine QualitaList

        internal static AnDatabase Database
        {
            get
            {
                return m_cDatabase;
            }//fine get
        }//fine Database

        /// <summary>
        /// The setter lets callers replace the whole list. LoadSnapModes replaces it with the list
        /// that AnCadMenuController fills.
        /// </summary>
        public static List<AnData> SnapModes
        {
            get
            {
                return m_cSnapModes;
            }
            set
            {
                m_cSnapModes = value;
            }//fine set
        }//fine SnapModes

        public static void LoadSnapModes()
        {
            AnCadMenuController.LoadSnapModes(out m_cSnapModes);
        }//fine LoadSnapModes

        public static List<AnData> Professioni
        {
            get
            {
                return m_cProfessioni;
            }
        }//fine Professioni

        /// <summary>
        /// Rebuilds the list on each call, so calling it again does not add duplicates. Name and
        /// value are the same text for every entry.
        /// </summary>
        public static void LoadProfessioni()
        {
            m_cProfessioni = new List<AnData>();
            m_cProfessioni.Add(new AnData("AGROTECNICO", "AGROTECNICO"));
            m_cProfessioni.Add(new AnData("ARCHITETTO", "ARCHITETTO"));
            m_cProfessioni.Add(new AnData("DOTT. AGRONOMO O F.", "DOTT. AGRONOMO O F."));
            m_cProfessioni.Add(new AnData("GEOMETRA", "GEOMETRA"));
            m_cProfessioni.Add(new AnData("INGEGNERE", "INGEGNERE"));
            m_cProfessioni.Add(new AnData("PERITO AGRARIO", "PERITO AGRARIO"));
            m_cProfessioni.Add(new AnData("PERITO EDILE", "PERITO EDILE"));
        }//fine LoadProfessioni

        public static List<AnData> Province
        {
            get
            {
                return m_cProvince;
            }
        }//fine Province

        public static List<AnData> TipoAggiornamenti
        {
            get
            {
                return m_cTipoAggiornamenti;
            }
        }//fine TipoAggiornamenti

        /// <summary>
        /// Each entry holds a display text, a code such as "FR" and a third value, which is "P9"
        /// for all entries. GetTipoAggFromCode looks them up by code.
        /// </summary>
        public static void LoadTipoAgg()
        {
            m_cTipoAggiornamenti = new List<AnData>();
            m_cTipoAggiornamenti.Add(new AnData("FRazionamento (FR)", "FR", "P9"));
            m_cTipoAggiornamenti.Add(new AnData("Mappale per nuova Costr. (MC)", "MC", "P9"));
            m_cTipoAggiornamenti.Add(new AnData("Mappale per Ampliamento (MA)", "MA", "P9"));
            m_cTipoAggiornamenti.Add(new AnData("PArticellare (PA)", "PA", "P9"));
            m_cTipoAggiornamenti.Add(new AnData("Tipo Frazionamento + Mappale (FM)", "FM", "P9"));
            m_cTipoAggiornamenti.Add(new AnData("Elenco Tipo Atto di Aggiornamento", "", "P9"));
        }//fine LoadTipoAgg

        /// <summary>
        /// Linear search that compares csText with the string form of each entry's Value. It
        /// returns the first match, and matching is exact and case-sensitive: "fr" does not find
        /// "FR". It fails with an exception if LoadTipoAgg has not run.
        /// </summary>
        public static bool GetTipoAggFromCode(string csText, out AnData cTipologiaSel)
        {
            cTipologiaSel = null;
            foreach (AnData Tipologia in m_cTipoAggiornamenti)
            {
                if (Tipologia.Value.ToString() == csText)
                {
                    cTipologiaSel = Tipologia;
                    return true;
                }//fine if
            }//fine foreach
            return false;
        }//fine GetTipoAggFromCode

        public static List<AnData> TipoAttiAggiornamento
        {
            get
            {
                return m_cTipoAttiAggiornamento;
            }
            set
            {
                m_cTipoAttiAggiornamento = value;
            }//fine set
        }//fine TipoAttiAggiornamento

        /// <summary>
        /// Rebuilds the list, which starts with a blank entry. Some numbers appear twice, with a
        /// "b" suffix on the second code, for example "13" and "13b", so the two variants stay
        /// distinct when looked up by code.
        /// </summary>
        public static void LoadElencoTipoAttiAgg()
        {
            m_cTipoAttiAggiornamento = new List<AnData>();
            m_cTipoAttiAggiornamento.Add(new AnData("", ""));
            m_cTipoAttiAggiornamento.Add(new AnData("(01) - TM - Conformita' di mappa con conferma di numero di particella", "01", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(02) - TM - Conformità di mappa con variazione del numero di particella", "02", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(03) - TM - Demolizione totale del fabbricato", "03", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(04) - TM - Demolizione parziale del fabbricato (corpo di fabbrica)", "04", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(05) - TM - Accorpamento del fabbricato alla corte", "05", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(06) - TM - Fusione di particelle edificate (qual. 282 / Fabbr. Rurali)", "06", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(07) - TM - Nuova costruzione sull' intera particella", "07", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(11) - TM - Nuova costruzione su particella a sup. reale definito da Frazionamento a Circ. 2/88", "11", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(12) - TM - Ampliamento fabbr. in mappa con ampliamento > 50%", "12", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(13) - TM - Inserim. nuovo fabbricato (con graffa o numero), sup. > 20 mq.Variazione numero", "13", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(13) - TM - Inserim. nuovo fabbricato (con graffa o numero), sup. > 20 mq.Conferma numero", "13b", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(14) - TM - Inserim. nuovo fabbricato e scorporo di corte (stralcio di corte)", "14", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(14) - TM - Inserim. nuovo fabbricato-particella senza scorporo di corte", "14b", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(15) - FR - Frazionamento dell'intera corte da un fabbricato con corte", "15", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(16) - FR - Frazionamento. Variazione identificativo originale", "16", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(16) - FR - Frazionamento. Conferma identificativo originale", "16b", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(18) - TF - Tipo Frazionamento + Mappale", "18", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(19) - TM - Tipo a Rettifica", "19", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(20) - TM - 1 Porzione di Fabbr. Rurale a EnteUrbano: Fabbr. Promiscuo.Conferma di mappa", "20", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(21) - TM - Fabbr. Rurale a EnteUrbano. Conferma di mappa", "21", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(22) - TM - Fabbr. Rurale a EnteUrbano con variazione numero di mappa.Conferma di mappa", "22", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(23) - TM - Fabbr. Rurale a EnteUrbano, fusione particelle, variazione numero di mappa", "23", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(24) - TM - Demolizione parziale del fabbricato", "24", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(25) - TM - Demolizione parziale di fabbricato con fusione di particelle", "25", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(26) - TM - Demolizione parziale del fabbricato, fusione di particelle, nuova costruz. < 20 mq", "26", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(27) - TM - Demolizione totale del fabbricato, fusione di particelle, variazione numero di mappa", "27", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(28) - TM - Demolizione totale del fabbricato, fusione di particelle, nuova costruz. < 20 mq", "28", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(29) - TM - Fusione di particelle (catasto terreni) ed inserimento nuova costruzione < 20 mq", "29", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(30) - TM - Fusione di particelle, ampliamento in aderenza < 50% su fabbr. in mappa e sup < 20 mq", "30", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(31) - TM - Fusione di particelle con ampliamento in aderenza > 50 % su fabbr. in mappa", "31", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(32) - TM - Fusione di particelle con inserimento nuova costruz. (graffa e numero) > 20 mq", "32", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(33) - TM - Fusione di particelle, inserimento nuova costruz., scorporo di corte (stralcio di corte)", "33", "TA"));
            m_cTipoAttiAggiornamento.Add(new AnData("(34) - FR - Tipo Frazionamento + fusione di particelle", "34", "TA"));
        }//fine LoadElencoTipoAttiAgg

        /// <summary>
        /// Looks an entry up by its full display text. The first exact match wins.
        /// </summary>
        public static bool GetTipoAttoAggFromText(string csText, out AnData cTipologiaSel)
        {
            cTipologiaSel = null;
            foreach (AnData Tipologia in m_cTipoAttiAggiornamento)
            {
                if (Tipologia.Name == csText)
                {
                    cTipologiaSel = Tipologia;
                    return true;
                }//fine if
            }//fine foreach
            return false;
        }//fine GetTipoAttoAggFromText

        /// <summary>
        /// Compares codes with one leading zero removed on both sides, so "01", "1" and a stored
        /// "01" all match each other. Only one zero is stripped: "001" becomes "01" and matches
        /// nothing. "13b" matches only the "b" variant, not "13".
        /// </summary>
        public static bool GetTipoAttoAggFromCode(string csText, out AnData cTipologiaSel)
        {
            cTipologiaSel = null;

            if (csText.StartsWith("0") == true)
                csText = csText.Substring(1);
            string csTemp;
            foreach (AnData Tipologia in m_cTipoAttiAggiornamento)
            {
                csTemp = Tipologia.Value.ToString();
                if (csTemp.StartsWith("0") == true)
                    csTemp = csTemp.Substring(1);
                if (csTemp == csText)
                {
                    cTipologiaSel = Tipologia;
                    return true;
                }//fine if
            }//fine foreach
            return false;
        }//fine GetTipoAttoAggFromCode

        public static List<AnData> DOPValues
        {
            get
            {
                return m_cDOPValues;
            }
            set
            {
                m_cDOPValues = value;
            }//fine set
        }//fine DOPValues

        /// <summary>
        /// Rebuilds the list of the values 1 to 7, each stored as a string in both name and value.
        /// </summary>
        public static void LoadDOPValues()
        {
            m_cDOPValues = new List<AnData>();
            m_cDOPValues.Add(new AnData("1", "1"));
            m_cDOPValues.Add(new AnData("2", "2"));
            m_cDOPValues.Add(new AnData("3", "3"));
            m_cDOPValues.Add(new AnData("4", "4"));
            m_cDOPValues.Add(new AnData("5", "5"));
            m_cDOPValues.Add(new AnData("6", "6"));
            m_cDOPValues.Add(new AnData("7", "7"));
        }//fine LoadDOPValues

        /// <summary>
        /// Rebuilds the two-entry color list on each call.
        /// </summary>
        public static void LoadContorniColorList()
        {
            m_cContorniColoriList = new List<string>();
            m_cContorniColoriList.Add("N");
            m_cContorniColoriList.Add("R");
        }//fine LoadContorniColorList

        /// <summary>
        /// Adds to the list created in the field initializer rather than creating a new one, so
        /// each call appends three more entries.
        /// </summary>
        public static void LoadContorniStyleList()
        {
            m_cContorniStylesList.Add("C");
            m_cContorniStylesList.Add("T");
            m_cContorniStylesList.Add("P");
        }//fine LoadContorniStyleList

        /// <summary>
        /// Reads the embedded resource one line at a time. If the resource name is not found, the
        /// stream is null and the StreamReader constructor throws, which ends Initialize.
        /// </summary>
        public static void LoadQualita()
        {
            m_cQualitaList = new List<AnData>();
            string myLine = "";
            using (System.IO.StreamReader file = new System.IO.StreamReader(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Norrimex.Dll.qualita.txt")))
            {
                while ((myLine = file.ReadLine()) != null)
                {
                    // The last space-separated token becomes the value, and the rest becomes the
                    // name. For "SEMINATIVO  IRRIGUO 2" the tokens are "SEMINATIVO", "", "IRRIGUO"
                    // and "2": the value is "2", the empty token from the double space is skipped,
                    // and the name is "SEMINATIVO IRRIGUO".
                    string[] Items = myLine.Split(' ');
                    string sValue = Items[Items.Length - 1];
                    string sName = "";
                    for (int p = 0; p < Items.Length - 1; p++)
                    {
                        string sItem = Items[p];
                        if (string.IsNullOrEmpty(sItem) == false)
                        {
                            if (p == 0)
                                sName = sItem;
                            else
                                sName = sName + " " + sItem;
                        }//fine if
                    }//fine for
                    AnData cQualita = new AnData(sName, sValue);
                    // Value2 holds the combined display text, here "SEMINATIVO IRRIGUO - 2".
                    cQualita.Value2 = sName + " - " + sValue;
                    m_cQualitaList.Add(cQualita);
                }//fine while
            }//fine using
        }//fine LoadQualita

        /// <summary>
        /// Exact, case-sensitive match on the name built by LoadQualita. When the same name appears
        /// more than once, the first entry loaded wins.
        /// </summary>
        public static bool FindQualita(string csName, out AnData cQualita)
        {
            cQualita = null;
            foreach (AnData cTemp in m_cQualitaList)
            {
                if (cTemp.Name == csName)
                {
                    cQualita = cTemp;
                    return true;
                }//fine if
            }//fine for
            return false;
        }//fine FindQualita


        /// <summary>
        /// Set in the window's Loaded handler from the main window. The dialog helpers use it as
        /// the owner handle.
        /// </summary>
        public static System.IntPtr MainWindowHandle;

        private static AnEngineMng m_cEngineMng;

        public static AnEngineMng EngineMng
        {
            // Il motore si crea al primo uso: i lavori che non lo usano partono anche senza analistjobs.dll.
            get { return Program.m_cEngineMng ?? (Program.m_cEngineMng = new AnEngineMng()); }
            set { Program.m_cEngineMng = value; }
        }//fine EngineMng

        /// <summary>
        /// These defaults hold only until InitProperty copies the saved settings over them during
        /// Initialize.
        /// </summary>
        public static double RadiusCerchiStazioni = 2;
        public static double HeightTestiStazioni = 2;

        public static double RadiusCerchiPunti = 1;
        public static double HeightTestiPunti = 1;

        public static double RadiusCerchiPF = 1;
        public static double HeightTestiPF = 1;

        public static double HeightTestiQuote = 1;

        public static AnPromptMng PromptMng = new AnPromptMng();

        public static AnLayerMng LayerMng = new AnLayerMng();

        /// <summary>
        /// Both points start as null. Code that reads them must handle the case where no point has
        /// been set yet.
        /// </summary>
        public static AnJobs.AnPoint3d BasePoint = null;

        public static AnJobs.AnPoint3d SelectedPoint = null;

        private static List<AnData> m_cProfessioni;
        private static List<AnData> m_cProvince;
        private static List<AnData> m_cTipoAggiornamenti;
        private static List<AnData> m_cTipoAttiAggiornamento;
        private static List<AnData> m_cDOPValues;

        private static List<string> m_cContorniColoriList = new List<string>();
        private static List<string> m_cContorniStylesList = new List<string>();
        private static List<AnData> m_cQualitaList = new List<AnData>();

        private static AnDatabase m_cDatabase;

        private static List<AnData> m_cSnapModes = new List<AnData>();

        /// <summary>
        /// Builds all shared state: the culture first, then the database, and then each lookup
        /// list. The GetTipo and Find lookups work only after this has run.
        /// </summary>
        public static void Initialize()
        {
            InitializeLanguage();

            m_cDatabase = new AnDatabase();

            LoadSnapModes();
            LoadProfessioni();

            ProvinceComuniProcedures.GetProvince(out m_cProvince);

            LoadTipoAgg();
            LoadElencoTipoAttiAgg();
            
            // LoadQualita runs here. A missing or unreadable resource throws out of Initialize,
            // and the loaders and bridge registrations after it do not run.
            LoadQualita();
            LoadDOPValues();

            LoadContorniColorList();
            LoadContorniStyleList();

            // Overwrites the static size defaults with the values saved in the application
            // settings.
            InitProperty();

            // GallaTra's CSV and AnalistMobile exports hand their files on to this plug-in, which
            // gives the wizard its libretto as today's survey.
            Integrazione.EsportatoreCsvBridge.Registra();
            Integrazione.EsportatoreAnalistMobileBridge.Registra();
            Integrazione.ImportatoreLibrettoBridge.Registra();
        }//fine Initialize

        /// <summary>
        /// Copies the seven circle radii and text heights from the settings into the static fields
        /// that the rest of the program reads.
        /// </summary>
        public static void InitProperty()
        {
            RadiusCerchiStazioni = Norrimex.Properties.Settings.Default.RadiusCerchiStazioni;
            HeightTestiStazioni = Norrimex.Properties.Settings.Default.HeightTestiStazioni;

            RadiusCerchiPunti = Norrimex.Properties.Settings.Default.RadiusCerchiPunti;
            HeightTestiPunti = Norrimex.Properties.Settings.Default.HeightTestiPunti;

            RadiusCerchiPF = Norrimex.Properties.Settings.Default.RadiusCerchiPF;
            HeightTestiPF = Norrimex.Properties.Settings.Default.HeightTestiPF;

            HeightTestiQuote = Norrimex.Properties.Settings.Default.HeightTestiQuote;
        }//fine InitProperty

        /// <summary>
        /// Uses Italian culture but with a "." decimal separator, no group separator and 6 decimal
        /// digits. With this culture, 1234.5 formatted with "N" gives "1234.500000", and "1.5"
        /// parses as 1.5. Only the calling thread is affected, which is why the window constructor
        /// also calls it.
        /// </summary>
        public static void InitializeLanguage()
        {
            string cName = "it-IT"; //Italian

            // Get an instance of Italian (Italy) and override
            // the NumberFormat for control.
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(cName, false);
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";
            ci.NumberFormat.NumberDecimalDigits = 6;

            // Set the Italian culture the thread.
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
        }//fine InitializeLanguage


        public static void MessageBox(string csText)
        {
            System.Windows.MessageBox.Show(csText, "Melbelix");
        }//fine MessageBox

        /// <summary>
        /// When bIsQuestion is false, it shows a plain message and always returns true. Otherwise
        /// it returns false only for No.
        /// </summary>
        public static bool MessageBox(string csText, bool bIsQuestion)
        {
            System.Windows.Forms.IWin32Window owner = System.Windows.Forms.Control.FromHandle(MainWindowHandle);
            if (bIsQuestion == false)
            {
                System.Windows.MessageBox.Show(csText, "Melbelix");
                return true;
            }//fine 
            if (System.Windows.MessageBox.Show(csText, "Melbelix", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.No)
                return false;
            else
                return true;
        }//fine MessageBox

        /// <summary>
        /// Maps the result to 0 for Yes, 1 for No and 2 for Cancel. Closing the box without
        /// choosing gives Cancel, and therefore 2.
        /// </summary>
        public static int MessageBoxYesNoCancel(string csText)
        {
            System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(csText, "Melbelix", System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question);
            if (result == System.Windows.MessageBoxResult.No)
                return 1;//No
            else if (result == System.Windows.MessageBoxResult.Cancel)
                return 2;//Annulla
            else
                return 0;//Si
        }//fine MessageBoxYesNoCancel

        /// <summary>
        /// Makes the main window the owner of the dialog, so the dialog stays above it. A null
        /// dialog result counts as false.
        /// </summary>
        public static bool ShowDialog(System.Windows.Window cDlg)
        {
            System.Windows.Interop.WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(cDlg);
            wih.Owner = MainWindowHandle;
            bool? bDialog = cDlg.ShowDialog();
            if (bDialog == null)
                return false;
            else
                return (bool)bDialog;
        }//fine ShowDialog

        /// <summary>
        /// Sets the same owner as ShowDialog but returns at once, without waiting for the window to
        /// close.
        /// </summary>
        public static void ShowModeless(System.Windows.Window cDlg)
        {
            System.Windows.Interop.WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(cDlg);
            wih.Owner = MainWindowHandle;
            cDlg.Show();
        }//fine ShowModeless

        public static void InitializeControls()
        {
            Commands.InitializeControls();
        }//fine InitializeControls

        // Ascolto delle modifiche al disegno (Commands.Database_ObjectModified): sospeso mentre il programma
        // stesso modifica il disegno, poi riattivato.
        public static void StartListner()
        {
            // Acts on the currently active drawing document only. When no document is open,
            // nothing is attached.
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            // Removing the handler before adding it keeps it attached at most once, however many
            // times StartListner is called.
            doc.Database.ObjectModified -= Commands.Database_ObjectModified;
            doc.Database.ObjectModified += Commands.Database_ObjectModified;
        }//fine StartListner

        public static void StopListner()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            // Removing a handler that is not attached does nothing, so StopListner can be called
            // more than once.
            doc.Database.ObjectModified -= Commands.Database_ObjectModified;
        }//fine StopListner

        public static void ViewLibretto()
        {
            Commands.CmdLibretto();
        }//fine ViewLibretto

        // La pagina della guida che la scheda del ribbon Proposta, quando si attiva, sceglie per il bottone Guida.
        public static string m_csLinkDocs;

        /// <summary>
        /// Forwards to the shared palette held by AnPalettes. No copy of the palette is kept here.
        /// </summary>
        public static AnPaletteProposta m_cPropostaPalette
        {
            get
            {
                return AnPalettes.m_cPropostaPalette;
            }
        }//fine m_cPropostaPalette

        /// <summary>
        /// Stores the link in m_csLinkDocs. A later activation overwrites the earlier value.
        /// </summary>
        public static void AttivaDocsDaRibbon(string csLink)
        {
            m_csLinkDocs = csLink;
        }//fine AttivaDocsDaRibbon

        public static void ViewProposta()
        {
            Commands.CmdProposta();
        }//fine ViewProposta

        public static void ViewInfo()
        {
            Commands.CmdInfo();
        }//fine ViewInfo

        internal static void ViewInDocfa()
        {
            Commands.CmdInDocfa();
        }//fine ViewInDocfa
    }//fine Program
}//fine namespace
