using System.Collections;
using System.Collections.ObjectModel;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AnJobs;
using Norrimex.Class.Support;

namespace Norrimex
{
    /// <summary>
    /// Elaborazione della proposta (divisione delle particelle dello stralcio con le dividenti,
    /// accorpamento), tipo di aggiornamento della riga 9 e modello censuario (generazione per
    /// schemi, salvataggio nel disegno).
    /// </summary>
    public partial class AnEngineMng
    {
        private const string TAG_MODELLO_CENSUARIO = "AN_MODELLO_CENSUARIO";

        #region Proposta
        /// <summary>
        /// Elabora la proposta: ogni particella dello stralcio è divisa dalle linee dividenti del
        /// libretto; le parti diventano particelle (o fabbricati) della proposta di nome
        /// "particella$n", figlie della particella dell'estratto.
        /// </summary>
        public void ElaboraProposta()
        {
            m_cSurvey.PropostaClear();
            List<AnPolygon> cStralcio;
            GetEstrattoStralcioAree(out cStralcio);
            List<AnPolygon> cContorni = GetContorni();
            foreach (AnPolygon cArea in cStralcio)
            {
                if (IsAnnesso(cArea))
                    continue;
                FrPolygon cFr = Analist.FrPolygonCreate(m_hEngine, cArea);
                if (cFr == null)
                    continue;
                foreach (AnPolygon cCont in cContorni)
                {
                    if (!cArea.IsDividente(cCont, TOLL_DIVIDENTE))
                        continue;
                    FrPolygon cDiv = Analist.FrPolygonCreateDiv(m_hEngine, cCont);
                    if (cDiv == null)
                        continue;
                    FrPolygon cParts = cFr.Sub(cDiv);
                    if (cParts != null)
                        cFr = cParts;
                }
                string csMadre = string.IsNullOrEmpty(cArea.Particella) ? cArea.Name : cArea.Particella;
                int nType = IsFabbricato(cArea) ? Analist.ePrpFabbricato : Analist.ePrpParticella;
                List<AnPolygon> cParti = new List<AnPolygon>();
                Analist.FrPolygonBuild(m_hEngine, csMadre, m_cSurvey, cFr, nType, cParti);
                int n = 0;
                foreach (AnPolygon cParte in cParti)
                {
                    if (cParte.Type == Analist.ePrpForo)
                        continue;
                    cParte.Type = nType;
                    cParte.Particella = csMadre + "$" + (++n);
                    cParte.ParticellaMadrePrp = csMadre;
                }
            }
            DrawProposta(true);
        }

        /// <summary>
        /// Accorpa due particelle adiacenti della proposta in una, che tiene nome, tipo e madre
        /// della prima; false (e nulla cambia) se l'unione non è un solo poligono.
        /// </summary>
        public bool AccorpaAreeProposta(AnPolygon cArea1, AnPolygon cArea2)
        {
            FrPolygon cFr1 = Analist.FrPolygonCreate(m_hEngine, cArea1);
            FrPolygon cFr2 = Analist.FrPolygonCreate(m_hEngine, cArea2);
            if (cFr1 == null || cFr2 == null)
                return false;
            FrPolygon cUnion = cFr1.Union(cFr2);
            List<AnPolygon> cParti = new List<AnPolygon>();
            int nLoops = Analist.FrPolygonBuild(m_hEngine, cArea1.ParticellaMadrePrp, m_cSurvey, cUnion, cArea1.Type, cParti);
            if (nLoops != 1)
            {
                foreach (AnPolygon cParte in cParti)
                    m_cSurvey.DeleteItem(cParte);
                return false;
            }
            AnPolygon cNew = cParti[0];
            cNew.Type = cArea1.Type;
            cNew.Particella = cArea1.Particella;
            cNew.ParticellaMadrePrp = cArea1.ParticellaMadrePrp;
            m_cSurvey.DeleteItem(cArea1);
            m_cSurvey.DeleteItem(cArea2);
            return true;
        }
        #endregion

        #region Tipo di aggiornamento
        /// <summary>
        /// Il tipo di aggiornamento della riga 9: una voce dei tipi (FR, MC ...) o dell'elenco dei
        /// tipi di atto (bIsTipoAtt).
        /// </summary>
        public bool GetTipoAttoAgg(out AnData cTipologia, out bool bIsTipoAtt)
        {
            bIsTipoAtt = false;
            AnRiga9 cRiga9;
            GetRiga9(out cRiga9);
            string csCode = cRiga9.TipoAgg ?? "";
            if (string.IsNullOrEmpty(csCode))
            {
                cTipologia = null;
                return false;
            }
            if (Program.GetTipoAggFromCode(csCode, out cTipologia))
                return true;
            if (Program.GetTipoAttoAggFromCode(csCode, out cTipologia))
            {
                bIsTipoAtt = cTipologia.Value2 != null && cTipologia.Value2.ToString() == "TA";
                return true;
            }
            return false;
        }

        /// <summary>
        /// Come sopra, con gli schemi del modello censuario e le operazioni per schema del tipo.
        /// </summary>
        public bool GetTipoAttoAgg(out AnData cTipologia, out bool bIsTipoAtt, out Hashtable cOperazioni, out List<AnData> cSchemi)
        {
            bool bRet = GetTipoAttoAgg(out cTipologia, out bIsTipoAtt);
            string csCode = cTipologia == null ? "" : cTipologia.Value.ToString();
            GetTipoAggInfo(csCode, out cOperazioni, out cSchemi);
            return bRet;
        }

        /// <summary>
        /// Schemi del modello censuario e operazioni (List&lt;AnModCensOp&gt; per nome di schema)
        /// che il tipo di atto richiede. La tabella delle operazioni per tipo di atto non è nel
        /// repository: le liste restano vuote e la generazione automatica non produce righe (il
        /// dialogo torna ai tre schemi da compilare a mano).
        /// </summary>
        public void GetTipoAggInfo(string csCode, out Hashtable cOperazioni, out List<AnData> cSchemi)
        {
            cOperazioni = new Hashtable();
            cSchemi = new List<AnData>();
        }
        #endregion

        #region Modello censuario
        /// <summary>
        /// Genera le righe del modello censuario per gli schemi dati (FRAZIONAMENTO, MAPPALE,
        /// AUSILIARIO) con le operazioni di ciascuno; false se nessuno schema ha operazioni.
        /// </summary>
        public bool GenerateModelloCensuario(AnData cTipologia, List<AnGlobalArea> cAreeEstratto, List<AnGlobalArea> cAreeProposta,
            List<AnData> cSchemi, Hashtable cOperazioni,
            out ObservableCollection<AnModCensRow> cFrazRows, out ObservableCollection<AnModCensRow> cMappaleRows, out ObservableCollection<AnModCensRow> cAusRows)
        {
            cFrazRows = new ObservableCollection<AnModCensRow>();
            cMappaleRows = new ObservableCollection<AnModCensRow>();
            cAusRows = new ObservableCollection<AnModCensRow>();
            bool bGenerated = false;
            foreach (AnData cSchema in cSchemi ?? new List<AnData>())
            {
                List<AnModCensOp> cOps = cOperazioni == null ? null : cOperazioni[cSchema.Name] as List<AnModCensOp>;
                if (cOps == null || cOps.Count == 0)
                    continue;
                ObservableCollection<AnModCensRow> cRows;
                AnPregeoMng.GenerateModelloCensuario(cTipologia, cSchema.Name, cAreeEstratto, ref cAreeProposta, cOps, out cRows);
                if (cSchema.Name == "FRAZIONAMENTO")
                    cFrazRows = cRows;
                else if (cSchema.Name == "MAPPALE")
                    cMappaleRows = cRows;
                else
                    cAusRows = cRows;
                bGenerated = true;
            }
            return bGenerated;
        }

        /// <summary>Schemi e righe del modello censuario salvati nel disegno.</summary>
        private class ModelloCensuarioSalvato
        {
            public List<string> Schemi { get; set; } = new List<string>();
            public List<AnModCensRow> Frazionamento { get; set; } = new List<AnModCensRow>();
            public List<AnModCensRow> Mappale { get; set; } = new List<AnModCensRow>();
            public List<AnModCensRow> Ausiliario { get; set; } = new List<AnModCensRow>();
        }

        /// <summary>Salva nel disegno (blocco dell'applicazione) schemi e righe del modello censuario.</summary>
        public bool SaveModelloCensuario(List<AnData> cSchemi, IEnumerable<AnModCensRow> cFrazRows, IEnumerable<AnModCensRow> cMappaleRows, IEnumerable<AnModCensRow> cAusRows)
        {
            ModelloCensuarioSalvato cModello = new ModelloCensuarioSalvato
            {
                Schemi = (cSchemi ?? new List<AnData>()).Select(s => s.Name).ToList(),
                Frazionamento = (cFrazRows ?? new List<AnModCensRow>()).ToList(),
                Mappale = (cMappaleRows ?? new List<AnModCensRow>()).ToList(),
                Ausiliario = (cAusRows ?? new List<AnModCensRow>()).ToList(),
            };
            string csJson = System.Text.Json.JsonSerializer.Serialize(cModello);
            Document doc = Program.PromptMng.ActiveDocument;
            using (Program.PromptMng.LockIfNeeded(doc))
            {
                ObjectId cBlockId;
                if (!Program.PromptMng.CreateOrGetBlock(AnCommon.AppBlockName, out cBlockId, false))
                    return false;
                Database db = doc.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    AnXrecordDataHelper.SetData(cBlockId, AnCommon.AppXDataName, TAG_MODELLO_CENSUARIO, csJson, tr, db);
                    tr.Commit();
                }
            }
            return true;
        }

        /// <summary>Il modello censuario salvato nel disegno; false se non c'è.</summary>
        public bool LoadModelloCensuario(out List<AnData> cSchemi, out ObservableCollection<AnModCensRow> cFrazRows,
            out ObservableCollection<AnModCensRow> cMappaleRows, out ObservableCollection<AnModCensRow> cAusRows)
        {
            cSchemi = new List<AnData>();
            cFrazRows = new ObservableCollection<AnModCensRow>();
            cMappaleRows = new ObservableCollection<AnModCensRow>();
            cAusRows = new ObservableCollection<AnModCensRow>();
            Document doc = Program.PromptMng.ActiveDocument;
            string csJson;
            using (Program.PromptMng.LockIfNeeded(doc))
            {
                ObjectId cBlockId;
                if (!Program.PromptMng.CreateOrGetBlock(AnCommon.AppBlockName, out cBlockId, true))
                    return false;
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    csJson = AnXrecordDataHelper.GetData(cBlockId, AnCommon.AppXDataName, TAG_MODELLO_CENSUARIO, tr);
                    tr.Commit();
                }
            }
            if (string.IsNullOrEmpty(csJson))
                return false;
            ModelloCensuarioSalvato cModello = System.Text.Json.JsonSerializer.Deserialize<ModelloCensuarioSalvato>(csJson);
            if (cModello == null)
                return false;
            cSchemi = cModello.Schemi.Select(s => new AnData(s, s)).ToList();
            cFrazRows = new ObservableCollection<AnModCensRow>(cModello.Frazionamento);
            cMappaleRows = new ObservableCollection<AnModCensRow>(cModello.Mappale);
            cAusRows = new ObservableCollection<AnModCensRow>(cModello.Ausiliario);
            return true;
        }
        #endregion
    }
}
