using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace EvroTec.Modules.Fixture;

/// <summary>
/// Fixture module constants: layer suffixes, dictionary keys, xdata markers,
/// BIM tag values, IFC defaults.
/// </summary>
public static class FixtureConstants
{
    // ── Layer suffix ──────────────────────────────────────────────────────
    /// <summary>
    /// Layer name suffix applied to all 3D outputs of the module (e.g.
    /// <c>"Foundation_FXT3D"</c>, <c>"AC-WALL-FIRE_FXT3D"</c>).
    /// </summary>
    public const string LayerSuffix3D = "_FXT3D";

    // ── Dictionary ────────────────────────────────────────────────────────
    /// <summary>Prefix of NOD entries holding work items: <c>FXT_WI_001</c>, …</summary>
    public const string NodWorkItemPrefix = "FXT_WI_";

    // ── XDATA ─────────────────────────────────────────────────────────────
    /// <summary>XDATA marker on source entities: <c>"FXT_LINK" workItemId</c>.</summary>
    public const string EntityLinkKey = "FXT_LINK";

    /// <summary>XDATA marker on generated solids: <c>"BIM_TAG" Fixture</c>.</summary>
    public const string BimTagKey = "BIM_TAG";

    // ── IFC ───────────────────────────────────────────────────────────────
    /// <summary>
    /// Default IFC class assigned to fixture work items. Fixture objects use
    /// <c>IfcBuildingElementProxy</c> — the neutral IFC class for objects which do not map cleanly to IfcWall / IfcSlab / IfcRailing.
    /// </summary>
    public const string DefaultIfcClass = "IfcBuildingElementProxy";

    /// <summary>Value of <c>BIM_ELEMENT_TYPE</c> for generated solids.</summary>
    public const string BimElementType = "Fixture";

    // ── Limits ────────────────────────────────────────────────────────────
    /// <summary>Separator for the source-handles list in the work-item XRecord.</summary>
    public const char HandleSeparator = ';';

    /// <summary>Maximum |taper angle| in degrees (tan(44°) ≈ 0.966).</summary>
    public const double TaperMaxDeg = 44.0;

    /// <summary>Default taper value — 0° = classic prism.</summary>
    public const double TaperDefaultDeg = 0.0;

    /// <summary>
    /// Finds the next free work-item id by scanning NOD for the suffix
    /// <c>FXT_WI_NNN</c> and returning <c>max+1</c>.
    /// </summary>
    public static string NextWorkItemId(Database db)
    {
        // Scans only entries whose key starts with the prefix; a key whose suffix is not an
        // integer (e.g. FXT_WI_ABC) is skipped rather than counted.
        if (db is null) throw new ArgumentNullException(nameof(db));

        // Starts at 0 so an empty NOD yields FXT_WI_001; ids are max+1, so a gap left by a deleted
        // item is never reused.
        int max = 0;
        // Uses its own transaction; calling this while another transaction on the same database is
        // open nests this one inside it.
        using var tr = db.TransactionManager.StartTransaction();
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        foreach (DBDictionaryEntry e in nod)
        {
            if (!e.Key.StartsWith(NodWorkItemPrefix, StringComparison.OrdinalIgnoreCase))
                continue;
            if (int.TryParse(e.Key.Substring(NodWorkItemPrefix.Length), out var n) && n > max)
                max = n;
        }
        // Read-only, but committing is cheaper than aborting for a read transaction and changes
        // nothing.
        tr.Commit();
        // D3 pads to at least three digits: max 7 gives FXT_WI_008, while max 999 gives
        // FXT_WI_1000 with no truncation.
        return $"{NodWorkItemPrefix}{(max + 1):D3}";
    }
}
