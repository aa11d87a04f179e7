/*
 * Reads and writes a list of code entries as text lines of pipe-separated fields, copies a drawing
 * file into the codes folder under a block name, and finds an entry by name. LoadCodici and
 * SaveCodici use the same Name|Value|attribute layout. The placeholder "Seleziona" is stored as an
 * empty third field and restored when the file is read. SaveFileDwg asks GetNewFileName, which
 * uses ExistModel, for the first free "Blocco_N" name when the caller gives none. The methods are
 * static and share no state.
 */
using System;

using System.Collections.ObjectModel;

using System.Windows.Forms;
using System.IO;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;


namespace Norrimex
{
    internal class AnCodiciMng
    {
        #region Methods

        /// <summary>
        /// The out collection is replaced before anything else, so a missing file gives an empty
        /// list rather than null. Lines with fewer than two fields are skipped, and fields after
        /// the third are ignored.
        /// </summary>
        public static void LoadCodici(string csFilePath, out ObservableCollection<AnData> cCodiciList)
        {
            cCodiciList = new ObservableCollection<AnData>();
            if (!File.Exists(csFilePath))
            {
                return;
            }

            string csCodice;
            StreamReader fr = new StreamReader(csFilePath);
            while ((csCodice = fr.ReadLine()) != null)
            {
                string[] csSplit = csCodice.Split('|');
                if (csSplit.Length >= 2)
                {
                    // Default attribute when the line has only two fields or an empty third one.
                    // For example, "A|10" and "A|10|" both load with Value2 set to "Seleziona".
                    String csTagType = "Seleziona";
                    if (csSplit.Length >= 3)
                    {
                        csTagType = csSplit[2];
                        if (String.IsNullOrEmpty(csTagType))
                        {
                            csTagType = "Seleziona";
                        }
                    }
                    AnData cNewCodice = new AnData(csSplit[0], csSplit[1], csTagType);
                    cCodiciList.Add(cNewCodice);
                }
            }
            fr.Close();
        }

        /// <summary>
        /// Rewrites the whole file with one line per entry, in collection order, so entries removed
        /// from the list disappear from the file.
        /// </summary>
        internal static void SaveCodici(string csFilePath, ObservableCollection<AnData> cCodiciList)
        {
            if (File.Exists(csFilePath))
            {
                File.Delete(csFilePath);
            }
            
            StreamWriter fw = new StreamWriter(csFilePath);
            foreach (AnData cCodice in cCodiciList)
            {
                string csAttrib = cCodice.Value2.ToString();
                // Undoes the default set by LoadCodici, so the placeholder is written as an empty
                // third field.
                if (csAttrib == "Seleziona")
                {
                    csAttrib = "";
                }
                string csRec = cCodice.Name + "|" + cCodice.Value.ToString() + "|" + csAttrib;
                fw.WriteLine(csRec);
            }
            fw.Flush();
            fw.Close();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="csFilePath"></param>
        /// <param name="csBlockName"></param>
        internal static void SaveFileDwg(string csFilePath, ref string csBlockName)
        {
            // csBlockName is passed by ref, so a generated name goes back to the caller.
            if (String.IsNullOrEmpty(csBlockName))
            {
                csBlockName = GetNewFileName();
            }

            try
            {
                string csPath = AnCommon.FilesDwgCodesFolderPath + @"\" + csBlockName + ".dwg";
                // File.Copy without an overwrite flag fails if the target exists, so an older
                // drawing with the same block name is deleted first. Any error is only shown in a
                // message box and is not passed on to the caller.
                if (File.Exists(csPath))
                {
                    File.Delete(csPath);
                }
                File.Copy(csFilePath, csPath);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Counts up from 1 and returns the first "Blocco_N" that no file in the codes folder uses
        /// as its name without extension. For example, with Blocco_1.dwg and Blocco_3.dwg present
        /// it returns Blocco_2. Files with any extension count.
        /// </summary>
        private static string GetNewFileName()
        {
            string csAppPath = AnCommon.FilesDwgCodesFolderPath ;
            int nIdx = 0;
            string[] csFiles = Directory.GetFiles(csAppPath);
            do 
            {
                nIdx++;
            } while (ExistModel("Blocco_" + nIdx.ToString(), csFiles));

            return("Blocco_" + nIdx.ToString());
        }

        private static bool ExistModel(string csName, string[] csFiles)
        {
            foreach (string csFile in csFiles)
            {
                // Exact, case-sensitive comparison of the bare file name.
                if (Path.GetFileNameWithoutExtension(csFile) == csName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cCodiciList"></param>
        /// <param name="csCode"></param>
        /// <param name="cCode"></param>
        /// <returns></returns>
        public static bool GetCode(ObservableCollection<AnData> cCodiciList, string csCode, out AnData cCode)
        {
            // Returns the first entry whose Name equals csCode exactly. When nothing matches, it
            // returns false and cCode stays null.
            cCode = null;
            foreach (AnData cCodeItem in cCodiciList)
            {
                if (cCodeItem.Name == csCode)
                {
                    cCode = cCodeItem;
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
