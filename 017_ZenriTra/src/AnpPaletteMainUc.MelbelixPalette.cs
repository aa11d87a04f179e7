using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Interop;
using Acad = Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using ZenriTra.Dialogs;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.ComponentModel;

using System.IO;
using ZenriTra.Dialogs.Superfici;
using Autodesk.AutoCAD.PlottingServices;
using MetadataExtractor;
using Newtonsoft.Json;
using MapMobData.Net;
using System.Text.Json;
using System.Net.Http;
using ZenriTra.Class;
using ZenriTra.Class.AcadUtility;
using ZenriTra.Class.Utility;
using LicUtility;


namespace ZenriTra
{
    using static ZenriTra.Class.Abacus;
    using Melbelix.SlamImport;
    using ZenriTra.Dialogs.GeoMap;
    using GeoTileTransform.MercatorProjection;
    using System.Net.Http.Headers;
    using System.Net.NetworkInformation;

    #region MelbelixPaletteController

    public partial class AnpPaletteMainUc : System.Windows.Forms.UserControl
    {
        void m_mnuCreateTunnelSection_Click(object sender, EventArgs e)
        {
            AnpProfileMng.DrawSectionFrom3dPoly(null);
        }

        void m_mnuImportDxfFromFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                folderBrowserDialog.Description = "Melbelix " + ZenriTra.Properties.AnpCustomResource.msgSelectFolder;
#if NETCOREAPP // UseDescriptionForTitle esiste da .NET Core 3.0; in net48 la descrizione resta nel corpo della dialog
                folderBrowserDialog.UseDescriptionForTitle = true;
#endif
                folderBrowserDialog.ShowNewFolderButton = true;

                DialogResult result = folderBrowserDialog.ShowDialog();

                if (result != DialogResult.OK)
                {
                    this.Cursor = Cursors.Arrow;
                    return;
                }

                AnpProfileMng.LoadSectionsFromFolder(folderBrowserDialog.SelectedPath);
            }
        }

        private void profileOnRailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Dialogs.Profili_e_Sezioni.AnpProfilesRailsDlg railDlg = new Dialogs.Profili_e_Sezioni.AnpProfilesRailsDlg();
            DialogResult result = railDlg.ShowDialog();
            if (result != DialogResult.OK)
                return;
            if (railDlg.RailResult == Dialogs.Profili_e_Sezioni.AnpProfilesRailsDlg.RailRes.eImportDxf)
            {

                using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
                {
                    folderBrowserDialog.Description = "Melbelix " + ZenriTra.Properties.AnpCustomResource.msgSelectFolder;
#if NETCOREAPP // UseDescriptionForTitle esiste da .NET Core 3.0; in net48 la descrizione resta nel corpo della dialog
                    folderBrowserDialog.UseDescriptionForTitle = true;
#endif
                    folderBrowserDialog.ShowNewFolderButton = true;

                    DialogResult resultt = folderBrowserDialog.ShowDialog();

                    // A blank selected path is treated the same as a cancel, and nothing is
                    // loaded.
                    if (resultt == DialogResult.OK && !string.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath))
                    {
                        AnpProfileMng.LoadSectionsFromFolder(folderBrowserDialog.SelectedPath);
                        this.Cursor = Cursors.Arrow;
                    }

                }

            }
            else if (railDlg.RailResult == Dialogs.Profili_e_Sezioni.AnpProfilesRailsDlg.RailRes.eExtractSections)
            {
                this.Cursor = Cursors.WaitCursor;
                // The cursor shows busy only during the synchronous extraction. It is reset
                // afterwards, but an exception would leave it as the wait cursor.
                ZenriTra.Class.Abacus.Matrix_ProjectEntOntoPlane_Method();
                this.Cursor = Cursors.Arrow;
            }
            else if (railDlg.RailResult == Dialogs.Profili_e_Sezioni.AnpProfilesRailsDlg.RailRes.eDrawProfileFromPoly)
            {
                AnpProfileMng.DrawSectionFrom3dPoly(null);
            }
            else if (railDlg.RailResult == Dialogs.Profili_e_Sezioni.AnpProfilesRailsDlg.RailRes.eProfileOnRail)
            {
                this.Cursor = Cursors.WaitCursor;
                AnpProfileMng.ProfileOnRail();
                this.Cursor = Cursors.Arrow;
            }

        }


        private void setCurrentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.DatabaseServices.Entity cEnt;
            if (AnpPromptMng.SelectEntity(out cEnt, "") != 0)
                return;

            // The layer of the picked entity becomes the current layer, and its name is echoed on
            // the command line.
            string oldLayerName = cEnt.Layer;
            AnpLayerMng.SetCurrentLayer(oldLayerName);
            AnpPromptMng.WriteMessage("\nCurrent layer is:" + oldLayerName);
        }

        private void mnuExtractDsm_Click(object sender, EventArgs e)
        {
            AnpGeoDsmDlg dsmDlg = new AnpGeoDsmDlg();
            if (dsmDlg.ShowDialog() != DialogResult.OK)
                return;
            AnpUtil.CreateGDalBatch(dsmDlg.TifFileName, dsmDlg.KmlFileName);
        }

        private void btnCleanHatchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.DatabaseServices.Entity cClipEnt;
            if (AnpPromptMng.SelectEntity(out cClipEnt, "POLYLINE,LWPOLYLINE", "Select clip polyline:", "") != 0)
                return;


            // Only the layer names of the two picked entities reach CleanHatch, so the whole
            // layers are processed, not just the picked objects.
            string currentBorderLayer = cClipEnt.Layer;
            Autodesk.AutoCAD.DatabaseServices.Entity cEnt;
            if (AnpPromptMng.SelectEntity(out cEnt, "", "Select object to cut:", "") != 0)
                return;
            string currentLayer = cEnt.Layer;


            AnpPromptMng.CleanHatch(currentBorderLayer, currentLayer);
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            AnpModelSelDlg modelselDlg = new AnpModelSelDlg();
            DialogResult r = modelselDlg.ShowDialog();
            if (r == DialogResult.Cancel)
                return;

            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = "File FBX (.fbx)|*.fbx";
            dlg.FileName = Path.GetFileNameWithoutExtension(Program.AnpDocument.ActiveDocument.Name);
            if (dlg.ShowDialog() == DialogResult.Cancel)
                return;

            AnpModel curModel = modelselDlg.ModelSel;

            // '0.1' - '0.01' - '10 user inp, do 1/(VAR facetres)
            double facetRes = Convert.ToDouble(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("FACETRES"));
            // FACETRES is read as a tessellation density and inverted to an integer step, so 0.5
            // gives 2 and 0.1 gives 10. Any value above 1 truncates to 0, which is replaced by 10
            // so the exporter never receives zero.
            int facetRef = (int)(1 / facetRes);
            if (facetRef == 0)
                facetRef = 10;

            Dialogs.Solid.AnpSolidMngr.ModelToFbx(dlg.FileName, curModel, facetRef);

        }

        private void SDAnalisysToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AnpSurfaceDiffAnalisysDlg analysisDlg = new AnpSurfaceDiffAnalisysDlg();
            DialogResult result = analysisDlg.ShowDialog();
            // Both clouds are made visible again before the result is checked, so they come back
            // on screen whether the dialog ended with OK or was cancelled.
            AnpPromptMng.Visible(analysisDlg.cCloudAId, true);
            AnpPromptMng.Visible(analysisDlg.cCloudBId, true);
            if (result != DialogResult.OK)
                return;

            Autodesk.AutoCAD.DatabaseServices.Extents3d ext = AnpPromptMng.GetEntityById(analysisDlg.cCloudAId).GeometricExtents;
            Autodesk.AutoCAD.DatabaseServices.Extents3d ext2 = AnpPromptMng.GetEntityById(analysisDlg.cCloudBId).GeometricExtents;
            // The two cloud extents are merged so that sampling covers the union of both surfaces,
            // not only the area they share.
            ext.AddExtents(ext2);
            string binFileNameA = analysisDlg.FileNameA;
            string binFileNameB = analysisDlg.FileNameB;
            // The comparison reads the preprocessed .bin file that sits beside each selected cloud
            // file, not the cloud file itself. A cloud with no .bin yet is reported as not
            // processed and the run stops.
            binFileNameA = Path.ChangeExtension(binFileNameA, "bin");
            binFileNameB = Path.ChangeExtension(binFileNameB, "bin");
            if (!File.Exists(binFileNameA))
            {
                MessageBox.Show(Path.GetFileNameWithoutExtension(binFileNameA) + " non è stato elaborato");
                return;
            }

            if (!File.Exists(binFileNameB))
            {
                MessageBox.Show(Path.GetFileNameWithoutExtension(binFileNameB) + " non è stato elaborato");
                return;
            }

            // Init, Sample and Done are called in that order on the same pair of files. Sample
            // uses the merged extents, the dialog's X and Y steps, and writes its result to the
            // chosen output layer.
            SurfaceMngr.AnpSurfaceMngr.Init(binFileNameA, binFileNameB);
            SurfaceMngr.AnpSurfaceMngr.Sample(ext, analysisDlg.StepX, analysisDlg.StepY, analysisDlg.LayerOut);
            SurfaceMngr.AnpSurfaceMngr.Done();
        }




        private void m_mnuEsportaFileWGS_Click(object sender, EventArgs e)
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;
            int zone;
            if (!AnpPromptMng.ZoneLoad(out zone, true))
            {
                AnpPromptMng.WriteMessage("Error loading ZONE");
                return;
            }

            AnpGroupPoints groupPnts = node.Tag as AnpGroupPoints;
            // Points come from the layer that has the group's name, not from the group's own list.
            // That list only decides whether the export runs at all.
            if (groupPnts.Points != null && groupPnts.Points.Count > 0)
            {
                AnpPointsMng grpPntsMng = new AnpPointsMng();
                List<AnpPoint> curPnts;
                grpPntsMng.GetPointsFromLayer(groupPnts.Name, out curPnts);

                if (curPnts.Count == 0)
                {
                    AnpPromptMng.WriteMessage("No points to process");
                    return;
                }

                // A coords.dat file in the local program folder is always rewritten with every
                // point before the user picks a destination, so it stays up to date even if the
                // save dialog is then cancelled.
                string coordFile = AnpCommon.LocalMelbelixFolderPath + "\\coords.dat";
                if (File.Exists(coordFile))
                    File.Delete(coordFile);


                // The transform from the stored zone to WGS84 is set up once here and then reused
                // by every ApplyTrasform call below, including the second pass after the save
                // dialog.
                AnGdalNet.AnGdalNet.OgrCreateTrasformEx(zone, AnpPromptMng.WGS84_EPSG);
                using (StreamWriter sw = new StreamWriter(coordFile))
                {
                    foreach (AnpPoint curPnt in curPnts)
                    {
                        double x, y;
                        AnGdalNet.AnGdalNet.ApplyTrasform(curPnt.Point.X, curPnt.Point.Y, out x, out y);
                        // Each row is name;latitude;longitude. The transformed y is written before
                        // x, and both use the N8 format, so they carry eight decimals plus the
                        // current culture's group and decimal separators.
                        sw.WriteLine(string.Format("{0};{1:N8};{2:N8}", curPnt.Name, y, x));
                    }
                }

                System.Windows.Forms.SaveFileDialog sdlg = new System.Windows.Forms.SaveFileDialog();

                sdlg.FileName = "coordinate.txt";
                sdlg.Filter = "Coordinate(*.txt)|*.txt";

                if (sdlg.ShowDialog() == DialogResult.Cancel)
                    return;


                using (StreamWriter sw = new StreamWriter(sdlg.FileName))
                {
                    foreach (AnpPoint curPnt in curPnts)
                    {
                        double x, y;
                        AnGdalNet.AnGdalNet.ApplyTrasform(curPnt.Point.X, curPnt.Point.Y, out x, out y);
                        sw.WriteLine(string.Format("{0};{1:N8};{2:N8}", curPnt.Name, y, x));
                    }
                }

                string path = Path.GetDirectoryName(sdlg.FileName);
                System.Diagnostics.Process.Start("explorer.exe", path);
            }
        }


        private void m_MnuExportModelWGS84_Click(object sender, EventArgs e)
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;

            AnpModel curModel = node.Tag as AnpModel;
            if (!VerifyZone())
                return;

            bool bExportImage = false;

            // Vedo se il modello contiene riferimenti ad Immagini
            bool bGotImage = false;
            ObjectId[] imgIdArr;
            // The scan stops at the first layer of the model that holds at least one IMAGE entity.
            // The result only matters for the anls export (filter index 1).
            foreach (var layer in curModel.Layers)
            {
                if (AnpPromptMng.GetEntitiesIdByType("IMAGE", layer.Name, out imgIdArr))
                {
                    if (imgIdArr.Length > 0)
                    {
                        bGotImage = true;
                        break;
                    }
                }
            }

            string fileNameToSave = System.IO.Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name);
            string fileNameExp = fileNameToSave + ".anls";
            string tmp = System.IO.Path.Combine(System.IO.Path.GetTempPath(), fileNameExp);
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.FileName =  fileNameToSave;
            sfd.Filter = "Melbelix RTK(*.anls)|*.anls|Melbelix Web(*.json)|*.json|File KML (Keyhole Markup Language) (*.kml)|*.kml|File GPX (GPS Exchange Format) (*.gpx)|*.gpx|File SHP (ESRI shapefile Format) (*.shp)|*.shp";
            if (sfd.ShowDialog() == DialogResult.Cancel)
                return;
            // Once the save dialog returns, the chosen path replaces the temp-folder default.
            // Every export branch and the explorer step that follows write to or open this path.
            tmp = sfd.FileName;
            Autodesk.AutoCAD.DatabaseServices.ObjectId retId = Autodesk.AutoCAD.DatabaseServices.ObjectId.Null;
            int filterSelected = sfd.FilterIndex;
            // FilterIndex is 1-based and follows the order of the Filter string: 1 anls, 2 json, 3
            // kml, 4 gpx, 5 shp.
            switch (filterSelected)
            {
                case 1:
                    if (bGotImage == true)
                        if (MessageBox.Show("Il Modello contiene riferimenti ad Immagini/Mappe, vuoi esportare il modello completo?",
                            "Melbelix Prj",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question) == DialogResult.Yes)
                            bExportImage = true;
                    // When the user agrees to include images, the extension changes to anlz. The
                    // path is passed by ref, so the exporter may change it again, and the explorer
                    // step below uses whatever path comes back.
                    if (bExportImage == true)
                        tmp = Path.ChangeExtension(tmp, "anlz");

                    curModel.ExportWGS84(ref tmp, out retId, false, bExportImage);
                    break;

                case 2:
                    curModel.ExportGeoJson(tmp);
                    break;

                case 3:
                       if(!AnpModelMng.ExportModelToKml(curModel,tmp, out string m_MsgModelToKml))
                    {
                        AnpPromptMng.WriteMessage(m_MsgModelToKml);
                    }
                    break;

                case 4:
                    if (!AnpModelMng.ExportModelToGpx(curModel,tmp , out string m_MsgModelToGpx))
                    {
                        AnpPromptMng.WriteMessage(m_MsgModelToGpx);
                    }
                    break;

                case 5:
                    if (!AnpModelMng.ExportModelToShp(curModel,tmp , out string m_MsgModelToShp))
                    {
                        AnpPromptMng.WriteMessage(m_MsgModelToShp);
                    }
                    break;

                default:
                    return;
            }
            // If the export produced a file, Explorer opens with that file selected. If it did
            // not, Explorer opens the target folder instead.
            if (!String.IsNullOrEmpty(tmp) && File.Exists(tmp))
                Process.Start("explorer.exe", "/select, " + tmp);
            else if (!String.IsNullOrEmpty(tmp) && !File.Exists(tmp))
            {
                string outFolder = Path.GetDirectoryName(tmp);
                Process.Start("explorer.exe", outFolder);
            }
        }

        /// <summary>
        /// Returns true when a zone is already stored. Otherwise the user is asked for a zone,
        /// which is saved. Returns false on cancel or on any exception, so callers simply stop.
        /// </summary>
        bool VerifyZone()
        {
            try
            {
                System.Int32 zone;

                if (!AnpPromptMng.ZoneLoad(out zone, false))
                {
                    AnpUTMZoneSelectedDlg dlg = new AnpUTMZoneSelectedDlg();
                    dlg.ShowDialog();
                    if (dlg.DialogResult != DialogResult.OK)
                        return false;
                    AnpPromptMng.ZoneSave(dlg.GetZone());

                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }

        }

        private void m_mnuExportObjToFbx_Click(object sender, EventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "Wavefront OBJ|*.obj";
            dlg.FileName = "*.obj";
            // The WPF OpenFileDialog returns a bool? value. Both false and null count as no file
            // chosen, because null == false is false in C#... only an explicit false stops here,
            // and a null result goes on to export.
            if (dlg.ShowDialog() == false)
                return;
            if (AnpUtil.ExportFbx(dlg.FileName))
            {
                Process.Start(new ProcessStartInfo { FileName = Path.GetDirectoryName(dlg.FileName), UseShellExecute = true });
                return;
            }
            AnpPromptMng.WriteMessage("\nFailed to generate fbx from " + dlg.FileName);
        }

        private void m_mnuExportMatterSales_Click(object sender, EventArgs e)
        {
            AnpCommon.GoToUrl("https://mattersales.com/");
        }

        private void loadFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoImportMelbelixMobile();
        }

        private void georefCloudToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoMobileGeoref();
        }

        private void loadCloudToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AnpCloudPointsMng.InsertPointCloud();
        }

        private void costruisciToolStripMenuItem_Click(object sender, EventArgs e)
        {


            if (!VerifyMelbelixPlusNodeLicense())
                return;

            // Design tools open only after the licence check above passes.
            Program.ShowDesignTools();

        }

        private void azzeraQuoteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;

            AnpModel cModel = node.Tag as AnpModel;
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new AnpUtilTraslaAsseZDlg(true, cModel));

        }

        private void manageZoneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AnpUTMZoneSelectedDlg dlg = new AnpUTMZoneSelectedDlg();
            dlg.ShowDialog();
            if (dlg.DialogResult != DialogResult.OK)
                return;

        }

        private void condividiOrtofotoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!VerifyMelbelixPlusNodeLicense())
                return;

            ShareOrthophotoToMelbelixMobile();
        }

        private void ShareOrthophotoToMelbelixMobile()
        {
            string csOutputDir = string.Empty;
            RasterImage cRasterImg = null;
            try
            {
                if (!AnpPromptMng.DoRasterSelect(out cRasterImg))
                {
                    throw new System.Exception(ZenriTra.Properties.AnpCustomResource.CDE_Status_No_Orthophoto);
                }
                string zipFilePath = string.Empty;
                Program.AnpProgressBar = new AnpProgressBar("Melbelix Mobile", Properties.AnpCustomResource.condividiOrtofotoToolStripMenuItem, true, 4, 100);
                Program.ProgressBarChanged("Melbelix Mobile", false, 2);
                Program.AnpProgressBar.SetProgressBarPrincValue(2);
                Program.AnpProgressBar.Show();
                AnpImageResponse resp = null;
                bool bFinish = false;
                // The raster's size in bytes serves as the upper bound of the secondary progress
                // bar. The loop below moves forward one step every 600 ms until it reaches that
                // bound, so the bar tracks elapsed time, not real work.
                long length = new FileInfo(cRasterImg.Path).Length;
                // Processing runs on a worker thread while the UI thread polls bFinish. The loop
                // only ends once the worker sets FinishThread, so a worker that throws before
                // setting it leaves this loop running.
                Task.Run(() =>
                {
                    string absPath;
                    resp = AnpTileMng.ProcessOrthoPhoto(cRasterImg, out csOutputDir, out absPath);
                    bFinish = resp.FinishThread;
                });
                int i = 1;
                while (bFinish == false)
                {
                    // After the counter passes the file length, the bar stops advancing. The loop
                    // then spins without sleeping until the worker finishes.
                    if (i > length)
                    {
                        Program.AnpProgressBar.SetProgressBarPrincValue(2);
                        Program.ProgressBarChanged2(Properties.AnpCustomResource.condividiOrtofotoToolStripMenuItem, false, (int)length);
                    }
                    else
                    {
                        Program.ProgressBarChanged2(Properties.AnpCustomResource.condividiOrtofotoToolStripMenuItem, false, (int)length);
                        Program.AnpProgressBar.SetProgressBarValue2(i);
                        i += 1;
                        Thread.Sleep(600);
                    }
                }

                // Processing must both report success and have produced an output folder.
                // Otherwise the error is shown through the catch block, and the finally block
                // still cleans up.
                if (resp.Result == false || string.IsNullOrEmpty(csOutputDir))
                    throw new System.Exception("Error on process Orthophoto");

                Program.AnpProgressBar.Close();

                // The suggested package name is the raster path with its extension changed to
                // anlo.
                zipFilePath = Path.ChangeExtension(cRasterImg.Path, "anlo");
                System.Windows.Forms.SaveFileDialog cSaveFileDlg = new System.Windows.Forms.SaveFileDialog();
                cSaveFileDlg.FileName = Path.GetFileName(zipFilePath);
                cSaveFileDlg.Filter = "Orthophoto Melbelix Mobile|*.anlo";

                if (cSaveFileDlg.ShowDialog() == DialogResult.Cancel)
                    return;
                zipFilePath = cSaveFileDlg.FileName;
                Program.AnpProgressBar = new AnpProgressBar("Melbelix Mobile", Properties.AnpCustomResource.condividiOrtofotoToolStripMenuItem, false, 4, 100);
                Program.ProgressBarChanged("Melbelix Mobile", false, 4);
                Program.AnpProgressBar.SetProgressBarPrincValue(4);
                Program.AnpProgressBar.Show();
                // bFinish is reset before the second worker starts, so the wait loop doesn't see
                // the finished state left over from the first task.
                bFinish = false;
                Task.Run(() =>
                {
                    resp = AnpTileMng.CreateZipFromFolder(csOutputDir, zipFilePath);
                    bFinish = resp.FinishThread;
                });
                i = 1;
                while (bFinish == false)
                {
                    if (i > length)
                    {
                        Program.AnpProgressBar.SetProgressBarPrincValue(2);
                        Program.ProgressBarChanged2(Properties.AnpCustomResource.condividiOrtofotoToolStripMenuItem, false, (int)length);
                    }
                    else
                    {
                        Program.ProgressBarChanged2((Properties.AnpCustomResource.condividiOrtofotoToolStripMenuItem), false, (int)length);
                        Program.AnpProgressBar.SetProgressBarValue2(i);
                        i += 1;
                        Thread.Sleep(600);
                    }
                }
                if (!string.IsNullOrEmpty(zipFilePath) && File.Exists(zipFilePath))
                    System.Diagnostics.Process.Start("explorer.exe", "/select, " + zipFilePath);

            }
            catch (System.Exception ex)
            {

                MessageBox.Show(ex.Message);

            }
            finally
            {
                // The progress bar is closed on every exit path, including cancelling the save
                // dialog. The intermediate tile folder is deleted recursively whenever it was
                // created.
                Program.AnpProgressBar.Close();
                if (!string.IsNullOrEmpty(csOutputDir) && System.IO.Directory.Exists(csOutputDir))
                    System.IO.Directory.Delete(csOutputDir, true);
                this.Cursor = Cursors.Default;
            }
        }

        private void DoUploadOrthophoto()
        {
            try
            {
                if (!AnpPromptMng.IsDocSaved())
                {
                    MessageBox.Show(ZenriTra.Properties.AnpCustomResource.First_Save);
                    return;
                }

                Program.AnpProgressBar = new AnpProgressBar("Melbelix Project", ZenriTra.Properties.AnpCustomResource.CDE_message_verify_license,
                    true, 4, 0);
                Program.AnpProgressBar.DoShow();
                Program.AnpProgressBar.SetProgressBarPrincValue(1);
                Program.AnpProgressBar.SetProgressBarPrincValue(2);
                Program.AnpProgressBar.SetProgressBarPrincValue(4);
                Program.AnpProgressBar.SetProgressBarPrincValue(5);
                Program.AnpProgressBar.Close();
                return;
            }
            catch (System.Exception)
            {

                return;
            }
            finally
            {
                Program.AnpProgressBar.Close();
            }

        }

        private void m_mnuReshapeSurface_Click(object sender, EventArgs e)
        {
            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;


            if (!AnpPromptMng.IsDocSaved())
            {
                MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgSaveDocumentBefore, "Melbelix Cloud", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            try
            {
                AnpSurface curSurface = node.Tag as AnpSurface;

                AnpSurfaceToolsDlg surfaceToolDlg = new AnpSurfaceToolsDlg();
                if (surfaceToolDlg.ShowDialog() != DialogResult.OK)
                    return;
                // Action codes come from the surface tools dialog: 1 reshape, 2 smooth, 3
                // contours, 4 holes, 5 export, 6 face count, 7 project onto cloud, 8 import. A
                // failed reshape, smooth or contour returns early and skips the refresh below.
                if (surfaceToolDlg.Action == 1)
                {
                    if (!SurfaceMngr.AnpSurfaceMngr.SurfaceReshape(curSurface))
                        return;
                }
                else if (surfaceToolDlg.Action == 2)
                {
                    if (!SurfaceMngr.AnpSurfaceMngr.SurfaceSmooth(curSurface, surfaceToolDlg.CurValue, 0))
                        return;
                }
                else if (surfaceToolDlg.Action == 3)
                {
                    ZenriTra.SurfaceMngr.AnpSurfaceCtx ctx = new SurfaceMngr.AnpSurfaceCtx();
                    ctx.LayerContour = curSurface.CurveLivLayerName;
                    ctx.Interval = surfaceToolDlg.CurValue1;
                    // The second dialog value is converted to an integer for Internal. The first
                    // value is the contour interval, and contours go to the surface's own contour
                    // layer.
                    ctx.Internal = Convert.ToInt32(surfaceToolDlg.CurValue2);
                    if (!SurfaceMngr.AnpSurfaceMngr.SurfaceContour(curSurface, ctx))
                        return;
                }
                else if (surfaceToolDlg.Action == 4)
                {
                    DoHoleSurface(curSurface);
                }
                else if (surfaceToolDlg.Action == 5)
                {
                    System.Windows.Forms.SaveFileDialog cDialog = new System.Windows.Forms.SaveFileDialog();
                    cDialog.FileName = Path.GetFileNameWithoutExtension(Program.AnpDocument.ActiveDocument.Name);
                    cDialog.Filter = "Mesh Format|*.xyz" + "|Obj Format|*.obj|";
                    if (cDialog.ShowDialog() == DialogResult.Cancel)
                        return;
                    try
                    {
                        this.Cursor = Cursors.WaitCursor;
                        if (SurfaceMngr.AnpSurfaceMngr.ExportSurface(curSurface, cDialog.FileName) == false)
                            return;
                        Process.Start(new ProcessStartInfo { FileName = Path.GetDirectoryName(cDialog.FileName), UseShellExecute = true });
                    }
                    finally
                    {
                        this.Cursor = Cursors.Default;
                    }
                }
                else if (surfaceToolDlg.Action == 6)
                {
                    ShowFaceCount();
                    void ShowFaceCount() => System.Windows.MessageBox.Show("Faces:" + ZenriTra.SurfaceMngr.AnpSurfaceMngr.FaceCounts(curSurface).ToString());
                }
                else if (surfaceToolDlg.Action == 7)
                {
                    SurfaceMngr.AnpSurfaceMngr.ProjectOnCloud(curSurface, surfaceToolDlg.StepProjector);
                }
                else if (surfaceToolDlg.Action == 8)
                {
                    ZenriTra.SurfaceMngr.AnpSurfaceMngr.ImportSurface();
                }

                // The palette is rebuilt after a successful action so the tree shows any surfaces
                // or layers that were changed or added.
                InitializeControl();
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
            }

        }



        void DoHoleSurface(AnpSurface cSurface)
        {
            // The dialog is owned by the AutoCAD main window, so it stays modal to the application
            // and not just to this palette.
            System.Windows.Forms.IWin32Window mainWindow = new WindowWrapper(AnpPromptMng.GetAutocadWinHandle());
            AnpSurfaceHolesDlg surfaceHolesDlg = new AnpSurfaceHolesDlg(cSurface);
            if (surfaceHolesDlg.ShowDialog(mainWindow) != DialogResult.OK)
                return;
            // Hole by model (action 1) needs a model to be selected. Hole by borders (action 2)
            // needs the surface to have at least one border. Otherwise nothing happens.
            if (surfaceHolesDlg.Action == 1 && surfaceHolesDlg.SelectedModel == null)
                return;
            if (surfaceHolesDlg.Action == 2 && cSurface.Borders.Count <= 0)
                return;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                if (surfaceHolesDlg.Action == 1)
                {
                    if (!SurfaceMngr.AnpSurfaceMngr.SurfaceHole(surfaceHolesDlg.SelectedModel, cSurface))
                        return;
                }
                else if (surfaceHolesDlg.Action == 2)
                {
                    List<Autodesk.AutoCAD.DatabaseServices.ObjectId> plineList = new List<Autodesk.AutoCAD.DatabaseServices.ObjectId>();
                    foreach (AnpBorder brd in cSurface.Borders)
                    {
                        // Several borders can refer to the same polyline, so each polyline id is
                        // passed only once.
                        if (!plineList.Contains(brd.PolyId))
                            plineList.Add(brd.PolyId);
                    }
                    SurfaceMngr.AnpSurfaceMngr.SurfaceHole(plineList, cSurface);
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void m_condividiModelloMenuItem_Click(object sender, EventArgs e)
        {

            if (!VerifyMelbelixPlusNodeLicense())
                return;

            try
            {
                DoCondividiModello();
            }
            finally
            {
                // The progress bar is closed even if sharing throws. This assumes
                // Program.AnpProgressBar was already created earlier.
                Program.AnpProgressBar.Close();
            }

        }

        private void DoTakeOffModel()
        {

            TreeNode node = m_TreeViewMenu.SelectedNode;
            if (node == null)
                return;

            AnpModel cModel = node.Tag as AnpModel;
            cModel.TakeOff();
        }


        private void DoCondividiModello()
        {
        }


        private void matterBimToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!VerifyMelbelixPlusNodeLicense())
                return;

            GoToMatterBim();
        }

        private void GoToMatterBim()
        {
        }

        private void m_mnuComputaModello_Click(object sender, EventArgs e)
        {

            if (!VerifyMelbelixPlusNodeLicense())
                return;

            DoTakeOffModel();
        }

        private void creaSuperficieToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (!VerifyMelbelixPlusNodeLicense())
                return;

            DoTriangulateModel();
        }

        void DoTriangulateModel()
        {

            try
            {
                TreeNode node = m_TreeViewMenu.SelectedNode;
                if (node == null)
                    throw new System.Exception("Invalid selected Model");

                AnpModel cModel = node.Tag as AnpModel;

                // A model with a handle of zero or below counts as invalid, the same as a node
                // whose tag is not a model. Both are reported on the command line instead of being
                // thrown.
                if (cModel == null || cModel.Handle <= 0)
                    throw new System.Exception("Invalid Model");


                ZenriTra.Dialogs.Modelli.AnpModelTriangulateDlg dlg = new ZenriTra.Dialogs.Modelli.AnpModelTriangulateDlg();
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;

                ZenriTra.SurfaceMngr.AnpSurfaceMngr.ModelToSurface(cModel, dlg.ColorIndex);
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
            }

        }

        private void tlSpMenuSemplifyPolyline_Click(object sender, EventArgs e)
        {
            DoSimplifyCollinear();
        }

        private void tlSpMenuSemplifyPolylines_Click(object sender, EventArgs e)
        {
            AnpPolylineMng.SimplifyLayerPolylinesCommand();
        }

        private void DoSimplifyCollinear()
        {
            Autodesk.AutoCAD.DatabaseServices.Entity cEnt;
            if (!AnpPromptMng.SelectPolyline(out cEnt, ZenriTra.Properties.AnpCustomResource.msgSelPolyline))
            {
                AnpPromptMng.WriteMessage(ZenriTra.Properties.AnpCustomResource.msgPoly3dRequested);
                return;
            }

            // The selection is cast with as, so anything that is not a 3D polyline arrives as
            // null. A null result is reported with the same 3D-polyline-required message.
            Autodesk.AutoCAD.DatabaseServices.Polyline3d pLineNew = AnpPolylineMng.SimplifyCollinear(cEnt as Polyline3d);
            if (pLineNew == null)
            {
                ShowPoly3dRequested();
                return;
                void ShowPoly3dRequested() => System.Windows.MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgPoly3dRequested);
            }

            ObjectId objAddedId;
            // The simplified polyline is added as a new entity with an empty layer argument. The
            // original polyline stays in the drawing.
            if (!AnpPromptMng.AddEntityToDatabase(pLineNew, "", out objAddedId))
            {
                AnpPromptMng.WriteMessage("Impossible semplify polyline");
                return;
            }
            AnpPromptMng.WriteMessage("polyline simplified correctly!");
        }

        private void gestisciCodiciToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AnpCodeCodesMngDlg cDlg = new AnpCodeCodesMngDlg();
            cDlg.ShowDialog(this);
        }
    }
    #endregion
}
