/*
 * Turns a flat list of rule-engine results into a checklist document. Build groups the results by
 * phase and level, orders the groups by the phase's numeric value and then by level name, and
 * passes each group to BuildSection. BuildSection regroups that group's results by each active
 * risk code and builds one item per risk. Each item's text, BIM context, PSC reference and
 * expandable flag come from static per-risk switch helpers. Section aggregates cover every result
 * in the group, and Build then merges them across sections into document-wide totals and counts,
 * with no state kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Safety;

/// <summary>
/// Genera il ChecklistDocument partendo dai risultati grezzi del motore di regole.
/// Approccio AcustiQ: select → map → new.
///
/// Raggruppa per (WorkPhaseType, LevelName) per la sezione,
/// poi genera un ChecklistItem per ogni SafetyRiskCode attivo nella sezione.
/// </summary>
public sealed class ChecklistBuilder
{
    /// <param name="results">Output del motore di regole.</param>
    /// <param name="projectName">Nome progetto per intestazione.</param>
    public ChecklistDocument Build(
        IReadOnlyList<SafetyRuleResult> results,
        string projectName = "")
    {
        // A null list throws. An empty list gives a document with no sections, Low overall
        // severity and zero counts.
        if (results is null) throw new ArgumentNullException(nameof(results));

        var sections = new List<ChecklistSection>();
        // Counts sections from 1 in the order they are built; the value is passed to BuildSection
        // with each group.
        int sectionSeq = 0;

        // Raggruppa per fase + livello
        var groups = results
            .GroupBy(r => (r.PrimaryPhase, r.LevelName))
            .OrderBy(g => (int)g.Key.PrimaryPhase)
            .ThenBy(g => g.Key.LevelName);

        // GroupBy yields only non-empty groups, so the Max calls inside BuildSection always have
        // at least one result to work on.
        foreach (var group in groups)
        {
            sectionSeq++;
            var section = BuildSection(group.Key.PrimaryPhase, group.Key.LevelName,
                                        group.ToList(), sectionSeq);
            sections.Add(section);
        }

        // Raccoglie DPI e norme aggregati
        var allDpi      = sections.SelectMany(s => s.AggregatedDpi).Distinct()
                                  .OrderBy(d => d.ToString()).ToList().AsReadOnly();
        // DPI, collective measures and articles are deduplicated and then sorted (DPI by their
        // ToString text), so the document's output order is stable whatever the input order.
        var allNorms    = sections.SelectMany(s => s.NormativeArticles).Distinct()
                                  .OrderBy(n => n).ToList().AsReadOnly();
        // Max over an empty sequence would throw, so with no sections the overall severity falls
        // back to Low.
        var maxSev      = sections.Count > 0
                            ? sections.Max(s => s.MaxSeverity)
                            : RiskSeverity.Low;
        int totalItems  = sections.Sum(s => s.Items.Count);
        // Counts items whose severity is High or above, which relies on the declared order of the
        // RiskSeverity values.
        int highSevCount = sections.Sum(s => s.Items.Count(i => i.Severity >= RiskSeverity.High));

        // GeneratedAt is taken from the local clock, and CorpusVersion is a fixed literal rather
        // than read from any input.
        return new ChecklistDocument(
            ProjectName:             projectName,
            GeneratedAt:             DateTime.Now,
            CorpusVersion:           "1.0.0",
            Sections:                sections.AsReadOnly(),
            AllDpi:                  allDpi,
            AllNormativeArticles:    allNorms,
            OverallSeverity:         maxSev,
            TotalItems:              totalItems,
            HighRiskItems:           highSevCount);
    }

    // ------------------------------------------------------------------ //
    //  Costruttore sezione
    // ------------------------------------------------------------------ //

    private static ChecklistSection BuildSection(
        WorkPhaseType phase,
        string levelName,
        List<SafetyRuleResult> groupResults,
        int sectionSeq)
    {
        // Id from the zero-padded phase number plus the level slug, e.g. phase value 5 with level
        // "Piano 1" gives "SEC_005_PIANO1". Two level names whose first eight letters or digits
        // match give the same id within a phase.
        var sectionId = $"SEC_{(int)phase:D3}_{Slug(levelName)}";
        var displayName = PhaseDisplayName(phase);

        // Per ogni SafetyRiskCode distinto nel gruppo, genera un item
        var items = new List<ChecklistItem>();
        int itemSeq = 0;

        // Flattens each result into (result, risk) pairs, so a result with several active risks
        // feeds several items. A result with no active risks creates no item but still counts in
        // the section aggregates below.
        var byRisk = groupResults
            .SelectMany(r => r.ActiveRisks.Select(risk => (r, risk)))
            .GroupBy(x => x.risk)
            .OrderBy(g => (int)g.Key);

        foreach (var riskGroup in byRisk)
        {
            // Numbers items from 1 within this section only; the counter restarts for every
            // section.
            itemSeq++;
            var risk    = riskGroup.Key;
            var results = riskGroup.Select(x => x.r).ToList();
            // The item's severity is the highest among the results carrying this risk, not among
            // all results in the section.
            var maxSev  = results.Max(r => r.Severity);

            // Aggrega DPI per questo rischio
            var dpi = results.SelectMany(r => r.RequiredDpi)
                             .Distinct().OrderBy(d => d.ToString()).ToList().AsReadOnly();
            // Only the results tied to this risk contribute their DPI and collective measures,
            // deduplicated and sorted by text.
            var coll = results.SelectMany(r => r.RequiredCollective)
                              .Distinct().OrderBy(c => c.ToString()).ToList().AsReadOnly();

            // Riferimento normativo primario
            var normA = results.SelectMany(r => r.TriggeredNorms)
                               .Where(n => n.CoveredRisks.Contains(risk))
                               .Select(n => n.Article)
                               .FirstOrDefault() ?? "D.Lgs. 81/2008";

            // Descrizione contestuale BIM
            var bimContext = BuildBimContext(results, risk, phase);

            // Mapping PSC
            var pscRef = BuildPscMapping(risk, phase);

            // Testo prescrizione
            var checkText = BuildCheckText(risk, maxSev, results);

            // The enum name is interpolated as text, e.g. phase value 3, risk R01_Edge, third item
            // gives "CH_003_R01_Edge_003".
            var itemId = $"CH_{(int)phase:D3}_{risk}_{itemSeq:D3}";

            // The item's normative article is the first triggered norm that lists this risk among
            // its covered risks, falling back to the general law text when none matches.
            items.Add(new ChecklistItem(
                Id:                   itemId,
                Phase:                phase,
                LevelName:            levelName,
                Risk:                 risk,
                Severity:             maxSev,
                CheckText:            checkText,
                NormativeArticle:     normA,
                RequiredDpi:          dpi,
                RequiredCollective:   coll,
                BimContext:           bimContext,
                PscMapping:           pscRef,
                IsLlmExpandable:      IsExpandable(risk)));
        }

        // Aggregati sezione
        var secDpi  = groupResults.SelectMany(r => r.RequiredDpi).Distinct()
                                   .OrderBy(d => d.ToString()).ToList().AsReadOnly();
        // Section aggregates read every result in the group. For norms this includes articles that
        // cover none of the item risks, unlike the per-item article.
        var secColl = groupResults.SelectMany(r => r.RequiredCollective).Distinct()
                                   .OrderBy(c => c.ToString()).ToList().AsReadOnly();
        var secNorm = groupResults.SelectMany(r => r.TriggeredNorms.Select(n => n.Article))
                                   .Distinct().OrderBy(n => n).ToList().AsReadOnly();

        // Each result's area is summed once here, even if that result appears under several risk
        // items. It is rounded to one decimal when the section is created.
        double totalArea     = groupResults.Sum(r => r.AreaM2);
        // The height is the maximum over the whole group and is rounded to two decimals.
        double maxH          = groupResults.Max(r => r.HeightAboveGroundM);
        var    sectionMaxSev = groupResults.Max(r => r.Severity);

        return new ChecklistSection(
            SectionId:             sectionId,
            Phase:                 phase,
            PhaseName:             displayName,
            LevelName:             levelName,
            MaxSeverity:           sectionMaxSev,
            TotalAreaM2:           Math.Round(totalArea, 1),
            MaxHeightM:            Math.Round(maxH, 2),
            Items:                 items.AsReadOnly(),
            AggregatedDpi:         secDpi,
            AggregatedCollective:  secColl,
            NormativeArticles:     secNorm);
    }

    // ------------------------------------------------------------------ //
    //  Testo prescrizioni — specifiche per rischio
    // ------------------------------------------------------------------ //

    private static string BuildCheckText(
        SafetyRiskCode risk,
        RiskSeverity   severity,
        List<SafetyRuleResult> results)
    {
        // Raccoglie dati di contesto per il testo
        var maxH = results.Max(r => r.HeightAboveGroundM);

        // Maps each risk to fixed Italian text. Only R01_Low, R01_High and R01_Edge embed the
        // maximum height. For R01_High, a height of 12.3 gives "12.30 m" plus the extra
        // scaffold-level sentence because it is above 10, while 8.0 ends with "8.00 m.". Any other
        // risk gets a generic line naming the enum value.
        return risk switch
        {
            SafetyRiskCode.R01_Low =>
                $"Installare parapetto provvisorio (h. min. 1.0 m con tavola fermapiede) " +
                $"su tutti i bordi liberi. Quota sommità max: {maxH:F2} m.",

            SafetyRiskCode.R01_High =>
                $"Installare ponteggio metallico perimetrale prima di qualsiasi lavorazione. " +
                $"Quota sommità max: {maxH:F2} m" +
                (maxH > 10 ? " — piano di calpestio aggiuntivo ogni 5 m." : ".") +
                " Art. 122 D.Lgs. 81/2008.",

            SafetyRiskCode.R01_Roof =>
                "Prima di qualsiasi accesso in copertura: verificare installazione " +
                "linea vita e imbracatura individuale. Art. 148 D.Lgs. 81/2008.",

            SafetyRiskCode.R01_Edge =>
                $"Proteggere tutti i bordi liberi del solaio con parapetto provvisorio " +
                $"(h. 1.0 m) prima del getto. Quota: {maxH:F2} m.",

            SafetyRiskCode.R03_Formwork =>
                $"Cassaforma alta (> 3 m): " +
                $"progetto statico firmato da tecnico abilitato obbligatorio. " +
                $"Verificare puntellamento prima del getto. Art. 136.",

            SafetyRiskCode.R03_FormworkCritical =>
                $"Cassaforma CRITICA (> 6 m): " +
                $"calcolo strutturale e piano di montaggio/smontaggio obbligatori. " +
                $"Sospendere i lavori in assenza di documentazione. Art. 136.",

            SafetyRiskCode.R05_Lifting =>
                $"Superficie > 50 m²: " +
                $"predisporre montacarichi o gru per movimentazione materiali. " +
                $"Vietata la movimentazione manuale di carichi > 25 kg in quota.",

            SafetyRiskCode.R07_Dust =>
                "Presenza di polveri da lavorazione: verificare disponibilità maschere " +
                "filtranti P2 per tutti i lavoratori. Bagnare le superfici dove possibile. Art. 221.",

            SafetyRiskCode.R07_Chemical =>
                "Agenti chimici presenti: schede di sicurezza disponibili in cantiere. " +
                "DPI specifici (guanti, maschera) obbligatori. Art. 221-232.",

            SafetyRiskCode.R08_Manual =>
                "Movimentazione manuale carichi: applicare metodo NIOSH. " +
                "Carichi > 25 kg richiedono ausili meccanici o squadra di due persone.",

            SafetyRiskCode.R09_Confined =>
                "SPAZIO CONFINATO (D.M. 177/2011): accesso vietato senza procedura " +
                "specifica. Verificare qualificazione impresa, misuratori gas, " +
                "sistema di recupero. Supervisore obbligatorio.",

            SafetyRiskCode.R10_Fire =>
                "Rischio incendio: estintori disponibili e accessibili. " +
                "Vietato fumare e usare fiamme libere nell'area. D.M. 10/03/1998.",

            SafetyRiskCode.R11_FallingObjects =>
                "Rischio caduta materiali dall'alto: delimitare la zona sottostante. " +
                "Vietato il transito sotto i lavori senza protezione.",

            _ => $"Verificare misure di sicurezza per rischio {risk}. D.Lgs. 81/2008."
        };
    }

    // ------------------------------------------------------------------ //
    //  Contesto BIM per la prescrizione
    // ------------------------------------------------------------------ //

    private static string BuildBimContext(
        List<SafetyRuleResult> results,
        SafetyRiskCode risk,
        WorkPhaseType phase)
    {
        // Gives a short summary line taken from the results tied to one risk. The phase argument
        // is not read in any branch.
        switch (risk)
        {
            // For fall-height risks, reports how many results there are and their height. Equal
            // heights show one value. Heights 3.0 and 6.5 give "2 entità · quote 3.00–6.50 m".
            case SafetyRiskCode.R01_Low:
            case SafetyRiskCode.R01_High:
            case SafetyRiskCode.R01_Roof:
            case SafetyRiskCode.R01_Edge:
                {
                    var maxH       = results.Max(r => r.HeightAboveGroundM);
                    var minH       = results.Min(r => r.HeightAboveGroundM);
                    var elemCount  = results.Count;
                    return minH == maxH
                        ? $"{elemCount} entità · quota {maxH:F2} m"
                        : $"{elemCount} entità · quote {minH:F2}–{maxH:F2} m";
                }

            // Total area of the results for this risk, rounded to whole square metres by the F0
            // format.
            case SafetyRiskCode.R05_Lifting:
                return $"Superficie totale: {results.Sum(r => r.AreaM2):F0} m²";

            // For formwork, the count of results and their greatest height.
            case SafetyRiskCode.R03_Formwork:
            case SafetyRiskCode.R03_FormworkCritical:
                {
                    var maxH = results.Max(r => r.HeightAboveGroundM);
                    return $"{results.Count} elementi · altezza max {maxH:F2} m";
                }

            // Other risks reuse the first result's own description, or an empty string when that
            // description is null.
            default:
                return results.FirstOrDefault()?.BimContextDescription ?? string.Empty;
        }
    }

    // ------------------------------------------------------------------ //
    //  Mapping PSC
    // ------------------------------------------------------------------ //

    private static PscSectionRef BuildPscMapping(SafetyRiskCode risk, WorkPhaseType phase)
    {
        // Every branch returns the same section code and differs only in its title. Fall-height
        // risks share one title, and both formwork risks share another.
        return risk switch
        {
            SafetyRiskCode.R01_Low or
            SafetyRiskCode.R01_High or
            SafetyRiskCode.R01_Roof or
            SafetyRiskCode.R01_Edge =>
                new PscSectionRef("§2.1.2 lett. b",
                    "Analisi e valutazione rischi — caduta dall'alto"),

            SafetyRiskCode.R03_Formwork or
            SafetyRiskCode.R03_FormworkCritical =>
                new PscSectionRef("§2.1.2 lett. b",
                    "Strutture provvisionali — casseforme"),

            SafetyRiskCode.R09_Confined =>
                new PscSectionRef("§2.1.2 lett. b",
                    "Ambienti confinati — D.M. 177/2011"),

            _ => new PscSectionRef("§2.1.2 lett. b",
                    "Misure di prevenzione e protezione")
        };
    }

    // ------------------------------------------------------------------ //
    //  Helpers
    // ------------------------------------------------------------------ //

    private static bool IsExpandable(SafetyRiskCode risk) =>
        risk == SafetyRiskCode.R01_Roof ||
        risk == SafetyRiskCode.R03_FormworkCritical ||
        risk == SafetyRiskCode.R09_Confined;

    /// <summary>
    /// Public so other code can show the same phase labels. Phase values not listed fall back to
    /// the enum member's name.
    /// </summary>
    public static string PhaseDisplayName(WorkPhaseType phase) => phase switch
    {
        WorkPhaseType.Apprestamento          => "Apprestamento cantiere",
        WorkPhaseType.ScaviFoundazioni       => "Scavi e fondazioni",
        WorkPhaseType.StrutturaOrizzontale   => "Struttura orizzontale",
        WorkPhaseType.StrutturaVerticale     => "Struttura verticale",
        WorkPhaseType.Solai                  => "Solai",
        WorkPhaseType.MuraturaEsterna        => "Muratura esterna",
        WorkPhaseType.MuraturaInterna        => "Muratura interna",
        WorkPhaseType.Copertura              => "Copertura",
        WorkPhaseType.ImpiantiRoughIn        => "Impianti (predisposizioni)",
        WorkPhaseType.IntonacatureEsterne    => "Intonacature esterne",
        WorkPhaseType.IntonacatureInterne    => "Intonacature interne",
        WorkPhaseType.FinitureInterne        => "Finiture interne",
        WorkPhaseType.Smobilizzo             => "Smobilizzo cantiere",
        _                                    => phase.ToString()
    };

    /// <summary>
    /// Keeps only letters and digits, uppercases them and truncates to eight characters, e.g.
    /// "Piano terra" becomes "PIANOTER". A name with no letters or digits yields an empty slug, so
    /// the section id ends with an underscore.
    /// </summary>
    private static string Slug(string s) =>
        new string(s.Where(char.IsLetterOrDigit).ToArray())
            .ToUpperInvariant()
            .Let(chars => new string(chars.Take(8).ToArray()));
}

// Mini-estensione interna — solo per usi in questo file
internal static class EnumerableExtensions
{
    /// <summary>
    /// Passes the value to func and returns its result, which lets the slug string be chained into
    /// a further transform (here a truncation) without a temporary variable.
    /// </summary>
    internal static TResult Let<T, TResult>(this T value, Func<T, TResult> func) =>
        func(value);
}
