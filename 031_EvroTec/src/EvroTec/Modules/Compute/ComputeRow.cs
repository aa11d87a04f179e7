namespace EvroTec.Modules.Compute;

/// <summary>
/// One row in the Computo panel's <c>rows</c> collection. Carries the geometry handle, the Prezziario
/// lookup result, the quantities and prices, and optional extras that some panels surface.
/// </summary>
/// <param name="Handle">Geometry handle of the element.</param>
/// <param name="LayerName">Layer name of the element.</param>
/// <param name="ElementType"><see cref="BimElementType"/> of the element.</param>
/// <param name="MepType">MEP element classification, when applicable.</param>
/// <param name="System"><see cref="BimSystem"/> the row belongs to.</param>
/// <param name="WbsNodeId">Id of the WBS node this row is classified under.</param>
/// <param name="PrezziarioCode">Resolved Prezziario item code.</param>
/// <param name="Description">Resolved Prezziario item description.</param>
/// <param name="Quantity">Primary quantity.</param>
/// <param name="UdM">Unit of measure of <see cref="Quantity"/>.</param>
/// <param name="UnitPrice">Unit rate from the Prezziario catalogue.</param>
/// <param name="TotalPrice">Quantity × UnitPrice.</param>
/// <param name="Source"><see cref="QuantitySource"/> of the quantity.</param>
/// <param name="HasDiscrepancy">True when the quantity is flagged as differing from the reference measurement.</param>
/// <param name="DiscrepancyPercent">Signed discrepancy percentage, when populated.</param>
/// <param name="VanoHandle">Optional — handle of the parent opening.</param>
/// <param name="VanoName">Optional — human-readable name of the parent opening.</param>
/// <param name="SecondaryQuantity">Optional — secondary quantity shown alongside the primary one.</param>
/// <param name="SecondaryUdM">Unit of measure for <see cref="SecondaryQuantity"/>.</param>
/// <param name="BindingId">Optional — external pay-item id.</param>
/// <param name="LevelName">Optional — level name.</param>
/// <param name="WbsNodeLabel">Optional — display label of the WBS node this row is classified under.</param>
public sealed record ComputeRow(
    string Handle,
    string LayerName,
    BimElementType ElementType,
    MepElementType? MepType,
    BimSystem System,
    string WbsNodeId,
    string PrezziarioCode,
    string Description,
    double Quantity,
    string UdM,
    decimal UnitPrice,
    decimal TotalPrice,
    QuantitySource Source,
    bool HasDiscrepancy,
    double? DiscrepancyPercent = null,
    string? VanoHandle = null,
    string? VanoName = null,
    double? SecondaryQuantity = null,
    string? SecondaryUdM = null,
    string? BindingId = null,
    string? LevelName = null,
    string? WbsNodeLabel = null)
{
    /// <summary>
    /// Returns a copy of this row with a new unit price and the total price recomputed from it.
    /// </summary>
    public ComputeRow WithUnitPrice(decimal newPrice) =>
        this with { UnitPrice = newPrice, TotalPrice = (decimal)Quantity * newPrice };
}
