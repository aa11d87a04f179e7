namespace EvroTec.Modules.Compute;

/// <summary>
/// Immutable result of reconciling a single 2D entity against its associated 3D IFC element.
/// </summary>
/// <param name="Handle">Canonical entity handle used to match 2D and 3D elements.</param>
/// <param name="Quantity2D">Area in m² measured from the 2D layout entity (AutoCAD polyline).</param>
/// <param name="Quantity3D">Area in m² extracted from the matching 3D IFC element, or <c>null</c> when no match was found.</param>
/// <param name="QuantityUsed">The authoritative value selected for cost-estimation steps.</param>
/// <param name="Source">Which source was selected (2D or 3D).</param>
/// <param name="HasDiscrepancy"><c>true</c> when the absolute percentage difference between the two values exceeds the configured threshold.</param>
/// <param name="DiscrepancyPercent">Absolute percentage difference; <c>null</c> when no 3D match exists.</param>
public sealed record ReconciliationResult(
    string Handle,
    double Quantity2D,
    double? Quantity3D,
    double QuantityUsed,
    QuantitySource Source,
    bool HasDiscrepancy,
    double? DiscrepancyPercent);
