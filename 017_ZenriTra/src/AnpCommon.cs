/*
 * Gathers static helpers the program shares: file and folder locations, layer names,
 * locale-independent number parsing, message boxes and URL opening. Locations come from four
 * sources: the folder of this assembly, the process startup folder, the roaming application-data
 * folder and a fixed absolute converter folder. Every path getter rebuilds its value on each read,
 * and several create the folder they return, so reading a property can write to disk. Executable
 * lookups try a registry App Paths entry first, then files beside the program, then offer a
 * download in a Yes/No prompt and return an empty string. Layer names are loaded once into static
 * fields and returned unchanged by read-only properties.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace ZenriTra
{
  public partial class AnpCommon
  {
    /// <summary>
    /// Each member has an explicit integer value, so casting a Status to or from int gives the same
    /// number even if members are reordered or new ones are inserted.
    /// </summary>
    public enum Status
    {
      Error = 0,
      InvalidInput = 1,
      Ok = 2,
      GoogleServerError = 3
    }

    // percorsi comuni utilizzati nel sistema
    public const string ConverterFolder = @"C:\Melbelix Group\Converter";

    // chiave di registro
    public const string SETTINGS_KEY = @"SOFTWARE\Melbelix Group\Melbelix\CurrentVersion";

    //Chiavi di sicurezza
    public const string KEY_CODE_GOOGLE = "GKEY";

    // local variables
    static string  m_cLayerSezioni      = Properties.AnpCustomResource.LayerSezioni               ;   
    /// <summary>
    /// This field, the one above it and those down to the map-source block are each filled once
    /// from the resource class when AnpCommon is first initialized. The matching read-only
    /// properties further down return these cached strings.
    /// </summary>
    static string  m_cLayerSezioniTracc = Properties.AnpCustomResource.LayerSezioniTracciato      ;
    static string  m_cLayerSezioniTerr  = Properties.AnpCustomResource.LayerSezioniTerr           ;
    static string  m_cLayerSezioniName  = Properties.AnpCustomResource.LayerSezioniName           ;
    static string  m_cLayerSezioniTracce= Properties.AnpCustomResource.LayerSezioniTracce         ;
    static string  m_cLayerProfiliTracce = Properties.AnpCustomResource.LayerProfiliTracce        ;
    static string  m_cLayerSezioniTracceName = Properties.AnpCustomResource.LayerSezioniTracceName;
    static string  m_cLayerSezioniProiez= Properties.AnpCustomResource.LayerSezioniProiez         ;
    static string  m_cLayerSezioniQuot  = Properties.AnpCustomResource.LayerSezioniQuot           ;
    static string  m_cLayerSezioniBase  = Properties.AnpCustomResource.LayerSezioniBase           ;
    static string  m_cLayerSezioniProj  = Properties.AnpCustomResource.LayerSezioniProj           ;
    static string  m_cLayerSubAssebbly  = Properties.AnpCustomResource.LayerSubAssembly           ;
    static string  m_cLayerSezioniAsse  = Properties.AnpCustomResource.LayerSezioniAsse           ;
    static string  m_cLayerSezioniAsseProj= Properties.AnpCustomResource.LayerSezioniAsseProj     ;
    static string  m_cLayerSezioniProgProiez = Properties.AnpCustomResource.LayerSezioniProgProiez;
    static string  m_cLayerSezioniProjBase = Properties.AnpCustomResource.LayerSezioniProjBase    ;
    static string  m_cLayerSezioniProgQuot = Properties.AnpCustomResource.LayerSezioniProgQuot    ;
    static string  m_cLayerSezioniDiffQuot = Properties.AnpCustomResource.LayerSezioniDiffQuot    ;
    static string  m_cLayerPicchettiPlanSez= Properties.AnpCustomResource.LayerPicchettiPlanSez   ;
    static string  m_cLayerPicchettiPlanPuntiSez= Properties.AnpCustomResource.LayerPicchettiPlanPuntiSez;
    static string  m_cLayerSezioniAree  = Properties.AnpCustomResource.LayerSezioniAree           ;
    static string  m_cLayerSezioniAreeVol= Properties.AnpCustomResource.LayerSezioniAreeVol       ;
    static string  m_cLayerProfiliTracc = Properties.AnpCustomResource.LayerProfiliTracc          ;
    static string  m_cLayerProfiliTracc2D=Properties.AnpCustomResource.LayerProfiliTracc2D        ;
    static string  m_cLayerProfili      = Properties.AnpCustomResource.LayerProfili               ;
    static string  m_cLayerProfiliTerr  = Properties.AnpCustomResource.LayerProfiliTerr           ;
    static string  m_cLayerProfiliBase  = Properties.AnpCustomResource.LayerProfiliBase           ;
    static string  m_cLayerProfiliQuot  = Properties.AnpCustomResource.LayerProfiliQuot           ;
    static string  m_cLayerProfiliSectBase= Properties.AnpCustomResource.LayerProfiliSectBase     ;
    static string  m_cLayerProfiliSectQuot= Properties.AnpCustomResource.LayerProfiliSectQuot     ;
    static string  m_cLayerProfiliProiez= Properties.AnpCustomResource.LayerProfiliProiez         ;
    static string  m_cLayerProfiliVertici= Properties.AnpCustomResource.LayerProfiliVertici       ;
    static string  m_cLayerProfiliCommenti= Properties.AnpCustomResource.LayerProfiliCommenti     ;
    static string  m_cLayerProfiliProjTransf= Properties.AnpCustomResource.LayerProfiliProjTransf ;
    static string  m_cLayerProfiliProj  = Properties.AnpCustomResource.LayerProfiliProj           ;
    static string  m_cLayerProfiliProgQuot= Properties.AnpCustomResource.LayerProfiliProgQuot     ;
    static string  m_cLayerProfiliProjBase = Properties.AnpCustomResource.LayerProfiliProjBase    ;
    static string  m_cLayerProfiliProgProiez = Properties.AnpCustomResource.LayerProfiliProgProiez;
    static string  m_cLayerProfiliFognBase = Properties.AnpCustomResource.LayerProfiliFognBase    ;
    static string  m_cLayerProfiliFognQuot = Properties.AnpCustomResource.LayerProfiliFognQuot    ;
    static string  m_cLayerProfiliPendenze = Properties.AnpCustomResource.LayerProfiliPendenze    ;
    static string  m_cLayerPicchettiPlan= Properties.AnpCustomResource.LayerPicchettiPlan         ;
    static string  m_cLayerPicchettiPlanPunti= Properties.AnpCustomResource.LayerPicchettiPlanPunti;
    static string  m_cLayerPicchettiProj= Properties.AnpCustomResource.LayerPicchettiProj         ;
    static string  m_cLayerPicchettiProjPunti = Properties.AnpCustomResource.LayerPicchettiProjPunti;
    static string  m_cLayerProfiliBoxStampa = Properties.AnpCustomResource.LayerProfiliBoxStampa  ;
    static string  m_cLayerTracciati    = Properties.AnpCustomResource.LayerTracciati             ;

    /// <summary>
    /// This second group follows the same rule: each value is read from the resource class once, at
    /// type initialization, and handed out by a property of the same stem further down.
    /// </summary>
    static string  m_csLayerSterro             = Properties.AnpCustomResource.LayerSterro           ;
    static string  m_csLayerSterroBorder       = Properties.AnpCustomResource.LayerSterroBorder     ;
    static string  m_csLayerRiporto            = Properties.AnpCustomResource.LayerRiporto          ;
    static string  m_csLayerRiportoBorder      = Properties.AnpCustomResource.LayerRiportoBorder    ;
    static string  m_csLayerVincInizioRiporto  = Properties.AnpCustomResource.LayerVincInizioRiporto;
    static string  m_csLayerVincInizioSterro   = Properties.AnpCustomResource.LayerVincInizioSterro ;
    static string  m_csLayerVincRiporto        = Properties.AnpCustomResource.LayerVincRiporto      ;
    static string  m_csLayerVincSterro         = Properties.AnpCustomResource.LayerVincSterro       ;
    static string  m_csLayerVincZero           = Properties.AnpCustomResource.LayerVincZero         ;
    static string  m_csLayerVincScambio        = Properties.AnpCustomResource.LayerVincScambio      ;
    static string  m_csLayerVincFineRiporto    = Properties.AnpCustomResource.LayerVincFineRiporto  ;
    static string  m_csLayerVincFineSterro     = Properties.AnpCustomResource.LayerVincFineSterro   ;
    static string  m_csLayerSuperficiBordo     = Properties.AnpCustomResource.LayerSuperficiBordo   ;
    static string  m_csLayerSuperfici          = Properties.AnpCustomResource.LayerSuperfici        ;
    static string  m_csLayerPointsIntersez     = Properties.AnpCustomResource.LayerPointsIntersez   ;
    static string  m_csLayerBordoProg          = Properties.AnpCustomResource.LayerBordoProg        ;
    static string  m_csLayerPointsTracc        = Properties.AnpCustomResource.LayerPointsTracc      ;
    static string  m_csSezioneTipo             = Properties.AnpCustomResource.LayerSezioneTipo      ;
    static string  m_csLayerCorridor           = Properties.AnpCustomResource.LayerCorridor         ;
    static string  m_csLayerCorridorTerr       = Properties.AnpCustomResource.LayerCorridorTerr     ;
    static string  m_csLayerCorridorPoints     = Properties.AnpCustomResource.LayerCorridorPunti    ;
    static string  m_csLayerCorridorPoly       = Properties.AnpCustomResource.LayerCorridorVincoli  ;
    static string  m_csLayerProgress           = Properties.AnpCustomResource.LayerProgressive      ;
    static string  m_csLayerIngombro           = Properties.AnpCustomResource.LayerIngombro         ;
    static string  m_csLayerIngombroQuote      = Properties.AnpCustomResource.LayerIngombroQuote    ;
    static string  m_csLayerIngombroTab        = Properties.AnpCustomResource.LayerIngombroTab      ;
    static string  m_csLayerSpianamenti        = Properties.AnpCustomResource.LayerSpianamenti      ;
    static string  m_csLayerScarpate           = Properties.AnpCustomResource.LayerScarpate         ;
    static string  m_csLayerVasche             = Properties.AnpCustomResource.LayerVasche           ;

    /// <summary>
    /// Unlike the surrounding fields, these six layer names are fixed literals. They don't depend
    /// on the resource class, so they come out the same in every resource configuration.
    /// </summary>
    static string  m_csLayerGoogleImg          ="ANP_GOOGLE_EARTH_IMG";
    static string  m_csLayerGooglePnts         ="ANP_GOOGLE_EARTH_PNTS";
    static string  m_csLayerGoogleDtm          ="ANP_GOOGLE_EARTH_DTM";

    static string  m_csLayerBingImg            ="ANP_BING_MAPS_IMG";
    static string  m_csLayerBingPnts           ="ANP_BING_MAPS_PNTS";
    static string  m_csLayerBingDtm            ="ANP_BING_MAPS_DTM";

    static string  m_csLayerPunti              = Properties.AnpCustomResource.LayerPunti;
    static string  m_csLayerPuntiCode          = Properties.AnpCustomResource.LayerPuntiCode;
    static string  m_csLayerVolumi             = Properties.AnpCustomResource.LayerVolumi;
    static string  m_csLayerGradoni            = Properties.AnpCustomResource.LayerGradoni;
    static string  m_csCurveTotModelName       = Properties.AnpCustomResource.LayerCurveModel;
    static string  m_csLayerEstrattiImage      = Properties.AnpCustomResource.LayerEstrattiImage;
    static string  m_csLayerEstrattiPoints     = Properties.AnpCustomResource.LayerEstrattiPoints;

    // proprietà di sola lettura
    public static CultureInfo CultureInfoEN
    {
      get
      {
        // A new specific culture object is built on each read rather than kept in a field, so
        // callers that format many values should hold the returned instance instead of reading the
        // property repeatedly.
        return CultureInfo.CreateSpecificCulture("en-GB");
      }
    }

    public static string ExecutingAssemblyFolderPath
    {
      get 
      {
        // This is the location of the assembly that contains this code, which can differ from the
        // host process folder returned by ApplicationStartupPath. GetParent strips the file name,
        // so the result is the folder that holds the assembly.
        string cPath = Assembly.GetExecutingAssembly().Location;
        DirectoryInfo pDirInfo = Directory.GetParent(cPath);
        return pDirInfo.FullName;
      }
    }

    public static string LocalFolderPath
    {
      get
      {
        // admin
        string cPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        // The subfolder is appended to the per-user roaming application-data folder and created on
        // demand. Every getter built on LocalFolderPath can therefore rely on this base folder
        // existing, but not on its own subfolders.
        cPath += @"\Analist Group";
        if ( !Directory.Exists(cPath) )
          Directory.CreateDirectory(cPath);
        return cPath;
      }
    }
    public static string LocalMelbelixFolderPath
    {
      get
      {
        // admin
        string cPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        // Each level is checked and created in turn so the nested folder exists before it is
        // returned. Calling CreateDirectory on the deepest path alone would also create the
        // parents, but this order keeps each step explicit.
        cPath += @"\Analist Group";
        if ( !Directory.Exists(cPath) )
          Directory.CreateDirectory(cPath);
        cPath += @"\Analist";
        if ( !Directory.Exists(cPath) )
          Directory.CreateDirectory(cPath);
        return cPath;
      }
    }

    public static string ApplicationStartupPath
    {
      get
      {
        // StartupPath is the folder of the process executable, not of this assembly.
        // ANTextWordPath searches from here, while ANTextWordPathAcad searches from
        // ExecutingAssemblyFolderPath.
        string cPath= System.Windows.Forms.Application.StartupPath;
        return cPath;
      }
    }

    public static string LogLidarFilePath
    {
      get
      {
        // No existence check and no folder creation: the path is only composed, and any writer
        // must create or append to the file itself.
        return ExecutingAssemblyFolderPath + @"\log_lidar.txt";
      }
    }


    public static string ANTextWordPath
    {
      get
      {
        // The empty start value matters. If the registry key is missing, cPath stays empty, and
        // File.Exists on an empty string returns false, so control falls through to the next
        // candidate.
        string cPath="";
        RegistryKey pKey = null ;

        // path eseguibile
        pKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\BeldaLio.exe", false);
        if ( pKey != null )
          cPath = (string)pKey.GetValue("");
        if ( System.IO.File.Exists(cPath) )
          return cPath;

        // IF NO PATH FOUND IN REGISTER, WE TRY WITH : ApplicationStartupPath + @"\BeldaLio\BeldaLio.exe"
        cPath = Path.Combine(AnpCommon.ApplicationStartupPath, "BeldaLio", "BeldaLio.exe");
        if ( System.IO.File.Exists(cPath) )
          return cPath;


        // Reached only when both candidates are missing. The user may accept the offer to open the
        // download page, but either way the getter returns an empty string, so callers must treat
        // "" as not found.
        if  (   System.Windows.Forms.MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgANWordNotFindInstall, "",
                System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
        {
            AnpCommon.GoToUrl("https://www.vendor.example/Download/TxtControlNet/setup.exe");
        }

        return "";
      }
    }
    public static string ANTextWordPathAcad
    {
      get
      {
        string cPath="";
        RegistryKey pKey = null ;

        // path eseguibile
        pKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\BeldaLio.exe", false);
        if ( pKey != null )
          cPath = (string)pKey.GetValue("");
        if ( System.IO.File.Exists(cPath) )
          return cPath;

        // IF NO PATH FOUND IN REGISTER, WE TRY WITH : ExecutingAssemblyFolderPath + @"\BeldaLio\BeldaLio.exe"
        cPath = Path.Combine(AnpCommon.ExecutingAssemblyFolderPath, "BeldaLio", "BeldaLio.exe");
        if ( System.IO.File.Exists(cPath) )
          return cPath;

        // THEN WE TRY WITH : ExecutingAssemblyFolderPath + @"\BeldaLio\TxtControlNet.exe"
        cPath = AnpCommon.ExecutingAssemblyFolderPath + @"\BeldaLio\TxtControlNet.exe";
        if ( System.IO.File.Exists(cPath) )
          return cPath;

        // As in ANTextWordPath, the prompt only offers a download. The result is always the empty
        // string when no candidate was found.
        if  (   System.Windows.Forms.MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgANWordNotFindInstall, "",
                System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
        {
          AnpCommon.GoToUrl("https://www.vendor.example/Download/TxtControlNet/setup.exe");
        }

        return "";
      }
    }

    public static string SubAssembliesFolderPath
    {
      get
      {
        // First choice is a subfolder beside this assembly. It is used as-is when it already
        // exists and is never created at this location.
        string cPath = ExecutingAssemblyFolderPath + @"\SottoAssiemi";
        if ( !Directory.Exists(cPath) )
        {
          // GetDirectoryName on the assembly folder yields its parent. For an assembly in X\bin,
          // the first try is X\bin\SottoAssiemi and the fallback is X\SottoAssiemi, which is
          // created if missing so a path to an existing folder is always returned.
          cPath = Path.GetDirectoryName(ExecutingAssemblyFolderPath);
          cPath += @"\SottoAssiemi";
          if ( !Directory.Exists(cPath) )
            Directory.CreateDirectory(cPath);
        }
        return cPath ;
      }
    }

    public static string Las2LasExe
    {
      get 
      {
        // Composed path only. Whether the converter is present is not checked, so a caller that
        // starts it must handle a missing file.
        string cPath = ExecutingAssemblyFolderPath + @"\Converter\las2las.exe";
        return cPath;
      }
    }
    public static string Las2LasExe64
    {
      get 
      {
        string cPath = ExecutingAssemblyFolderPath + @"\Converter\las2las64.exe";
        return cPath;
      }
    }
    public static string ReportInfraPro
    {
      get 
      {
        string cPath = ExecutingAssemblyFolderPath + @"\IR Photo2-REP.dwg";
        return cPath;
      }
    }
    public static string PotreeExe
    {
      get 
      {
        string cPath = ExecutingAssemblyFolderPath + @"\Converter\PotreeConverter.exe";
        return cPath;
      }
    }

    public static string DWTFilePath
    {
      get 
      {
        string cPath = ExecutingAssemblyFolderPath + @"\anls-proj.dwt";
        return cPath;
      }
    }

    public static string GEPluginFilePath
    {
      get
      {
        string cPath;
        // ConverterFolder is an absolute constant, so this path does not move with the install
        // folder of the assembly. Path.Combine joins the relative tail onto it.
        cPath = Path.Combine(ConverterFolder, @"MelbelixMaps\MelbelixNet.exe");
        return cPath;
      }
    }

    public static string AnGeoSpatialTool
    {
      get
      {
        string cPath;
        cPath = Path.Combine(ConverterFolder, @"GeoSpatialTool\AnGeoSpatialTools.exe");
        return cPath;
      }
    }

    public static string GEImportFilePath
    {
      get
      {
        // Reading LocalFolderPath creates the base folder, but the intermediate subfolder named
        // here is neither checked nor created.
        string cPath = LocalFolderPath + @"\Analist 2009\anlsimp.xml";
        return cPath;
      }
    }

    public static string LocalFolderPathGEImage
    {
      get
      {
        // admin
        string cPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        // This builds the same folder chain as LocalMelbelixFolderPath plus one more level.
        // GetImageGoogleId scans the folder this getter returns when it looks for a free image
        // number.
        cPath += @"\Analist Group";
        if ( !Directory.Exists(cPath) )
          Directory.CreateDirectory(cPath);
        cPath += @"\Analist";
        if ( !Directory.Exists(cPath) )
          Directory.CreateDirectory(cPath);
        cPath += @"\GoogleImage";
        if ( !Directory.Exists(cPath) )
          Directory.CreateDirectory(cPath);
        return cPath;
      }
    }
    public static string ReportTrianglesErrorPath
    {
      get
      {
        // Created on demand under the per-user base folder, so a report can be written to the
        // returned folder without further checks.
        string cPath = LocalFolderPath + @"\Report";
        if ( !Directory.Exists(cPath) )
          Directory.CreateDirectory(cPath);
        return cPath;
      }
    }
    public static string TempLidarFolderPath
    {
      get
      {
        // Same pattern as the report folder: composed under LocalFolderPath and created if missing
        // before it is returned.
        string cPath = LocalFolderPath + @"\TempLidar";
        if ( !Directory.Exists(cPath) )
          Directory.CreateDirectory(cPath);
        return cPath;
      }
    }

    public static string TotalStationExePath
    {
      get 
      {
        string cPath="";
        RegistryKey pKey = null ;

        // path eseguibile
        pKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\TotalStation.exe", false);
        if ( pKey != null )
          cPath = (string)pKey.GetValue("");
        if ( System.IO.File.Exists(cPath) )
          return cPath;

        // IF NO PATH FOUND IN REGISTER, WE TRY WITH : ExecutingAssemblyFolderPath + @"\TotalStation\TotalStation.exe"
        cPath = AnpCommon.ExecutingAssemblyFolderPath + @"\TotalStation\TotalStation.exe";
        if ( System.IO.File.Exists(cPath) )
          return cPath;

        if  (   System.Windows.Forms.MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgTotalStationNotFound, "",
                System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
        {
          AnpCommon.GoToUrl("http://www.vendor.example/Download/Melbelix/TotalStation_setup.exe");
        }

        return "";
      }
    }

    public static string CoordFilePath
    {
      get 
      {
        // LocalMelbelixFolderPath creates its folders when read, so the directory of this file
        // exists. The file itself is not created.
        string cPath = LocalMelbelixFolderPath + @"\coordinate.dat";
        return cPath;
      }
    }
    public static string CoordWgs84FilePath
    {
      get 
      {
        // Same folder as CoordFilePath; only the file name differs.
        string cPath = LocalMelbelixFolderPath + @"\workfile_wgs84_conv.dat";
        return cPath;
      }
    }

    public static string ZenriTraLocalFolderPath
    {
      get
      {
        // Built on LocalFolderPath and created if missing. FilesDwgCodesFolderPath,
        // OneRenderXmlFilePath, OneRenderDwgFilePath and LocalFileCodeXML all depend on this
        // folder existing.
        string cPath = LocalFolderPath + @"\Analist Project";
        if ( !Directory.Exists(cPath) )
          Directory.CreateDirectory(cPath);
        return cPath;
      }
    }

    public static string FilesDwgCodesFolderPath
    {
      get
      {
        // Reading this property creates two levels on demand: the project folder through
        // ZenriTraLocalFolderPath, then this subfolder.
        string cPath = ZenriTraLocalFolderPath + @"\FileDwg";
        if ( !Directory.Exists(cPath) )
          Directory.CreateDirectory(cPath);
        return cPath;
      }
    }

    public static string OneRenderXmlFilePath
    {
      get 
      {
        // The folder is guaranteed by ZenriTraLocalFolderPath, but the file is only named, not
        // created.
        string cPath = ZenriTraLocalFolderPath + @"\OneRender.xml";
        return cPath;
      }
    }
    public static string OneRenderDwgFilePath
    {
      get 
      {
        string cPath = ZenriTraLocalFolderPath + @"\OneRender.dwg";
        return cPath;
      }
    }

    public static string AppXDataName
    {
      get
      {
        // A fixed string returned on every read, so data tagged with this name by one session can
        // be matched in another.
        return "MELBELIX_P";
      }
    }

    public static string AutocadOEMName
    {
      get
      {
        return "Melbelix";
      }
    }

    public static string FileGEPath
    {
      get
      {
        return ExecutingAssemblyFolderPath + @"\geApp.htm";
      }
    }

    public static string FileCodeXML
    {
      get
      {
        // This is the copy beside the assembly. LocalFileCodeXML names the per-user copy of the
        // same file name, and reading that one creates the project folder.
        return ExecutingAssemblyFolderPath + @"\codici.xml";
      }
    }

    public static string LocalFileCodeXML
    {
      get
      {
        return ZenriTraLocalFolderPath + @"\codici.xml";
      }
    }
    public static string UrlPathVideoFile
    {
      get
      {
        // A fixed web address for a remote list. The language-specific variant below differs only
        // in its file name.
        return @"http://www.vendor.example/download/melbelix/video_melbelix.xml";
      }
    }
    public static string UrlPathVideoFileEN
    {
      get
      {
        return @"http://www.vendor.example/download/melbelix/video_melbelix_en.xml";
      }
    }

    // local methods

    public static bool IsNumeric(string csExpression, out double retNum)
    {
			// The en-US number format makes the dot the decimal separator whatever the user's
			// locale. The comma is then rewritten to a dot first, so "1,5" and "1.5" both parse to
			// 1.5.
			CultureInfo ciDef = new CultureInfo("en-US");
			System.Globalization.NumberFormatInfo defFormat = ciDef.NumberFormat;
      // Every comma becomes a dot, so a number with both separators changes meaning: "1.234,5"
      // becomes "1.234.5", which fails to parse, and the method returns false. The input must not
      // be null, because Replace is called on it directly.
      csExpression = csExpression.Replace(',', '.') ;
      // NumberStyles.Any also accepts leading and trailing spaces, a sign and an exponent, so "
      // -2.5e3 " returns true with retNum set to -2500.
      return Double.TryParse(Convert.ToString(csExpression),
          System.Globalization.NumberStyles.Any, defFormat, out retNum);
    }
    public static bool IsNumeric(string csExpression)
    {
      // Same parsing rule as the overload above. The parsed value is discarded and only the
      // success flag is returned.
      System.Globalization.NumberFormatInfo defFormat = new CultureInfo("en-US").NumberFormat;
      double dVal=0;
      csExpression = csExpression.Replace(',', '.') ;

      return Double.TryParse(Convert.ToString(csExpression),
          System.Globalization.NumberStyles.Any, defFormat, out dVal);
    }

    public static double ConvertToDouble(string csExpression)
    {
			// Null is the only input handled before Replace. It maps straight to 0, the same value
			// a failed parse gives.
			if ( csExpression == null )
				return 0;
			System.Globalization.NumberFormatInfo defFormat = new CultureInfo("en-US").NumberFormat;
      csExpression = csExpression.Replace(',', '.') ;

      double oVal;
      // The TryParse result is ignored. On failure oVal is set to 0, so "abc" and "0" both return
      // 0 and a caller can't tell them apart; use the bool-returning overload when that matters.
      Double.TryParse(Convert.ToString(csExpression),
          System.Globalization.NumberStyles.Any, defFormat, out oVal);

      return oVal;
    }

    public static double ConvertToDouble(float fValue)
    {
      // Going through decimal rounds the float to its shortest decimal form first. For example,
      // 0.1f gives 0.1 instead of 0.100000001490116. Floats outside the decimal range, and NaN,
      // make Convert.ToDecimal throw OverflowException.
      return Convert.ToDouble(Convert.ToDecimal(fValue)) ;
    }

    public static bool ConvertToDouble(string csExpression, out double retNum)
    {
			// Same result as IsNumeric with an out value: true with the parsed number, or false
			// with retNum set to 0. Null input is not handled here either.
			System.Globalization.NumberFormatInfo defFormat = new CultureInfo("en-US").NumberFormat;
      csExpression = csExpression.Replace(',', '.') ;
      return Double.TryParse(Convert.ToString(csExpression),
          System.Globalization.NumberStyles.Any, defFormat, out retNum);
    }
  
     public static void AnpMessageWarning(string csText)
    {
      // Modal box with an empty caption and a warning icon. It blocks the calling thread until the
      // user presses OK.
      System.Windows.Forms.MessageBox.Show(csText, "", System.Windows.Forms.MessageBoxButtons.OK,  System.Windows.Forms.MessageBoxIcon.Warning);
    }
		public static void AnpMessageError(string csText)
    {
      // Same as the warning box but with the error icon. GoToUrl uses it to report failures.
      System.Windows.Forms.MessageBox.Show(csText, "", System.Windows.Forms.MessageBoxButtons.OK,  System.Windows.Forms.MessageBoxIcon.Error);
    }


    public static short ColorSterroIndex
    {
      get
      {
        // The index is computed again on each read by passing this fixed RGB colour to
        // AnpUtil.GetColorIndex. The riporto index below uses the same call with a different
        // colour.
        return AnpUtil.GetColorIndex(Color.FromArgb(255, 255, 157 ) );
      }
    }
    public static short ColorRiportoIndex
    {
      get
      {
        return AnpUtil.GetColorIndex(Color.FromArgb(255, 164, 164 ) );
      }
    }
    
    public static short ColorSterroStartIndex
    {
      get
      {
        // Fixed indices returned as constants. Unlike the two properties above, they don't go
        // through AnpUtil.
        return 3;
      }
    }
    public static short ColorRiportoStartIndex
    {
      get
      {
        return 6;
      }
    }
    public static short ColorSterroEndIndex
    {
      get
      {
        return 63;
      }
    }
    public static short ColorRiportoEndIndex
    {
      get
      {
        return 5;
      }
    }

    /// <summary>
    /// The folder is created first, so Directory.GetFiles can't fail for a missing directory. On an
    /// empty folder the loop stops at once and 1 is returned.
    /// </summary>
    public static int GetImageGoogleId()
    {
      string cPath = LocalFolderPath + @"\Analist" + @"\GoogleImage";
      if ( !Directory.Exists(cPath) )
        Directory.CreateDirectory(cPath);

      string[] files = Directory.GetFiles(cPath);
      int index = 1;
      // The loop tries 1, 2, 3 and so on, and returns the first number with no matching file. For
      // files numbered 1, 2 and 4 it returns 3, so a gap left by a deleted image is reused before
      // any higher number. Each step rescans the array, so the cost grows with files times index.
      while ( true )
      {
        if ( !AnpCommon.ExistFileGooleImage(files, index) )
          break;
        index++;
      }

      return index;
    }

    private static bool ExistFileGooleImage(string[] csFiles,  int index)
    {
      // The match is exact and case-sensitive on the name without its extension. Any extension
      // counts, and a file named with this prefix and the same number in another case does not
      // block that number.
      string cString = "AN_GOOGLE_EARTH_IMG_"+index.ToString();
      foreach ( string csFile in csFiles )
      {
        string csName = Path.GetFileNameWithoutExtension(csFile );
        if ( cString == csName )
          return true;
      }

      return false;
    }

    public static string TemplatePath
    {
      get
      {
        string csLanguage = "ANCalcoloVolumiTemplate.rtf";
        // Only the exact culture string "es-ES" selects the Spanish template. Any other value,
        // including "es" alone, falls back to the default file name.
        if ( Settings.Default.g_csCurrentCulture == "es-ES" )
          csLanguage = "ANCalcoloVolumiTemplate-es.rtf";


        string cPath = ExecutingAssemblyFolderPath + @"\" + csLanguage;
        return cPath;
      }
    }

    public static string InfrProTemplatePath
    {
      get
      {   
        string csLan = Settings.Default.g_csInfraProReportLanguage;
        string csLanguage = "ANInfraProReportTemplate.rtf";
        // ToUpper makes the check case-insensitive, so "it" and "It" also select the Italian
        // template. Every other value uses the default file.
        if ( csLan.ToUpper() == "IT" )
          csLanguage = "IT_ANInfraProReportTemplate.rtf";
        
        string cPath = ExecutingAssemblyFolderPath + @"\" + csLanguage;
        return cPath;
      }
    }

    public static string PileVolumeTemplatePath
    {
      get
      {
        string csLanguage = "ANVolumeCumuloTemplate.rtf";

        // Fixed file name beside this assembly. Its existence is not checked.
        string cPath = ExecutingAssemblyFolderPath + @"\" + csLanguage;
        return cPath;
      }
    }
    public static string PileVolumeTemplatePathEx
    {
      get
      {
        string csLanguage = "Template_Calcolo_Volumi.docx";

        string cPath = ExecutingAssemblyFolderPath + @"\" + csLanguage;
        return cPath;
      }
    }
    public static string PileVolumeTemplatePathLight
    {
      get
      {
        string csLanguage = "ANVolumeCumuloTemplateLight.rtf";

        string cPath = ExecutingAssemblyFolderPath + @"\" + csLanguage;
        return cPath;
      }
    }
    public static string TemplateVolPrismaPath
    {
      get
      {
        string csLanguage = "ANCalcoloVolumiPrismaTemplate.rtf";

        string cPath = ExecutingAssemblyFolderPath + @"\" + csLanguage;
        return cPath;
      }
    }

    public static string TemplateSuperficiTr
    {
      get
      {
        // The file name comes from the resource class, so the template used depends on the
        // resource value rather than on a setting. This getter only composes the path.
        string csLanguage = Properties.AnpCustomResource.lblSurfReport;
        string cPath = ExecutingAssemblyFolderPath + @"\" + csLanguage;
        return cPath;
      }
    }


    public static string OneRenderExePath
    {
      get 
      {
        string cPath="";
        RegistryKey pKey = null ;

        // path eseguibile
        pKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\OneRay.exe", false);
        if ( pKey != null )
          cPath = (string)pKey.GetValue("");
        if ( System.IO.File.Exists(cPath) )
          return cPath;

        return "";
      }
    }

    public static string ImageDetailDefault
    {
      get
      {
        // A relative subpath resolved against this assembly's folder on each read, not against the
        // current working directory.
        string cPath = @"Details\detail.bmp";

        cPath = ExecutingAssemblyFolderPath + @"\" + cPath;
        return cPath;
      }
    }

    public static void  GetBoxSize(int index, double dScaleX,  out double dWidthBox, out double dHeightBox, out double dWidthBoxInt)
    {
      dWidthBox = 0;
      dHeightBox = 0;

      // Only indices 0 to 4 set a size. Each step halves the sheet: the width becomes the previous
      // height and the height is about half the previous width. Any other index leaves width and
      // height at 0, although the inner margin is still set.
      if      ( index == 0 )
      {
        dHeightBox  = 841;
        dWidthBox   = 1189;
      }
      else if ( index == 1 )
      {
        dHeightBox  = 594;
        dWidthBox   = 841;
      }
      else if ( index == 2 )
      {
        dHeightBox  = 420;
        dWidthBox   = 594;
      }
      else if ( index == 3 )
      {
        dHeightBox  = 297;
        dWidthBox   = 420;
      }
      else if ( index == 4 )
      {
        dHeightBox  = 210;
        dWidthBox   = 297;
      }

      // aggiorna con rpoporzione A1,A2 ...
      dWidthBox = dWidthBox * dScaleX;
      dHeightBox = dHeightBox * dScaleX;
      dWidthBoxInt = 5 * dScaleX; // margine interno
    }


    /// <summary>
    /// From here the layer properties are plain getters over the static fields above. Each read
    /// returns the string cached at type initialization, and no property rereads the resource
    /// class.
    /// </summary>
    public static string LayerSezioni
    {
      get
      {
        return m_cLayerSezioni ;
      }
    }

    public static string LayerSezioniTracciato
    {
      get
      {
        return m_cLayerSezioniTracc ;
      }
    }
    public static string LayerSezioniTerr
    {
      get
      {
        return m_cLayerSezioniTerr ;
      }
    }
    public static string LayerSezioniName
    {
      get
      {
        return m_cLayerSezioniName ;
      }
    }
    public static string LayerSezioniTracce
    {
      get
      {
        return m_cLayerSezioniTracce ;
      }
    }
    public static string LayerProfiliTracce
    {
      get
      {
        return m_cLayerProfiliTracce ;
      }
    }
    public static string LayerSezioniTracceName
    {
      get
      {
        return m_cLayerSezioniTracceName ;
      }
    }
    public static string LayerSezioniProiez
    {
      get
      {
        return m_cLayerSezioniProiez ;
      }
    }
    public static string LayerSezioniQuot
    {
      get
      {
        return m_cLayerSezioniQuot ;
      }
    }
    public static string LayerSezioniBase
    {
      get
      {
        return m_cLayerSezioniBase ;
      }
    }
    public static string LayerSezioniProj
    {
      get
      {
        return m_cLayerSezioniProj ;
      }
    }
    public static string LayerSubAssembly
    {
      get
      {
        return m_cLayerSubAssebbly ;
      }
    }
    
    public static string LayerSezioniAsse
    {
      get
      {
        return m_cLayerSezioniAsse ;
      }
    }
    
    public static string LayerSezioniAsseProj
    {
      get
      {
        return m_cLayerSezioniAsseProj ;
      }
    }
    
    public static string LayerSezioniProgProiez
    {
      get
      {
        return m_cLayerSezioniProgProiez ;
      }
    }

    public static string LayerSezioniProjBase
    {
      get
      {
        return m_cLayerSezioniProjBase ;
      }
    }
    
    public static string LayerSezioniProgQuot
    {
      get
      {
        return m_cLayerSezioniProgQuot ;
      }
    }
    
    public static string LayerSezioniDiffQuot
    {
      get
      {
        return m_cLayerSezioniDiffQuot ;
      }
    }
    
    public static string LayerPicchettiPlanSez
    {
      get
      {
        return m_cLayerPicchettiPlanSez ;
      }
    }
    
    public static string LayerPicchettiPlanPuntiSez
    {
      get
      {
        return m_cLayerPicchettiPlanPuntiSez ;
      }
    }

    public static string LayerSezioniAree
    {
      get
      {
        return m_cLayerSezioniAree ;
      }
    }

    public static string LayerSezioniAreeVol
    {
      get
      {
        return m_cLayerSezioniAreeVol ;
      }
    }

    public static string LayerProfiliTracc
    {
      get
      {
        return m_cLayerProfiliTracc ;
      }
    }
    public static string LayerProfiliTracc2D
    {
      get
      {
        return m_cLayerProfiliTracc2D ;
      }
    }
    public static string LayerProfili
    {
      get
      {
        return m_cLayerProfili ;
      }
    }
    public static string LayerProfiliTerr
    {
      get
      {
        return m_cLayerProfiliTerr ;
      }
    }
    public static string LayerProfiliBase
    {
      get
      {
        return m_cLayerProfiliBase ;
      }
    }
    public static string LayerProfiliQuot
    {
      get
      {
        return m_cLayerProfiliQuot ;
      }
    }

    public static string LayerProfiliSectBase
    {
      get
      {
        return m_cLayerProfiliSectBase ;
      }
    }
    public static string LayerProfiliSectQuot
    {
      get
      {
        return m_cLayerProfiliSectQuot ;
      }
    }
    public static string LayerProfiliProiez
    {
      get
      {
        return m_cLayerProfiliProiez ;
      }
    }
    public static string LayerProfiliVertici
    {
      get
      {
        return m_cLayerProfiliVertici ;
      }
    }
    public static string LayerProfiliCommenti
    {
      get
      {
        return m_cLayerProfiliCommenti ;
      }
    }
    public static string LayerProfiliProjTransf
    {
      get
      {
        return m_cLayerProfiliProjTransf ;
      }
    }
    public static string LayerProfiliProj
    {
      get
      {
        return m_cLayerProfiliProj ;
      }
    }
    public static string LayerProfiliProgQuot
    {
      get
      {
        return m_cLayerProfiliProgQuot ;
      }
    }

    public static string LayerProfiliProjBase
    {
      get
      {
        return m_cLayerProfiliProjBase ;
      }
    }
    public static string LayerProfiliProgProiez
    {
      get
      {
        return m_cLayerProfiliProgProiez ;
      }
    }
    public static string LayerProfiliFognBase
    {
      get
      {
        return m_cLayerProfiliFognBase ;
      }
    }
    public static string LayerProfiliFognQuot
    {
      get
      {
        return m_cLayerProfiliFognQuot ;
      }
    }
    public static string LayerProfiliPendenze
    {
      get
      {
        return m_cLayerProfiliPendenze ;
      }
    }
    public static string LayerPicchettiPlan
    {
      get
      {
        return m_cLayerPicchettiPlan ;
      }
    }
    public static string LayerPicchettiPlanPunti
    {
      get
      {
        return m_cLayerPicchettiPlanPunti ;
      }
    }

    public static string LayerPicchettiProj
    {
      get
      {
        return m_cLayerPicchettiProj ;
      }
    }
    public static string LayerPicchettiProjPunti
    {
      get
      {
        return m_cLayerPicchettiProjPunti ;
      }
    }
    public static string LayerProfiliBoxStampa
    {
      get
      {
        return m_cLayerProfiliBoxStampa ;
      }
    }
    public static string LayerTracciati
    {
      get
      {
        return m_cLayerTracciati ;
      }
    }
    public static string LayerSterro
    {
      get
      {
        return m_csLayerSterro ;
      }
    }
    public static string LayerSterroBorder
    {
      get
      {
        return m_csLayerSterroBorder ;
      }
    }
    public static string LayerRiporto
    {
      get
      {
        return m_csLayerRiporto ;
      }
    }
    public static string LayerRiportoBorder
    {
      get
      {
        return m_csLayerRiportoBorder ;
      }
    }

    public static string LayerVincInizioRiporto
    {
      get
      {
        return m_csLayerVincInizioRiporto ;
      }
    }
    public static string LayerVincInizioSterro
    {
      get
      {
        return m_csLayerVincInizioSterro ;
      }
    }
    public static string LayerVincRiporto
    {
      get
      {
        return m_csLayerVincRiporto ;
      }
    }
    public static string LayerVincSterro
    {
      get
      {
        return m_csLayerVincSterro ;
      }
    }
    public static string LayerVincZero
    {
      get
      {
        return m_csLayerVincZero ;
      }
    }
    public static string LayerVincScambio
    {
      get
      {
        return m_csLayerVincScambio ;
      }
    }
    public static string LayerVincFineRiporto
    {
      get
      {
        return m_csLayerVincFineRiporto ;
      }
    }
    public static string LayerVincFineSterro
    {
      get
      {
        return m_csLayerVincFineSterro ;
      }
    }
    public static string LayerSuperficiBordo
    {
      get
      {
        return m_csLayerSuperficiBordo ;
      }
    }
    public static string LayerSuperfici
    {
      get
      {
        return m_csLayerSuperfici ;
      }
    }
    public static string LayerPointsIntersez
    {
      get
      {
        return m_csLayerPointsIntersez ;
      }
    }
    public static string LayerBordoProg
    {
      get
      {
        return m_csLayerBordoProg ;
      }
    }
    public static string LayerPointsTracc
    {
      get
      {
        return m_csLayerPointsTracc ;
      }
    }
    
    public static string LayerSezioneTipo
    {
      get
      {
        return m_csSezioneTipo ;
      }
    }
      
    public static string LayerCorridor
    {
      get
      {
        return m_csLayerCorridor ;
      }
    }
    public static string LayerCorridorTerr
    {
      get
      {
        return m_csLayerCorridorTerr ;
      }
    }
    public static string LayerCorridorPunti
    {
      get
      {
        return m_csLayerCorridorPoints ;
      }
    }
    public static string LayerCorridorVincoli
    {
      get
      {
        return m_csLayerCorridorPoly ;
      }
    }
    public static string LayerProgressive
    {
      get
      {
        return m_csLayerProgress ;
      }
    }
    public static string LayerIngombro
    {
      get
      {
        return m_csLayerIngombro ;
      }
    }
    public static string LayerIngombroQuote
    {
      get
      {
        return m_csLayerIngombroQuote ;
      }
    }
    public static string LayerIngombroTab
    {
      get
      {
        return m_csLayerIngombroTab ;
      }
    }
    public static string LayerSpianamenti
    {
      get
      {
        return m_csLayerSpianamenti ;
      }
    }
    public static string LayerScarpate
    {
      get
      {
        return m_csLayerScarpate ;
      }
    }
    public static string LayerVasche
    {
      get
      {
        return m_csLayerVasche ;
      }
    }

    /// <summary>
    /// These return the fixed literal names, so the image, points and DTM layers keep the same
    /// names whatever the resource class holds.
    /// </summary>
    public static string LayerGoogleImg
    {
      get
      {
        return m_csLayerGoogleImg ;
      }
    }

    public static string LayerGooglePnts
    {
      get
      {
        return m_csLayerGooglePnts ;
      }
    }
    public static string LayerGoogleDtm
    {
      get
      {
        return m_csLayerGoogleDtm ;
      }
    }


    public static string LayerBingImg
    {
      get
      {
        return m_csLayerBingImg ;
      }
    }

    public static string LayerBingPnts
    {
      get
      {
        return m_csLayerBingPnts ;
      }
    }
    public static string LayerBingDtm
    {
      get
      {
        return m_csLayerBingDtm ;
      }
    }


    public static string LayerPunti
    {
      get
      {
        return m_csLayerPunti ;
      }
    }
    public static string LayerPuntiCode
    {
      get
      {
        return m_csLayerPuntiCode ;
      }
    }
    public static string LayerVolumi
    {
      get
      {
        return m_csLayerVolumi ;
      }
    }

    public static string LayerGradoni
    {
      get
      {
        return m_csLayerGradoni ;
      }
    }

    public static string CurveTotModelName
    {
      get
      {
        return m_csCurveTotModelName ;
      }
    }

    public static string LayerEstrattiImage
    {
      get
      {
        return m_csLayerEstrattiImage ;
      }
    }
    public static string LayerEstrattiPoints
    {
      get
      {
        return m_csLayerEstrattiPoints ;
      }
    }

    public static string AgroSmartPluginFilePath
    {
      get
      {
        string cPath;
        // First candidate is a subfolder beside this assembly. When it is missing, the sibling
        // folder one level up is returned without an existence check, so the result may still
        // point to a missing file.
        cPath = ExecutingAssemblyFolderPath + @"\Agrosmart\AgroSmart.exe";
        if ( !System.IO.File.Exists(cPath) )
          cPath = ExecutingAssemblyFolderPath + @"\..\Agrosmart\AgroSmart.exe";

        return cPath;
      }
    }

    public static string SentinelHubWebPath
    {
      get
      {
        string cPath;
        // A fixed public web address returned on every read, meant to be opened with GoToUrl.
        cPath = @"https://apps.sentinel-hub.com/eo-browser/";

        return cPath;
      }
    }


    public static void GoToUrl(string csUrl)
    {
      try
      {
        // UseShellExecute with the open verb lets the shell pick the handler for the string, so a
        // web address opens in the default browser and a file path opens in its associated
        // program.
        ProcessStartInfo psi = new ProcessStartInfo() { UseShellExecute = true, Verb="open", FileName = csUrl };
        Process.Start(psi);
      }
      catch (System.Exception ex)
      {
        // Any failure to start the handler is caught and shown to the user with the address and
        // the exception message. The method never throws to its caller and gives no success
        // result.
        AnpMessageError("Problems opening link: " + csUrl + "\n\n" + ex.Message);
      }
    }

  }
}
