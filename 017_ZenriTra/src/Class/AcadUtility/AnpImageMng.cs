/*
 * Turns a thermal image into a coloured raster placed in the drawing and records where it went.
 * OpenDJIThermalImage derives a TIFF path next to the input. If that TIFF is missing,
 * CreateThermalTiffFile writes and runs a batch file that feeds the input's whole folder to an
 * external elaborator. OpenDJIThermalImage then builds a palette-coloured copy through AnGdalNet,
 * imports or attaches it, and stores its placement in the shared AnpPromptMng.gAnImageParameters
 * and as INFRAPRO XData. Failures are caught into the static LastError and returned as false.
 * GetOrient separately classifies a picture as horizontal or vertical from its EXIF orientation
 * tag.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using System.Linq;
using AnGdalNet;
using Autodesk.AutoCAD.Colors;
using System.ComponentModel;

namespace ZenriTra.Class.AcadUtility
{
    /// <summary>
    /// Carries the outcome of CreateThermalTiffFile: Result is true only when writing and launching
    /// the batch raised no exception, and FinishThread is set to true on both the success and the
    /// failure path.
    /// </summary>
    public class AnpImageResponse
    {
        public bool Result { get; set; }
        public bool FinishThread { get; set; }
    }

    public class AnpImageMng
    {
        /// <summary>
        /// Holds the message of the last exception caught by OpenDJIThermalImage; it is shared by
        /// all callers and is not cleared by a later success.
        /// </summary>
        public static string LastError = string.Empty;

        /// <summary>
        /// Returns true once the coloured raster is in the drawing and its metadata is written.
        /// Both derived files are reused when they already exist, so a second call on the same
        /// input skips conversion and colouring.
        /// </summary>
        public static bool OpenDJIThermalImage(string cFilename)
        {
            try
            {
                if (string.IsNullOrEmpty(cFilename)) throw new System.Exception("No files selected");

                // The bar is stored in the shared Program field before any work so the finally
                // block can hide it on every later exit.
                Program.AnpProgressBar = new AnpProgressBar("Melbelix InfraPRO", "Load Thermal Image", false, 10, 10);
                Program.AnpProgressBar.Show();

                // ChangeExtension swaps only the last extension, e.g. fly\IMG_01.JPG gives
                // fly\IMG_01.tiff.
                string csTiffFile = Path.ChangeExtension(cFilename, "tiff");
                if(!File.Exists(csTiffFile))
                {
                    DJIElaboratorContext context = new DJIElaboratorContext();
                    
                    // The converter runs on the input's whole folder, not on the single file, and
                    // its Result only says no exception occurred, so the expected TIFF is checked
                    // for existence again afterwards.
                    if(!CreateThermalTiffFile(Path.GetDirectoryName(cFilename), context).Result)
                        throw new System.Exception("Error on read images");

                    if (!File.Exists(csTiffFile)) throw new System.Exception("Error on read images");
                }

                string csPaletteFile = "Inferno";
                // For the same input this becomes fly\IMG_01.inferno.tiff, the file actually
                // placed in the drawing; the plain TIFF is the one whose path is saved under
                // REFLECTANCE_IMAGE_PATH.
                string csColorTiffFile = Path.ChangeExtension(cFilename, "inferno.tiff");
                if (!File.Exists(csColorTiffFile))
                {
                    string csOutputFile = string.Empty;
                    // CreteColorFile must report Ok and leave a file at csOutputFile; that
                    // intermediate is deleted only after GetColoredRaster succeeds, so an
                    // exception in between leaves it on disk.
                    if (AnpPromptMng.CreteColorFile(csPaletteFile, csTiffFile, out csOutputFile, false) != AnpCommon.Status.Ok)
                    {
                        throw new System.Exception("Error creating color file");
                    }
                    if(!File.Exists(csOutputFile))
                    {
                        throw new System.Exception("Error creating "+ csOutputFile);
                    }

                    Program.AnpProgressBar.SetProgressBarPrincValue(2);
                    Program.ProgressBarChanged("Apply color palette", true, 1);
                    Program.AnpProgressBar.SetProgressBarValue(1);
                    Program.AnpProgressBar.SetProgressBarValue2(1);

                    // The palette name is passed here as a literal rather than through
                    // csPaletteFile, so changing one does not change the other.
                    if (!AnGdalNet.AnGdalNet.GetColoredRaster(csTiffFile, csColorTiffFile, "Inferno"))
                    {
                        throw new System.Exception("Error creating " + csColorTiffFile);
                    }
                    
                    File.Delete(csOutputFile);
                }
                ObjectId oId = ObjectId.Null;
                // A true return marks the image as already placed by georeferencing; otherwise it
                // is attached at the origin on layer AN_IR_IMG, which is created first if missing,
                // and oId is replaced by the attached entity.
                bool bGeoRef = AnpPromptMng.ImportTifTfwFile(csColorTiffFile, out oId, true);
                if (!bGeoRef)
                {
                    if (!AnpLayerMng.Exist("AN_IR_IMG"))
                    {
                        AnpLayerMng.CreateLayer("AN_IR_IMG", 0, out ObjectId iDl, true);                        
                    }
                    AnpPromptMng.AttachRasterImage(csColorTiffFile, new Point3d(0, 0, 0), 1, 1, "AN_IR_IMG", out oId);
                }

                double dWidth = 0;
                double dHeight = 0;
                double dImWidth = 0;
                double dImHeight = 0;

                // Position p is read here, before any move, which is why the position stored for
                // the attached case is recomputed below instead of taken from p.
                AnpPromptMng.GetRasterImageFromId(oId, out string csPath, out Point3d p, out dWidth, out dHeight, out dImWidth, out dImHeight);
                Point3d newPos = new Point3d(0, 0, 0);
                // When attached at the origin, shifts the image down by its height so the top edge sits on the origin.
                if (!bGeoRef)
                    AnpPromptMng.MoveEntity(oId, new Point3d(0, 0, 0), new Point3d(newPos.X, newPos.Y - dHeight, 0));
                // Example for the attached case: an image 40 units high is stored at (0, -40, 0),
                // the same point the move above placed it at.
                AnpPromptMng.gAnImageParameters.Position = bGeoRef ? p : new Point3d(newPos.X, newPos.Y - dHeight, 0);
                AnpPromptMng.gAnImageParameters.Width = dWidth;
                AnpPromptMng.gAnImageParameters.Height = dHeight;
                AnpPromptMng.gAnImageParameters.ImageWidth = dImWidth;
                AnpPromptMng.gAnImageParameters.ImageHeight = dImHeight;

                // The source TIFF path is kept in two places, as XData on the image entity under
                // the INFRAPRO application and in the drawing dictionary through
                // WriteToDbDictionary.
                Program.AnpDocument.Database.SetXData(oId, "INFRAPRO", "REFLECTANCE_IMAGE_PATH", csTiffFile);
                AnpPromptMng.WriteToDbDictionary("REFLECTANCE_IMAGE_PATH", csTiffFile);

                // Numbers are stored as text with plain ToString, so they follow the current
                // culture's number format and readers must parse them with that same culture.
                Program.AnpDocument.Database.SetXData(oId, "INFRAPRO", "REFLECTANCE_IMAGE_POSITION_X", AnpPromptMng.gAnImageParameters.Position.X.ToString());
                Program.AnpDocument.Database.SetXData(oId, "INFRAPRO", "REFLECTANCE_IMAGE_POSITION_Y", AnpPromptMng.gAnImageParameters.Position.Y.ToString());
                Program.AnpDocument.Database.SetXData(oId, "INFRAPRO", "REFLECTANCE_IMAGE_POSITION_Z", AnpPromptMng.gAnImageParameters.Position.Z.ToString());
                Program.AnpDocument.Database.SetXData(oId, "INFRAPRO", "REFLECTANCE_IMAGE_WIDTH", AnpPromptMng.gAnImageParameters.Width.ToString());
                Program.AnpDocument.Database.SetXData(oId, "INFRAPRO", "REFLECTANCE_IMAGE_HEIGHT", AnpPromptMng.gAnImageParameters.Height.ToString());
                Program.AnpDocument.Database.SetXData(oId, "INFRAPRO", "REFLECTANCE_IMAGE_IM_WIDTH", AnpPromptMng.gAnImageParameters.ImageWidth.ToString());
                Program.AnpDocument.Database.SetXData(oId, "INFRAPRO", "REFLECTANCE_IMAGE_IM_HEIGHT", AnpPromptMng.gAnImageParameters.ImageHeight.ToString());

                return true;
            }
            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
            finally
            {
                // Runs after the success return and after every caught failure, so the bar is
                // hidden on both paths.
                Program.AnpProgressBar.Hide();
            }
        }

        /// <summary>
        /// Runs dji_irp.exe from the fixed converter folder with the quoted source after -s, the
        /// mode measure after -a and the quoted target after -o; returns false only if the launch
        /// call throws, and no output file is checked.
        /// </summary>
        private static bool CreateRawFile(string csFileName, string csRawFile)
        {
            try
            {
                string csDir = @"C:\Melbelix Group\converter";
                string csExe = @"C:\Melbelix Group\converter\dji\dji_irp.exe";
                string csParam = string.Format(@"-s ""{0}"" -a measure -o ""{1}""", csFileName, csRawFile);
                AnpUtil.LaunchProcessWait(csDir, csExe, csParam, true);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Overwrites thermaljpeg2tif.bat in the fixed converter folder with a single command line,
        /// then launches it with that folder as the directory argument. The context values are
        /// passed positionally after the quoted image folder.
        /// </summary>
        public static AnpImageResponse CreateThermalTiffFile(string csImageFolder, DJIElaboratorContext cContext)
        {
            AnpImageResponse response = new AnpImageResponse();
            response.FinishThread = false;
            response.Result = false;
            try
            {
                string csExe = @"C:\Melbelix Group\Converter\dji";
                
                string csBatFileName = csExe + @"\thermaljpeg2tif.bat";
                var batFile = new System.IO.StreamWriter(csBatFileName);

                // echo.| pipes one empty line into the elaborator's standard input. {0} sits
                // inside quotes so a folder with spaces stays one argument, and {1} to {5} are the
                // filtered context values.
                string csParam = @"echo.|""C:\Melbelix Group\Converter\dji\elaborator.exe"" ""{0}"" {1} {2} {3} {4} {5} {6} {7}";
                // The last two arguments are the literal 1, and the context's MantainOriginals and
                // MantainRTK values are not read here. A null or fully stripped value formats as
                // nothing, so the later arguments move one position left.
                string csCmdLine = string.Format(csParam, new object[]
                {
                    EscapeBatchPath(csImageFolder), 
                    EscapeBatchValue(cContext.Command),
                    EscapeBatchValue(cContext.Emissivity),
                    EscapeBatchValue(cContext.Distance),
                    EscapeBatchValue(cContext.Humidity),
                    EscapeBatchValue(cContext.Reflectance),
                    "1",
                    "1"
                });
                batFile.WriteLine(csCmdLine);
                batFile.Flush();
                batFile.Close();
                AnpUtil.LaunchProcessWait(csExe, csBatFileName, "", true);
                // Result becomes true as soon as the launch returns without throwing; whether any
                // TIFF was produced is left to the caller to check.
                response.Result = true;
                response.FinishThread = true;
                return response;
            }
            catch (System.Exception)
            {
                response.Result = false;
                response.FinishThread = true;
                return response;
            }
        }

        /// <summary>
        /// Doubles each percent sign so the batch interpreter reads it literally rather than as a
        /// variable reference, e.g. data\50%\img becomes data\50%%\img; null passes through
        /// unchanged.
        /// </summary>
        private static string EscapeBatchPath(string csValue)
        {
            if (csValue == null) return null;
            return csValue.Replace("%", "%%");
        }

        private static string EscapeBatchValue(string csValue)
        {
            if (csValue == null) return null;
            // Drops every character other than ASCII letters, digits, '.', ',', '+' and '-'. For
            // example, "0.95 " becomes "0.95" and "5 m" becomes "5m", and a value made only of
            // dropped characters becomes empty.
            return System.Text.RegularExpressions.Regex.Replace(csValue, @"[^0-9A-Za-z.,+\-]", string.Empty);
        }

        /// <summary>
        /// Reads EXIF tag 274, the orientation tag, and returns its first two bytes as an unsigned
        /// 16-bit number; an absent tag or any read failure gives 0.
        /// </summary>
        private static int GetImageOrientation(System.Drawing.Image img)
        {
            try
            {
                if (img.PropertyIdList.Contains(274))
                {
                    return System.BitConverter.ToUInt16(img.GetPropertyItem(274).Value, 0);
                }
            }
            catch { }
            return 0; // Unknown
        }

        //-10 error ,1 orizzontale,2 vericale
        internal static int GetOrient(string csFileName, out int width, out int heigth)
        {
            // The out sizes are set to 0 here and never filled afterwards, so callers get 0 for
            // both whatever the image is.
            width = 0;
            heigth = 0;
            try
            {
                // A missing file gives -10, the same code as any exception while loading.
                if (!File.Exists(csFileName)) return -10;

                // Image.FromFile keeps the file open until the image is disposed, so the using
                // block releases it before any return.
                using (Image img = Image.FromFile(csFileName))
                {
                    // EXIF values 1 to 4 map to 1 and 5 to 8 map to 2; any other non-zero value
                    // also ends in 2.
                    int value = GetImageOrientation(img);
                    if (value == 1 || value == 2)
                    {
                        return 1;
                    }
                    else
                    if (value == 3 || value == 4)
                    {
                        return 1;
                    }
                    else
                    if (value == 5 || value == 6)
                    {
                        return 2;
                    }
                    else
                    if (value == 7 || value == 8)
                    {
                        return 2;
                    }
                    else
                    if (value == 0)//"Unknown"
                    {
                        //guess it by width x height...
                        if (img.Width > img.Height)
                        {
                            return 1;
                        }
                        // Reached for untagged images that are square or taller than wide, e.g.
                        // 3000 by 4000; a 4000 by 3000 one returned 1 just above.
                        return 2;
                    }
                    else return 2; ;
                }
            }
            catch (System.Exception) { return -10; }
        }
    }

    /// <summary>
    /// Holds the elaborator parameters as strings. The DefaultValue attributes only describe
    /// defaults for designers and serializers, so the parameterless constructor is what actually
    /// assigns those values.
    /// </summary>
    public class DJIElaboratorContext
    {
        public string Command { get; set; }
        [DefaultValue("0.95")]
        public string Emissivity { get; set; }
        [DefaultValue("5")]
        public string Distance { get; set; }
        [DefaultValue("50")]
        public string Humidity { get; set; }
        [DefaultValue("25")]
        public string Reflectance { get; set; }
        [DefaultValue("1")]
        public string MantainOriginals { get; set; }
        [DefaultValue("1")]
        public string MantainRTK { get; set; }

        public DJIElaboratorContext()
        {
            Command = "1";
            Emissivity = "0.95";
            Distance = "5";
            Humidity = "50";
            Reflectance = "25";
            MantainOriginals = "1";
            MantainRTK = "1";
        }

        /// <summary>
        /// Stores the given strings as they are, nulls included; only CreateThermalTiffFile filters
        /// them, and it uses only the first five.
        /// </summary>
        public DJIElaboratorContext(string csCommand,
                                    string csEmissivity,
                                    string csDistance,
                                    string csHumidity,
                                    string csReflectance,
                                    string csMantainOriginals,
                                    string csMantainRTK)
        {
            Command = csCommand;
            Emissivity = csEmissivity;
            Distance = csDistance;
            Humidity = csHumidity;
            Reflectance = csReflectance;
            MantainOriginals = csMantainOriginals;
            MantainRTK = csMantainRTK;
        }
    }
}
