/*
 * Groups the drawing commands for title-block frames and classified room polylines.
 * InsertCartiglio places a frame from a template DWG and tags its closed polylines with
 * TAG_SCHEDA. GetPolyFogliInDraw, GetPolyesInFoglio and GetDatiMetriciScheda then rebuild, on
 * every call, the frame list, the polylines inside each frame and their area totals, keeping no
 * state between calls. DatiMetrici writes those totals as an XML parameter file, and ExportPlan
 * writes each frame to its own DXF. GetTypeDescr ties each type value to a layer, a category and a
 * colour, and the export folder is stored in the extended data of the application block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;

namespace Norrimex
{
    /// <summary>
    /// Every member is static, and the layer and colour fields are public and writable, so a change
    /// to them is seen by every lookup below.
    /// </summary>
    class AnInDocfaMng
    {
        #region Costanti
        /// <summary>
        /// Extended-data keys under AnCommon.AppXDataName. TAG_SCHEDA holds the frame name on
        /// closed frame polylines, and TAG_NORD holds the same name on the block's other polylines.
        /// TAG_FOLDER holds the export folder on the application block and TAG_POLYTYPE the integer
        /// type of a room. TAG_POLYHINF is a flag that counts only when its text is exactly "1".
        /// </summary>
        public const string TAG_SCHEDA = "INDC_SCHEDA";
        public const string TAG_NORD = "INDC_NORD";
        public const string TAG_FOLDER = "INDC_FOLDER";
        public const string TAG_POLYTYPE = "AN_POLY_TYPE";
        public const string TAG_POLYHINF = "AN_POLY_HINF";
        #endregion

        #region Layers
        /// <summary>
        /// Temporary layer; it has a colour field, but neither GetLayerColorIndex nor
        /// IsInDocfaLayer matches it, so it yields 256 and false there.
        /// </summary>
        public static string LayerDocfaPoligoniTmp = "DOCFA_TMP";
        /// <summary>
        /// The classification layers. GetTypeDescr maps several types to one layer: A holds three
        /// AB types, F holds two AB types and one C type, B, C, D and E hold one of each category,
        /// and G gets none. The layer alone therefore does not fix a room's type.
        /// </summary>
        public static string LayerDocfaPoligoniA = "DOCFA_POLIGONI_A";
        public static string LayerDocfaPoligoniA1 = "DOCFA_POLIGONI_A1";
        public static string LayerDocfaPoligoniA2 = "DOCFA_POLIGONI_A2";
        public static string LayerDocfaPoligoniB = "DOCFA_POLIGONI_B";
        public static string LayerDocfaPoligoniC = "DOCFA_POLIGONI_C";
        public static string LayerDocfaPoligoniD = "DOCFA_POLIGONI_D";
        public static string LayerDocfaPoligoniE = "DOCFA_POLIGONI_E";
        public static string LayerDocfaPoligoniF = "DOCFA_POLIGONI_F";
        public static string LayerDocfaPoligoniG = "DOCFA_POLIGONI_G";

        /// <summary>
        /// Layer colour indexes, one per layer field above; A and A1 share index 1. These are
        /// separate from the per-type colour that GetTypeDescr returns.
        /// </summary>
        public static short ColorIndexPoligoniTmp = 1;
        public static short ColorIndexPoligoniA = 1;
        public static short ColorIndexPoligoniA1 = 1;
        public static short ColorIndexPoligoniA2 = 8;
        public static short ColorIndexPoligoniB = 2;
        public static short ColorIndexPoligoniC = 3;
        public static short ColorIndexPoligoniD = 4;
        public static short ColorIndexPoligoniE = 5;
        public static short ColorIndexPoligoniF = 6;
        public static short ColorIndexPoligoniG = 7;
        #endregion

        #region Proprietà
        /// <summary>
        /// Builds a new list of the six formats on each call. Value is the template file name that
        /// InsertCartiglio appends to AnCommon.ModelliFolderPath. Value2, the index 0 to 5, is what
        /// GetInfoFoglio switches on, so index and sheet size here must stay in step with the cases
        /// there.
        /// </summary>
        public static List<AnData> GetFormatiCartiglio()
            {
                List<AnData> vFormati;
                vFormati = new List<AnData>();
                vFormati.Add(new AnData("Formato A4 Scala 100", "A4_100.dwg", 0));
                vFormati.Add(new AnData("Formato A4 Scala 200", "A4_200.dwg", 1));
                vFormati.Add(new AnData("Formato A4 Scala 500", "A4_500.dwg", 2));
                vFormati.Add(new AnData("Formato A3 Scala 100", "A3_100.dwg", 3));
                vFormati.Add(new AnData("Formato A3 Scala 200", "A3_200.dwg", 4));
                vFormati.Add(new AnData("Formato A3 Scala 500", "A3_500.dwg", 5));
                return vFormati;
            }

        /// <summary>
        /// Returns a new list of floor labels on each call, each with an empty second value, so a
        /// caller may change it without affecting others.
        /// </summary>
        public static List<AnData> GetPiani()
            {
                List<AnData> vFormati = new List<AnData>();
                vFormati.Add(new AnData("Piano Terra", ""));
                vFormati.Add(new AnData("Piano Primo", ""));
                vFormati.Add(new AnData("Piano Secondo", ""));
                vFormati.Add(new AnData("Piano Interrato", ""));
                vFormati.Add(new AnData("Piano Seminterrato", ""));
                vFormati.Add(new AnData("Piano Terzo", ""));
                vFormati.Add(new AnData("Piano", ""));
                return vFormati;
            }
        /// <summary>
        /// Same pattern for use labels: a new list per call, and no entry carries a code in its
        /// second value.
        /// </summary>
        public static List<AnData> GetDestinazioni()
            {
                List<AnData> vDest = new List<AnData>();
                vDest.Add(new AnData("Abitazione", ""));
                vDest.Add(new AnData("Rimessa", ""));
                vDest.Add(new AnData("Autorimessa", ""));
                vDest.Add(new AnData("Tettoia", ""));
                vDest.Add(new AnData("Cantina", ""));
                vDest.Add(new AnData("Sottotetto", ""));
                vDest.Add(new AnData("Deposito", ""));
                vDest.Add(new AnData("Negozio", ""));
                vDest.Add(new AnData("Garage", ""));
                return vDest;
            }

        /// <summary>
        /// Height labels; the first entry, "h=", carries no figure. InsertCartiglio draws any
        /// non-empty height string, so a bare "h=" would still be drawn if chosen.
        /// </summary>
        public static List<AnData> GetAltezze()
            {
                List<AnData> vAzz = new List<AnData>();
                vAzz.Add(new AnData("h=", ""));
                vAzz.Add(new AnData("h=2.70", ""));
                vAzz.Add(new AnData("h=3.00", ""));
                vAzz.Add(new AnData("h=3.20", ""));
                return vAzz;
            }
        #endregion

        #region Public Methods
        /// <summary>
        /// Linear lookup by exact, case-sensitive compare against the current layer fields. For
        /// example, "DOCFA_POLIGONI_A2" gives 8, while "docfa_poligoni_a2", DOCFA_TMP or null fall
        /// through to 256.
        /// </summary>
        public static short GetLayerColorIndex(string csLayer)
            {
                if (csLayer == LayerDocfaPoligoniA) return ColorIndexPoligoniA;
                if (csLayer == LayerDocfaPoligoniA1) return ColorIndexPoligoniA1;
                if (csLayer == LayerDocfaPoligoniA2) return ColorIndexPoligoniA2;
                if (csLayer == LayerDocfaPoligoniB) return ColorIndexPoligoniB;
                if (csLayer == LayerDocfaPoligoniC) return ColorIndexPoligoniC;
                if (csLayer == LayerDocfaPoligoniD) return ColorIndexPoligoniD;
                if (csLayer == LayerDocfaPoligoniE) return ColorIndexPoligoniE;
                if (csLayer == LayerDocfaPoligoniF) return ColorIndexPoligoniF;
                if (csLayer == LayerDocfaPoligoniG) return ColorIndexPoligoniG;
                return 256;
            }

        /// <summary>
        /// Checks the same nine layers as GetLayerColorIndex with the same exact compare; the
        /// temporary layer is not counted.
        /// </summary>
        public static bool IsInDocfaLayer(string csLayer)
            {
                if (csLayer == LayerDocfaPoligoniA) return true;
                if (csLayer == LayerDocfaPoligoniA1) return true;
                if (csLayer == LayerDocfaPoligoniA2) return true;
                if (csLayer == LayerDocfaPoligoniB) return true;
                if (csLayer == LayerDocfaPoligoniC) return true;
                if (csLayer == LayerDocfaPoligoniD) return true;
                if (csLayer == LayerDocfaPoligoniE) return true;
                if (csLayer == LayerDocfaPoligoniF) return true;
                if (csLayer == LayerDocfaPoligoniG) return true;
                return false;
            }

        /// <summary>
        /// Shows a WinForms folder dialog. On OK the path is stored through SetFolderPath, so
        /// GetFolderPath returns it next time. On cancel, folder stays empty and nothing is stored.
        /// </summary>
        public static bool SelectFolderDest(out string folder)
        {
            folder = "";
            System.Windows.Forms.FolderBrowserDialog dlg2 = new System.Windows.Forms.FolderBrowserDialog();
            dlg2.Description = "Selezionare la cartella di archiviazione";
            if (dlg2.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                folder = dlg2.SelectedPath;
                SetFolderPath(folder);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the path as TAG_FOLDER on the block id that CreateOrGetBlock returns. The bool
        /// from that call is not checked here, unlike in GetFolderPath.
        /// </summary>
        public static void SetFolderPath(string csFolderPath)
            {
                long nId;
                Program.PromptMng.CreateOrGetBlock(AnCommon.AppBlockName, out nId);
                Program.Database.SetXData(nId, AnCommon.AppXDataName, TAG_FOLDER, csFolderPath);
            }

        /// <summary>
        /// Returns false when the block call fails, when no TAG_FOLDER value is read, or when the
        /// value is empty; only a non-empty stored path gives true. The folder's existence is not
        /// checked here; ExportPlan does that.
        /// </summary>
        public static bool GetFolderPath(out string csName)
        {
            csName = "";
            long nId;
            bool bRet = Program.PromptMng.CreateOrGetBlock(AnCommon.AppBlockName, out nId);
            if (!bRet) return false;
            string sValue = "";
            if (!Program.Database.GetXData(nId, AnCommon.AppXDataName, TAG_FOLDER, out sValue)) return false;
            if (string.IsNullOrEmpty(sValue)) return false;
            csName = sValue;
            return true;
        }

        /// <summary>
        /// Opens the navigation dialog on every frame's scheda. When no frame exists,
        /// GetInDocfaSchede has already shown its warning, so this just returns.
        /// </summary>
        public static void NavigaImmobili()
            {
                List<AnInDocfaScheda> vSchede;
                bool bRet = GetInDocfaSchede(out vSchede);
                if (!bRet) return;
                AnDocfaNavigateDlg nav = new AnDocfaNavigateDlg(vSchede);
                Program.ShowDialog(nav);
            }

        /// <summary>
        /// Tells the description and area of the room picked (the smallest outline holding the
        /// point) and writes the type chosen among those GetTypeDescr maps to its layer, as the
        /// number GetTypeFromPolyline reads.
        /// </summary>
        public static void InfoVani()
            {
                AnJobs.AnPoint3d cPoint;
                // A result above zero from SelectPoint is treated as a cancel and ends the
                // command.
                if (Program.PromptMng.SelectPoint("Selezionare un punto interno al vano", false, null, out cPoint) > 0) return;
                AnInDocfaPolyline cPoly;
                // FindPolyline picks the smallest-area classification polyline containing the
                // point and rounds its area to three decimals; that rounded area is what gets
                // printed.
                if (!FindPolyline(cPoint, out cPoly)) return;
                Program.PromptMng.EditorWriteMessage("\n" + cPoly.Descrizione + " - Superficie: " + cPoly.Area.ToString());
                // Tipologie del layer del vano
                List<AnInDocfaTypeUnit> vTipi = new List<AnInDocfaTypeUnit>();
                // Lists every type whose layer holds the picked polyline. For example, a polyline
                // on DOCFA_POLIGONI_A lists ABPrincipali, ABDiretti and ABDiretti2, and one on
                // DOCFA_POLIGONI_D lists ABEsclusive and CEsclusive. The layer's entities are
                // queried again for each type, even when types share a layer.
                foreach (AnInDocfaTypeUnit eType in Enum.GetValues(typeof(AnInDocfaTypeUnit)))
                {
                    string csDescr;
                    string csCategoria;
                    string csLayer;
                    short nColorIndex;
                    GetTypeDescr(eType, out csDescr, out csCategoria, out csLayer, out nColorIndex);
                    List<long> cPoliesId;
                    Program.LayerMng.GetEntitiesArrayFromLayer(csLayer, "POLYLINE,LWPOLYLINE", out cPoliesId);
                    if (!cPoliesId.Contains(cPoly.PolyId)) continue;
                    vTipi.Add(eType);
                    Program.PromptMng.EditorWriteMessage("\n" + ((int)eType).ToString() + " = " + csCategoria + " " + csDescr);
                }
                if (vTipi.Count == 0) return;
                double dType;
                // The first listed type is the default. The number entered is truncated to int, so
                // 2.9 becomes 2, and a value not among the listed types ends the command without
                // writing anything.
                if (Program.PromptMng.GetValue((int)vTipi[0], out dType, "\nTipologia del vano") > 0) return;
                if (!vTipi.Contains((AnInDocfaTypeUnit)(int)dType)) return;
                Program.Database.SetXData(cPoly.PolyId, AnCommon.AppXDataName, TAG_POLYTYPE, ((int)dType).ToString());
            }

        /// <summary>
        /// Flattens the Vani of every scheda into one list in scheda order. Returns false, with the
        /// list empty, only when no frame exists.
        /// </summary>
        private static bool GetAllInDocfaVani(out List<AnInDocfaPolyline> cVaniList)
            {
                cVaniList = new List<AnInDocfaPolyline>();
                List<AnInDocfaScheda> vSchede;
                bool bRet = GetInDocfaSchede(out vSchede);
                if (!bRet) return false;
                foreach (AnInDocfaScheda scheda in vSchede)
                {
                    cVaniList.AddRange(scheda.Vani);
                }
                return true;
            }

        /// <summary>
        /// Builds one AnInDocfaScheda per frame polyline, in the order GetPolyFogliInDraw returns
        /// them, which is the reverse of the entity id list. The id list is fetched once and reused
        /// both for finding frames and for the containment test of each frame.
        /// </summary>
        private static bool GetInDocfaSchede(out List<AnInDocfaScheda> cSuperficiList)
            {
                cSuperficiList = new List<AnInDocfaScheda>();
                List<long> cPolyesId;
                Program.PromptMng.GetEntitiesIdByType("POLYLINE,LWPOLYLINE", out cPolyesId);
                List<long> cFogliPolyId = GetPolyFogliInDraw(cPolyesId);
                if (cFogliPolyId.Count == 0)
                {
                    Program.MessageBox("Attenzione nessun Cartiglio trovato nel disegno corrente.");
                    return false;
                }
                string sId = "";
                foreach (long nFoglioPolyId in cFogliPolyId)
                {
                    // GetPolyFogliInDraw kept only polylines whose TAG_SCHEDA read succeeded, so
                    // sId holds this frame's name.
                    Program.Database.GetXData(nFoglioPolyId, AnCommon.AppXDataName, TAG_SCHEDA, out sId);
                    AnInDocfaScheda cSuperfici;
                    // The bool from GetDatiMetriciScheda is not checked, so a frame whose points
                    // come back empty still adds a scheda with that name and every total at zero.
                    GetDatiMetriciScheda(nFoglioPolyId, sId, cPolyesId, out cSuperfici);
                    cSuperficiList.Add(cSuperfici);
                }
                return true;
            }


        /// <summary>
        /// Writes the metric totals of every scheda to the XML file at
        /// AnCommon.InDocfaXmlDatiMetriciPath, then hands the file to the program at
        /// AnCommon.ANTextWordPath when one is set. Each scheda gives one DOC element for the AB
        /// template if it has any AB room and another for the C template if it has any C room. A
        /// scheda with neither writes nothing.
        /// </summary>
        public static void DatiMetrici()
        {
            List<AnInDocfaScheda> vSchede;
            bool bRet = GetInDocfaSchede(out vSchede);
            // With no frame, the user sees GetInDocfaSchede's warning first and then this second
            // message.
            if (!bRet)
            {
                Program.MessageBox("Attenzione nessuna Area Trovata.");
                return;
            }
            string csFilePath = AnCommon.InDocfaXmlDatiMetriciPath;
            if (File.Exists(csFilePath)) File.Delete(csFilePath);
            StreamWriter fsWriter = new StreamWriter(csFilePath);
            fsWriter.WriteLine("<?xml version=\"1.0\" encoding=\"ISO-8859-15\" ?>");
            fsWriter.WriteLine("<ANLSXML>");
            foreach (AnInDocfaScheda scheda in vSchede)
            {
                // Areas are written with two decimals through "f2". The rounded consistenza values
                // use the default double format, giving text such as 4.5 or 5.
                if (scheda.ExistCategAB)
                {
                    fsWriter.WriteLine("<DOC value=\"" + AnCommon.InDocfaABPath + "\" pagebreak=\"1\">");
                    fsWriter.WriteLine("<params>");
                    fsWriter.WriteLine("<NAME value=\"@NOME_SCHEDA$\">" + scheda.SchedaName + "</NAME>");

                    fsWriter.WriteLine("<NAME value=\"@SUP_PRINC$\">" + scheda.ABSupPrincipali.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@NUM_PRINC$\">" + scheda.ABNumPrincipali + "</NAME>");

                    fsWriter.WriteLine("<NAME value=\"@SUP_DIRETTI1$\">" + scheda.ABSupDiretti1.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@SUP_DIRETTI2$\">" + scheda.ABSupDiretti2.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@NUM_DIRETTI1$\">" + scheda.ABNumDiretti1 + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@NUM_DIRETTI2$\">" + scheda.ABNumDiretti2 + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@NUM_DIR_TOT$\">" + scheda.ABNumDirettiTot + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@SUP_DIR_TOT$\">" + scheda.ABSupDirTot.ToString("f2") + "</NAME>");

                    fsWriter.WriteLine("<NAME value=\"@SUP_INDIRETTI$\">" + scheda.ABSupInd.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@NUM_INDIRETTI$\">" + scheda.ABNumInd + "</NAME>");

                    fsWriter.WriteLine("<NAME value=\"@SUP_IND_NON$\">" + scheda.ABSupIndNON.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@NUM_IND_NON$\">" + scheda.ABNumIndNON + "</NAME>");

                    fsWriter.WriteLine("<NAME value=\"@SUP_ESCL$\">" + scheda.ABEsclCom.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@SUP_ESCL_NON$\">" + scheda.ABEsclNON.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@SUP_SCOP1$\">" + scheda.ABScoperte1.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@SUP_SCOP2$\">" + scheda.ABScoperte2.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@SUP_SCOP_TOT$\">" + scheda.ABSupScoperrteTot.ToString("f2") + "</NAME>");

                    fsWriter.WriteLine("<NAME value=\"@SUP_INF230$\">" + scheda.ABSupInf230.ToString("f2") + "</NAME>");

                    fsWriter.WriteLine("<NAME value=\"@CONSISTENZA$\">" + scheda.ConsistenzaReale.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@CONS_ARROT$\">" + scheda.ConsistenzaArrot.ToString() + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@CONS_DIPENDENZE$\">" + scheda.ConsistenzaDipend.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@CONS_DIP_ARROT$\">" + scheda.ConsistenzaDipendArrot.ToString() + "</NAME>");
                    fsWriter.WriteLine("</params>");
                    fsWriter.WriteLine("</DOC>");
                }
                // The C section carries only area sums: no room counts and no consistenza values.
                if (scheda.ExistCategC)
                {
                    fsWriter.WriteLine("<DOC value=\"" + AnCommon.InDocfaCPath + "\" pagebreak=\"1\">");
                    fsWriter.WriteLine("<params>");

                    fsWriter.WriteLine("<NAME value=\"@NOME_SCHEDA$\">" + scheda.SchedaName + "</NAME>");

                    fsWriter.WriteLine("<NAME value=\"@PRINC_UTILE$\">" + scheda.CSupPrincipali.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@PRINC_LORDA$\">" + scheda.CSupPrincipali.ToString("f2") + "</NAME>");

                    fsWriter.WriteLine("<NAME value=\"@DIRETTI_UTILE$\">" + scheda.CSupDiretti.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@DIRETTI_LORDA$\">" + scheda.CSupDiretti.ToString("f2") + "</NAME>");

                    fsWriter.WriteLine("<NAME value=\"@IND_UTILE$\">" + scheda.CSupInd.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@IND_LORDA$\">" + scheda.CSupInd.ToString("f2") + "</NAME>");

                    fsWriter.WriteLine("<NAME value=\"@IND_NON_UTILE$\">" + scheda.CSupIndNON.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@IND_NON_LORDA$\">" + scheda.CSupIndNON.ToString("f2") + "</NAME>");

                    fsWriter.WriteLine("<NAME value=\"@ESCL_LORDA$\">" + scheda.CEsclCom.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@ESCL_NON_LORDA$\">" + scheda.CEsclNON.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@SCOP_ESCL_LORDA$\">" + scheda.CScoperte.ToString("f2") + "</NAME>");
                    fsWriter.WriteLine("<NAME value=\"@SUP_INF_230$\">" + scheda.CSupInf230.ToString("f2") + "</NAME>");

                    fsWriter.WriteLine("</params>");
                    fsWriter.WriteLine("</DOC>");
                }
            }
            fsWriter.WriteLine("</ANLSXML>");
            fsWriter.Flush();
            fsWriter.Close();
            // The file path is passed as the second quoted argument, after "M". An empty
            // ANTextWordPath leaves the file written but not opened.
            string sApp = AnCommon.ANTextWordPath;
            if (!String.IsNullOrEmpty(sApp))
                AnUtility.ProcessStart(sApp, "\"M\" \"" + csFilePath + "\"", false);
        }

        

        /// <summary>
        /// Builds one scheda's totals. It takes the polylines whose first vertex lies inside the
        /// frame, keeps those with a TAG_POLYTYPE value, and adds each one's area to the
        /// accumulator for its type. It then derives the combined totals and the consistenza.
        /// Returns false, with an empty scheda, when the frame yields no points.
        /// </summary>
        private static bool GetDatiMetriciScheda(long nPolyFoglioId, string csSchedaName, List<long> cPolyesId, out AnInDocfaScheda cSuperfici)
        {
            cSuperfici = new AnInDocfaScheda(csSchedaName);
            double dArea;
            List<AnJobs.AnPoint3d> cPointPolyFoglio;
            Program.PromptMng.GetPoints3DFromPolylineId(nPolyFoglioId, out cPointPolyFoglio, out dArea);
            if (cPointPolyFoglio.Count == 0) return false;
            List<long> cPolyesInFoglio = GetPolyesInFoglio(nPolyFoglioId, cPointPolyFoglio, cPolyesId);

            // Walking backward gives the same sums as walking forward; it only sets the order of
            // Vani, last id first.
            for (int nInd = cPolyesInFoglio.Count - 1; nInd >= 0; nInd--)
            {
                long nPolyId = cPolyesInFoglio[nInd];
                AnInDocfaTypeUnit eTypeUnit;
                bool bTypeRet = GetTypeFromPolyline(nPolyId, out eTypeUnit);
                // Polylines with no TAG_POLYTYPE value are skipped and counted nowhere, even when
                // they lie on a classification layer.
                if (!bTypeRet) continue;
                string sDescr;
                string sCategoria;
                string sLayer;
                short nColorIndex;
                GetTypeDescr(eTypeUnit, out sDescr, out sCategoria, out sLayer, out nColorIndex);
                // The second constructor argument here is the category "AB" or "C", while
                // GetInDocfaPolylines passes a layer letter to the same argument.
                AnInDocfaPolyline cPoly = new AnInDocfaPolyline(nPolyId, sCategoria);
                cPoly.Descrizione = sDescr;
                cPoly.SchedaName = csSchedaName;
                cPoly.ColorIndex = nColorIndex;
                List<AnJobs.AnPoint3d> cPointPoly;
                Program.PromptMng.GetPoints3DFromPolylineId(nPolyId, out cPointPoly, out dArea);
                cPoly.Area = dArea;
                // dArea was last filled by the frame call and is overwritten here with this room's
                // own area before being added.
                cSuperfici.Vani.Add(cPoly);
                // Only the AB principali, the two AB diretti groups and the two AB indiretti
                // groups keep a count; every other type adds area only. A type value that matches
                // no branch still sits in Vani and still counts in the over-20 surplus below.
                if (eTypeUnit == AnInDocfaTypeUnit.ABPrincipali)
                {
                    cSuperfici.ExistCategAB = true;
                    cSuperfici.ABSupPrincipali += dArea;
                    cSuperfici.ABNumPrincipali++;
                }
                else if (eTypeUnit == AnInDocfaTypeUnit.ABDiretti)
                {
                    cSuperfici.ExistCategAB = true;
                    cSuperfici.ABSupDiretti1 += dArea;
                    cSuperfici.ABNumDiretti1++;
                }
                else if (eTypeUnit == AnInDocfaTypeUnit.ABDiretti2)
                {
                    cSuperfici.ExistCategAB = true;
                    cSuperfici.ABSupDiretti2 += dArea;
                    cSuperfici.ABNumDiretti2++;
                }
                else if (eTypeUnit == AnInDocfaTypeUnit.ABIndiretti)
                {
                    cSuperfici.ExistCategAB = true;
                    cSuperfici.ABSupInd += dArea;
                    cSuperfici.ABNumInd++;
                }
                else if (eTypeUnit == AnInDocfaTypeUnit.ABIndirettiNON)
                {
                    cSuperfici.ExistCategAB = true;
                    cSuperfici.ABSupIndNON += dArea;
                    cSuperfici.ABNumIndNON++;
                }
                else if (eTypeUnit == AnInDocfaTypeUnit.ABEsclusive)
                {
                    cSuperfici.ExistCategAB = true;
                    cSuperfici.ABEsclCom += dArea;
                }
                else if (eTypeUnit == AnInDocfaTypeUnit.ABEsclusiveNON)
                {
                    cSuperfici.ExistCategAB = true;
                    cSuperfici.ABEsclNON += dArea;
                }
                else if (eTypeUnit == AnInDocfaTypeUnit.ABScoperte)
                {
                    cSuperfici.ExistCategAB = true;
                    cSuperfici.ABScoperte1 += dArea;
                }
                else if (eTypeUnit == AnInDocfaTypeUnit.ABScoperte2)
                {
                    cSuperfici.ExistCategAB = true;
                    cSuperfici.ABScoperte2 += dArea;
                }
                else if (eTypeUnit == AnInDocfaTypeUnit.CPrincipali)
                {
                    cSuperfici.ExistCategC = true;
                    cSuperfici.CSupPrincipali += dArea;
                }
                else if (eTypeUnit == AnInDocfaTypeUnit.CDiretti)
                {
                    cSuperfici.ExistCategC = true;
                    cSuperfici.CSupDiretti += dArea;

                }
                else if (eTypeUnit == AnInDocfaTypeUnit.CInDiretti)
                {
                    cSuperfici.ExistCategC = true;
                    cSuperfici.CSupInd += dArea;
                }
                else if (eTypeUnit == AnInDocfaTypeUnit.CIndirettiNON)
                {
                    cSuperfici.ExistCategC = true;
                    cSuperfici.CSupIndNON += dArea;
                }
                else if (eTypeUnit == AnInDocfaTypeUnit.CEsclusive)
                {
                    cSuperfici.ExistCategC = true;
                    cSuperfici.CEsclCom += dArea;
                }
                else if (eTypeUnit == AnInDocfaTypeUnit.CEsclusiveNON)
                {
                    cSuperfici.ExistCategC = true;
                    cSuperfici.CEsclNON += dArea;
                }
                else if (eTypeUnit == AnInDocfaTypeUnit.CScoperte)
                {
                    cSuperfici.ExistCategC = true;
                    cSuperfici.CScoperte += dArea;
                }
                
                // A TAG_POLYHINF value of exactly "1" marks the room and also adds its area to
                // ABSupInf230 or CSupInf230 by category, on top of the type sum above.
                string sInf230;
                if (Program.Database.GetXData(nPolyId, AnCommon.AppXDataName, TAG_POLYHINF, out sInf230))
                {
                    if (sInf230 == "1")
                    {
                        cPoly.IsHInf230 = true;
                        if (sCategoria == "AB")
                        {
                            cSuperfici.ABSupInf230 += dArea;
                        }
                        else if (sCategoria == "C")
                        {
                            cSuperfici.CSupInf230 += dArea;
                        }
                    }
                }
            }
            // Combines the split groups; for example, ABSupDiretti1 12.5 and ABSupDiretti2 7.5
            // give ABSupDirTot 20.0.
            cSuperfici.ABNumDirettiTot = cSuperfici.ABNumDiretti1 + cSuperfici.ABNumDiretti2;
            cSuperfici.ABSupDirTot = cSuperfici.ABSupDiretti1 + cSuperfici.ABSupDiretti2;
            cSuperfici.ABSupScoperrteTot = cSuperfici.ABScoperte1 + cSuperfici.ABScoperte2;

            // Consistenza counts 1 per principale, 1/3 per diretto and 1/4 per AB indiretto. It
            // then adds (area - 20) / 20 for every room of any type or category larger than 20.
            // For example, 3 principali, 2 + 1 diretti, 2 indiretti and one room of 26.0 give 3 +
            // 1 + 0.5 + 0.3 = 4.8.
            double dVani = cSuperfici.ABNumPrincipali;
            dVani += (cSuperfici.ABNumDiretti1 + cSuperfici.ABNumDiretti2) / 3.0;
            dVani += cSuperfici.ABNumInd / 4.0;
            foreach (AnInDocfaPolyline cPoly in cSuperfici.Vani)
            {
                if (cPoly.Area > 20.0)
                {
                    double dMqVani = (cPoly.Area - 20.0) / 20.0;
                    dVani += dMqVani;
                }
            }

            cSuperfici.ConsistenzaReale = dVani;
            cSuperfici.ConsistenzaArrot = GetArrotVano(dVani);
            // The dipendenze value adds 5 percent: 4.8 becomes 5.04, which GetArrotVano rounds to
            // 5, just as 4.8 itself rounds to 5.
            cSuperfici.ConsistenzaDipend = cSuperfici.ConsistenzaReale + cSuperfici.ConsistenzaReale * 5.0 / 100.0;
            cSuperfici.ConsistenzaDipendArrot = GetArrotVano(cSuperfici.ConsistenzaDipend);
            return true;
        }

        /// <summary>
        /// Rounds to a half using quarter thresholds on the fractional part. A fraction up to .25
        /// rounds down, above .25 up to .75 becomes .5, and above .75 rounds up. For example, 4.25
        /// gives 4, 4.3 gives 4.5, 4.75 gives 4.5 and 4.8 gives 5.
        /// </summary>
        private static double GetArrotVano(double dValue)
        {
            if (dValue == 0) return 0;
            double dInt = Math.Floor(dValue);
            double dArr = dValue - dInt;
            if (dArr <= 0.25) return dInt;
            if (dArr > 0.25 && dArr <= 0.75) return dInt + 0.5;
            return dInt + 1;
        }
        #endregion

        /// <summary>
        /// Exports each frame as its own DXF, named after its TAG_SCHEDA value, into the stored
        /// folder. It asks for a folder when none is stored or the stored one no longer exists. It
        /// then lists the written files in a dialog. Any exception is shown in a message box and
        /// ends the export.
        /// </summary>
        public static void ExportPlan()
            {
                try
                {
                    string csFolderOut = "";
                    bool bRet = GetFolderPath(out csFolderOut);
                    if (!bRet || !Directory.Exists(csFolderOut))
                    {
                        bRet = SelectFolderDest(out csFolderOut);
                        if (!bRet) return;
                    }
                    // Verifichiamo se ci sono già dei file di tipo dxf
                    string[] files = Directory.GetFiles(csFolderOut, "*.dxf");
                    // Existing DXF files only trigger a confirmation; nothing is deleted here.
                    if (files.Length > 0)
                    {
                        if (!Program.MessageBox("Attenzione, nella cartella selezionata sono presenti file di tipo dxf, alcuni di questi potrebbero essere sovrascritti. Continuare?", true))
                        {
                            return;
                        }
                    }
                    Program.PromptMng.ZoomExtents();
                    // Cerchiamo le polylinee pagine
                    // Ogni polylinea pagina avrà il suo file dxf
                    List<long> cPolyesId;
                    Program.PromptMng.GetEntitiesIdByType("POLYLINE,LWPOLYLINE", out cPolyesId);
                    List<long> cFogliPolyId = GetPolyFogliInDraw(cPolyesId);
                    List<AnData> ReportFilesOutList = new List<AnData>();
                    foreach (long nFoglioPolyId in cFogliPolyId)
                    {
                        double dArea;
                        List<AnJobs.AnPoint3d> cPointPolyFoglio;
                        Program.PromptMng.GetPoints3DFromPolylineId(nFoglioPolyId, out cPointPolyFoglio, out dArea);
                        // A frame whose points come back empty is skipped and left out of the
                        // report.
                        if (cPointPolyFoglio.Count == 0) continue;
                        AnJobs.AnPoint3d cMinPoint;
                        AnJobs.AnPoint3d cMaxPoint;
                        AnUtility.GetMinMaxPoints(cPointPolyFoglio, out cMinPoint, out cMaxPoint);
                        string csSchedaName = "";
                        Program.Database.GetXData(nFoglioPolyId, AnCommon.AppXDataName, TAG_SCHEDA, out csSchedaName);
                        // Two frames with the same name build the same path, so both export to one
                        // file name and appear twice in the report. GetFoglioNameNext proposes an
                        // unused name at insertion time.
                        string csFileOut = csFolderOut + "\\" + csSchedaName + ".dxf";
                        ReportFilesOutList.Add(new AnData(csSchedaName, nFoglioPolyId));
                        List<long> vPolyInfoglio = GetPolyesInFoglio(nFoglioPolyId, cPointPolyFoglio, cPolyesId);
                        bRet = Program.PromptMng.CreateFileDxfInDocfa(csFileOut, vPolyInfoglio, cMinPoint, cMaxPoint, nFoglioPolyId);
                        // A failed export stops the loop and skips the report dialog; files
                        // already written stay in the folder.
                        if (!bRet) return;
                    }
                    AnDocfaFilesOutDlg outfilesDlg = new AnDocfaFilesOutDlg(csFolderOut, ReportFilesOutList);
                    Program.ShowDialog(outfilesDlg);
                }
                catch (Exception excp)
                {
                    Program.MessageBox(excp.Message);
                }
            }

        /// <summary>
        /// Returns every polyline in cPolyesId, other than the frame itself, whose first vertex
        /// lies inside the frame outline. A polyline crossing the border counts if its first vertex
        /// is inside, while one starting outside is dropped even when mostly inside. Other frames
        /// nested inside this one are returned too.
        /// </summary>
        public static List<long> GetPolyesInFoglio(long nPolyFoglioId, List<AnJobs.AnPoint3d> cPointsFoglioPoly, List<long> cPolyesId)
        {
            List<long> cPolyesIds = new List<long>();
            double dArea;
            List<AnJobs.AnPoint3d> cPointsPoly;
            foreach (long nPolyId in cPolyesId)
            {
                if (nPolyId == nPolyFoglioId) continue;
                // The bool result is not used; only an empty point list excludes the polyline.
                bool bRet = Program.PromptMng.GetPoints3DFromPolylineId(nPolyId, out cPointsPoly, out dArea);
                if (cPointsPoly.Count == 0) continue;
                if (AnUtility.IsPointInPolygon(cPointsPoly[0], cPointsFoglioPoly))
                {
                    cPolyesIds.Add(nPolyId);
                }
            }
            return cPolyesIds;
        }

        /// <summary>
        /// Frames are the polylines for which reading TAG_SCHEDA succeeds. With no list given,
        /// every POLYLINE and LWPOLYLINE entity is queried. The loop runs backward, so the result
        /// comes out in reverse id-list order.
        /// </summary>
        public static List<long> GetPolyFogliInDraw(List<long> cPolyesId = null)
        {
            if (cPolyesId == null)
            {
                Program.PromptMng.GetEntitiesIdByType("POLYLINE,LWPOLYLINE", out cPolyesId);
            }
            List<long> cPolyesIdList = new List<long>();
            for (int nCount = cPolyesId.Count - 1; nCount >= 0; nCount--)
            {
                long nPolyId = cPolyesId[nCount];
                string csValue = "";
                if (Program.Database.GetXData(nPolyId, AnCommon.AppXDataName, TAG_SCHEDA, out csValue))
                {
                    cPolyesIdList.Add(nPolyId);
                }
            }
            return cPolyesIdList;
        }

        /// <summary>
        /// Proposes the first free name in the sequence Sub1, Sub2, ... among the existing frames;
        /// with no frames it returns Sub1 at once.
        /// </summary>
        private static string GetFoglioNameNext()
        {
            string csName = "Sub";
            List<long> cPoliesFogli = GetPolyFogliInDraw();
            if (cPoliesFogli.Count == 0) return "Sub1";
            int nCount = 1;
            while (ExistCartiglioName((csName + nCount++.ToString()), cPoliesFogli)) ;
            return csName + (nCount - 1).ToString();
        }

        /// <summary>
        /// Exact, case-sensitive match against each frame's TAG_SCHEDA value, read fresh for every
        /// frame. With no list given, the frames are looked up again.
        /// </summary>
        public static bool ExistCartiglioName(string csName, List<long> cPoliesFogli = null)
        {
            if (cPoliesFogli == null) cPoliesFogli = GetPolyFogliInDraw();
            foreach (long nPolyId in cPoliesFogli)
            {
                string csValue = "";
                if (Program.Database.GetXData(nPolyId, AnCommon.AppXDataName, TAG_SCHEDA, out csValue))
                {
                    if (csValue == csName) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Inserts a title block from the template chosen in the dialog and tags its polylines with
        /// the plan name. It then writes the floor, use and height texts on the NOMENCLATURA layer,
        /// at offsets taken from the format index.
        /// </summary>
        public static void InsertCartiglio()
            {
                try
                {
                   
                    string foglioName = GetFoglioNameNext();
                    AnDocfaCartiglioDlg cartiglioDlg = new AnDocfaCartiglioDlg(foglioName);
                    if (!Program.ShowDialog(cartiglioDlg)) return;
                    // A dialog closed with OK but with no format chosen also ends the command.
                    if (cartiglioDlg.Foglio == null) return;
                    AnData ndFoglio = cartiglioDlg.Foglio;
                    string csPlanName = cartiglioDlg.NomePlan;
                    // The chosen format's Value is the template file name. The same path is
                    // rebuilt as cartiglioName below, and the file name without extension becomes
                    // the block name.
                    string csFileDwg = AnCommon.ModelliFolderPath + "\\" + ndFoglio.Value;
                    string csPiano = cartiglioDlg.Piano;
                    string csDestinazione = cartiglioDlg.Destinazione;
                    string csAltezza = cartiglioDlg.Altezza;
                    if (!File.Exists(csFileDwg))
                    {
                        Program.MessageBox("Attenzione file " + csFileDwg + " non trovato.");
                        return;
                    }

                    #region BLOCCO CARTIGLIO
                    string cartiglioName = AnCommon.ModelliFolderPath + "\\" + ndFoglio.Value;
                    AnJobs.AnPoint3d ptInsert = new AnJobs.AnPoint3d();
                    List<long> nIdTempList = new List<long>();
                    string csNameBlock = System.IO.Path.GetFileNameWithoutExtension(ndFoglio.Value.ToString());
                    bool bRet;
                    try
                    {
                        // Any exception from BlockInsert falls back to picking a point and
                        // inserting through AddBlockReferenceExpl. A false result, by contrast,
                        // ends the command.
                        bRet = AnBlockMng.BlockInsert(csNameBlock, cartiglioName, "", out ptInsert, out nIdTempList, true);
                        if (!bRet) return;
                    }
                    catch
                    {
                        int nInt = Program.PromptMng.SelectPoint("Selezionare il punto di inserimento", false, null, out ptInsert);
                        if (nInt > 0) return;
                        Program.PromptMng.AddBlockReferenceExpl(csNameBlock, cartiglioName, ptInsert, "", out nIdTempList);
                    }

                    foreach (long nId in nIdTempList)
                    {
                        if (Program.PromptMng.IsPolyline(nId))
                        {
                            List<AnJobs.AnPoint3d> cPoints;
                            double dArea;
                            Program.PromptMng.GetPoints3DFromPolylineId(nId, out cPoints, out dArea);
                            // A polyline whose first and last points compare equal is tagged
                            // TAG_SCHEDA, which is what later lets GetPolyFogliInDraw find it as a
                            // frame. Every other polyline of the block gets TAG_NORD with the same
                            // name, and non-polyline entities get no tag.
                            if (cPoints.Count > 1 && cPoints[0] == cPoints[cPoints.Count - 1])
                            {
                                Program.Database.SetXData(nId, AnCommon.AppXDataName, TAG_SCHEDA, csPlanName);
                            }
                            else
                            {
                                Program.Database.SetXData(nId, AnCommon.AppXDataName, TAG_NORD, csPlanName);
                            }
                        }
                    }
                    long nLayerIndex;
                    string layerName = "NOMENCLATURA";
                    // Layer for the texts below, created with colour index 7.
                    Program.LayerMng.Create(layerName, 7, out nLayerIndex);
                    #endregion

                    #region Mi calcolo la posizione del blocco descrizione su piantina
                    long nIdBlkDescr;
                    double dPixel;
                    double dPixelFont;
                    double dPixelAltezza;
                    double dPixelFont2;
                    double dPixelAltezza2;
                    double dPixelDist;
                    double dPixeldistCarattere;
                    // The locals receive, in order, dHFoglio, dWFoglio, dH1, dH2, dH3, dDistH and
                    // dDistW.
                    GetInfoFoglio((int)ndFoglio.Value2, out dPixel, out dPixelFont, out dPixelAltezza, out dPixelFont2, out dPixelAltezza2, out dPixelDist, out dPixeldistCarattere);
                    
                    // The first line sits dDistW to the right of the insertion point and dHFoglio
                    // - dDistH - dH1 above it. For format 0 that is X + 0.5 and Y + 23.5 - 0.30 -
                    // 0.4 = Y + 22.8, and the floor text is written with dH1 (0.4) after the
                    // coordinates.
                    AnJobs.AnPoint3d ptOri = new AnJobs.AnPoint3d(ptInsert.X + dPixeldistCarattere, ptInsert.Y + dPixel - dPixelDist - dPixelAltezza, 0);
                    if (!String.IsNullOrEmpty(csPiano))
                        Program.PromptMng.AddText(csPiano, ptOri.X, ptOri.Y, 0, dPixelAltezza, 0, layerName, out nIdBlkDescr);
                    if (!String.IsNullOrEmpty(csDestinazione))
                    {
                        // The second line drops dH1 plus a third of it: 22.8 - 0.4 - 0.1333 = Y +
                        // 22.2667 for format 0. It is written with dH2 (0.35) after the
                        // coordinates.
                        AnJobs.AnPoint3d ptOri2 = new AnJobs.AnPoint3d(ptOri.X, ptOri.Y - dPixelAltezza - (dPixelAltezza/3.0), 0);
                        Program.PromptMng.AddText(csDestinazione, ptOri2.X, ptOri2.Y, 0, dPixelFont2, 0, layerName, out nIdBlkDescr);
                    }
                    if (!String.IsNullOrEmpty(csAltezza))
                    {
                        // The third line drops twice that step: 22.8 - 0.8 - 0.2667 = Y + 21.7333
                        // for format 0, written with dH3 (0.30). Its position does not depend on
                        // whether the lines above were written.
                        AnJobs.AnPoint3d ptOri3 = new AnJobs.AnPoint3d(ptOri.X, ptOri.Y - dPixelAltezza * 2.0 - (dPixelAltezza * 2.0 / 3.0), 0);
                        Program.PromptMng.AddText(csAltezza, ptOri3.X, ptOri3.Y, 0, dPixelAltezza2, 0, layerName, out nIdBlkDescr);
                    }
                    Program.PromptMng.Regen();
                    #endregion
                }
                catch (Exception excp)
                {
                    Program.MessageBox(excp.Message);
                }
            }

        /// <summary>
        /// Maps a GetFormatiCartiglio index to seven values. The text values and margins depend on
        /// the scale pair (0 and 3, 1 and 4, 2 and 5), while dHFoglio and dWFoglio depend on the
        /// exact index. Any other index leaves all seven at zero, so every text in InsertCartiglio
        /// lands on the insertion point.
        /// </summary>
        private static void GetInfoFoglio(int nIndex, out double dHFoglio, out double dWFoglio, out double dH1, out double dH2, out double dH3, out double dDistH, out double dDistW)
        {
            dH1 = 0; dH2 = 0; dH3 = 0; dDistW = 0; dDistH = 0; dHFoglio = 0; dWFoglio = 0;
            if (nIndex == 0 || nIndex == 3)
            {
                dH1 = 0.4; dH2 = 0.35; dH3 = 0.30; dDistW = 0.5; dDistH = 0.30;
            }
            else if (nIndex == 1 || nIndex == 4)
            {
                dH1 = 0.8; dH2 = 0.7; dH3 = 0.6; dDistW = 1; dDistH = 0.7;
            }
            else if (nIndex == 2 || nIndex == 5)
            {
                dH1 = 2.5; dH2 = 1.75; dH3 = 1.5; dDistW = 2; dDistH = 1.5;
            }
            // Sheet values follow the scale: index 1 doubles index 0 (47.0, 39.0) and index 2 is
            // five times it (117.5, 97.5). Indexes 3 to 5 follow the same ratios from 40.5 and
            // 26.0.
            if (nIndex == 0)
            {
                dHFoglio = 23.5; dWFoglio = 19.5;
            }
            else if (nIndex == 1)
            {
                dHFoglio = 47.0; dWFoglio = 39.0;
            }
            else if (nIndex == 2)
            {
                dHFoglio = 117.5; dWFoglio = 97.5;
            }
            else if (nIndex == 3)
            {
                dHFoglio = 40.5; dWFoglio = 26.0;
            }
            else if (nIndex == 4)
            {
                dHFoglio = 81.0; dWFoglio = 52.0;
            }
            else if (nIndex == 5)
            {
                dHFoglio = 202.5; dWFoglio = 130.0;
            }
        }

        /// <summary>
        /// Passes every room of every frame to the surface dialog, and regenerates the drawing only
        /// when the dialog returns true.
        /// </summary>
        public static void SuperficieUtile()
        {
            List<AnInDocfaPolyline> cVaniList;
            bool bRet = GetAllInDocfaVani(out cVaniList);
            if (!bRet) return;
            AnDocfaSupUtileDlg supUtDlg = new AnDocfaSupUtileDlg(cVaniList);
            if (!Program.ShowDialog(supUtDlg)) return;
            Program.PromptMng.Regen();
        }

        /// <summary>
        /// Collects one object per polyline on each of the nine classification layers, in layer
        /// order A, A1, A2, B, C, D, E, F, G. The type code comes from the layer alone, not from
        /// TAG_POLYTYPE.
        /// </summary>
        public static void GetInDocfaPolylines(out List<AnInDocfaPolyline> cPoliesList)
        {
            cPoliesList = new List<AnInDocfaPolyline>();
            List<AnInDocfaPolyline> cPoliesObjs;

            GetInDocfaPolylines(LayerDocfaPoligoniA, "A", "A = Vani Principali e Acc. Diretti", ColorIndexPoligoniA, out cPoliesObjs);
            cPoliesList.AddRange(cPoliesObjs);

            GetInDocfaPolylines(LayerDocfaPoligoniA1, "A1", "A1 = Vani Principali Categorie C", ColorIndexPoligoniA1, out cPoliesObjs);
            cPoliesList.AddRange(cPoliesObjs);

            GetInDocfaPolylines(LayerDocfaPoligoniA2, "A2", "A2 = Acc. diretti Categorie C", ColorIndexPoligoniA2, out cPoliesObjs);
            cPoliesList.AddRange(cPoliesObjs);

            GetInDocfaPolylines(LayerDocfaPoligoniB, "B", "B = Acc. indiretti comunicanti", ColorIndexPoligoniB, out cPoliesObjs);
            cPoliesList.AddRange(cPoliesObjs);

            GetInDocfaPolylines(LayerDocfaPoligoniC, "C", "C = Acc. indiretti NON comunicanti", ColorIndexPoligoniC, out cPoliesObjs);
            cPoliesList.AddRange(cPoliesObjs);

            GetInDocfaPolylines(LayerDocfaPoligoniD, "D", "D = Balconi e simili comunicanti", ColorIndexPoligoniD, out cPoliesObjs);
            cPoliesList.AddRange(cPoliesObjs);

            GetInDocfaPolylines(LayerDocfaPoligoniE, "E", "E = Balconi e simili NON comunicanti", ColorIndexPoligoniE, out cPoliesObjs);
            cPoliesList.AddRange(cPoliesObjs);

            GetInDocfaPolylines(LayerDocfaPoligoniF, "F", "F = Aree scoperte", ColorIndexPoligoniF, out cPoliesObjs);
            cPoliesList.AddRange(cPoliesObjs);

            GetInDocfaPolylines(LayerDocfaPoligoniG, "G", "G = Superfici non classificabili", ColorIndexPoligoniG, out cPoliesObjs);
            cPoliesList.AddRange(cPoliesObjs);
        }

        /// <summary>
        /// Wraps each polyline id on one layer with the given type code, description and colour.
        /// Nothing is read from the polyline itself, and Area is not set here.
        /// </summary>
        public static void GetInDocfaPolylines(string csLayer, string csType, string csDescr, short nColorIndex, out List<AnInDocfaPolyline> cPoliesList)
        {
            cPoliesList = new List<AnInDocfaPolyline>();
            List<long> cPoliesId;
            Program.LayerMng.GetEntitiesArrayFromLayer(csLayer, "POLYLINE,LWPOLYLINE", out cPoliesId);
            foreach (long nPolyId in cPoliesId)
            {
                AnInDocfaPolyline cPoly = new AnInDocfaPolyline(nPolyId, csType);
                cPoly.Descrizione = csDescr;
                cPoly.ColorIndex = nColorIndex;
                cPoliesList.Add(cPoly);
            }
        }

        /// <summary>
        /// Among the polylines on the classification layers, finds the one with the smallest area
        /// that contains the point, so a room drawn inside a larger outline wins over it. Returns
        /// false when none contains the point.
        /// </summary>
        public static bool FindPolyline(AnJobs.AnPoint3d cPoint, out AnInDocfaPolyline cPolyFind)
        {
            cPolyFind = null;
            List<AnInDocfaPolyline> cPoliesList;
            GetInDocfaPolylines(out cPoliesList);
            // Starting bound: a polyline with an area of 9.9999999e7 or more is never chosen.
            // Among equal areas, the first one in layer order is kept.
            double dAreaMin = 9.9999999e7;
            foreach (AnInDocfaPolyline cPoly in cPoliesList)
            {
                List<AnJobs.AnPoint3d> cPoints;
                double dArea;
                bool bRet = Program.PromptMng.GetPoints3DFromPolylineId(cPoly.PolyId, out cPoints, out dArea);
                // Polylines whose points cannot be read are skipped through the bool result.
                if (bRet && AnUtility.IsPointInPolygon(cPoint, cPoints) && dArea < dAreaMin)
                {
                    cPolyFind = cPoly;
                    // The stored area is rounded to three decimals, so 18.23456 becomes 18.235,
                    // while the comparison keeps the unrounded value.
                    cPolyFind.Area = Math.Round(dArea, 3);
                    dAreaMin = dArea;
                }
            }
            if (cPolyFind == null) return false;
            return true;
        }

        /// <summary>
        /// Calls LayerMng.Create with the given colour, makes that layer current and sends the
        /// polyline command to the active document, so the next polyline the user draws lands on
        /// that layer.
        /// </summary>
        public static void DrawPoligono(string csLayer, short ncolorIndex)
        {
            long nLayerId;
            Program.LayerMng.Create(csLayer, ncolorIndex, out nLayerId);
            Program.LayerMng.SetCurrentLayer(nLayerId);
            Program.PromptMng.SetFocusToActiveDocument();
            Program.PromptMng.SendCommand("_PLINE ");
        }

        /// <summary>
        /// The colour comes from GetLayerColorIndex for the layer, not from the type's own colour.
        /// For example, ABDiretti gives layer A with colour 1, not 2.
        /// </summary>
        private static void CreateLayerFromDocfaType(AnInDocfaTypeUnit eTypeUnit, out string csLayer)
            {
                long nLayerId;
                string csDescr;
                string csCategoria;
                short nColorIndex;
                GetTypeDescr(eTypeUnit, out csDescr, out csCategoria, out csLayer, out nColorIndex);
                short ncolorIndex = GetLayerColorIndex(csLayer);
                Program.LayerMng.Create(csLayer, ncolorIndex, out nLayerId);
            }

        /// <summary>
        /// Maps a type to its description, its category "AB" or "C", its layer and a per-type
        /// colour. A value matched by no case keeps empty strings and colour 1, so an unknown
        /// stored type yields an empty layer name.
        /// </summary>
        private static void GetTypeDescr(AnInDocfaTypeUnit eType, out string csDescr, out string csCategoria, out string csLayer, out short nColorIndex)
        {
            csDescr = "";
            csCategoria = "";
            csLayer = "";
            // Cases that set no colour (ABEsclusive, ABEsclusiveNON, ABIndirettiNON, both
            // ABScoperte, CEsclusive, CEsclusiveNON and CScoperte) keep this default of 1.
            nColorIndex = 1;
            switch (eType)
            {
                #region Sezione AB  CATEGORIE ABITATIVA
                case AnInDocfaTypeUnit.ABPrincipali:
                    csDescr = "Vani Principali: Camere, cucina, ecc.";
                    csCategoria = "AB";
                    csLayer = LayerDocfaPoligoniA;
                    nColorIndex = 1;
                    break;
                case AnInDocfaTypeUnit.ABDiretti:
                    csDescr = "Accessori Diretti: bagni, wc, ...";
                    csCategoria = "AB";
                    csLayer = LayerDocfaPoligoniA;
                    nColorIndex = 2;
                    break;
                case AnInDocfaTypeUnit.ABDiretti2:
                    csDescr = "Accessori Diretti: corridoi, ripostigli, ...";
                    csCategoria = "AB";
                    csLayer = LayerDocfaPoligoniA;
                    nColorIndex = 3;
                    break;
                case AnInDocfaTypeUnit.ABEsclusive:
                    csDescr = "Dipendenze Esclusive: Comunicanti";
                    csCategoria = "AB";
                    csLayer = LayerDocfaPoligoniD;
                    break;
                case AnInDocfaTypeUnit.ABEsclusiveNON:
                    csDescr = "Dipendenze Esclusive: Non Comunicanti";
                    csCategoria = "AB";
                    csLayer = LayerDocfaPoligoniE;
                    break;
                case AnInDocfaTypeUnit.ABIndiretti:
                    csDescr = "Accessori Indiretti: Comumicanti";
                    csCategoria = "AB";
                    csLayer = LayerDocfaPoligoniB;
                    nColorIndex = 4;
                    break;
                case AnInDocfaTypeUnit.ABIndirettiNON:
                    csDescr = "Accessori Indiretti: Non Comumicanti";
                    csCategoria = "AB";
                    csLayer = LayerDocfaPoligoniC;
                    break;
                case AnInDocfaTypeUnit.ABScoperte:
                    csDescr = "Pertinenze Scoperte Esclusive: Giardino cortile";
                    csCategoria = "AB";
                    csLayer = LayerDocfaPoligoniF;
                    break;
                case AnInDocfaTypeUnit.ABScoperte2:
                    csDescr = "Pertinenze Scoperte Esclusive: Piscina, tennis, ...";
                    csCategoria = "AB";
                    csLayer = LayerDocfaPoligoniF;
                    break;
                #endregion

                #region Sezione Categorie C
                case AnInDocfaTypeUnit.CPrincipali:
                    csDescr = "Locali Principali";
                    csCategoria = "C";
                    csLayer = LayerDocfaPoligoniA1;
                    nColorIndex = 1;
                    break;
                case AnInDocfaTypeUnit.CDiretti:
                    csDescr = "Locali Acc. Diretti";
                    csCategoria = "C";
                    csLayer = LayerDocfaPoligoniA2;
                    nColorIndex = 8;
                    break;
                case AnInDocfaTypeUnit.CEsclusive:
                    csDescr = "Dipendenze Esclusive: Comunicanti";
                    csCategoria = "C";
                    csLayer = LayerDocfaPoligoniD;
                    break;
                case AnInDocfaTypeUnit.CEsclusiveNON:
                    csDescr = "Dipendenze Esclusive: Non Comunicanti";
                    csCategoria = "C";
                    csLayer = LayerDocfaPoligoniE;
                    break;
                case AnInDocfaTypeUnit.CInDiretti:
                    csDescr = "Loacali Acc. indiretti: Comunicanti";
                    csCategoria = "C";
                    csLayer = LayerDocfaPoligoniB;
                    nColorIndex = 2;
                    break;
                case AnInDocfaTypeUnit.CIndirettiNON:
                    csDescr = "Loacali Acc. indiretti: Non Comunicanti";
                    csCategoria = "C";
                    csLayer = LayerDocfaPoligoniC;
                    nColorIndex = 3;
                    break;
                case AnInDocfaTypeUnit.CScoperte:
                    csDescr = "Pertinenze Scoperte";
                    csCategoria = "C";
                    csLayer = LayerDocfaPoligoniF;
                    break;
                #endregion
            }
        }

        /// <summary>
        /// Reads TAG_POLYTYPE, converts it through AnUtility.ConvertToDouble and truncates it to
        /// int, so "3" and "3.7" both give 3. Any int is cast to the enum, and a value matching no
        /// member still returns true. Returns false, with eType left at CPrincipali, when the read
        /// fails.
        /// </summary>
        private static bool GetTypeFromPolyline(long nPolyId, out AnInDocfaTypeUnit eType)
            {
                eType = AnInDocfaTypeUnit.CPrincipali;
                string csValue;
                if (Program.Database.GetXData(nPolyId, AnCommon.AppXDataName, TAG_POLYTYPE, out csValue))
                {
                    int nType = (int)AnUtility.ConvertToDouble(csValue);
                    eType = (AnInDocfaTypeUnit)nType;
                    return true;
                }
                return false;
            }
    }
}
