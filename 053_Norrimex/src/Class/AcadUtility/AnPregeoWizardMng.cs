/*
 * Drives a single shared checklist dialog that guides the user through preparing a field book for
 * export. StartPregeoWizard subscribes the dialog's events and runs PregeoWizard_PostProcess,
 * which exports the engine's field book to a work file and reads it back as text. It then takes
 * year and protocol from row 0 and calls PregeoAnalizeLibretto, which rebuilds the list of pending
 * steps from engine counts and hands it to the dialog. Each event handler opens the matching
 * editor or command and usually reruns that analysis so the list follows the change. SetMapItems
 * separately builds a map tree of stations, points and outlines that have WGS84 coordinates, and
 * all state lives in static fields shared by these handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Norrimex.Class.Diagnostic;
using Norrimex.Class.ListDictionary;
using Norrimex.Properties;
using System.Windows.Controls;
using Norrimex.Class;
using Norrimex.Class.AcadEntityManager;
using Norrimex.Class.AcadUtility.LibUtility;
using Norrimex.Class.Model;
using Norrimex.Class.Utility;
using Norrimex.Class.Wpf;
using Norrimex.Class.Wpf.Dlg;
using Norrimex.Class.Wpf.EntityWizards;
using Norrimex.Class.Wpf.Prop;
using Norrimex.Class.Wpf.Settings;
using Norrimex.Class.Wpf.TopoWindowns;
using Norrimex.Layer.LayerManager;
using Norrimex.LibUtility;
using Norrimex.ModelliCensuario;
using Norrimex.Pregeo.Class;
using Norrimex.Print;
using Norrimex.RibbonCommands;
using Norrimex.Sync;
using AnalistJobsNet;
using GallaTra.Core.Enums;
using GallaTra.Core.Model;
using GallaTra.Core.Services;
using AnPregeoMngr;
using Norrimex.LanguageRes;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using AnMobDataModel.AddPoint;
using AnMobDataModel.InspectorResult;
using PregeoWiz;
using static AnMapDriverCommon.AnPregeoDriverInterface;

namespace Norrimex.Class.AcadUtility
{
    // ReSharper disable once InconsistentNaming
    public class AnPregeoWizardMng
    {
        #region PregeoWizard
        /// <summary>
        /// Pending-step list, cleared and refilled by each PregeoAnalizeLibretto call; the dialog
        /// receives this same list instance every time.
        /// </summary>
        static List<AnPregeoWizardItem> PregeoWizardItems = new List<AnPregeoWizardItem>();
        /// <summary>
        /// Map tree rebuilt by SetMapItems: a root entry first, then one entry per station,
        /// fiducial group or outline that yields something to draw.
        /// </summary>
        static List<AnPregeoMapItem> PregeoMapItems = new List<AnPregeoMapItem>();
        static List<AnPregeoAreeItem> PregeoEDMItems = new List<AnPregeoAreeItem>();
        /// <summary>
        /// Year, protocol and exported field-book text passed to the dialog by SetAnnoProt; all
        /// three are filled by PregeoWizard_PostProcess.
        /// </summary>
        static int WizAnno = 0;
        static string WizProt = string.Empty;
        static string WizDat = string.Empty;
        /// <summary>
        /// Null until StartPregeoWizard fetches the shared instance; SetWizardCallBack and
        /// ResetWizardCallBack dereference it and need it set first, while the analysis and
        /// post-process return early on null.
        /// </summary>
        static AnPregeoWizardDlg PregeoWizard = null;
        /// <summary>
        /// Each check below appends an item only when its condition is unmet, so the list holds
        /// only what is still missing, in a fixed order: row 0, row 9, station, fiducials,
        /// outlines, vertex/direction points, vertex anomalies, then extract or orientation.
        /// </summary>
        private static void PregeoAnalizeLibretto()
        {
            if (PregeoWizard == null)
            {
                return;
            }
            // Clearing first stops items from an earlier run piling up, since every check only
            // appends.
            PregeoWizardItems.Clear();
            PregeoWizard.ResetStatus();
            AnEngineEntCtx ctxEntity = new AnEngineEntCtx();
            // CountElements fills the context by reference with counts and validity flags for the
            // current field book; the checks below read from it, apart from the orientation-point,
            // anomaly and extract queries.
            Program.EngineMng.CountElements(ref ctxEntity);
            if (ctxEntity.InvalidRiga0)
            {
                AnPregeoWizardItem wiz = new AnPregeoWizardItem("Libretto", "Definisci Riga 0", TypeWizardItem.eRiga0Request, "?");
                PregeoWizardItems.Add(wiz);
                // The list is pushed to the dialog after each of the first three checks as well as
                // at the end, so the dialog already shows the partial list while later checks run.
                PregeoWizard.SetEnvironment(PregeoWizardItems);
            }
            if (ctxEntity.InvalidRiga9)
            {
                AnPregeoWizardItem wiz = new AnPregeoWizardItem("Libretto", "Definisci Riga 9", TypeWizardItem.eRiga9Request, "?");
                PregeoWizardItems.Add(wiz);
                PregeoWizard.SetEnvironment(PregeoWizardItems);
            }
            // A station of either counted kind satisfies this check; the request appears only when
            // both counts are zero or below.
            if (ctxEntity.StationGPS <= 0 && ctxEntity.StationCel <= 0)
            {
                AnPregeoWizardItem wiz = new AnPregeoWizardItem("Libretto", "Inserire una Stazione", TypeWizardItem.eOpenGPSRequest, "?");
                PregeoWizardItems.Add(wiz);
                PregeoWizard.SetEnvironment(PregeoWizardItems);
            }
            // Fiducial points need at least three row-8 records: with PF = 2 and Righe8 = 2 the
            // request is added, with Righe8 = 3 it is not, and with PF = 0 the check is skipped.
            if (ctxEntity.PF > 0 && ctxEntity.Righe8 < 3)
            {
                AnPregeoWizardItem wiz = new AnPregeoWizardItem("PF", "Devi gestire i Punti Fiduciali ... Caricali dalla TAF", TypeWizardItem.eProcessPfRequest, "?");
                PregeoWizardItems.Add(wiz);
            }
            if (ctxEntity.Poligono == 0)
            {
                AnPregeoWizardItem wiz = new AnPregeoWizardItem("Contorni", "Devi definire i Contorni", TypeWizardItem.eProcessContorni, "?");
                PregeoWizardItems.Add(wiz);
            }
            // Missing vertex or direction points are reported only when the engine also returns no
            // orientation points; the branches differ only in the message naming what is missing.
            if (ctxEntity.PDirezione <= 0 || ctxEntity.PVertice <= 0)
            {
                AnPregeoWizardItem wiz = null;
                if (ctxEntity.PDirezione <= 0 && ctxEntity.PVertice <= 0)
                {
                    ObservableCollection<AnOrientaPoint> orientaPoints;
                    Program.EngineMng.GetOrientaPoints(out orientaPoints);
                    if (orientaPoints.Count <= 0)
                    {
                        wiz = new AnPregeoWizardItem("Punti VerDir", "Devi definire Punti Vertice o Direzione", TypeWizardItem.eVerDir, "?");
                        PregeoWizardItems.Add(wiz);
                    }
                }
                else if (ctxEntity.PDirezione <= 0 && ctxEntity.PVertice > 0)
                {
                    ObservableCollection<AnOrientaPoint> orientaPoints;
                    Program.EngineMng.GetOrientaPoints(out orientaPoints);
                    if (orientaPoints.Count <= 0)
                    {
                        wiz = new AnPregeoWizardItem("Contorni", "Devi definire Punti Direzione", TypeWizardItem.eVerDir, "?");
                        PregeoWizardItems.Add(wiz);
                    }
                }
                else if (ctxEntity.PVertice <= 0 && ctxEntity.PDirezione > 0)
                {
                    ObservableCollection<AnOrientaPoint> orientaPoints;
                    Program.EngineMng.GetOrientaPoints(out orientaPoints);
                    if (orientaPoints.Count <= 0)
                    {
                        wiz = new AnPregeoWizardItem("Contorni", "Devi definire Punti Vertice", TypeWizardItem.eVerDir, "?");
                        PregeoWizardItems.Add(wiz);
                    }
                }
                else
                {
                    wiz = new AnPregeoWizardItem("Contorni", "Punti Vertice e Direzione non definiti", TypeWizardItem.eVerDir, "?");
                    PregeoWizardItems.Add(wiz);
                }
            }
            List<string> aAnomalie = null;
            // Vertex anomalies are checked only with two or more polygons. Each anomaly string is
            // split on '|': the part before the first bar fills the item's first argument and the
            // part after it the second, the same slots as the fixed texts above.
            if (ctxEntity.Poligono > 1)
            {
                Program.EngineMng.CheckVerticiPoligoni(out aAnomalie);
                if (aAnomalie != null && aAnomalie.Count > 0)
                {
                    foreach (string sAnomalia in aAnomalie)
                    {
                        string[] split = sAnomalia.Split('|');
                        AnPregeoWizardItem wiz = new AnPregeoWizardItem(split[0], split[1], TypeWizardItem.eVtxAnom, "?");
                        PregeoWizardItems.Add(wiz);
                    }
                }
            }
            // Extract and orientation steps apply only when ExistPregeo is true: without an
            // extract the user is asked to load one, and with one orientation is offered until
            // orientation points exist.
            if (AnPregeoMng.ExistPregeo())
            {
                List<AnObject> entities;
                if (!Program.EngineMng.GetEstratto(out entities))
                {
                    AnPregeoWizardItem wiz = new AnPregeoWizardItem("Estratto di mappa", "Carica uno estratto di mappa", TypeWizardItem.eEdmRequest, "?");
                    PregeoWizardItems.Add(wiz);
                }
                else
                {
                    ObservableCollection<AnOrientaPoint> orientaPoints;
                    Program.EngineMng.GetOrientaPoints(out orientaPoints);
                    if (orientaPoints.Count <= 0)
                    {
                        AnPregeoWizardItem wiz = new AnPregeoWizardItem("Proposta di Aggiornamento", "Puoi procedere all'orientamento", TypeWizardItem.eOrientaRequest, "?");
                        PregeoWizardItems.Add(wiz);
                    }
                }
            }
            // Final push so the dialog shows the complete list.
            PregeoWizard.SetEnvironment(PregeoWizardItems);
        }
        /// <summary>
        /// Metodo per la sottoscrizione dei delegati e degli eventi
        /// </summary>
        public static void SetWizardCallBack()
        {
            // Detaching first means each start, which calls this again, leaves every handler
            // attached once instead of stacking duplicates.
            ResetWizardCallBack();
            PregeoWizard.Riga0Request += PregeoWizard_Riga0Request;
            PregeoWizard.Riga9Request += PregeoWizard_Riga9Request;
            PregeoWizard.ProcessPregeo += PregeoWizard_ProcessPregeo;
            PregeoWizard.OpenGPSBase += PregeoWizard_OpenGPSBase;
            PregeoWizard.ProcessPF += PregeoWizard_ProcessPF;
            PregeoWizard.AnalisiPF += PregeoWizard_AnalizePF;
            PregeoWizard.AnalisiVerDir += PregeoWizard_AnalizeVerDir;
            PregeoWizard.ProcessVtxAnomalo += PregeoWizard_ProcessVtxAnomalo;
            PregeoWizard.AnalisiContorni += PregeoWizard_AnalizeCont;
            PregeoWizard.PostProcess += PregeoWizard_PostProcess;
            // These three events are not covered by ResetWizardCallBack, so each handler is
            // removed just before being added; removing a handler that is not attached does
            // nothing.
            PregeoWizard.MapProcess -= PregeoWizard_MapProcess;
            PregeoWizard.MapProcess += PregeoWizard_MapProcess;
            PregeoWizard.LoadEDMProcess -= PregeoWizard_LoadEDM;
            PregeoWizard.LoadEDMProcess += PregeoWizard_LoadEDM;
            PregeoWizard.OrientaProcess -= PregeoWizard_Orienta;
            PregeoWizard.OrientaProcess += PregeoWizard_Orienta;
        }
        private static void PregeoWizard_LoadEDM(object sender, EventArgs e)
        {
            LoadEDM();
        }
        private static void PregeoWizard_Orienta(object sender, EventArgs e)
        {
            Orienta();
        }
        /// <summary>
        /// Shows the proposal palette; when MatchOrienta returns true nothing more happens,
        /// otherwise focus moves to the drawing so orientation points can be picked there. Errors
        /// are only written to the prompt.
        /// </summary>
        private static void Orienta()
        {
            try
            {
                Program.ViewProposta();
                if (Program.m_cPropostaPalette.MatchOrienta())
                {
                    return;
                }
                Program.PromptMng.SetFocusToActiveDocument();
                Program.m_cPropostaPalette.SelectOrientaPoints();
            }
            catch (System.Exception ex)
            {
                Program.PromptMng.WriteMessage("PregeoWizard_Orienta: " + ex.Message);
            }
        }
        private static void LoadEDM()
        {
            try
            {
                // When StralcioEstratto returns true the whole post-process reruns, so the
                // exported text and the checklist are rebuilt with the newly loaded extract.
                if (!AnMenuController.StralcioEstratto())
                {
                    return;
                }
                PregeoWizard_PostProcess(null, null);
            }
            catch (System.Exception ex)
            {
                Program.PromptMng.WriteMessage("PregeoWizard_LoadEDM " + ex.Message);
            }
        }
        private static void PregeoWizard_MapProcess(object sender, EventArgs e)
        {
            SetMapItems();
        }
        /// <summary>
        /// Returns false when WGS84 coordinates cannot be computed, when the dialog is missing,
        /// when the field book yields no objects, or on any exception; true once the map tree has
        /// been handed to the dialog.
        /// </summary>
        private static bool SetMapItems()
        {
            try
            {
                List<AnGlobalStationGPS> aStazioniGps;
                // aStazioniGps holds every name with WGS84 coordinates; each later lookup matches
                // an object to the first entry with the same name, and an object without a match
                // gets no map entry.
                if (!AnWgs84CoordMng.GetCoordsWgs84Libretto(out aStazioniGps, null))
                {
                    return false;
                }
                PregeoMapItems.Clear();
                PregeoWizard.ResetMapStatus();
                if (PregeoWizard == null)
                {
                    return false;
                }
                // With RototraslaFiduciali on, engine option 200 is set to 0 and the engine
                // reprocessed before objects are read; it is set back to 1 and reprocessed after
                // the loop and on the no-objects exit.
                if (Settings.Default.RototraslaFiduciali)
                {
                    Analist.OptSet(Program.EngineMng.m_hEngine, 200, 0);
                    Analist.EngineProcess(Program.EngineMng.m_hEngine, Program.EngineMng.m_hHandleHost);
                }
                // The affine state is saved and switched off while objects are read; the saved
                // value is written back after the loop.
                int nAffine = Analist.AffineIsActive(Program.EngineMng.m_hEngine);
                Analist.AffineSetActive(Program.EngineMng.m_hEngine, 0);
                List<AnObject> aOjbects;
                if (!Program.EngineMng.GetLibretto(out aOjbects))
                {
                    if (Settings.Default.RototraslaFiduciali)
                    {
                        Analist.OptSet(Program.EngineMng.m_hEngine, 200, 1);
                        Analist.EngineProcess(Program.EngineMng.m_hEngine, Program.EngineMng.m_hHandleHost);
                    }
                    Program.MessageBox(Language.msgNoBlocketFound);
                    return false;
                }
                AnPregeoMapItem buildPrg = null;
                AnStationGPS staGps = null;
                AnPregeoMapCoordinate coord;
                AnGlobalStationGPS data = null;
                // Root entry at coordinate 0,0,0 heads the tree.
                PregeoMapItems.Add(new AnPregeoMapItem("Libretto", TypeMapItem.eLibretto, new AnPregeoMapCoordinate(0, 0, 0)));
                foreach (AnObject item in aOjbects)
                {
                    // Reset for each object so only an entry built in this pass is appended at the
                    // bottom of the loop.
                    buildPrg = null;
                    if (item is AnStationCel)
                    {
                        AnStationCel staCel = item as AnStationCel;
                        // A station missing from the coordinate list is skipped with all its
                        // points; a point without coordinates is dropped on its own.
                        data = aStazioniGps.Find(p => p.Name == staCel.Name);
                        if (data == null)
                            continue;
                        coord = new AnPregeoMapCoordinate(data.Latitudine, data.Longitudine, data.Altitudine);
                        buildPrg = new AnPregeoMapItem(staCel.Name, TypeMapItem.eStationCel, coord);
                        List<AnPointCel> aPoints = new List<AnPointCel>();
                        staCel.GetItems(aPoints);
                        foreach (var point in aPoints)
                        {
                            data = aStazioniGps.Find(p => p.Name == point.Name);
                            if (data != null)
                            {
                                coord = new AnPregeoMapCoordinate(data.Latitudine, data.Longitudine, data.Altitudine);
                                AnPregeoMapItem tmp = new AnPregeoMapItem(point.Name, TypeMapItem.ePoint, coord);
                                buildPrg.Child.Add(tmp);
                            }
                        }
                    }
                    else if (item is AnStationGPS)
                    {
                        // Remembering the GPS station here lets the fiducial branch below run only
                        // after a GPS station has appeared earlier in the object list.
                        staGps = item as AnStationGPS;
                        data = aStazioniGps.Find(p => p.Name == staGps.Name);
                        if (data == null)
                            continue;
                        coord = new AnPregeoMapCoordinate(data.Latitudine, data.Longitudine, data.Altitudine);
                        buildPrg = new AnPregeoMapItem(staGps.Name, TypeMapItem.eStationCel, coord);
                        List<AnPointGPS> aPoints = new List<AnPointGPS>();
                        staGps.GetItems(aPoints);
                        foreach (var point in aPoints)
                        {
                            data = aStazioniGps.Find(p => p.Name == point.Name);
                            if (data != null)
                            {
                                coord = new AnPregeoMapCoordinate(data.Latitudine, data.Longitudine, data.Altitudine);
                                AnPregeoMapItem tmp = new AnPregeoMapItem(point.Name, TypeMapItem.ePoint, coord);
                                buildPrg.Child.Add(tmp);
                            }
                        }
                    }
                    else if (item is AnStationPF && staGps != null)
                    {
                        AnStationPF staPGps = item as AnStationPF;
                        List<AnPointPF> aPoints = new List<AnPointPF>();
                        staPGps.GetItems(aPoints);
                        // The fiducial group is added only when the station has points; it has no
                        // coordinate of its own, only its children do.
                        if (aPoints.Count > 0)
                        {
                            buildPrg = new AnPregeoMapItem("Fiduciali", TypeMapItem.eStationPF, null);
                            foreach (var cPF in aPoints)
                            {
                                data = aStazioniGps.Find(p => p.Name == cPF.Name);
                                if (data != null)
                                {
                                    coord = new AnPregeoMapCoordinate(data.Latitudine, data.Longitudine, data.Altitudine);
                                    AnPregeoMapItem tmp = new AnPregeoMapItem(cPF.Name, TypeMapItem.ePointPF, coord);
                                    buildPrg.Child.Add(tmp);
                                }
                            }
                        }
                    }

                    // Contorno
                    if (item is AnPolygon)
                    {
                        AnPolygon polygon = item as AnPolygon;
                        List<AnPolygonVertex> aVertici = new List<AnPolygonVertex>();
                        polygon.GetItems(aVertici);
                        // Outlines with fewer than two vertices have no segment and are skipped.
                        if (aVertici.Count < 2)
                            continue;
                        // Named after the first and last vertex: vertices 10, 11, 12 give
                        // "Contorno 10-12".
                        buildPrg = new AnPregeoMapItem("Contorno " + aVertici[0].Name + "-" + aVertici[aVertici.Count - 1].Name, TypeMapItem.eContorno, null);
                        AnPolygonVertex attuale = null;
                        AnPolygonVertex successivo = null;
                        // Each vertex is joined to the next, so n vertices give at most n-1
                        // segments and none runs from the last back to the first; a segment is
                        // dropped when either end has no WGS84 coordinate.
                        for (int i = 0; i < aVertici.Count; i++)
                        {
                            attuale = aVertici[i];
                            successivo = null;
                            if (i + 1 < aVertici.Count)
                                successivo = aVertici[i + 1];
                            if (successivo != null)
                            {
                                AnGlobalStationGPS vStart = aStazioniGps.Find(p => p.Name == attuale.Name);
                                if (vStart != null)
                                {
                                    AnGlobalStationGPS vEnd = aStazioniGps.Find(p => p.Name == successivo.Name);
                                    if (vEnd != null)
                                    {
                                        string colore = "#FFFFFF";
                                        if (successivo.Color == 1)
                                        {
                                            colore = "#FF0000";
                                        }
                                        else if (successivo.Color == 3)
                                        {
                                            colore = "#00DC00";
                                        }
                                        bool tratteggiato = false;
                                        bool punteggiato = false;
                                        if (successivo.Line == 1)
                                        {
                                            tratteggiato = true;
                                            punteggiato = false;
                                        }
                                        else if (successivo.Line == 2)
                                        {
                                            tratteggiato = false;
                                            punteggiato = true;
                                        }
                                        AnPregeoSegmentoMappa pg = new AnPregeoSegmentoMappa();
                                        pg.Lat1 = vStart.Latitudine;
                                        pg.Lng1 = vStart.Longitudine;
                                        pg.Lat2 = vEnd.Latitudine;
                                        pg.Lng2 = vEnd.Longitudine;
                                        pg.Colore = colore;
                                        pg.Tratteggiato = tratteggiato;
                                        pg.Punteggiato = punteggiato;
                                        buildPrg.Contorno.Add(pg);
                                    }
                                }
                            }
                        }
                    }
                    if (buildPrg != null)
                    {
                        PregeoMapItems.Add(buildPrg);
                    }
                }
                if (Settings.Default.RototraslaFiduciali)
                {
                    Analist.OptSet(Program.EngineMng.m_hEngine, 200, 1);
                    Analist.EngineProcess(Program.EngineMng.m_hEngine, Program.EngineMng.m_hHandleHost);
                }
                Analist.AffineSetActive(Program.EngineMng.m_hEngine, nAffine);
                // The shared list is handed over with no result waited on, and the method then
                // reports success.
                PregeoWizard.SetMapEnvironmentAsync(PregeoMapItems);
                return true;
            }
            catch
            {
                return false;
            }
        }
        private static void PregeoWizard_ProcessVtxAnomalo(object sender, EventArgs e)
        {
            // The dialog passes the anomalous point's name as sender; a non-string or empty sender
            // does nothing, otherwise FindPoint is called with that name and 2.
            string sPoint = sender as string;
            if (string.IsNullOrEmpty(sPoint))
            {
                return;
            }
            Program.EngineMng.FindPoint(sPoint, 2);
        }
        private static void PregeoWizard_AnalizeVerDir(object sender, EventArgs e)
        {
            AnMenuController.InsertPV();
            // The wizard is shown again after inserting points; the checklist is not rebuilt here.
            PregeoWizard.Show();
        }
        private static void PregeoWizard_AnalizeCont(object sender, EventArgs e)
        {
            AnMenuController.InsertContorno();
        }
        private static void PregeoWizard_AnalizePF(object sender, EventArgs e)
        {
            AnStationPF cStationPF;
            ObservableCollection<AnGlobalPF> fiduciali;
            // With no fiducials a message ends the handler; otherwise the analysis results open in
            // a dialog parented to AutoCAD.
            Program.EngineMng.GetFiduciali(out cStationPF, out fiduciali);
            if (fiduciali.Count() == 0)
            {
                Program.MessageBox("Non sono presenti Punti Fiduciali.");
                return;
            }
            ObservableCollection<AnGlobalAnalisiFid> pfs;
            Program.EngineMng.AnalisiFiduciali(fiduciali, out pfs);
            WpfHelper.ShowAsChildOfAutoCAD(new AnAnalisiFiducialiDlg(pfs));
        }
        /// <summary>
        /// Detaches ten of the handlers; MapProcess, LoadEDMProcess and OrientaProcess are swapped
        /// inside SetWizardCallBack instead.
        /// </summary>
        public static void ResetWizardCallBack()
        {
            PregeoWizard.Riga0Request -= PregeoWizard_Riga0Request;
            PregeoWizard.Riga9Request -= PregeoWizard_Riga9Request;
            PregeoWizard.ProcessPregeo -= PregeoWizard_ProcessPregeo;
            PregeoWizard.OpenGPSBase -= PregeoWizard_OpenGPSBase;
            PregeoWizard.ProcessPF -= PregeoWizard_ProcessPF;
            PregeoWizard.AnalisiPF -= PregeoWizard_AnalizePF;
            PregeoWizard.AnalisiContorni -= PregeoWizard_AnalizeCont;
            PregeoWizard.AnalisiVerDir -= PregeoWizard_AnalizeVerDir;
            PregeoWizard.PostProcess -= PregeoWizard_PostProcess;
            PregeoWizard.ProcessVtxAnomalo -= PregeoWizard_ProcessVtxAnomalo;
        }
        public static void StartPregeoWizard()
        {
            try
            {
                // The listener stays stopped for the whole setup and is restarted in finally, even
                // when setup throws. The first call fetches the shared instance and shows it
                // modeless under AutoCAD, while later calls reuse it and only call Show; both
                // paths resubscribe, recompute text, year and protocol, and push them with the
                // item list.
                Program.StopListner();
                if (PregeoWizard == null)
                {
                    PregeoWizard = AnPregeoWizardDlg.Instance;
                    SetWizardCallBack();
                    PregeoWizard_PostProcess(null, null);
                    PregeoWizard.SetAnnoProt(WizAnno, WizProt, WizDat);
                    PregeoWizard.SetEnvironment(PregeoWizardItems);
                    WpfHelper.ShowAsModelessDialogWithAutoCADParent(PregeoWizard);
                }
                else
                {
                    SetWizardCallBack();
                    PregeoWizard_PostProcess(null, null);
                    PregeoWizard.SetAnnoProt(WizAnno, WizProt, WizDat);
                    PregeoWizard.SetEnvironment(PregeoWizardItems);
                    PregeoWizard.Show();
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                Program.StartListner();
            }
        }
        /// <summary>
        /// Rebuilds everything the dialog shows from the engine's current field book. With no
        /// objects the export is skipped and only the checklist is rebuilt, so WizDat, WizAnno and
        /// WizProt keep their previous values.
        /// </summary>
        public static void PregeoWizard_PostProcess(object sender, EventArgs e)
        {
            if (PregeoWizard == null)
            {
                return;
            }
            List<AnObject> aEntity;
            Program.EngineMng.GetLibretto(out aEntity);
            if (aEntity.Count == 0)
            {
                PregeoAnalizeLibretto();
                return;
            }
            string csLibPath = AnCommon.WorkLibFilePath;
            // Exports in format 4 to the shared work file, which ConvertFileIntoString reads back
            // into WizDat; on failure a message names the path and the checklist is left as it
            // was.
            Analist.EngineExport(Program.EngineMng.m_hEngine, csLibPath, 4);
            AnPregeoInterface.AnPregeoStatus status = AnPregeoInterface.ConvertFileIntoString(csLibPath, out WizDat);
            if (status != AnPregeoInterface.AnPregeoStatus.ePregeoSuccess)
            {
                MessageBox.Show("AnPregeoInterface.ConvertFileIntoString " + csLibPath);
                return;
            }
            // Year and protocol are read from row 0 only after a successful export.
            PregeoGetAnnoProtocollo(out WizAnno, out WizProt);
            PregeoAnalizeLibretto();
        }
        private static void PregeoWizard_ProcessPF(object sender, EventArgs e)
        {
            // Controls are reinitialised only when the insert reports success.
            if (AnMenuController.InsertFiduciali())
                Program.InitializeControls();
        }
        private static void PregeoWizard_OpenGPSBase(object sender, EventArgs e)
        {
            try
            {
                List<AnObject> oObjects;
                Program.EngineMng.GetLibretto(out oObjects);
                if (oObjects.Count == 0)
                {
                    Program.MessageBox(Language.msgNoBlocketFound);
                    return;
                }
                // Only the first GPS station found is edited; without one a new station is
                // inserted, and the checklist is rebuilt either way.
                bool bIsGps = false;
                foreach (AnObject oObj in oObjects)
                {
                    if (oObj is AnStationGPS)
                    {
                        AnMenuController.ModifyStationGps(oObj as AnStationGPS);
                        bIsGps = true;
                        break;
                    }
                }
                if (!bIsGps)
                {
                    AnMenuController.InsertStationGps();
                }
                PregeoAnalizeLibretto();
            }
            catch { }
        }
        private static void PregeoWizard_ProcessPregeo(object sender, EventArgs e)
        {
            try
            {
                // Prerequisiti per il caricamento nel plottore 
                // Righe 0 e 9 impostate
                bool bOpen = false;
                AnRiga0 row0;
                Program.EngineMng.GetRiga0(out row0);
                if (string.IsNullOrEmpty(row0.Anno.Trim()) || string.IsNullOrEmpty(row0.Protocollo.Trim()))
                {
                    bOpen = true;
                }
                AnRiga9 row9;
                Program.EngineMng.GetRiga9(out row9);
                if (string.IsNullOrEmpty(row9.Version))
                {
                    bOpen = true;
                }
                // Aree
                bool bEdm = false;
                List<AnGlobalArea> aAreasAcad;
                Program.EngineMng.GetPropostaAree(out aAreasAcad, true);
                if (aAreasAcad.Count > 0)
                {
                    bEdm = true;
                }
                AnMenuController.ExportFilePregeoWizard(bOpen, bEdm);
            }
            catch (System.Exception ex)
            {
                Program.PromptMng.WriteMessage(ex.Message);
            }
        }
        private static void PregeoWizard_Riga0Request(object sender, EventArgs e)
        {
            AnRiga0 cRiga0;
            Program.EngineMng.GetRiga0(out cRiga0);
            // Cancelling the editor leaves everything unchanged. After saving, the same export and
            // read-back as the post-process runs, but year, protocol and text go straight to the
            // dialog; the static fields are refreshed only by the next post-process.
            if (!Program.ShowDialog(new AnRiga0Dlg(ref cRiga0)))
                return;
            Program.EngineMng.SetRiga0(cRiga0);
            string csLibPath = AnCommon.WorkLibFilePath;
            Analist.EngineExport(Program.EngineMng.m_hEngine, csLibPath, 4);
            string csDatPregeo;
            AnPregeoInterface.AnPregeoStatus status = AnPregeoInterface.ConvertFileIntoString(csLibPath, out csDatPregeo);
            if (status != AnPregeoInterface.AnPregeoStatus.ePregeoSuccess)
            {
                MessageBox.Show("AnPregeoInterface.ConvertFileIntoString " + csLibPath);
                return;
            }
            int nAnno;
            string csProt;
            PregeoGetAnnoProtocollo(out nAnno, out csProt);
            PregeoWizard.SetAnnoProt(nAnno, csProt, csDatPregeo);
            PregeoAnalizeLibretto();
        }
        private static void PregeoWizard_Riga9Request(object sender, EventArgs e)
        {
            AnRiga9 cRiga9;
            Program.EngineMng.GetRiga9(out cRiga9);
            if (!Program.ShowDialog(new AnRiga9Dlg(ref cRiga9, Enums.TipoCategoria.eTipoCategoria.Ordinaria)))
                return;
            Program.EngineMng.SetRiga9(cRiga9);
            string csLibPath = AnCommon.WorkLibFilePath;
            Analist.EngineExport(Program.EngineMng.m_hEngine, csLibPath, 4);
            string csDatPregeo;
            AnPregeoInterface.AnPregeoStatus status = AnPregeoInterface.ConvertFileIntoString(csLibPath, out csDatPregeo);
            if (status != AnPregeoInterface.AnPregeoStatus.ePregeoSuccess)
            {
                MessageBox.Show("AnPregeoInterface.ConvertFileIntoString " + csLibPath);
                return;
            }
            // Only the text is updated here; year and protocol are read from row 0 and are not
            // refreshed by this handler.
            PregeoWizard.Dat = csDatPregeo;
            PregeoAnalizeLibretto();
        }
        /// <summary>
        /// Metodo per ricavare l'anno di protocollo del libretto
        /// </summary>
        private static bool PregeoGetAnnoProtocollo(out int nAnno, out string csProt)
        {
            nAnno = 0;
            csProt = string.Empty;
            AnRiga0 row0;
            Norrimex.Program.EngineMng.GetRiga0(out row0);
            string csAnno = row0.Anno;
            // An empty or null year returns false with year 0 and an empty protocol.
            if (string.IsNullOrEmpty(csAnno)) { return false; }
            // The last two characters expand to four digits: 80 to 99 become 1980 to 1999 and 00
            // to 79 become 2000 to 2079, so "2023" gives 23 and 2023, and "85" gives 1985. A
            // one-character year leaves nAnno at 0 but still sets the protocol and returns true.
            if (csAnno.Length >= 2)
            {
                int nFromAnno = int.Parse(csAnno.Substring(csAnno.Length - 2));
                nAnno = nFromAnno >= 80 ? 1900 + nFromAnno : 2000 + nFromAnno;
            }
            csProt = row0.Protocollo;
            return true;
        }
        #endregion
    }
}
