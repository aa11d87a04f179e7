namespace MelteRex.Core.BIM.Dimensioning;

/// <summary>
/// Parametri di input per la quotatura 3D BIM normativa.
/// Contiene sia i dati geometrici (selection, viewport, UCS) sia
/// i parametri di stile e sicurezza del pipeline.
/// </summary>
/// <param name="SelectionBox3D">Bounding box 3D della selezione in World WCS.</param>
/// <param name="UcsMatrix">Matrice di trasformazione tra WCS e UCS corrente.</param>
/// <param name="ViewDirection">Direzione di vista in UCS.</param>
/// <param name="ZPlane">
/// Piano Z di riferimento in UCS per la proiezione.
/// Se null, viene calcolato automaticamente.
/// </param>
/// <param name="Precision">Precisione dell'estrazione (Fast o Precise).</param>
/// <param name="Source">Origine dimensione.</param>
/// <param name="Hierarchy">Livelli di quotatura abilitati.</param>
/// <param name="BaseOffset">
/// Offset base L4 (catena).
/// Default: 800mm in unità drawing.
/// </param>
/// <param name="LayerSpacing">
/// Spaziatura tra livelli successivi.
/// Default: 600mm in unità drawing.
/// </param>
/// <param name="DimStyleName">Stile quota da applicare (es. "EVROTEC_DIM").</param>
/// <param name="DepthTolerance">
/// Tolleranza profondità per filtro entity fuori ZPlane.
/// Default: 500mm.
/// </param>
/// <param name="CullBackFaces">Culling facce: salta spigoli la cui normale punta il lato opposto.</param>
/// <param name="QuadrantMode">Modalità a quadranti.</param>
/// <param name="DimLayerSuffix">Suffisso layer quote, es. "3D".</param>
public sealed record BimDim3DParams(
    Autodesk.AutoCAD.DatabaseServices.Extents3d SelectionBox3D,
    Autodesk.AutoCAD.Geometry.Matrix3d UcsMatrix,
    Autodesk.AutoCAD.Geometry.Vector3d ViewDirection,
    double? ZPlane,
    Dim3DPrecision Precision,
    Dim3DSource Source,
    DimHierarchy Hierarchy,
    double BaseOffset,
    double LayerSpacing,
    string DimStyleName,
    double DepthTolerance,
    bool CullBackFaces,
    bool QuadrantMode,
    string DimLayerSuffix)
{
    /// <summary>
    /// Crea parametri di default con valori ragionevoli per drawing in mm.
    /// Usare come base e poi modificare solo le proprietà necessarie.
    /// </summary>
    /// <param name="db">Database AutoCAD corrente (per la conversione in unità drawing).</param>
    /// <param name="box3d">Bounding box 3D della selezione in WCS.</param>
    /// <param name="ucsMatrix">Matrice di trasformazione WCS→UCS.</param>
    /// <param name="viewDir">Direzione di vista in UCS.</param>
    public static BimDim3DParams CreateDefault(
        Autodesk.AutoCAD.DatabaseServices.Database db,
        Autodesk.AutoCAD.DatabaseServices.Extents3d box3d,
        Autodesk.AutoCAD.Geometry.Matrix3d ucsMatrix,
        Autodesk.AutoCAD.Geometry.Vector3d viewDir)
    {
        // The three lengths are given in millimetres and converted with
        // BimUnitConverter.ToDrawingUnits, so the same defaults apply whatever units the database
        // uses. For a millimetre drawing the derived offsets are L4 = 800, L3 = 800 + 600 = 1400
        // and L1 = 800 + 2 × 600 = 2000, so each hierarchy level lies one LayerSpacing further
        // from the object. ZPlane is left null here. Precision starts at Fast, and back-face
        // culling and quadrant mode start enabled. The style name and layer suffix are fixed
        // strings with no unit conversion. Because this is a positional record, callers should
        // adjust single values with a with-expression on the returned instance. That keeps the
        // converted lengths intact.
        return new BimDim3DParams(
            SelectionBox3D: box3d,
            UcsMatrix: ucsMatrix,
            ViewDirection: viewDir,
            ZPlane: null,
            Precision: Dim3DPrecision.Fast,
            Source: Dim3DSource.Auto,
            Hierarchy: DimHierarchy.Default,
            BaseOffset: BimUnitConverter.ToDrawingUnits(db, 800.0),
            LayerSpacing: BimUnitConverter.ToDrawingUnits(db, 600.0),
            DimStyleName: "EVROTEC_DIM",
            DepthTolerance: BimUnitConverter.ToDrawingUnits(db, 500.0),
            CullBackFaces: true,
            QuadrantMode: true,
            DimLayerSuffix: "3D");
    }

    // ═══════════════════════════════════════════════════════════════════════
    // COMPUTED PROPERTIES
    // ═══════════════════════════════════════════════════════════════════════

    /// <summary>Offset per il livello L4 (catena, più vicino all'oggetto).</summary>
    public double OffsetL4 => BaseOffset;

    /// <summary>Offset per il livello L3 (misure intermedie).</summary>
    public double OffsetL3 => BaseOffset + LayerSpacing;

    /// <summary>Offset per il livello L1 (overall).</summary>
    public double OffsetL1 => BaseOffset + 2.0 * LayerSpacing;

    /// <summary>Verifica se un livello è abilitato nell'hierarchy.</summary>
    public bool IsEnabled(DimHierarchy level) => (Hierarchy & level) != 0;

    /// <summary>
    /// Trasforma da WCS a UCS applicando UcsMatrix.
    /// </summary>
    public Autodesk.AutoCAD.Geometry.Point3d ToUcs(Autodesk.AutoCAD.Geometry.Point3d wcsPoint)
        => wcsPoint.TransformBy(UcsMatrix);

    /// <summary>
    /// Trasforma da UCS a WCS.
    /// </summary>
    public Autodesk.AutoCAD.Geometry.Point3d ToWcs(Autodesk.AutoCAD.Geometry.Point3d ucsPoint)
        => ucsPoint.TransformBy(UcsMatrix.Inverse());
}
