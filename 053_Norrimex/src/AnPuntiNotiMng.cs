/*
 * Reads and writes a pipe-delimited text file of known points, turning each line into an
 * AnPuntoNoto, and manages the attached monografia files kept in AnCommon.MonografieFolderPath.
 * LoadPuntiNoti parses the file into an ObservableCollection. SavePuntiNoti rewrites the whole
 * file, while AddPuntiNoti appends to it, and both write fields in the order name, north, east,
 * elevation, comment, monografia, group, latitude, longitude. The value "Seleziona" means no
 * attachment: it is filled in on load when that field is absent or empty and written back as an
 * empty field. SaveFileMonografia copies an attachment into the folder, generating a name when
 * none is given, and ViewMonografia opens it with its associated program.
 */
namespace Norrimex
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;

    internal class AnPuntiNotiMng
    {
        #region Public construction

        public static void LoadPuntiNoti(string csFilePath, out ObservableCollection<AnPuntoNoto> cPuntiNotiList)
        {
            cPuntiNotiList = new ObservableCollection<AnPuntoNoto>();
            // A missing file yields an empty list rather than an error.
            if (File.Exists(csFilePath) == false)
                return;

            string sLine;
            StreamReader roReader = new StreamReader(csFilePath);

            while ((sLine = roReader.ReadLine()) != null)
            {
                string[] vsSplit = sLine.Split('|');
                // Lines with fewer than five fields are skipped; fields 5 to 8 are optional. For
                // example, "P1|100|200|5|note" gives Nord 100, Est 200, Quota 5, monografia
                // "Seleziona", an empty group and latitude and longitude 0.
                if (vsSplit.Length >= 5)
                {
                    string csName = vsSplit[0];
                    // Column 1 holds Nord and column 2 holds Est, while the constructor takes Est
                    // first, so the indexes here are deliberately crossed.
                    double cdEst = AnUtility.ConvertToDouble(vsSplit[2]);
                    double cdNord = AnUtility.ConvertToDouble(vsSplit[1]);
                    double cdQuota = AnUtility.ConvertToDouble(vsSplit[3]);
                    string csCommento = vsSplit[4];
                    string csMonografia = "Seleziona";
                    string csGruppo = "";
                    if (vsSplit.Length >= 6)
                    {
                        csMonografia = vsSplit[5];
                        if (string.IsNullOrEmpty(csMonografia))
                            csMonografia = "Seleziona";
                    }
                    if (vsSplit.Length >= 7)
                        csGruppo = vsSplit[6];

                    double cdLat = 0.0;
                    double cdLong = 0.0;
                    // Older lines without latitude or longitude columns keep the 0.0 defaults.
                    if (vsSplit.Length >= 8)
                        cdLat = AnUtility.ConvertToDouble(vsSplit[7]);

                    if (vsSplit.Length >= 9)
                        cdLong = AnUtility.ConvertToDouble(vsSplit[8]);

                    AnPuntoNoto cPuntoNoto = new AnPuntoNoto(csName, cdEst, cdNord, cdQuota, csCommento, csMonografia, csGruppo, cdLat, cdLong);
                    cPuntiNotiList.Add(cPuntoNoto);
                }
            }

            roReader.Close();
        }

        internal static void SavePuntiNoti(string csFilePath, ObservableCollection<AnPuntoNoto> cPuntiNotiList)
        {
            // Deleting first means the file ends up holding exactly the current list, replacing
            // any earlier contents.
            if (File.Exists(csFilePath))
                File.Delete(csFilePath);

            StreamWriter roSw = new StreamWriter(csFilePath);
            foreach (AnPuntoNoto cPuntoNoto in cPuntiNotiList)
            {
                string csMonografia = cPuntoNoto.Monografia;
                if (csMonografia == "Seleziona")
                    csMonografia = "";

                // Nord, Est and Quota are written with three decimals, so a value loaded as
                // 12.34567 is saved as 12.346, while latitude and longitude use the default
                // ToString.
                string csValue = string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}", cPuntoNoto.Name, cPuntoNoto.Nord.ToString("f3"), cPuntoNoto.Est.ToString("f3"), cPuntoNoto.Quota.ToString("f3"), cPuntoNoto.Commento, csMonografia, cPuntoNoto.Gruppo, cPuntoNoto.Latitudine.ToString(), cPuntoNoto.Longitudine.ToString());
                roSw.WriteLine(csValue);
            }
            roSw.Flush();
            roSw.Close();
        }

        internal static void AddPuntiNoti(string csFilePath, List<AnPuntoNoto> cPuntiNotiList)
        {
            // Append mode keeps the existing lines and does not check for names that are already
            // present.
            StreamWriter roSw = new StreamWriter(csFilePath, true);
            foreach (AnPuntoNoto cPuntoNoto in cPuntiNotiList)
            {
                string csMonografia = cPuntoNoto.Monografia;
                if (csMonografia == "Seleziona")
                    csMonografia = "";

                string csValue = string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}", cPuntoNoto.Name, cPuntoNoto.Nord.ToString("f3"), cPuntoNoto.Est.ToString("f3"), cPuntoNoto.Quota.ToString("f3"), cPuntoNoto.Commento, csMonografia, cPuntoNoto.Gruppo, cPuntoNoto.Latitudine.ToString(), cPuntoNoto.Longitudine.ToString());
                roSw.WriteLine(csValue);
            }
            roSw.Flush();
            roSw.Close();
        }

        internal static bool FindPuntoNoto(string csPuntoName, ObservableCollection<AnPuntoNoto> cPuntiNotiList, out AnPuntoNoto cPuntoNoto)
        {
            cPuntoNoto = null;
            // Matching is case-insensitive because both sides are upper-cased. The first match
            // wins, and the out value stays null when nothing matches.
            csPuntoName = csPuntoName.ToUpper();
            foreach (AnPuntoNoto cPuntoNotoL in cPuntiNotiList)
            {
                if (csPuntoName == cPuntoNotoL.Name.ToUpper())
                {
                    cPuntoNoto = cPuntoNotoL;
                    return true;
                }
            }
            return false;
        }

        #endregion Public construction

        #region File monografie

        internal static void SaveFileMonografia(string csFilePath, ref string csBlockName)
        {
            // The parameter is passed by ref so that the caller receives the generated name to
            // store on the point.
            if (string.IsNullOrEmpty(csBlockName))
                csBlockName = GetNewFileName();

            try
            {
                // An existing file with the same name is overwritten. Any failure is only shown in
                // a message box and is not passed on to the caller.
                string csTarget = AnCommon.MonografieFolderPath + "\\" + csBlockName;
                if (File.Exists(csTarget))
                    File.Delete(csTarget);

                File.Copy(csFilePath, csTarget);
            }
            catch (Exception err)
            {
                System.Windows.Forms.MessageBox.Show(err.Message);
            }
        }

        private static string GetNewFileName()
        {
            string csModelFolder = AnCommon.MonografieFolderPath;
            int viIndex = 0;
            string[] vsFiles = Directory.GetFiles(csModelFolder);
            // The index starts at 1 and stops at the first free name. If the folder holds
            // Monografia1.pdf and Monografia2.pdf, the result is Monografia3.pdf. If it holds only
            // Monografia2.pdf, the result is Monografia1.pdf.
            do
            {
                viIndex++;
            } while (ExistModel("Monografia" + viIndex.ToString(), vsFiles));

            return "Monografia" + viIndex.ToString() + ".pdf";
        }

        private static bool ExistModel(string csName, string[] csFiles)
        {
            foreach (string csFile in csFiles)
            {
                // The extension is ignored, so any file named Monografia1 with any extension takes
                // index 1. The comparison is case-sensitive.
                if (System.IO.Path.GetFileNameWithoutExtension(csFile) == csName)
                    return true;
            }
            return false;
        }

        public static void ViewMonografia(AnPuntoNoto cPuntoNoto)
        {
            string csPath = AnCommon.MonografieFolderPath + "\\" + cPuntoNoto.Monografia;
            if (File.Exists(csPath) == false)
            {
                Program.MessageBox("Monografia non trovata per il punto selezionato");
                return;
            }

            // Starting a process with a document path opens it in the program the system
            // associates with its extension.
            Process.Start(csPath);
        }

        #endregion File monografie
    }
}
