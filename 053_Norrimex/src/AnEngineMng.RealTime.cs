using AnJobs;

namespace Norrimex
{
    /// <summary>
    /// Il rilievo in tempo reale con la stazione totale (AnComunicationDataMng): i punti misurati entrano nel libretto
    /// uno alla volta, e la spezzata battuta si chiude in un contorno.
    /// </summary>
    public partial class AnEngineMng
    {
        /// <summary>True se il libretto ha almeno un elemento.</summary>
        public bool ExistLibretto()
        {
            List<AnObject> cLibretto;
            return GetLibretto(out cLibretto);
        }

        /// <summary>
        /// Aggiunge alla stazione il punto misurato (angolo orizzontale, angolo zenitale, distanza inclinata, altezza del
        /// prisma), ne calcola le coordinate e ridisegna il libretto.
        /// </summary>
        public AnPointCel AddPointCel(AnStationCel cStation, string csName, string csComm, double dAngOriz, double dAngVert, double dDistInc, double dHPrisma)
        {
            AnPointCel cPoint = cStation.AddPoint(csName, csComm, dAngOriz, dAngVert, dDistInc, dHPrisma);
            DrawLibretto(true, false, false);
            return cPoint;
        }

        /// <summary>Toglie il punto dal libretto e ridisegna.</summary>
        public void DeletePoint(string csName)
        {
            DeletePoints(new List<string> { csName });
        }

        /// <summary>
        /// Chiude il contorno ripetendo in fondo il suo primo vertice (è chiuso il contorno il cui ultimo vertice ha il
        /// nome del primo).
        /// </summary>
        public bool CloseContorno(AnPolygon cPoly)
        {
            List<AnPolygonVertex> cVertices = new List<AnPolygonVertex>();
            cPoly.GetItems(cVertices);
            return cPoly.AddVertex(cVertices[0].Name, cVertices[0].Color, cVertices[0].Line) != null;
        }
    }
}
