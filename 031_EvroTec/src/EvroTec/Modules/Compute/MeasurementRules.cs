namespace EvroTec.Modules.Compute;

/// <summary>
/// Immutable set of rules that govern how quantities are measured and included in cost calculations.
/// Every flag has an explicit default.
/// </summary>
/// <param name="DeductOpeningsInWalls">Deduct window/door openings from wall volumes.</param>
/// <param name="OpeningDeductionThresholdM2">Minimum opening area (m²) that triggers a deduction.</param>
/// <param name="WallMeasureUnit">Unit used when measuring walls.</param>
/// <param name="IncludePreliminaries">Add a site-preliminaries percentage to the subtotal.</param>
/// <param name="PreliminaryPercent">Percentage applied for preliminaries (0–100).</param>
/// <param name="IncludeContingency">Add a contingency percentage to the subtotal.</param>
/// <param name="ContingencyPercent">Percentage applied for contingency (0–100).</param>
/// <param name="IncludeSicurezza">Add a safety-costs percentage to the subtotal.</param>
/// <param name="SicurezzaPercent">Percentage applied for safety costs (0–100). Italian standard: 2%.</param>
/// <param name="IncludeIva">Add VAT/tax to the final total.</param>
/// <param name="IvaPercent">VAT percentage (0–100). Italian standard: 10%.</param>
public sealed record MeasurementRules(
    bool DeductOpeningsInWalls = false,
    double OpeningDeductionThresholdM2 = 0.5,
    WallUdM WallMeasureUnit = WallUdM.M3,
    bool IncludePreliminaries = false,
    double PreliminaryPercent = 0.0,
    bool IncludeContingency = false,
    double ContingencyPercent = 0.0,
    bool IncludeSicurezza = true,
    double SicurezzaPercent = 2.0,
    bool IncludeIva = false,
    double IvaPercent = 10.0);
