/*
 * Analyze walks each partition result, turns missing results, implausible direct values and large
 * drops below RDd into issues, and tallies how often each Rw and Kij source kind appears. A result
 * with no R'w that is also not fully resolved is flagged critical and skipped, so its sources are
 * never counted. A result counts as screening-only when every source it carries is a screening
 * kind. The counters, the issue list and a flag telling whether any screening kind appeared are
 * returned together as one report.
 */
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.AcustiQ.Kernel;

/// <summary>
/// Controllo qualità deterministico sull'<see cref="AcusticOutputModel"/>.
///
/// È una serie di regole verificabili: il kernel dà numeri deterministici e segnala ciò che
/// merita attenzione.
/// </summary>
public static class AcusticQualityAnalyzer
{
    // Plausibilità ampia di RDd: parete intermedia tipica ~25-45 dB, solaio 45-60, parete perimetrale
    // pesante 55-65. Fuori da [PLAUSIBLE_RW_MIN, PLAUSIBLE_RW_MAX] = probabile errore o dato di
    // laboratorio non rappresentativo delle condizioni reali; il valore viene solo segnalato, non rifiutato.
    private const double PLAUSIBLE_RW_MIN = 20.0;
    private const double PLAUSIBLE_RW_MAX = 75.0;

    // Soglia per il "fiancheggiamento domina": quanto deve essere sotto RDd il risultato per
    // considerare credibile l'ipotesi. Scelta euristica.
    private const double SIGNIFICANT_FLANKING_DROP_DB = 6.0;

    private static bool IsScreeningSource(RwSource s) =>
        s == RwSource.MassLawEstimate || s == RwSource.UnvalidatedCatalog || s == RwSource.Unresolved;

    private static bool IsScreeningSource(KijSource s) =>
        s == KijSource.MassRatioEstimate || s == KijSource.Unresolved;

    public static QualityReport Analyze(AcusticOutputModel output)
    {
        var issues = new List<QualityIssue>();
        var rwCounts = new Dictionary<RwSource, int>();
        var kijCounts = new Dictionary<KijSource, int>();

        // GetValueOrDefault yields 0 for a missing key, so the first sighting of a source stores 1
        // and later ones increment it.
        void CountRw(RwSource s) => rwCounts[s] = rwCounts.GetValueOrDefault(s) + 1;
        void CountKij(KijSource s) => kijCounts[s] = kijCounts.GetValueOrDefault(s) + 1;

        int screeningOnlyResolved = 0;

        foreach (var pr in output.Results)
        {
            var subject = $"{pr.VanoSourceHandle}↔{pr.VanoReceivingHandle} (diretto: {pr.DirectElementHandle})";

            // Both conditions are required: a partially resolved result that still has an
            // approximate R'w goes on to the checks below.
            if (!pr.IsFullyResolved && pr.RwPrime is null)
            {
                issues.Add(new QualityIssue(
                    QualitySeverity.Critical,
                    subject,
                    "Nessun R'w calcolabile — dato mancante sul percorso diretto."));
                continue;
            }

            // Only flagged when RDd exists; for example RDd 78 dB exceeds 75 and raises a warning,
            // while exactly 20 or 75 passes.
            if (pr.RDd is { } rdd && (rdd < PLAUSIBLE_RW_MIN || rdd > PLAUSIBLE_RW_MAX))
            {
                issues.Add(new QualityIssue(
                    QualitySeverity.Warning,
                    subject,
                    $"RDd={rdd:N1} dB fuori dalla banda di plausibilità euristica " +
                    $"[{PLAUSIBLE_RW_MIN}-{PLAUSIBLE_RW_MAX}] — verificare la fonte del dato, non necessariamente un errore."));
            }

            // Example: RDd 52 dB and R'w 44 dB give a drop of 8 dB, above 6, so a warning is
            // raised; a drop of exactly 6 dB is not flagged.
            if (pr.RDd is { } rddLater && pr.RwPrime is { } rwPrime && rddLater - rwPrime > SIGNIFICANT_FLANKING_DROP_DB)
            {
                issues.Add(new QualityIssue(
                    QualitySeverity.Warning,
                    subject,
                    $"R'w ({rwPrime:N1} dB) è {rddLater - rwPrime:N1} dB sotto RDd ({rddLater:N1} dB) — " +
                    "il fiancheggiamento domina il risultato, verificare Kij/Rw dei percorsi laterali con attenzione."));
            }

            // Starts true and is cleared by any non-screening source; with no direct source and no
            // included paths it stays true, so such a fully resolved result is reported as
            // screening-only.
            bool screeningOnly = true;

            if (pr.DirectRwSource is { } directFq)
            {
                CountRw(directFq);
                if (!IsScreeningSource(directFq))
                {
                    screeningOnly = false;
                }
            }

            foreach (var path in pr.IncludedPaths)
            {
                CountRw(path.RwSourceEmitting);
                CountRw(path.RwSourceReceiving);
                CountKij(path.KijSourceUsed);
                if (!IsScreeningSource(path.RwSourceEmitting))
                {
                    screeningOnly = false;
                }

                if (!IsScreeningSource(path.RwSourceReceiving))
                {
                    screeningOnly = false;
                }

                if (!IsScreeningSource(path.KijSourceUsed))
                {
                    screeningOnly = false;
                }
            }

            if (pr.IsFullyResolved && screeningOnly)
            {
                screeningOnlyResolved++;
                issues.Add(new QualityIssue(
                    QualitySeverity.Info,
                    subject,
                    "Interamente risolta, ma solo con fonti di screening (legge di massa/catalogo segnaposto) — adeguata a validare la meccanica, non a una relazione reale."));
            }
        }

        // The keys hold only sources counted at least once, so this is true when any counted Rw or
        // Kij source was a screening kind.
        bool anyScreeningProvenance =
            rwCounts.Keys.Any(IsScreeningSource) || kijCounts.Keys.Any(IsScreeningSource);

        // TotalVerifications includes the critical results skipped above; the source counts do not.
        return new QualityReport(issues, rwCounts, kijCounts,
            TotalVerifications: output.Results.Count,
            FullyResolvedCount: output.Results.Count(r => r.IsFullyResolved),
            ScreeningOnlyCount: screeningOnlyResolved,
            AnyScreeningSourceUsed: anyScreeningProvenance);
    }
}
