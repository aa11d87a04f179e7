using System.Collections.ObjectModel;
using AnJobs;

namespace Norrimex
{
    /// <summary>
    /// Contorni, punti vertice e di direzione (PV/PD), poligonali e punti fiduciali del libretto.
    /// </summary>
    public partial class AnEngineMng
    {
        #region Colori e stili dei vertici
        /// <summary>Colore del lato nel libretto: "N" nero, "R" rosso.</summary>
        private static int ColorFromCode(string csColor)
        {
            return csColor == "R" ? Analist.CL_ROSSO : Analist.CL_NERO;
        }

        private static string CodeFromColor(int nColor)
        {
            return nColor == Analist.CL_ROSSO ? "R" : "N";
        }

        /// <summary>Tratto del lato nel libretto: "C" continuo, "T" tratteggiato, "P" punteggiato.</summary>
        private static int LineFromCode(string csStyle)
        {
            if (csStyle == "T") return Analist.TL_TRATTEGGIATO;
            if (csStyle == "P") return Analist.TL_PUNTEGGIATO;
            return Analist.TL_CONTINUA;
        }

        private static string CodeFromLine(int nLine)
        {
            if (nLine == Analist.TL_TRATTEGGIATO) return "T";
            if (nLine == Analist.TL_PUNTEGGIATO) return "P";
            return "C";
        }
        #endregion

        #region Contorni
        /// <summary>Aggiunge al libretto un contorno per i punti dati.</summary>
        public AnPolygon InsertContorno(string csName, IEnumerable<AnGlobalPoint> cPoints)
        {
            AnPolygon cPoly = m_cSurvey.AddPolygon(csName, Analist.ePoly);
            if (cPoly == null)
                return null;
            SetVertices(cPoly, cPoints);
            return cPoly;
        }

        /// <summary>Riscrive nome e vertici di un contorno.</summary>
        public void ModifyContorno(AnPolygon cPoly, string csName, IEnumerable<AnGlobalPoint> cPoints)
        {
            cPoly.Name = csName;
            SetVertices(cPoly, cPoints);
        }

        private static void SetVertices(AnPolygon cPoly, IEnumerable<AnGlobalPoint> cPoints)
        {
            cPoly.Clear();
            foreach (AnGlobalPoint cPnt in cPoints)
                cPoly.AddVertex(cPnt.Nome, ColorFromCode(cPnt.Colore), LineFromCode(cPnt.Stile));
        }

        /// <summary>
        /// Scrive nel libretto il contorno (nuovo, o quello dato) con commento, particella e particella madre, e ridisegna
        /// il libretto.
        /// </summary>
        public void DrawContorno(bool bIsNew, AnPolygon cPoly, string csCommento, string csParticella, string csPartMadre, IEnumerable<AnGlobalPoint> cPoints)
        {
            if (bIsNew)
                cPoly = InsertContorno(csCommento, cPoints);
            else
                ModifyContorno(cPoly, csCommento, cPoints);
            if (cPoly == null)
                return;

            cPoly.Particella = csParticella;
            cPoly.ParticellaMadre = csPartMadre;
            DrawLibretto(true, true, false);
        }

        /// <summary>I vertici del contorno, con colore e tratto dei lati e le coordinate.</summary>
        public void GetContornoPoints(AnPolygon cPoly, out ObservableCollection<AnGlobalPoint> cPoints)
        {
            cPoints = new ObservableCollection<AnGlobalPoint>();
            List<AnPolygonVertex> cVertices = new List<AnPolygonVertex>();
            cPoly.GetItems(cVertices);
            foreach (AnPolygonVertex cVtx in cVertices)
            {
                AnGlobalPoint cPnt = new AnGlobalPoint(cVtx.Name, "", CodeFromColor(cVtx.Color), CodeFromLine(cVtx.Line));
                AnPoint3d cPos = new AnPoint3d();
                if (cVtx.GetCoord(cPos))
                    cPnt.Position = cPos;
                cPoints.Add(cPnt);
            }
        }
        #endregion

        #region Punti vertice e di direzione
        /// <summary>
        /// True se il poligono è un punto vertice (PV) o di direzione (PD): csCode è il nome del
        /// punto, bIsDir dice se è di direzione.
        /// </summary>
        public bool IsVertex(AnPolygon cPoly, out string csCode, out bool bIsDir)
        {
            csCode = "";
            bIsDir = false;
            if (!cPoly.PuntoVertice)
                return false;
            List<AnPolygonVertex> cVertices = new List<AnPolygonVertex>();
            cPoly.GetItems(cVertices);
            if (cVertices.Count > 0)
            {
                csCode = cVertices[0].Name;
                bIsDir = cVertices[0].Line == Analist.TL_DIREZIONE;
            }
            return true;
        }

        /// <summary>Aggiunge un punto vertice (o di direzione) al libretto.</summary>
        public AnPolygon InsertPV(string csPointName, bool bIsDir)
        {
            AnPolygon cPoly = m_cSurvey.AddPolygon(csPointName, Analist.ePoly);
            if (cPoly == null)
                return null;
            cPoly.AddVertex(csPointName, Analist.CL_PUNTO, bIsDir ? Analist.TL_DIREZIONE : Analist.TL_VERTICE);
            return cPoly;
        }

        /// <summary>Cambia punto e tipo (vertice o direzione) di un PV/PD.</summary>
        public void ModifyPV(AnPolygon cPoly, string csPointName, bool bIsDir)
        {
            cPoly.Clear();
            cPoly.Name = csPointName;
            cPoly.AddVertex(csPointName, Analist.CL_PUNTO, bIsDir ? Analist.TL_DIREZIONE : Analist.TL_VERTICE);
        }
        #endregion

        #region Poligonali
        /// <summary>Aggiunge al libretto una poligonale per i punti dati.</summary>
        public AnPolygonal InsertPoligonale(IEnumerable<AnGlobalPoint> cPoints)
        {
            AnPolygonal cPoly = m_cSurvey.AddPolygonal();
            if (cPoly == null)
                return null;
            SetVertices(cPoly, cPoints);
            return cPoly;
        }

        /// <summary>Riscrive i vertici di una poligonale.</summary>
        public void ModifyPoligonale(AnPolygonal cPoly, IEnumerable<AnGlobalPoint> cPoints)
        {
            SetVertices(cPoly, cPoints);
        }
        #endregion

        #region Fiduciali
        /// <summary>I punti fiduciali della riga dei fiduciali (stazione PF).</summary>
        public void GetPFPoints(AnStationPF cStation, out ObservableCollection<AnGlobalPF> cPoints)
        {
            cPoints = new ObservableCollection<AnGlobalPF>();
            if (cStation == null)
                return;
            List<AnPointPF> cItems = new List<AnPointPF>();
            cStation.GetItems(cItems);
            foreach (AnPointPF cPF in cItems)
            {
                string csName, csCom, csComAlt;
                double dNord, dEst, dQuota;
                int nAtt, nAttAlt;
                cPF.GetData(out csName, out csCom, out dNord, out dEst, out nAtt, out csComAlt, out dQuota, out nAttAlt);
                cPoints.Add(new AnGlobalPF(csName, csCom, dNord, dEst, nAtt, csComAlt, dQuota, nAttAlt));
            }
        }

        /// <summary>La riga dei fiduciali del libretto (null se non c'è) e i suoi punti.</summary>
        public void GetFiduciali(out AnStationPF cStation, out ObservableCollection<AnGlobalPF> cPoints)
        {
            List<AnObject> cItems = new List<AnObject>();
            m_cSurvey.GetItems(Analist.ANL_STATION_PF, cItems);
            cStation = cItems.OfType<AnStationPF>().FirstOrDefault();
            GetPFPoints(cStation, out cPoints);
        }

        /// <summary>
        /// Riscrive i punti fiduciali: quelli presenti sono aggiornati, i nuovi aggiunti, quelli
        /// tolti dalla lista eliminati.
        /// </summary>
        public void ModifyFiduciali(AnStationPF cStation, IEnumerable<AnGlobalPF> cPoints)
        {
            Dictionary<string, AnPointPF> cPresenti = new Dictionary<string, AnPointPF>();
            if (cStation != null)
            {
                List<AnPointPF> cItems = new List<AnPointPF>();
                cStation.GetItems(cItems);
                foreach (AnPointPF cPF in cItems)
                    cPresenti[cPF.Name] = cPF;
            }
            HashSet<string> cNomi = new HashSet<string>();
            foreach (AnGlobalPF cPnt in cPoints)
            {
                cNomi.Add(cPnt.Nome);
                AnPointPF cPF;
                if (cPresenti.TryGetValue(cPnt.Nome, out cPF))
                    cPF.SetData(cPnt.Nome, cPnt.Commento, cPnt.Nord, cPnt.Est, cPnt.Att, cPnt.CommAlt, cPnt.Quota, cPnt.AttAlt);
                else
                {
                    cPF = m_cSurvey.AddPF(cPnt.Nome, cPnt.Nord, cPnt.Est, cPnt.Att, cPnt.Commento);
                    cPF?.SetData(cPnt.Nome, cPnt.Commento, cPnt.Nord, cPnt.Est, cPnt.Att, cPnt.CommAlt, cPnt.Quota, cPnt.AttAlt);
                }
            }
            foreach (KeyValuePair<string, AnPointPF> cOld in cPresenti)
            {
                if (!cNomi.Contains(cOld.Key))
                    m_cSurvey.DeleteItem(cOld.Value);
            }
        }
        #endregion
    }
}
