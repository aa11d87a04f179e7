namespace Melbelix.SlamImport.EvroTec;

/// <summary>Progress update emitted by the importer.</summary>
public sealed record ImportProgress(ImportStage Stage, double Fraction, string? Message);
