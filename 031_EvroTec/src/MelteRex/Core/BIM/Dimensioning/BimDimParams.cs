using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace MelteRex.Core.BIM.Dimensioning;

/// <summary>
/// Parametri di input per il motore di quotatura BIM.
/// Immutabile.
/// </summary>
public sealed record BimDimParams(
    Extents2d  SelectionBox,
    DimHierarchy Hierarchy,
    double     BaseOffset,        // unità di disegno — distanza L4 dall'edificio
    double     LayerSpacing,       // unità di disegno — distanza tra le catene concentriche
    string     DimStyleName,
    bool       IncludeOpenings,
    bool       IncludeGrid,
    bool       IncludeStructural,
    string?    WallLayerFilter,    // null = tutti i layer
    bool       QuadrantMode,
    Point2d?   DimensioningCenter)
{
    /// <summary>
    /// Defaults are 800 mm and 600 mm converted through the drawing's INSUNITS; in a metre drawing
    /// that gives BaseOffset 0.8 and LayerSpacing 0.6.
    /// </summary>
    public static BimDimParams CreateDefault(Database db, Extents2d box,
        string? wallLayer = null) =>
        new(box, DimHierarchy.Default,
            BimUnitConverter.ToDrawingUnits(db, 800),
            BimUnitConverter.ToDrawingUnits(db, 600),
            "EVROTEC_DIM", true, false, false, wallLayer, true, null);

    // --- Posizioni offset derivate (unità di disegno) ----------------------
    // L4 = bordo esterno (BaseOffset più lontano)
    public double OffsetL4 => BaseOffset;
    /// <summary>
    /// Each level sits one LayerSpacing further out: with 0.8 and 0.6, L4 = 0.8, L3 = 1.4, L1 =
    /// 2.0.
    /// </summary>
    public double OffsetL3 => BaseOffset + LayerSpacing;
    public double OffsetL1 => BaseOffset + 2 * LayerSpacing;

    /// <summary>
    /// Hierarchy is a flag set, so several levels can be enabled at once; a zero level always reads
    /// as disabled.
    /// </summary>
    public bool IsEnabled(DimHierarchy level) =>
        (Hierarchy & level) != 0;
}
