using System;
using System.IO;
using System.Reflection;

namespace InterTAF
{
    /// <summary>
    /// Percorsi e nomi comuni del programma.
    /// </summary>
    internal static class ItfCommon
    {
        /// <summary>
        /// Nome con cui inizia il titolo della finestra di AutoCAD OEM.
        /// </summary>
        public const string AutocadOEMName = "InterTAF";

        /// <summary>
        /// Cartella dell'assembly in esecuzione (modelli di stampa, archivio province e comuni).
        /// </summary>
        public static string ExecutingAssemblyFolderPath
        {
            get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); }
        }

        /// <summary>
        /// Cartella dei dati locali dell'utente (Melbelix Group).
        /// </summary>
        public static string LocalFolderPathAG
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + "Melbelix Group"; }
        }

        /// <summary>
        /// Cartella dei file TAF: una sottocartella per provincia (TAFFolder\Provincia\Provincia.taf).
        /// </summary>
        public static string TAFFolder
        {
            get { return LocalFolderPathAG + "\\" + "InterTAF" + "\\" + "TAF"; }
        }

        /// <summary>
        /// Programma di stampa ANWord (BeldaLio.exe) installato accanto a InterTAF.
        /// </summary>
        public static string ANTextWordPath
        {
            get { return Path.Combine(ExecutingAssemblyFolderPath, "BeldaLio.exe"); }
        }

        /// <summary>
        /// Archivio delle province ("Sigla|Nome" per riga) e dei comuni ("Sigla|Codice|Nome" per riga).
        /// </summary>
        public static string ProvinceFile
        {
            get { return Path.Combine(ExecutingAssemblyFolderPath, "Province.txt"); }
        }

        public static string ComuniFile
        {
            get { return Path.Combine(ExecutingAssemblyFolderPath, "Comuni.txt"); }
        }

        /// <summary>
        /// File di scambio con Melbelix (ANLSXML: i punti fiduciali o le misurate da caricare), nella
        /// cartella "Melbelix 2009" dei dati dell'utente.
        /// </summary>
        public static string AnlsTmpXmlPath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + "Melbelix Group" + "\\" + "Melbelix 2009" + "\\" + "anlstmp.xml"; }
        }

        /// <summary>
        /// Indirizzi del sito dei file TAF e delle monografie.
        /// </summary>
        public const string TAFDownloadUrl = "http://www.pfviewer.example/taf/";
        public const string MonografiaUrl = "http://www.pfviewer.example/Monografia.aspx?pf=";
    }
}
