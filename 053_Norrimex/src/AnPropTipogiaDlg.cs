/*
 * Modal browser for update-activity types. The chosen AnData is kept in m_cTipologiaSel, its name
 * goes in the title, and its HTML sheet (Tipologia plus the type code, under
 * AnCommon.SchedeTipologieFolderPath) is loaded into the frame. Three tab labels each show one
 * panel of type links. InitLinks picks the starting tab once the window has loaded, and clicking a
 * tab fakes a click on that panel's default link. Link handlers set m_cTipologiaSel, retitle,
 * navigate and call SelectLink to recolour the links; Select returns DialogResult true so the
 * caller reads TipologiaSel.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Norrimex
{
    /// <summary>
    /// Tipologia attività di aggiornamento
    /// </summary>
    public partial class AnPropTipogiaDlg : Window
    {
        AnData m_cTipologiaSel;

        /// <summary>
        /// Tipologia attività di aggiornamento
        /// </summary>
        public AnData TipologiaSel
        {
            get { return m_cTipologiaSel; }
            set { m_cTipologiaSel = value; }
        }

        /// <summary>
        /// costruttore della classe di tipo AnPropTipogiaDlg
        /// </summary>
        public AnPropTipogiaDlg(bool bIsTipoAtto, AnData cTipologia)
        {
            InitializeComponent();

            // A null type means a new entry and defaults to element 1 of
            // Program.TipoAttiAggiornamento.
            if (cTipologia == null)
            {
                // nuovo
                cTipologia = Program.TipoAttiAggiornamento[1];
                bIsTipoAtto = true;
            }

            m_cTipologiaSel = cTipologia;

            m_lblTitle.Text = cTipologia.Name;

            string csTipologia = cTipologia.Value.ToString();

            // Turns the code into the sheet suffix. Only one leading zero is dropped, so "07"
            // gives Tipologia7.htm but "007" gives Tipologia07.htm, while 13 and 16 map to the 13a
            // and 16a sheets.
            if (csTipologia.StartsWith("0"))
            {
                csTipologia = csTipologia.Substring(1);
            }
            else if (csTipologia == "13")
            {
                csTipologia = "13a";
            }
            else if (csTipologia == "16")
            {
                csTipologia = "16a";
            }

            // carica scheda tipologia
            string csFileInf = AnCommon.SchedeTipologieFolderPath + @"\Tipologia" + csTipologia + ".htm";

            // A missing sheet only warns and returns: the window is still built, the frame stays
            // empty and Window_Loaded still sets up the links.
            if (!File.Exists(csFileInf))
            {
                Program.MessageBox("Attenzione file " + csFileInf + " non trovato.");
                return;
            }

            Uri cUri = new Uri(csFileInf);

            m_cFrameBrowser.Navigate(cUri);
        }

        /// <summary>
        /// evento di apertura finestra
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on load rather than in the constructor, so the labels that SelectLink searches
            // for are already in the window.
            InitLinks(m_cTipologiaSel);
        }

        private void m_imgVisualizzaInf_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void m_imgVisualizza_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Shared handler for the numbered type links; the label's Tag holds the type code. The tab
        /// handlers also call it directly with null event args, which it never reads.
        /// </summary>
        private void m_linkTipo1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Label cLabel = sender as Label;
  
            string csTipoAtto = cLabel.Tag.ToString();

            string csTipoAtto_2 = csTipoAtto;

            // frazionamenti rurali
            if (csTipoAtto_2 == "13a")
                csTipoAtto_2 = "13";
            else if (csTipoAtto_2 == "16a")
                csTipoAtto_2 = "16";

            Program.GetTipoAttoAggFromCode(csTipoAtto_2, out m_cTipologiaSel);

            m_lblTitle.Text = m_cTipologiaSel.Name;

            // Without a matching sheet the frame keeps the previous page, while the title already
            // shows the new type.
            if (File.Exists(AnCommon.SchedeTipologieFolderPath + @"\Tipologia" + csTipoAtto + ".htm"))
            {
                Uri cUri = new Uri(AnCommon.SchedeTipologieFolderPath + @"\Tipologia" + csTipoAtto + ".htm");
                m_cFrameBrowser.Navigate(cUri);
            }

            // select link selezionato
            SelectLink(m_cTipologiaSel);
        }

        private void m_linkTipoFR_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Label cLabel = sender as Label;

            int iTypeSel = 0;

            string csTipoAgg = cLabel.Tag.ToString();

            // The Tag's position picks the Program.TipoAggiornamenti entry used for the title and
            // highlight, for example MA gives index 2. Any other tag falls back to 0, while
            // m_cTipologiaSel comes separately from GetTipoAggFromCode.
            if (csTipoAgg == "FR")
                iTypeSel = 0;
            else if (csTipoAgg == "MC")
                iTypeSel = 1;
            else if (csTipoAgg == "MA")
                iTypeSel = 2;
            else if (csTipoAgg == "PA")
                iTypeSel = 3;
            else if (csTipoAgg == "FM")
                iTypeSel = 4;

            Program.GetTipoAggFromCode(csTipoAgg, out m_cTipologiaSel);

            AnData cTipologia = Program.TipoAggiornamenti[iTypeSel];

            m_lblTitle.Text = cTipologia.Name;
            
            // Navigates straight to Tipologia plus the tag, for example TipologiaMA.htm.
            Uri cUri = new Uri(AnCommon.SchedeTipologieFolderPath + @"\Tipologia" + csTipoAgg + ".htm");
            m_cFrameBrowser.Navigate(cUri);

            // select link selezionato
            SelectLink(cTipologia);
        }

        /// <summary>
        /// Each tab handler highlights its own tab, shows only its panel and then selects that
        /// panel's default link, so switching tab also changes TipologiaSel.
        /// </summary>
        private void m_linkMappali_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_linkMappali.Background = Brushes.SlateGray;
            m_linkFrazionamenti.Background = Brushes.Transparent;
            m_linkPregeo9.Background = Brushes.Transparent;

            m_linkMappali.Foreground = Brushes.White;
            m_linkFrazionamenti.Foreground = Brushes.Black;
            m_linkPregeo9.Foreground = Brushes.Black;

            m_pnlSup.Visibility = Visibility.Visible;
            m_pnlFrazionamenti.Visibility = Visibility.Collapsed;
            m_pnlPregeo9.Visibility = Visibility.Collapsed;

            // mostra come default la 1 tipologia
            Label cLabel = AnControlSupport.FindChild<Label>(this, "m_linkTipo1");

            m_linkTipo1_MouseDown(cLabel, null);
        }

        private void m_linkFrazionamenti_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_linkMappali.Background = Brushes.Transparent;
            m_linkFrazionamenti.Background = Brushes.SlateGray;
            m_linkPregeo9.Background = Brushes.Transparent;

            m_linkMappali.Foreground = Brushes.Black;
            m_linkFrazionamenti.Foreground = Brushes.White;
            m_linkPregeo9.Foreground = Brushes.Black;

            m_pnlSup.Visibility = Visibility.Collapsed;
            m_pnlFrazionamenti.Visibility = Visibility.Visible;
            m_pnlPregeo9.Visibility = Visibility.Collapsed;

            // mostra come default la 1 tipologia
            Label cLabel = AnControlSupport.FindChild<Label>(this, "m_linkTipo15");

            // The Frazionamenti panel defaults to type 15, routed through the numbered-link
            // handler.
            m_linkTipo1_MouseDown(cLabel, null);
        }

        private void m_linkPregeo9_MouseDown(object sender, MouseButtonEventArgs e)
        {
            m_linkMappali.Background = Brushes.Transparent;
            m_linkFrazionamenti.Background = Brushes.Transparent;
            m_linkPregeo9.Background = Brushes.SlateGray;

            m_linkMappali.Foreground = Brushes.Black;
            m_linkFrazionamenti.Foreground = Brushes.Black;
            m_linkPregeo9.Foreground = Brushes.White;

            m_pnlSup.Visibility = Visibility.Collapsed;
            m_pnlFrazionamenti.Visibility = Visibility.Collapsed;
            m_pnlPregeo9.Visibility = Visibility.Visible;

            // mostra come default la 1 tipologia
            Label cLabel = AnControlSupport.FindChild<Label>(this, "m_linkTipoFR");

            // The Pregeo9 panel defaults to FR, handled by the Tag-based Pregeo9 handler.
            m_linkTipoFR_MouseDown(cLabel, null);
        }

        private void m_linkClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Only DialogResult true tells the caller to read TipologiaSel.
        /// </summary>
        private void m_linkSelect_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// inizializzo i link
        /// </summary>
        /// <param name="cTipologia"></param>
        private void InitLinks(AnData cTipologia)
        {
            // reset
            ResetControls();

            // Value2 "TA" marks the numbered activity types, which sit under Mappali or
            // Frazionamenti; any other Value2 opens the Pregeo9 tab.
            if(cTipologia.Value2.ToString() == "TA")
            {
                // tipologie attività di aggiornamento PRIN, PRIC, ...
                int iIndex = (int) AnUtility.ConvertToDouble(cTipologia.Value.ToString());

                // The code is converted and cast to int before comparing. Codes 15, 16, 18 and 34
                // open Frazionamenti, and every other number opens Mappali.
                if (iIndex == 15 || iIndex == 16 || iIndex == 18 || iIndex == 34)
                {
                    // Frazionamenti
                    m_linkFrazionamenti.Foreground = Brushes.White;
                    m_linkFrazionamenti.Background = Brushes.SlateGray;

                    m_pnlFrazionamenti.Visibility = Visibility.Visible;
                }
                else
                {
                    // Mappali
                    m_linkMappali.Foreground = Brushes.White;
                    m_linkMappali.Background = Brushes.SlateGray;

                    m_pnlSup.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // tipologie attività di aggiornamento FR, MC, MA, ...
                m_linkPregeo9.Foreground = Brushes.White;
                m_linkPregeo9.Background = Brushes.SlateGray;

                m_pnlPregeo9.Visibility = Visibility.Visible;
            }

            // select link selezionato
            SelectLink(cTipologia);
        }

        /// <summary>
        /// reset dei links controls
        /// </summary>
        private void ResetControls()
        {
            // Puts all three tabs back to unselected colours and hides every panel, so InitLinks
            // can then light exactly one.
            m_linkMappali.Background = Brushes.Transparent;
            m_linkFrazionamenti.Background = Brushes.Transparent;
            m_linkPregeo9.Background = Brushes.Transparent;

            m_linkMappali.Foreground = Brushes.Black;
            m_linkFrazionamenti.Foreground = Brushes.Black;
            m_linkPregeo9.Foreground = Brushes.Black;

            m_pnlSup.Visibility = Visibility.Collapsed;
            m_pnlFrazionamenti.Visibility = Visibility.Collapsed;
            m_pnlPregeo9.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// seleziona il link passato
        /// </summary>
        /// <param name="cTipologia"></param>
        private void SelectLink(AnData cTipologia)
        {
            //tipo
            string csTipologia = cTipologia.Value.ToString();

            // Same single leading-zero strip as the constructor, but without the 13a/16a mapping,
            // so Value "07" targets m_linkTipo7.
            if(csTipologia.StartsWith("0"))
            {
                csTipologia = csTipologia.Substring(1);
            }

            //edito il controllo
            string controlName = "m_linkTipo" + csTipologia;

            // cerco e resetto tutti i controlli con il testo su Foreground
            foreach (Label lbl in AnControlSupport.GetVisualChildren<Label>(this)) 
            {
                // Every label whose name contains m_linkTipo, including m_linkTipoFR, is
                // recoloured: the match turns LightSkyBlue and the rest White, and with no match
                // all turn White. Tab labels lack that text and keep their colours.
                if (lbl.Name.Contains("m_linkTipo"))
                {
                    if (controlName == lbl.Name)
                        lbl.Foreground = Brushes.LightSkyBlue;
                    else
                        lbl.Foreground = Brushes.White;
                }
            }
        }
    }
}
