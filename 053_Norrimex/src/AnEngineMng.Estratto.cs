using System.Collections.ObjectModel;
using System.Text;
using AnJobs;

namespace Norrimex
{
    /// <summary>
    /// Estratto di mappa (EMP) e proposta di aggiornamento nel motore: aree, stralcio, disegno,
    /// orientamento del rilievo sull'estratto e linee dividenti.
    /// </summary>
    public partial class AnEngineMng
    {
        /// <summary>Tolleranza (m) per riconoscere una linea dividente di una particella.</summary>
        private const double TOLL_DIVIDENTE = 0.05;

        #region Aree
        /// <summary>
        /// L'area di un poligono del motore: nome della particella, tipo, vertici, baricentro.
        /// </summary>
        private static AnGlobalArea AreaFromPolygon(AnPolygon cPoly, bool bIsProposta)
        {
            string csName = string.IsNullOrEmpty(cPoly.Particella) ? cPoly.Name : cPoly.Particella;
            AnGlobalArea cArea = new AnGlobalArea(csName, cPoly.Type.ToString(), cPoly.Area);
            cArea.AnPolygon = cPoly;
            cArea.IsProposta = bIsProposta;
            cArea.PartMadre = bIsProposta ? cPoly.ParticellaMadrePrp : cPoly.ParticellaMadre;
            cArea.Visible = cPoly.Visible;
            List<AnPoint3d> cCoords = new List<AnPoint3d>();
            cPoly.GetCoords(cCoords);
            List<AnPolygonVertex> cVertices = new List<AnPolygonVertex>();
            cPoly.GetItems(cVertices);
            for (int i = 0; i < cCoords.Count; i++)
            {
                string csVertex = i < cVertices.Count ? cVertices[i].Name : "";
                cArea.PolyPoints.Add(new AnGlobalPoint(csVertex, cCoords[i]));
            }
            AnPoint2d cBary = cPoly.GetBary();
            cArea.Baricentro = new AnPoint3d(cBary.X, cBary.Y, 0);
            return cArea;
        }

        private static bool IsAnnesso(AnPolygon cPoly)
        {
            return cPoly.Type == Analist.eEmpFabbricatoAnn || cPoly.Type == Analist.ePrpFabbricatoAnn;
        }

        private static bool IsFabbricato(AnPolygon cPoly)
        {
            return cPoly.Type == Analist.eEmpFabbricato || cPoly.Type == Analist.ePrpFabbricato || IsAnnesso(cPoly);
        }

        /// <summary>
        /// Le aree dei poligoni dati; i fabbricati annessi vanno in AreeAnnesse della particella
        /// madre (se c'è tra le aree; senza, con bOnlyParticelle restano fuori), gli altri
        /// poligoni sono aree a sé.
        /// </summary>
        private static List<AnGlobalArea> GetAree(List<AnObject> cPolys, bool bIsProposta, bool bOnlyParticelle, bool bOnlyVisible)
        {
            List<AnGlobalArea> cAree = new List<AnGlobalArea>();
            List<AnPolygon> cAnnessi = new List<AnPolygon>();
            foreach (AnObject cObj in cPolys)
            {
                AnPolygon cPoly = cObj as AnPolygon;
                if (cPoly == null || (bOnlyVisible && !cPoly.Visible))
                    continue;
                if (IsAnnesso(cPoly))
                {
                    cAnnessi.Add(cPoly);
                    continue;
                }
                cAree.Add(AreaFromPolygon(cPoly, bIsProposta));
            }
            foreach (AnPolygon cAnn in cAnnessi)
            {
                string csMadre = bIsProposta ? cAnn.ParticellaMadrePrp : cAnn.ParticellaMadre;
                AnGlobalArea cMadre = cAree.FirstOrDefault(a => a.Name == csMadre);
                if (cMadre != null)
                    cMadre.AreeAnnesse.Add(AreaFromPolygon(cAnn, bIsProposta));
                else if (!bOnlyParticelle)
                    cAree.Add(AreaFromPolygon(cAnn, bIsProposta));
            }
            return cAree;
        }

        /// <summary>Tutte le aree dell'estratto.</summary>
        public void GetEstrattoAree(out List<AnGlobalArea> cAree)
        {
            List<AnObject> cPolys = new List<AnObject>();
            m_cSurvey.GetEstratto(cPolys);
            cAree = GetAree(cPolys, false, false, false);
        }

        /// <summary>Le aree dello stralcio: le aree visibili dell'estratto.</summary>
        public void GetEstrattoStralcioAree(out List<AnGlobalArea> cAree)
        {
            List<AnObject> cPolys = new List<AnObject>();
            m_cSurvey.GetEstratto(cPolys);
            cAree = GetAree(cPolys, false, false, true);
        }

        /// <summary>I poligoni dello stralcio (visibili) dell'estratto.</summary>
        public void GetEstrattoStralcioAree(out List<AnPolygon> cPolygons)
        {
            List<AnObject> cPolys = new List<AnObject>();
            m_cSurvey.GetEstratto(cPolys);
            cPolygons = cPolys.OfType<AnPolygon>().Where(p => p.Visible).ToList();
        }

        /// <summary>Lo stralcio: rende visibili nel motore le sole aree scelte.</summary>
        public void SetStralcioAree(List<AnGlobalArea> cAree)
        {
            foreach (AnGlobalArea cArea in cAree)
            {
                if (cArea.AnPolygon != null)
                    cArea.AnPolygon.Visible = cArea.Visible;
            }
        }

        /// <summary>Le aree della proposta; senza bConFabbricati, fuori i fabbricati annessi senza la loro particella.</summary>
        public void GetPropostaAree(out List<AnGlobalArea> cAree, bool bConFabbricati = true)
        {
            List<AnObject> cPolys = new List<AnObject>();
            m_cSurvey.GetProposta(cPolys);
            cAree = GetAree(cPolys, true, !bConFabbricati, false);
        }

        /// <summary>Le particelle della proposta, con i fabbricati annessi se bConAnnessi.</summary>
        public void GetPropostaParticelle(bool bConAnnessi, out List<AnGlobalArea> cAree)
        {
            GetPropostaAree(out cAree, false);
            if (!bConAnnessi)
            {
                foreach (AnGlobalArea cArea in cAree)
                    cArea.AreeAnnesse.Clear();
            }
        }

        /// <summary>L'area della proposta con quel nome.</summary>
        public bool GetParticellaPropostaFromName(string csName, out AnGlobalArea cArea)
        {
            List<AnGlobalArea> cAree;
            GetPropostaAree(out cAree, true);
            cArea = cAree.FirstOrDefault(a => a.Name == csName);
            return cArea != null;
        }

        /// <summary>
        /// Il nome per una nuova particella della proposta: la prima lettera (A, B, ...) non ancora
        /// usata.
        /// </summary>
        public string ProcessAreaName()
        {
            List<AnGlobalArea> cAree;
            GetPropostaAree(out cAree, true);
            HashSet<string> cNames = new HashSet<string>(cAree.Select(a => a.Name), StringComparer.OrdinalIgnoreCase);
            for (char c = 'A'; c <= 'Z'; c++)
            {
                if (!cNames.Contains(c.ToString()))
                    return c.ToString();
            }
            int n = 1;
            while (cNames.Contains("Z" + n))
                n++;
            return "Z" + n;
        }

        /// <summary>L'area (tra quelle date) che contiene il punto.</summary>
        public bool FindArea(AnPoint3d cPoint, List<AnGlobalArea> cAree, out AnGlobalArea cAreaSel)
        {
            return FindArea(cPoint, cAree, null, out cAreaSel);
        }

        /// <summary>L'area (tra quelle date, esclusa quella di nome csEscludi) che contiene il punto.</summary>
        public bool FindArea(AnPoint3d cPoint, List<AnGlobalArea> cAree, string csEscludi, out AnGlobalArea cAreaSel)
        {
            cAreaSel = null;
            foreach (AnGlobalArea cArea in cAree)
            {
                if (csEscludi != null && cArea.Name == csEscludi)
                    continue;
                if (Contains(cArea.PolyPoints, cPoint.X, cPoint.Y))
                {
                    cAreaSel = cArea;
                    return true;
                }
            }
            return false;
        }

        /// <summary>Punto nel poligono (regola pari-dispari sui lati).</summary>
        private static bool Contains(List<AnGlobalPoint> cPolygon, double dX, double dY)
        {
            bool bInside = false;
            int n = cPolygon.Count;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                AnPoint3d a = cPolygon[i].Position;
                AnPoint3d b = cPolygon[j].Position;
                if ((a.Y > dY) != (b.Y > dY) && dX < (b.X - a.X) * (dY - a.Y) / (b.Y - a.Y) + a.X)
                    bInside = !bInside;
            }
            return bInside;
        }
        #endregion

        #region Estratto
        /// <summary>
        /// Carica l'estratto di mappa (.emp) al posto di quello corrente, ne inserisce l'immagine
        /// di stralcio georiferita e lo disegna.
        /// </summary>
        public bool LoadEstratto(string csEmpPath, string csStralcioPath)
        {
            m_cSurvey.EstrattoClear();
            if (Analist.EngineImport(m_hEngine, csEmpPath, Analist.eEmp) != Analist.eOk)
                return false;
            Analist.EngineProcess(m_hEngine, m_hHandleHost);
            AnDrawMng.LayersEstrattoCreate();
            AnDrawMng.LayersEstrattoClear(true);
            double dOrgX, dOrgY, dScale, dRot;
            if (File.Exists(csStralcioPath) && m_cSurvey.EstrattoGetRaster(out dOrgX, out dOrgY, out dScale, out dRot))
            {
                long nId;
                Program.PromptMng.InsertRasterImage(csStralcioPath, new AnPoint3d(dOrgX, dOrgY, 0),
                    Properties.Settings.Default.LayerCATAutoallestitoRaster, dScale, dScale, out nId);
            }
            DrawEstratto(false);
            return true;
        }

        /// <summary>
        /// Disegna le aree dello stralcio dell'estratto (cancellando prima anche l'immagine se
        /// bClearRaster).
        /// </summary>
        public void DrawEstratto(bool bClearRaster)
        {
            AnDrawMng.LayersEstrattoCreate();
            AnDrawMng.LayersEstrattoClear(bClearRaster);
            List<AnGlobalArea> cAree;
            GetEstrattoStralcioAree(out cAree);
            foreach (AnGlobalArea cArea in cAree)
            {
                if (IsFabbricato(cArea.AnPolygon))
                    AnDrawMng.DrawEstrattoFabbricato(cArea.PolyPoints, cArea.Name, cArea.Baricentro.X, cArea.Baricentro.Y, false);
                else
                    AnDrawMng.DrawEstrattoArea(cArea.PolyPoints, cArea.Name, cArea.Baricentro.X, cArea.Baricentro.Y, cArea.AnPolygon.Type);
                foreach (AnGlobalArea cAnn in cArea.AreeAnnesse)
                    AnDrawMng.DrawEstrattoFabbricato(cAnn.PolyPoints, cAnn.Name, cAnn.Baricentro.X, cAnn.Baricentro.Y, true);
            }
            Program.PromptMng.Regen();
        }

        /// <summary>Toglie l'estratto dal motore e dal disegno.</summary>
        public void DeleteEstratto(bool bRegen)
        {
            m_cSurvey.EstrattoClear();
            AnDrawMng.LayersEstrattoClear(true);
            if (bRegen)
                Program.PromptMng.Regen();
        }

        /// <summary>Inquadra le aree dell'estratto.</summary>
        public void ZoomEstratto()
        {
            List<AnGlobalArea> cAree;
            GetEstrattoAree(out cAree);
            ZoomTo(cAree.SelectMany(a => a.PolyPoints).Select(p => p.Position));
        }

        /// <summary>Inquadra i punti del libretto.</summary>
        public void ZoomLibretto()
        {
            List<AnGlobalPoint> cPoints;
            GetCoordinate(out cPoints);
            ZoomTo(cPoints.Select(p => p.Position));
        }

        private static void ZoomTo(IEnumerable<AnPoint3d> cPoints)
        {
            List<AnPoint3d> cList = cPoints.ToList();
            if (cList.Count == 0)
                return;
            AnPoint3d cMin, cMax;
            AnUtility.GetMinMaxPoints(cList, out cMin, out cMax);
            Program.PromptMng.ZoomWin(cMin.X, cMin.Y, cMax.X, cMax.Y);
        }
        #endregion

        #region Proposta
        /// <summary>Disegna le aree della proposta.</summary>
        public void DrawProposta(bool bRegen)
        {
            AnDrawMng.LayersPropostaCreate();
            AnDrawMng.LayersPropostaClear();
            List<AnGlobalArea> cAree;
            GetPropostaAree(out cAree, true);
            foreach (AnGlobalArea cArea in cAree)
            {
                if (IsFabbricato(cArea.AnPolygon))
                    AnDrawMng.DrawPropostaFabbr(cArea.PolyPoints, cArea.Name, cArea.Baricentro.X, cArea.Baricentro.Y, IsAnnesso(cArea.AnPolygon));
                else
                    AnDrawMng.DrawPropostaArea(cArea.PolyPoints, cArea.Name, cArea.Baricentro.X, cArea.Baricentro.Y);
                foreach (AnGlobalArea cAnn in cArea.AreeAnnesse)
                    AnDrawMng.DrawPropostaFabbr(cAnn.PolyPoints, cAnn.Name, cAnn.Baricentro.X, cAnn.Baricentro.Y, true);
            }
            if (bRegen)
                Program.PromptMng.Regen();
        }

        /// <summary>Toglie la proposta dal motore e dal disegno.</summary>
        public void DeleteProposta(bool bRegen)
        {
            m_cSurvey.PropostaClear();
            AnDrawMng.LayersPropostaClear();
            if (bRegen)
                Program.PromptMng.Regen();
        }
        #endregion

        #region Orientamento
        /// <summary>Le coppie di punti (rilievo, estratto) dell'orientamento corrente.</summary>
        public void GetOrientaPoints(out ObservableCollection<AnOrientaPoint> cPoints)
        {
            cPoints = new ObservableCollection<AnOrientaPoint>();
            int nCount = Analist.AffineCount(m_hEngine);
            for (int i = 0; i < nCount; i++)
            {
                string csRil, csEmp;
                AnPoint2d cRil = new AnPoint2d();
                AnPoint2d cEmp = new AnPoint2d();
                if (Analist.AffineGetAt(m_hEngine, i, out csRil, cRil, out csEmp, cEmp) == 0)
                    continue;
                cPoints.Add(new AnOrientaPoint(csRil, csEmp, cRil.X, cRil.Y, cEmp.X, cEmp.Y));
            }
        }

        /// <summary>
        /// Orienta il rilievo sull'estratto con la trasformazione affine per le coppie selezionate,
        /// poi ridisegna il libretto (bRedraw).
        /// </summary>
        public void Orienta(IEnumerable<AnOrientaPoint> cPoints, bool bRedraw)
        {
            Analist.AffineReset(m_hEngine);
            int nIndex = 0;
            foreach (AnOrientaPoint cPnt in cPoints)
            {
                if (!cPnt.IsSelected)
                    continue;
                Analist.AffineSet(m_hEngine, nIndex++, cPnt.PointNameRil, new AnPoint2d(cPnt.RilX, cPnt.RilY),
                    cPnt.PointNameEmp, new AnPoint2d(cPnt.EmpX, cPnt.EmpY));
            }
            Analist.AffineSetActive(m_hEngine, nIndex > 0 ? 1 : 0);
            Analist.AffineUpdate(m_hEngine);
            if (bRedraw)
                DrawLibretto(true, true, false);
        }

        /// <summary>Toglie l'orientamento e ridisegna il libretto (bRedraw).</summary>
        public void OrientaClear(bool bRedraw)
        {
            Analist.AffineReset(m_hEngine);
            Analist.AffineSetActive(m_hEngine, 0);
            if (bRedraw)
                DrawLibretto(true, true, false);
        }
        #endregion

        #region Dividenti
        /// <summary>
        /// Le linee del libretto (contorni) che dividono un'area dello stralcio, come liste di
        /// punti; i contorni chiusi solo con bConChiusi.
        /// </summary>
        public void GetContDividenti(out List<List<AnGlobalPoint>> cDividenti, bool bConChiusi)
        {
            cDividenti = new List<List<AnGlobalPoint>>();
            List<AnPolygon> cStralcio;
            GetEstrattoStralcioAree(out cStralcio);
            foreach (AnPolygon cCont in GetContorni())
            {
                if (cCont.Closed && !bConChiusi)
                    continue;
                if (!cStralcio.Any(a => a.IsDividente(cCont, TOLL_DIVIDENTE)))
                    continue;
                cDividenti.Add(AreaFromPolygon(cCont, false).PolyPoints);
            }
        }

        /// <summary>I contorni (poligoni) del libretto.</summary>
        private List<AnPolygon> GetContorni()
        {
            List<AnObject> cItems = new List<AnObject>();
            m_cSurvey.GetItems(Analist.ANL_PLG, cItems);
            return cItems.OfType<AnPolygon>().Where(p => !(p is AnPolygonal)).ToList();
        }

        /// <summary>
        /// Rapporto sui contorni del libretto: per ciascuno i vertici, se è chiuso e quali aree
        /// dello stralcio divide.
        /// </summary>
        public string DiagnosticaDividenti()
        {
            List<AnPolygon> cStralcio;
            GetEstrattoStralcioAree(out cStralcio);
            List<AnPolygon> cContorni = GetContorni();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Aree nello stralcio: " + cStralcio.Count);
            sb.AppendLine("Contorni nel libretto: " + cContorni.Count);
            int nDividenti = 0;
            foreach (AnPolygon cCont in cContorni)
            {
                List<string> cDivise = cStralcio.Where(a => a.IsDividente(cCont, TOLL_DIVIDENTE))
                    .Select(a => string.IsNullOrEmpty(a.Particella) ? a.Name : a.Particella).ToList();
                if (cDivise.Count > 0)
                    nDividenti++;
                sb.Append(cCont.Name).Append(": ").Append(cCont.GetPointsCount()).Append(" vertici, ")
                    .Append(cCont.Closed ? "chiuso" : "aperto").Append(", ")
                    .AppendLine(cDivise.Count > 0 ? "divide " + string.Join(", ", cDivise) : "non dividente");
            }
            sb.AppendLine("Dividenti: " + nDividenti);
            return sb.ToString();
        }
        #endregion
    }
}
