using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Core.BIM.Commands;

/// <summary>Input parameters for the WALL_EXTEND_ROOF command.</summary>
public sealed record WallExtendRoofParams
{
    /// <summary>
    /// ObjectId of the roof (belt, single-slope, double-slope, or composite)
    /// against which walls will be extended.
    /// Must be current on a Layout tab when the command executes.
    /// </summary>
    public required ObjectId RoofEntityId { get; init; }

    /// <summary>
    /// Layer whose block references are candidates for extension
    /// (filtered by block name prefix "BWID").
    /// </summary>
    public required string SourceLayer { get; init; }

    /// <summary>
    /// Builds a <see cref="WallExtendRoofParams"/> using the active document's current layer.
    /// </summary>
    /// <param name="doc">Active AutoCAD document.</param>
    public static WallExtendRoofParams FromCurrentLayer(Document doc)
    {
        using var tr = doc.Database.TransactionManager.StartOpenCloseTransaction();
        // The layer is captured once here, so later changes to the current layer do not change
        // which walls this command reads.
        string layerName = ((LayerTableRecord)tr.GetObject(doc.Database.Clayer, OpenMode.ForRead)).Name;
        tr.Commit();
        // RoofEntityId starts as ObjectId.Null and must be replaced with a real roof id before the
        // command can use it.
        return new WallExtendRoofParams { RoofEntityId = ObjectId.Null, SourceLayer = layerName };
    }
}
