/*
 * Menu handlers for an AutoCAD palette control. Most handlers pass straight to manager classes,
 * sometimes after asking the user for a value, an entity or a file first. Prompt helpers return a
 * status, and any status above zero ends the handler early. State carried between clicks lives in
 * the tree view's selected node, whose Tag holds the surface or model to act on, and in the shared
 * pipe dialog kept on Program. The PPK path runs a dialog, takes the .anls file it produced and
 * imports it.
 */
using System.ComponentModel;
using ZenriTra.Class.Utility;
using ZenriTra.Dialogs.Solid;
using ZenriTra.Dialogs.Strutturale;
using ZenriTra.SurfaceMngr;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.IO;
using System.Windows.Forms;
using Exception = System.Exception;

namespace ZenriTra
{
    public partial class AnpPaletteMainUc : UserControl
    {
        private void structuralDrawingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A new structural tools dialog is built on every click and shown modeless with this
            // control as owner.
            AnpStrutturaleToolsDlg DlgStru = new AnpStrutturaleToolsDlg();
            DlgStru.Show(this);
        }

        private void m_mnuSurfaceToPointCloud_Click(object sender, EventArgs e)
        {
            // The surface comes from the selected node's Tag, and the result of the cast is passed
            // straight to SurfaceToPointCloud.
            TreeNode nodeselected = m_TreeViewMenu.SelectedNode;
            if (nodeselected == null)
                return;
            AnpSurfaceMngr.SurfaceToPointCloud(nodeselected.Tag as AnpSurface);
        }

        private void mnuPipeTools_Click(object sender, EventArgs e)
        {
            // The pipe dialog is created on the first click only and kept in
            // Program.g_cPipeToolsDlg, so later clicks show the same instance with its earlier
            // state.
            if (Program.g_cPipeToolsDlg == null)
                Program.g_cPipeToolsDlg = new AnpSolidPipeDlg();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(Program.g_cPipeToolsDlg);
        }

        private void moveCloudToolStripMenuItem_Click(object sender, EventArgs e)
        {
            double dQuote = 0.0;

            // Flat3D1P runs only when GetValue returns zero or less; dQuote starts at 0.0.
            if (AnpPromptMng.GetValue(0.0, out dQuote, Properties.AnpCustomResource.msgQuota) > 0)
                return;

            Class.BlkModeler.AnpBlockModeler.Flat3D1P(dQuote);
        }

        private void superficieDaLayerToolStripMenu_Click(object sender, EventArgs e)
        {
            Entity cBr;
            // Only the layer name of the picked entity goes on to CalculateTrianglesSurface.
            if (AnpPromptMng.SelectEntity(out cBr, "", "Selezionare una entità per identificare il Layer:", "") > 0)
                return;

            AnpSurfacesMng.CalculateTrianglesSurface(cBr.Layer);
        }

        private void toolSMIPPK_Click(object sender, EventArgs e)
        {
            DoPPKProcessing();
        }

        // --- PPK -------------------------------------------------------- //

        private void DoPPKProcessing()
        {
            try
            {
                // These handlers write exceptions from other threads and unobserved tasks to the
                // command line, because the catch block below only sees exceptions thrown on this
                // call's thread.
                System.AppDomain.CurrentDomain.UnhandledException += (s, e) =>
                {
                    AnpPromptMng.WriteMessage("Unhandled: " + e.ExceptionObject?.ToString());
                };
                System.Threading.Tasks.TaskScheduler.UnobservedTaskException += (s, e) =>
                {
                    AnpPromptMng.WriteMessage("Unobserved: " + e.Exception?.ToString());
                };


                string anlsFile = string.Empty;

                ZenteTix.Dialog.AnpPpkElaborationDlg frmDlg = new ZenteTix.Dialog.AnpPpkElaborationDlg();

                // Any result other than OK leaves without a message.
                if (frmDlg.ShowDialog().Equals(DialogResult.OK))
                {
                    anlsFile = frmDlg.AnlsPath; 

                    // An empty or missing path after OK becomes an exception, so it ends in the
                    // same catch and is reported like any other error.
                    if (!string.IsNullOrEmpty(anlsFile) && File.Exists(anlsFile))
                    {
                        // file .anls fatto dalla classe di ZenteTix
                        ImportAnalistMobile(anlsFile);
                    }
                    else
                        throw new Exception("anls file not available");
                }
            }
            catch (Exception ex)
            {
                // Errors are written to the command line and not rethrown, so the palette stays
                // usable.
                AnpPromptMng.WriteMessage("PPK Porcessing error: " + ex.Message);
            }
        }

        private void toolStripMenuItemOpenFolder_Click(object sender, EventArgs e)
        {
            DoOpenDrawFolder();
        }
        private void DoOpenDrawFolder()
        {
            // An unsaved drawing gets a warning and the method stops before any path is read.
            if (!AnpPromptMng.IsDocSaved())
            {
                MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgSaveDocumentBefore, "Analist Cloud",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                // The wait cursor is put back in the finally block even if starting the process
                // throws.
                this.Cursor = Cursors.WaitCursor;

                string docPath = AnpPromptMng.GetDocPath(false);
                // When the drawing file exists, Explorer opens with it selected through /select;
                // otherwise its folder is opened through the shell.
                if (File.Exists(docPath))
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                    {
                        FileName = "explorer.exe",
                        Arguments = "/select,\"" + docPath + "\"",
                        UseShellExecute = true
                    });
                }
                else
                {
                    // For example, a docPath of C:\Work\a.dwg that is not on disk opens C:\Work.
                    string folderPath = Path.GetDirectoryName(docPath);
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                    {
                        FileName = folderPath,
                        UseShellExecute = true
                    });
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void commandToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A typed keyword picks the action. Lowercasing makes XML and xml match, and any other
            // word does nothing.
            string sPrompt = AnpExport.AskPrompt();
            
        if (sPrompt == null) return;
        if (string.IsNullOrEmpty(sPrompt)) return;
        sPrompt = sPrompt.ToLower();

        if (sPrompt == "xml") {
            AnpExport.ExportActiveLayersXml();
        }

        if (sPrompt == "dir") {
            // GetDirectoryName can give null or empty, so Explorer starts only for a real folder.
            string folder = Path.GetDirectoryName(AnpPromptMng.GetDocPath(false));
            if (!string.IsNullOrEmpty(folder)) {
                System.Diagnostics.Process.Start("explorer.exe", folder);
            }
        }

        }

        private void blockByModelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The selected node's Tag is taken as the model whose blocks are built from its
            // entities.
            TreeNode nodeselect = m_TreeViewMenu.SelectedNode;
            if (nodeselect == null)
                return;
            (nodeselect.Tag as AnpModel).BlocksByEntity();

        }

        private void m_mnuExportKml_Click(object sender, EventArgs e)
        {
            System.Collections.Generic.List<Class.KmlHelper.KmlHelper.KmlPolyline> lstLines = new System.Collections.Generic.List<Class.KmlHelper.KmlHelper.KmlPolyline>();

            // Take lines
            while (true)
            {
                Entity pEnt;
                // Picking repeats until SelectEntity returns a status above zero; that status is
                // the loop's only exit.
                if (AnpPromptMng.SelectEntity(out pEnt, "POLYLINE", ZenriTra.Properties.AnpCustomResource.msgSelPolyline, "") > 0)
                    break;
                string layerPoly = pEnt.Layer;
                bool bPolyClosed = (pEnt as Autodesk.AutoCAD.DatabaseServices.Curve).Closed;

                // Each picked polyline becomes a KML path named "Path", built from its 3D
                // vertices.
                Class.KmlHelper.KmlHelper.KmlPolyline polyline = Class.KmlHelper.KmlHelper.KmlPolylineFromPoints(
                    AnpPolylineMng.GetPoints3DFromPolyline(pEnt.ObjectId), "Path");
                lstLines.Add(polyline);
            }

            // If nothing was picked, no save dialog appears.
            if (lstLines.Count > 0)
            {
                Autodesk.AutoCAD.ApplicationServices.Document activeDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                // The file name comes from the drawing name: C:\x\Site.dwg gives Site.kml, and no
                // document or no name gives Document.kml.
                string initialFileName = "Document";
                if (activeDoc != null && !string.IsNullOrEmpty(activeDoc.Name))
                {
                    initialFileName = System.IO.Path.GetFileNameWithoutExtension(activeDoc.Name);
                }
                initialFileName += ".kml";

                // Save the file dialog
                SaveFileDialog sFileDialog = new SaveFileDialog()
                {
                    FileName = initialFileName,
                    Filter = "Google Earth(*.kml)|*.kml"
                };
                if (sFileDialog.ShowDialog() == DialogResult.Cancel) return;

                // Explorer reveals the new file only when CreateKml returns true.
                bool bRes = Class.KmlHelper.KmlHelper.CreateKml(sFileDialog.FileName, lstLines, null, null);
                if (bRes)
                {
                    // Reveal file in Explorer
                    System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + sFileDialog.FileName + "\"");
                }
            }
        }

        private void commandToolMenuItem_Click(object sender, EventArgs e)
        {
            AnpPromptMng.AskCommand();
        }

        private void mnuSimplyPolilines_Click(object sender, EventArgs e)
        {
            AnpPolylineMng.SimplifyLayerPolylinesCommand();
        }

        private void mnuSimplyPolyline_Click(object sender, EventArgs e)
        {
            DoSimplifyCollinear();
        }

        private void mnuBreakAll_Click(object sender, EventArgs e)
        {
            AnalistTools.BreakAtIntersections.BreakCommands Cmds = new AnalistTools.BreakAtIntersections.BreakCommands();
            // A new BreakCommands instance runs the intersection break over the drawing.
            Cmds.BreakAllIntersectionsOptimized();
        }

        private void m_mnuPolylineMng_Opening(object sender, CancelEventArgs e)
        {

        }

        private void toolStripMenuItem2_Click_1(object sender, EventArgs e)
        {

        }

        private void m_mnuSbancaPolilinea_Click(object sender, EventArgs e)
        {
            // Select3dPolyline also returns the picked point, and its Z is later used as the cut
            // level.
            Polyline3d cPolyline = AnpPromptMng.Select3dPolyline(out Point3d pt);
            if (cPolyline == null)
                return;

            // If no model holds the polyline, a model named after its layer plus _TRN is created,
            // so layer Scavo gives Scavo_TRN; if that fails, nothing more is done.
            if (AnpModelMng.GetModelByEntity(cPolyline, cPolyline.ObjectId.ObjectClass.DxfName) == null)
                if (!AnpModelMng.CreateModel(cPolyline.Layer + "_TRN", cPolyline.Layer))
                    return;
            
            AnpTerrainMng cTrnMng = new AnpTerrainMng();
            // The name of the model holding the cut is handed to the volume dialog.
            string sModName = cTrnMng.CreateCutFromPolyline(cPolyline, pt.Z);

            System.Collections.Generic.List<AnpVolumeModel> cVols;
            Program.AnpDocument.Database.LoadVolumiFromDb(out cVols);
            // The volume number starts at the count of stored volumes and goes up until the name
            // is free. With Volume1, Volume2 and Volume4 stored, the count is 3: Volume4 is taken,
            // so Volume5 is used.
            int numberVol = cVols.Count;
            do
            {
                numberVol += 1;
            } while (ExistVolume("Volume" + numberVol.ToString(), cVols));
            // The models node is initialised after the cut is created and before the modal dialog
            // opens.
            InitializeModelsNode();
            AnpVolumeModel cUpVol = new AnpVolumeModel("Volume" + numberVol.ToString());
            AnpSpPrintModelsVolDlg cDlg = new AnpSpPrintModelsVolDlg(cUpVol, sModName);
            // The dialog is shown modal through AutoCAD's ShowModalDialog, not through the
            // WinForms ShowDialog.
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(cDlg);

        }

        private void toolElevatePolyline_Click(object sender, EventArgs e)
        {
            AnpPolylineMng.ScalaQuotePoly3D();
        }

        protected override void Dispose(bool disposing)
        {
            // The designer components are released only on an explicit dispose, not from the
            // finalizer path; the base class is disposed in both cases.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
