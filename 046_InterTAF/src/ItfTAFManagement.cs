using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using System.Windows.Forms;

namespace InterTAF
{
    /// <summary>
    /// Gestione dei file TAF (punti fiduciali per provincia) e delle mutue distanze.
    /// </summary>
    public class ItfTAFManagement
    {
        /// <summary>
        /// Percorso del file TAF della provincia: TAFFolder\Provincia\Provincia.taf (senza spazi e apostrofi).
        /// </summary>
        public static string TAFFilePath(string csProvincia)
        {
            csProvincia = csProvincia.Replace("'", "").Replace(" ", "");
            return ItfCommon.TAFFolder + "\\" + csProvincia + "\\" + csProvincia + ".taf";
        }

        /// <summary>
        /// Legge il file TAF della provincia. Se manca e bDownloadAut è vero propone il download
        /// automatico; se l'utente rinuncia bCanceled è vero.
        /// </summary>
        public bool LoadTAF(string csProvincia, bool bDownloadAut, out List<ItfTAF> cTAFList, out bool bCanceled)
        {
            cTAFList = new List<ItfTAF>();
            bCanceled = false;
            string csFilePath = TAFFilePath(csProvincia);
            if (!File.Exists(csFilePath))
            {
                if (!bDownloadAut)
                    return false;
                if (MessageBox.Show("File TAF della provincia di " + csProvincia + " non presente. Eseguire il download automatico dal sito dell'Agenzia del Territorio?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    bCanceled = true;
                    return false;
                }
                if (!UpdateTAF(csProvincia, csFilePath))
                    return false;
            }
            try
            {
                foreach (string csLine in File.ReadAllLines(csFilePath))
                {
                    ItfTAF cTAF;
                    if (ItfTAF.TryParse(csLine, out cTAF))
                        cTAFList.Add(cTAF);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "InterTAF");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Scarica il file TAF della provincia nella sua cartella.
        /// </summary>
        public bool UpdateTAF(string csProvincia, string csFilePath)
        {
            string csFolder = csFilePath.Substring(0, csFilePath.LastIndexOf('\\'));
            if (!Directory.Exists(csFolder))
                Directory.CreateDirectory(csFolder);
            return DownloadTAF(csProvincia, csFilePath);
        }

        /// <summary>
        /// Scarica il file TAF della provincia dal sito nel file indicato.
        /// </summary>
        public bool DownloadTAF(string csProvincia, string csFile)
        {
            try
            {
                using (WebClient cClient = new WebClient())
                {
                    cClient.DownloadFile(ItfCommon.TAFDownloadUrl + Uri.EscapeDataString(csProvincia.Replace("'", "").Replace(" ", "")) + ".taf", csFile);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Download del file TAF non riuscito: " + ex.Message, "InterTAF", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Filtra i punti per comune (vuoto: tutti), foglio ("Tutti": tutti) e numero del punto (vuoto: tutti).
        /// </summary>
        public List<ItfTAF> FindTAF(string csCodComune, string csFoglio, string csPFName, List<ItfTAF> cTAFList)
        {
            return cTAFList.Where(t =>
                    (string.IsNullOrEmpty(csCodComune) || t.CsCodComune == csCodComune) &&
                    (string.IsNullOrEmpty(csFoglio) || csFoglio == "Tutti" || t.CsFoglio == csFoglio) &&
                    (string.IsNullOrEmpty(csPFName) || t.CsNumPF == csPFName))
                .ToList();
        }

        /// <summary>
        /// Fogli dei punti, ordinati; con bAddAll la voce "Tutti" in testa.
        /// </summary>
        public List<string> GetFogli(List<ItfTAF> cTAFList, bool bAddAll)
        {
            List<string> cFogli = cTAFList.Select(t => t.CsFoglio).Where(f => f.Length > 0).Distinct().OrderBy(f => f, StringComparer.Ordinal).ToList();
            if (bAddAll)
                cFogli.Insert(0, "Tutti");
            return cFogli;
        }

        public bool GetMonografiaUrl(ItfTAF cTAF, out string csUrl)
        {
            csUrl = string.Empty;
            if (cTAF == null || string.IsNullOrEmpty(cTAF.Name))
                return false;
            csUrl = ItfCommon.MonografiaUrl + Uri.EscapeDataString(cTAF.Name);
            return true;
        }

        /// <summary>
        /// Coordinate WGS84 del punto dall'archivio TAFFolder\WGS84.txt ("Nome|Lat|Long"); 0,0 se assenti.
        /// </summary>
        public bool GetLatLongByName(string csName, out double dLat, out double dLong)
        {
            dLat = 0;
            dLong = 0;
            string csFile = ItfCommon.TAFFolder + "\\" + "WGS84.txt";
            if (!File.Exists(csFile))
                return false;
            foreach (string csLine in File.ReadAllLines(csFile))
            {
                string[] cFields = csLine.Split('|');
                if (cFields.Length < 3 || cFields[0].Trim() != csName)
                    continue;
                return double.TryParse(cFields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dLat) &&
                       double.TryParse(cFields[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dLong);
            }
            return false;
        }

        /// <summary>
        /// Chiede il file con l'elenco dei punti fiduciali (un nome per riga) e li cerca nei file TAF.
        /// </summary>
        public void GetFiducialiFromFile(out List<ItfTAF> cListPF_F, out List<ItfTAF> cListPF_D, out List<string> cListPF_Comm, out List<string> cListPF_Prov)
        {
            using (OpenFileDialog cDlg = new OpenFileDialog { Filter = "Elenco punti fiduciali|*.txt;*.dat|Tutti i file|*.*" })
            {
                if (cDlg.ShowDialog() != DialogResult.OK)
                {
                    cListPF_F = new List<ItfTAF>();
                    cListPF_D = new List<ItfTAF>();
                    cListPF_Comm = new List<string>();
                    cListPF_Prov = new List<string>();
                    return;
                }
                GetFiducialiFromFile(cDlg.FileName, out cListPF_F, out cListPF_D, out cListPF_Comm, out cListPF_Prov);
            }
        }

        /// <summary>
        /// Cerca i punti dell'elenco nei file TAF delle loro province: cListPF_F tutti i punti delle
        /// province lette, cListPF_D i punti trovati, cListPF_Comm i codici dei comuni e cListPF_Prov
        /// i nomi delle province (maiuscoli, senza spazi e apostrofi).
        /// </summary>
        public void GetFiducialiFromFile(string csFile, out List<ItfTAF> cListPF_F, out List<ItfTAF> cListPF_D, out List<string> cListPF_Comm, out List<string> cListPF_Prov)
        {
            cListPF_F = new List<ItfTAF>();
            cListPF_D = new List<ItfTAF>();
            cListPF_Comm = new List<string>();
            cListPF_Prov = new List<string>();

            List<ItfComuni> cComuni;
            List<ItfProvince> cProvince;
            ItfDbManagement cDb = new ItfDbManagement();
            if (!cDb.GetComuni("", out cComuni) || !cDb.GetProvince(out cProvince))
                return;

            foreach (string csLine in ReadNames(csFile))
            {
                string csName = csLine.Trim();
                if (csName.Length == 0)
                    continue;
                string csCode = new ItfTAF { Name = csName }.CsCodComune;
                ItfComuni cComune = cComuni.FirstOrDefault(c => c.Code == csCode);
                ItfProvince cProv = cComune == null ? null : cProvince.FirstOrDefault(p => p.Sigla == cComune.Sigla);
                if (cProv == null)
                    continue;

                string csProv = cProv.Name.ToUpper().Replace("'", "").Replace(" ", "");
                if (!cListPF_Prov.Contains(csProv))
                {
                    List<ItfTAF> cTAFList;
                    bool bCanceled;
                    if (!LoadTAF(cProv.Name, false, out cTAFList, out bCanceled))
                        continue;
                    cListPF_Prov.Add(csProv);
                    cListPF_F.AddRange(cTAFList);
                }
                ItfTAF cTAF = cListPF_F.FirstOrDefault(t => t.Name == csName);
                if (cTAF == null)
                    continue;
                cListPF_D.Add(cTAF);
                if (!cListPF_Comm.Contains(csCode))
                    cListPF_Comm.Add(csCode);
            }
        }

        /// <summary>
        /// Nomi dei punti dell'elenco: i NAME del file ANLSXML di Melbelix, altrimenti le righe del file.
        /// </summary>
        private static IEnumerable<string> ReadNames(string csFile)
        {
            string[] cLines = File.ReadAllLines(csFile);
            if (cLines.Length == 0 || cLines[0].Trim() != "<ANLSXML>")
                return cLines;
            return XDocument.Load(csFile).Root.Elements("NAME").Select(x => x.Value);
        }

        /// <summary>
        /// Misurate inviate da Melbelix nel file ANLSXML: per ogni NAME i due punti "PF1$PF2" e la
        /// distanza rilevata nell'attributo value.
        /// </summary>
        public bool GetMisurateFromAnlsXml(string csFile, out List<string> cListComm, out List<ItfDist> cListDist)
        {
            cListComm = new List<string>();
            cListDist = new List<ItfDist>();
            try
            {
                foreach (XElement cName in XDocument.Load(csFile).Root.Elements("NAME"))
                {
                    string[] cPF = cName.Value.Split('$');
                    double dDist;
                    if (cPF.Length < 2 || !double.TryParse((string)cName.Attribute("value"), NumberStyles.Float, CultureInfo.CurrentCulture, out dDist))
                        continue;
                    ItfDist cDist = new ItfDist { CsPF1 = cPF[0].Trim(), CsPF2 = cPF[1].Trim(), DDist = dDist };
                    cListDist.Add(cDist);
                    foreach (string csPF in new[] { cDist.CsPF1, cDist.CsPF2 })
                    {
                        string csCode = new ItfTAF { Name = csPF }.CsCodComune;
                        if (csCode.Length > 0 && !cListComm.Contains(csCode))
                            cListComm.Add(csCode);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "InterTAF");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Chiede il file delle mutue distanze ("PF1|PF2|distanza" per riga) e lo legge.
        /// </summary>
        public bool GetMisurateFromFile(out List<string> cListComm, out List<ItfDist> cListDist)
        {
            using (OpenFileDialog cDlg = new OpenFileDialog { Filter = "Mutue distanze|*.txt;*.dat|Tutti i file|*.*" })
            {
                if (cDlg.ShowDialog() != DialogResult.OK)
                {
                    cListComm = new List<string>();
                    cListDist = new List<ItfDist>();
                    return false;
                }
                return GetMisurateFromFile(cDlg.FileName, out cListComm, out cListDist);
            }
        }

        public bool GetMisurateFromFile(string csFile, out List<string> cListComm, out List<ItfDist> cListDist)
        {
            cListComm = new List<string>();
            cListDist = new List<ItfDist>();
            try
            {
                foreach (string csLine in File.ReadAllLines(csFile))
                {
                    string[] cFields = csLine.Split('|');
                    double dDist;
                    if (cFields.Length < 3 || !double.TryParse(cFields[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dDist))
                        continue;
                    ItfDist cDist = new ItfDist { CsPF1 = cFields[0].Trim(), CsPF2 = cFields[1].Trim(), DDist = dDist };
                    cListDist.Add(cDist);
                    foreach (string csPF in new[] { cDist.CsPF1, cDist.CsPF2 })
                    {
                        string csCode = new ItfTAF { Name = csPF }.CsCodComune;
                        if (csCode.Length > 0 && !cListComm.Contains(csCode))
                            cListComm.Add(csCode);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "InterTAF");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Distanze piane tra i punti indicati, a coppie.
        /// </summary>
        public List<ItfDist> CalcDistances(List<ItfTAF> cTAFList)
        {
            List<ItfDist> cList = new List<ItfDist>();
            for (int i = 0; i < cTAFList.Count; i++)
                for (int j = i + 1; j < cTAFList.Count; j++)
                {
                    double dE = cTAFList[j].DEst - cTAFList[i].DEst;
                    double dN = cTAFList[j].DNord - cTAFList[i].DNord;
                    cList.Add(new ItfDist { CsPF1 = cTAFList[i].Name, CsPF2 = cTAFList[j].Name, DDist = Math.Sqrt(dE * dE + dN * dN) });
                }
            return cList;
        }
    }
}
