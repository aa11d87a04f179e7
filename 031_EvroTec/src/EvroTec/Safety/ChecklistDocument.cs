/*
 * Holds one generated safety checklist as an immutable record: its sections, referenced DPI types
 * and articles, overall severity, and item counts.
 */
using System;
using System.Collections.Generic;

namespace EvroTec.Safety;

public sealed record ChecklistDocument(
    string ProjectName,
    DateTime GeneratedAt,
    string CorpusVersion,
    IReadOnlyList<ChecklistSection> Sections,
    IReadOnlyList<DpiType> AllDpi,
    IReadOnlyList<string> AllNormativeArticles,
    RiskSeverity OverallSeverity,
    int TotalItems,
    int HighRiskItems);
