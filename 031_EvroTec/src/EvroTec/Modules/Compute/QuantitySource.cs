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
}
