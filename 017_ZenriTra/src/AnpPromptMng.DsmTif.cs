/*
 * Loads DSM/DTM GeoTIFF elevation rasters into the active drawing as georeferenced ground-overlay
 * images. InserisciDSMtif handles every file the user selects. A non-UTM raster is first
 * reprojected with gdalwarp, then shaded with gdaldem hillshade and, for any palette other than
 * Grayscale, colored with gdaldem color-relief before it is imported on the ANP_DSM_DTM layer.
 * InserisciDSMtifEx handles a single file and shows a progress bar; for a palette it multiplies a
 * DEM render with a color-relief render through ArithmeticBlend. Both methods read
 * gAnImageParameters right after ImportTifTfwFileEX and store its values, together with the raster
 * path, as "DSM" XData on the overlay, then set a UTM zone. The GDAL helpers each write a batch
 * script into one fixed converter folder, run it, and judge success only by whether the output
 * file exists. Helpers for hotspot image lookup, triangle normals and the active UCS complete the
 * class.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Microsoft.Win32;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using System.Drawing;
using Melbelix.SlamImport;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;
using ZenriTra.Class.Utility;
using Face = Autodesk.AutoCAD.DatabaseServices.Face;
using ZenriTra.Dialogs.GeoMap;
using ZenriTra.Class;
using ICSharpCode.SharpZipLib.Tar;
using System.Xml.Serialization;
using Task = System.Threading.Tasks.Task;
using Newtonsoft.Json;
using System.Reflection.Metadata.Ecma335;


namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        /// <summary>
        /// Stops at the first failing file and returns, so files earlier in the selection stay
        /// imported. Only AutoCAD runtime exceptions are caught; IO or parse exceptions propagate
        /// to the caller.
        /// </summary>
        public static AnpCommon.Status InserisciDSMtif()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Multiselect = true;
            // The filter has three description/pattern pairs and FilterIndex is 1-based, so the
            // "with ZONE" entry is index 2. This method applies the same pipeline whichever entry
            // is chosen.
            dlg.Filter = "DSM/DTM files(*.tif;*.tiff)|*.tif;*.tiff|DSM/DTM files with ZONE(*.tif;*.tiff)|*.tif;*.tiff|*.*|";

            try
            {

                // ShowDialog returns bool?; a false result (dialog cancelled) makes this condition
                // true and aborts before any GDAL work.
                if (!dlg.ShowDialog() == true)
                {
                    AnpPromptMng.LastError = "Load tiff error";

                    return AnpCommon.Status.Error;
                }

                int filterIndex = dlg.FilterIndex;

                string csFileName = string.Empty;

                // Called once, before the loop, so every GetIsUTMRaster and conversion call below
                // runs after it.
                AnGdalNet.AnGdalNet.SetVariablesEx();

                // Declared outside the loop, so it ends up holding the zone from the last file
                // that set it. That single value is the one applied to the layer after the loop.
                string utm = string.Empty;
                foreach (string filename in dlg.FileNames)
                {
                    // Starts as the picked path and is replaced by the reprojected copy when
                    // reprojection runs; every derived file name below is built from it.
                    csFileName = filename;

                    // Controlliamo se il raster è in UTM
                    AnGdalNet.AnGdalNet.GetIsUTMRaster(filename, out bool isUTM, out string error, out string srs);
                    // For a non-UTM raster the error output is read as a zone number. A
                    // non-numeric value, or one outside 1..60, skips reprojection, so the original
                    // raster is processed as is and utm keeps any earlier value.
                    if (!isUTM)
                    {
                        if (int.TryParse(error, out int zone) && zone >= 1 && zone <= 60)
                        {
                            // The zone is appended to "326", so a reported zone of 32 gives 32632
                            // and zone 5 gives 32605; the string is later parsed as an integer and
                            // passed to the layer as the zone.
                            utm = "326" + zone.ToString("D2");

                            // criodiamo una directory dove salvare il dsm/dtm riproiettato
                            string utm_folder = Path.Combine(Path.GetDirectoryName(filename), "data_utm");
                            // The data_utm folder sits next to the source raster and is created
                            // only on first need.
                            if (!System.IO.Directory.Exists(utm_folder))
                            {
                                System.IO.Directory.CreateDirectory(utm_folder);
                            }

                            // Creiamo il percorso di output
                            string full_path = Path.Combine(Path.GetFullPath(utm_folder), Path.GetFileName(filename));

                            // The output keeps the source file name inside data_utm. Because
                            // folder and csRasterName are later taken from csFileName, the
                            // hillshade and colored images are written into data_utm as well. On
                            // failure, the GDAL wrapper's last error is copied into LastError.
                            if (!ReProjectRasterToUTM(filename, full_path, srs, utm))
                            {
                                AnpPromptMng.LastError = AnGdalNet.AnGdalNet.LastError;
                                return AnpCommon.Status.Error;
                            }

                            csFileName = full_path;
                        }
                    }
                    else
                    {
                        // For a UTM raster the srs string itself becomes the zone value, and
                        // int.Parse reads it after the loop, so it must hold an integer there.
                        utm = srs;
                    }

                    // Example: C:\data\site.tif gives folder C:\data and raster name site, so the
                    // hillshade goes to C:\data\site_dem.tif.
                    string folder = Path.GetDirectoryName(csFileName);
                    string imgDSMpath = folder;
                    string csRasterName = Path.GetFileNameWithoutExtension(csFileName);

                    // Grayscale means the hillshade is imported directly. Any other name selects a
                    // color_stacks text file through CreteColorFile.
                    string colorPalette = Settings.Default.g_cInfraProColorPalette;

                    // Dsm Hillshade
                    imgDSMpath = imgDSMpath + @"\" + csRasterName + "_dem.tif";

                    // An existing _dem.tif is reused without being regenerated, even if the source
                    // raster has changed since it was made.
                    if (!File.Exists(imgDSMpath))
                    {
                        if (TiffHillshadeConverter(csFileName, imgDSMpath) != AnpCommon.Status.Ok)
                        {
                            MessageBox.Show("Error creating " + imgDSMpath);
                            return AnpCommon.Status.Error;
                        }
                    }

                    // Apply color pallette
                    if (colorPalette != "Grayscale")
                    {
                        string tempPath = Path.GetTempPath();

                        // calculating the color file

                        string infraSkyOpenAnalisFileFull = imgDSMpath;

                        string fileName = Path.GetFileNameWithoutExtension(imgDSMpath);

                        string colorFilePath = string.Empty;

                        // creo la materia prima per creare il file co i colori

                        AnpCommon.Status status3 = CreteColorFile(colorPalette, csFileName, out colorFilePath, true);

                        // Any non-Ok status from CreteColorFile, such as InvalidInput, is returned
                        // unchanged to the caller.
                        if (status3 != AnpCommon.Status.Ok)
                        {
                            MessageBox.Show("Error creating color file");

                            return status3;
                        }
                        // CreteColorFile fills the out path before copying, so the file itself is
                        // checked separately.
                        if (File.Exists(colorFilePath) == false)
                        {
                            MessageBox.Show("Error creating " + colorFilePath);

                            return AnpCommon.Status.Error;
                        }

                        // Uses the shared Program.AnpProgressBar; this method creates none of its
                        // own.
                        Program.AnpProgressBar.SetProgressBarPrincValue(2);
                        Program.ProgressBarChanged("Apply color palette", true, 1);
                        Program.AnpProgressBar.SetProgressBarValue(1);
                        Program.AnpProgressBar.SetProgressBarValue2(1);

                        // creo l'immagine colorata
                        imgDSMpath = folder + @"\" + csRasterName + "_" + colorPalette + ".tif";
                        // Color relief is applied to the hillshade image rather than to the
                        // elevation raster. Example: palette Terrain gives
                        // C:\data\site_Terrain.tif.
                        if (TiffColorConverter(infraSkyOpenAnalisFileFull, imgDSMpath, colorFilePath) != AnpCommon.Status.Ok)
                        {
                            MessageBox.Show("Error creating " + infraSkyOpenAnalisFileFull);
                            return AnpCommon.Status.Error;
                        }

                        // Delete color file
                        File.Delete(colorFilePath);

                        // Delete hillshade image
                        File.Delete(infraSkyOpenAnalisFileFull);

                        // Delete tfw
                        string tfwFileName = Path.GetDirectoryName(infraSkyOpenAnalisFileFull) +
                                             "\\" +
                                             Path.GetFileNameWithoutExtension(infraSkyOpenAnalisFileFull) + ".tfw";

                        // The gdaldem options TFW=YES and AUX=YES produce these .tfw and
                        // .tif.aux.xml sidecars. Deleting them with the hillshade leaves only the
                        // colored image, so the next run finds no _dem.tif and rebuilds it.
                        string tif_aux_xml = Path.GetDirectoryName(infraSkyOpenAnalisFileFull) +
                                             "\\" +
                                             Path.GetFileNameWithoutExtension(infraSkyOpenAnalisFileFull) + ".tif.aux.xml";

                        // File.Delete raises no error when the file is absent, so a missing
                        // sidecar does not stop the import.
                        File.Delete(tfwFileName);

                        File.Delete(tif_aux_xml);
                    }

                    // Import image tif
                    if (!AnpLayerMng.Exist("ANP_DSM_DTM") && !AnpLayerMng.Create("ANP_DSM_DTM", 7, out var _))
                    {
                        // Reached only when the layer is missing and creating it fails; because of
                        // the short-circuit &&, Create runs only when Exist returned false.
                        AnpPromptMng.LastError = "Error on create DSM/DTM Layer";
                        return AnpCommon.Status.Error;
                    }

                    // Import il file Tif eTfw
                    ObjectId groundOverlayId = ObjectId.Null;
                    // gAnImageParameters is read right after this call to fill the XData below, so
                    // this import must come before those writes.
                    if (ImportTifTfwFileEX(imgDSMpath, out groundOverlayId,
                                            true, "ANP_DSM_DTM") == false)
                    {
                        MessageBox.Show(LastError);
                        return AnpCommon.Status.Error;
                    }


                    // Stores csFileName, which is the data_utm copy whenever reprojection ran, not
                    // the file the user picked.
                    Program.AnpDocument.Database.SetXData(groundOverlayId,
                                                        "DSM",
                                                        "DSM_IMAGE_PATH",
                                                        csFileName);


                    // double.ToString() uses the current culture, so the decimal separator in the
                    // stored text follows the machine's regional settings.
                    Program.AnpDocument.Database.SetXData(groundOverlayId,
                                                        "DSM",
                                                        "DSM_IMAGE_POSITION_X",
                                                        gAnImageParameters.Position.X.ToString());

                    Program.AnpDocument.Database.SetXData(groundOverlayId,
                                                       "DSM",
                                                       "DSM_IMAGE_POSITION_Y",
                                                       gAnImageParameters.Position.Y.ToString());


                    Program.AnpDocument.Database.SetXData(groundOverlayId,
                                                        "DSM",
                                                        "DSM_IMAGE_POSITION_Z",
                                                        gAnImageParameters.Position.Z.ToString());

                    Program.AnpDocument.Database.SetXData(groundOverlayId,
                                                        "DSM",
                                                        "DSM_IMAGE_WIDTH",
                                                        gAnImageParameters.Width.ToString());

                    Program.AnpDocument.Database.SetXData(groundOverlayId,
                                                        "DSM",
                                                        "DSM_IMAGE_HEIGHT",
                                                        gAnImageParameters.Height.ToString());

                    Program.AnpDocument.Database.SetXData(groundOverlayId,
                                               "DSM",
                                               "DSM_IMAGE_IM_WIDTH",
                                               gAnImageParameters.ImageWidth.ToString());

                    Program.AnpDocument.Database.SetXData(groundOverlayId,
                                                        "DSM",
                                                        "DSM_IMAGE_IM_HEIGHT",
                                                        gAnImageParameters.ImageHeight.ToString());
                }
                
                // Setto la zona che abbiamo trovato, questo serve visto che dobbiamo fare il setting delle properties con la zona UTM
                if (!string.IsNullOrEmpty(utm))
                {
                    // utm must be an integer string here; int.Parse throws otherwise. Example:
                    // zone 32 gives 32632.
                    if (TiffLayerSetUtmZone(int.Parse(utm)) != AnpCommon.Status.Ok)
                    {
                        return AnpCommon.Status.Error;
                    }
                }

                // Reached only after every selected file has been imported.
                return AnpCommon.Status.Ok;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // The catch covers only AutoCAD runtime exceptions.
                AnpPromptMng.LastError = ex.Message;

                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Multiselect is on, but only dlg.FileName, the first selected file, is processed. Every
        /// exception is caught, and the finally block closes the progress bar on every exit path.
        /// </summary>
        public static AnpCommon.Status InserisciDSMtifEx()
        {
            try
            {
                System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
                dlg.Multiselect = true;
                dlg.Filter = "DSM/DTM files(*.tif;*.tiff)|*.tif;*.tiff|DSM/DTM files with ZONE(*.tif;*.tiff)|*.tif;*.tiff|*.*|";

                // Unlike the WPF dialog above, the WinForms dialog reports a DialogResult, and
                // anything other than OK aborts.
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    AnpPromptMng.LastError = "Load tiff error";

                    return AnpCommon.Status.Error;
                }

                int filterIndex = dlg.FilterIndex;
                int csUtmZone = 0;
                // Index 2 is the "with ZONE" filter entry. The user then picks the zone, and
                // cancelling that dialog aborts. Otherwise csUtmZone stays 0 when it is passed to
                // TiffGetAndSetUtmZone.
                if (filterIndex == 2)
                {   // nel caso di tiff con zona Utm
                    AnpUTMZoneSelectedDlg dlgZone = new AnpUTMZoneSelectedDlg();
                    dlgZone.ShowDialog();
                    if (dlgZone.DialogResult != DialogResult.OK)
                    {
                        return AnpCommon.Status.Error;
                    }

                    csUtmZone = dlgZone.GetZone();
                }

                // Stored in the class-level m_csTifFilePath, which the color steps and the
                // dictionary writes below read.
                m_csTifFilePath = dlg.FileName;

                // Constructed here, and the finally block closes it whichever path the method
                // leaves by.
                Program.AnpProgressBar = new AnpProgressBar("Load DSM/DTM",
                                                            "Open tif/tiff image ",
                                                             false, 2, 1);

                Program.AnpProgressBar.DoShow(Program.MainPalette);
                Program.AnpProgressBar.SetProgressBarPrincValue(1);
                Program.AnpProgressBar.SetProgressBarValue(1);
                Program.AnpProgressBar.SetProgressBarValue2(1);

                string csFileName = m_csTifFilePath;
                string folder = Path.GetDirectoryName(csFileName);
                string imgDSMpath = folder;

                string csRasterName = Path.GetFileNameWithoutExtension(csFileName);

                string colorPalette = Settings.Default.g_cInfraProColorPalette;

                // -> Dsm Hillshade
                if (colorPalette == "Grayscale")
                {
                    // The trailing underscore in _dem_.tif differs from InserisciDSMtif's
                    // _dem.tif, so the two entry points cache different files. An existing file is
                    // reused as is.
                    imgDSMpath = imgDSMpath + @"\" + csRasterName + "_dem_.tif";

                    if (!File.Exists(imgDSMpath))
                    {
                        // Here the DEM image is rendered straight from the source raster by
                        // AnGdalNet, not by the hillshade batch script.
                        if (AnGdalNet.AnGdalNet.TiffFloat32ToDemConverter(csFileName, imgDSMpath) != AnGdalNet.Status.Ok)
                        {
                            MessageBox.Show("Error creating " + imgDSMpath);

                            return AnpCommon.Status.Error;
                        }
                    }
                }
                else
                {
                    // Apply color pallette
                    imgDSMpath = folder + @"\" + csRasterName + "_dem_" + colorPalette + ".tif";

                    // calculating the color file

                    if (!File.Exists(imgDSMpath))
                    {
                        // GetTempPath ends with a backslash, so plain concatenation gives valid
                        // paths. Example: imgDSMpath C:\data\site_dem_Terrain.tif gives
                        // %TEMP%\site_dem_Terrain_dem_colored.tif.
                        string tempPath = Path.GetTempPath();

                        string fileName = Path.GetFileNameWithoutExtension(imgDSMpath);

                        string colorFilePath = string.Empty;

                        // creo la materia prima per creare il file co i colori

                        AnpCommon.Status status3 = CreteColorFile(colorPalette, m_csTifFilePath,
                                                                     out colorFilePath, true);

                        // A non-Ok status from CreteColorFile is passed back unchanged.
                        if (status3 != AnpCommon.Status.Ok)
                        {
                            MessageBox.Show("Error creating color file");

                            return status3;
                        }

                        if (File.Exists(colorFilePath) == false)
                        {
                            MessageBox.Show("Error creating " + colorFilePath);

                            return AnpCommon.Status.Error;
                        }

                        // -> Creating color file
                        string ColorRasterFileFull = $"{tempPath}{fileName}_dem_colored.tif";

                        // gdaldem writes this world file next to the colored temp raster because
                        // of its TFW=YES option; it is copied beside the final image further down.
                        string colorRasterTfwFileFull = $"{tempPath}{fileName}_dem_colored.tfw"; 

                        // creo l'immagine colorata
                        if (TiffColorConverter(m_csTifFilePath, ColorRasterFileFull, colorFilePath) != AnpCommon.Status.Ok)
                        {
                            // Reached when color relief on the source raster fails. Unlike
                            // InserisciDSMtif, this method colors the elevation data itself rather
                            // than a hillshade.
                            MessageBox.Show("Error creating " + imgDSMpath);
                            return AnpCommon.Status.Error;
                        }

                        // Delete color file
                        File.Delete(colorFilePath);

                        // A second render of the source raster goes to temp; it supplies the
                        // shading that is multiplied with the colors.
                        string infraSkyOpenAnalisFileFull = $"{tempPath}{fileName}_dem.tif";

                        if (AnGdalNet.AnGdalNet.TiffFloat32ToDemConverter(m_csTifFilePath, infraSkyOpenAnalisFileFull) != AnGdalNet.Status.Ok)
                        {
                            MessageBox.Show("Error creating " + infraSkyOpenAnalisFileFull);
                            return AnpCommon.Status.Error;
                        }

                        Program.AnpProgressBar.SetProgressBarPrincValue(2);
                        Program.ProgressBarChanged("Apply color palette", true, 1);
                        Program.AnpProgressBar.SetProgressBarValue(1);
                        Program.AnpProgressBar.SetProgressBarValue2(1);

                        // Both temp TIFFs are loaded through GDI+. ArithmeticBlend pairs their
                        // pixels by byte offset, so the two renders need the same dimensions for
                        // pixels to line up.
                        System.Drawing.Bitmap image1 = new System.Drawing.Bitmap(infraSkyOpenAnalisFileFull);
                        System.Drawing.Bitmap image2 = new System.Drawing.Bitmap(ColorRasterFileFull);

                        // Multiply darkens each color channel by the DEM shading, giving colored
                        // relief in one image.
                        Bitmap blended = ArithmeticBlend(image1, image2, AnColorCalculator.ColorCalculationType.Multiply);

                        // A TIFF saved by GDI+ carries no georeference, which is why the world
                        // file and aux.xml are copied next to it below.
                        blended.Save(imgDSMpath, System.Drawing.Imaging.ImageFormat.Tiff);
                        blended.Dispose();
                        image2.Dispose();
                        image1.Dispose();

                        // Copy tfw
                        string tfwFileName = Path.GetDirectoryName(m_csTifFilePath) +
                                                    "\\" +
                                                    Path.GetFileNameWithoutExtension(m_csTifFilePath) +
                                                    "_dem_" + colorPalette + ".tfw";

                        // The destination name matches imgDSMpath with a .tfw extension, e.g.
                        // site_dem_Terrain.tfw; the copy is skipped if gdaldem wrote no world
                        // file.
                        if (File.Exists(colorRasterTfwFileFull))
                        {
                            File.Copy(colorRasterTfwFileFull, tfwFileName, true);
                        }
                        
                        // Copy XML file
                        string tfwXmlFileName = m_csTifFilePath + ".aux.xml";

                        // The source raster's .aux.xml is reused for the blended image, for
                        // example site_dem_Terrain.tif.aux.xml.
                        string tfwXmlDestName = imgDSMpath + ".aux.xml";

                        if (File.Exists(tfwXmlFileName))
                        {
                            File.Copy(tfwXmlFileName, tfwXmlDestName, true);
                        }
                    }
                }

                // Clona prima il file Tfw o Tif/Tfw
                AnGdalNet.AnGdalNet.CloneTfw(csFileName, imgDSMpath);

                // Import il file Tif eTfw
                ObjectId groundOverlayId = ObjectId.Null;
                // CloneTfw just above runs on every call, including when a cached image is reused.
                // An empty layer name is passed here, unlike the ANP_DSM_DTM layer used by
                // InserisciDSMtif.
                if (ImportTifTfwFileEX(imgDSMpath, out groundOverlayId,
                                        true, "") == false)
                {
                    MessageBox.Show(LastError);
                    return AnpCommon.Status.Error;
                }
                

                // The same eight values are written both to the drawing dictionary and, below, to
                // the overlay's XData. Here the stored path is the user's original file.
                WriteToDbDictionary("DSM_IMAGE_PATH", m_csTifFilePath);
                WriteToDbDictionary("DSM_IMAGE_POSITION_X", gAnImageParameters.Position.X.ToString());
                WriteToDbDictionary("DSM_IMAGE_POSITION_Y", gAnImageParameters.Position.Y.ToString());
                WriteToDbDictionary("DSM_IMAGE_POSITION_Z", gAnImageParameters.Position.Z.ToString());
                WriteToDbDictionary("DSM_IMAGE_WIDTH", gAnImageParameters.Width.ToString());
                WriteToDbDictionary("DSM_IMAGE_HEIGHT", gAnImageParameters.Height.ToString());
                WriteToDbDictionary("DSM_IMAGE_IM_WIDTH", gAnImageParameters.ImageWidth.ToString());
                WriteToDbDictionary("DSM_IMAGE_IM_HEIGHT", gAnImageParameters.ImageHeight.ToString());

                // The XData values mirror the dictionary entries above, attached to the overlay
                // entity under the "DSM" application name.
                Program.AnpDocument.Database.SetXData(groundOverlayId,
                                                       "DSM",
                                                       "DSM_IMAGE_PATH",
                                                       m_csTifFilePath);


                Program.AnpDocument.Database.SetXData(groundOverlayId,
                                                       "DSM",
                                                       "DSM_IMAGE_POSITION_X",
                                                       gAnImageParameters.Position.X.ToString());

                Program.AnpDocument.Database.SetXData(groundOverlayId,
                                                      "DSM",
                                                      "DSM_IMAGE_POSITION_Y",
                                                      gAnImageParameters.Position.Y.ToString());


                Program.AnpDocument.Database.SetXData(groundOverlayId,
                                                       "DSM",
                                                       "DSM_IMAGE_POSITION_Z",
                                                       gAnImageParameters.Position.Z.ToString());

                Program.AnpDocument.Database.SetXData(groundOverlayId,
                                                       "DSM",
                                                       "DSM_IMAGE_WIDTH",
                                                       gAnImageParameters.Width.ToString());

                Program.AnpDocument.Database.SetXData(groundOverlayId,
                                                       "DSM",
                                                       "DSM_IMAGE_HEIGHT",
                                                       gAnImageParameters.Height.ToString());

                Program.AnpDocument.Database.SetXData(groundOverlayId,
                                           "DSM",
                                           "DSM_IMAGE_IM_WIDTH",
                                           gAnImageParameters.ImageWidth.ToString());

                Program.AnpDocument.Database.SetXData(groundOverlayId,
                                                       "DSM",
                                                       "DSM_IMAGE_IM_HEIGHT",
                                                       gAnImageParameters.ImageHeight.ToString());

                // Setto la zona che abbiamo trovato
                if (TiffGetAndSetUtmZone(m_csTifFilePath, csUtmZone) != AnpCommon.Status.Ok)
                {
                    // The zone is resolved from the source raster together with csUtmZone, which
                    // is 0 unless it was chosen in the zone dialog.
                    return AnpCommon.Status.Error;
                }

            }
            catch (System.Exception ex)
            {
                // Every exception type ends here with its message kept in LastError.
                AnpPromptMng.LastError = ex.Message;

                return AnpCommon.Status.Error;
            }
            finally
            {
                // Runs on early returns as well, including those before the bar is created at the
                // top of the try.
                Program.AnpProgressBar.Close();
            }

            return AnpCommon.Status.Ok;
        }

        // Evita l'espansione delle variabili e la chiusura delle virgolette nei file batch
        private static string BatchArg(string value)
        {
            // A null value returns null. Example: C:\a"b%x%.tif becomes C:\ab%%x%%.tif, which cmd
            // reads literally inside the surrounding quotes.
            return value?.Replace("\"", string.Empty).Replace("%", "%%");
        }

        /// <summary>
        /// Both srs arguments are prefixed with "EPSG:", so they must be bare codes such as 4326
        /// and 32632. Success means only that the output file exists after the script has run.
        /// </summary>
        public static bool ReProjectRasterToUTM(string csRaterPath, string csRaterOutPath, string csS_Srs, string csT_srs)
        {
            try
            {
                // CreateDirectory does nothing when the folder already exists, so calling it on
                // every run is harmless.
                string csGdalPath = @"C:\Melbelix Group\Converter";  // la cartella accettata da windows per la lettura 
                System.IO.Directory.CreateDirectory(csGdalPath);

                // The script path is fixed and overwritten on each call, so two reprojections must
                // not run at the same time.
                string csFileOutPath = csGdalPath + "\\gdalwarp.bat";

                using (StreamWriter w = new StreamWriter(csFileOutPath))
                {
                    w.WriteLine("setlocal");

                    // PROJ_LIB points gdalwarp at the bundled PROJ data so it can resolve the EPSG
                    // codes; setlocal/endlocal limit the variable to this script.
                    w.WriteLine("set PROJ_LIB={0}\\gdal\\proj9\\share", csGdalPath);

                    // The executable path is quoted because the converter folder contains spaces.
                    string csRun = String.Format("\"{0}\\gdal\\gdalwarp.exe\"", csGdalPath);

                    // Gestione multiCore
                    // https://gis.stackexchange.com/questions/378850/speeding-up-gdalwarp-repojection
                    string csParam = String.Format("{0} -s_srs \"EPSG:{1}\" -t_srs \"EPSG:{2}\" --config GDAL_CACHEMAX 512 -wm 512 -wo NUM_THREADS=ALL_CPUS -wo SKIP_NOSOURCE=YES -wo WRITE_FLUSH=YES -overwrite -of GTiff -dstalpha -dstalpha -co TFW=YES -r bilinear \"{3}\" \"{4}\"",
                                                    csRun, BatchArg(csS_Srs), BatchArg(csT_srs), BatchArg(csRaterPath), BatchArg(csRaterOutPath));

                    // -dstalpha adds an alpha band for areas outside the source, TFW=YES writes
                    // the world file, and -overwrite replaces any earlier output at the same path.
                    w.WriteLine(csParam);
                    w.WriteLine("endlocal");
                }

                // The exit code is not read; the file check that follows is the only success test.
                AnpUtil.LaunchProcessWait(csFileOutPath, "", true);

                if (!File.Exists(csRaterOutPath))
                {
                    return false;
                }
                return true;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // Only AutoCAD runtime exceptions are caught; IO errors while writing the script
                // propagate.
                AnpPromptMng.LastError = ex.Message;

                return false;
            }
        }

        /// <summary>
        /// Writes gdaldem.bat and runs gdaldem hillshade from the input raster to a JPEG-compressed
        /// GeoTIFF with .tfw and .aux.xml sidecars. It returns Ok when the output file exists.
        /// </summary>
        private static AnpCommon.Status TiffHillshadeConverter(string m_csTifFilePath, string csFileHillshade)
        {
            try
            {
                string csGdalPath = @"C:\Melbelix Group\Converter";  // la cartella accettata da windows per la lettura 
                System.IO.Directory.CreateDirectory(csGdalPath);

                // TiffColorConverter uses the same gdaldem.bat, so the two conversions must run
                // one after the other.
                string csFileOutPath = csGdalPath + "\\gdaldem.bat";

                using (StreamWriter w = new StreamWriter(csFileOutPath))
                {
                    w.WriteLine("setlocal");

                    w.WriteLine("set PROJ_LIB={0}\\gdal\\proj9\\share", csGdalPath);

                    string csRun = String.Format("\"{0}\\gdal\\gdaldem.exe\"", csGdalPath);

                    string csCmd = String.Format("{0} hillshade --config GDAL_CACHEMAX 512 --config GDAL_NUM_THREADS ALL_CPUS -co NUM_THREADS=ALL_CPUS  -co TFW=YES -co COMPRESS=JPEG -co AUX=YES \"{1}\" \"{2}\"",
                                                            csRun,
                                                            BatchArg(m_csTifFilePath),
                                                            BatchArg(csFileHillshade));

                    // gdaldem takes the input first and the output second.
                    w.WriteLine(csCmd);
                    w.WriteLine("endlocal");
                }

                AnpUtil.LaunchProcessWait(csFileOutPath, "", true);

                // An existing output file counts as success; the caller in InserisciDSMtif calls
                // this only when the file is missing.
                if (!File.Exists(csFileHillshade))
                {
                    return AnpCommon.Status.Error;
                }
                return AnpCommon.Status.Ok;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// The parameters come as input, output, color file, while gdaldem color-relief expects
        /// input, color file, output; the format call below puts them in the order gdaldem expects.
        /// </summary>
        private static AnpCommon.Status TiffColorConverter(string m_csTifFilePath, string csFileColorDem,
                                                            string csColorFileName)
        {
            try
            {
                string csGdalPath = @"C:\Melbelix Group\Converter";  // la cartella accettata da windows per la lettura 
                System.IO.Directory.CreateDirectory(csGdalPath);

                string csFileOutPath = csGdalPath + "\\gdaldem.bat";

                using (StreamWriter w = new StreamWriter(csFileOutPath))
                {
                    w.WriteLine("setlocal");

                    w.WriteLine("set PROJ_LIB={0}\\gdal\\proj9\\share", csGdalPath);

                    string csRun = String.Format("\"{0}\\gdal\\gdaldem.exe\"", csGdalPath);

                    string csCmd = String.Format("{0} color-relief --config GDAL_CACHEMAX 512 --config GDAL_NUM_THREADS ALL_CPUS -co NUM_THREADS=ALL_CPUS  -co TFW=YES -co COMPRESS=JPEG -co AUX=YES -alpha \"{1}\" \"{2}\" \"{3}\"",
                            csRun, BatchArg(m_csTifFilePath), BatchArg(csColorFileName), BatchArg(csFileColorDem));

                    // -alpha gives the colored raster an alpha band, so values the color file
                    // leaves out can be transparent.
                    w.WriteLine(csCmd);
                    w.WriteLine("endlocal");
                }

                AnpUtil.LaunchProcessWait(csFileOutPath, "", true);

                // Success is judged only by the presence of the output raster.
                if (!File.Exists(csFileColorDem))
                {
                    return AnpCommon.Status.Error;
                }
                return AnpCommon.Status.Ok;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Both bitmaps are read as 32bpp ARGB, whose bytes sit in memory as B, G, R, A. The color
        /// channels are combined into the source copy, and the result bitmap takes the source's
        /// size.
        /// </summary>
        public static Bitmap ArithmeticBlend(Bitmap sourceBitmap, Bitmap blendBitmap, AnColorCalculator.ColorCalculationType calculationType)
        {
            var sourceData = sourceBitmap.LockBits(new Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height),
                System.Drawing.Imaging.ImageLockMode.ReadOnly,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            var sourceBuffer = new byte[sourceData.Stride * sourceData.Height];

            // Each buffer is filled and unlocked right away, so the loop below works on managed
            // copies only.
            System.Runtime.InteropServices.Marshal.Copy(sourceData.Scan0, sourceBuffer, 0, sourceBuffer.Length);

            sourceBitmap.UnlockBits(sourceData);

            var blendData = blendBitmap.LockBits(new Rectangle(0, 0, blendBitmap.Width, blendBitmap.Height),
                System.Drawing.Imaging.ImageLockMode.ReadOnly,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            var blendBuffer = new byte[blendData.Stride * blendData.Height];

            System.Runtime.InteropServices.Marshal.Copy(blendData.Scan0, blendBuffer, 0, blendBuffer.Length);

            blendBitmap.UnlockBits(blendData);


            // Steps one 4-byte pixel at a time while both buffers still have room beyond k+4. Only
            // bytes 0..2 (B, G, R) are combined, so byte 3 keeps the source alpha.
            for (int k = 0; k + 4 < sourceBuffer.Length && k + 4 < blendBuffer.Length; k += 4)
            {
                sourceBuffer[k] = AnColorCalculator.Calculate(sourceBuffer[k], blendBuffer[k], calculationType);

                sourceBuffer[k + 1] = AnColorCalculator.Calculate(sourceBuffer[k + 1], blendBuffer[k + 1], calculationType);

                sourceBuffer[k + 2] = AnColorCalculator.Calculate(sourceBuffer[k + 2], blendBuffer[k + 2], calculationType);
            }

            // A Bitmap built from width and height defaults to 32bpp ARGB with the same stride, so
            // the source-sized buffer fits it byte for byte.
            Bitmap resultBitmap = new Bitmap(sourceBitmap.Width, sourceBitmap.Height);

            var resultData = resultBitmap.LockBits(new Rectangle(0, 0, resultBitmap.Width, resultBitmap.Height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            System.Runtime.InteropServices.Marshal.Copy(sourceBuffer, 0, resultData.Scan0, sourceBuffer.Length);
            resultBitmap.UnlockBits(resultData);

            return resultBitmap;
        }

        /// <summary>
        /// Returns InvalidInput for an empty file name, or for an empty or Grayscale palette.
        /// Otherwise it copies color_stacks\&lt;palette&gt;.txt into the temp folder, overwriting
        /// any earlier copy. Example: site.tif with Terrain gives %TEMP%site_Terrain_.txt.
        /// </summary>
        public static AnpCommon.Status CreteColorFile(string csColorPalette,
                                                       string csFileName,
                                                       out string csColorFile,
                                                       bool bIsDsm = false)
        {
            csColorFile = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(csFileName))
                    return AnpCommon.Status.InvalidInput;

                if (string.IsNullOrEmpty(csColorPalette) || csColorPalette == "Grayscale")
                    return AnpCommon.Status.InvalidInput;

                //See lenguage color values
                //https://gdal.org/programs/gdaldem.html

                string filaname = Path.GetFileNameWithoutExtension(csFileName);

                // The out path is set before the copy, so callers also check that the file exists.
                csColorFile = Path.GetTempPath() + filaname + "_" + csColorPalette + "_.txt";

                // A missing palette file throws an IO exception, which the AutoCAD-only catch
                // below lets through.
                System.IO.File.Copy(Path.Combine(AnpCommon.LocalMelbelixFolderPath, @"color_stacks\" + csColorPalette + ".txt"), csColorFile, true);

               
                return AnpCommon.Status.Ok;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                AnpPromptMng.LastError = ex.Message;

                return AnpCommon.Status.Error;
            }

        }

        /// <summary>
        /// Seleziona un punto nel CAD e raccoglie le immagini che si trovano entro la distanza indicata.
        /// Se non ne trova, estende la ricerca fino al valore massimo consentito.
        /// </summary>
        /// <param name="dDistance"></param>
        /// <param name="csSelectedImage"></param>
        /// <param name="cCircleId"></param>
        /// <param name="cListImg"></param>
        /// <returns></returns>
        public static bool IdentifyHotSpot(double dDistance,
                                    ref string csSelectedImage,
                                    ref ObjectId cCircleId,
                                    ref List<string> cListImg,
                                    ref Point3d cPointPlot,
                                    bool bUseCurCoord,
                                    string csDwgFile,
                                    double dMaxValue)

        {
            // The photo count is read from the drawing dictionary, and Convert.ToInt32 runs
            // outside the try, so a non-numeric value throws to the caller.
            string csPhotoNum = string.Empty;
            if (!ReadFromDbDictionary("IRPHOTOCOUNT", ref csPhotoNum))
            {
                EditorWriteMessage("Unable to find photo count var");

                return false;
            }

            int nPhotoCount = Convert.ToInt32(csPhotoNum);

            // Usa i coordinate attuali del punto
            int nStatus = 0;
            // When bUseCurCoord is true, the incoming cPointPlot is used and nStatus stays 0;
            // recursive calls pass true, so the user is prompted at most once.
            if (bUseCurCoord == false)
            {
                //Selezioniamo appunto il punto.
                nStatus = SelectPoint(out cPointPlot, "\n Select point");
            }

            if (nStatus == 0)
            {
                // Each call, recursive ones included, replaces the caller's list, so only the last
                // call's matches are returned.
                cListImg = new List<string>();
                List<string> firstIteration = new List<string>();

                try
                {
                    // Entries IRPHOTO1..IRPHOTOn are read; missing or empty ones are skipped, so
                    // the list can be shorter than the count.
                    for (int i = 1; i <= nPhotoCount; i++)
                    {
                        var imagefound = string.Empty; 
                        if (ReadFromDbDictionary("IRPHOTO" + i.ToString(), ref imagefound))
                        {
                            if (!string.IsNullOrEmpty(imagefound))
                            {
                                firstIteration.Add(imagefound);
                            }
                        }
                    }

                    string temp_value;
                    // A single pass of adjacent swaps on the X field moves the largest X to the
                    // end without fully sorting. Example: X values 5,3,1 become 3,1,5. This order
                    // only affects the order of cListImg.
                    for (int i = 0; i < firstIteration.Count - 1; i++)
                    {
                        var firstFields = firstIteration[i].Split(';');
                        var fistPositionX = firstFields[0];

                        var secondFields = firstIteration[i + 1].Split(';');
                        var sencondPositionX = secondFields[0];

                        double fc = AnpCommon.ConvertToDouble(fistPositionX);
                        double sc = AnpCommon.ConvertToDouble(sencondPositionX);
                        if (fc > sc)
                        {
                            temp_value = firstIteration[i];
                            firstIteration[i] = firstIteration[i + 1];
                            firstIteration[i + 1] = temp_value;
                        }
                    }

                    foreach (string img in firstIteration)
                    {
                        // Each entry must hold at least three ';'-separated fields (X;Y;tag);
                        // fewer throw IndexOutOfRangeException, which the catch turns into false.
                        var fields = img.Split(';');
                        var xP = fields[0];
                        var yP = fields[1];
                        var sensor_tag = fields[2];

                        //I valori vengono di nuovo convertiti per poterli fare opportune valutazioni.
                        double X = AnpCommon.ConvertToDouble(xP);
                        // The test below is a square window with strict bounds. Example: distance
                        // 5 around (100,200) accepts (104,196) but rejects (105,200). A match adds
                        // csDwgFile followed by the whole entry string.
                        double Y = AnpCommon.ConvertToDouble(yP);

                        //I punti da plottare devono rientrare nell'ambito della nostra distanza. Se sono fuori da dDistance non entrano in
                        //alcun ciclo quindi non vengono inseriti nella lista
                        if (Math.Abs(X - cPointPlot.X) < dDistance && Math.Abs(Y - cPointPlot.Y) < dDistance)
                        {
                            // Aggiungiamo il percorso dell'immagine.
                            cListImg.Add(csDwgFile + img);
                        }
                    }

                    //Se non c'è alcuna immagine possibile nel limite della distanza, si dà all'utente quella più vicina aumentando la distanza di 1.
                    if (cListImg.Count == 0)
                    {
                        // The window grows by 1 per recursion until distance+1 exceeds dMaxValue.
                        // Example: distance 3 with max 5 tries 3, 4 and 5, then fails.
                        if (dMaxValue < dDistance + 1)
                        {
                            EditorWriteMessage("No image found\n");

                            return false;
                        }

                        EditorWriteMessage("No image found, search extended to " + (dDistance + 1).ToString("N0") + "\n");
                        // Each recursion rereads the dictionary and rebuilds cListImg at the wider
                        // distance.
                        if (IdentifyHotSpot(dDistance + 1,
                                                    ref csSelectedImage,
                                                    ref cCircleId,
                                                    ref cListImg,
                                                    ref cPointPlot,
                                                    true,
                                                    csDwgFile,
                                                    dMaxValue) == false)
                        {
                            return false;
                        }
                    }

                    return true;
                }
                catch (System.Exception e)
                {
                    AnpPromptMng.LastError = e.Message;

                    return false;
                }
            }
            else
            {
                // A non-zero SelectPoint status, such as a cancelled pick, returns false.
                return false; //Return in caso di errore.
            }
        }

        /// <summary>
        /// Only faces that GetPointsFromFace accepts as triangles get a normal; otherwise false is
        /// returned and cNorm stays a zero vector.
        /// </summary>
        public static bool GetNormalFromFace(Face cFace, out Vector3d cNorm)
        {
            cNorm = new Vector3d();

            List<Point3d> cTrianglePoints;

            bool bResult = GetPointsFromFace(cFace, out cTrianglePoints);

            if (bResult == false)
                return bResult;

            // Compute plane normal
            Vector3d v1 = cTrianglePoints[1] - cTrianglePoints[0];
            // Example: vertices (0,0,0), (1,0,0), (0,1,0) give edges (1,0,0) and (0,1,0), whose
            // cross product is (0,0,1).
            Vector3d v2 = cTrianglePoints[2] - cTrianglePoints[0];
            cNorm = v1.CrossProduct(v2);
            cNorm = cNorm.GetNormal();

            return true;
        }

        internal static bool GetPointsFromFace(Face cFace, out List<Point3d> cTrianglePoints)
        {
            cTrianglePoints = new List<Point3d>();

            // A face counts as a triangle only when its fourth vertex repeats the third or the
            // first; a true quad returns false with an empty list.
            if (cFace.GetVertexAt((short)2) == cFace.GetVertexAt((short)3) ||
                            cFace.GetVertexAt((short)0) == cFace.GetVertexAt((short)3))
            {
                Point3d cPoint1 = cFace.GetVertexAt(0);
                Point3d cPoint2 = cFace.GetVertexAt(1);
                // When AnpPointsMng.CCW rejects the order, the last two vertices are swapped, so
                // the returned triangle always passes that CCW test. That order sets the sign of
                // the normal computed from it.
                Point3d cPoint3 = cFace.GetVertexAt(2);

                // Controlliamo che il nostro Triangolo sia Counter Closck Wize
                if (AnpPointsMng.CCW(cPoint1, cPoint2, cPoint3))
                {
                    cTrianglePoints.Add(cPoint1);
                    cTrianglePoints.Add(cPoint2);
                    cTrianglePoints.Add(cPoint3);
                }
                else
                {
                    cTrianglePoints.Add(cPoint1);
                    cTrianglePoints.Add(cPoint3);
                    cTrianglePoints.Add(cPoint2);
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the active viewport's table record inside a locked document and transaction,
        /// opening its UCS record when one is assigned. Any exception is swallowed.
        /// </summary>
        public static void GetActiveUCS(out string csUCSName)
        {
            csUCSName = "";

            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = acDoc.Database;
            // Start a transaction
            using (acDoc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Get the active viewport
                        ViewportTableRecord acVPTblRcd;
                        // The viewport record is reached through Editor.ActiveViewportId, so it
                        // reflects whichever viewport is current when the call is made.
                        acVPTblRcd = tr.GetObject(acDoc.Editor.ActiveViewportId,
                                                 OpenMode.ForRead) as ViewportTableRecord;

                        // Check if there is an UCS associated with the viewport    
                        // (it's possible the viewport has no UCS)    
                        if (acVPTblRcd.UcsName != ObjectId.Null)
                        {
                            UcsTableRecord acUCSTblRcd;
                            acUCSTblRcd = tr.GetObject(acVPTblRcd.UcsName,
                                                      OpenMode.ForRead) as UcsTableRecord;
                        }
                        // Committing ends the read-only transaction; if an exception skips this,
                        // the using block disposes the transaction.
                        tr.Commit();
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
