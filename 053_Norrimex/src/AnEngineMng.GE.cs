using System.Collections.ObjectModel;
using AnJobs;

namespace Norrimex
{
    /// <summary>
    /// Libretto da e per Google Earth: stazione GPS dai punti scelti, dimensioni del libretto, punti per nome.
    /// </summary>
    public partial class AnEngineMng
    {
        /// <summary>
        /// Crea nel libretto la stazione GPS con base cBaseGPS (latitudine, longitudine in gradi e quota) e, per ogni
        /// punto, il vettore GPS dalla base (differenza delle coordinate geocentriche).
        /// </summary>
        public void CreateLibrettoGps(AnGlobalStationGPS cBaseGPS, ObservableCollection<AnGlobalStationGPS> cPointsList)
        {
            if (cBaseGPS == null)
                return;
            double dBX, dBY, dBZ;
            AnConvertAngle.ConvertWGS84ToCartesiane(AnConvertAngle.GetRadianti(cBaseGPS.Longitudine), AnConvertAngle.GetRadianti(cBaseGPS.Latitudine), cBaseGPS.Altitudine, out dBX, out dBY, out dBZ);
            AnStationGPS cStation = m_cSurvey.AddStationGps(cBaseGPS.Name, cBaseGPS.HAntenna, dBX, dBY, dBZ, cBaseGPS.Commento ?? "");
            foreach (AnGlobalStationGPS cPnt in cPointsList)
            {
                double dX, dY, dZ;
                AnConvertAngle.ConvertWGS84ToCartesiane(AnConvertAngle.GetRadianti(cPnt.Longitudine), AnConvertAngle.GetRadianti(cPnt.Latitudine), cPnt.Altitudine, out dX, out dY, out dZ);
                cStation.AddPoint(cPnt.Name, dX - dBX, dY - dBY, dZ - dBZ, cPnt.HAntenna, cPnt.RMS, cPnt.Commento ?? "", cPnt.GetDOPString());
            }
            Analist.EngineProcess(m_hEngine, m_hHandleHost);
        }

        /// <summary>
        /// Latitudine, longitudine (gradi) e quota WGS84 del punto dalle sue coordinate geocentriche (la base della
        /// stazione GPS, o la base più il vettore per i suoi punti).
        /// </summary>
        static void SetWgs84(AnGlobalStationGPS cGps, double dX, double dY, double dZ)
        {
            double dLong, dLat, dAlt;
            AnConvertAngle.ConvertCartesianeToWGS84Browing(dX, dY, dZ, out dLong, out dLat, out dAlt);
            cGps.Latitudine = dLat;
            cGps.Longitudine = dLong;
            cGps.Altitudine = dAlt;
        }

        /// <summary>
        /// Larghezza (X) e altezza (Y) del rettangolo che contiene i punti del libretto.
        /// </summary>
        public void GetDimensionLib(out double dX, out double dY)
        {
            dX = dY = 0;
            List<AnGlobalPoint> cPoints;
            GetCoordinate(out cPoints);
            if (cPoints.Count == 0)
                return;
            dX = cPoints.Max(p => p.Position.X) - cPoints.Min(p => p.Position.X);
            dY = cPoints.Max(p => p.Position.Y) - cPoints.Min(p => p.Position.Y);
        }

        /// <summary>
        /// Le coordinate dei punti con quei nomi, nello stesso ordine (un nome mancante dà l'origine).
        /// </summary>
        public List<AnPoint3d> GePoints(string[] acNames)
        {
            List<AnPoint3d> cPoints = new List<AnPoint3d>();
            foreach (string csName in acNames)
            {
                double dX = 0, dY = 0, dZ = 0;
                int nAtt;
                if (!string.IsNullOrEmpty(csName))
                    GetCoord(csName, out dX, out dY, out dZ, out nAtt);
                cPoints.Add(new AnPoint3d(dX, dY, dZ));
            }
            return cPoints;
        }
    }
}
