using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Newtonsoft.Json.Linq;
using System.Text;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using GeoTileTransform.MercatorProjection;

using ZenriTra.Class.AcadUtility;

namespace ZenriTra.Class.Utility
{
    /// <summary>
    /// Gestisce il TILE e conversione da CRS proiettato a Sferico
    /// 
    /// </summary>
    public static class AnpTileMng
    {
        private static List<string> m_cListParam = new List<string>();
        private static List<string> m_cListOut = new List<string>();

        private static string m_csFuso;

        private static string m_csEst;
        private static string m_csNord;
        private static string m_csLine5;
        private static string m_csLine6;
        private static string m_csLat;
        private static string m_csLatMax;
        private static string m_csLong;
        private static string m_csLongMax;
        private static string m_csOrto;

        private static int m_nZoomFrom = 14;
        private static int m_nZoomTo = 20;

        private static string m_csZipFile;


        private static string csConverterFolder = @"C:\Melbelix Group\Converter";

        private static string csGTiff2Tiles = @"C:\Melbelix Group\Converter\tiler\GTiff2Tiles.Console.exe";
        private static string csGTiff2TilesLog = @"C:\Melbelix Group\Converter\tiler\GTiff2Tiles.log.txt";


        /// <summary>
        /// Entry point for one placed orthophoto: it ensures georeference files exist, converts
        /// JPEG to TIFF, reads the corner coordinates, then tiles the TIFF. Result is true only
        /// when every step succeeds. FinishThread is set on every return, failed steps included.
        /// </summary>
        public static AnpImageResponse ProcessOrthoPhoto(RasterImage cOrthoPhoto, out string csOutputDir, out string csErrorMessage)
        {
            csErrorMessage = "Success";
            csOutputDir = string.Empty;

            string csJPG_NAME = cOrthoPhoto.Path;
            string csTiffFile = string.Empty;

            // define response
            AnpImageResponse cResResult = new AnpImageResponse
            {
                Result = false,
                FinishThread = false
            };

            try
            {
                // check if image is a jpg/jpeg file
                string csFileExt = Path.GetExtension(csJPG_NAME).ToLowerInvariant();

                // The extension is lower-cased first, so ".jpg" and ".jpeg" in any case take the
                // conversion path. Any other extension is tiled from the original path.
                if (csFileExt == ".jpg" || csFileExt == ".jpeg")
                {
                    // Verify that world file exists
                    string csDirectory = Path.GetDirectoryName(csJPG_NAME);
                    string csFileNameWithoutExt = Path.GetFileNameWithoutExtension(csJPG_NAME);
                    string csWorldFile = Path.Combine(csDirectory, csFileNameWithoutExt + ".jgw");

                    // A JPEG world file may be named .jgw or .wld. The .jgw name is tried first,
                    // and .wld is used only when .jgw is absent.
                    if (!File.Exists(csWorldFile))
                    {
                        csWorldFile = Path.Combine(csDirectory, csFileNameWithoutExt + ".wld");
                    }

                    // Georeferenzia l'immagine se il world file manca
                    if (!File.Exists(csWorldFile))
                    {
                        // The return value is not checked. If writing the files fails here,
                        // GetOrthoInfo below finds no world file and the run stops there.
                        GeoreferenziaImmagine(cOrthoPhoto);
                    }

                    // Converti JPEG → TIF
                    if (!AnpPromptMng.ConvertJpg2Tif(csJPG_NAME, out csTiffFile))
                    {
                        csErrorMessage = "Error on Convert jpg orthophoto data.";
                        cResResult.Result = false;
                        cResResult.FinishThread = true;
                        return cResResult;
                    }

                    // Il resto del codice usa il file convertito
                    csJPG_NAME = csTiffFile;
                }

                // Retrieve the information from the AutoCAD entity
                if (!GetOrthoInfo(cOrthoPhoto))
                {
                    csErrorMessage = "Error on retrieve orthophoto data.";
                    cResResult.Result = false;
                    cResResult.FinishThread = true;
                    return cResResult;
                }

                // Ottieni bounds dall'entity AutoCAD (non dal file raster raw)
                Point3d bottomRight = cOrthoPhoto.Bounds.Value.MaxPoint;
                Point3d topLeft = cOrthoPhoto.Bounds.Value.MinPoint;

                // perform the transformation using the converted file
                if (!GeoTileTransform(csJPG_NAME, bottomRight, topLeft,  
                        out csOutputDir))
                {
                    csErrorMessage = "Error on orthophoto tile transform.";
                    cResResult.FinishThread = true;
                    return cResResult;
                }

                cResResult.Result = true;
                cResResult.FinishThread = true;
                return cResResult;

            }
            catch
            {
                cResResult.Result = false;
                cResResult.FinishThread = true;
                return cResResult;
            }
        }
        /// <summary>
        /// 
        /// STEP 0
        /// 
        /// Georeferenzia l'ortofoto scrivendo i file .jgw, .prj e .aux.xml
        /// 
        /// </summary>
        private static bool GeoreferenziaImmagine(RasterImage cOrthoPhoto)
        {
            try
            {
                // Ottieni la matrice di trasformazione
                Matrix3d modelTransform = cOrthoPhoto.PixelToModelTransform;

                // Ottieni le dimensioni dell'immagine (bounding box) in coordinate modello
                Point3d minPoint = cOrthoPhoto.GeometricExtents.MinPoint; // Angolo basso-sinistro
                Point3d maxPoint = cOrthoPhoto.GeometricExtents.MaxPoint; // Angolo alto-destra

                // Despite its name, this point has minimum X and maximum Y, which is the
                // upper-left corner. World files anchor their last two lines on that corner.
                Point3d bottomLeft = new Point3d(minPoint.X, maxPoint.Y, 0.0);

                // Calcola i parametri del file .jgw
                double pixelSize = modelTransform.CoordinateSystem3d.Xaxis.X;      // Dimensione pixel in X

                // Genera il file .jgw
                string csOrthoPath = Path.Combine(Path.GetDirectoryName(cOrthoPhoto.Path),
                    Path.GetFileNameWithoutExtension(cOrthoPhoto.Path));

                using (StreamWriter writer = new StreamWriter(csOrthoPath + ".jgw"))
                {
                    writer.WriteLine(pixelSize.ToString());   // Valore in A
                    writer.WriteLine("0.0000000000");   // B (rotazione, solitamente 0)
                    writer.WriteLine("0.0000000000");   // C (rotazione, solitamente 0)
                    // Written negative so that row numbers increase southward. For example, a size
                    // of 0.2 gives -0.2.
                    writer.WriteLine("-" + pixelSize.ToString());   // D
                    writer.WriteLine(bottomLeft.X.ToString());   // X angolo sinistro
                    writer.WriteLine(bottomLeft.Y.ToString());   // Y angolo alto
                }

                // ### GENERAZIONE FILE .AUX.XML
                int nEPSG;
                if (!AnpPromptMng.ZoneLoad(out nEPSG, true))
                {
                    return false;
                }

                // The WKT is fetched for the zone EPSG just chosen by the user and is written
                // verbatim into the .prj file. GetRasterFuso later reads the zone back from that
                // file.
                AnpPromptMng.GetSRSInfoByUtm(nEPSG.ToString(), out string csWKT, true);

                // ### PRJ FILE
                using (StreamWriter sw = new StreamWriter(csOrthoPath + ".prj"))
                {
                    sw.WriteLine(csWKT);
                }

                // calcolo del file .aux.xml
                if (!AnpPromptMng.CreateAuxFile(cOrthoPhoto.Path, out string csOutFile))
                {
                    return false;
                }
                // The EPSG code passed here follows the nEPSG value chosen above.
                if (!AnpPromptMng.VerifyAndCompleteAuxFile(cOrthoPhoto.Path, csOutFile, nEPSG.ToString()))
                {
                    return false;
                }

                return true;

            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 
        /// STEP 1
        /// 
        /// Ritaglio ortofoto con GTiff2Tiles.
        /// 
        /// GTiff2Tiles è un tool interno a Geotile Transform
        /// 
        /// </summary>
        private static bool GeoTileTransform(string csOrthoPhoto, Point3d cMaxPoint, Point3d cMinPoint, 
            out string csOutputDir)
        {
            csOutputDir = string.Empty;

            try
            {
                string csRastr = Path.GetFileNameWithoutExtension(csOrthoPhoto);
                csOutputDir = Path.GetDirectoryName(csOrthoPhoto) + "\\GeoTile " + csRastr;

                if (Directory.Exists(csOutputDir))
                {
                    DirectoryInfo cDInfo = new DirectoryInfo(csOutputDir);
                    // The read-only flag is cleared before the recursive delete.
                    cDInfo.Attributes = (cDInfo.Attributes & ~FileAttributes.ReadOnly); // Remove read-only attribute
                    cDInfo.Delete(true); // Delete folder and all of its contents
                }
                Directory.CreateDirectory(csOutputDir);

                // Crea cartella temporanea per output
                string csOutTempStarextiler = Path.Combine(csConverterFolder, "temp");

                // The temp folder under the converter folder is emptied before each run and
                // removed after it, so it holds only the current run's intermediate files.
                if (Directory.Exists(csOutTempStarextiler))
                {
                    DirectoryInfo cDInfo = new DirectoryInfo(csOutTempStarextiler);
                    cDInfo.Attributes = (cDInfo.Attributes & ~FileAttributes.ReadOnly); // Remove read-only attribute
                    cDInfo.Delete(true); // Delete folder and all of its contents
                }
                Directory.CreateDirectory(csOutTempStarextiler);

                // Parametri per GTiff2Tiles.Console.exe:
                // -t cartella temporanea, -i ortofoto, -o cartella di output, --minz/--maxz livelli di zoom
                string csParam = $"--tms false -c mercator --interpolation linear --threads 10 -t \"{csOutTempStarextiler}\" -i \"{csOrthoPhoto}\" -o \"{csOutputDir}\" --minz {m_nZoomFrom} --maxz {m_nZoomTo}";

                // Esecuzione con redirect log
                Process cProcess = new Process();

                cProcess.StartInfo.Verb = "runas";
                cProcess.StartInfo.FileName = csGTiff2Tiles;
                // UseShellExecute must be false for standard output to be redirected.
                cProcess.StartInfo.UseShellExecute = false;
                cProcess.StartInfo.CreateNoWindow = true;
                cProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                cProcess.StartInfo.Arguments = csParam;

                // Abilita redirect output standard
                cProcess.StartInfo.RedirectStandardOutput = true;

                // Esecuzione

                cProcess.Start();

                // Cattura e salva l'output in tempo reale
                using (StreamWriter writer = new StreamWriter(csGTiff2TilesLog))
                {
                    // Standard output is drained to the end before WaitForExit. Waiting first
                    // could block forever once the pipe buffer fills, because the tiler would
                    // stall on its writes.
                    while (!cProcess.StandardOutput.EndOfStream)
                    {
                        string line = cProcess.StandardOutput.ReadLine();
                        writer.WriteLine(line);
                    }
                }

                // The tiler's exit code is examined after the temp folder is removed. A nonzero
                // code means the tiling failed.
                cProcess.WaitForExit();

                // Rimuovi file temporanei
                if (Directory.Exists(csOutTempStarextiler))
                {
                    DirectoryInfo cDInfo = new DirectoryInfo(csOutTempStarextiler);
                    cDInfo.Attributes = (cDInfo.Attributes & ~FileAttributes.ReadOnly); // Remove read-only attribute
                    cDInfo.Delete(true); // Delete folder and all of its contents
                }

                if (cProcess.ExitCode != 0)
                    return false;

                // Creazione geodata.dat utilizzando la bounding box dell'immagine
                using (var geoPointsFile = new StreamWriter(csOutputDir + "\\geodata.dat"))
                {
                    // Salvataggio dei livelli di zoom
                    geoPointsFile.WriteLine(m_nZoomFrom.ToString());
                    geoPointsFile.WriteLine(m_nZoomTo.ToString());

                    // Polilinea tra i vertici della bounding box
                    Polyline polyline = AnpPolylineMng.CreatePolyFromArrays(
                        new List<Point3d>() { cMinPoint, cMaxPoint }, string.Empty, false);

                    Point3d centerPoint = polyline.GetPointAtDist(polyline.Length / 2);

                    // An EPSG of 0 is treated the same as a cancelled zone prompt. The method
                    // returns false and leaves geodata.dat incomplete.
                    if (!AnpPromptMng.ZoneLoad(out int nEpsg, true) || nEpsg == 0)
                        return false;

                    // Imposto gli identificativi dei sistemi di riferimento
                    AnpPromptMng.ExportSetEnvironment(nEpsg, AnpPromptMng.WGS84_EPSG);

                    // Convertio il punto
                    AnpPromptMng.ExportConvert(cMinPoint.X, cMinPoint.Y, out double nEst, out double nNord);

                    // Salvo il punto di topLeft
                    geoPointsFile.WriteLine(nNord);
                    geoPointsFile.WriteLine(nEst);

                    // Salvo il punto di bottomRight
                    AnpPromptMng.ExportConvert(cMaxPoint.X, cMaxPoint.Y, out nEst, out nNord);
                    geoPointsFile.WriteLine(nNord);
                    geoPointsFile.WriteLine(nEst);
                    // Close is redundant inside the using block, but harmless.
                    geoPointsFile.Close();
                }

                return true;
            }
            catch
            {
                return false;
            }
            
        }

        /// <summary>
        /// 
        /// Legge il World File dell'immagine (.tfw, .jgw o .wld) per ottenere i parametri di trasformazione affine.
        /// 
        /// </summary>
        private static bool GetOrthoInfo(RasterImage cOrthoPhoto)
        {
            try
            {
                string fileOrthoPhoto = cOrthoPhoto.Path;
                string originalExtension = Path.GetExtension(fileOrthoPhoto).ToLowerInvariant();
                // The path is stored so that GeoZipCreation can name the zip after the image.
                m_csOrto = fileOrthoPhoto;

                // STEP 0 - Recupero fuso
                if (!GetRasterFuso(fileOrthoPhoto))
                {
                    return false;
                }

                // STEP 2 - Determina percorso World File
                // Per file JPG/JPEG → Usa .jgw (world file specifico per JPEG)
                // Per file TIF/TIFF → Usa .tfw (world file standard per GeoTIFF)
                string worldFileExt = ".tfw"; // Default per file TIF
                // For any extension other than JPEG, the .tfw name is used.
                string fileWorld = Path.GetDirectoryName(fileOrthoPhoto) + "\\" + Path.GetFileNameWithoutExtension(fileOrthoPhoto) + worldFileExt;
                if (originalExtension == ".jpg" || originalExtension == ".jpeg")
                {
                    worldFileExt = ".jgw";
                    fileWorld = Path.GetDirectoryName(fileOrthoPhoto) + "\\" + Path.GetFileNameWithoutExtension(fileOrthoPhoto) + worldFileExt;

                    // Alternativa: prova anche .wld se .jgw non esiste
                    if (!File.Exists(fileWorld))
                    {
                        worldFileExt = ".wld";
                        fileWorld = Path.GetDirectoryName(fileOrthoPhoto) + "\\" + Path.GetFileNameWithoutExtension(fileOrthoPhoto) + worldFileExt;
                    }
                }

                // STEP 3 - Verifica esistenza world file
                if (File.Exists(fileWorld))
                {
                    // STEP 4 - Leggi coefficienti dal world file
                    StreamReader work = new StreamReader(fileWorld);
                    string _Line1 = work.ReadLine(); //pixel x size
                    string _Line2 = work.ReadLine(); //rotation 1
                    string _Line3 = work.ReadLine(); //rotation 2
                    string _Line4 = work.ReadLine(); //pixel Y size (NOTE: sempre negativo in World File)
                    m_csLine5 = work.ReadLine(); //X Offset
                    m_csLine6 = work.ReadLine(); //Y Offset
                    
                    // STEP 5 - Calcola coordinate LOWER RIGHT
                    m_csEst = (Convert.ToDouble(m_csLine5) + (cOrthoPhoto.Width * Convert.ToDouble(_Line1)) + (cOrthoPhoto.Height * Convert.ToDouble(_Line3))).ToString("f6");
                    // Y = F + height*E + width*D. For example, F=4500000, E=-0.2, height=500, D=0
                    // gives 4499900.000000. The file's second line is D and its third is B, which
                    // is why the lines look swapped.
                    m_csNord = (Convert.ToDouble(m_csLine6) + (cOrthoPhoto.Height * Convert.ToDouble(_Line4)) + (cOrthoPhoto.Width * Convert.ToDouble(_Line2))).ToString("f6");
                    // The reader is closed only when parsing succeeds. A format exception skips
                    // this line and lands in the catch.
                    work.Close();

                    // By this point m_csEst, m_csNord, m_csLine5 and m_csLine6 are all set, and
                    // UpdateLatLong needs every one of them.
                    UpdateLatLong();
                }
                else
                {
                    // World File non trovato
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        private static bool GetRasterFuso(string csOrthoPhoto)
        {
            try
            {
                // 1 - Recupero CRS dal file .prj (Melbelix.Raster)
                string csXmlFile = Path.GetDirectoryName(csOrthoPhoto)
                    + "\\" + Path.GetFileNameWithoutExtension(csOrthoPhoto) + ".prj";

                string csRes = string.Empty;

                // The zone is looked up in this order: .prj beside the image, then
                // <image>.aux.xml, then gdalinfo, then the user prompt.
                if (File.Exists(csXmlFile))
                {
                    StreamReader cReader = new StreamReader(csXmlFile);
                    csRes = cReader.ReadToEnd();
                    cReader.Close();
                }
                // 2 - Recupero CRS dal file .aux.xml - Vecchio tipo
                else
                {
                    string csAuxRasterAttr = csOrthoPhoto + ".aux.xml";

                    if (File.Exists(csAuxRasterAttr)) // get WKT
                    {
                        //Open the XML File
                        csRes = ReadAuxXml(csAuxRasterAttr);
                    }
                    else // compute WKT with gdalinfo
                    {
                        csRes = GetGdalInfo(csOrthoPhoto);
                    }
                }
                
                if (!string.IsNullOrEmpty(csRes))
                {
                    int nIdx = csRes.IndexOf("UTM zone");
                    if (nIdx == -1)
                        return false;

                    // Nine characters skip "UTM zone " and the next three are kept. For example,
                    // "UTM zone 33N" gives "33N". If fewer than three characters follow, Substring
                    // throws and the method returns false.
                    nIdx = nIdx + 9;
                    m_csFuso = csRes.Substring(nIdx, 3);
                }
                else
                {
                    if (!AnpPromptMng.ZoneLoad(out int nEpsg, true) || nEpsg <= 0)
                        return false;
                    // This keeps the zone digits only for 326xx codes. For example, 32633 gives
                    // "33". Other codes pass through unchanged, and every "326" in the string is
                    // removed.
                    m_csFuso = nEpsg.ToString().Replace("326", "");
                }

                return true;
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// 
        /// Obtains the WKT of the raster from the GDAL executable
        /// 
        /// </summary>
        private static string GetGdalInfo(string csOrthoPhoto)
        {
            try
            {
                string csConverterFolder = $@"C:\Melbelix Group\Converter";
                Directory.CreateDirectory(csConverterFolder);

                string csCmdExec = $@"{csConverterFolder}\gdalinfo.bat";
                string csAuxXmlFile = $@"{csConverterFolder}\gdaldata.json";
                
                using (StreamWriter writer = new StreamWriter(csCmdExec))
                {
                    writer.WriteLine("setlocal");
                    // PROJ_LIB is set inside setlocal/endlocal, so it applies only to this batch
                    // run.
                    writer.WriteLine("set PROJ_LIB={0}\\gdal\\proj9\\share", csConverterFolder);
                    string csGdalInfoExe = string.Format("\"{0}\\gdal\\gdalinfo.exe\" ", csConverterFolder);

                    // Percent signs are doubled because cmd would otherwise expand them as
                    // variables inside the path.
                    writer.WriteLine(string.Format("{0} -json \"{1}\" > \"{2}\"",
                        csGdalInfoExe, csOrthoPhoto.Replace("%", "%%"), csAuxXmlFile));
                    writer.WriteLine("endlocal");
                }

                AnpUtil.LaunchProcessWait(csCmdExec, "", true);

                // Read CRS from JSON
                if (!File.Exists(csAuxXmlFile))
                    return null;

                string json = File.ReadAllText(csAuxXmlFile);
                JObject data = JObject.Parse(json);

                // A JSON file without coordinateSystem.wkt throws here. The catch then returns
                // null, and the temp JSON is left behind.
                string wkt = (string)data["coordinateSystem"]["wkt"];

                File.Delete(csAuxXmlFile);

                return wkt;
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                return null;
            }
        }
        public static string ReadAuxXml(string csAuxXml)
        {
            try
            {
                //ATTENZIONE: file generato da GDAL
                XmlTextReader reader = new XmlTextReader(csAuxXml)
                {
                    DtdProcessing = DtdProcessing.Ignore,
                    XmlResolver = null
                };

                string csValue = string.Empty;
                bool b = false;

                //parse the XML Document
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (reader.Name == "SRS")
                                b = true;
                            break;

                        case XmlNodeType.Text:
                            // Text is taken only between the SRS start and end tags. If there are
                            // several text nodes, the last one wins. Without an SRS element the
                            // result is an empty string.
                            if (b)
                                csValue = reader.Value;
                            break;

                        case XmlNodeType.EndElement:
                            if (reader.Name == "SRS")
                                b = false;
                            break;
                    }
                }

                return csValue;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 
        /// Recupera i valori in Lat, lon dell'ortofoto 
        /// in base al fuso.
        /// 
        /// </summary>
        private static void UpdateLatLong()
        {
            // Initially in Lat/Long for the Point of Origin in Ortho Photos Top Left Corner
            double Lat = 0.0;
            double Long = 0.0;

            double LatMax = 0.0;
            double LongMax = 0.0;

            // The first call converts the far corner computed in GetOrthoInfo. The second converts
            // the world-file origin, which is the upper-left pixel, into the Max fields.
            GTTransform.ToLatLon(Convert.ToDouble(m_csEst), Convert.ToDouble(m_csNord),
                m_csFuso, ref Lat, ref Long);
            m_csLat = Lat.ToString();
            m_csLong = Long.ToString();

            GTTransform.ToLatLon(Convert.ToDouble(m_csLine5), Convert.ToDouble(m_csLine6), 
                m_csFuso, ref LatMax, ref LongMax);
            m_csLatMax = LatMax.ToString();
            m_csLongMax = LongMax.ToString();
        }

        /// <summary>
        /// 
        /// Zippa l'orto trasformato
        /// 
        /// </summary>
        private static bool GeoZipCreation(string csGeoTileFolder)
        {
            try
            {
                // The zip is named after the image last processed by GetOrthoInfo. An existing zip
                // of that name is overwritten by File.Create.
                m_csZipFile = Path.GetDirectoryName(m_csOrto) + "\\" + 
                    Path.GetFileNameWithoutExtension(m_csOrto) + ".zip";

                CreateSample(m_csZipFile, csGeoTileFolder);
                return true;
            }
            catch
            {
                return false;
            }
        }
        // Create a SharpZipLib ZIP
        private static void CreateSample(string outPathname, string folderName)
        {
            var fsOut = File.Create(outPathname);
            var zipStream = new ZipOutputStream(fsOut);

            zipStream.SetLevel(9); //0-9, 9 being the highest level of compression

            // This setting will strip the leading part of the folder path in the entries, to
            // make the entries relative to the starting folder.
            int folderOffset = folderName.Length + (folderName.EndsWith("\\") ? 0 : 1);

            CompressFolder(folderName, zipStream, folderOffset);

            // This must be set before Close so that the file stream is closed and flushed along
            // with the zip.
            zipStream.IsStreamOwner = true; // Makes the Close also Close the underlying stream
            zipStream.Close();
        }
        // Recurses down the folder structure
        private static void CompressFolder(string path, ZipOutputStream zipStream, int folderOffset)
        {
            string[] files = Directory.GetFiles(path);

            for (int i = 0; i < files.Length; i++)
            {
                string filename = files[i];

                FileInfo fi = new FileInfo(filename);
                string entryName = filename.Substring(folderOffset); // Makes the name in zip based on the folder
                entryName = ZipEntry.CleanName(entryName); // Removes drive from name and fixes slash direction
                ZipEntry newEntry = new ZipEntry(entryName);
                newEntry.DateTime = fi.LastWriteTime; // Note the zip format stores 2 second granularity
                newEntry.Size = fi.Length;

                zipStream.PutNextEntry(newEntry);

                // Zip the file in buffered chunks
                // the "using" will close the stream even if an exception occurs
                byte[] buffer = new byte[4096];
                using (FileStream streamReader = File.OpenRead(filename))
                {
                    StreamUtils.Copy(streamReader, zipStream, buffer);
                }
                zipStream.CloseEntry();
            }

            string[] folders = Directory.GetDirectories(path);
            foreach (string folder in folders)
            {
                // The same offset is passed down, so entries in subfolders keep their relative
                // path under the root folder.
                CompressFolder(folder, zipStream, folderOffset);
            }
        }

        /// <summary>
        /// As in ProcessOrthoPhoto, FinishThread is set on every return, a failed zip included.
        /// </summary>
        internal static AnpImageResponse CreateZipFromFolder(string folderPath, string zipFilePath)
        {
            // define response
            AnpImageResponse cResResult = new AnpImageResponse
            {
                Result = false,
                FinishThread = false
            };

            try
            {
                // Registra le codifiche code page
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

                using (FileStream fsOut = File.Create(zipFilePath))
                using (ZipOutputStream zipStream = new ZipOutputStream(fsOut))
                {
                    zipStream.SetLevel(9); // 0-9, 9 massima compressione
                    // The +1 assumes folderPath has no trailing separator. Otherwise the first
                    // character of every entry name is cut off.
                    AddFolderToZip(folderPath, zipStream, folderPath.Length + 1);
                    zipStream.IsStreamOwner = true;
                }

                cResResult.Result = true;
                cResResult.FinishThread = true;

                return cResResult;
            }
            catch (Exception)
            {
                cResResult.Result = false;
                cResResult.FinishThread = true;

                return cResResult;
            }
        }

        private static void AddFolderToZip(string folderPath, ZipOutputStream zipStream, int folderOffset)
        {
            string[] files = Directory.GetFiles(folderPath);
            string[] directories = Directory.GetDirectories(folderPath);

            foreach (string filePath in files)
            {
                FileInfo fi = new FileInfo(filePath);

                // Nome nella zip, rimuovendo path base
                string entryName = filePath.Substring(folderOffset).Replace('\\', '/');

                ZipEntry entry = new ZipEntry(entryName)
                {
                    DateTime = fi.LastWriteTime,
                    Size = fi.Length
                };

                zipStream.PutNextEntry(entry);

                byte[] buffer = new byte[4096];
                using (FileStream fs = File.OpenRead(filePath))
                {
                    StreamUtils.Copy(fs, zipStream, buffer);
                }

                zipStream.CloseEntry();
            }

            foreach (string subDir in directories)
            {
                AddFolderToZip(subDir, zipStream, folderOffset);
            }
        }
    }
}
