namespace EvroTec.Safety;

using System.Collections.Generic;

/// <summary>
/// Risultato dell'estrazione BIM + valutazione sicurezza.
/// </summary>
public sealed record ExtractionResult(
    IReadOnlyList<SafetyRuleResult> Results,
    int TotalEntitiesScanned,
    int EntitiesWithBimData,
    int EntitiesSkipped,
    IReadOnlyList<string> Warnings);
