/*
 * Imports infrared reflectance TIFFs into the active AutoCAD drawing, samples a raster over a
 * user-drawn area into 3D points, and moves an image's stored placement data between entity XData
 * and the drawing dictionary. The import methods reproject unprojected rasters to a UTM copy and
 * make or reuse a display TIFF with a copied world file. They then insert it and record the source
 * path and the shared gAnImageParameters values, both on the entity and in the dictionary. The
 * ImageWrite methods read those keys back from a chosen raster and restore gAnImageParameters. So
 * the image last imported or restored sets the position, height and pixel mapping that
 * CreateSurfaceByDsm uses. Failures come back as Status values, with text in LastError or shown in
 * a message box.
 */
using ZenriTra.JigClasses;
using AnGdalNet;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using MapMobData.Net;
using Microsoft.Win32;
using System.Reflection;
using static ZenriTra.AnpCommon;
using Exception = Autodesk.AutoCAD.Runtime.Exception;
using Path = System.IO.Path;

namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        /// <summary>
        /// Lets the user draw a rectangle and samples band one of the raster at m_csTifFilePath on
        /// a 0.5 by 0.5 grid. It draws one point per sample, with the scaled value as Z. An empty
        /// grid or a GDAL open or close failure returns Error; a failed jig or grid calculation
        /// throws instead.
        /// </summary>
        public static AnpCommon.Status CreateSurfaceByDsm()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor acEditor = acDoc.Editor;
            double dScalingFactor = 1;
            // This initial 1 is always replaced, because GetIEC62446ProjectionIndex assigns it
            // through an out parameter.
            double dIntensityCorrectionFactor = 1;

            // The lock covers the jig, the sampling and the drawing; leaving the using block,
            // including through the throws below, releases it.
            using (DocumentLock docLockMy = acDoc.LockDocument())
            {
                if (!AnJigRectangle.JiggerRectangleDraw_Method())
                {
                    throw new System.Exception("Error on drawing Area");
                }
                Point3dCollection ppc = new Point3dCollection();
                // The collection created above is replaced through the out parameter with the grid
                // GridCalculate builds at 0.5 spacing.
                if (AnJigRectangle.GridCalculate(0.5, 0.5, out ppc) != AnpCommon.Status.Ok)
                {
                    throw new System.Exception("Error on Area calculate");
                }
                // An empty grid ends here with Error, after the jig but before the raster is
                // opened.
                if (ppc == null || ppc.Count <= 0) return AnpCommon.Status.Error;
                string csDroneType = ZenriTra.Properties.Settings.Default.g_csDJI_CAM;
                // The drone type comparison is exact and case-sensitive. For H20T every Z is
                // multiplied by 0.1, so a sample of 25 gives 2.5 before the correction factor.
                if (csDroneType == "H20T")
                    dScalingFactor = 10.0 / 100;
                GetIEC62446ProjectionIndex(out dIntensityCorrectionFactor);
                float cvalue = 0.0f;
                int x, y;
                Point3d pt1 = new Point3d(), pt2 = new Point3d();
                // DataSetGetValue and DataSetClose below take no handle and act on the dataset
                // opened here; m_bDataSetOpen mirrors that state while sampling runs.
                if (AnGdalNet.AnGdalNet.DataSetOpen(m_csTifFilePath, GBand.One) != AnGdalNet.Status.Ok)
                {
                    System.Windows.Forms.MessageBox.Show(AnGdalNet.AnGdalNet.LastError);
                    return AnpCommon.Status.Error;
                }
                m_bDataSetOpen = true;
                foreach (Point3d pp in ppc)
                {
                    // Moves the grid point into image-relative coordinates before GetPixelCoord
                    // maps it to a pixel. Position is subtracted, and on Y the image height as
                    // well. With position (1000, 2000) and height 50, the point (1010, 2030)
                    // becomes (10, -20).
                    pt1 = new Point3d(pp.X - gAnImageParameters.Position.X, pp.Y - gAnImageParameters.Position.Y - gAnImageParameters.Height, 0); /*row different range*/
                    // When GetPixelCoord fails, no value is read, and cvalue keeps the previous
                    // point's value (0.0 for the first point); that value is still drawn.
                    if (gAnImageParameters.GetPixelCoord(pt1, out x, out y) == AnpCommon.Status.Ok)
                    {
                        // The pixel indices are passed plus one, so pixel (0, 0) is requested as
                        // (1, 1).
                        cvalue = AnGdalNet.AnGdalNet.DataSetGetValue(x + 1, y + 1);
                        // A sample equal to -10000 is skipped entirely, so no point is drawn there
                        // and the grid gets a gap.
                        if (cvalue == -10000.0f) continue;
                    }
                    // Autel values are scaled by 0.1 and shifted by 273.15, tenths of a kelvin to
                    // degrees Celsius: 3000 becomes 300 - 273.15 = 26.85.
                    if (csDroneType == "Autel")
                        cvalue = cvalue * 0.1f - 273.15f;

                    // X and Y keep the grid point's drawing coordinates. Z is the value times the
                    // drone scaling times the correction factor, so an H20T sample of 30 with a
                    // factor of 1.2 gives 30 × 0.1 × 1.2 = 3.6.
                    DrawPoint(new Point3d(pp.X, pp.Y, cvalue * dScalingFactor * dIntensityCorrectionFactor));
                }

                // A close failure returns Error with m_bDataSetOpen still true.
                if (AnGdalNet.AnGdalNet.DataSetClose() != AnGdalNet.Status.Ok)
                {
                    System.Windows.Forms.MessageBox.Show(AnGdalNet.AnGdalNet.LastError);
                    return AnpCommon.Status.Error;
                }
                m_bDataSetOpen = false;
            }
            return AnpCommon.Status.Ok;
        }
        /// <summary>
        /// Gives the path from the first location to the second; from dir\a to dir\b\x.tif the
        /// result is ..\b\x.tif.
        /// </summary>
        public static string GetRelativePath(string path1FullName, string path2FullName)
        {
            return Path.GetRelativePath(path1FullName, path2FullName);
        }

        /// <summary>
        /// Counts the drawing as saved only when the document name equals the database file name,
        /// compared exactly. Both import methods stop with msgSaveDocumentBefore otherwise.
        /// </summary>
        public static bool IsDocSaved()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            string pathName = doc.Name;
            string dbFilename = doc.Database.Filename;
            if (pathName == dbFilename)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the folder of the assembly that contains this code.
        /// </summary>
        public static string GetModulePath()
        {
            string csPath = string.Empty;
            csPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return csPath;
        }
        /// <summary>
        /// With bNoExt the result is the document's folder plus its name without extension, ready
        /// for a suffix: dir\site.dwg gives dir\site. Otherwise the full document name is returned
        /// unchanged.
        /// </summary>
        public static string GetDocPath(bool bNoExt = false)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (!bNoExt)
                return doc.Name;
            else
                return Path.Combine(Path.GetDirectoryName(doc.Name), Path.GetFileNameWithoutExtension(doc.Name));
        }
        /// <summary>
        /// Holds the error text from methods here that return Error. It is not cleared on success,
        /// and some failure paths show a message box instead of setting it.
        /// </summary>
        public static string LastError { get; set; }

        /// <summary>
        /// For each chosen TIFF: reprojects it to UTM when needed and makes an 8-bit grayscale or
        /// palette TIFF beside the source or its reprojected copy. Copies the world file onto it,
        /// inserts it, and tags it with the source path and image parameters. csColorPalette is an
        /// EProjectProintViewColorMap name; empty means Inferno.
        /// </summary>
        public static AnpCommon.Status InserisciIRtif(string csColorPalette)
        {
            try
            {
                // The saved check comes before the dialog, so nothing is opened or created for an
                // unsaved drawing.
                if (!IsDocSaved())
                {
                    LastError = ZenriTra.Properties.AnpCustomResource.msgSaveDocumentBefore;
                    return AnpCommon.Status.Error;
                }
                System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.Filter = "Reflectance files(*.tif;*.tiff)|*.tif;*.tiff|" + "*.*|";
                ofd.Multiselect = true;
                ofd.Title = "Select Tiles";
                // Cancelling the dialog counts as success and returns Ok with nothing imported.
                if (ofd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return AnpCommon.Status.Ok;
                }
                Program.AnpProgressBar = new AnpProgressBar("Load IR Reflectance", "Open tiff image ", false, 2, 1);
                Program.AnpProgressBar.Show(Program.MainPalette);
                string sourceFile = string.Empty;
                // csEpsg lives outside the loop. A file with no valid zone keeps the previous
                // file's code, and after the loop it holds the last code found.
                string csEpsg = string.Empty;
                AnGdalNet.AnGdalNet.SetVariablesEx();
                foreach (string filename in ofd.FileNames)
                {
                    // m_csTifFilePath keeps the file the user selected, not the reprojected copy.
                    // That path is recorded in XData and the dictionary below, and
                    // CreateSurfaceByDsm samples it.
                    m_csTifFilePath = filename;
                    Program.AnpProgressBar.SetProgressBarPrincValue(1);
                    Program.AnpProgressBar.SetProgressBarValue(1);
                    Program.AnpProgressBar.SetProgressBarValue2(1);
                    sourceFile = filename;
                    //Controllo Per Mappa Proiettata
                    AnGdalNet.AnGdalNet.GetIsUTMRaster(filename, out bool bIsProjected, out string csUtmZone, out string csHem);
                    // An unprojected raster gets a reprojected copy only when its reported zone
                    // parses as 1 to 60. Otherwise the original is used as is and no EPSG code is
                    // set from it.
                    if (!bIsProjected)
                    {
                        if (int.TryParse(csUtmZone, out int iTmp) && iTmp >= 1 && iTmp <= 60)
                        {
                            // The EPSG code is "326" followed by the zone in two digits, so zone 33
                            // gives "32633" and zone 5 "32605". The hemisphere is passed separately
                            // to the reprojection.
                            csEpsg = "326" + csUtmZone.PadLeft(2, '0');
                            // The copy goes to a data_utm folder beside the source with the same
                            // file name, so dir\t1.tif becomes dir\data_utm\t1.tif.
                            string csOutPath = Path.Combine(Path.GetDirectoryName(filename), "data_utm");
                            if (!System.IO.Directory.Exists(csOutPath)) System.IO.Directory.CreateDirectory(csOutPath);
                            string csDestFilePath = Path.Combine(Path.GetFullPath(csOutPath), Path.GetFileName(filename));

                            // A reprojection failure stops the whole batch; images already
                            // inserted for earlier files stay in the drawing.
                            if (!ReProjectRasterToUTM(filename, csDestFilePath, csHem, csEpsg))
                            {
                                LastError = AnGdalNet.AnGdalNet.LastError;
                                return AnpCommon.Status.Error;
                            }
                            // From here on sourceFile is the reprojected copy, so the display TIFF
                            // and its world file are made from it and written into data_utm.
                            sourceFile = csDestFilePath;
                            int.TryParse(csEpsg, out iTmp);
                            // ZoneSave receives the full EPSG number, such as 32633, not the bare
                            // zone.
                            ZoneSave(iTmp);
                        }
                    }
                    else
                    {
                        // An already projected raster is used directly; only the EPSG code is
                        // derived and saved.
                        if (int.TryParse(csUtmZone, out int iTmp) && iTmp >= 1 && iTmp <= 60)
                        {
                            csEpsg = "326" + csUtmZone.PadLeft(2, '0');
                            int.TryParse(csEpsg, out iTmp);
                            ZoneSave(iTmp);
                        }
                    }
                    string csDestinationPath = Path.GetDirectoryName(sourceFile);
                    string csDestEditingFile = Path.GetFileNameWithoutExtension(sourceFile);
                    // An empty palette becomes Inferno and is stored in the settings. Since
                    // csColorPalette is reassigned, this happens only on the first file of a
                    // batch.
                    if (string.IsNullOrEmpty(csColorPalette))
                    {
                        csColorPalette = EProjectProintViewColorMap.Inferno.ToString();
                        ZenriTra.Properties.Settings.Default.g_cInfraProColorPalette = csColorPalette;
                        ZenriTra.Properties.Settings.Default.Save();
                    }
                    // Grayscale turns t1.tif into t1_8_.tif. Any other palette adds its name, such
                    // as t1_8_Inferno_.tif, so each palette gets its own output file.
                    if (csColorPalette == AnpCommon.EProjectProintViewColorMap.Grayscale.ToString())
                    {
                        csDestinationPath = csDestinationPath + "\\" + csDestEditingFile + "_8_.tif";
                    }
                    else
                    {
                        csDestinationPath = csDestinationPath + "\\" + csDestEditingFile + "_8_" + csColorPalette + "_.tif";
                    }
                    // An existing output is reused without being rebuilt, so changed source data
                    // only shows after the old output is deleted.
                    if (!System.IO.File.Exists(csDestinationPath))
                    {
                        if (csColorPalette == AnpCommon.EProjectProintViewColorMap.Grayscale.ToString())
                        {
                            // Grayscale goes through TiffFloat32To8BitConverter alone, with no
                            // colour file.
                            if (AnGdalNet.AnGdalNet.TiffFloat32To8BitConverter(sourceFile, csDestinationPath) != AnGdalNet.Status.Ok)
                            {
                                System.Windows.Forms.MessageBox.Show("Error creating " + csDestinationPath);
                                return AnpCommon.Status.Error;
                            }
                        }
                        else
                        {
                            string cvColorPaletteFile = string.Empty;
                            // Both this colour file and the conversion below read sourceFile, the
                            // reprojected copy when one was made.
                            var status = CreteColorFile(csColorPalette, sourceFile, out cvColorPaletteFile, false);
                            // A failed colour file returns CreteColorFile's own status rather than
                            // Error. This path and the ones below show a message box and leave
                            // LastError unchanged.
                            if ( status != AnpCommon.Status.Ok)
                            {
                                System.Windows.Forms.MessageBox.Show("Error creating color file");
                                return status;
                            }
                            // An Ok status is not enough: the colour file must also exist before
                            // the conversion reads it.
                            if (!System.IO.File.Exists(cvColorPaletteFile))
                            {
                                System.Windows.Forms.MessageBox.Show("Error creating " + cvColorPaletteFile);
                                return AnpCommon.Status.Error;
                            }
                            Program.AnpProgressBar.SetProgressBarPrincValue(2);
                            Program.ProgressBarChanged("Apply color palette", true, 1);
                            Program.AnpProgressBar.SetProgressBarValue(1);
                            Program.AnpProgressBar.SetProgressBarValue2(1);
                            if (AnGdalNet.AnGdalNet.TiffColorConverter(sourceFile, csDestinationPath, cvColorPaletteFile) != AnGdalNet.Status.Ok)
                            {
                                System.Windows.Forms.MessageBox.Show("Error creating " + csDestinationPath);
                                return AnpCommon.Status.Error;
                            }
                            // The temporary colour file is deleted only after a successful
                            // conversion; on failure it stays on disk.
                            System.IO.File.Delete(cvColorPaletteFile);
                        }
                    }
                    // Runs even when the output was reused, so the display TIFF always carries
                    // sourceFile's world file and is placed like it.
                    AnGdalNet.AnGdalNet.CloneTfw(sourceFile, csDestinationPath);
                    ObjectId objId = ObjectId.Null;
                    // If the georeferenced import fails, the file the user selected, not the
                    // converted output, is inserted at the origin on layer AN_EXF_IMG. The layer
                    // is created first when missing.
                    if (!ImportTifTfwFile(csDestinationPath, out objId, true))
                    {
                        if (!AnpLayerMng.Exist("AN_EXF_IMG"))
                        {
                            AnpLayerMng.CreateLayer("AN_EXF_IMG", 0, out ObjectId l0, true);
                        }

                        InsertRasterImage(filename, new Point3d(0, 0, 0), "AN_EXF_IMG", 1, 1, out objId, false);
                    }
                    // Each inserted image carries its own copy of these values as INFRAPRO XData,
                    // which ImageWriteReflectanceToDictionary reads back. They are taken from the
                    // shared gAnImageParameters as it stands after the import, formatted with
                    // ToString in the current culture.
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_PATH", m_csTifFilePath);
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_POSITION_X", gAnImageParameters.Position.X.ToString());
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_POSITION_Y", gAnImageParameters.Position.Y.ToString());
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_POSITION_Z", gAnImageParameters.Position.Z.ToString());
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_WIDTH", gAnImageParameters.Width.ToString());
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_HEIGHT", gAnImageParameters.Height.ToString());
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_IM_WIDTH", gAnImageParameters.ImageWidth.ToString());
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_IM_HEIGHT", gAnImageParameters.ImageHeight.ToString());
                    // The drawing dictionary holds a single set under the same keys. It is
                    // overwritten for each file, so after a batch it describes the last file
                    // imported.
                    WriteToDbDictionary("REFLECTANCE_IMAGE_PATH", m_csTifFilePath);
                    WriteToDbDictionary("REFLECTANCE_IMAGE_POSITION_X", gAnImageParameters.Position.X.ToString());
                    WriteToDbDictionary("REFLECTANCE_IMAGE_POSITION_Y", gAnImageParameters.Position.Y.ToString());
                    WriteToDbDictionary("REFLECTANCE_IMAGE_POSITION_Z", gAnImageParameters.Position.Z.ToString());
                    WriteToDbDictionary("REFLECTANCE_IMAGE_WIDTH", gAnImageParameters.Width.ToString());
                    WriteToDbDictionary("REFLECTANCE_IMAGE_HEIGHT", gAnImageParameters.Height.ToString());
                    WriteToDbDictionary("REFLECTANCE_IMAGE_IM_WIDTH", gAnImageParameters.ImageWidth.ToString());
                    WriteToDbDictionary("REFLECTANCE_IMAGE_IM_HEIGHT", gAnImageParameters.ImageHeight.ToString());
                }
                // The layer zone is set once per batch, from the last EPSG code found; with none,
                // the step is skipped.
                if (!string.IsNullOrEmpty(csEpsg))
                {
                    if (TiffLayerSetUtmZone(Int32.Parse(csEpsg)) != AnpCommon.Status.Ok)
                    {
                        return AnpCommon.Status.Error;
                    }
                }

            }
            catch (System.Exception ex)
            {
                // Any exception ends the batch, with its message in LastError.
                Program.AnpProgressBar.Close();
                LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
            finally
            {
                // finally runs on every exit from the try, including the early returns, so Close
                // can be reached more than once on a single call.
                Program.AnpProgressBar.Close();
            }
            Program.AnpProgressBar.Close();
            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Same flow as InserisciIRtif, but the proxy is built with a fixed argument of 2, and the
        /// output is named "_gray.tif" or "_infrapro.tif". An empty palette
        /// is not replaced here and gives the "_infrapro" output.
        /// </summary>
        public static AnpCommon.Status InserisciIRtifEX(string csColorPalette)
        {
            try
            {
                if (!IsDocSaved())
                {
                    LastError = ZenriTra.Properties.AnpCustomResource.msgSaveDocumentBefore;
                    return AnpCommon.Status.Error;
                }
                System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.Filter = "Reflectance files(*.tif;*.tiff)|*.tif;*.tiff|" + "*.*|";
                ofd.Multiselect = true;
                ofd.Title = "Select Tiles";
                if (ofd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return AnpCommon.Status.Ok;
                }
                Program.AnpProgressBar = new AnpProgressBar("Load IR Reflectance", "Open tiff image ", false, 2, 1);
                Program.AnpProgressBar.Show(Program.MainPalette);
                string sourceFile = string.Empty;
                string csEpsg = string.Empty;
                // As in InserisciIRtif, this runs once before the loop, and csEpsg carries over
                // between files.
                AnGdalNet.AnGdalNet.SetVariablesEx();
                foreach (string filename in ofd.FileNames)
                {
                    // The selected file, not a reprojected copy, is what gets recorded for the
                    // image and sampled later.
                    m_csTifFilePath = filename;
                    Program.AnpProgressBar.SetProgressBarPrincValue(1);
                    Program.AnpProgressBar.SetProgressBarValue(1);
                    Program.AnpProgressBar.SetProgressBarValue2(1);
                    sourceFile = filename;
                    //Controllo Per Mappa Proiettata

                    AnGdalNet.AnGdalNet.GetIsUTMRaster(filename, out bool bIsProjected, out string csUtmZone, out string csHem);

                    if (!bIsProjected)
                    {
                        if (int.TryParse(csUtmZone, out int iTmp) && iTmp >= 1 && iTmp <= 60)
                        {
                            csEpsg = "326" + csUtmZone.PadLeft(2, '0');
                            string csOutPath = Path.Combine(Path.GetDirectoryName(filename), "data_utm");
                            if (!System.IO.Directory.Exists(csOutPath)) System.IO.Directory.CreateDirectory(csOutPath);

                            string csDestFilePath = Path.Combine(Path.GetFullPath(csOutPath), Path.GetFileName(filename));

                            // A reprojection failure ends the batch here as well, leaving earlier
                            // files inserted.
                            if (!ReProjectRasterToUTM(filename, csDestFilePath, csHem, csEpsg))
                            {
                                LastError = AnGdalNet.AnGdalNet.LastError;
                                return AnpCommon.Status.Error;
                            }
                            sourceFile = csDestFilePath;
                            int.TryParse(csEpsg, out iTmp);
                            ZoneSave(iTmp);
                        }
                    }
                    else
                    {
                        if (int.TryParse(csUtmZone, out int iTmp) && iTmp >= 1 && iTmp <= 60)
                        {
                            csEpsg = "326" + csUtmZone.PadLeft(2, '0');
                            int.TryParse(csEpsg, out iTmp);
                            ZoneSave(iTmp);
                        }
                    }
                    string csDestinationPath = Path.GetDirectoryName(sourceFile);
                    string csDestEditingFile = Path.GetFileNameWithoutExtension(sourceFile);

                    // Any value other than Grayscale, null included, selects the single _infrapro
                    // output.
                    if (csColorPalette == AnpCommon.EProjectProintViewColorMap.Grayscale.ToString())
                    {
                        csDestinationPath = csDestinationPath + "\\" + csDestEditingFile + "_gray.tif";
                    }
                    else
                    {
                        csDestinationPath = csDestinationPath + "\\" + csDestEditingFile + "_infrapro.tif";
                    }

                    // An existing output is reused as is. All non-grayscale palettes share one
                    // _infrapro.tif, so switching palettes after the first run keeps the first
                    // palette's image.
                    if (!System.IO.File.Exists(csDestinationPath))
                    {
                        if (csColorPalette == AnpCommon.EProjectProintViewColorMap.Grayscale.ToString())
                        {

                            // The gray and RGB proxies are both built from sourceFile with the
                            // same argument, and no colour file is involved.
                            AnGdalNet.AnGdalNet.CreaProxyVisivoTermico(sourceFile, csDestinationPath, 2);
                        }
                        else
                        {
                            AnGdalNet.AnGdalNet.CreaProxyVisivoTermicoRGB(sourceFile, csDestinationPath, 2);
                        }
                    }
                    // The world file is copied for reused outputs too.
                    AnGdalNet.AnGdalNet.CloneTfw(sourceFile, csDestinationPath);
                    ObjectId objId = ObjectId.Null;
                    if (!ImportTifTfwFile(csDestinationPath, out objId, true))
                    {
                        if (!AnpLayerMng.Exist("AN_EXF_IMG"))
                        {
                            AnpLayerMng.CreateLayer("AN_EXF_IMG", 0, out ObjectId l0, true);
                        }

                        // The fallback inserts the selected file at the origin on AN_EXF_IMG, as
                        // in InserisciIRtif.
                        InsertRasterImage(filename, new Point3d(0, 0, 0), "AN_EXF_IMG", 1, 1, out objId, false);
                    }
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_PATH", m_csTifFilePath);
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_POSITION_X", gAnImageParameters.Position.X.ToString());
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_POSITION_Y", gAnImageParameters.Position.Y.ToString());
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_POSITION_Z", gAnImageParameters.Position.Z.ToString());
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_WIDTH", gAnImageParameters.Width.ToString());
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_HEIGHT", gAnImageParameters.Height.ToString());
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_IM_WIDTH", gAnImageParameters.ImageWidth.ToString());
                    Program.AnpDocument.Database.SetXData(objId, "INFRAPRO", "REFLECTANCE_IMAGE_IM_HEIGHT", gAnImageParameters.ImageHeight.ToString());
                    // The dictionary again ends the batch holding the last file's values, while
                    // each entity keeps its own XData.
                    WriteToDbDictionary("REFLECTANCE_IMAGE_PATH", m_csTifFilePath);
                    WriteToDbDictionary("REFLECTANCE_IMAGE_POSITION_X", gAnImageParameters.Position.X.ToString());
                    WriteToDbDictionary("REFLECTANCE_IMAGE_POSITION_Y", gAnImageParameters.Position.Y.ToString());
                    WriteToDbDictionary("REFLECTANCE_IMAGE_POSITION_Z", gAnImageParameters.Position.Z.ToString());
                    WriteToDbDictionary("REFLECTANCE_IMAGE_WIDTH", gAnImageParameters.Width.ToString());
                    WriteToDbDictionary("REFLECTANCE_IMAGE_HEIGHT", gAnImageParameters.Height.ToString());
                    WriteToDbDictionary("REFLECTANCE_IMAGE_IM_WIDTH", gAnImageParameters.ImageWidth.ToString());
                    WriteToDbDictionary("REFLECTANCE_IMAGE_IM_HEIGHT", gAnImageParameters.ImageHeight.ToString());
                }
                if (!string.IsNullOrEmpty(csEpsg))
                {
                    // As above, the zone comes from the last valid EPSG code in the batch.
                    if (TiffLayerSetUtmZone(Int32.Parse(csEpsg)) != AnpCommon.Status.Ok)
                    {
                        return AnpCommon.Status.Error;
                    }
                }

            }
            catch (System.Exception ex)
            {
                Program.AnpProgressBar.Close();
                LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
            finally
            {
                // Closes the bar on every exit from the try, early returns included.
                Program.AnpProgressBar.Close();
            }
            Program.AnpProgressBar.Close();
            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Restores an image's reflectance data from its INFRAPRO XData. Each key found is copied
        /// to the drawing dictionary and parsed into gAnImageParameters, and the path also goes to
        /// SetIRReflectanceMap. A null image gives InvalidInput.
        /// </summary>
        public static AnpCommon.Status ImageWriteReflectanceToDictionary(RasterImage cImage)
        {
            if (cImage == null)
            {
                return AnpCommon.Status.InvalidInput;
            }
            try
            {
                string cvPath;
                double cvX = 0;
                double cvY = 0;
                double cvZ = 0;
                ObjectId objectId = cImage.ObjectId;
                // cvPath is reused for every key's text, not just the path.
                if (Program.AnpDocument.Database.GetXData(objectId, "INFRAPRO", "REFLECTANCE_IMAGE_PATH", out cvPath))
                {
                    WriteToDbDictionary("REFLECTANCE_IMAGE_PATH", cvPath);
                    SetIRReflectanceMap(cvPath);

                }
                if (Program.AnpDocument.Database.GetXData(objectId, "INFRAPRO", "REFLECTANCE_IMAGE_POSITION_X", out cvPath))
                {
                    WriteToDbDictionary("REFLECTANCE_IMAGE_POSITION_X", cvPath);
                    // double.TryParse uses the current culture, the same one ToString used when
                    // the value was written. Text that fails to parse leaves 0, with no error.
                    double.TryParse(cvPath, out cvX);

                }
                if (Program.AnpDocument.Database.GetXData(objectId, "INFRAPRO", "REFLECTANCE_IMAGE_POSITION_Y", out cvPath))
                {
                    WriteToDbDictionary("REFLECTANCE_IMAGE_POSITION_Y", cvPath);
                    double.TryParse(cvPath, out cvY);
                }
                if (Program.AnpDocument.Database.GetXData(objectId, "INFRAPRO", "REFLECTANCE_IMAGE_POSITION_Z", out cvPath))
                {
                    WriteToDbDictionary("REFLECTANCE_IMAGE_POSITION_Z", cvPath);
                    double.TryParse(cvPath, out cvZ);

                }
                // Position is always overwritten. Missing or unparsable coordinates become 0, so
                // an image without this XData moves the position to the origin.
                gAnImageParameters.Position = new Point3d(cvX, cvY, cvZ);

                // Unlike Position, each of the four sizes changes only when its key exists.
                // cvWidth is reused for all of them, so a height that is found but fails to parse
                // sets Height to 0.
                double cvWidth = 0;
                if (Program.AnpDocument.Database.GetXData(objectId, "INFRAPRO", "REFLECTANCE_IMAGE_WIDTH", out cvPath))
                {
                    WriteToDbDictionary("REFLECTANCE_IMAGE_WIDTH", cvPath);
                    double.TryParse(cvPath, out cvWidth);
                    gAnImageParameters.Width = cvWidth;

                }
                if (Program.AnpDocument.Database.GetXData(objectId, "INFRAPRO", "REFLECTANCE_IMAGE_HEIGHT", out cvPath))
                {
                    WriteToDbDictionary("REFLECTANCE_IMAGE_HEIGHT", cvPath);
                    double.TryParse(cvPath, out cvWidth);
                    gAnImageParameters.Height = cvWidth;
                }
                if (Program.AnpDocument.Database.GetXData(objectId, "INFRAPRO", "REFLECTANCE_IMAGE_IM_WIDTH", out cvPath))
                {
                    WriteToDbDictionary("REFLECTANCE_IMAGE_IM_WIDTH", cvPath);
                    double.TryParse(cvPath, out cvWidth);
                    gAnImageParameters.ImageWidth = cvWidth;

                }
                if (Program.AnpDocument.Database.GetXData(objectId, "INFRAPRO", "REFLECTANCE_IMAGE_IM_HEIGHT", out cvPath))
                {
                    WriteToDbDictionary("REFLECTANCE_IMAGE_IM_HEIGHT", cvPath);
                    double.TryParse(cvPath, out cvWidth);
                    gAnImageParameters.ImageHeight = cvWidth;

                }
            }
            catch (Exception ex)
            {
                // Exception here is the AutoCAD runtime type, by the using alias, so only those
                // exceptions become Error; any other exception reaches the caller.
                LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
            return AnpCommon.Status.Ok;
        }

        /// <summary>
        /// Restores an image's DSM data the same way, from XData under the DSM application name and
        /// DSM_ keys. It writes into the same gAnImageParameters, replacing whatever reflectance
        /// image was restored last.
        /// </summary>
        public static AnpCommon.Status ImageWriteDSMToDictionary(RasterImage cImage)
        {
            if (cImage == null)
            {
                return AnpCommon.Status.InvalidInput;
            }
            try
            {
                string cvPath;
                double cvX = 0;
                double cvY = 0;
                double cvZ = 0;
                ObjectId objectId = cImage.ObjectId;
                if (Program.AnpDocument.Database.GetXData(objectId, "DSM", "DSM_IMAGE_PATH", out cvPath))
                {
                    WriteToDbDictionary("DSM_IMAGE_PATH", cvPath);
                    // The DSM path goes to SetIRReflectanceMap, the same call the reflectance
                    // variant makes with its path.
                    SetIRReflectanceMap(cvPath);
                }
                if (Program.AnpDocument.Database.GetXData(objectId, "DSM", "DSM_IMAGE_POSITION_X", out cvPath))
                {
                    WriteToDbDictionary("DSM_IMAGE_POSITION_X", cvPath);
                    double.TryParse(cvPath, out cvX);

                }
                if (Program.AnpDocument.Database.GetXData(objectId, "DSM", "DSM_IMAGE_POSITION_Y", out cvPath))
                {
                    WriteToDbDictionary("DSM_IMAGE_POSITION_Y", cvPath);
                    double.TryParse(cvPath, out cvY);
                }
                if (Program.AnpDocument.Database.GetXData(objectId, "DSM", "DSME_IMAGE_POSITION_Z", out cvPath))
                {
                    WriteToDbDictionary("DSM_IMAGE_POSITION_Z", cvPath);
                    double.TryParse(cvPath, out cvZ);

                }
                // As in the reflectance variant, Position is always rewritten, with 0 for each
                // coordinate not found or not parsed.
                gAnImageParameters.Position = new Point3d(cvX, cvY, cvZ);

                // The sizes change only when their keys exist, and one variable carries all four
                // parses.
                double cvWidth = 0;
                if (Program.AnpDocument.Database.GetXData(objectId, "DSM", "DSM_IMAGE_WIDTH", out cvPath))
                {
                    WriteToDbDictionary("DSM_IMAGE_WIDTH", cvPath);
                    double.TryParse(cvPath, out cvWidth);
                    gAnImageParameters.Width = cvWidth;

                }
                if (Program.AnpDocument.Database.GetXData(objectId, "DSM", "DSM_IMAGE_HEIGHT", out cvPath))
                {
                    WriteToDbDictionary("DSM_IMAGE_HEIGHT", cvPath);
                    double.TryParse(cvPath, out cvWidth);
                    gAnImageParameters.Height = cvWidth;
                }
                if (Program.AnpDocument.Database.GetXData(objectId, "DSM", "DSM_IMAGE_IM_WIDTH", out cvPath))
                {
                    WriteToDbDictionary("DSM_IMAGE_IM_WIDTH", cvPath);
                    double.TryParse(cvPath, out cvWidth);
                    gAnImageParameters.ImageWidth = cvWidth;

                }
                if (Program.AnpDocument.Database.GetXData(objectId, "DSM", "DSM_IMAGE_IM_HEIGHT", out cvPath))
                {
                    WriteToDbDictionary("DSM_IMAGE_IM_HEIGHT", cvPath);
                    double.TryParse(cvPath, out cvWidth);
                    gAnImageParameters.ImageHeight = cvWidth;

                }
            }
            catch (Exception ex)
            {
                // Only AutoCAD runtime exceptions are caught here; others propagate.
                LastError = ex.Message;
                return AnpCommon.Status.Error;
            }
            return AnpCommon.Status.Ok;
        }

    }
}
