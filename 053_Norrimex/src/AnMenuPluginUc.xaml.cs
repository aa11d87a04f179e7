using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Norrimex
{
    /// <summary>
    /// Gestisce il Plugin Utility
    /// </summary>
    public partial class AnMenuPluginUc : System.Windows.Controls.UserControl
    {
        //
        #region Costruttori e Distruttori

        /// <summary>
        /// Costruttore
        /// </summary>
        public AnMenuPluginUc()
        {
            InitializeComponent();
        }

        #endregion
        //
        #region GEstione Controlli

        /// <summary>
        /// Evento al caricamento del controllo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeControls();
        }
        /// <summary>
        /// Inizializza i Controlli
        /// </summary>
        internal void InitializeControls()
        {

        }
        #endregion

        //
        #region Gestione Eventi

        /// <summary>
        /// Avvio visualizzatore video datti
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_imgVideo_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Avvio Editor Libretto
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_imgProject_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //invia il comanido ppalette
            Program.PromptMng.SendCommand("_anppalette ");
        }

        /// <summary>
        /// Ricalcolo Mappa
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_imgReMap_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The trailing space submits the command as if Enter had been pressed; the same
            // applies to every SendCommand string here.
            Program.PromptMng.SendCommand("_remap ");
        }

        private void m_imgmasterMap_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.PromptMng.SendCommand("_mastermap ");
        }

        private void m_imgPhotoGram_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnMenuController.RealTimeExecute();
        }
        /// <summary>
        /// Utility varie
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_imgInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Program.ViewInfo();
        }

        /// <summary>
        /// Fired when the selection changes; the new culture is saved before the palettes are
        /// rebuilt, so the refresh reads the value just chosen.
        /// </summary>
        private void m_cmLanguages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string strCulture = "";
            // An index of -1 means nothing is selected, as when the selection is cleared, so no
            // culture is stored.
            if (m_cmLanguages.SelectedIndex == -1)
                return;
            ComboBoxItem item = m_cmLanguages.SelectedItem as ComboBoxItem;
            // The Tag holds the culture name, such as it-IT or en-US, which AnPaletteTools
            // compares against "en-US".
            strCulture = item.Tag.ToString();
            Norrimex.Properties.Settings.Default.g_csCurrentCulture = strCulture;
            // Saving persists the language choice, so it carries over to the next session.
            Norrimex.Properties.Settings.Default.Save();
            
            Program.InitializeControls();
        }
        #endregion
    }
}
