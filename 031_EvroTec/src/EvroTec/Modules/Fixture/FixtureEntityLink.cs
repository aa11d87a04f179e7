using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Modules.Fixture;

/// <summary>
/// Link between a source polyline and its <c>WorkItemId</c>.
/// Implementation: extension dictionary on the entity with key
/// <c>FXT_LINK</c> pointing at Xrecord with a string value.
/// </summary>
public static class FixtureEntityLink
{
    /// <summary>Writes a link from the entity to the work item id. Overwrites an existing one.</summary>
    public static void Write(Transaction tr, ObjectId entityId, string workItemId)
    {
        if (tr is null) throw new ArgumentNullException(nameof(tr));
        // A blank id throws ArgumentNullException, not ArgumentException, including for
        // whitespace.
        if (string.IsNullOrWhiteSpace(workItemId)) throw new ArgumentNullException(nameof(workItemId));

        var ent = (Entity)tr.GetObject(entityId, OpenMode.ForWrite);
        // Called unconditionally; the extension dictionary is only opened after it is sure to
        // exist.
        ent.CreateExtensionDictionary();
        var extDict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForWrite);
        var rb = new ResultBuffer(new TypedValue(1, workItemId));
        // Replacing Data keeps one link per entity: a second Write re-points it to the new id.
        if (extDict.Contains(FixtureConstants.EntityLinkKey))
        {
            var existing = (Xrecord)tr.GetObject(extDict.GetAt(FixtureConstants.EntityLinkKey), OpenMode.ForWrite);
            existing.Data = rb;
        }
        else
        {
            var xrec = new Xrecord { Data = rb };
            extDict.SetAt(FixtureConstants.EntityLinkKey, xrec);
            tr.AddNewlyCreatedDBObject(xrec, true);
        }
    }

    /// <summary>Reads the work item id from an entity; <c>null</c> when no link exists.</summary>
    public static string? Read(Transaction tr, ObjectId entityId)
    {
        if (tr is null) throw new ArgumentNullException(nameof(tr));
        var ent = (Entity)tr.GetObject(entityId, OpenMode.ForRead);
        // Entities never linked have no extension dictionary, so this returns null without opening
        // one.
        if (ent.ExtensionDictionary.IsNull) return null;
        var extDict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
        if (!extDict.Contains(FixtureConstants.EntityLinkKey)) return null;
        var xrec = (Xrecord)tr.GetObject(extDict.GetAt(FixtureConstants.EntityLinkKey), OpenMode.ForRead);
        var data = xrec.Data?.AsArray();
        if (data is null || data.Length == 0) return null;
        // Only the first value is read; a non-string first value also yields null.
        return data[0].Value as string;
    }
}
