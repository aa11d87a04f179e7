/*
 * Handles palette menu actions that load survey data into the drawing. One action lists the files
 * of a configured folder in a dialog. Another finds sheet outlines on a configured layer that
 * touch a picked polyline, reads the sheet labels inside them, copies matching LIDAR files into a
 * fresh temp tree, and passes every .xyz/.asc file found there to the points import dialog under
 * an unused group name. The KML actions pick a file and UTM zone, unzip KMZ archives to the temp
 * folder, and draw the parsed polylines, polygons and points inside one transaction opened by
 * AnpTransactionMng.StartTransaction and closed by StopTransaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using ICSharpCode.SharpZipLib.Zip;
using ZenriTra.Properties;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.Colors;

namespace ZenriTra;

public partial class AnpPaletteMainUc : UserControl
{
    /// <summary>
    /// Lists every top-level file of the configured folder as an AnpComune and shows them in a
    /// modal dialog.
    /// </summary>
    private void apriCartellaFilesComuniToolStripMenuItem_Click(object sender, EventArgs e)
    {
        var folder = Settings.Default.g_csFolderComuni;
        if (String.IsNullOrEmpty(folder))
        {
            AnpCommon.AnpMessageError(AnpCustomResource.msgComuneNotSel);
            // The configuration dialog is offered once; unless it is cancelled, the setting is
            // read again below.
            if (Application.ShowModalDialog(new AnpLidarConfigDlg()) == DialogResult.Cancel)
                return;
            folder = Settings.Default.g_csFolderComuni;
        }
            
        // An empty folder setting also ends up here, because Directory.Exists returns false for an
        // empty string.
        if (!Directory.Exists(folder))
        {
            AnpCommon.AnpMessageWarning(AnpCustomResource.msgNoCityFound);
            return;
        }
            
        var filepaths = Directory.GetFiles(folder);
        if (filepaths.Length == 0)
        {
            AnpCommon.AnpMessageWarning(AnpCustomResource.msgAttNoComFound);
            return;
        }
            
        List<AnpComune> comuni = [];
        // Each file becomes one entry named after the file without its extension, so "Rome.txt"
        // gives Nome "Rome" and keeps the full path.
        foreach (var s in filepaths)
        {
            AnpComune cm = new()
            {
                Nome = Path.GetFileNameWithoutExtension(s),
                Path = s
            };
            comuni.Add(cm);
        }
            
        Application.ShowModalDialog(new AnpLidarComuniDlg(comuni));
    }

    /// <summary>
    /// Imports LIDAR points for the area enclosed by a polyline the user selects.
    /// </summary>
    private void importaPuntiToolStripMenuItem_Click(object sender, EventArgs e)
    {
        Entity? ent;
        int stat;
        // Status 1 repeats the prompt after printing a message, and status 2 cancels the command.
        // Any other status goes on with the selected entity.
        while (true)
        {
            stat = AnpPromptMng.SelectEntity(out ent, "LWPOLYLINE,POLYLINE", AnpCustomResource.msgSelPolyCont, "");
            if (stat != 1)
                break;
            Program.AnpDocument.ActiveEditor.WriteMessage(AnpCustomResource.msgFindZero2);
        }

        if (stat == 2)
        {
            return;
        }

        // These vertices are the clip region used below for the sheet test and the fallback point
        // count.
        var cPointsPoly = AnpPolylineMng.GetPoints3DFromPolyline(ent!.ObjectId);
        var csFilesPath = Settings.Default.g_csFolderLidar;
        // The folder setting may hold several folders separated by '|', which are split further
        // down.
        if (String.IsNullOrEmpty(csFilesPath))
        {
            AnpCommon.AnpMessageError(AnpCustomResource.msgErrLidarFolder);
            if (Application.ShowModalDialog(new AnpLidarConfigDlg()) == DialogResult.Cancel)
            {
                return;
            }
            csFilesPath = Settings.Default.g_csFolderLidar;
        }

        // A missing layer setting ends the command whatever the dialog returns, so the user has to
        // start the import again.
        var csLayerTavole = Settings.Default.g_csLayerTavoleLidar;
        if (String.IsNullOrEmpty(csLayerTavole))
        {
            MessageBox.Show(AnpCustomResource.msgErrLayerLidar);
            Application.ShowModalDialog(new AnpLidarConfigDlg());
            return;
        }

        var csLayerTestoTavole = Settings.Default.g_csLayerTestiTavoleLidar;
        if (String.IsNullOrEmpty(csLayerTestoTavole))
        {
            MessageBox.Show(AnpCustomResource.msgErrTestoLayerLidar);
            Application.ShowModalDialog(new AnpLidarConfigDlg());
            return;
        }

        // The wait cursor and progress dialog stay up until the file search and any manual copy
        // are done.
        Cursor = Cursors.WaitCursor;

        var dialogProg = new AnpProgressBar2(AnpCustomResource.msgFindLidar,
                                 AnpCustomResource.msgFindLidarInProg);
        dialogProg.Show();

        // IDENTIFICO I RIQUADRI DELLA CARTA CHE SONO CONTENUTI ALL'INTERNO DELLA POLIINEA
        AnpLayerMng.GetEntitiesArrayFromLayer(csLayerTavole, "LWPOLYLINE,POLYLINE,3DFACE", out List<DBObject> arr_ent);
        // GLI ID DELLE TAVOLE CHE POSSONO CONTENERE PUNTI
        AnpLayerMng.GetEntitiesArrayFromLayer(csLayerTestoTavole, "TEXT,MTEXT", out List<DBObject> arr_ent_text);
        // FILTRO I RIQUADRI CHE NON CONTENGONO PUNTI
        Hashtable htTavole = [];
        // An outline is kept when it crosses the selection, or when IsVertexPolyline2dInclused
        // succeeds in either argument order. The else-if chain adds each outline at most once,
        // which keeps Hashtable.Add from throwing on a duplicate key. The table maps each kept
        // outline to its vertex list so the label loop can reuse it.
        foreach (var dbObject in arr_ent)
        {
            var cPointRec = AnpPolylineMng.GetPoints3DFromPolyline(dbObject.ObjectId);
            if (AnpPolylineMng.IsPolyline2dIntersect(cPointsPoly, cPointRec, out _))
            {
                htTavole.Add(dbObject, cPointRec);
            }
            else if (AnpPolylineMng.IsVertexPolyline2dInclused(cPointRec, cPointsPoly))
            {
                htTavole.Add(dbObject, cPointRec);
            }
            else if (AnpPolylineMng.IsVertexPolyline2dInclused(cPointsPoly, cPointRec))
            {
                htTavole.Add(dbObject, cPointRec);
            }
        }

        List<DBObject> lst = [];
        // FILTRO I TESTI
        foreach (var o in arr_ent_text)
        {
            // A DBText is tested at Position and an MText at Location. The break after the first
            // matching outline adds a label at most once, even when it falls inside several
            // outlines. Labels of any other type are never added.
            foreach (var dbObject in htTavole.Keys)
            {
                var pntPoly = htTavole[dbObject] as List<Autodesk.AutoCAD.Geometry.Point3d>;
                if (o is DBText)
                {
                    if (!AnpUtil.PointInPolygon((o as DBText)!.Position, pntPoly!)) continue;
                    lst.Add(o);
                    break;
                }

                if (o is MText)
                {
                    if (!AnpUtil.PointInPolygon((o as MText)!.Location, pntPoly!)) continue;
                    lst.Add(o);
                    break;
                }
            }
        }

        // CREO FILE LOG
        try
        {
            // The log is rewritten on every run with one label text per line. If this fails, the
            // error goes to the command line and the import carries on.
            var log_file = AnpCommon.LogLidarFilePath;
            if (File.Exists(log_file))
                File.Delete(log_file);
            var logFile = new StreamWriter(log_file);
            foreach (var o in lst)
            {
                var n = "";
                if (o is DBText)
                    n = (o as DBText)!.TextString;
                else if (o is MText)
                    n = (o as MText)!.Text;
                logFile.WriteLine(n);
            }

            logFile.Flush();
            logFile.Close();
        }
        catch (Exception ex)
        {
            AnpPromptMng.EditorWriteMessage(ex.Message);
        }

        // ESEGUO IL FINDFILE E LA COPIA
        var arrPath = csFilesPath.Split('|');

        // The temp tree is wiped and recreated, so files left by a previous run cannot reach
        // GetLidarFiles.
        var tmpDir = AnpCommon.TempLidarFolderPath;
        if (Directory.Exists(tmpDir))
            Directory.Delete(tmpDir, true);
        Directory.CreateDirectory(tmpDir);

        // SE L'UTENTE NON HA SELEZIONATO NESSUN PUNTO CHIEDO SE VUOLE AMCHE SELEZIONARE UNA CARTELLA
        // CHE NON SIA QUELLA PRESELEZIONATA
        var nFindFile = 0;
        foreach (var csDir in arrPath)
        {
            // Each source folder becomes one flat subfolder name. "D:\Lidar\Nord" first turns into
            // "D:_Lidar_Nord", then loses the colon to give "D_Lidar_Nord".
            var dirName = csDir.Replace(@"\", "_").Replace(":", "");
            dirName = tmpDir + @"\" + dirName;
            if (!Directory.Exists(dirName))
                Directory.CreateDirectory(dirName);

            /* FINDFILE */
            foreach (var o in lst)
            {
                var n = "";
                if (o is DBText)
                    n = (o as DBText)!.TextString;
                else if (o is MText)
                    n = (o as MText)!.Text;
                // The values returned for each label are summed; a total of zero triggers the
                // manual folder prompt below.
                nFindFile += CopyLidarFileNames(csDir, dirName, n);
            }
        }

        // MI TENGO UNA ISTANZA DI PUNTI
        var cAPM = new AnpPointsMng();

        // The question is asked only when the configured folders produced nothing. In the chosen
        // folder, only top-level files for which GetFileAscNumPoints counts more than zero points
        // inside the selection are copied.
        if ((nFindFile == 0) && (MessageBox.Show(AnpCustomResource.msgErrNoFileFound, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes))
        {
            var dlgFldr = new FolderBrowserDialog();
            if (dlgFldr.ShowDialog() == DialogResult.OK)
            {
                var path = dlgFldr.SelectedPath;
                var dirName = path.Replace(@"\", "_").Replace(":", "");
                dirName = tmpDir + @"\" + dirName;
                if (!Directory.Exists(dirName))
                    Directory.CreateDirectory(dirName);

                foreach (var file in Directory.GetFiles(path))
                {
                    if (cAPM.GetFileAscNumPoints(file, cPointsPoly) > 0)
                    {
                        var newPathFile = dirName + @"\" + Path.GetFileName(file);
                        File.Copy(file, newPathFile);
                    }
                }
            }
        }

        Cursor = Cursors.Arrow;
        dialogProg.Close();

        // PROCESSO TUTTE LE CARTELLE CREATE

        List<string> csFilesOut = [];
        // Files are gathered from the whole temp tree, so copies from configured folders and from
        // a manually chosen folder are all offered together.
        GetLidarFiles(tmpDir, ref csFilesOut);

        Program.AnpDocument.Database.LoadGroupsPointsFromDb(out var groups);
        var n_group = groups.Count;

        // Numbering starts one past the current group count and goes up until ExistGroupPoints
        // finds no group with that name. With 3 groups and a name ending in 4 already taken, the
        // new group ends in 5.
        do
            n_group++;
        while (ExistGroupPoints(AnpCustomResource.msgPuntiLidar + n_group, groups));

        // VISUALIZZO I FILE IN UNA FINESTRETTA E SCELGO SE IMPORTARLI OPPURE NO
        Application.ShowModalDialog(new AnpPointsImportDlg(AnpCustomResource.msgPuntiLidar + n_group, csFilesOut, ent!.ObjectId));
    }

    /// <summary>
    /// Walks the folder depth-first and appends the .xyz files of each folder before its .asc
    /// files, then recurses into each subfolder. Directory.GetFiles matches a three-letter
    /// extension pattern against extensions that start with it, so "*.asc" also picks up names such
    /// as ".ascx".
    /// </summary>
    private void GetLidarFiles(string csPathFolder, ref List<string> csFilesOut)
    {
        // PRENDO I FILE DI QUESTA CARTELLA
        var files = Directory.GetFiles(csPathFolder, @"*.xyz");
        csFilesOut.AddRange(files);
        files = Directory.GetFiles(csPathFolder, @"*.asc");
        csFilesOut.AddRange(files);
        var dirs = Directory.GetDirectories(csPathFolder);
        foreach (var csDir in dirs)
            GetLidarFiles(csDir, ref csFilesOut);
    }

    /// <summary>
    /// Opens the Google Earth configuration dialog modally, centred on its parent.
    /// </summary>
    private void m_mnuConfigGoogle_Click(object sender, EventArgs e)
    {
        new ZenriTra.Dialogs.GoogleEarth.AnConfigGoogleEarth
        {
            StartPosition = FormStartPosition.CenterParent
        }.ShowDialog();
    }

    /// <summary>
    /// Uses the WPF OpenFileDialog, whose ShowDialog returns a nullable bool; the method returns
    /// only on an explicit false.
    /// </summary>
    private void m_mnuImportKml_Click(object sender, EventArgs e)
    {
        Microsoft.Win32.OpenFileDialog dlg = new ()
        {
            Filter = @"File kml/kmz (*.kml;*.kmz;)|*.kml;*.kmz;|File kml/kmz with ZONE|*.kml;*.kmz;",
            Title = "Select kml/kmz"
        };
        if (dlg.ShowDialog() == false)
            return;
        var nZone = 0;
        // Both filter entries match the same extensions. FilterIndex is 1-based, so choosing the
        // second entry ("with ZONE") asks for a UTM zone first.
        if (dlg.FilterIndex == 2)
        {
            var zd = new Dialogs.GeoMap.AnpUTMZoneSelectedDlg();
            zd.ShowDialog();
            if (zd.DialogResult != DialogResult.OK)
                return;
            nZone = zd.GetZone();
        }
        // A zone returned by ZoneLoad replaces the one picked in the dialog. Without either, the
        // zone stays 0.
        if (AnpPromptMng.ZoneLoad(out var z, false))
            nZone = z;
        var csFile = dlg.FileName;
        ImportKml(csFile, nZone, out _);
    }

    /// <summary>
    /// Returns false after showing the failure message if unzipping or processing fails. cEntities
    /// collects the ids of the entities drawn.
    /// </summary>
    private bool ImportKml(string csFile, int nZone, out List<ObjectId> cEntities)
    {
        cEntities = [];

        // The extension check is case-sensitive, so only a lowercase ".kmz" is unzipped.
        if (Path.GetExtension(csFile) == @".kmz")
        {
            var csKmlPath = String.Empty;
            if (!DecompressKmz(csFile, out csKmlPath))
            {
                MessageBox.Show(AnpCustomResource.msgFailedKml);
                return false;
            }
            // From here on the extracted temp file is processed instead of the archive.
            csFile = csKmlPath; 
        }      
        
        if (ProcessKml3(csFile, out cEntities, nZone) != AnpCommon.Status.Ok)
        {
            MessageBox.Show(AnpCustomResource.msgFailedKml);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Extracts each .kml or .wpml entry of the archive into the system temp folder under its bare
    /// file name, overwriting existing files. csKmlPath ends up naming the last entry extracted, or
    /// stays empty when no entry matches, and the method still returns true in that case. Any
    /// exception prints its message and returns false.
    /// </summary>
    private bool DecompressKmz(string csFile, out string csKmlPath)
    {
        csKmlPath = string.Empty;

        try
        {
            // per farlo funzionare. altrimenti si avrebbe un errore quando si cerca di estrarre un file, e in particolare nei file kmz di google earth usati per i voli adiretti
            // l'errore sarebbe: Name is unknown encoding @System.Text.CodePagesEncodingProvider
            // oppure: CP437 is Not Supported
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

            using (FileStream fileStrm = new FileStream(csFile, FileMode.Open, FileAccess.Read))
            {

                using (ZipFile zipFile = new ZipFile(fileStrm))
                {
                    foreach (ZipEntry zipEntry in zipFile) // questo ciclo è necesssario nei kml FLIGHT RECORDS di Google Earth, con i nomi file che contengono caratteri speciali
                    {
                        // Skip directories
                        if (zipEntry.IsDirectory) continue;

                        // Entry names go to standard output only.
                        Console.Out.WriteLine(zipEntry.Name);

                        // Get the file extension
                        string extension = Path.GetExtension(zipEntry.Name);

                        // Check if the file has either a .KML or .WPML extension
                        if (extension == ".kml" || extension == ".wpml")
                        {
                            // Create a stream for the entry
                            using (Stream zipEntryStream = zipFile.GetInputStream(zipEntry))
                            {
                                // Create a buffer for the entry's data
                                byte[] buffer = new byte[4096];

                                // Create the path for the temp file
                                string tempPath = Path.GetTempPath();
                                // GetFileName drops folders inside the archive, so two entries
                                // with the same name in different folders write to the same temp
                                // file and the later one wins.
                                string kmlFileName = Path.GetFileName(zipEntry.Name);
                                csKmlPath = tempPath + kmlFileName;

                                // Create a file stream for the output file
                                using (FileStream fileStream = File.Create(csKmlPath))
                                {
                                    // Copy the entry's data to the output file
                                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(zipEntryStream, fileStream, buffer);
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e) 
        {
            Console.Out.WriteLine(e.Message);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Parses the file with APGEKml; on a failed parse it returns that status before any
    /// transaction is started. Each layer is created only when its list has items. Polylines are
    /// drawn open and polygons closed, all inside one transaction, and the status of the point
    /// drawing is returned.
    /// </summary>
    private AnpCommon.Status ProcessKml(string csFile, out List<ObjectId> cEntities, int nUtmZone = 0)
    {
        cEntities = [];

        Class.APGEKml kmlFile = new();
        var ret = kmlFile.Process(csFile, nUtmZone);
        if (ret != AnpCommon.Status.Ok)
        {
            return ret;
        }
            
        AnpTransactionMng.StartTransaction();
        var name = "KML_Polyline";
        ObjectId id;
        if (kmlFile.Polyline.Count > 0)
            AnpLayerMng.CreateTransaction(name, out id);
        foreach (var polyline in kmlFile.Polyline)
        {
            AnpPromptMng.DrawPolyline3DExTr(polyline, false, name, out var entid);
            cEntities.Add(entid);
        }

        name = "KML_Polygon";
        if (kmlFile.Polygon.Count > 0)
            AnpLayerMng.CreateTransaction(name, out id);
        foreach (var polyline in kmlFile.Polygon)
        {
            AnpPromptMng.DrawPolyline3DExTr(polyline, true, name, out var entid);
            cEntities.Add(entid);
        }

        name = "KML_Points";

        if (kmlFile.Points.Count > 0)
            AnpLayerMng.CreateTransaction(name, out id);
        // This call is made even when the point list is empty; a non-Ok status is reported but the
        // transaction is still stopped.
        ret = AnpPromptMng.DrawPointsTransaction(kmlFile.Points, name);
        if (ret != AnpCommon.Status.Ok)
        {
            AnpPromptMng.WriteMessage("Error processing KML");
        }
        AnpTransactionMng.StopTransaction();
        AnpPromptMng.ZoomExtents();

        return ret;
    }

    /// <summary>
    /// Parses with APGEKml2 and falls back to ProcessKml on the same file if that fails. Objects go
    /// to their own KML layer when they carry one, otherwise to default layers.
    /// </summary>
    private AnpCommon.Status ProcessKml2(string csFile, out List<ObjectId> cEntities, int nUtmZone = 0)
    {
        cEntities = [];

        Class.APGEKml2 kmlFile = new();
        var ret = kmlFile.Process(csFile, nUtmZone);
        if (ret != AnpCommon.Status.Ok)
        {
            return ProcessKml(csFile, out cEntities, nUtmZone);
        }

        AnpTransactionMng.StartTransaction();


        // Nuovo codice introdotto per la gestione degli oggetti del file kml secondo il loro layer 
        ObjectId track;
        // The default layers for shapes, points and labels are made red, yellow and white, and are
        // created only when missing.
        if (!AnpLayerMng.ExistTr("ANP_KML_POLY"))
        {
            var lColor = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 0, 0);
            AnpLayerMng.CreateTransaction("ANP_KML_POLY", lColor.ColorIndex, out track);
        }
        if (!AnpLayerMng.ExistTr("ANP_KML_POINT"))
        {
            var lColor = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 0);
            AnpLayerMng.CreateTransaction("ANP_KML_POINT", lColor.ColorIndex, out track);
        }
        if (!AnpLayerMng.ExistTr("ANP_KML_TEXT"))
        {
            var lColor = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255);
            AnpLayerMng.CreateTransaction("ANP_KML_TEXT", lColor.ColorIndex, out track);
        }

        // ciclo delle polilinee
        foreach (var polyline in kmlFile.Polylines)
        {
            // A named layer not yet in the drawing is created with the object's colour, or black
            // when the object has none. An object with no layer name is moved to ANP_KML_POLY
            // before drawing.
            if (!string.IsNullOrEmpty(polyline.Layer))
            {
                if (!AnpLayerMng.ExistTr(polyline.Layer))
                {
                    Autodesk.AutoCAD.Colors.Color? lcolor;
                    if (polyline.Layercolor != null)
                    {
                        // Layercolor is nullable, so the cast unwraps the System.Drawing.Color
                        // value before its RGB parts are read.
                        lcolor = Autodesk.AutoCAD.Colors.Color.FromRgb(((System.Drawing.Color)polyline.Layercolor).R, ((System.Drawing.Color)polyline.Layercolor).G, ((System.Drawing.Color)polyline.Layercolor).B);
                    }
                    else
                    {
                        lcolor = Autodesk.AutoCAD.Colors.Color.FromRgb(0, 0, 0);
                    }
                    AnpLayerMng.CreateTransaction(polyline.Layer, lcolor.ColorIndex, out track);
                }
            }
            else
            {
                polyline.Layer = "ANP_KML_POLY";
            }

            AnpPromptMng.DrawPolyline3DTr(polyline.Points, false, polyline.Layer, out var entid);
            cEntities.Add(entid);
        }

        // Polygons follow the same layer rules as polylines but are drawn closed.
        foreach (var polygon in kmlFile.Polygons)
        {
            if (!string.IsNullOrEmpty(polygon.Layer))
            {
                if (!AnpLayerMng.ExistTr(polygon.Layer))
                {
                    Autodesk.AutoCAD.Colors.Color? lcolor;
                    if (polygon.Layercolor != null)
                    {
                        lcolor = Autodesk.AutoCAD.Colors.Color.FromRgb(((System.Drawing.Color)polygon.Layercolor).R, ((System.Drawing.Color)polygon.Layercolor).G, ((System.Drawing.Color)polygon.Layercolor).B);
                    }
                    else
                    {
                        lcolor = Autodesk.AutoCAD.Colors.Color.FromRgb(0, 0, 0);
                    }

                    AnpLayerMng.CreateTransaction(polygon.Layer, lcolor.ColorIndex, out track);
                }
            }
            else
            {
                polygon.Layer = "ANP_KML_POLY";
            }

            AnpPromptMng.DrawPolyline3DTr(polygon.Points, true, polygon.Layer, out var entid);
            cEntities.Add(entid);
        }

        // Extents, point style and labels are worked out only when the file has points.
        if (kmlFile.Points.Count > 0)
        {
            // The extents come from the polylines and polygons just drawn. If none were drawn, or
            // none had extents, they are taken from the KML points instead.
            Extents3d? extents = null;
            foreach (ObjectId objID in cEntities)
            {
                // Ids that do not open as entities, and erased or hidden entities, are left out of
                // the extents.
                if (AnpTransactionMng.m_ta.GetObject(objID, OpenMode.ForRead) is not Entity entity) continue;
                if (entity.IsErased || !entity.Visible) continue;

                try
                {
                    Extents3d entityExtents = entity.GeometricExtents;

                    if (!extents.HasValue)
                    {
                        extents = entityExtents;
                    }
                    else
                    {
                        extents = AnpModel.UnionExtents(extents.Value, entityExtents);
                    }
                }
                catch // An exception may occur, for instance, when an entity has no geometric extents
                {
                }
            }

            if (!extents.HasValue)
                extents = AnpPromptMng.PointsExtension(kmlFile.Points.ConvertAll(kp => kp.Point));

            // The point size and label height are one seventy-fifth of the extents' height, or the
            // drawing's text size when that height is zero. For example, lines spanning 1500 units
            // in Y give delta_y = 20, so labels are 20 high and sit 6 units right and 26 units
            // below their point.
            var delta_y = (extents!.Value.MaxPoint.Y - extents.Value.MinPoint.Y) / 75;
            if (delta_y <= 0)
                delta_y = AnpTransactionMng.m_cCurDB.Textsize;

            // Pdmode and Pdsize are database settings, so they change how every point in the
            // drawing is displayed, not only the imported ones.
            AnpTransactionMng.m_cCurDB.Pdmode = 34; // point shape: circle with a cross
            AnpTransactionMng.m_cCurDB.Pdsize = delta_y; // point size
  

            // ora posso disegnare i punti kml
            foreach (var point in kmlFile.Points)
            {
                // Points follow the same layer rules as shapes but default to ANP_KML_POINT.
                if (!string.IsNullOrEmpty(point.Layer))
                {
                    if (!AnpLayerMng.ExistTr(point.Layer))
                    {
                        Autodesk.AutoCAD.Colors.Color? lcolor;
                        if (point.Layercolor != null)
                        {
                            lcolor = Autodesk.AutoCAD.Colors.Color.FromRgb(((System.Drawing.Color)point.Layercolor).R, ((System.Drawing.Color)point.Layercolor).G, ((System.Drawing.Color)point.Layercolor).B);
                        }
                        else
                        {
                            lcolor = Autodesk.AutoCAD.Colors.Color.FromRgb(0, 0, 0);
                        }

                        AnpLayerMng.CreateTransaction(point.Layer, lcolor.ColorIndex, out track);
                    }
                }
                else
                {
                    point.Layer = "ANP_KML_POINT";
                }

                AnpPromptMng.DrawPointTransaction(point.Point, point.Layer, out var entid);
                cEntities.Add(entid);

                // Only named points get a label, and the label's id is added to cEntities after
                // the point's.
                if (!string.IsNullOrEmpty(point.Name))
                {
                    var text = new DBText()
                    {
                        TextString = point.Name,
                        Position = new Autodesk.AutoCAD.Geometry.Point3d(point.Point.X + 0.3 * delta_y, point.Point.Y - delta_y - 0.3 * delta_y, point.Point.Z),
                        Height = delta_y,
                        Layer = "ANP_KML_TEXT"
                    };
                    AnpPromptMng.InsertText(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_btr, ref text);
                    cEntities.Add(text.ObjectId);
                }
            }
        }

        // The transaction is stopped only after every shape, point and label has been added.
        AnpTransactionMng.StopTransaction();
        AnpPromptMng.ZoomExtents();

        return ret;
    }

}
