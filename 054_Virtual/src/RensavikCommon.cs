using System;

namespace Virtual
{
	/// <summary>
	/// Static helpers for install, temp and block paths, colour and number parsing, folder cleanup
	/// and image resizing used across the plug-in.
	/// </summary>
	internal static class RensavikCommon
	{
		/// <summary>
		/// A new culture object is built on every read, so callers that need it repeatedly should
		/// keep their own reference.
		/// </summary>
		static public System.Globalization.CultureInfo CultureInfoEN
		{
			get
			{
				return System.Globalization.CultureInfo.CreateSpecificCulture("en-GB");
			}
		}


		/// <summary>
		/// Percorso della cartella dell'eseguibile;
		/// </summary>
		static public string ExecutingAssemblyFolderPath
		{
			get
			{
				// Location is the full path of this assembly's file, so the parent is the folder
				// holding it; the trailing backslash lets callers append a file name directly.
				string csExecutingAssemblyFolder = System.IO.Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location).FullName;
				string csExecutingAssemblyFolderPath = csExecutingAssemblyFolder + "\\";

				return csExecutingAssemblyFolderPath;
			}
		}

		/// <summary>
		/// Codice OEM di Autodesk per il prodotto Civil3D
		/// </summary>
		static public string Civil3DName
		{
			get
			{
				return "AutoCAD Civil 3D";
			}
		}

		/// <summary>
		/// Codice OEM di Autodesk per Autocad3D
		/// </summary>
		static public string AutocadOEMName
		{
			get
			{
				return "Melbelix";
			}
		}

		/// <summary>
		/// Nome del file LandXML di default, che si trova nella cartella dell'eseguibile
		/// </summary>
		static public string LandXMLPathName
		{
			get
			{
				return RensavikCommon.ExecutingAssemblyFolderPath + "RensavikWorld.xml";
			}
		}

		/// <summary>
		/// Percorso della cartella temporanea
		/// </summary>
		static public string TempFolderPath
		{
			get
			{
				// The temp tree lives under the roaming application data folder of the current
				// user, not beside the executable, so it is per user.
				string csTempFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Melbelix Group\\Real3D\\Temp";
				return csTempFolder;
			}
		}

		/// <summary>
		/// Directory alberi
		/// </summary>
		static public string TreesFolderName
		{
			get
			{
				return "Data";
			}
		}

		/// <summary>
		/// Alberi
		/// </summary>
		static public string TreesBlockName
		{
			get
			{
				return "tree01";
			}
		}

		/// <summary>
		/// Superfici
		/// </summary>
		static public string SurfacesLayerName
		{
			get
			{
				return "RENSAVIK-SURFACES";
			}
		}

		/// <summary>
		/// Percorso della cartella dati alberi
		/// </summary>
		static public string TreesFolderPath
		{
			get
			{
				// Yields a path without a trailing backslash, unlike ExecutingAssemblyFolderPath.
				return RensavikCommon.ExecutingAssemblyFolderPath + RensavikCommon.TreesFolderName;
			}
		}

		/// <summary>
		/// Percorso della cartella temporanea dati alberi
		/// </summary>
		static public string TreesTempFolderPath
		{
			get
			{
				return RensavikCommon.TempFolderPath + "\\" + RensavikCommon.TreesFolderName;
			}
		}

		/// <summary>
		/// Nome directory immagini 
		/// </summary>
		static public string ImagesFolderName
		{
			get
			{
				return "Images";
			}
		}

		/// <summary>
		/// Nome del file XML dei codici di default, che si trova nella cartella dell'eseguibile
		/// </summary>
		static public string CodesXMLPathName
		{
			get
			{
				return RensavikCommon.ExecutingAssemblyFolderPath + "RensavikCodes.xml";
			}
		}

		/// <summary>
		/// Nome del file XML dei sottoassiemi composti, che si trova nella cartella dell'eseguibile
		/// </summary>
		static public string SubAssembliesXMLPathName
		{
			get
			{
				return RensavikCommon.ExecutingAssemblyFolderPath + "RensavikSubAssemblies.xml";
			}
		}

		/// <summary>
		/// Nome del file dwg dell'albero, che si trova nella cartella dell'eseguibile
		/// </summary>
		static public string TreePathName
		{
			get
			{
				return RensavikCommon.ExecutingAssemblyFolderPath + "tree.dwg";
			}
		}

		/// <summary>
		/// immagine di default della Detail
		/// </summary>
		static public string DetailPathName
		{
			get
			{
				return RensavikCommon.ExecutingAssemblyFolderPath + "detail.bmp";
			}
		}
		/// <summary>
		/// Percorso della cartella delle immagini per i dettagli
		/// </summary>
		static public string DetailsFolderPathName
		{
			get
			{
				return RensavikCommon.ExecutingAssemblyFolderPath + "Images\\Details";
			}
		}
		/// <summary>
		/// Percorso della cartella delle immagini per le texture
		/// </summary>
		static public string TexturesFolderPathName
		{
			get
			{
				return RensavikCommon.ExecutingAssemblyFolderPath + "Images\\Textures";
			}
		}

		/// <summary>
		/// Nome del blocco vuoto dwg
		/// </summary>
		static public string BlockEmptyPathName
		{
			get
			{
				return RensavikCommon.ExecutingAssemblyFolderPath + "BlockEmpty.dwg";
			}
		}

		/// <summary>
		/// Nome della cartella dei blocchi
		/// </summary>
		static public string BlocksFolderName
		{
			get
			{
				return "BLOCKS";
			}
		}

		/// <summary>
		/// Percorso della cartella dei blocchi
		/// </summary>
		static public string BlocksFolderPath
		{
			get
			{
				return RensavikCommon.ExecutingAssemblyFolderPath + RensavikCommon.BlocksFolderName;
			}
		}



		/// <summary>
		/// Indica che non è impostata l'elevazione dalla scheda (p=) ed è necessario estrarre la quota dalla superficie
		/// </summary>
		static public double MinElevation
		{
			get
			{
				// Sentinel compared against elevations; a real elevation equal to this value would
				// be read as "not set" and taken from the surface instead.
				return -9999;
			}
		}


		/// <summary>
		/// Percorso della cartella dei blocchi temporanea
		/// </summary>
		static public string BlocksTempFolderPath
		{
			get
			{
				return RensavikCommon.TempFolderPath + "\\" + RensavikCommon.BlocksFolderName;
			}
		}

		/// <summary>
		/// Nome del blocco SKY (cupola cielo)
		/// </summary>
		static public string SkyBlockName
		{
			get
			{
				return "BLOCK_SKY";
			}
		}

		/// <summary>
		/// URL Link per la ricerca nel web dei managuin
		/// </summary>
		static public string WebBrowserUrl
		{
			get
			{
				return "http://www.vendor.example/ita/download/ricercablocchi.asp";
			}
		}

		/// <summary>
		/// URL Link per il download dei files dal sito
		/// </summary>
		static public string DownloadFilesUrl
		{
			get
			{
				return "http://www.vendor.example";
			}
		}


		/// <summary>
		/// Formato del file da aprire in Real3DViewer
		/// </summary>
		static public string SurfaceFileFormat
		{
			get
			{
				// Format label matched against the viewer's text; only cultures whose name starts
				// with "es" get the Spanish label, every other culture gets the Italian one.
				String csFormat = "PENZ (delimitato da spazi)";
				System.Globalization.CultureInfo Language = System.Globalization.CultureInfo.CurrentCulture;
				if (Language.Name.StartsWith("es"))
				{//spagnolo
					csFormat = "PENZ (delimitado por espacios)";
				}
				return csFormat;
			}
		}


        /// <summary>
        /// Indica il percorso dell'applicazione Real3DViewer.exe
        /// </summary>
        static public string Real3DViewPath
        {
            get
            {
                string csApplPath = "";
                Microsoft.Win32.RegistryKey RegKey = null;
                // Reads the App Paths entry from the 64-bit or 32-bit view depending on the
                // bitness of the host process.
                RegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\Real3DViewer.exe");

                if (RegKey != null)
                {
                    // The unnamed default value holds the full path of the executable; a missing
                    // value yields null rather than an empty string.
                    csApplPath = (string)RegKey.GetValue("");
                    RegKey.Close();
                }

                // Returns an empty string when the key is absent, but may return null when the key
                // exists without a default value.
                return csApplPath;
            }
        }

        /// <summary>
        /// Indica il percorso della directory dell'applicazione Real3DViewer.exe
        /// </summary>
        static public string Real3DViewFolderPath
        {
            get
            {
                string csApplPath = "";
                Microsoft.Win32.RegistryKey RegKey = null;
                RegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\Real3DViewer.exe");

                if (RegKey != null)
                {
                    csApplPath = (string)RegKey.GetValue("");
                    RegKey.Close();
                }

                // Guards GetDirectoryName against both the missing key and a key without a default
                // value.
                if (string.IsNullOrEmpty(csApplPath))
                {
                    return "";
                }

				return System.IO.Path.GetDirectoryName(csApplPath);
            }
        }

        /// <summary>
        /// Genera un nuovo nome per i sottoassiemi
        /// </summary>
        static public string GetNewName(string csType, System.Collections.ArrayList cNamesList)
        {
            // Starts counting from the list size, so with 3 names and type "Lane" the first
            // candidate is "Lane4"; it keeps incrementing until a name not in the list is found.
            int nCount = cNamesList.Count;
            bool bFine;
            do
            {
                nCount += 1;
                // The loop ends because each pass tries a higher number and the list is finite.
                bFine = ExistName(csType + nCount.ToString(), cNamesList);
            } while (bFine == true);

            return csType + nCount.ToString();
        }

        /// <summary>
        /// Indica se il nome del sbottoassieme già è stato usato in precedenza
        /// </summary>
        static private bool ExistName(string csName, System.Collections.ArrayList cNamesList)
        {
            int nCount = cNamesList.Count;
            // Every element is cast to string, so a non-string entry in the list throws
            // InvalidCastException.
            foreach (string csSubAss in cNamesList)
            {
                if (csName == csSubAss)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Indica il colore dall'espressione stringa
        /// </summary>
        static public System.Drawing.Color GetColorFromString(string csColor, System.Drawing.Color cColorDefault)
        {
            try
            {
                if (string.IsNullOrEmpty(csColor))
                {
                    return cColorDefault;
                }
                string[] strRGB;

                // Expects exactly three space-separated components, e.g. "128 64 0"; double spaces
                // produce empty entries and make the count differ from 3.
                strRGB = csColor.Split(' ');
                if (strRGB.Length != 3)
                {
                    return cColorDefault;
                }

                int nRed, nGreen, nBlue;

                // Out-of-range values such as 300 pass conversion but make FromArgb throw, which
                // the catch turns into the default colour.
                nRed = System.Convert.ToInt32(strRGB[0]);
                nGreen = System.Convert.ToInt32(strRGB[1]);
                nBlue = System.Convert.ToInt32(strRGB[2]);

                System.Drawing.Color cColor = System.Drawing.Color.FromArgb(nRed, nGreen, nBlue);

                return cColor;
            }
            catch
            {
                return cColorDefault;
            }
 
        }

        /// <summary>
        /// Restituisce un colore Autocad da un colore stringa
        /// </summary>
        static public Autodesk.AutoCAD.Colors.Color GetColorFromString(string csColor, Autodesk.AutoCAD.Colors.Color cColorDefault)
        {
            try
            {
                string[] strRGB;

                // A null default is replaced with white so that every return path yields a colour.
                if (cColorDefault == null)
                {
                    cColorDefault = Autodesk.AutoCAD.Colors.Color.FromRgb(255, 255, 255);
                }

                if (string.IsNullOrEmpty(csColor))
                {
                    return cColorDefault;
                }

                strRGB = csColor.Split(' ');
                if (strRGB.Length != 3)
                {
                    return cColorDefault;
                }

                byte nRed, nGreen, nBlue;
                Autodesk.AutoCAD.Colors.Color cBlackOrWhite;

                // ToByte rejects values outside 0..255, falling back to the default through the
                // catch.
                nRed = System.Convert.ToByte(strRGB[0]);
                nGreen = System.Convert.ToByte(strRGB[1]);
                nBlue = System.Convert.ToByte(strRGB[2]);

                // Pure white and pure black both map to colour index 7, which AutoCAD shows as
                // white on dark backgrounds and black on light ones, keeping such lines visible.
                if ((nRed == 255 && nGreen == 255 && nBlue == 255) || (nRed == 0 && nGreen == 0 && nBlue == 0))
                {
                    cBlackOrWhite = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, 7);
                }
                else
                {
                    cBlackOrWhite = Autodesk.AutoCAD.Colors.Color.FromRgb(nRed, nGreen, nBlue);
                }

                return cBlackOrWhite;
            }
            catch
            {
                return cColorDefault;
            }

        }

        /// <summary>
        /// Restituisce un colore Autocad da un colore .NET
        /// </summary>
        static public Autodesk.AutoCAD.Colors.Color GetAcadColor(System.Drawing.Color cColor)
        {
            Autodesk.AutoCAD.Colors.Color cAcadColor;

            // Both the RGB and the named comparisons are needed because Color equality also
            // compares the known-colour name, so Color.White is not equal to
            // FromArgb(255,255,255).
            if (cColor == System.Drawing.Color.FromArgb(255, 255, 255) || cColor == System.Drawing.Color.FromArgb(0, 0, 0) ||
                cColor == System.Drawing.Color.White || cColor == System.Drawing.Color.Black)
            {
                cAcadColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, 7);
            }
            else
            {
                cAcadColor = Autodesk.AutoCAD.Colors.Color.FromRgb(cColor.R, cColor.G, cColor.B);
            }

            return cAcadColor;
        }

        /// <summary>
        /// Indica il percorso del blocco a seconda della scelta LOD: OPZIONI -> IMPOSTAZIONI GENERALI -> LIVELLO DI DETAGLIO DNA BLOCCHI
        /// Se non esiste il blocco con il livello diDettaglio impostato, fa delle proposte
        /// </summary>
        static public bool GetBlockPath(string csBlockName, string csBlockFolder, out string csBlockPath, out string csLevel)
        {
            // The level setting is the suffix of the block file name, e.g. "TREE.1.DWG" for level
            // "1".
            csLevel = Virtual.Properties.Settings.Default.g_csBlocksLevel;
            // An empty setting is persisted as "1" so later calls read the same level.
            if (string.IsNullOrEmpty(csLevel))
            {
                csLevel = "1";
                Virtual.Properties.Settings.Default.g_csBlocksLevel = csLevel;
                Virtual.Properties.Settings.Default.Save();
            }

            string csBlockRelPath;
            string currentDirectory = RensavikCommon.BlocksFolderPath;

            csBlockRelPath = currentDirectory + "\\" + csBlockFolder + "\\" + csBlockName + "." + csLevel + ".DWG";
            csBlockPath = csBlockRelPath;
            bool bExistFile = System.IO.File.Exists(csBlockPath);
            if (bExistFile)
            {
                return true;
            }
            // When the requested file is missing, nearby levels are tried in this order: 0 tries 1
            // then 2, 1 tries 2 then 0, 2 tries 1 then 0. csLevel is updated to the level actually
            // found.
            if (csLevel == "0")
            {//propongo prima il blocco LOD1
                csBlockPath = currentDirectory + "\\" + csBlockFolder + "\\" + csBlockName + ".1.DWG";
                if (System.IO.File.Exists(csBlockPath))
                {
                    csLevel = "1";
                    return true;
                }

                csBlockPath = currentDirectory + "\\" + csBlockFolder + "\\" + csBlockName + ".2.DWG";
                if (System.IO.File.Exists(csBlockPath))
                {
                    csLevel = "2";
                    return true;
                }
            }
            else if (csLevel == "1")
            {//propongo prima LOD2
                csBlockPath = currentDirectory + "\\" + csBlockFolder + "\\" + csBlockName + ".2.DWG";
                if (System.IO.File.Exists(csBlockPath))
                {
                    csLevel = "2";
                    return true;
                }

                csBlockPath = currentDirectory + "\\" + csBlockFolder + "\\" + csBlockName + ".0.DWG";
                if (System.IO.File.Exists(csBlockPath))
                {
                    csLevel = "0";
                    return true;
                }
            }
            else if (csLevel == "2")
            {//propongo prima il LOD1
                csBlockPath = currentDirectory + "\\" + csBlockFolder + "\\" + csBlockName + ".1.DWG";
                if (System.IO.File.Exists(csBlockPath))
                {
                    csLevel = "1";
                    return true;
                }

                csBlockPath = currentDirectory + "\\" + csBlockFolder + "\\" + csBlockName + ".0.DWG";
                if (System.IO.File.Exists(csBlockPath))
                {
                    csLevel = "0";
                    return true;
                }
            }

            // On failure csBlockPath holds the last path tried, not the requested one, and any
            // level other than 0, 1 or 2 gets no fallback at all.
            return false;
        }

        static public bool IsNumeric(string csExpression, out double retNum)
        {
            System.Globalization.CultureInfo cultureINFO = new System.Globalization.CultureInfo("en-US");
            System.Globalization.NumberFormatInfo numberFormat = cultureINFO.NumberFormat;

            // gestisce il fatto che qualche volta il delimitatore potrebbe
            // essere la virgola, in questo caso viene sostituita con il punto
            csExpression = csExpression.Replace(',', '.');

            // NumberStyles.Any also accepts currency symbols, thousands separators, parentheses
            // and exponents.
            bool isNum = Double.TryParse(Convert.ToString(csExpression),
                System.Globalization.NumberStyles.Any, numberFormat, out retNum);

            return isNum;
        }

        static public bool IsNumeric(string csExpression)
        {
            System.Globalization.CultureInfo cultureINFO = new System.Globalization.CultureInfo("en-US");
            System.Globalization.NumberFormatInfo numberFormat = cultureINFO.NumberFormat;

            // gestisce il fatto che qualche volta il delimitatore potrebbe
            // essere la virgola, in questo caso viene sostituita con il punto
            csExpression = csExpression.Replace(',', '.');

            bool isNum;
            double retNum = 0;

            isNum = Double.TryParse(Convert.ToString(csExpression),
                System.Globalization.NumberStyles.Any, numberFormat, out retNum);

            return isNum;
        }

        /// <summary>
        /// Converte da string a double
        /// </summary>
        static public double ConvertToDouble(string csExpression)
        {
            System.Globalization.CultureInfo cultureINFO = new System.Globalization.CultureInfo("en-US");
            System.Globalization.NumberFormatInfo numberFormat = cultureINFO.NumberFormat;

            // gestisce il fatto che qualche volta il delimitatore potrebbe
            // essere la virgola, in questo caso viene sostituita con il punto
            csExpression = csExpression.Replace(',', '.');

            double retNum;

            // On a failed parse TryParse leaves retNum at 0, so unparseable text becomes 0.0 with
            // no way to tell it from a real zero; a null argument throws on Replace.
            Double.TryParse(Convert.ToString(csExpression),
                System.Globalization.NumberStyles.Any, numberFormat, out retNum);

            return retNum;
        }



        /// <summary>
        /// Cancella ricorsivamente i file di una directory
        /// </summary>
        static public bool DeleteFolderFiles(String csPath)
        {
            try
            {
                // Delete all files in the Directory
                string[] files = System.IO.Directory.GetFiles(csPath);
                foreach (string file in files)
                {
                    System.IO.File.Delete(file);
                }

                // Delete all child Directories
                string[] dirs = System.IO.Directory.GetDirectories(csPath);
                foreach (string dir in dirs)
                {
                    string csFolder = System.IO.Path.GetFileName(dir);
                    // Subfolders named "Envir" and "Shaders" are kept with all their contents;
                    // every other subfolder is deleted recursively.
                    if (csFolder != "Envir" && csFolder != "Shaders")
                    {
                        System.IO.Directory.Delete(dir, true);
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

		/// <summary>
		/// Restituisce il nome sistema operativo della macchina
		/// </summary>
		static public String GetOperatingSystemName()
		{
			String csOSName = "";
			System.Management.ManagementObjectSearcher objMOS = new System.Management.ManagementObjectSearcher("select * from Win32_OperatingSystem");
			objMOS.Get();
			// When several objects come back, the caption of the last one is kept.
			foreach (System.Management.ManagementObject objMO in objMOS.Get())
			{
				csOSName = (string)objMO.Properties["Caption"].Value;
			}

			return csOSName;
		}

		static public bool SaveImageBitmap(string csImage, string csImageDest)
		{
            if (!System.IO.File.Exists(csImage))
            {
                return false;
            }

            bool bOk = true;
			System.Drawing.Image cImage = null;
			System.Drawing.Bitmap cBitmap = null;
			try
			{

				// rende le dimensioni dela foto multiple di 10
				cImage = System.Drawing.Image.FromFile(csImage);
				int nWidth = cImage.Width;
				// Any remainder rounds up to the next ten, e.g. 123 and 127 both become 130.
				int n = cImage.Width % 10;
				if (n != 0)
				{
					if (n > 5)
					{
						nWidth = nWidth + 10 - n;
					}
					else
					{
						nWidth = nWidth + 10 - n;
					}
				}
				int nHeight = cImage.Height;
				int m = cImage.Height % 10;
				if (m != 0)
				{
					if (m > 5)
					{
						nHeight = nHeight + 10 - m;
					}
					else
					{
						nHeight = nHeight + 10 - m;
					}
				}
				 // The Bitmap constructor scales the image to the new size rather than padding it.
				 cBitmap = new System.Drawing.Bitmap(cImage, nWidth, nHeight);
				cBitmap.Save(csImageDest, System.Drawing.Imaging.ImageFormat.Bmp);
			}
			catch
			{
				bOk = false;
			}
			finally
			{
				// Disposing both in finally also releases the source file lock when loading or
				// saving fails.
				if (cBitmap != null)
				{
					cBitmap.Dispose();
				}
				if (cImage != null)
				{
					cImage.Dispose();
				}
			}

			return bOk;
		}

    }


    /// <summary>
    /// Raster image definition
    /// </summary>
    public class RensavikRasterImage
    {
        private string m_csName;
        public double InsX;
        public double InsY;
        public double Angle;
        public string Path;
        public double Width;
        public double Height;
        public Autodesk.AutoCAD.DatabaseServices.RasterImage Image;

        public string Name
        {
            get
            {
                return m_csName;
            }
            set
            {
                m_csName = value;
            }
        }

        public RensavikRasterImage()
        {
        }

		/// <param name="csPath">Percorso immagine</param>
        public RensavikRasterImage(string csPath)
        {
            Path = csPath;
        }
    }

    /// <summary>
    /// Punto di Estrusione
    /// </summary>
    public class RensavikShapePoint
    {
        private string m_csCode = "";
        public double x;
        public double y;
        public double z;

        /// <summary>
        /// Returns a new array on each read, so writing into it does not change the point.
        /// </summary>
        public double[] xyz
        {
            get
            {
                double[] dXYZ = new double[3];

                dXYZ[0] = x;
                dXYZ[1] = y;
                dXYZ[2] = z;

                return dXYZ;
            }
        }
        public RensavikShapePoint(double nX, double nY, double nZ)
        {
            x = nX;
            y = nY;
            z = nZ;
        }
        public RensavikShapePoint(string csCode, double nX, double nY, double nZ)
        {
            m_csCode = csCode;
            x = nX;
            y = nY;
            z = nZ;
        }
    }

    /// <summary>
    /// Elemento che costituisce la sagoma di un profilo
    /// </summary>
    public class RensavikShapeLink
    {
        public RensavikShapeLink() 
        {
        }

        public System.Collections.Generic.List<RensavikShapePoint> PointList
        {
            get
            {
                return m_cPointList;
            }
        }


        public void AddShapePoint(RensavikShapePoint cPoint)
        {
            m_cPointList.Add(cPoint);
        }

        private System.Collections.Generic.List<RensavikShapePoint> m_cPointList = new System.Collections.Generic.List<RensavikShapePoint>();
    }

    /// <summary>
    /// Contiene informazioni sul profilo estruso
    /// </summary>
    public class RensavikShape
    {
        public RensavikShape()
        {
        }

        public string SubAssemblyType
        {
            get
            {
                return m_csSubAssemblyType;
            }
            set
            {
                m_csSubAssemblyType = value;
            }
        }

        /// <summary>
        /// Restituisce il numero dei links del profilo
        /// </summary>
        public int Count
        {
            get
            {
                return m_RensavikShapeLink.Count;
            }
        }


        public string Name
        {
            get
            {
                return m_csName;
            }
            set
            {
                m_csName = value;
            }
        }

        public System.Collections.Generic.List<RensavikShapeLink> RensavikShapeLink
        {
            get
            {
                return m_RensavikShapeLink;
            }
        }

        /// <summary>
        /// The finalizer only empties a managed list, which the collector would reclaim anyway.
        /// </summary>
        ~RensavikShape()
        {
            DeleteContents();
        }

        /// <summary>
        /// Cancella tutti i links
        /// </summary>
        public void DeleteContents()
        {
            m_RensavikShapeLink.Clear();
        }

        public void AddShapeLink(RensavikShapeLink cShapeLink)
        {
            m_RensavikShapeLink.Add(cShapeLink);
        }

        private string m_csName;
        private string m_csSubAssemblyType;
        private System.Collections.Generic.List<RensavikShapeLink> m_RensavikShapeLink = new System.Collections.Generic.List<RensavikShapeLink>();
    }

    /// <summary>
    /// Contiene Oggetti RensavikShape
    /// </summary>
    public class RensavikShapeMng
    {
        public RensavikShapeMng()
        {

        }

        public System.Collections.Generic.List<RensavikShape> RensavikShapeList
        {
            get
            {
                return m_RensavikShapeList;
            }
        }

        public double Station
        {
            get
            {
                return m_dStation;
            }
            set
            {
                m_dStation = value;
            }
        }

        public void AddShape(RensavikShape cShape)
        {
            m_RensavikShapeList.Add(cShape);
        }

        ~RensavikShapeMng()
        {
            DeleteContents();
        }

        /// <summary>
        /// Cancella tutti i ShapeElement
        /// </summary>
        public void DeleteContents()
        {
            m_RensavikShapeList.Clear();
        }

        /// <summary>
        /// Indica se il sottoassieme esiste già
        /// </summary>
        public bool ExistShape(string csSubAssName)
        {
            foreach (RensavikShape cShape in m_RensavikShapeList)
            {
                if (cShape.Name == csSubAssName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Restituisce la lista dei linksGroup (gruppi di linee raggruppate per nome sottoassieme)
        /// </summary>
        public System.Collections.Hashtable GetLinkGroups()
        {
            int nshapesCount = RensavikShapeList.Count;
            System.Collections.Hashtable linksGroup = new System.Collections.Hashtable();
            for (int i = 0; i < nshapesCount; i++)
            {
                RensavikShape cShape1 = (RensavikShape)RensavikShapeList[i];

                string csSubAssName = cShape1.Name + "|" + cShape1.SubAssemblyType;
                // aggiungo la chiave al gruppo se non esiste
                if (!linksGroup.Contains(csSubAssName))
                {
                    // A shape with no links still creates an empty group for its key.
                    linksGroup.Add(csSubAssName, new System.Collections.ArrayList());
                }

                for (int k = 0; k < cShape1.RensavikShapeLink.Count; k++)
                {
                    RensavikShapeLink cLink = cShape1.RensavikShapeLink[k];
                    System.Collections.ArrayList cArrayList = (System.Collections.ArrayList)linksGroup[csSubAssName];
                    cArrayList.Add(cLink);
                }

            }
            return linksGroup;
        }

        private System.Collections.Generic.List<RensavikShape> m_RensavikShapeList = new System.Collections.Generic.List<RensavikShape>();
        private double m_dStation = 0;
    }
}
