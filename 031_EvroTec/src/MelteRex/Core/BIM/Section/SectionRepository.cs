/*
 * Stores section models as Xrecords in the named objects dictionary, under the path
 * MelteRex_BIM_Data → BIM_SECTIONS → section name, using SectionModel's ResultBuffer format. Reads
 * run in their own open-close transactions and commit them; Save and Delete work inside the
 * caller's transaction and leave committing to it. A missing dictionary is treated as having no
 * sections, not as an error.
 */
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace MelteRex.Core.BIM.Section;

public static class SectionRepository
{
    private const string BimDataKey = "MelteRex_BIM_Data";
    private const string SectionsGroup = "BIM_SECTIONS";

    public static List<SectionModel> LoadAll(Database db)
    {
        var list = new List<SectionModel>();
        using var oc = db.TransactionManager.StartOpenCloseTransaction();

        var nod = (DBDictionary)oc.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        if (!nod.Contains(BimDataKey)) { oc.Commit(); return list; }

        var bimDict = (DBDictionary)oc.GetObject(nod.GetAt(BimDataKey), OpenMode.ForRead);
        if (!bimDict.Contains(SectionsGroup)) { oc.Commit(); return list; }

        var secDict = (DBDictionary)oc.GetObject(bimDict.GetAt(SectionsGroup), OpenMode.ForRead);
        // Entries that are not Xrecords, have no data or fail to decode are skipped, so the list
        // holds only readable sections.
        foreach (DictionaryEntry entry in secDict)
        {
            var xrec = oc.GetObject((ObjectId)entry.Value, OpenMode.ForRead) as Xrecord;
            if (xrec?.Data == null) continue;
            var model = SectionModel.FromResultBuffer(xrec.Data);
            if (model != null) list.Add(model);
        }

        oc.Commit();
        return list;
    }

    public static SectionModel? LoadByName(Database db, string name)
    {
        using var oc = db.TransactionManager.StartOpenCloseTransaction();
        var xrec = FindXrecord(oc, db, name, write: false);
        // The model is null when the record is absent or its data cannot be decoded.
        var model = xrec != null ? SectionModel.FromResultBuffer(xrec.Data) : null;
        oc.Commit();
        // The Xrecord's data is read before the transaction is committed.
        return model;
    }

    /// <summary>
    /// Records are keyed by model.Name and overwritten whole, and missing dictionaries are created
    /// as needed. A model saved under a new name gets a second record while the old one stays.
    /// </summary>
    public static void Save(Transaction tr, Database db, SectionModel model)
    {
        var xrec = EnsureXrecord(tr, db, model.Name);
        xrec.Data = model.ToResultBuffer();
    }

    /// <summary>
    /// Does nothing if any level of the path or the named record is missing.
    /// </summary>
    public static void Delete(Transaction tr, Database db, string name)
    {
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        if (!nod.Contains(BimDataKey)) return;
        var bimDict = (DBDictionary)tr.GetObject(nod.GetAt(BimDataKey), OpenMode.ForRead);
        if (!bimDict.Contains(SectionsGroup)) return;
        var secDict = (DBDictionary)tr.GetObject(bimDict.GetAt(SectionsGroup), OpenMode.ForWrite);
        if (secDict.Contains(name)) secDict.Remove(name);
    }

    /// <summary>
    /// Walks the three dictionary levels read-only and opens only the final Xrecord in the
    /// requested mode; returns null when any level is missing.
    /// </summary>
    private static Xrecord? FindXrecord(Transaction tr, Database db, string name, bool write)
    {
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        if (!nod.Contains(BimDataKey)) return null;
        var bimDict = (DBDictionary)tr.GetObject(nod.GetAt(BimDataKey), OpenMode.ForRead);
        if (!bimDict.Contains(SectionsGroup)) return null;
        var secDict = (DBDictionary)tr.GetObject(bimDict.GetAt(SectionsGroup), OpenMode.ForRead);
        if (!secDict.Contains(name)) return null;
        return (Xrecord)tr.GetObject(secDict.GetAt(name), write ? OpenMode.ForWrite : OpenMode.ForRead);
    }

    private static Xrecord EnsureXrecord(Transaction tr, Database db, string name)
    {
        // The parent must already be open for write: the NOD is opened that way below, and each
        // dictionary this returns is also open for write.
        DBDictionary GetOrCreate(DBDictionary parent, string key)
        {
            if (parent.Contains(key))
                return (DBDictionary)tr.GetObject(parent.GetAt(key), OpenMode.ForWrite);
            var d = new DBDictionary();
            parent.SetAt(key, d);
            tr.AddNewlyCreatedDBObject(d, true);
            return d;
        }

        var nod     = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
        var bimDict = GetOrCreate(nod, BimDataKey);
        var secDict = GetOrCreate(bimDict, SectionsGroup);

        // The record is returned open for write, whether it already existed or is new.
        if (secDict.Contains(name))
            return (Xrecord)tr.GetObject(secDict.GetAt(name), OpenMode.ForWrite);

        var xrec = new Xrecord();
        secDict.SetAt(name, xrec);
        tr.AddNewlyCreatedDBObject(xrec, true);
        return xrec;
    }
}
