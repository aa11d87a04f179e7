namespace Norrimex
{
    internal static partial class Program
    {
        private static AnComunicationDataMng m_cComunicationPortManager;

        /// <summary>
        /// La sessione di comunicazione con la stazione totale (palette Real Time), creata al primo uso.
        /// </summary>
        public static AnComunicationDataMng ComunicationPortManager
        {
            get { return m_cComunicationPortManager ?? (m_cComunicationPortManager = new AnComunicationDataMng()); }
        }//fine ComunicationPortManager

        /// <summary>
        /// La palette principale, al cui thread passano le misure che arrivano dalla porta seriale: la collega la palette
        /// Real Time quando si apre (AnMenuController.RealTimeExecute). Del controllo WPF basta il Dispatcher, e Program
        /// si carica anche dove i controlli WPF non si caricano.
        /// </summary>
        public static System.Windows.Threading.DispatcherObject m_cMainPalette;

        /// <summary>
        /// Apre (non modale) il dialogo delle misure con lo strumento: stazione, punto, commento, altezza del prisma.
        /// </summary>
        public static void StartStationDialog()
        {
            ShowModeless(new AnRTStationDlg());
        }//fine StartStationDialog
    }
}
