/*
 * Links fiducial-point (PF) names to TAF files and to the external InterTAF tool. FindPF parses a
 * PF name with SplitPF, opens the TAF file of its municipality under AnCommon.TAFLocalFolderPath,
 * scans it for the point, and adds or replaces the entry in the caller's list. The list overload
 * of StartInterTAF and StartInterTAFMisurate both rewrite the temporary file at
 * AnCommon.AnlsTmpXmlPath with the names before calling InterTAF, so that file is overwritten on
 * each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Collections.ObjectModel;

namespace Norrimex
{
    public static class AnTAFMng
    {
        /// <summary>
        /// Returns PF_NAME_NOTCORRECT if the name cannot be split, leaving the list unchanged.
        /// Returns PF_TAF_NOTEXIST if the municipality's file is missing, after adding an empty
        /// entry for a name not yet listed. Returns PF_OK when a new point is found and added, and
        /// PF_ALREADYEXIST when a listed point is found and its entry replaced. Returns PF_NOTFIND
        /// when the file has no match, leaving the list unchanged. Names are compared
        /// case-insensitively because both sides are upper-cased.
        /// </summary>
        public static TAFErrorCode FindPF(string csPFName, ref ObservableCollection<AnGlobalPF> cPointsList)
        {
            csPFName = csPFName.ToUpper();

            AnGlobalPF cPF = new AnGlobalPF();

            bool bAlreadyListed = false;
            int nIndex = 0;

            for (int i = 0; i < cPointsList.Count; i++)
            {
                var cPF2 = cPointsList[i];

                if (cPF2.Nome.ToUpper() == csPFName)
                {
                    nIndex = i;
                    bAlreadyListed = true;
                    break;
                }
            }



            string sPF, sFoglio, sAllegato, sProv, sCodeComune;

            bool bValue = SplitPF(csPFName, out sPF, out sFoglio, out sAllegato, out sProv, out sCodeComune);

            if (!bValue)
            {
                return TAFErrorCode.PF_NAME_NOTCORRECT;
            }

            // Example: municipality code "C1" gives TAFLocalFolderPath\C1\C1.taf.
            string csTAFPath =
                AnCommon.TAFLocalFolderPath + "\\" + sCodeComune + "\\"
                + sCodeComune + ".taf";

            if (!File.Exists(csTAFPath))
            {
                if (!bAlreadyListed)
                {
                    cPF = new AnGlobalPF(csPFName);

                    cPointsList.Add(cPF);
                }

                return TAFErrorCode.PF_TAF_NOTEXIST;
            }


            StreamReader sr = File.OpenText(csTAFPath);

            string sLine = null;

            while ((sLine = sr.ReadLine()) != null)
            {
                // check della lunghezza della linea letta
                if (sLine.Length == 251)
                {
                    // Fill runs on every 251-character line, writing into a separate object that
                    // replaces the listed entry only when the point is found.
                    cPF.Fill(sLine);

                    // Lines of any other length are skipped, and the first record whose name
                    // matches ends the scan.
                    if (cPF.Nome.ToUpper() == csPFName)
                    {
                        sr.Close();

                        if (!bAlreadyListed)
                        {
                            cPointsList.Add(cPF);

                            return TAFErrorCode.PF_OK;
                        }
                        else
                        {
                            cPointsList[nIndex] = cPF;

                            return TAFErrorCode.PF_ALREADYEXIST;
                        }
                    }
                }
            }



            sr.Close();

            return TAFErrorCode.PF_NOTFIND;
        }

        /// <summary>
        /// Splits a name of the form name/sheet-attachment/municipality; fewer than three
        /// slash-separated parts fails. The fourth character of the second part is the attachment,
        /// with "0" meaning none: "0140" gives sheet "14" and no attachment, while "014A" gives
        /// attachment "A". The province name, found through the municipality code, has spaces and
        /// apostrophes removed. If that lookup fails the province stays empty, but the call still
        /// returns true.
        /// </summary>
        public static Boolean SplitPF(string csPFName, out string csNomePF, out string csFoglio, out string csAllegato,
            out string csProv, out string csCodeComune)
        {
            csNomePF = "";
            csFoglio = "";
            csAllegato = "";
            csProv = "";
            csCodeComune = "";

            // ALAE027/0140057
            string[] sSplit = csPFName.Split('/');
            if (sSplit.Length < 3) return false;

            csNomePF = sSplit[0];
            // The first three characters are the sheet with leading zeros dropped: "007" gives
            // "7", "014" gives "14". A second part shorter than four characters is rejected.
            if (sSplit[1].Length < 4) return false;
            csFoglio = sSplit[1].Substring(0, 3);
            // crop per togliere zeri iniziali
            if (csFoglio[0].ToString() + csFoglio[1] == "00") csFoglio = csFoglio.Substring(2, 1);
            else if (csFoglio[0] == '0') csFoglio = csFoglio.Substring(1, 2);

            csAllegato = sSplit[1].Substring(3, 1);
            if (csAllegato == "0") csAllegato = "";

            csProv = "";
            csCodeComune = sSplit[2];

            AnData cPr;
            Boolean bProv = ProvinceComuniProcedures.GetProvinciaFromComune(csCodeComune, out cPr);
            if (bProv)
            {
                csProv = cPr.Name.Replace(" ", "");
                csProv = csProv.Replace("'", "");
            }

            return true;
        }

        public static void StartInterTAF(IntPtr cOwner)
        {
            // Control.FromHandle wraps the native owner handle as the IWin32Window that InterTAF
            // expects.
            IWin32Window cWindow = Control.FromHandle(cOwner);

            InterTAF.Program.ITF_INTERTAF(cWindow);
        }

        public static void StartMonograf(IntPtr cOwner)
        {
            IWin32Window cWindow = Control.FromHandle(cOwner);

            InterTAF.Program.ITF_MONOGRAF(cWindow);
        }


        /// <summary>
        /// Writes each PF name as a NAME/VALUE pair and runs ITF_LPF, passing bShow through. Each
        /// entry whose name exactly matches a returned item is then replaced by a new AnGlobalPF
        /// built from that item's plan and height data. Matching is case-sensitive, the first match
        /// wins, and entries with no match are left as they are.
        /// </summary>
        public static void StartInterTAF(ref ObservableCollection<AnGlobalPF> cPointsList, IntPtr cOwner, Boolean bShow)
        {

            string csAnlsXml = AnCommon.AnlsTmpXmlPath;
            if (System.IO.File.Exists(AnCommon.AnlsTmpXmlPath))
            {
                System.IO.File.Delete(AnCommon.AnlsTmpXmlPath);
            }

            System.IO.StreamWriter writer = new System.IO.StreamWriter(AnCommon.AnlsTmpXmlPath);

            writer.WriteLine("<ANLSXML>");

            foreach (AnGlobalPF cPF in cPointsList)
            {
                writer.WriteLine("<NAME>" + cPF.Nome + "</NAME>");
                writer.WriteLine("<VALUE></VALUE>");
            }

            writer.WriteLine("</ANLSXML>");

            writer.Close();

            IWin32Window cWindow = Control.FromHandle(cOwner);

            List<InterTAF.ItfTAF> cItfPoints = InterTAF.Program.ITF_LPF(cWindow, bShow);

            // aggiornamento dati
            for (int i = 0; i < cPointsList.Count; i++)
            {
                var cPF = cPointsList[i];

                // vedere se esiste in cItfPoints
                foreach (var cItf in cItfPoints)
                {
                    if (cItf.Name == cPF.Nome)
                    {
                        cPF = new AnGlobalPF(
                            cItf.Name, cItf.CsMonPlan,
                        cItf.DNord, cItf.DEst, cItf.NAttend,
                        cItf.CsMonAlt, cItf.DQuota, cItf.NAttAlt);

                        // Assigning by index replaces the element, so the ObservableCollection
                        // raises a Replace change for bound views.
                        cPointsList[i] = cPF;

                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Each row becomes one NAME element whose value attribute holds Rilevata.ToString() and
        /// whose text is the two fiducial names joined by "$", e.g. &lt;NAME
        /// value="X"&gt;A$B&lt;/NAME&gt;. Nothing is read back after ITF_LMIS.
        /// </summary>
        public static void StartInterTAFMisurate(ObservableCollection<AnGlobalAnalisiFid> cPointsList, IntPtr cOwner)
        {
            string csAnlsXml = AnCommon.AnlsTmpXmlPath;
            if (System.IO.File.Exists(AnCommon.AnlsTmpXmlPath))
            {
                System.IO.File.Delete(AnCommon.AnlsTmpXmlPath);
            }

            System.IO.StreamWriter writer = new System.IO.StreamWriter(AnCommon.AnlsTmpXmlPath);

            writer.WriteLine("<ANLSXML>");

            foreach (AnGlobalAnalisiFid cFid in cPointsList)
            {
                string sLine = "<NAME value=\"" + cFid.Rilevata.ToString() + "\">"
                    + cFid.Fiduciale1 + "$" + cFid.Fiduciale2 + "</NAME>";

                writer.WriteLine(sLine);
            }

            writer.WriteLine("</ANLSXML>");

            writer.Close();

            IWin32Window cWindow = Control.FromHandle(cOwner);

            InterTAF.Program.ITF_LMIS(cWindow);
        }
    }
}
