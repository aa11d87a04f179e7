using System;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using System.Diagnostics;
using System.Globalization;


namespace MasterMap
{
    class AnCommon
    {
        public static String ApplicationStartupPath
        {
            get
            {
                return System.Windows.Forms.Application.StartupPath;
            }
            
        }

        public static String ExecutingAssemblyFolderPath
        {
            get
            {
                String csExecutingAssemblyFolderPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                csExecutingAssemblyFolderPath = Directory.GetParent(csExecutingAssemblyFolderPath).FullName;

                return csExecutingAssemblyFolderPath;
            }
        }

        public static String ANTextWordPath
        {
            get
            {
                String csPath = "";
                RegistryKey cRegistryKey = null;

                cRegistryKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\BeldaLio.exe", false);
                
                if (cRegistryKey != null)
                    csPath = (String)cRegistryKey.GetValue("");
              
                if (File.Exists(csPath))
                    return csPath;

                csPath = AnCommon.ApplicationStartupPath+@"\BeldaLio\BeldaLio.exe";
                if (File.Exists(csPath))
                    return csPath;

                if (MessageBox.Show("Attenzione programma ANWord non installato. Eseguire il download automatico dal sito www.mapwarelabs.example?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return "";

                Process.Start("http://www.mapwarelabs.example/Download/Setup/ANWord_setup.exe");

                return "";
            }
        }
 
        public static String AppXDataName
           {
               get
               {
                   return "MELBELIX_P";
               }
           }

        public static String LayerEstrattiBlocks
        {
            get
            {
                return m_csLayerEstrattiBlocks;
            }
            set
            {
                m_csLayerEstrattiBlocks = value;
            }
        }

        public static String LayerEstrattiImage
        {
            get
            {
                return m_csLayerEstrattiImage;
            }
            set
            {
                m_csLayerEstrattiImage = value;
            }
        }

        public static String LayerEstrattiPoints
        {
            get
            {
                return m_csLayerEstrattiPoints;
            }
            set
            {
                m_csLayerEstrattiPoints = value;
            }
        }
        public static String LayerEstrattiPointsRil
        {
            get
            {
                return m_csLayerEstrattiPointsRil;
            }
            set
            {
                m_csLayerEstrattiPointsRil = value;
            }
        }

        public static String LayerEstrattiLines
        {
            get
            {
                return m_csLayerEstrattiLines;
            }
            set
            {
                m_csLayerEstrattiLines = value;
            }
        }

        public static double ConvertToDouble(String csExpression)
        {
            CultureInfo ci = new System.Globalization.CultureInfo("en-US");
            NumberFormatInfo provider = ci.NumberFormat;
            double returnValue = 0;

            csExpression = csExpression.Replace(',', '.');
            System.Double.TryParse((System.Convert.ToString(csExpression)), NumberStyles.Any, provider, out returnValue);
            return returnValue;
        }

        // Local folder

        public static String LocalFolderPathTextControl
        {
            get
            {
                String csFolder = System.Environment.GetFolderPath
                (System.Environment.SpecialFolder.ApplicationData) + @"\Mapware Labs";

                // Check local directory
                if (! Directory.Exists(csFolder + @"\BeldaLio"))
                    Directory.CreateDirectory(csFolder + @"\BeldaLio");

                return csFolder + @"\BeldaLio";
            }
        }

        private static String m_csLayerEstrattiBlocks  = "ANP_ESTRATTI_BLOCCHI";
        private static String m_csLayerEstrattiImage   = "ANP_ESTRATTI_IMG";
        private static String m_csLayerEstrattiPoints  = "ANP_ESTRATTI_PUNTI";
        private static String m_csLayerEstrattiPointsRil = "ANP_ESTRATTI_PUNTI_RIL";

        private static String m_csLayerEstrattiLines   = "ANP_ESTRATTI_LINEE";

       

    }

}
