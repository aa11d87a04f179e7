using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using ZenriTra.Properties;

namespace ZenriTra
{
    // Scheda "Melbelix Cloud": nuvole di punti (importazione, plug-in) e classificazione.
    public partial class AnpPaletteCloudUc : UserControl
    {
        private TabControl m_tabCloud;
        private TabPage m_tabClouds;
        private TabPage m_tabClassify;
        private Button m_btnImportClouds;
        private Button m_btnInsertCloud;
        private Button m_btnPlugins;
        private Button m_btnClassify;

        private void InitializeComponent()
        {
            m_tabCloud = new TabControl();
            m_tabClouds = new TabPage();
            m_tabClassify = new TabPage();
            m_btnImportClouds = new Button();
            m_btnInsertCloud = new Button();
            m_btnPlugins = new Button();
            m_btnClassify = new Button();
            SuspendLayout();

            m_btnImportClouds.Location = new System.Drawing.Point(12, 12);
            m_btnImportClouds.Size = new System.Drawing.Size(200, 28);
            m_btnImportClouds.Name = "m_btnImportClouds";
            m_btnImportClouds.Text = "Import XYZ clouds";
            m_btnImportClouds.Click += new EventHandler(m_btnImportClouds_Click);

            m_btnInsertCloud.Location = new System.Drawing.Point(12, 46);
            m_btnInsertCloud.Size = new System.Drawing.Size(200, 28);
            m_btnInsertCloud.Name = "m_btnInsertCloud";
            m_btnInsertCloud.Text = "Insert point cloud";
            m_btnInsertCloud.Click += new EventHandler(m_btnInsertCloud_Click);

            m_btnPlugins.Location = new System.Drawing.Point(12, 80);
            m_btnPlugins.Size = new System.Drawing.Size(200, 28);
            m_btnPlugins.Name = "m_btnPlugins";
            m_btnPlugins.Text = "Plug-ins";
            m_btnPlugins.Click += new EventHandler(m_btnPlugins_Click);

            m_btnClassify.Location = new System.Drawing.Point(12, 12);
            m_btnClassify.Size = new System.Drawing.Size(200, 28);
            m_btnClassify.Name = "m_btnClassify";
            m_btnClassify.Text = "Classify";
            m_btnClassify.Click += new EventHandler(m_btnClassify_Click);

            m_tabClouds.Name = "m_tabClouds";
            m_tabClouds.Text = "Clouds";
            m_tabClouds.Controls.Add(m_btnImportClouds);
            m_tabClouds.Controls.Add(m_btnInsertCloud);
            m_tabClouds.Controls.Add(m_btnPlugins);

            m_tabClassify.Name = "m_tabClassify";
            m_tabClassify.Text = "Classify";
            m_tabClassify.Controls.Add(m_btnClassify);

            m_tabCloud.Dock = DockStyle.Fill;
            m_tabCloud.Name = "m_tabCloud";
            m_tabCloud.TabPages.Add(m_tabClouds);
            m_tabCloud.TabPages.Add(m_tabClassify);

            Controls.Add(m_tabCloud);
            Name = "AnpPaletteCloudUc";
            Size = new System.Drawing.Size(235, 462);
            ResumeLayout(false);
        }

        private void m_btnImportClouds_Click(object sender, EventArgs e)
        {
            DoImportClouds(0, 0, 0);
        }

        private void m_btnInsertCloud_Click(object sender, EventArgs e)
        {
            AnpCloudPointsMng.InsertPointCloud();
        }

        private void m_btnPlugins_Click(object sender, EventArgs e)
        {
            ExecPlugins();
        }

        private void m_btnClassify_Click(object sender, EventArgs e)
        {
            Program.DoShowMtpThrowSolid();
        }

        /// <summary>
        /// Porta in primo piano la scheda di classificazione (comando di classificazione della nuvola).
        /// </summary>
        public void SetCloudClassifyTab()
        {
            m_tabCloud.SelectedTab = m_tabClassify;
        }

        /// <summary>
        /// Carica un plug-in (assembly .dll) scelto dall'utente: le librerie accanto al plug-in si risolvono dalla sua
        /// cartella e, se il plug-in dichiara un'applicazione di estensione, la sua Initialize viene eseguita.
        /// </summary>
        public void ExecPlugins()
        {
            string csPlugin;
            using (OpenFileDialog cDlg = new OpenFileDialog())
            {
                cDlg.Filter = "Plug-in (*.dll)|*.dll";
                cDlg.InitialDirectory = AnpCommon.ExecutingAssemblyFolderPath;
                if (cDlg.ShowDialog() != DialogResult.OK)
                    return;
                csPlugin = cDlg.FileName;
            }

            try
            {
                Program.MainPalette.CurAssemblyPath = Path.GetDirectoryName(csPlugin);
                Assembly cAssembly = Assembly.LoadFrom(csPlugin);

                foreach (Autodesk.AutoCAD.Runtime.ExtensionApplicationAttribute cAttr in cAssembly.GetCustomAttributes(typeof(Autodesk.AutoCAD.Runtime.ExtensionApplicationAttribute), false))
                {
                    if (cAttr.Type == null)
                        continue;
                    Autodesk.AutoCAD.Runtime.IExtensionApplication cApp = Activator.CreateInstance(cAttr.Type) as Autodesk.AutoCAD.Runtime.IExtensionApplication;
                    if (cApp != null)
                        cApp.Initialize();
                }
                AnpPromptMng.WriteMessage("\n" + cAssembly.GetName().Name);
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage("\n" + AnpCustomResource.msgFailedLoadPlug + " " + ex.Message);
            }
        }

        /// <summary>
        /// Importa nuvole di punti da file di testo (x y z [...]): tiene i punti con quota tra dCutMinZ e dCutMaxZ
        /// (se dCutMaxZ &gt; dCutMinZ) e uno ogni nSimply (se nSimply &gt; 1), poi le converte e le inserisce nel disegno.
        /// </summary>
        public static void DoImportClouds(double dCutMinZ, double dCutMaxZ, int nSimply)
        {
            string[] csFiles;
            using (OpenFileDialog cDlg = new OpenFileDialog())
            {
                cDlg.Filter = "XYZ files|*.xyz;*.txt;*.pts|All files|*.*";
                cDlg.Multiselect = true;
                if (cDlg.ShowDialog() != DialogResult.OK)
                    return;
                csFiles = cDlg.FileNames;
            }

            foreach (string csFile in csFiles)
            {
                string csOut = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(csFile) + "_cut.xyz");
                int nKept = FilterCloudFile(csFile, csOut, dCutMinZ, dCutMaxZ, nSimply);
                if (nKept == 0)
                {
                    AnpPromptMng.WriteMessage("\n" + AnpCustomResource.msgFoundZero);
                    continue;
                }

                Program.AnpDocument.ActiveAcadDocument.StartUndoMark();
                AnpCloudPointsMng.XYZtoRCP(csOut, true, 0, 0, 0);
                Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
            }
        }

        /// <summary>
        /// Copia in csOut le righe di punti di csIn che passano il taglio di quota e la semplificazione; restituisce
        /// quanti punti ha scritto. Le righe che non iniziano con tre numeri (intestazioni, conteggio .pts) sono saltate.
        /// </summary>
        internal static int FilterCloudFile(string csIn, string csOut, double dCutMinZ, double dCutMaxZ, int nSimply)
        {
            bool bCut = dCutMaxZ > dCutMinZ;
            int nPoint = 0;
            int nKept = 0;
            char[] cSep = new char[] { ' ', '\t', ',', ';' };

            using (StreamReader sr = new StreamReader(csIn))
            using (StreamWriter sw = new StreamWriter(csOut))
            {
                string csLine;
                while ((csLine = sr.ReadLine()) != null)
                {
                    string[] csVal = csLine.Split(cSep, StringSplitOptions.RemoveEmptyEntries);
                    if (csVal.Length < 3)
                        continue;
                    if (!double.TryParse(csVal[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double x) ||
                        !double.TryParse(csVal[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y) ||
                        !double.TryParse(csVal[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double z))
                        continue;

                    if (bCut && (z < dCutMinZ || z > dCutMaxZ))
                        continue;

                    nPoint++;
                    if (nSimply > 1 && (nPoint - 1) % nSimply != 0)
                        continue;

                    sw.WriteLine(string.Join(" ", csVal));
                    nKept++;
                }
            }
            return nKept;
        }
    }
}
