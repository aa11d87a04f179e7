/*
 * Persists fixture work items in the drawing's named objects dictionary (NOD), one Xrecord per
 * item, keyed by the FXT_WI_ prefix plus the id's suffix. Every method works inside a transaction
 * the caller owns and neither starts nor commits it. Save turns an item into a fixed positional
 * list of typed values, and the load methods turn that list back into records. The write order in
 * BuildResultBuffer and the read indexes in ParseResultBuffer must therefore stay in step.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Modules.Fixture;

/// <summary>
/// Drawing-level persistent store of <see cref="FixtureWorkItem"/> records.
/// Uses <c>NOD</c> as the root dictionary and an <see cref="Xrecord"/> per item
/// (key = Id, data = list of TypedValues). Survives drawing save/reload.
/// </summary>
public static class FixtureRegistry
{
    /// <summary>Saves or updates an item in the drawing's NOD.</summary>
    public static void Save(Transaction tr, Database db, FixtureWorkItem item)
    {
        if (tr is null) throw new ArgumentNullException(nameof(tr));
        if (db is null) throw new ArgumentNullException(nameof(db));
        if (item is null) throw new ArgumentNullException(nameof(item));
        // Validation runs before the NOD is opened for write, so an invalid item throws
        // ArgumentException without touching the drawing.
        item.Validate();

        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
        // The key drops the id's first seven characters and adds the prefix back, so "fxt_wi_004"
        // and "FXT_WI_004" both map to "FXT_WI_004"; an id shorter than the prefix makes Substring
        // throw.
        var key = $"{FixtureConstants.NodWorkItemPrefix}{item.Id.Substring(FixtureConstants.NodWorkItemPrefix.Length)}";
        Xrecord xrec;
        // An existing key is updated in place instead of getting a second Xrecord.
        if (nod.Contains(key))
        {
            xrec = (Xrecord)tr.GetObject(nod.GetAt(key), OpenMode.ForWrite);
            xrec.Data = BuildResultBuffer(item);
        }
        else
        {
            xrec = new Xrecord { Data = BuildResultBuffer(item) };
            nod.SetAt(key, xrec);
            // Registering the new Xrecord with the transaction lets it be committed or rolled back
            // together with the caller's other changes.
            tr.AddNewlyCreatedDBObject(xrec, true);
        }
    }

    /// <summary>Reads all registered items in the drawing.</summary>
    public static IReadOnlyList<FixtureWorkItem> LoadAll(Transaction tr, Database db)
    {
        if (tr is null) throw new ArgumentNullException(nameof(tr));
        if (db is null) throw new ArgumentNullException(nameof(db));

        var result = new List<FixtureWorkItem>();
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        foreach (DBDictionaryEntry entry in nod)
        {
            // This prefix filter ignores case, as NextWorkItemId does, and skips every NOD entry
            // outside the key scheme.
            if (!entry.Key.StartsWith(FixtureConstants.NodWorkItemPrefix, StringComparison.OrdinalIgnoreCase))
                continue;
            try
            {
                // The cast throws if a matching key holds something other than an Xrecord; the
                // catch below handles that, and only this entry is lost.
                var xrec = (Xrecord)tr.GetObject(entry.Value, OpenMode.ForRead);
                var item = ParseResultBuffer(xrec.Data);
                // ParseResultBuffer returns null for short or mistyped data, so those entries are
                // dropped silently, without the warning.
                if (item is not null)
                    result.Add(item);
            }
            catch (Exception ex)
            {
                // One corrupted Xrecord should not break the whole module.
                var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                // With no active document the warning is not written anywhere.
                doc?.Editor.WriteMessage(
                    $"\n[Fixture] Warning: could not load work item '{entry.Key}': {ex.Message}");
            }
        }
        return result;
    }

    /// <summary>Loads a single item by id; returns <c>null</c> when not found.</summary>
    public static FixtureWorkItem? LoadById(Transaction tr, Database db, string id)
    {
        if (tr is null) throw new ArgumentNullException(nameof(tr));
        if (db is null) throw new ArgumentNullException(nameof(db));
        if (string.IsNullOrWhiteSpace(id)) return null;

        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        // Both a full key and a bare suffix are accepted, e.g. "004" becomes "FXT_WI_004"; this
        // check is case-sensitive, so "fxt_wi_004" becomes "FXT_WI_fxt_wi_004".
        var key = id.StartsWith(FixtureConstants.NodWorkItemPrefix) ? id : FixtureConstants.NodWorkItemPrefix + id;
        if (!nod.Contains(key)) return null;
        var xrec = (Xrecord)tr.GetObject(nod.GetAt(key), OpenMode.ForRead);
        return ParseResultBuffer(xrec.Data);
    }

    /// <summary>Deletes an item from the drawing's NOD.</summary>
    public static void Delete(Transaction tr, Database db, string id)
    {
        if (tr is null) throw new ArgumentNullException(nameof(tr));
        if (db is null) throw new ArgumentNullException(nameof(db));

        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
        var key = id.StartsWith(FixtureConstants.NodWorkItemPrefix) ? id : FixtureConstants.NodWorkItemPrefix + id;
        // Deleting an id that is not present does nothing and raises no error.
        if (!nod.Contains(key)) return;
        var xrec = (Xrecord)tr.GetObject(nod.GetAt(key), OpenMode.ForWrite);
        // The Xrecord is erased and its key removed, so a later LoadById for this id returns null.
        xrec.Erase();
        nod.Remove(key);
    }

    // ── Serialization to ResultBuffer ────────────────────────────────────

    private static ResultBuffer BuildResultBuffer(FixtureWorkItem item) => new(
        new TypedValue(1, item.Id),                 // string
        new TypedValue(1, item.Name),               // string
        new TypedValue(40, item.BaseZ),             // double
        new TypedValue(40, item.Thickness),         // double
        new TypedValue(1, item.IfcClass),           // string
        new TypedValue(1, string.Join(FixtureConstants.HandleSeparator.ToString(), item.SourceHandles)), // joined
        new TypedValue(40, item.TaperAngleDeg));    // double — taper

    /// <summary>
    /// Values are read by position: 0 id, 1 name, 2 BaseZ, 3 Thickness, 4 IfcClass, 5 joined
    /// handles, 6 optional taper.
    /// </summary>
    private static FixtureWorkItem? ParseResultBuffer(ResultBuffer? rb)
    {
        if (rb is null) return null;
        var arr = rb.AsArray();
        // Minimum: 6 positions (7th = taper added in extension).
        if (arr.Length < 6) return null;

        // Old items without taper (6 pos) get taper=0 → backward compat.
        try
        {
            var id = (string)arr[0].Value;
            var name = (string)arr[1].Value;
            var baseZ = (double)arr[2].Value;
            var thickness = (double)arr[3].Value;
            var ifcClass = (string)arr[4].Value;
            var handles = (string)arr[5].Value;
            // A record with exactly six values gets a taper of 0.0; a seventh value that is not a
            // double rejects the whole item.
            var taper = arr.Length > 6 ? (double)arr[6].Value : 0.0;
            // RemoveEmptyEntries turns "2A;;2B;" into ["2A","2B"] and an empty string into an
            // empty list.
            var handlesList = new List<string>(
                handles.Split(FixtureConstants.HandleSeparator, StringSplitOptions.RemoveEmptyEntries));

            // Loaded items are not validated, so one can have an empty handle list that Save would
            // reject.
            return new FixtureWorkItem(id, name, baseZ, thickness, ifcClass, handlesList, taper);
        }
        catch
        {
            // Any failed cast, such as a string where a double is expected, yields null instead of
            // an exception.
            return null;
        }
    }
}
