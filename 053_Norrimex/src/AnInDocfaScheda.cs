using System.Collections.Generic;

namespace Norrimex
{
    /// <summary>
    /// Dati metrici di una scheda InDocfa: i vani (polilinee tipizzate) del foglio e le superfici
    /// e i conteggi per categoria (A/B e C) che GetDatiMetriciScheda somma e ExportPlan scrive.
    /// </summary>
    public class AnInDocfaScheda
    {
        public AnInDocfaScheda(string csSchedaName)
        {
            SchedaName = csSchedaName;
        }

        public string SchedaName { get; set; }
        public List<AnInDocfaPolyline> Vani { get; } = new List<AnInDocfaPolyline>();

        public bool ExistCategAB { get; set; }
        public bool ExistCategC { get; set; }

        // Categoria A/B
        public int ABNumPrincipali { get; set; }
        public int ABNumDiretti1 { get; set; }
        public int ABNumDiretti2 { get; set; }
        public int ABNumDirettiTot { get; set; }
        public int ABNumInd { get; set; }
        public int ABNumIndNON { get; set; }
        public double ABSupPrincipali { get; set; }
        public double ABSupDiretti1 { get; set; }
        public double ABSupDiretti2 { get; set; }
        public double ABSupDirTot { get; set; }
        public double ABSupInd { get; set; }
        public double ABSupIndNON { get; set; }
        public double ABSupInf230 { get; set; }
        public double ABScoperte1 { get; set; }
        public double ABScoperte2 { get; set; }
        public double ABSupScoperrteTot { get; set; }
        public double ABEsclCom { get; set; }
        public double ABEsclNON { get; set; }

        // Categoria C
        public double CSupPrincipali { get; set; }
        public double CSupDiretti { get; set; }
        public double CSupInd { get; set; }
        public double CSupIndNON { get; set; }
        public double CSupInf230 { get; set; }
        public double CEsclCom { get; set; }
        public double CEsclNON { get; set; }
        public double CScoperte { get; set; }

        // Consistenza in vani
        public double ConsistenzaReale { get; set; }
        public double ConsistenzaArrot { get; set; }
        public double ConsistenzaDipend { get; set; }
        public double ConsistenzaDipendArrot { get; set; }
    }

    /// <summary>
    /// Una polilinea InDocfa (vano) con la sua categoria, descrizione, colore e superficie.
    /// </summary>
    public class AnInDocfaPolyline
    {
        public AnInDocfaPolyline(long nPolyId, string csCategoria)
        {
            PolyId = nPolyId;
            Categoria = csCategoria;
        }

        public long PolyId { get; set; }
        public string Categoria { get; set; }
        public string Descrizione { get; set; }
        public string SchedaName { get; set; }
        public short ColorIndex { get; set; }
        public double Area { get; set; }
        public bool IsHInf230 { get; set; }
    }
}
