using System;
using System.IO;

namespace Norrimex
{
    partial class AnCommon
    {
        // Cartella "Melbelix 2009" dei file di scambio con il plugin di Google Earth (come GEExportFilePath).
        static string GEFolderPath
        {
            get
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Melbelix Group";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path = path + "\\Melbelix 2009";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        // file Xml che il plugin scrive dopo "ImportAnalist" (punti e immagine scelti in Google Earth)
        public static string GEImportFilePath
        {
            get
            {
                string path = GEFolderPath + "\\geimport.xml";
                return path;
            }
        }

        // file Xml del libretto che il plugin legge per il Kml/Kmz
        public static string GETmpFilePath
        {
            get
            {
                string path = GEFolderPath + "\\getmp.xml";
                return path;
            }
        }

        // cartella servita dal server http locale (GEServer) con le immagini raster esportate
        public static string ServerFolderPath
        {
            get
            {
                string path = GEFolderPath + "\\Server";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }
    }
}
