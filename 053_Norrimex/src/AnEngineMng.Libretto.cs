using System.Collections.ObjectModel;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AnJobs;

namespace Norrimex
{
    /// <summary>
    /// Altre operazioni sul libretto: allineamenti e squadri, eliminazione e rinomina dei punti,
    /// importazioni ed esportazioni nei formati del motore, ridisegno.
    /// </summary>
    public partial class AnEngineMng
    {
        /// <summary>Layer dei punti esclusi dall'adattamento.</summary>
        private const string LAYER_ADATTA_ESCL = "ADATTA_ESCLUSI";

        #region Allineamenti
        /// <summary>Gli squadri dell'allineamento come punti (nome, distanza, squadro, commento).</summary>
        public void GetSquadriPoints(AnAllineamento cAll, out ObservableCollection<AnGlobalPoint> cPoints)
        {
            cPoints = new ObservableCollection<AnGlobalPoint>();
            List<AnSquadro> cSquadri = new List<AnSquadro>();
            cAll.GetItems(cSquadri);
            foreach (AnSquadro cSq in cSquadri)
            {
                string csName, csCom;
                double dAll, dSquadro;
                cSq.GetData(out csName, out csCom, out dAll, out dSquadro);
                AnGlobalPoint cPnt = new AnGlobalPoint(csName, csCom);
                cPnt.Distanza = dAll;
                cPnt.Squadro = dSquadro;
                cPoints.Add(cPnt);
            }
        }

        /// <summary>Aggiunge al libretto un allineamento con i suoi squadri.</summary>
        public AnAllineamento InsertAllineamento(string csOrig, string csOrient, double dAngolo, string csComm, bool bIsAux, IEnumerable<AnGlobalPoint> cPoints)
        {
            AnAllineamento cAll = m_cSurvey.AddAllineamento(csOrig, csOrient, csComm ?? "", dAngolo);
            if (cAll == null)
                return null;
            cAll.Aux = bIsAux;
            SetSquadri(cAll, cPoints);
            return cAll;
        }

        /// <summary>Riscrive dati, quota e squadri dell'allineamento.</summary>
        public void ModifyAllineamento(AnAllineamento cAll, string csOrig, string csOrient, double dAngolo, string csComm, bool bIsAux, double dQuota, IEnumerable<AnGlobalPoint> cPoints)
        {
            cAll.SetData(csOrig, csOrient, csComm ?? "", dAngolo);
            cAll.Aux = bIsAux;
            cAll.Quota = dQuota;
            SetSquadri(cAll, cPoints);
        }

        private static void SetSquadri(AnAllineamento cAll, IEnumerable<AnGlobalPoint> cPoints)
        {
            cAll.Clear();
            foreach (AnGlobalPoint cPnt in cPoints)
                cAll.AddSquadro(cPnt.Nome, cPnt.Distanza, cPnt.Squadro, cPnt.Commento ?? "");
        }
        #endregion

        #region Punti
        /// <summary>Toglie i punti con quei nomi da tutte le stazioni e ridisegna.</summary>
        public void DeletePoints(List<string> cNames)
        {
            List<AnObject> cLibretto;
            GetLibretto(out cLibretto);
            foreach (string csName in cNames)
            {
                foreach (AnObject cObj in cLibretto)
                {
                    if (cObj is AnStationCel cCel)
                        cCel.DeleteItem(csName);
                    else if (cObj is AnStationGPS cGps)
                        cGps.DeleteItem(csName);
                }
            }
            DrawLibretto(true, true, false);
        }

        /// <summary>
        /// Rinomina il punto in tutto il libretto: ogni campo di riga uguale al vecchio nome.
        /// </summary>
        public void ReplacePointNameInLibretto(string csOldName, string csNewName)
        {
            List<string> cLines;
            StreamRead(out cLines, 1);
            List<string> cNewLines = new List<string>(cLines.Count);
            foreach (string csLine in cLines)
            {
                string[] acFields = csLine.Split('|');
                for (int i = 0; i < acFields.Length; i++)
                {
                    if (acFields[i] == csOldName)
                        acFields[i] = csNewName;
                }
                cNewLines.Add(string.Join("|", acFields));
            }
            StreamWrite(cNewLines, false, 1);
        }

        /// <summary>
        /// Coordinate del punto senza l'orientamento sull'estratto (l'orientamento resta com'era).
        /// </summary>
        public bool GetCoordOrig(string csName, out double dX, out double dY, out double dZ)
        {
            int nAtt;
            bool bActive = Analist.AffineIsActive(m_hEngine) != 0;
            if (!bActive)
                return GetCoord(csName, out dX, out dY, out dZ, out nAtt);
            Analist.AffineSetActive(m_hEngine, 0);
            Analist.EngineProcess(m_hEngine, m_hHandleHost);
            bool bFound = GetCoord(csName, out dX, out dY, out dZ, out nAtt);
            Analist.AffineSetActive(m_hEngine, 1);
            Analist.EngineProcess(m_hEngine, m_hHandleHost);
            return bFound;
        }

        /// <summary>L'est medio dei punti calcolati (per la riga 9).</summary>
        public double GetEstMedia()
        {
            List<AnGlobalPoint> cPoints;
            GetCoordinate(out cPoints);
            if (cPoints.Count == 0)
                return 0;
            return cPoints.Average(p => p.Position.X);
        }
        #endregion

        #region Estratto e proposta
        /// <summary>I poligoni dell'estratto; false se l'estratto è vuoto.</summary>
        public bool GetEstratto(out List<AnObject> cPolys)
        {
            cPolys = new List<AnObject>();
            m_cSurvey.GetEstratto(cPolys);
            return cPolys.Count > 0;
        }

        /// <summary>L'area di un poligono dell'estratto.</summary>
        public AnGlobalArea GetEmpAreaFromAnPolygon(AnPolygon cPoly)
        {
            return AreaFromPolygon(cPoly, false);
        }

        /// <summary>Salva la proposta di aggiornamento in formato Pregeo (.prp).</summary>
        public bool SaveFilePropostaPregeo(string csFileName)
        {
            return Analist.EngineExport(m_hEngine, csFileName, Analist.ePregeoPRP) == Analist.eOk;
        }
        #endregion

        #region File
        /// <summary>
        /// Apre il libretto Pregeo con la sua proposta (se il file c'è) e, se dato, il file delle
        /// coordinate elaborate da Pregeo.
        /// </summary>
        public bool OpenFilePregeo(string csFileName, string csPropostaPath, string csCoordPath)
        {
            if (!OpenFilePregeo(csFileName))
                return false;
            if (!string.IsNullOrEmpty(csPropostaPath) && File.Exists(csPropostaPath))
                Analist.EngineImport(m_hEngine, csPropostaPath, Analist.ePregeoPRP);
            if (!string.IsNullOrEmpty(csCoordPath) && File.Exists(csCoordPath))
                Analist.EngineUpdateCoordFromFile(m_hEngine, csCoordPath);
            Analist.EngineProcess(m_hEngine, m_hHandleHost);
            return true;
        }

        /// <summary>Apre un libretto salvato da Melbelix (formato lib), al posto del corrente.</summary>
        public bool OpenFileMelbelix(string csFileName)
        {
            m_cSurvey.Clear();
            return ImportFile(csFileName, Analist.ePregeoLib);
        }

        /// <summary>Importa un file di coordinate (nome, x, y, z).</summary>
        public bool OpenFileCoordinate(string csFileName)
        {
            return ImportFile(csFileName, Analist.eCoordXYZ);
        }

        /// <summary>Importa i dati GPS (coordinate WGS84) scaricati dallo strumento.</summary>
        public bool ImportDataGPS(string csFileName)
        {
            return ImportFile(csFileName, Analist.eWGS84d);
        }

        private bool ImportFile(string csFileName, int nFormat)
        {
            if (Analist.EngineImport(m_hEngine, csFileName, nFormat) != Analist.eOk)
                return false;
            Analist.EngineProcess(m_hEngine, m_hHandleHost);
            return true;
        }
        #endregion

        #region Disegno
        /// <summary>
        /// Ridisegna libretto, estratto e proposta: il libretto ricalcolato se bProcess, inquadrato
        /// se bZoom; rigenera se bRegen.
        /// </summary>
        public void DrawObjects(bool bProcess, bool bZoom, bool bRegen)
        {
            DrawLibretto(bProcess, false, bZoom);
            DrawEstratto(false);
            DrawProposta(bRegen);
        }

        /// <summary>
        /// Ridisegna le stazioni del libretto lasciando i punti come sono nel disegno (i punti
        /// adattati restano dove sono stati spostati).
        /// </summary>
        public void DrawLibrettoExclusePoints(bool bProcess, bool bRegen)
        {
            if (bProcess)
                Analist.EngineProcess(m_hEngine, m_hHandleHost);
            AnDrawMng.LayersLibrettoClearExclusePoints();
            List<AnData> cStations;
            GetStationsList(out cStations);
            foreach (AnData cStation in cStations)
            {
                double dX, dY, dZ;
                int nAtt;
                if (GetCoord(cStation.Name, out dX, out dY, out dZ, out nAtt))
                    AnDrawMng.DrawStazione(cStation.Name, "", dX, dY, dZ);
            }
            if (bRegen)
                Program.PromptMng.Regen();
        }

        /// <summary>
        /// Segna nel disegno i punti esclusi dall'adattamento (un cerchio rosso su un layer a sé,
        /// ridisegnato a ogni chiamata).
        /// </summary>
        public void DrawAdattaPointsEscl(IEnumerable<AnGlobalPoint> cPoints)
        {
            long nLayerId;
            Program.LayerMng.Create(LAYER_ADATTA_ESCL, 1, out nLayerId);
            Program.LayerMng.Clear(LAYER_ADATTA_ESCL);
            foreach (AnGlobalPoint cPnt in cPoints)
            {
                double dX, dY, dZ;
                int nAtt;
                if (!GetCoord(cPnt.Nome, out dX, out dY, out dZ, out nAtt))
                    continue;
                long nId;
                Program.PromptMng.AddCircle(dX, dY, dZ, Program.RadiusCerchiPunti * 2, LAYER_ADATTA_ESCL, out nId);
            }
            Program.PromptMng.Regen();
        }
        #endregion

        #region Stazioni da coordinate
        /// <summary>
        /// Il punto del libretto più vicino a (x, y), entro un centimetro: il suo nome, il nome
        /// libero per una stazione e il punto del motore da togliere.
        /// </summary>
        public bool GetPointByCoord(double dX, double dY, out string csOldName, out string csNewName, out AnObject cRemoved)
        {
            csOldName = "";
            csNewName = "";
            cRemoved = null;
            double dNX, dNY, dNZ;
            if (!Analist.GetPointNear(m_hEngine, dX, dY, 0.01, out csOldName, out dNX, out dNY, out dNZ))
                return false;
            string csFound = csOldName;
            List<AnObject> cLibretto;
            GetLibretto(out cLibretto);
            foreach (AnStationCel cCel in cLibretto.OfType<AnStationCel>())
            {
                List<AnPointCel> cPoints = new List<AnPointCel>();
                cCel.GetItems(cPoints);
                AnPointCel cPnt = cPoints.FirstOrDefault(p => p.Name == csFound);
                if (cPnt != null)
                {
                    cRemoved = cPnt;
                    csNewName = GetNextStationName();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rifà il libretto come celerimetrico dalle coordinate dei punti: una stazione sul primo
        /// punto, orientata sul secondo, che misura tutti gli altri.
        /// </summary>
        public void CreateLibCelFromCoord(ObservableCollection<AnGlobalPoint> cPoints)
        {
            if (cPoints.Count < 2)
                return;
            m_cSurvey.Clear();
            foreach (AnGlobalPoint cPnt in cPoints)
                Analist.CoordDicSet(m_hEngine, Analist.ANL_POINT_CEL, cPnt.Nome, cPnt.Position.X, cPnt.Position.Y, cPnt.Position.Z, false);
            AnGlobalPoint cStaz = cPoints[0];
            Analist.CelCreateStaz(m_hEngine, cStaz.Nome, cStaz.Position.X, cStaz.Position.Y, cStaz.Position.Z, cPoints[1].Nome, 0);
            for (int i = 1; i < cPoints.Count; i++)
            {
                string csName = cPoints[i].Nome;
                MeasureCEL(cStaz.Nome, ref csName, cPoints[i].Commento ?? "", cPoints[i].Position.X, cPoints[i].Position.Y, cPoints[i].Position.Z, 0, true);
            }
            DrawLibretto(true, true, true);
        }

        /// <summary>
        /// Inserisce una stazione celerimetrica su un punto misurato con il GPS, orientata su un
        /// altro punto.
        /// </summary>
        public bool InsStationCelInGps(string csStationName, string csOrientName)
        {
            double dX, dY, dZ;
            int nAtt;
            if (!GetCoord(csStationName, out dX, out dY, out dZ, out nAtt))
                return false;
            Analist.CelCreateStaz(m_hEngine, csStationName, dX, dY, dZ, csOrientName, 0);
            DrawLibretto(true, true, false);
            return true;
        }
        #endregion

        #region Codici
        /// <summary>
        /// Collega i codici ai punti: per ogni punto misurato il cui commento è un codice della
        /// tabella dei codici, inserisce nel punto il simbolo (blocco) del codice, sul layer dei
        /// codici e in scala. Il blocco, se il disegno non lo ha, è preso dal suo file DWG.
        /// </summary>
        public int GeneraCollegamentoCodici()
        {
            ObservableCollection<AnData> cCodici;
            AnCodiciMng.LoadCodici(AnCommon.GestCodiciFilePath, out cCodici);
            if (cCodici.Count == 0)
                return 0;
            long nLayerId;
            Program.LayerMng.Create(Properties.Settings.Default.LayerCodici, Properties.Settings.Default.LayerCodiciColorIndex, out nLayerId);
            int nInseriti = 0;
            List<AnObject> cLibretto;
            GetLibretto(out cLibretto);
            foreach (AnStationCel cCel in cLibretto.OfType<AnStationCel>())
            {
                List<AnPointCel> cPoints = new List<AnPointCel>();
                cCel.GetItems(cPoints);
                foreach (AnPointCel cPnt in cPoints)
                {
                    if (InsertCodice(cCodici, cPnt.Name, cPnt.Commento))
                        nInseriti++;
                }
            }
            foreach (AnStationGPS cGps in cLibretto.OfType<AnStationGPS>())
            {
                List<AnPointGPS> cPoints = new List<AnPointGPS>();
                cGps.GetItems(cPoints);
                foreach (AnPointGPS cPnt in cPoints)
                {
                    if (InsertCodice(cCodici, cPnt.Name, cPnt.Commento))
                        nInseriti++;
                }
            }
            Program.PromptMng.Regen();
            return nInseriti;
        }

        private bool InsertCodice(ObservableCollection<AnData> cCodici, string csPointName, string csComm)
        {
            AnData cCode;
            if (string.IsNullOrEmpty(csComm) || !AnCodiciMng.GetCode(cCodici, csComm.Trim(), out cCode))
                return false;
            double dX, dY, dZ;
            int nAtt;
            if (!GetCoord(csPointName, out dX, out dY, out dZ, out nAtt))
                return false;
            string csBlock = cCode.Value.ToString();
            if (!ImportBlock(csBlock))
                return false;
            long nId;
            if (!Program.PromptMng.AddBlockReference(csBlock, new AnPoint3d(dX, dY, dZ), Properties.Settings.Default.LayerCodici, null, out nId))
                return false;
            DBObject cObj;
            if (Program.PromptMng.GetEntityById(Program.PromptMng.GetObjectId(nId), out cObj) && cObj is BlockReference cRef)
            {
                Document doc = Program.PromptMng.ActiveDocument;
                using (Program.PromptMng.LockIfNeeded(doc))
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    BlockReference cRefW = (BlockReference)tr.GetObject(cRef.ObjectId, OpenMode.ForWrite);
                    double dScale = Properties.Settings.Default.ScaleCodici;
                    cRefW.ScaleFactors = new Autodesk.AutoCAD.Geometry.Scale3d(dScale, dScale, dScale);
                    tr.Commit();
                }
            }
            return true;
        }

        /// <summary>Porta nel disegno il blocco del codice dal suo file DWG, se non c'è già.</summary>
        private static bool ImportBlock(string csBlock)
        {
            Document doc = Program.PromptMng.ActiveDocument;
            Database db = doc.Database;
            using (Program.PromptMng.LockIfNeeded(doc))
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    if (table.Has(csBlock))
                        return true;
                }
                string csPath = AnCommon.FilesDwgCodesFolderPath + "\\" + csBlock + ".dwg";
                if (!File.Exists(csPath))
                    return false;
                using (Database cSource = new Database(false, true))
                {
                    cSource.ReadDwgFile(csPath, FileShare.Read, true, "");
                    db.Insert(csBlock, cSource, true);
                }
            }
            return true;
        }
        #endregion
    }
}
