namespace EvroTec.Core.BIM.Commands;

/// <summary>Input parameters for the main WALL pipeline command.</summary>
public sealed record WallParams
{
    /// <summary>
    /// Layer that holds the construction-contact polylines.
    /// </summary>
    public required string SourceLayer { get; init; }

    /// <summary>
    /// When <c>false</c> (default) the command delegates to <c>WallUpt</c> and
    /// only regenerates wall entities whose profile has changed or is missing.
    /// When <c>true</c> the full pipeline always runs and updates CSV, Ifc, and
    /// the AutoCAD catalog — typically used by the RECIFC recovery command and
    /// imported Ifc files to force a complete refresh.
    /// </summary>
    public bool ForceFullRegen { get; init; }

    /// <summary>Creates a <see cref="WallParams"/> instance from the active document's current layer.</summary>
    /// <param name="doc">Active AutoCAD document.</param>
    /// <returns>A new <see cref="WallParams"/> with <see cref="SourceLayer"/> set to the current layer name.</returns>
    public static WallParams FromCurrentLayer(
        Autodesk.AutoCAD.ApplicationServices.Document doc)
    {
        // An open-close transaction reads the layer record without the undo bookkeeping of a
        // regular transaction, which is enough for a single read-only lookup.
        using var tr = doc.Database.TransactionManager.StartOpenCloseTransaction();
        // Clayer is the ObjectId of the current layer, so it must be resolved to its
        // LayerTableRecord to get a name that later layer filters can compare against.
        string layerName = ((Autodesk.AutoCAD.DatabaseServices.LayerTableRecord)
            tr.GetObject(doc.Database.Clayer, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)).Name;
        // Committing a read-only transaction changes nothing, but it closes the record explicitly
        // instead of relying on disposal.
        tr.Commit();
        return new WallParams { SourceLayer = layerName };
    }

    /// <summary>
    /// Creates a <see cref="WallParams"/> instance for RECIFC recovery mode.
    /// Uses the current active layer and enables <see cref="ForceFullRegen"/>,
    /// bypassing the WallUpt change-detection so the full pipeline
    /// (CSV + Ifc + AutoCAD catalog) always runs.
    /// </summary>
    /// <param name="doc">Active AutoCAD document.</param>
    /// <returns>A <see cref="WallParams"/> with <see cref="ForceFullRegen"/> <c>true</c>.</returns>
    public static WallParams ForceFromCurrentLayer(
        Autodesk.AutoCAD.ApplicationServices.Document doc)
    {
        // Same lookup as FromCurrentLayer, so both factories always pick the same source layer.
        using var tr = doc.Database.TransactionManager.StartOpenCloseTransaction();
        string layerName = ((Autodesk.AutoCAD.DatabaseServices.LayerTableRecord)
            tr.GetObject(doc.Database.Clayer, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)).Name;
        tr.Commit();
        // Only this factory sets ForceFullRegen, so every other caller keeps the default
        // change-detection path.
        return new WallParams { SourceLayer = layerName, ForceFullRegen = true };
    }
}
