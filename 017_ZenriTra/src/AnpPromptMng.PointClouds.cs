/*
 * Turns DSM rasters, XYZ text files and drawing entities into the inputs that external tools need,
 * and wraps several AutoCAD prompts and commands used around point clouds. The DSM import runs a
 * fixed chain per file: optional reprojection to WGS 84 UTM, XYZ text through AnGdalNet, LAS
 * through a converter executable, RCP through AnpCloudPointsMng, and finally a cloud attached to
 * the drawing. Helpers read, thin, filter and save whitespace-separated XYZ point lists, test
 * points against polygons, and pick a representative Z from a point set. Other members select or
 * erase raster images, reveal a file in Explorer, and queue commands such as ESC, FILLET or
 * NETLOAD in the active document. Most methods report failure by returning false, some also
 * setting LastError or writing to the command line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZenriTra.Properties;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AnGdalNet;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Internal;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = System.Exception;

namespace ZenriTra;

public partial class AnpPromptMng
{
    /// <summary>
    /// Builds a temporary batch file that runs gdalsrsinfo for an EPSG code and returns the WKT1
    /// text it prints. When bAddXmlTag is true the text is wrapped in an SRS element; false is
    /// returned when the tool leaves no output file or an empty one.
    /// </summary>
    public static bool GetSRSInfoByUtm(string csUtmZone, out string csPrj, bool bAddXmlTag = true)
    {
        csPrj = string.Empty;

        try
        {
            // Only digits are accepted, so the value written into the batch command line is always
            // a plain number such as 32633.
            if (string.IsNullOrEmpty(csUtmZone) || !Regex.IsMatch(csUtmZone, "^[0-9]+$"))
            {
                return false;
            }

            Directory.CreateDirectory("C:\\Melbelix Group\\Converter");
            string cConverterFolder = "C:\\Melbelix Group\\Converter";
            string filePath = cConverterFolder + "\\gdalsrsinfo.bat";
            // GetTempFileName creates an empty file, but the ".txt" suffix gives a new path, so
            // this file exists only if the redirected command writes it.
            string tempOutputFile = Path.GetTempFileName() + ".txt";

            using (var sw = new StreamWriter(filePath))
            {
                sw.WriteLine("setlocal");
                string cGdalPath = cConverterFolder + "\\gdal";
                // PROJ_LIB points gdalsrsinfo at the PROJ data under the converter folder;
                // setlocal and endlocal keep the change inside the batch run.
                sw.WriteLine("set PROJ_LIB={0}\\proj9\\share", cGdalPath);

                string cGdalsrsinfo = string.Format("\"{0}\\gdalsrsinfo.exe\" ", cGdalPath);
                string sCommandLine = string.Format("{0} -o WKT1 EPSG:\"{1}\" > \"{2}\"", cGdalsrsinfo, csUtmZone, tempOutputFile);

                sw.WriteLine( sCommandLine);
                sw.WriteLine("endlocal");
            }
            AnpUtil.LaunchProcessWait(filePath, "", true);

            if (File.Exists(tempOutputFile))
            {
                csPrj = File.ReadAllText(tempOutputFile);

                if (string.IsNullOrEmpty(csPrj))
                {
                    return false;
                }

                // Line breaks are stripped so the WKT is returned as one line.
                csPrj = csPrj.Replace( "\r\n", "");

                if (bAddXmlTag)
                {
                    var opt = RegexOptions.None;
                    var regex = new Regex("[ ]{2,}", opt);
                    // Runs of two or more spaces left by the pretty-printed WKT collapse to one
                    // space before the text is put inside the tag.
                    csPrj = regex.Replace(csPrj, " ");
                    csPrj = "<SRS dataAxisToSRSAxisMapping=\"1,2\">" + csPrj + "</SRS>";
                }

                File.Delete(tempOutputFile);
            }
            else
            {
                return false;
            }

            return true;
        }
        catch (Autodesk.AutoCAD.Runtime.Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Writes a temporary CSV with an "id,WKT" header and one closed POLYGON row per usable entity,
    /// for example 1,"POLYGON ((0 0, 10 0, 10 10, 0 0))". Circles and arcs go through Arc2Poly,
    /// splines are sampled by SplitCurveForCuting, and 3D polylines use their vertices. Other
    /// entity types and failed conversions are skipped.
    /// </summary>
    private static bool GetCutingCsv(ObjectId[] cEntitiesId, out string csFileCutCSV)
    {
        csFileCutCSV = string.Empty;

        try
        {
            csFileCutCSV = Path.GetTempFileName() + ".csv";

            using (var sw = new StreamWriter(csFileCutCSV))
            {
                sw.WriteLine("id,WKT");
                int i = 1;

                using (var tr = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction())
                {
                    try
                    {
                        foreach (ObjectId id in cEntitiesId)
                        {
                            // The third argument also opens erased objects, so an erased id in the
                            // array does not stop the loop.
                            var dbObj = (Entity)tr.GetObject(id, OpenMode.ForRead, true);
                            Polyline pline = null;

                            if ((dbObj as Circle) != null || (dbObj as Arc) != null)
                            {
                                if (!AnpPolylineMng.Arc2Poly(dbObj, out Polyline o))
                                {
                                    continue;
                                }

                                pline = o;
                            }
                            else if ((dbObj as Polyline) != null)
                            {
                                pline = (Polyline)dbObj;
                            }
                            else if ((dbObj as Spline) != null)
                            {
                                var pts = new List<Point3d>();
                                AnpPolylineMng.SplitCurveForCuting((Spline)dbObj, ref pts);

                                pline = AnpPolylineMng.CreatePolyFromArrays(pts, "");
                            }
                            else if ((dbObj as Polyline3d) != null)
                            {
                                pline = AnpPolylineMng.CreatePolyFromArrays(
                                    AnpPolylineMng.GetPoints3DFromPolyline(dbObj.ObjectId), "");
                            }

                            if (pline == null) continue;

                            var pts2 = AnpPolylineMng.GetPoints3DFromPolylineForCuting(pline);
                            // The ring is closed by repeating the first vertex when the last one
                            // differs, because a WKT polygon ring must end where it starts.
                            if (pts2[0].DistanceTo(pts2[^1]) != 0)
                            {
                                pts2.Add(pts2[0]);
                            }

                            string cLine = string.Empty;
                            cLine = i + ",\"POLYGON ((";
                            var j = 1;
                            foreach (var pt in pts2)
                            {
                                // Invariant culture keeps the decimal point a dot, so a comma
                                // never splits a coordinate inside the quoted WKT field.
                                cLine = cLine + pt.X.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + pt.Y.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                if (j < pts2.Count())
                                {
                                    cLine = cLine + ", ";
                                }

                                j++;
                            }

                            cLine = cLine + "))\"";
                            sw.WriteLine(cLine);
                            // The id only advances for rows actually written, so ids stay 1, 2, 3…
                            // even when entities are skipped.
                            i++;
                        }
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception exception)
                    {
                        throw exception;
                    }

                    tr.Commit();
                }
            }

            return true;
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
            WriteMessage(ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Returns null when the drawing has no raster image, returns the only image without prompting,
    /// and otherwise asks for a point and returns the image whose outline contains it.
    /// </summary>
    internal static RasterImage DoSelectRaster()
    {
        var lirast = AnpUtil.GetListImageInDrawing(false);
        if (lirast.Count <= 0)
        {
            return null;
        }
        if (lirast.Count == 1)
        {
            return lirast[0];
        }

        SetFocusToActiveDocument();

        int ris = SelectPoint(out Point3d cPoint, "Click on orthophoto");
        // Any positive status from SelectPoint, such as a cancelled pick, ends the selection with
        // null.
        if (ris > 0) return null;

        RasterImage cImg = null;
        // The loop does not stop at a match, so where images overlap the last one in the list
        // containing the point is chosen.
        foreach (var rast in lirast)
        {
            Point3dCollection vertices = rast.GetVertices();
            var cList = new List<Point3d>();
            for (int i = 0; i < vertices.Count; i++)
            {
                cList.Add(vertices[i]);
            }
            if (AnpUtil.PointInPolygon(cPoint, cList))
            {
                cImg = rast;
            }
        }

        if (cImg == null)
        {
            MessageBox.Show("Please select an image");
            EscCommand();
            return null;
        }

        return cImg;
    }

    /// <summary>
    /// Reopens the image for write by its ObjectId inside a new transaction and erases it, so the
    /// passed object itself does not need to be open.
    /// </summary>
    public static bool DeleteRasterImage(RasterImage cImage)
    {
        try
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The document lock is taken because the database is changed from outside a command's
            // own context.
            using (doc.LockDocument())
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var cRaster = tr.GetObject(cImage.ObjectId, OpenMode.ForWrite) as RasterImage;
                    cRaster.Erase();
                    cRaster.Dispose();
                    tr.Commit();
                }
            }
            return true;
        }
        catch (Autodesk.AutoCAD.Runtime.Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Opens an Explorer window on the file's folder with the file selected, using shell item ids
    /// (PIDLs) built from the paths.
    /// </summary>
    public static bool ShowFocusFile(string csFilePath)
    {
        try
        {
            string strFolderPath = Path.GetDirectoryName(csFilePath);
            string strFileName = Path.GetFileName(csFilePath)!;
            SHParseDisplayName(strFolderPath, IntPtr.Zero, out var folderPidl, 0, out _);

            if (folderPidl == IntPtr.Zero)
            {
                return false;
            }
            SHParseDisplayName(Path.Combine(strFolderPath, strFileName!), IntPtr.Zero, out var filePidl, 0, out _);

            // If the file itself cannot be parsed, zero items are passed and the folder opens with
            // nothing selected.
            IntPtr[] fileIds = filePidl != IntPtr.Zero ? new[] { filePidl } : new IntPtr[0];

            SHOpenFolderAndSelectItems(folderPidl, (uint)fileIds.Length, fileIds, 0);

            // Both PIDLs come from the shell allocator, so they are released with FreeCoTaskMem
            // once Explorer has been asked to open.
            Marshal.FreeCoTaskMem(folderPidl);
            if (filePidl != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(filePidl);
            }

            return true;
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
            LastError = ex.Message;
            return false;
        }
    }

    /// <summary>
    /// Same choice rules as DoSelectRaster, but point-pick or lookup failures throw instead of
    /// returning, and the image is found by AnpUtil.GetImageFromPoint.
    /// </summary>
    public static bool DoRasterSelect(out RasterImage cImage)
    {
        cImage = null;
        List<RasterImage> liRast = AnpUtil.GetListImageInDrawing(false);
        if (liRast.Count <= 0)
        {
            return false;
        }
        if (liRast.Count == 1)
        {
            cImage = liRast[0];
            return true;
        }

        int ris = SelectPoint(out Point3d cPoint, "\n Select a point inside an image:");
        if (ris != 0)
        {
            throw new Exception("Error on select image");
        }

        var ret =AnpUtil.GetImageFromPoint(cPoint, out cImage);

        if (ret != AnpCommon.Status.Ok)
        {
            throw new Exception("Error on select image");
        }

        if (cImage == null)
        {
            MessageBox.Show("Please select an image");
            EscCommand();
            return false;
        }
        return true;
    }

    internal static void WriteMessage(Autodesk.AutoCAD.Runtime.Exception ex)
    {
        WriteMessage(ex.Message);
    }

    /// <summary>
    /// Converts each DSM raster to an attached point cloud, failing as a whole on the first error:
    /// LastError gets the message and false is returned. Outputs go into a "cloud data" folder
    /// beside each source file as cloud_0, cloud_1… following the order of fileNames. The XYZ and
    /// LAS files are removed after attaching, leaving the RCP.
    /// </summary>
    internal static bool FromDsmToPointCLoud(string[] fileNames)
    {
        try
        {
            if (fileNames.Length == 0)
            {
                throw new Exception("No files selected");
            }

            // The bar has one step more than the file count; each iteration advances it by up to
            // two steps from i.
            Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgFromDSMToPointCloud, AnpCustomResource.mnuImportCloud, false, fileNames.Length + 1, fileNames.Length + 1);
            Program.AnpProgressBar.Show();

            AnGdalNet.AnGdalNet.SetVariablesEx();

            string sFileOutXyz = string.Empty;
            string sFileOutLAS = string.Empty;
            string sFileOutRCP = string.Empty;
            string sFolderTemp = string.Empty;
            string sEpsg = string.Empty;
            int i = 1;
            int j = 0;

            ObjectId id = ObjectId.Null;
            foreach (var file in fileNames)
            {
                Program.AnpProgressBar.SetProgressBarValue(i);
                Program.AnpProgressBar.SetProgressBarValue2(i);

                string sFileName = file;

                // For the second file in the list, j is 1, so the outputs are cloud_1.xyz,
                // cloud_1.las, cloud_1.rcp and the folder "cloud_1 Support".
                string folderTemp = Path.Combine(Path.GetDirectoryName(file), "cloud data");
                sFileOutXyz = Path.Combine(folderTemp, "cloud_" + j + ".xyz");
                sFileOutLAS = Path.ChangeExtension(sFileOutXyz, "las");
                sFileOutRCP = Path.ChangeExtension(sFileOutXyz, "rcp");
                sFolderTemp = Path.Combine(folderTemp, "cloud_" + j + " Support");

                if (File.Exists(sFileOutXyz))
                {
                    File.Delete(sFileOutXyz);
                }

                if (File.Exists(sFileOutLAS))
                {
                    File.Delete(sFileOutLAS);
                }

                if (File.Exists(sFileOutRCP))
                {
                    File.Delete(sFileOutRCP);
                }

                if (Directory.Exists(sFolderTemp))
                {
                    Directory.Delete(sFolderTemp, true);
                }

                // Creating the Support folder also creates "cloud data", which the StreamWriter
                // below needs to exist.
                Directory.CreateDirectory(sFolderTemp);

                using (var sw = new StreamWriter(sFileOutXyz))
                {
                    bool isUtm;
                    string utmZone;
                    string cPrj;
                    if (!AnGdalNet.AnGdalNet.GetIsUTMRaster(file, out isUtm, out utmZone, out cPrj))
                    {
                        throw new Exception("Error on get if raster is UTM");
                    }

                    // A raster that GetIsUTMRaster reports as not UTM, but with a zone from 1 to
                    // 60, is reprojected into a "data_utm" folder beside the source, and that copy
                    // becomes the file read for XYZ.
                    if (!isUtm && int.TryParse(utmZone, out var zone) && zone >= 1 && zone <= 60)
                    {
                        // WGS 84 UTM north codes are "326" plus the zone in two digits. Example:
                        // zone 33 gives EPSG 32633 and zone 5 gives EPSG 32605.
                        sEpsg = "326" + utmZone.PadLeft(2, '0');

                        string folderReProj = Path.Combine(Path.GetDirectoryName(file), "data_utm");
                        if (!Directory.Exists(folderReProj))
                        {
                            Directory.CreateDirectory(folderReProj);
                        }

                        string fileOutReproj = Path.Combine(Path.GetFullPath(folderReProj), Path.GetFileName(file));

                        if (!ReProjectRasterToUTM(file, fileOutReproj, cPrj, sEpsg))
                        {
                            throw new Exception("Error on re project into UTM");
                        }

                        sFileName = fileOutReproj;
                    }

                    // The XYZ text is streamed straight into the open writer, so the file is
                    // complete only after this using block closes.
                    if (!AnGdalNet.AnGdalNet.FromDSMToXYZ(sFileName, sw))
                    {
                        throw new Exception("Error on get XYZ");
                    }
                }

                // sEpsg is set only on the reprojection branch; when set, its number is passed to
                // TiffLayerSetUtmZone.
                if (!String.IsNullOrEmpty(sEpsg))
                {
                    if (TiffLayerSetUtmZone(int.Parse(sEpsg)) != AnpCommon.Status.Ok)
                    {
                        throw new Exception("Error on set UTM Zone");
                    }
                }

                if (!File.Exists(sFileOutXyz))
                {
                    throw new Exception(AnGdalNet.AnGdalNet.LastError);
                }

                _ = new FileInfo(sFileOutXyz).Length;

                if (!File.Exists(sFileOutXyz))
                {
                    throw new Exception(AnGdalNet.AnGdalNet.LastError);
                }

                if (!FromXyzToLAS(sFileOutXyz, sFileOutLAS))
                {
                    throw new Exception("Error on get las");
                }

                // Any existing RCP is removed so the file attached below comes from this run's LAS
                // conversion.
                string sFileRcp = Path.ChangeExtension(sFileOutXyz, "rcp");
                if (File.Exists(sFileRcp))
                {
                    File.Delete(sFileRcp);
                }

                Program.AnpProgressBar.SetProgressBarValue(i + 1);
                Program.AnpProgressBar.SetProgressBarValue2(i + 1);

                if (AnpCloudPointsMng.DoLas57ToRcp(sFileOutLAS))
                {
                    Program.AnpProgressBar.SetProgressBarValue(i + 2);
                    Program.AnpProgressBar.SetProgressBarValue2(i + 2);

                    // Each cloud is attached at the drawing origin on layer ANP_CLOUD; id keeps
                    // the last attached cloud for the zoom after the loop.
                    if (!AnpCloudPointsMng.AttachClouds(sFileOutRCP, Point3d.Origin, out id, "ANP_CLOUD", 1, 0))
                    {
                        throw new Exception("Error on attach Cloud");
                    }

                    File.Delete(sFileOutXyz);
                    File.Delete(sFileOutLAS);
                }
                else
                {
                    throw new Exception("Error on get rcp");
                }

                i += 1;
                j++;
            }

            // Only the last attached cloud is zoomed to; with several files the earlier clouds may
            // be outside the view.
            ZoomToEntity(id, 10);

            return true;
        }
        catch (Exception ex)
        {
            LastError = ex.Message;
            return false;
        }
        finally
        {
            // Hide runs on success and on every thrown error, so the progress bar never stays on
            // screen.
            Program.AnpProgressBar?.Hide();
        }
    }

    /// <summary>
    /// Runs the point-cloud converter executable silently to open the XYZ file and save it as LAS,
    /// and judges success only by the LAS file existing afterwards.
    /// </summary>
    public static bool FromXyzToLAS(string csFileXYZ, string csFileLAS)
    {
        try
        {
            if (string.IsNullOrEmpty(csFileXYZ) || string.IsNullOrEmpty(csFileLAS))
            {
                return false;
            }

            // An older LAS is deleted first so the existence check below cannot pass on a file
            // left from an earlier run.
            if (File.Exists(csFileLAS))
            {
                File.Delete(csFileLAS);
            }

            string cConsoleCloudCompare = "C:\\Melbelix Group\\converter\\cc\\CloudCompare.exe";
     
            // -O opens the input, -C_EXPORT_FMT LAS sets the save format, and -SAVE_CLOUDS FILE
            // gives the output name, quoted twice so paths with spaces survive.
            string cParServ = string.Format("-SILENT -O \"{0}\" -C_EXPORT_FMT LAS -SAVE_CLOUDS FILE \"'{1}'\"", csFileXYZ, csFileLAS);

            AnpUtil.LaunchProcessWait(Path.GetDirectoryName(cConsoleCloudCompare), cConsoleCloudCompare, cParServ, out string sOutput, out string sError, true);

            if (!File.Exists(csFileLAS))
            {
                return false;
            }

            return true;
        }
        catch (Autodesk.AutoCAD.Runtime.Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Runs the FILLET command on the first two ids in the list with the given radius; ids after
    /// the second are ignored and fewer than two fail with LastError set.
    /// </summary>
    internal static bool FilletEnts(List<ObjectId> cEntityIdList, double filletRadius)
    {
        try
        {
            if (cEntityIdList.Count < 2)
            {
                throw new System.Exception("Invalid ents");
            }

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            using (doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                    tr.Commit();
                    var oscList = new ObjectIdCollection();
                    oscList.Add(cEntityIdList[0]);
                    oscList.Add(cEntityIdList[1]);
                    var objAr = new ObjectId[oscList.Count];
                    oscList.CopyTo(objAr, 0);
                    var ss = Autodesk.AutoCAD.EditorInput.SelectionSet.FromObjectIds(objAr);
                    // Filletrad sets the drawing's fillet radius, which the FILLET command then
                    // uses.
                    doc.Database.Filletrad = filletRadius;
                    ed.Command("_.FILLET", "", ss, "");
                }
            }

            return true;
        }
        catch (System.Exception ex)
        {
            LastError = ex.Message;
            return false;
        }
    }

    /// <summary>
    /// Shortens a path for display by cutting the middle of the directory and keeping the file name
    /// whole. Example: maxLength 20 and "C:\data\projects\site\cloud.las" give directoryLength 20 −
    /// 9 − 3 = 8, so 4 characters from each end of the directory remain: "C:\d...site\cloud.las".
    /// The result can therefore still be longer than maxLength.
    /// </summary>
    public static string ShortenPath(string fullPath, int maxLength)
    {
        if (string.IsNullOrEmpty(fullPath) || fullPath.Length <= maxLength)
            return fullPath;

        string directory = Path.GetDirectoryName(fullPath) ?? string.Empty;
        string fileName = Path.GetFileName(fullPath) ?? string.Empty;

        if (directory.Length + fileName.Length + 3 <= maxLength)
            return directory + "\\" + fileName;

        // The file name gets at most half of maxLength; the 3 reserved characters are for the
        // "..." marker.
        int fileNameLength = Math.Min(fileName.Length, maxLength / 2);
        int directoryLength = maxLength - fileNameLength - 3;

        string shortenedDirectory = directory.Length > directoryLength
            ? directory.Substring(0, directoryLength / 2) + "..." + directory.Substring(directory.Length - directoryLength / 2)
            : directory;

        return shortenedDirectory + "\\" + fileName;
    }

    /// <summary>
    /// Copies an XYZ text file while thinning it to every nFactor-th accepted line, and when dMin
    /// differs from dMax also keeping only lines whose third field lies in [dMin, dMax]. With
    /// nFactor 3 the 3rd, 6th, 9th… accepted lines are written; nFactor of 1 or less writes every
    /// accepted line.
    /// </summary>
    internal static bool CloudSimplify(string inputFilePath, string outputFilePath, int nFactor, double dMin = 0, double dMax = 0)
    {
        try
        {
            long nPoints = 0;

            if (!File.Exists(inputFilePath))
            {
                throw new Exception("\n File not found:" + inputFilePath);
            }

            bool bFilter = false;
            // Equal bounds, including the default 0 and 0, turn the Z filter off.
            if (dMin != dMax)
            {
                bFilter = true;
            }

            char cSeparator = ' ';

            using (StreamReader reader = new StreamReader(inputFilePath))
            {
                using (var writer = new StreamWriter(outputFilePath))
                {
                    int i = 0;
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // A line with fewer than three space-separated fields is split again on
                        // tab. Lines with fewer than three fields either way are skipped.
                        var x = line.Split(' ');
                        if (x.Length < 3)
                        {
                            cSeparator = '\t';
                            x = line.Split(cSeparator);
                            if (x.Length < 3)
                            {
                                continue;
                            }
                        }

                        if (bFilter)
                        {
                            // When filtering, a line whose Z does not parse in the current culture
                            // is dropped and does not advance the counter.
                            if (double.TryParse(x[2], out double dZ))
                            {
                                if (dZ >= dMin && dZ <= dMax)
                                {
                                    i++;
                                    if (nFactor > 1)
                                    {
                                        if (i % nFactor == 0)
                                        {
                                            nPoints++;
                                            writer.WriteLine(line);
                                        }
                                    }
                                    else
                                    {
                                        nPoints++;
                                        writer.WriteLine(line);
                                    }
                                }
                            }
                        }
                        else
                        {
                            i++;
                            if (nFactor > 1)
                            {
                                if (i % nFactor == 0)
                                {
                                    nPoints++;
                                    writer.WriteLine(line);
                                }
                            }
                            else
                            {
                                nPoints++;
                                writer.WriteLine(line);
                            }
                        }
                    }
                }
            }

            WriteMessage("\nProcessed " + nPoints + " points");
            return true;
        }
        catch (Exception ex)
        {
            WriteMessage(ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Returns the single most frequent value, comparing doubles by exact equality. Example: {1, 2,
    /// 2, 3} gives 2, while {1, 1, 2, 2} throws because two values share the top count; null or
    /// empty input also throws.
    /// </summary>
    private static double CalcolaModalita(IEnumerable<double> valori)
    {
        if (valori == null || !valori.Any())
            throw new InvalidOperationException("Il set di valori è vuoto o nullo.");

        var conteggi = new Dictionary<double, int>();
        foreach (var valore in valori)
        {
            if (conteggi.ContainsKey(valore))
                conteggi[valore]++;
            else
                conteggi[valore] = 1;
        }
        int occorrenzaMassima = conteggi.Values.Max();
        var modalita = conteggi
            .Where(f => f.Value == occorrenzaMassima)
            .Select(f => f.Key)
            .ToList();

        // After this check exactly one value remains, so Last() returns it.
        if (modalita.Count > 1)
            throw new InvalidOperationException("Esistono più modalità (valori con la stessa frequenza massima).");

        return modalita.Last();
    }

    /// <summary>
    /// Picks a representative height as the most frequent Z after two filters, returning false when
    /// the list is empty or no Z passes the first filter. dOutLier serves both as the exclusive
    /// lower Z bound and as the z-score limit.
    /// </summary>
    public static bool CalcZFromVector(List<Point3d> coordinateList, double dOutLier, double dLevelMax, out double dQ)
    {
        dQ = 0;
        if (coordinateList.Count == 0)
        {
            return false;
        }

        List<double> zList = [];

        foreach (var point in coordinateList)
        {
            // Both bounds are exclusive: a Z equal to dOutLier or dLevelMax is dropped.
            if (point.Z > dOutLier && point.Z < dLevelMax)
            {
                zList.Add(point.Z);
            }
        }

        if (zList.Count == 0)
        {
            return false;
        }

        double mean = zList.Average();
        // Population standard deviation. Example: Z values {10, 10, 11, 50} give mean 20.25 and
        // stdDev about 17.18.
        double stdDev = Math.Sqrt(zList.Average(v => Math.Pow(v - mean, 2)));
        // Continuing the example with dOutLier 2, every z-score (0.60, 0.60, 0.54, 1.73) is below
        // 2, and 10 wins with two occurrences. Ties go to the value seen first. When all Z are
        // equal, stdDev is 0, each ratio is NaN, nothing passes, and dQ ends as 0 while true is
        // still returned.
        double z = zList
            .Where(z => Math.Abs(z - mean) / stdDev < dOutLier)
            .GroupBy(z => z)
            .OrderByDescending(g => g.Count())
            .FirstOrDefault()?.Key ?? 0;

        dQ = z;

        return true;
    }

    /// <summary>
    /// Appends to the caller's list (it is not cleared) one point per line whose first three space-
    /// or tab-separated fields parse as doubles in the current culture. Extra fields such as
    /// colours are ignored, and other lines are skipped.
    /// </summary>
    internal static bool LoadCloudFast(string inputFilePath, ref List<Point3d> points)
    {
        try
        {
            if (!File.Exists(inputFilePath))
            {
                throw new Exception("\n File not found:" + inputFilePath);
            }

            char cSeparator = ' ';

            using (StreamReader reader = new StreamReader(inputFilePath))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var x = line.Split(' ');
                    if (x.Length < 3)
                    {
                        cSeparator = '\t';
                        x = line.Split(cSeparator);
                        if (x.Length < 3)
                        {
                            continue;
                        }
                    }

                    if (double.TryParse(x[0], out double dX) && double.TryParse(x[1], out double dY) && double.TryParse(x[2], out double dZ))
                    {
                        points.Add(new Point3d(dX, dY, dZ));
                    }
                }
            }
            return true;

        }
        catch (Exception ex)
        {
            WriteMessage(ex.Message);
            return false;
        }
    }
    
    /// <summary>
    /// Even-odd ray test on X and Y only: each edge crossed by a horizontal ray from the point
    /// toward +X flips the result. The ring may be open or closed.
    /// </summary>
    public static bool IsPointInPolygon(double x, double y, List<Point3d> polygon)
    {
        bool isInside = false;
        int numberOfPoints = polygon.Count;

        for (int i = 0, j = numberOfPoints - 1; i < numberOfPoints; j = i++)
        {
            double xi = polygon[i].X, yi = polygon[i].Y;
            double xj = polygon[j].X, yj = polygon[j].Y;

            // The first condition is false for horizontal edges (yi equal to yj), so the division
            // below never runs with a zero denominator.
            bool intersect = ((yi > y) != (yj > y)) &&
                         (x < (xj - xi) * (y - yi) / (yj - yi) + xi);
            if (intersect)
                isInside = !isInside;
        }

        return isInside;
    }

    /// <summary>
    /// Appends to pointsOut, in their original order, the points of the list that lie inside the
    /// polygon. A bounding-box check rejects far points cheaply before the full test. An empty
    /// polygon makes Min throw.
    /// </summary>
    public static void CheckPointsInPolygon(List<Point3d> points, List<Point3d> polygon, List<Point3d> pointsOut)
    {
        // Calculate the bounding box of the polygon
        double minX = polygon.Min(p => p.X);
        double minY = polygon.Min(p => p.Y);
        double maxX = polygon.Max(p => p.X);
        double maxY = polygon.Max(p => p.Y);

        // Preallocate the result list with the same count as points
        var results = new List<bool>(points.Count);

        // Check each point
        foreach (var point in points)
        {
            // Check if the point is within the bounding box of the polygon
            if (point.X < minX || point.X > maxX || point.Y < minY || point.Y > maxY)
            {
                // If the point is outside the bounding box, it cannot be inside the polygon
                results.Add(false);
                continue;
            }

            // Perform the point-in-polygon test
            results.Add(AnpUtil.PointInPolygonEx(point, polygon));
        }

        // results has one entry per point in the same order, so index i refers to points[i].
        for (int i = 0; i < results.Count; i++)
        {
            if (results[i])
            {
                pointsOut.Add(points[i]);
            }
        }

        results.Clear();
    }

    /// <summary>
    /// Writes one "X Y Z" line per point, with coordinates formatted in the current culture.
    /// bDummyColor adds a fixed grey RGB triple to each line.
    /// </summary>
    internal static bool SaveXYZ(List<Point3d> points, string filePath, bool bDummyColor = false)
    {
        try
        {
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                foreach (var point in points)
                {
                    if (bDummyColor)
                    {
                        writer.WriteLine($"{point.X} {point.Y} {point.Z} 203 204 199");
                    }
                    else
                    {
                        writer.WriteLine($"{point.X} {point.Y} {point.Z}");
                    }
                }
            }

            return true;
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
            LastError = ex.Message;

            return false;
        }
    }

    /// <summary>
    /// Sends ESC to cancel any running command, then queues the given command with the "_." prefix,
    /// which asks for the built-in, non-localized command. It returns true once both strings are
    /// queued, without checking whether the command exists.
    /// </summary>
    public static bool IsCommandAvailable(string commandNameUppercase)
    {
        try
        {
            Document document = ZenriTra.Program.AnpDocument.ActiveDocument;
            using (document.LockDocument())
            {
                _ = document.Editor;
                // The string is queued, not run now, so the ESC reaches the command line after the
                // current code returns and before the command queued next.
                document.SendStringToExecute("\u001b", true, false, true);
            }
            using (document.LockDocument())
            {
                _ = document.Editor;
                document.SendStringToExecute("_." + commandNameUppercase + " ", false, false, false);
            }
            return true;
        }
        catch (Autodesk.AutoCAD.Runtime.Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Does nothing when no document is active.
    /// </summary>
    public static void SendEsc()
    {
        Document acDoc = Application.DocumentManager.MdiActiveDocument;
        if(acDoc!=null)
            acDoc.SendStringToExecute("\u001b",true, false, true);
    }

    /// <summary>
    /// Queues a NETLOAD of the assembly through an AutoLISP command call. true means the request
    /// was queued, not that the assembly loaded.
    /// </summary>
    public static bool Netload(string dllPath)
    {
        if (!File.Exists(dllPath)) return false;
        Document acDoc = Application.DocumentManager.MdiActiveDocument;
        if (acDoc == null) return false;
        // Backslashes are doubled because the path goes inside an AutoLISP string literal, where a
        // backslash escapes the next character: C:\a\b.dll becomes C:\\a\\b.dll.
        dllPath = dllPath.Replace(@"\", @"\\");
        acDoc.SendStringToExecute("(command \"_.NETLOAD\" \"" + dllPath + "\") ", true, false, true);
        return true;
    }
}
