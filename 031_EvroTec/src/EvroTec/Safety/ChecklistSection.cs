namespace EvroTec.Safety;

using System.Collections.Generic;

/// <summary>
/// Sezione della checklist filtrata per fase + livello.
/// </summary>
public sealed record ChecklistSection(
    string SectionId,
    WorkPhaseType Phase,
    string PhaseName,
    string LevelName,
    RiskSeverity MaxSeverity,
    double TotalAreaM2,
    double MaxHeightM,
    IReadOnlyList<ChecklistItem> Items,
    IReadOnlyList<DpiType> AggregatedDpi,
    IReadOnlyList<CollectiveMeasureType> AggregatedCollective,
    IReadOnlyList<string> NormativeArticles);
