namespace EvroTec.Modules.Compute;

/// <summary>
/// Specifies which quantity value is used for downstream operations
/// when a 2D/3D mismatch is detected.
/// </summary>
public enum QuantitySource
{
    /// <summary>
    /// Use the value from the 2D AutoCAD entity (polyline).
    /// </summary>
    Prefer2D,

    /// <summary>
    /// Use the value measured from the 3D IFC element.
    /// Preferred when the 2D entity is missing or known to be incorrect.
    /// </summary>
    Prefer3D,

    /// <summary>Quantity read from the 2D tag (polyline) only.</summary>
    Tag2D,

    /// <summary>Quantity measured on the 3D solid only.</summary>
    Solid3D,

    /// <summary>2D quantity checked against the 3D solid; the 3D value is kept.</summary>
    Reconciled,
}
