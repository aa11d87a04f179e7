using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using System;
using MasterActivationKeyCode;

namespace InterTAF
{
    /// <summary>
    /// Entry point both as an AutoCAD plugin, through the command methods, and as a standalone
    /// executable through Main.
    /// </summary>
    public class Program
    {
        private static PaletteSet m_cPaletteSet = null;
        /// <summary>
        /// Created once when the class loads and shared by every command; Initialize only
        /// re-initialises its controls.
        /// </summary>
        private static ItfPaletteMainUc m_cMainPalette=new ItfPaletteMainUc();
        private static ItfMainFrm m_cMainFrm;

        public static ItfMainFrm MainFrm
        {
            get { return m_cMainFrm; }
        }

        private static ItfDocument m_cDocument = new ItfDocument();

        internal static ItfDocument AnpDocument
        {
            get { return m_cDocument; }
        }

        /// <summary>
        /// Inizializzazione degli eventi del programma
        /// </summary>
        /// <returns>true : tutto ok / false : errore</returns>
        private static bool Initialize() //va chiamato ad inizio di ogni procedura.
        {
            // The palette and the document event handlers are set up once; later calls skip to
            // refreshing the palette control.
            if (m_cPaletteSet == null)
            {
                // The palette GUID must stay fixed, since AutoCAD uses it to restore the palette's
                // docking and size between sessions.
                m_cPaletteSet = new PaletteSet("InterTAF", new Guid("309912F5-E0EE-4b97-A059-FA908EE1D419"));

                m_cPaletteSet.Load += ps_Load;
                m_cPaletteSet.Save += ps_Save;
                m_cPaletteSet.Style = (PaletteSetStyles.NameEditable | PaletteSetStyles.ShowPropertiesMenu | PaletteSetStyles.ShowAutoHideButton | PaletteSetStyles.ShowCloseButton);
                m_cPaletteSet.MinimumSize = new System.Drawing.Size(210, 462);

                m_cPaletteSet.Add("InterTAF", m_cMainPalette);

                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.
                           DocumentActivated += DocumentManager_DocumentActivated;
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.
                    DocumentDestroyed += DocumentManager_DocumentDestroyed;
            }

            // Runs on every command, not just the first, so the palette content is refreshed each
            // time.
            m_cMainPalette.InizializeControl();
            return true;
        }

        /// <summary>
        /// Pseudo Main del programma. Chiamata solo da Eseguibile.
        /// In fase di sviluppo da DLL non viene mai chiamata
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // The standalone path exits quietly when the licence check fails; the AutoCAD commands
            // do not call this check.
            if (!VerifyLicense()) return;
            m_cMainFrm = new ItfMainFrm();
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.Run(m_cMainFrm);
        }

        private static bool VerifyLicense()
        {
            try
            {
                const int KeyCode = 60;
                const int SubKeyCode = 1;
                ProductType myProductType = ProductType.InterTaf;
                const string AppDataWindows = @"SOFTWARE\Microsoft\Windows\INTF1.00Inch\DataInst";
                const string AppData = @"Software\Melbelix Group\InterTAF\CurrentVersion";

                if (!EutronModule.CheckActivation(KeyCode, SubKeyCode, myProductType, AppData, AppDataWindows))
                    return false;
                return true;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "InterTAF");
                // The message is shown first, then the exception is rethrown so the caller still
                // sees the failure.
                throw;
            }
        }

        /// <summary>
        /// Metodo di lancio del programma come plugin di AutoCAD
        /// </summary>
        [CommandMethod("INTERTAF")]
        public static void CmdPalette()
        {
            if (!Initialize()) return;

            // Each command builds a new form, replacing the one MainFrm exposed before.
            m_cMainFrm = new ItfMainFrm();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(m_cMainFrm);
        }

        /// <summary>
        /// Comando di lancio del Carica Punti Fiduciali in InterTAF/Plugin di AutoCAD
        /// </summary>
        [CommandMethod("ITF_LPF")]
        public static void CmdLoadFiducials()
        {
            if (!Initialize()) return;

            ItfProgressBar2 frmProg = new ItfProgressBar2("Ricerca Punti Fiduciali", "Ricerca Punti Fiduciali in corso ...");
            frmProg.Show(m_cMainPalette);
            // Lets the progress window paint before the file load blocks the UI thread.
            System.Windows.Forms.Application.DoEvents();
            ItfTAFManagement cMng = new ItfTAFManagement();
            System.Collections.Generic.List<ItfTAF> cListPF_F,cListPF_D;
            System.Collections.Generic.List<string> cListPF_Tipo,cListPF_Comm;
            // The four lists are filled together by the file loader and passed on in the order the
            // form expects.
            cMng.GetFiducialiFromFile(out cListPF_F, out cListPF_D, out cListPF_Comm, out cListPF_Tipo);
            frmProg.Close();

            m_cMainFrm = new ItfMainFrm();
            m_cMainFrm.ViewTAF(cListPF_F, cListPF_D, cListPF_Comm, cListPF_Tipo);
            
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(m_cMainFrm);
        }

        /// <summary>
        /// Comando di lancio del Carica Mutue Distanze in InterTAF/Plugin di AutoCAD
        /// </summary>
        [CommandMethod("ITF_LMIS")]
        public static void CmdLoadMis()
        {
            if (!Initialize()) return;

            ItfProgressBar2 frmProg = new ItfProgressBar2("Ricerca Mutue Distanze", "Ricerca Mutue Distanze in corso ...");
            frmProg.Show(m_cMainPalette);
            System.Windows.Forms.Application.DoEvents();
            System.Collections.Generic.List<ItfDist> cListMutDis;
            ItfTAFManagement cMng = new ItfTAFManagement();
            System.Collections.Generic.List<string> cListMutDis_Comm=new System.Collections.Generic.List<string>();
            bool bFinish = cMng.GetMisurateFromFile(out cListMutDis_Comm, out cListMutDis);
            frmProg.Close();
            // If loading does not finish, the form is not opened.
            if (!bFinish) return;
            m_cMainFrm = new ItfMainFrm();
            m_cMainFrm.ViewMisurate(cListMutDis_Comm, cListMutDis);
           
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(m_cMainFrm);
        }

        /// <summary>
        /// Comando di lancio del Carica Monografie in InterTAF/Plugin di AutoCAD
        /// </summary>
        [CommandMethod("ITF_MONOGRAF")]
        public static void CmdLoadMonograf()
        {
            if (!Initialize()) return;

            m_cMainFrm = new ItfMainFrm();
            m_cMainFrm.ViewMonograf();

            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(m_cMainFrm);
        }
        
        /// <summary>
        /// InterTAF come libreria di Melbelix: finestra principale aperta sulla finestra indicata
        /// </summary>
        public static void ITF_INTERTAF(IWin32Window cOwner)
        {
            m_cMainFrm = new ItfMainFrm();
            m_cMainFrm.ShowDialog(cOwner);
        }

        /// <summary>
        /// InterTAF come libreria di Melbelix: Carica Monografie
        /// </summary>
        public static void ITF_MONOGRAF(IWin32Window cOwner)
        {
            m_cMainFrm = new ItfMainFrm();
            m_cMainFrm.ViewMonograf();

            m_cMainFrm.ShowDialog(cOwner);
        }

        /// <summary>
        /// InterTAF come libreria di Melbelix: Carica Punti Fiduciali. Cerca nei file TAF i punti
        /// elencati da Melbelix nel file di scambio (ItfCommon.AnlsTmpXmlPath), li mostra se bShow
        /// e restituisce quelli trovati.
        /// </summary>
        public static System.Collections.Generic.List<ItfTAF> ITF_LPF(IWin32Window cOwner, bool bShow)
        {
            System.Collections.Generic.List<ItfTAF> cListPF_F, cListPF_D;
            System.Collections.Generic.List<string> cListPF_Tipo, cListPF_Comm;
            if (!System.IO.File.Exists(ItfCommon.AnlsTmpXmlPath))
                return new System.Collections.Generic.List<ItfTAF>();

            ItfTAFManagement cMng = new ItfTAFManagement();
            cMng.GetFiducialiFromFile(ItfCommon.AnlsTmpXmlPath, out cListPF_F, out cListPF_D, out cListPF_Comm, out cListPF_Tipo);
            if (bShow)
            {
                m_cMainFrm = new ItfMainFrm();
                m_cMainFrm.ViewTAF(cListPF_F, cListPF_D, cListPF_Comm, cListPF_Tipo);
                m_cMainFrm.ShowDialog(cOwner);
            }
            return cListPF_D;
        }

        /// <summary>
        /// InterTAF come libreria di Melbelix: Carica Mutue Distanze inviate da Melbelix nel file di
        /// scambio (ItfCommon.AnlsTmpXmlPath)
        /// </summary>
        public static void ITF_LMIS(IWin32Window cOwner)
        {
            System.Collections.Generic.List<ItfDist> cListMutDis;
            System.Collections.Generic.List<string> cListMutDis_Comm;
            ItfTAFManagement cMng = new ItfTAFManagement();
            // If loading does not finish, the form is not opened.
            if (!System.IO.File.Exists(ItfCommon.AnlsTmpXmlPath) || !cMng.GetMisurateFromAnlsXml(ItfCommon.AnlsTmpXmlPath, out cListMutDis_Comm, out cListMutDis))
                return;
            m_cMainFrm = new ItfMainFrm();
            m_cMainFrm.ViewMisurate(cListMutDis_Comm, cListMutDis);

            m_cMainFrm.ShowDialog(cOwner);
        }

        /// <summary>
        /// Eventi dei documenti di AutoCAD
        /// </summary>
        static void  DocumentManager_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {

        }
        static void  DocumentManager_DocumentDestroyed(object sender, DocumentDestroyedEventArgs e)
        {

        }


        /// <summary>
        /// Eventi Paletta necessari per la gestione del browser/Docking di AutoCAD
        /// </summary>
        static void ps_Load(object sender, PalettePersistEventArgs e)
        {
            // Reading and writing a property lets AutoCAD persist the palette configuration
            // section.
            double d = (double)e.ConfigurationSection.ReadProperty("whatever", 22.3);
        }

        static void ps_Save(object sender, PalettePersistEventArgs e)
        {
            e.ConfigurationSection.WriteProperty("whatever", 32.3);
        }

    }
}
