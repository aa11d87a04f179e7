namespace EvroTec.Modules.Compute;

/// <summary>
/// Override opt-in delle regole di misurazione globali.
/// </summary>
/// <remarks>
/// Ogni campo è nullable: il valore predefinito di ciascun parametro è null.
/// </remarks>
public sealed record MeasurementRulesOverride(
    bool? DeductOpeningsInWalls = null,
    double? OpeningDeductionThresholdM2 = null,
    WallUdM? WallMeasureUnit = null,
    bool? IncludePreliminaries = null,
    double? PreliminaryPercent = null,
    bool? IncludeContingency = null,
    double? ContingencyPercent = null,
    bool? IncludeSicurezza = null,
    double? SicurezzaPercent = null,
    bool? IncludeIva = null,
    double? IvaPercent = null);
