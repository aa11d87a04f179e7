namespace EvroTec.Modules.Compute;

/// <summary>
/// Per-entity vano assignment.
///
/// For each BIM entity, identifies which vano it belongs to.
///
/// Callers use this to enrich QuantityItem records or to produce
/// per-vano subtotals.
/// </summary>
public sealed record VanoContainment
{
    /// <summary>
    /// There is one record per entity-to-vano pairing. Nothing here prevents duplicate EntityHandle
    /// entries across records, so consumers building a lookup must decide how to handle repeats.
    /// </summary>
    public VanoContainment(
        string EntityHandle,
        string VanoHandle,
        string VanoName)
    {
        // VanoName is a copy, not a reference to the BimVano. Renaming a vano does not update
        // existing containment records.
        this.EntityHandle = EntityHandle;
        this.VanoHandle = VanoHandle;
        this.VanoName = VanoName;
    }

    /// <summary>The BIM entity (QuantityItem.Handle).</summary>
    public string EntityHandle { get; init; }

    /// <summary>The vano this entity is contained in.</summary>
    public string VanoHandle { get; init; }

    /// <summary>Vano display name (e.g. "PT01 — Cucina/Soggiorno").</summary>
    public string VanoName { get; init; }

    /// <summary>
    /// The out order matches the constructor: entity handle, vano handle, vano name.
    /// </summary>
    public void Deconstruct(
        out string EntityHandle,
        out string VanoHandle,
        out string VanoName)
    {
        EntityHandle = this.EntityHandle;
        VanoHandle = this.VanoHandle;
        VanoName = this.VanoName;
    }
}
