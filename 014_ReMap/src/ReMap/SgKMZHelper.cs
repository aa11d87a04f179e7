using System;
using System.IO;
using System.Windows.Forms;

namespace ReMap
{
    /*
    // ************************************************************************
    // SgKMZHelper
    //
    /// <summary>
    /// funzione creata per alleggerire il codice, sposto in questa classe le funzioni
    /// che hanno a che fare col codice specifico del formato KML per i linguaggi di programmazione
    /// </summary>
    // ************************************************************************
    */
    static class SgKMZHelper
    {
        /*
    // ************************************************************************
    // Create
    //
    /// <summary>
    /// crea l'archivio kmz specificato col nome della variabile con le informazioni precisate
    /// </summary>
    // ************************************************************************
    */
        public static bool Create(string csFileName, SgKMLInfo cKmlInfo)
        {
            // The KML is always written first as doc.kml in the temp folder. For KMZ output the
            // whole temp folder, with textures in subfolders, gets zipped.
            bool ret = cKmlInfo.CKMLFileMng.MakeKMLFromList(SgCommon.TempPath + "\\doc.kml", cKmlInfo.CList);
            if (ret)
            {
                try
                {
                    // A .kml target only gets a copy of doc.kml, and the temp folder is removed
                    // afterwards. Any other extension is written as a zip archive.
                    if (Path.GetExtension(csFileName).ToUpper() == ".KML")
                    {
                        // copia il file
                        if (File.Exists(csFileName)) File.Delete(csFileName);
                        File.Copy(SgCommon.TempPath + "\\doc.kml", csFileName);
                        // svuota la directory temporanea dei files kmz
                        System.IO.Directory.Delete(SgCommon.TempPath, true);
                        return true;
                    }
                    // la directory temporanea dove salva i vari files da aggreagare in uno zip
                    DirectoryInfo cSourceDirectory = new DirectoryInfo(SgCommon.TempPath);
                    DirectoryInfo[] cDirectories = cSourceDirectory.GetDirectories();

                    // Generates an empty zip file
                    using (var archive = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(csFileName)))
                    {
                    }

                    using (ICSharpCode.SharpZipLib.Zip.ZipFile cZip = new ICSharpCode.SharpZipLib.Zip.ZipFile(csFileName))
                    {
                        cZip.BeginUpdate();
                        FileInfo[] cFiles = cSourceDirectory.GetFiles();
                        foreach (FileInfo cFile in cFiles)
                        {
                            cZip.Add(cFile.FullName, cFile.Name);
                        }

                        // Only one level of subfolders is archived. Deeper folders are not
                        // included.
                        foreach (DirectoryInfo cDirectory in cDirectories)
                        {
                            cZip.AddDirectory(cDirectory.Name);
                            cFiles = cDirectory.GetFiles();
                            // aggiungo il file al contenitore zip
                            foreach (FileInfo cFile in cFiles)
                            {
                                cZip.Add(cFile.FullName, cDirectory.Name + "\\" + cFile.Name);
                            }
                        }
                        cZip.CommitUpdate();
                    }

                    // svuota la directory temporanea dei files kmz
                    System.IO.Directory.Delete(SgCommon.TempPath, true);
                }
                catch (Exception eSaveError)
                {
                    MessageBox.Show(eSaveError.Message);
                    return false;
                }
            }
            else MessageBox.Show(AnpCustomResource.msgErrorCreateFile + " " + cKmlInfo.CKMLFileMng.CsError);
            // ret is still true here after a successful zip. Exceptions return false before this
            // point.
            return ret;
        }
    }
}
