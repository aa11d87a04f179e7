using System.Collections.ObjectModel;
using AnJobs;

namespace Norrimex
{
    /// <summary>
    /// Stazioni GPS del libretto (righe 6 e punti GPS) e stazioni celerimetriche: lettura per i
    /// dialoghi e riscrittura nel motore.
    /// </summary>
    public partial class AnEngineMng
    {
        #region Stazioni GPS
        /// <summary>
        /// La stazione GPS del motore come dati del dialogo: base, riga 6, punti misurati.
        /// </summary>
        public void GetGlobalStationGps(AnStationGPS cStation, out AnGlobalStationGPS cStatGps)
        {
            string csName, csCom;
            double dX, dY, dZ, dHAnt;
            cStation.GetData(out csName, out csCom, out dX, out dY, out dZ, out dHAnt);
            ObservableCollection<AnGlobalStationGPS> cPoints = new ObservableCollection<AnGlobalStationGPS>();
            cStatGps = new AnGlobalStationGPS(csName, csCom ?? "", dHAnt, dX, dY, dZ, cPoints);
            SetWgs84(cStatGps, dX, dY, dZ);
            string csF0, csF1, csF2, csF3, csF4;
            cStation.GetDataR2(out csF0, out csF1, out csF2, out csF3, out csF4);
            cStatGps.SetRiga6(csF0, csF1, csF2, csF3, csF4);
            List<AnPointGPS> cItems = new List<AnPointGPS>();
            cStation.GetItems(cItems);
            foreach (AnPointGPS cPnt in cItems)
            {
                string csPName, csComm, csDOP;
                double dPX, dPY, dPZ, dPHAnt, dRMS;
                cPnt.GetData(out csPName, out dPX, out dPY, out dPZ, out dPHAnt, out dRMS, out csComm, out csDOP);
                AnGlobalStationGPS cGlobal = new AnGlobalStationGPS(csPName);
                cGlobal.SetPointGps(csPName, csComm ?? "", dPX, dPY, dPZ, dPHAnt, dRMS, csDOP ?? "");
                SetWgs84(cGlobal, dX + dPX, dY + dPY, dZ + dPZ);
                cPoints.Add(cGlobal);
            }
        }

        /// <summary>Le stazioni GPS del libretto, esclusa (se data) cEscludi.</summary>
        public void GetStationsGpsList(out List<AnGlobalStationGPS> cStations, AnStationGPS cEscludi)
        {
            cStations = new List<AnGlobalStationGPS>();
            List<AnObject> cItems = new List<AnObject>();
            m_cSurvey.GetItems(Analist.ANL_STATION_GPS, cItems);
            foreach (AnStationGPS cGps in cItems.OfType<AnStationGPS>())
            {
                if (cEscludi != null && cGps.Handle == cEscludi.Handle)
                    continue;
                AnGlobalStationGPS cStatGps;
                GetGlobalStationGps(cGps, out cStatGps);
                cStations.Add(cStatGps);
            }
        }

        /// <summary>Tutte le stazioni GPS del libretto.</summary>
        public void GetLibrettoGPS(out List<AnGlobalStationGPS> cStations)
        {
            GetStationsGpsList(out cStations, null);
        }

        /// <summary>I punti misurati dalla stazione GPS con quel nome.</summary>
        public void GetStationGpsPoints(string csStationName, out ObservableCollection<AnGlobalStationGPS> cPoints)
        {
            cPoints = new ObservableCollection<AnGlobalStationGPS>();
            AnStationGPS cStation = FindStationGps(csStationName);
            if (cStation == null)
                return;
            AnGlobalStationGPS cStatGps;
            GetGlobalStationGps(cStation, out cStatGps);
            cPoints = cStatGps.PointsList;
        }

        /// <summary>
        /// Riscrive la stazione GPS dai dati del dialogo: base, riga 6 e punti (sostituiti).
        /// </summary>
        public void ModifyStationGps(AnStationGPS cStation, AnGlobalStationGPS cStatGps)
        {
            string csCom = string.IsNullOrEmpty(cStatGps.Tipologia) ? cStatGps.Commento : cStatGps.Commento + "@" + cStatGps.Tipologia;
            cStation.SetData(cStatGps.Name, csCom ?? "", cStatGps.VertexBX, cStatGps.VertexBY, cStatGps.VertexBZ, cStatGps.HAntenna);
            string csF1, csF2, csF3, csF4, csF5;
            cStatGps.GetRiga6(out csF1, out csF2, out csF3, out csF4, out csF5);
            cStation.SetDataR2(csF1, csF2, csF3, csF4, csF5);
            cStation.Clear();
            foreach (AnGlobalStationGPS cPnt in cStatGps.PointsList)
            {
                string csPCom = string.IsNullOrEmpty(cPnt.Tipologia) ? cPnt.Commento : cPnt.Commento + "@" + cPnt.Tipologia;
                cStation.AddPoint(cPnt.Name, cPnt.VertexBX, cPnt.VertexBY, cPnt.VertexBZ, cPnt.HAntenna, cPnt.RMS, csPCom ?? "", cPnt.GetDOPString());
            }
            Analist.EngineProcess(m_hEngine, m_hHandleHost);
        }

        /// <summary>
        /// Cambia la base della stazione GPS con il punto csNewBase e rilegge la stazione.
        /// </summary>
        public void ChangeStationGPS(ref AnGlobalStationGPS cStatGps, string csNewBase)
        {
            AnStationGPS cStation = FindStationGps(cStatGps.Name);
            if (cStation == null)
                return;
            cStation.ChangeStation(csNewBase);
            Analist.EngineProcess(m_hEngine, m_hHandleHost);
            GetGlobalStationGps(cStation, out cStatGps);
        }

        /// <summary>
        /// Unisce alla stazione GPS i punti delle stazioni scelte (con bDelBasi le stazioni unite
        /// sono tolte dal libretto).
        /// </summary>
        public void StationGpsUnion(ref AnGlobalStationGPS cStatGps, List<AnGlobalStationGPS> cStations, bool bDelBasi)
        {
            foreach (AnGlobalStationGPS cOther in cStations)
            {
                foreach (AnGlobalStationGPS cPnt in cOther.PointsList)
                {
                    if (!cStatGps.PointsList.Any(p => p.Name == cPnt.Name))
                        cStatGps.PointsList.Add(cPnt);
                }
                if (bDelBasi)
                {
                    AnStationGPS cOtherStation = FindStationGps(cOther.Name);
                    if (cOtherStation != null)
                        m_cSurvey.DeleteItem(cOtherStation);
                }
            }
        }

        /// <summary>
        /// Per ogni stazione GPS data, azzera (bZero) o ripristina la matrice di covarianza nel motore.
        /// </summary>
        public void SetMatCovZero(List<AnObject> cLibretto, bool bZero)
        {
            foreach (AnStationGPS cGps in cLibretto.OfType<AnStationGPS>())
                cGps.ZerMatCov = bZero;
        }
        #endregion

        #region Stazioni celerimetriche
        /// <summary>
        /// Aggiunge al libretto la stazione celerimetrica con i suoi punti; con bProcess il
        /// libretto è ricalcolato e ridisegnato.
        /// </summary>
        public void InsertStation(AnGlobalStation cStation, bool bProcess, out AnStationCel cStationCel)
        {
            cStationCel = m_cSurvey.AddStationCel(cStation.Name, cStation.Commento ?? "", cStation.HStrum);
            foreach (AnGlobalPoint cPnt in cStation.PointsList)
                cStationCel.AddPoint(cPnt.Nome, cPnt.Commento ?? "", cPnt.Angolo, cPnt.AngZenitale, cPnt.DistInclinata, cPnt.HPrisma);
            if (bProcess)
            {
                Analist.CoordDicSet(m_hEngine, Analist.ANL_STATION_CEL, cStation.Name, cStation.X, cStation.Y, 0, false);
                DrawLibretto(true, true, false);
            }
        }

        /// <summary>Riscrive dati e punti della stazione celerimetrica.</summary>
        public void ModifyStation(AnStationCel cStationCel, AnGlobalStation cStation)
        {
            cStationCel.StationCelSetData(cStation.Name, cStation.Commento ?? "", cStation.HStrum);
            cStationCel.Clear();
            foreach (AnGlobalPoint cPnt in cStation.PointsList)
                cStationCel.AddPoint(cPnt.Nome, cPnt.Commento ?? "", cPnt.Angolo, cPnt.AngZenitale, cPnt.DistInclinata, cPnt.HPrisma);
            Analist.EngineProcess(m_hEngine, m_hHandleHost);
        }

        /// <summary>Le stazioni celerimetriche del libretto con i loro punti.</summary>
        public void GetLibrettoCEL(out List<AnGlobalStation> cStations)
        {
            cStations = new List<AnGlobalStation>();
            List<AnObject> cItems = new List<AnObject>();
            m_cSurvey.GetItems(Analist.ANL_STATION_CEL, cItems);
            foreach (AnStationCel cCel in cItems.OfType<AnStationCel>())
            {
                string csName, csComm;
                double dHStrum;
                cCel.StationCelGetData(out csName, out csComm, out dHStrum);
                ObservableCollection<AnGlobalPoint> cPoints;
                GetStationPoints(cCel, out cPoints);
                cStations.Add(new AnGlobalStation(csName, csComm, dHStrum, cPoints));
            }
        }
        #endregion

        #region Esportazione delle stazioni GPS
        /// <summary>Stazioni GPS tolte dal libretto durante l'esportazione e le celerimetriche al loro posto.</summary>
        private readonly List<KeyValuePair<AnStationGPS, AnStationCel>> m_cGpsSostituite = new List<KeyValuePair<AnStationGPS, AnStationCel>>();

        /// <summary>
        /// Per l'esportazione a Pregeo ogni stazione GPS è scritta come stazione celerimetrica: con
        /// bRestore false al suo posto va una stazione celerimetrica sul punto di base che misura i
        /// suoi punti (dalle coordinate calcolate) e la stazione GPS è tolta dal libretto; con
        /// bRestore true le stazioni GPS tornano al loro posto e le celerimetriche sono eliminate.
        /// </summary>
        public void ReplaceLibrettoPointsTipologia(List<AnGlobalStationGPS> cStations, bool bRestore)
        {
            if (bRestore)
            {
                foreach (KeyValuePair<AnStationGPS, AnStationCel> cPair in m_cGpsSostituite)
                {
                    m_cSurvey.InsertItemAfter(cPair.Value, cPair.Key);
                    m_cSurvey.DeleteItem(cPair.Value);
                }
                m_cGpsSostituite.Clear();
                Analist.EngineProcess(m_hEngine, m_hHandleHost);
                return;
            }
            foreach (AnGlobalStationGPS cStatGps in cStations)
            {
                AnStationGPS cGps = FindStationGps(cStatGps.Name);
                double dX, dY, dZ;
                int nAtt;
                if (cGps == null || cStatGps.PointsList.Count == 0 || !GetCoord(cStatGps.Name, out dX, out dY, out dZ, out nAtt))
                    continue;
                Analist.CelCreateStaz(m_hEngine, cStatGps.Name, dX, dY, dZ, cStatGps.PointsList[0].Name, cStatGps.HAntenna);
                AnStationCel cCel = FindStationCel(cStatGps.Name);
                if (cCel == null)
                    continue;
                foreach (AnGlobalStationGPS cPnt in cStatGps.PointsList)
                {
                    double dPX, dPY, dPZ;
                    if (!GetCoord(cPnt.Name, out dPX, out dPY, out dPZ, out nAtt))
                        continue;
                    string csName = cPnt.Name;
                    MeasureCEL(cStatGps.Name, ref csName, cPnt.Commento ?? "", dPX, dPY, dPZ, cPnt.HAntenna, true);
                }
                m_cSurvey.RemoveItem(cGps);
                m_cGpsSostituite.Add(new KeyValuePair<AnStationGPS, AnStationCel>(cGps, cCel));
            }
        }
        #endregion
    }
}
