using GallaTra.Core.Enums;
using GallaTra.Core.Models;

namespace GallaTra.Core.Validation;

/// <summary>
/// Validazioni di completezza e coerenza di un <see cref="CasoRiconfinamento"/>.
/// Una valutazione positiva restituisce lista vuota; ogni motivo di rifiuto
/// è un messaggio italiano citabile nella relazione tecnica. Niente
/// &quot;best effort&quot;: o il caso è completo e calcolabile, o il
/// programma rifiuta con un motivo esplicito (vedi spec, Domande 7 e 9).
/// </summary>
public static class CasoRiconfinamentoValidator
{
    /// <summary>
    /// Verifica che il caso abbia i dati minimi per eseguire l'abbinamento
    /// dei punti comuni: dati storici e rilievo attuale caricati.
    /// </summary>
    public static IReadOnlyList<string> VerificaPerAbbinamento(CasoRiconfinamento caso)
    {
        // An empty list means the case is ready. All problems are collected instead of stopping at
        // the first.
        var problemi = new List<string>();

        if (caso.PuntiStorici.Count == 0)
            problemi.Add("Non è stato importato nessun dato storico.");

        if (caso.PuntiRilievo.Count == 0)
            problemi.Add("Non è stato importato nessun rilievo attuale.");

        return problemi;
    }

    /// <summary>
    /// Verifica che i punti comuni confermati siano sufficienti per
    /// calcolare una trasformazione. A 2 punti la soluzione e' determinata
    /// esattamente (niente ridondanza): viene segnalata una raccomandazione
    /// di un terzo punto di verifica, ma il calcolo e' ammesso comunque.
    /// </summary>
    public static (IReadOnlyList<string> Problemi, IReadOnlyList<string> Raccomandazioni) VerificaPerTrasformazione(
        CasoRiconfinamento caso)
    {
        var problemi = new List<string>();
        var raccomandazioni = new List<string>();

        // Only points marked Incluso count, the same filter HelmertSolver.Risolvi applies.
        int confermati = caso.PuntiComuni.Count(p => p.Incluso);

        // Two points is the minimum for four unknowns (two coordinates each). Fewer is a blocking
        // problem, exactly two is only a recommendation.
        if (confermati < 2)
            problemi.Add($"Servono almeno 2 punti comuni confermati per calcolare la " +
                         $"trasformazione (attualmente {confermati}).");
        else if (confermati == 2)
            raccomandazioni.Add(
                "Con solo 2 punti la trasformazione è determinata esattamente, senza alcun " +
                "controllo sugli scarti. Si consiglia un terzo punto di verifica.");

        return (problemi, raccomandazioni);
    }

    /// <summary>
    /// Verifica che il confine ripristinato sia calcolabile: serve una
    /// trasformazione determinata e un confine storico da trasformare, o per
    /// il Frazionamento i punti di confine calcolati dal caposaldo.
    /// </summary>
    public static IReadOnlyList<string> VerificaPerConfineRipristinato(CasoRiconfinamento caso)
    {
        var problemi = new List<string>();

        // Ante1988 without fallback uses the points computed from the caposaldo as the boundary,
        // so no transformation is required.
        bool confineFrazionamento = caso.Tipo == TipoRiconfinamento.FrazionamentoAnte1988
            && !caso.CadutoAFallbackImpianto;

        if (!confineFrazionamento)
        {
            if (caso.UltimoRisultato is null || caso.UltimoRisultato.Indeterminato)
                problemi.Add("La trasformazione non è stata calcolata o non è determinata.");
        }

        // Fewer than 2 points cannot form a single boundary segment.
        if (confineFrazionamento && caso.PuntiStorici.Count < 2)
            problemi.Add("Mancano i punti di confine calcolati dal caposaldo.");

        if (!confineFrazionamento && caso.ConfineStorico.Count == 0)
            problemi.Add("Il confine storico non è stato definito.");

        return problemi;
    }
}
