using System.Collections.Generic;

namespace MasterMap
{
    public partial class AnpGeorefBaricentricaDlg
    {
        /// <summary>
        /// Ricarica la griglia delle coppie dai punti salvati nel disegno (dopo lo spostamento di un punto).
        /// </summary>
        public void InitGrigliaPoints()
        {
            List<AnpPairPoints> cPairPoints;
            double dRotoAngolo, dRotoScala;
            Program.AnpDocument.Database.LoadEstrattoDataFromDb(out cPairPoints, out dRotoAngolo, out dRotoScala);

            m_cLVPoints.Items.Clear();
            foreach (AnpPairPoints cPairPoint in cPairPoints)
                AddPairPointToGriglia(cPairPoint);
        }
    }
}
