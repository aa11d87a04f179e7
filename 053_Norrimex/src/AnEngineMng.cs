using System.Collections.ObjectModel;
using AnJobs;

namespace Norrimex
{
    /// <summary>
    /// Il gestore del motore Pregeo (analistjobs.dll): tiene l'handle del motore, quello dell'host
    /// CAD e il rilievo (libretto) su cui lavorano comandi, palette e dialoghi; legge e scrive il
    /// libretto (file e flusso di righe Pregeo), le coordinate calcolate, le righe 0 e 9, le
    /// stazioni e le misure, e disegna il libretto nel disegno.
    /// </summary>
    public partial class AnEngineMng
    {
        /// <summary>
        /// Tipi degli elementi che formano il libretto (stazioni, poligoni, fiduciali, righe 8/9 ...).
        /// </summary>
        private const int LIBRETTO_ITEMS = Analist.ANL_STATION_CEL | Analist.ANL_STATION_GPS | Analist.ANL_STATION_ALL |
            Analist.ANL_PLG | Analist.ANL_STATION_PF | Analist.ANL_COMMENTO | Analist.ANL_RELAZIONE | Analist.ANL_POLIGONALE;

        public UIntPtr m_hEngine;
        public UIntPtr m_hHandleHost;
        private AnSurvey m_cSurvey;

        public AnEngineMng()
        {
            m_hEngine = Analist.EngineCreate();
            m_cSurvey = Analist.GetSurvey(m_hEngine);
        }

        /// <summary>Il rilievo (libretto) del motore.</summary>
        public AnSurvey Survey
        {
            get { return m_cSurvey; }
        }

        #region Libretto
        /// <summary>
        /// Gli elementi del libretto; false se il libretto è vuoto.
        /// </summary>
        public bool GetLibretto(out List<AnObject> cLibretto)
        {
            cLibretto = new List<AnObject>();
            m_cSurvey.GetItems(LIBRETTO_ITEMS, cLibretto);
            return cLibretto.Count > 0;
        }

        /// <summary>
        /// Le stazioni del libretto: nome e tipo ("CEL" o "GPS").
        /// </summary>
        public void GetStationsList(out List<AnData> cStations)
        {
            List<AnObject> cLibretto;
            GetLibretto(out cLibretto);
            GetStationsList(cLibretto, out cStations);
        }

        /// <summary>
        /// Le stazioni di un libretto già letto: nome e tipo ("CEL" o "GPS").
        /// </summary>
        public void GetStationsList(List<AnObject> cLibretto, out List<AnData> cStations)
        {
            cStations = new List<AnData>();
            foreach (AnObject cObj in cLibretto)
            {
                if (cObj is AnStationCel cCel)
                    cStations.Add(new AnData(cCel.Name, "CEL", cCel));
                else if (cObj is AnStationGPS cGps)
                    cStations.Add(new AnData(cGps.Name, "GPS", cGps));
            }
        }

        /// <summary>
        /// La stazione celerimetrica con quel nome, o null.
        /// </summary>
        private AnStationCel FindStationCel(string csName)
        {
            List<AnObject> cItems = new List<AnObject>();
            m_cSurvey.GetItems(Analist.ANL_STATION_CEL, cItems);
            foreach (AnObject cObj in cItems)
            {
                AnStationCel cCel = cObj as AnStationCel;
                if (cCel != null && cCel.Name == csName)
                    return cCel;
            }
            return null;
        }

        /// <summary>
        /// La stazione GPS con quel nome, o null.
        /// </summary>
        private AnStationGPS FindStationGps(string csName)
        {
            List<AnObject> cItems = new List<AnObject>();
            m_cSurvey.GetItems(Analist.ANL_STATION_GPS, cItems);
            foreach (AnObject cObj in cItems)
            {
                AnStationGPS cGps = cObj as AnStationGPS;
                if (cGps != null && cGps.Name == csName)
                    return cGps;
            }
            return null;
        }

        /// <summary>Nome, commento e altezza strumentale della stazione.</summary>
        public void GetStationData(AnStationCel cStation, out string csName, out string csComm, out double dHStrum)
        {
            cStation.StationCelGetData(out csName, out csComm, out dHStrum);
        }

        /// <summary>Nome, commento e altezza strumentale della stazione (elemento del libretto).</summary>
        public void GetStationData(AnObject cStation, out string csName, out string csComm, out double dHStrum)
        {
            GetStationData((AnStationCel)cStation, out csName, out csComm, out dHStrum);
        }

        /// <summary>I punti battuti dalla stazione, con le misure.</summary>
        public void GetStationPoints(AnStationCel cStation, out ObservableCollection<AnGlobalPoint> cPointsList)
        {
            cPointsList = new ObservableCollection<AnGlobalPoint>();
            if (cStation == null)
                return;
            List<AnPointCel> cPoints = new List<AnPointCel>();
            cStation.GetItems(cPoints);
            foreach (AnPointCel cPnt in cPoints)
            {
                string csName, csComm;
                double dAngOriz, dAngVert, dDistInc, dHPrisma;
                cPnt.GetData(out csName, out csComm, out dAngOriz, out dAngVert, out dDistInc, out dHPrisma);
                cPointsList.Add(new AnGlobalPoint(csName, csComm, dAngOriz, dAngVert, dDistInc, dHPrisma));
            }
        }

        /// <summary>I punti battuti dalla stazione con quel nome.</summary>
        public void GetStationPoints(string csStationName, out ObservableCollection<AnGlobalPoint> cPointsList)
        {
            GetStationPoints(FindStationCel(csStationName), out cPointsList);
        }

        /// <summary>
        /// Il nome libero successivo per un punto della stazione.
        /// </summary>
        public string GetNextPointName(string csStationName)
        {
            string csNewName;
            m_cSurvey.GetNewName(csStationName, out csNewName);
            return csNewName;
        }

        /// <summary>
        /// Il nome libero successivo per una nuova stazione.
        /// </summary>
        public string GetNextStationName()
        {
            string csNewName;
            Analist.GetNextName(m_hEngine, "", "", out csNewName);
            return csNewName;
        }

        /// <summary>
        /// Misura celerimetrica del punto (x, y, z) dalla stazione: angoli e distanza sono calcolati
        /// dal motore e il punto è aggiunto alla stazione; senza nome prende il successivo libero.
        /// (Tutti i chiamanti misurano in modo celerimetrico: bIsCel è sempre true.)
        /// </summary>
        public bool MeasureCEL(string csStationName, ref string csPointName, string csComm, double dX, double dY, double dZ, double dHPrisma, bool bIsCel)
        {
            AnStationCel cStation = FindStationCel(csStationName);
            if (cStation == null)
                return false;
            double dAngOriz, dDist, dAngVert;
            if (!Analist.CelMeasure(m_hEngine, csStationName, dX, dY, dZ, out dAngOriz, out dDist, out dAngVert))
                return false;
            if (string.IsNullOrEmpty(csPointName))
                csPointName = GetNextPointName(csStationName);
            cStation.AddPoint(csPointName, csComm, dAngOriz, dAngVert, dDist, dHPrisma);
            return true;
        }

        /// <summary>
        /// Misura GPS del punto (x, y, z) dalla stazione GPS; senza nome prende il successivo libero.
        /// </summary>
        public bool MeasureGPS(string csStationName, ref string csPointName, string csComm, double dX, double dY, double dZ, double dHPrisma, bool bIsGps)
        {
            AnStationGPS cStation = FindStationGps(csStationName);
            if (cStation == null)
                return false;
            if (string.IsNullOrEmpty(csPointName))
                csPointName = GetNextPointName(csStationName);
            return Analist.MeasureGPS(m_hEngine, cStation, csPointName, dX, dY, dZ) != 0;
        }

        /// <summary>Elimina un elemento del libretto.</summary>
        public bool DeleteItem(AnObject cItem)
        {
            if (cItem == null)
                return false;
            return m_cSurvey.DeleteItem(cItem);
        }

        /// <summary>Aggiunge una riga di commento al libretto.</summary>
        public AnCommento InsertCommento(string csComm)
        {
            return m_cSurvey.AddCommento(csComm);
        }

        /// <summary>Cambia il testo di una riga di commento.</summary>
        public void ModifyCommento(AnCommento cCommento, string csComm)
        {
            cCommento.SetData(csComm);
        }

        /// <summary>La relazione tecnica del libretto, se c'è.</summary>
        public bool GetRelazione(out AnRelazione cRelazione)
        {
            cRelazione = null;
            List<AnObject> cItems = new List<AnObject>();
            m_cSurvey.GetItems(Analist.ANL_RELAZIONE, cItems);
            foreach (AnObject cObj in cItems)
            {
                cRelazione = cObj as AnRelazione;
                if (cRelazione != null)
                    return true;
            }
            return false;
        }

        /// <summary>Scrive il testo della relazione tecnica, creandola se non c'è.</summary>
        public void ModifyRelazione(AnRelazione cRelazione, string csText)
        {
            if (cRelazione == null)
                m_cSurvey.AddRelazione(csText);
            else
                cRelazione.Name = csText;
        }
        #endregion

        #region Righe 0 e 9
        /// <summary>La riga 0 del libretto.</summary>
        public void GetRiga0(out AnRiga0 cRiga0)
        {
            cRiga0 = new AnRiga0();
            string csAnno, csProt, csCodCom, csFoglio, csMappale, csTecnico, csProf, csProv;
            if (!m_cSurvey.GetRiga0(out csAnno, out csProt, out csCodCom, out csFoglio, out csMappale, out csTecnico, out csProf, out csProv))
                return;
            cRiga0.Anno = csAnno;
            cRiga0.Protocollo = csProt;
            cRiga0.CodeComune = csCodCom;
            cRiga0.Foglio = csFoglio;
            cRiga0.Mappale = csMappale;
            cRiga0.Tecnico = csTecnico;
            cRiga0.Qualifica = csProf;
            cRiga0.Provincia = csProv;
        }

        /// <summary>Scrive la riga 0 nel libretto.</summary>
        public bool SetRiga0(AnRiga0 cRiga0)
        {
            return m_cSurvey.SetRiga0(cRiga0.Anno, cRiga0.Protocollo, cRiga0.CodeComune, cRiga0.Foglio, cRiga0.Mappale,
                cRiga0.Tecnico, cRiga0.Qualifica, cRiga0.Provincia);
        }

        /// <summary>La riga 9 del libretto.</summary>
        public void GetRiga9(out AnRiga9 cRiga9)
        {
            string csQuota, csPrecLin, csPrecAng, csEstMedia, csVer, csTipoAgg, csNote;
            m_cSurvey.GetRiga9(out csQuota, out csPrecLin, out csPrecAng, out csEstMedia, out csVer, out csTipoAgg, out csNote);
            cRiga9 = new AnRiga9(csQuota, csPrecLin, csPrecAng, csEstMedia, csVer, csTipoAgg, "", csNote);
        }

        /// <summary>Scrive la riga 9 nel libretto, con il dettaglio del tipo di atto.</summary>
        public bool SetRiga9(AnRiga9 cRiga9)
        {
            if (!m_cSurvey.SetRiga9(cRiga9.Quota, cRiga9.PrecLin, cRiga9.PrecAng, cRiga9.EstMedia, cRiga9.Version, cRiga9.TipoAgg, cRiga9.Note))
                return false;
            if (!string.IsNullOrEmpty(cRiga9.TipoAttoAgg))
                m_cSurvey.SetRiga9ex(cRiga9.TipoAttoAgg);
            return true;
        }
        #endregion

        #region Coordinate
        /// <summary>
        /// Coordinate calcolate del punto (est, nord, quota) e il suo stato nel dizionario.
        /// </summary>
        public bool GetCoord(string csName, out double dX, out double dY, out double dZ, out int nAtt)
        {
            return Analist.CoordDicGet(m_hEngine, csName, out dX, out dY, out dZ, out nAtt);
        }

        /// <summary>True se il punto ha coordinate calcolate.</summary>
        public bool ExistPoint(string csName)
        {
            double dX, dY, dZ;
            int nAtt;
            return GetCoord(csName, out dX, out dY, out dZ, out nAtt);
        }

        /// <summary>Porta la vista sul punto; false se il punto non ha coordinate.</summary>
        public bool FindPoint(string csName)
        {
            double dX, dY, dZ;
            int nAtt;
            if (!GetCoord(csName, out dX, out dY, out dZ, out nAtt))
                return false;
            Program.PromptMng.ZoomCenter(dX, dY, 10);
            return true;
        }

        /// <summary>Tutti i punti con coordinate calcolate, con il commento della stazione o della misura.</summary>
        public void GetCoordinate(out List<AnGlobalPoint> cPoints)
        {
            cPoints = new List<AnGlobalPoint>();
            Dictionary<string, string> cComments = new Dictionary<string, string>();
            List<AnObject> cLibretto;
            GetLibretto(out cLibretto);
            foreach (AnObject cObj in cLibretto)
            {
                if (cObj is AnStationCel cCel)
                {
                    List<AnPointCel> cMisure = new List<AnPointCel>();
                    cCel.GetItems(cMisure);
                    cComments[cCel.Name] = cCel.Comm;
                    foreach (AnPointCel cMisura in cMisure)
                        cComments[cMisura.Name] = cMisura.Commento;
                }
                else if (cObj is AnStationGPS cGps)
                {
                    List<AnPointGPS> cMisure = new List<AnPointGPS>();
                    cGps.GetItems(cMisure);
                    cComments[cGps.Name] = cGps.Commento;
                    foreach (AnPointGPS cMisura in cMisure)
                        cComments[cMisura.Name] = cMisura.Commento;
                }
            }
            List<AnCoord> cCoords = new List<AnCoord>();
            Analist.GetCoords(m_hEngine, cCoords);
            foreach (AnCoord cCoord in cCoords)
            {
                string csName, csComm;
                double dX, dY, dZ;
                cCoord.GetData(out csName, out dX, out dY, out dZ);
                cComments.TryGetValue(csName, out csComm);
                cPoints.Add(new AnGlobalPoint(csName, csComm) { Position = new AnPoint3d(dX, dY, dZ) });
            }
        }

        /// <summary>
        /// Sposta il punto alle coordinate date (trascinato nel disegno) e ricalcola il libretto.
        /// </summary>
        public void MovePointToCoord(string csName, double dX, double dY, double dZ)
        {
            Analist.CoordDicSet(m_hEngine, 0, csName, dX, dY, dZ, true);
            Analist.EngineProcess(m_hEngine, m_hHandleHost);
        }
        #endregion

        #region File e flusso Pregeo
        /// <summary>
        /// Le righe del libretto nel formato dato (1: Pregeo), come il motore le scrive.
        /// </summary>
        public void StreamRead(out List<string> cLines, int nFormat)
        {
            cLines = new List<string>();
            Analist.EngineStream(m_hEngine, nFormat);
            int nCount = Analist.DataStreamCount();
            for (int i = 0; i < nCount; i++)
            {
                string csLine;
                if (Analist.DataStreamGet(i, out csLine))
                    cLines.Add(csLine);
            }
        }

        /// <summary>
        /// Carica nel motore le righe del libretto nel formato dato; senza bAppend il libretto
        /// corrente è svuotato prima.
        /// </summary>
        public void StreamWrite(List<string> cLines, bool bAppend, int nFormat)
        {
            if (!bAppend)
                m_cSurvey.Clear();
            Analist.DataStreamReset();
            foreach (string csLine in cLines)
                Analist.DataStreamAdd(csLine);
            Analist.DataStreamSet(m_hEngine, nFormat);
            Analist.DataStreamLoad(m_hEngine);
            Analist.EngineProcess(m_hEngine, m_hHandleHost);
        }

        /// <summary>Apre un libretto Pregeo, al posto di quello corrente.</summary>
        public bool OpenFilePregeo(string csFileName)
        {
            m_cSurvey.Clear();
            return AccodaFilePregeo(csFileName);
        }

        /// <summary>Accoda un libretto Pregeo a quello corrente.</summary>
        public bool AccodaFilePregeo(string csFileName)
        {
            if (Analist.EngineImport(m_hEngine, csFileName, Analist.ePregeo) != Analist.eOk)
                return false;
            Analist.EngineProcess(m_hEngine, m_hHandleHost);
            return true;
        }

        /// <summary>Salva il libretto in formato Pregeo.</summary>
        public bool SaveFilePregeo(string csFileName)
        {
            return Analist.EngineExport(m_hEngine, csFileName, Analist.ePregeo) == Analist.eOk;
        }

        /// <summary>Svuota il libretto e cancella dal disegno quanto vi era disegnato.</summary>
        public void DeleteAll(bool bRegen)
        {
            m_cSurvey.Clear();
            AnDrawMng.AllLayersClear();
            if (bRegen)
                Program.PromptMng.Regen();
        }
        #endregion

        #region Disegno
        /// <summary>
        /// Disegna il libretto: ricalcola le coordinate (bProcess), cancella i layer del libretto e
        /// disegna stazioni e punti alle coordinate calcolate; i punti adattati salvati nel disegno
        /// vanno alla posizione adattata. Poi rigenera (bRegen) e inquadra tutto (bZoom).
        /// </summary>
        public void DrawLibretto(bool bProcess, bool bRegen, bool bZoom)
        {
            if (bProcess)
                Analist.EngineProcess(m_hEngine, m_hHandleHost);
            AnDrawMng.LayersLibrettoCreate();
            AnDrawMng.LayersLibrettoClear();

            List<AnGlobalPoint> cAdattaPoints;
            Program.Database.GetAdattaPoints(out cAdattaPoints);
            Dictionary<string, AnGlobalPoint> cAdattati = new Dictionary<string, AnGlobalPoint>();
            foreach (AnGlobalPoint cPnt in cAdattaPoints)
                cAdattati[cPnt.Nome] = cPnt;

            List<AnData> cStations;
            GetStationsList(out cStations);
            HashSet<string> cStationNames = new HashSet<string>(cStations.Select(s => s.Name));

            List<AnGlobalPoint> cPoints;
            GetCoordinate(out cPoints);
            foreach (AnGlobalPoint cPnt in cPoints)
            {
                AnPoint3d cPos = cPnt.Position;
                AnGlobalPoint cAdattato;
                if (cAdattati.TryGetValue(cPnt.Nome, out cAdattato))
                    cPos = cAdattato.Position;
                if (cStationNames.Contains(cPnt.Nome))
                    AnDrawMng.DrawStazione(cPnt.Nome, cPnt.Commento, cPos.X, cPos.Y, cPos.Z);
                else
                    AnDrawMng.DrawPoint(cPnt.Nome, cPnt.Commento, cPos.X, cPos.Y, cPos.Z);
            }
            if (bRegen)
                Program.PromptMng.Regen();
            if (bZoom)
                Program.PromptMng.ZoomExtents();
        }
        #endregion
    }
}
