using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Modules.Sweep;

/// <summary>
/// One persisted sweep work item — the in-memory image of an XRecord
/// stored inside the drawing's named-object dictionary under the key
/// <c>SWP_WI_{guid}</c>.  Holds just what's needed to replay the operation
/// (handles for path and section) plus the IFC class hint.
///
/// XRecord data slots:
///   1 : Id                 (string)  "SWP_WI_{guid}"
///   2 : Name               (string)
///   3 : OffsetZ            (real)
///   4 : PathHandle         (string)  handle of the path
///   5 : SectionHandle      (string)  handle of the section
///   6 : IfcClass           (string)
/// </summary>
public sealed record SweepWorkItem
{
    public string Id { get; init; }
    public string Name { get; init; }
    public double OffsetZ { get; init; }
    public string PathHandle { get; init; }
    public string SectionHandle { get; init; }
    public string IfcClass { get; init; }

    public SweepWorkItem(string Id, string Name, double OffsetZ,
                         string PathHandle, string SectionHandle, string IfcClass)
    {
        this.Id            = Id;
        this.Name          = Name;
        this.OffsetZ       = OffsetZ;
        this.PathHandle    = PathHandle;
        this.SectionHandle = SectionHandle;
        this.IfcClass      = IfcClass;
    }

    /// <summary>
    /// Throws when the static contract is broken — no empty fields.
    /// Called by SweepRegistry.Save before persisting.
    /// </summary>
    public void Validate()
    {
        if (string.IsNullOrWhiteSpace(Id))            throw new ArgumentException("WorkItem Id cannot be empty.", nameof(Id));
        if (string.IsNullOrWhiteSpace(Name))          throw new ArgumentException("WorkItem Name cannot be empty.", nameof(Name));
        if (string.IsNullOrWhiteSpace(PathHandle))    throw new ArgumentException("PathHandle cannot be empty.", nameof(PathHandle));
        if (string.IsNullOrWhiteSpace(SectionHandle)) throw new ArgumentException("SectionHandle cannot be empty.", nameof(SectionHandle));
    }

    public void Deconstruct(out string Id, out string Name, out double OffsetZ,
                            out string PathHandle, out string SectionHandle, out string IfcClass)
    {
        Id            = this.Id;
        Name          = this.Name;
        OffsetZ       = this.OffsetZ;
        PathHandle    = this.PathHandle;
        SectionHandle = this.SectionHandle;
        IfcClass      = this.IfcClass;
    }
}

/// <summary>
/// CRUD on SweepWorkItem XRecords stored inside the drawing's
/// named-object dictionary.  All operations are transaction-scoped.
/// </summary>
public static class SweepRegistry
{
    /// <summary>Save (insert or replace) the supplied work-item.  If an entry
    /// with the same Id already exists, its XRecord is overwritten in place.</summary>
    public static void Save(Transaction tr, Database db, SweepWorkItem item)
    {
        if (tr is null)   throw new ArgumentNullException(nameof(tr));
        if (db is null)   throw new ArgumentNullException(nameof(db));
        if (item is null) throw new ArgumentNullException(nameof(item));

        item.Validate();

        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
        // Save builds the key the same way as LoadById and Delete: Id is used as is when it
        // already starts with "SWP_WI_", otherwise the prefix is added.
        string key = item.Id.StartsWith("SWP_WI_") ? item.Id : "SWP_WI_" + item.Id;
        Xrecord xr;

        // An existing key is updated rather than re-added, because SetAt on an existing key would
        // swap in a new XRecord object and drop the old one's handle.
        if (nod.Contains(key))
        {
            // Replace in place — keeps the same owner / handle.
            xr = (Xrecord)tr.GetObject(nod.GetAt(key), OpenMode.ForWrite);
            xr.Data = BuildResultBuffer(item);
            return;
        }

        // A new XRecord must be added to the dictionary before AddNewlyCreatedDBObject, so it has
        // an owner when the transaction registers it.
        xr = new Xrecord { Data = BuildResultBuffer(item) };
        nod.SetAt(key, xr);
        tr.AddNewlyCreatedDBObject(xr, true);
    }

    /// <summary>Load every work item currently known to the drawing.  Best
    /// effort — entries with malformed data are skipped.</summary>
    public static System.Collections.Generic.IReadOnlyList<SweepWorkItem> LoadAll(Transaction tr, Database db)
    {
        if (tr is null) throw new ArgumentNullException(nameof(tr));
        if (db is null) throw new ArgumentNullException(nameof(db));

        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        var result = new System.Collections.Generic.List<SweepWorkItem>();
        foreach (DBDictionaryEntry entry in nod)
        {
            // The prefix match here ignores case, while LoadById and Delete compare it with case,
            // so a key like "swp_wi_x" is listed here but can't be found by its Id there.
            if (!entry.Key.StartsWith("SWP_WI_", StringComparison.OrdinalIgnoreCase)) continue;
            try
            {
                // Each entry is read in its own try, so one bad record is reported and skipped and
                // the rest still load.
                var xr = (Xrecord)tr.GetObject(entry.Value, OpenMode.ForRead);
                var item = ParseResultBuffer(xr.Data);
                if (item is not null) result.Add(item);
            }
            catch (Exception ex)
            {
                // The editor may be missing when no document is active, and the warning is then
                // dropped without a message.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor
                    .WriteMessage($"\n[Sweep] Warning: could not load '{entry.Key}': {ex.Message}");
            }
        }
        return result;
    }

    /// <summary>Load the work item with the given Id, or null when no such entry.</summary>
    public static SweepWorkItem LoadById(Transaction tr, Database db, string id)
    {
        if (tr is null) throw new ArgumentNullException(nameof(tr));
        if (db is null) throw new ArgumentNullException(nameof(db));
        // A blank id returns null rather than throwing, matching the "no such entry" result.
        if (string.IsNullOrWhiteSpace(id)) return null;

        // An Id may be passed with or without the prefix; "abc" and "SWP_WI_abc" both look up
        // "SWP_WI_abc".
        string key = id.StartsWith("SWP_WI_") ? id : "SWP_WI_" + id;
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        if (!nod.Contains(key)) return null;

        var xr = (Xrecord)tr.GetObject(nod.GetAt(key), OpenMode.ForRead);
        return ParseResultBuffer(xr.Data);
    }

    /// <summary>Erase the XRecord for the specified work item (no-op when
    /// missing).  Caller is responsible for cleaning up the solid itself.</summary>
    public static void Delete(Transaction tr, Database db, string id)
    {
        if (tr is null) throw new ArgumentNullException(nameof(tr));
        if (db is null) throw new ArgumentNullException(nameof(db));

        // id isn't checked for null, so a null id throws here, unlike in LoadById.
        string key = id.StartsWith("SWP_WI_") ? id : "SWP_WI_" + id;
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
        if (!nod.Contains(key)) return;

        var xr = (Xrecord)tr.GetObject(nod.GetAt(key), OpenMode.ForWrite);
        // The XRecord is erased and also removed from the dictionary, so the key is gone at once
        // and a later Save with the same Id creates a fresh entry.
        xr.Erase();
        nod.Remove(key);
    }

    // ------------------------------------------------------------------

    private static ResultBuffer BuildResultBuffer(SweepWorkItem i) => new(
        new TypedValue(1, i.Id),
        new TypedValue(1, i.Name),
        new TypedValue(40, i.OffsetZ),
        new TypedValue(1, i.PathHandle),
        new TypedValue(1, i.SectionHandle),
        new TypedValue(1, i.IfcClass));

    private static SweepWorkItem ParseResultBuffer(ResultBuffer rb)
    {
        if (rb is null) return null;
        var arr = rb.AsArray();
        // Records shorter than six slots are treated as malformed; any extra slots past six are
        // ignored.
        if (arr.Length < 6) return null;
        try
        {
            // Slot order has to match BuildResultBuffer exactly; a TypedValue of the wrong type
            // makes the cast throw, and that is turned into null below.
            return new SweepWorkItem(
                Id:            (string)arr[0].Value,
                Name:          (string)arr[1].Value,
                OffsetZ:       (double)arr[2].Value,
                PathHandle:    (string)arr[3].Value,
                SectionHandle: (string)arr[4].Value,
                IfcClass:      (string)arr[5].Value);
        }
        catch { return null; }
    }
}
