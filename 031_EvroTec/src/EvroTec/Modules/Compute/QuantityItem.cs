using System.Runtime.CompilerServices;

namespace EvroTec.Modules.Compute;

/// <summary>
/// Output unit of every extraction pass.
///
/// One QuantityItem = one billable measurement from one BIM element.
///
/// Immutable by convention — built once during emission, never mutated.
/// Initial values set through the constructor; all fields are init-only.
///
/// Dependency: none (primitive value object).
/// </summary>
public sealed record QuantityItem
{
    /// <summary>
    /// The constructor stores every argument as given and checks nothing, so callers must enforce
    /// the pairings: MepType only when ElementType is Mep, and SecondaryUdM only when
    /// SecondaryQuantity is set. The last three parameters are optional, so existing call sites can
    /// omit them and get null.
    /// </summary>
    public QuantityItem(
        string Handle,
        string LayerName,
        BimElementType ElementType,
        MepElementType? MepType,
        BimSystem System,
        double Quantity,
        string UdM,
        double? SecondaryQuantity,
        string? SecondaryUdM,
        string? PrezziarioCode,
        string? WbsNodeId,
        string? VanoHandle,
        string? VanoName,
        decimal? UnitPriceOverride = null,
        string? BindingId = null,
        string? LevelName = null)
    {
        // Assignments use this. because the parameters are PascalCase and would otherwise shadow
        // the properties of the same name.
        this.Handle = Handle;
        this.LayerName = LayerName;
        this.ElementType = ElementType;
        this.MepType = MepType;
        this.System = System;
        this.Quantity = Quantity;
        this.UdM = UdM;
        this.SecondaryQuantity = SecondaryQuantity;
        this.SecondaryUdM = SecondaryUdM;
        this.PrezziarioCode = PrezziarioCode;
        this.WbsNodeId = WbsNodeId;
        this.VanoHandle = VanoHandle;
        this.VanoName = VanoName;
        this.UnitPriceOverride = UnitPriceOverride;
        this.BindingId = BindingId;
        this.LevelName = LevelName;
    }

    /// <summary>Stable identifier of the originating entity (CAD handle or IFC GlobalId).</summary>
    public string Handle { get; init; }

    /// <summary>Human-readable layer name as it appears in the host CAD.</summary>
    public string LayerName { get; init; }

    /// <summary>Architectural class.</summary>
    public BimElementType ElementType { get; init; }

    /// <summary>MEP class when ElementType == Mep; null otherwise.</summary>
    public MepElementType? MepType { get; init; }

    /// <summary>Disciplinary system attribution. Usually Architectural.</summary>
    public BimSystem System { get; init; }

    /// <summary>Billing unit quantity (length / area / volume per UdM).</summary>
    public double Quantity { get; init; }

    /// <summary>Billing unit (M, M2, M3, KG, CAD).</summary>
    public string UdM { get; init; }

    /// <summary>
    /// Secondary billing scalar — e.g. net surface area for a door. Null when not applicable.
    /// </summary>
    public double? SecondaryQuantity { get; init; }

    /// <summary>Label of SecondaryQuantity. Null when SecondaryQuantity is null.</summary>
    public string? SecondaryUdM { get; init; }

    /// <summary>
    /// Prezzario code this item resolves to.
    /// </summary>
    public string? PrezziarioCode { get; init; }

    /// <summary>
    /// WBS node id this item is bound to.
    /// </summary>
    public string? WbsNodeId { get; init; }

    /// <summary>
    /// The BimVano this element belongs to.
    /// Null for elements not inside any vano.
    /// </summary>
    public string? VanoHandle { get; init; }

    /// <summary>
    /// The Name of the parent BimVano. Null when not in a vano.
    /// </summary>
    public string? VanoName { get; init; }

    /// <summary>
    /// Optional per-row price override. Null means use the prezzario
    /// default for the item's code.
    /// </summary>
    public decimal? UnitPriceOverride { get; init; }

    /// <summary>
    /// Stable identity of the originating binding (e.g. "ifcdoor_rt_c_1234").
    /// Null for legacy paths.
    /// </summary>
    public string? BindingId { get; init; }

    /// <summary>
    /// Level name / floor label from the IFC spatial container (e.g. "P1", "PT").
    /// Null for CAD drawings or elements without level containment.
    /// </summary>
    public string? LevelName { get; init; }

    /// <summary>
    /// The parameter order must stay identical to the constructor so positional deconstruction
    /// lines up with construction. Reordering either one silently swaps same-typed strings such as
    /// VanoHandle and VanoName.
    /// </summary>
    public void Deconstruct(
        out string Handle,
        out string LayerName,
        out BimElementType ElementType,
        out MepElementType? MepType,
        out BimSystem System,
        out double Quantity,
        out string UdM,
        out double? SecondaryQuantity,
        out string? SecondaryUdM,
        out string? PrezziarioCode,
        out string? WbsNodeId,
        out string? VanoHandle,
        out string? VanoName,
        out decimal? UnitPriceOverride,
        out string? BindingId,
        out string? LevelName)
    {
        // All sixteen values are copied out as stored, with no defaults applied, so nulls in the
        // optional fields reach the caller unchanged.
        Handle = this.Handle;
        LayerName = this.LayerName;
        ElementType = this.ElementType;
        MepType = this.MepType;
        System = this.System;
        Quantity = this.Quantity;
        UdM = this.UdM;
        SecondaryQuantity = this.SecondaryQuantity;
        SecondaryUdM = this.SecondaryUdM;
        PrezziarioCode = this.PrezziarioCode;
        WbsNodeId = this.WbsNodeId;
        VanoHandle = this.VanoHandle;
        VanoName = this.VanoName;
        UnitPriceOverride = this.UnitPriceOverride;
        BindingId = this.BindingId;
        LevelName = this.LevelName;
    }
}
