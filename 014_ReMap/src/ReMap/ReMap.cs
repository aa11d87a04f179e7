/*
 * Builds the plugin's folder and file paths and writes drawing data out as a KML file. SgCommon
 * derives every path from either the assembly's folder or the user's roaming application-data
 * folder, and the folder getters create their directory each time they are read. AnLayer and
 * SgPoint3d are plain data holders. SgFileKML collects KML fragments as strings, either from
 * IKMLEntEquiv objects or as raw text, and can build one model placemark from a list of solids
 * through a Collada file. Serialize then opens CsFileName itself, overwriting any existing file,
 * and writes the header, the collected rows, the solid placemark and the closing tags. Rows and
 * solids must therefore be added before Serialize is called.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;


using System.IO;

using ActivationKeyCode;

using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Linq;
using I = iTextSharp.text;
using IO = iTextSharp.text.pdf;

namespace ReMap
{
    //Contains utility functions and other structures
    internal class SgCommon
    {
        /// <summary> Path of the folder of the executing assembly</summary>
        public static string ExecutingAssemblyFolderPath
        {
            get
            {
                // The result is the directory that holds the loaded assembly file, not the current
                // working directory, so files looked up here must be installed next to the
                // assembly.
                string csPath = Directory.GetParent((System.Reflection.Assembly.GetExecutingAssembly()).Location).FullName;
                return csPath;
            }
        }
        /// <summary> path of the local application data folder</summary>       
        public static string LocalFolderPath
        {
            get
            {
                // The base is the roaming ApplicationData folder plus a fixed subfolder. The
                // getter creates the folder whenever it is missing, so reading this property has a
                // disk side effect.
                string csPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\Melbelix Group";
                if (!Directory.Exists(csPath)) Directory.CreateDirectory(csPath);
                return csPath;
            }
        }
        /// <summary> path of the file google earth</summary>  
        public static string FileGEPath
        {
            get
            {
                // This only builds the path and does not check that the file exists.
                return SgCommon.ExecutingAssemblyFolderPath + "\\sgeApp.htm";
            }
        }

        public static string PuntiNotiFilePath
        {
            get
            {
                return SgCommon.ExecutingAssemblyFolderPath + "\\PuntiNoti.txt";
            }
        }
        public static string TempPath
        {
            get
            {
                // The chain TempPath, RemapLocalPath, LocalFolderPath means one read creates every
                // missing level, for example the application-data subfolder, then Remap, then
                // Temp.
                string csTemp = (RemapLocalPath + "\\Temp");
                if (!Directory.Exists(csTemp)) Directory.CreateDirectory(csTemp);
                return csTemp;
            }
        }
        public static string TempModelsPath
        {
            get
            {
                // AddSolids writes its .dae file here and refers to it in the KML as the relative
                // path models/<name>. That path resolves only if the KML is read from the TempPath
                // folder.
                string csTemp = (TempPath + "\\models");
                if (!Directory.Exists(csTemp)) Directory.CreateDirectory(csTemp);
                return csTemp;
            }
        }
        public static string TempImagesPath
        {
            get
            {
                // AddSolids copies textures into this folder.
                string csTemp = (TempPath + "\\images");
                if (!Directory.Exists(csTemp)) Directory.CreateDirectory(csTemp);
                return csTemp;
            }
        }
        public static string RemapLocalPath
        {
            get
            {
                string csPath = (LocalFolderPath + "\\Remap");
                if (!Directory.Exists(csPath)) Directory.CreateDirectory(csPath);
                return csPath;
            }
        }
        public static string GarminDirPath
        {
            get
            {                
                // Only this folder is created. The garmin, waypoints and copy file getters below
                // just append file names and never create the files.
                string csPath = LocalFolderPath + @"\Tracker";
                if (!Directory.Exists(csPath)) Directory.CreateDirectory(csPath);
                return csPath;
            }
        }        
        public static string GarminFilePath
        {
            get
            {                
                string csPath = SgCommon.GarminDirPath + @"\garmin.txt";                
                return csPath;
            }
        }
        public static string WayPointsFilePath
        {
            get
            {                
                string csPath = SgCommon.GarminDirPath + @"\waypoints.txt";                
                return csPath;
            }
        }



        public static string GarminFileCopyPath
        {
            get
            {
                string csPath = SgCommon.GarminDirPath + @"\garmin2.txt";
                return csPath;
            }
        }
        public static string GpsBabelPath
        {
            get
            {
                // This is only a path next to the assembly; nothing here checks that the
                // executable is present.
                string csPath = ExecutingAssemblyFolderPath + @"\gpsbabel.exe";
                return csPath;
            }
        }
        public static string AppXDataName { get { return "MELBELIX_BLOCK"; } }

        public static string SgLayerCoords { get { return "SG_COORDINATE"; } }
        public static string SgLayerTratteggi { get { return "SG_TRATTEGGI"; } }
        public static string SgCategoryStr { get { return "SG_CATEGORIA"; } }
        public static string SgHatchParam { get { return "SG_HATCH"; } }

        public static string PointPositionLayerName { get { return "TR_POSITION"; } }
        public static string WaypointsLayerName { get { return "TR_WAYPOINTS"; } }
        public static string WaypointsNameLayerName { get { return "TR_WAYPOINTS_NOME"; } }
        public static string WaypointsLatLongLayerName { get { return "TR_WAYPOINTS_LATLONG"; } }

        public static string GEPluginFilePath
        {
            get
            {
                // The executable is looked for next to the assembly first and then one folder up.
                // The fallback path is returned even when that file does not exist either.
                string csFile = ExecutingAssemblyFolderPath + @"\AnalistNet.exe";
                if (!File.Exists(csFile))
                    csFile = ExecutingAssemblyFolderPath + @"\..\AnalistNet.exe";
                return csFile;
            }
        }
        public static string GEExportFilePath
        {
            get
            {
                // No existence check is made for the file, but reading LocalFolderPath creates the
                // base folder.
                string csFile = LocalFolderPath + @"\Analist 2009\anlsexp.xml";
                return csFile;
            }
        }
    }
    /// <summary>
    /// Layer description with public fields. The parameterless constructor leaves Name null and
    /// every flag false, while the named one marks the layer visible and enabled and not frozen.
    /// </summary>
    public class AnLayer
    {
        // Attributes Section
        public string Name;
        public long ObjectId;
        public string Color;
        public bool BIsVisible;
        public bool BIsFrozen;
        public bool BIsEnabled;
        public int ColorIndex;

        public AnLayer() { }
        public AnLayer(string csName)
        {
            this.Name = csName;
            BIsVisible = true;
            BIsFrozen = false;
            BIsEnabled = true;
        }
    }
    /// <summary>
    /// Mutable reference point. AddSolids passes one by ref so that the entity reader can fill in
    /// the insertion point.
    /// </summary>
    public class SgPoint3d
    {
        // private data
        private double m_dX;
        private double m_dY;
        private double m_dZ;

        // Utility Section
        public double X
        {
            get { return m_dX; }
            set { m_dX = value; }
        }
        public double Y
        {
            get { return m_dY; }
            set { m_dY = value; }
        }
        public double Z
        {
            get { return m_dZ; }
            set { m_dZ = value; }
        }
        public SgPoint3d() { }
        public SgPoint3d(double dX, double dY, double dZ)
        {
            this.m_dX = dX;
            this.m_dY = dY;
            this.m_dZ = dZ;
        }
    }
    /// <summary> class that contain the methods to write a kml file </summary>
    class SgFileKML
    {
        /// <summary>
        /// Every code is negative, and success is SERIALIZED (-8), so callers must compare against
        /// the named member instead of testing for a non-negative value.
        /// </summary>
        public enum SerializeStatus : int
        {
            ERROR        = -1,
            CLOSE_ERROR  = -10,
            INVALID_ARGS = -9,
            SERIALIZED   = -8,
        }
        /// <summary>
        /// Opened only by Create, which runs inside Serialize.
        /// </summary>
        StreamWriter stream = null;
        string m_csError;

        public string CsFileName;

        public string CsError { get { return m_csError; } }
        public List<string> CRows { get { return m_cRows; } }

        /// <summary>
        /// KML fragments, written in insertion order inside the Root folder.
        /// </summary>
        List<string> m_cRows = new List<string>();
        /// <summary>
        /// Holds at most one model placemark. A later AddSolids call that finds entities replaces
        /// it.
        /// </summary>
        string m_csSolidKml = "";

        public SgFileKML() { }
        public SgFileKML(string csFileName)
        {
            this.CsFileName = csFileName;
        }

        /// <summary> Creates a new file, deleting the old one if it already exists </summary>
        bool Create()
        {
            // A missing name fails without touching the disk. Serialize reports every false result
            // here as INVALID_ARGS, including a caught IO error.
            if (string.IsNullOrEmpty(CsFileName))
            {
                m_csError = "csFileName is null";
                return false;
            }

            bool bStatus = true;
            try
            {
                // append is false, so an existing file is truncated and rewritten.
                stream = new StreamWriter(this.CsFileName, false);
            }
            catch (System.Exception ex)
            {
                this.m_csError = ex.Message;
                bStatus = false;
            }
            return bStatus;
        }
        public void AddEntity(IKMLEntEquiv IKMLEntity)
        {
            // The fragment is produced now, at add time, so later changes to the entity do not
            // reach the file.
            m_cRows.Add(IKMLEntity.GetKmlEquivString());
        }
        /// <summary>
        /// Each solid is broken into entities that go into one shared list, and oIns is passed by
        /// ref to every read. nProgress is a local copy that goes up once per solid, so the
        /// caller's counter does not change.
        /// </summary>
        internal void AddSolids(List<SgCadObject> cSolids, int nProgress)
        {
            List<AnpEntity> cBlockEntities = new List<AnpEntity>();
            SgPoint3d oIns = new SgPoint3d();
            foreach(SgCadObject o in cSolids)
            {
                Program.PROGRESSBAR.SetProgressBarValue(nProgress++);
                List<AnpEntity> oE;
                AnpPromptMng.GetInfoFromEntity3D(o.DBObject, o.ObjectId.ToString(), out oE, ref oIns);                
                cBlockEntities.AddRange(oE);

                foreach (AnpEntity en in oE)
                {
                    if (!string.IsNullOrEmpty(en.TexturePath))
                    {
                        // Texture copies land in the images folder with spaces in the file name
                        // turned into underscores. An existing copy is kept, so two textures with
                        // the same file name from different folders share the first one copied.
                        // The read-only flag is cleared only on a fresh copy.
                        string textFileName = Path.GetFileName(en.TexturePath);
                        string replaced = textFileName.Replace(" ", "_");
                        string csNewFile = SgCommon.TempImagesPath + "\\" + replaced;
                        if (!File.Exists(csNewFile))
                        {
                            File.Copy(en.TexturePath, csNewFile);
                            FileInfo oFile = new FileInfo(csNewFile);
                            oFile.IsReadOnly = false;
                        }
                    }
                }
            }

            // With no entities, no .dae is written and any earlier solid placemark is kept.
            if (cBlockEntities.Count == 0) return;

            // The file name is fixed, so each call overwrites the same model file.
            string csDaeName = "block_remap.dae";
            string csDaeTempPath = SgCommon.TempModelsPath + "\\"+csDaeName;
            ColladaWriter clkw = new ColladaWriter(cBlockEntities, oIns);
            clkw.Write(csDaeTempPath);
            double dLat =0;
            double dLong =0;
            double dZ =0;
            Program.GetTrasformer.Loc2Wgs(oIns.X, oIns.Y, oIns.Z, ref dLong, ref dLat, ref dZ);
            // The invariant culture keeps '.' as the decimal separator whatever the user's locale.
            // The model is clamped to ground at altitude 0 and scale 1, so dZ from the conversion
            // is not used.
            string csContent = String.Format(System.Globalization.CultureInfo.InvariantCulture, @"<Placemark>
<name>{0}</name>
<description><![CDATA[]]></description>
<Style id='default'></Style>
<Model>
<altitudeMode>clampToGround</altitudeMode>
<Location>
<longitude>{1}</longitude>
<latitude>{2}</latitude>
<altitude>0</altitude>
</Location>
<Orientation>
<heading>0</heading>
<tilt>0</tilt>
<roll>0</roll></Orientation>
<Scale>
<x>1.0</x>
<y>1.0</y>
<z>1.0</z>
</Scale>
<Link>
<href>models/{0}</href>
</Link>
</Model>
</Placemark>" , csDaeName, dLat, dLong);
            m_csSolidKml = csContent;
        }
        
        /// <summary> Pass a string to the entity container.</summary>
        public void AddEntity(string csCustomEnt)
        {
            m_cRows.Add(csCustomEnt);
        }
        /// <summary> serialize the kml file.</summary>    
        public SerializeStatus Serialize()
        {
            // The output file is created here, so a failed open means nothing is written at all.
            if (!Create()) return SerializeStatus.INVALID_ARGS;
            
            bool bStatus = true;

            stream.Write(@"<?xml version=""1.0"" encoding=""UTF-8""?>
<kml xmlns=""http://www.opengis.net/kml/2.2"" xmlns:gx=""http://www.google.com/kml/ext/2.2"" xmlns:kml=""http://www.opengis.net/kml/2.2"" xmlns:atom=""http://www.w3.org/2005/Atom"">
");
stream.Write(@"<Document>
<name>ReMap exporter</name>
");
stream.Write(@"<description>File created with ReMap</description>

<Style id=""sn_noicon""><IconStyle><Icon></Icon></IconStyle><ListStyle></ListStyle></Style>

<Folder>
<name>Root</name>
<description>Dwg entities</description>
<open>1</open>

");           
            // On the first failed write the stream is disposed and ERROR is returned. The file is
            // left partly written, and the message is in CsError.
            foreach (string csKMLRow in m_cRows)
            {
                try { stream.Write(csKMLRow); }
                catch (System.Exception ex) { m_csError = ex.Message; bStatus = false; }
                if (!bStatus) { stream.Dispose(); return SerializeStatus.ERROR; }
            }

            if (m_cRows.Count > 0) stream.Write("\n</Folder>");
            // The solid placemark always comes after every row.
            if (!string.IsNullOrEmpty(m_csSolidKml)) stream.Write(m_csSolidKml);
            stream.Write("</Folder>\n</Document>\n</kml>");

            try
            {
                // Flush before Close pushes buffered text to disk. A failure here returns
                // CLOSE_ERROR with the message kept in CsError.
                stream.Flush();
                stream.Close();
            }
            catch (System.Exception ex)
            {                
                m_csError = ex.Message;
                return SerializeStatus.CLOSE_ERROR;
            }
            return SerializeStatus.SERIALIZED;
        }

    }
}
