using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

[assembly: ExtensionApplication(typeof(MasterMap.Program))]
[assembly: CommandClass(typeof(MasterMap.Program))]

namespace MasterMap
{
    /// <summary>
    /// Plug-in MasterMap: georeferenziazione baricentrica degli estratti di mappa.
    /// MASTERMAP apre la finestra delle coppie di punti, MASTERMAPCONFIG la configurazione, MASTERMAPINFO le istruzioni.
    /// </summary>
    public class Program : IExtensionApplication
    {
        private static AnDocument m_cAnpDocument = new AnDocument();

        /// <summary>
        /// Il documento attivo di AutoCAD e il suo database di XData.
        /// </summary>
        internal static AnDocument AnpDocument
        {
            get { return m_cAnpDocument; }
        }

        /// <summary>
        /// La finestra di georeferenziazione aperta (null se chiusa).
        /// </summary>
        internal static AnpGeorefBaricentricaDlg m_cMainPalette;

        public void Initialize()
        {
            InitializeLanguage();
            Application.DocumentManager.DocumentToBeDestroyed += DocumentManager_DocumentToBeDestroyed;
            Application.DocumentManager.DocumentActivated += DocumentManager_DocumentActivated;
        }

        public void Terminate()
        {
        }

        private static void DocumentManager_DocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            if (Application.DocumentManager.Count <= 1)
                m_cAnpDocument.DocumentDestroyed = true;
        }

        private static void DocumentManager_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            m_cAnpDocument = new AnDocument();
        }

        /// <summary>
        /// Imposta la lingua dell'interfaccia scelta in configurazione (g_csCurrentCulture).
        /// </summary>
        public static void InitializeLanguage()
        {
            string csCulture = Properties.Settings.Default.g_csCurrentCulture;
            if (string.IsNullOrEmpty(csCulture)) return;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(csCulture);
        }

        /// <summary>
        /// Apre la finestra di georeferenziazione con le coppie di punti salvate nel disegno.
        /// </summary>
        [CommandMethod("MASTERMAP")]
        public static void CmdPalette()
        {
            if (m_cMainPalette != null && !m_cMainPalette.IsDisposed)
            {
                m_cMainPalette.InitGrigliaPoints();
                m_cMainPalette.Activate();
                return;
            }

            AnGeorefImageMng.CreateLayers();

            List<AnpPairPoints> cPairPoints;
            double dRotoAngolo, dRotoScala;
            AnpDocument.Database.LoadEstrattoDataFromDb(out cPairPoints, out dRotoAngolo, out dRotoScala);

            ObjectId cBlockId;
            AnpBlockMng.CreateBlock("ANP_ESTRATTO_BLOCCO", out cBlockId);

            m_cMainPalette = new AnpGeorefBaricentricaDlg(cBlockId, cPairPoints, dRotoAngolo, dRotoScala);
            m_cMainPalette.FormClosed += (s, e) => m_cMainPalette = null;
            Application.ShowModelessDialog(m_cMainPalette);
        }

        /// <summary>
        /// Configurazione: colori, raggio dei cerchi, rotazione, lingua.
        /// </summary>
        [CommandMethod("MASTERMAPCONFIG")]
        public static void CmdConfig()
        {
            using (AnConfigDlg cDlg = new AnConfigDlg())
                Application.ShowModalDialog(cDlg);
        }

        /// <summary>
        /// Istruzioni del comando sulla riga di comando.
        /// </summary>
        [CommandMethod("MASTERMAPINFO")]
        public static void CmdInfo()
        {
            AnpPromptMng.EditorWriteMessage("\nMasterMap: georeferenziazione baricentrica dell'estratto di mappa." +
                "\n  MASTERMAP        coppie di punti (estratto / rilevato) e georeferenziazione" +
                "\n  MASTERMAPCONFIG  colori, raggio dei cerchi e lingua" +
                "\nL'estratto sta sui layer " + AnCommon.LayerEstrattiImage + ", " + AnCommon.LayerEstrattiBlocks + " e " + AnCommon.LayerEstrattiPoints + ".\n");
        }
    }
}
