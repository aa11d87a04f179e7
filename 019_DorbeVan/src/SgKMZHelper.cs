/*
 * Packs the graphic objects into a KMZ archive. SgKMLInfo pairs a KML writer with the object list,
 * and SgKMZHelper.Create writes doc.kml into the temp folder, zips that folder's files plus one
 * level of subfolders into the target file, and then deletes the temp folder. A four-step progress
 * bar tracks the work, and any failure shows a message box and returns false.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

namespace DorbeVan
{
    internal class SgKMLInfo
    {
        private SgKMLHelper     m_cKMLFileMng   = null;
        private System.Collections.Generic.List<SgCadObject> m_cList            = null;

        public SgKMLHelper CKMLFileMng
        {
            get { return m_cKMLFileMng; }
        }
        public System.Collections.Generic.List<SgCadObject> CList
        {
            get { return m_cList; }
        }
        /// <summary>
        /// Null arguments throw here, so Create can dereference both properties without checking
        /// them.
        /// </summary>
        public SgKMLInfo(ref SgKMLHelper cKMLFileMng, ref System.Collections.Generic.List<SgCadObject> cList)
        {
            if (cKMLFileMng == null) { throw new System.Exception("cKMLFileMng is null"); }
            if (cList == null) { throw new System.Exception("cList is null"); }

            m_cKMLFileMng = cKMLFileMng;
            m_cList = cList;
        }
    }
    /// <summary>
    /// Classe di servizio statica per KMZ
    /// </summary>
    internal static class SgKMZHelper
    {
        public static bool Create(string csFileName, SgKMLInfo cKmlInfo)
        {
            Program.PROGRESSBAR.InizializeProgressBar("Scrittura degli oggetti grafici...", 4);
            // doc.kml is written into the same temp folder that is zipped whole below, so it
            // becomes a top-level entry of the archive.
            bool bResult = cKmlInfo.CKMLFileMng.MakeKMLFromList(SgCommon.TempPath + "\\doc.kml", cKmlInfo.CList);
            if (bResult)
            {
                Program.PROGRESSBAR.SetProgressBarValue(1);
                Program.PROGRESSBAR.SetSubTitle("Pack in corso dei file...");
                try
                {
                    DirectoryInfo   cDir    = new DirectoryInfo(SgCommon.TempPath);
                    DirectoryInfo[] cDirs   = cDir.GetDirectories();

                    // Creates or overwrites the target as an empty zip, so that ZipFile can open
                    // it for BeginUpdate and CommitUpdate.
                    using (ZipOutputStream cZip = new ZipOutputStream(File.Create(csFileName))) { }
                    using (ZipFile cZipFile = new ZipFile(csFileName))
                    {
                        cZipFile.BeginUpdate();

                        FileInfo[] cLstFiles = cDir.GetFiles();
                        foreach (FileInfo cFile in cLstFiles)
                        {
                            cZipFile.Add(cFile.FullName, cFile.Name);
                        }
                        Program.PROGRESSBAR.SetProgressBarValue(2);
                        // Only direct subfolders are read, so files nested two levels deep are not
                        // packed.
                        foreach (DirectoryInfo cSubDir in cDirs)
                        {
                            cZipFile.AddDirectory(cSubDir.Name);

                            cLstFiles = cSubDir.GetFiles();
                            foreach (FileInfo cFile in cLstFiles)
                            {
                                cZipFile.Add(cFile.FullName, cSubDir.Name + "\\" + cFile.Name);
                            }
                        }
                        cZipFile.CommitUpdate();
                    }
                    Program.PROGRESSBAR.SetProgressBarValue(3);
                    Program.PROGRESSBAR.SetSubTitle("Rimozione dei file temporanei...");
                    // The recursive delete runs only after CommitUpdate succeeds, so if an
                    // exception is thrown earlier the temp files stay on disk.
                    Directory.Delete(SgCommon.TempPath, true);
                    Program.PROGRESSBAR.SetProgressBarValue(4);
                }
                catch (Exception cEx)
                {
                    MessageBox.Show(cEx.Message);
                    return false;
                }
            }
            else
            {
                MessageBox.Show("Impossibile creare il file; dettaglio errore: " + cKmlInfo.CKMLFileMng.CsError);
            }
            return bResult;
        }
    }
}
