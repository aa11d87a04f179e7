/*
 * Stores one text path in the drawing's named object dictionary and reads it back. SavePath
 * creates the sub-dictionary and its Xrecord on first use and overwrites the value on later calls.
 * LoadPath returns null whenever any level is missing. Each call runs in its own transaction on
 * the given database.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace IxriVo.Persistence;

/// <summary>
/// Persistent settings in AutoCAD NOD (Named Object Dictionary).
/// </summary>
public static class NodDictionary
{
    private const string DictName = "PROMESH_SETTINGS";
    private const string KeyLastObj = "LAST_OBJ";

    public static void SavePath(Database db, string path)
    {
        if (db is null) throw new ArgumentNullException(nameof(db));
        if (string.IsNullOrWhiteSpace(path)) throw path is null ? new ArgumentNullException(nameof(path)) : new ArgumentException("The value cannot be empty or white space.", nameof(path));

        using var tr = db.TransactionManager.StartTransaction();
        // Opened for read; UpgradeOpen below switches to write only when the sub-dictionary has to
        // be added.
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);

        DBDictionary dict;
        if (nod.Contains(DictName))
        {
            dict = (DBDictionary)tr.GetObject(nod.GetAt(DictName), OpenMode.ForWrite);
        }
        else
        {
            nod.UpgradeOpen();
            dict = new DBDictionary();
            nod.SetAt(DictName, dict);
            // New objects must be registered with the transaction, or they are not committed with
            // it.
            tr.AddNewlyCreatedDBObject(dict, true);
        }

        Xrecord xr;
        if (dict.Contains(KeyLastObj))
        {
            xr = (Xrecord)tr.GetObject(dict.GetAt(KeyLastObj), OpenMode.ForWrite);
        }
        else
        {
            xr = new Xrecord();
            dict.SetAt(KeyLastObj, xr);
            tr.AddNewlyCreatedDBObject(xr, true);
        }
        // Replacing Data overwrites any previous value, so the record holds a single text item.
        xr.Data = new ResultBuffer(new TypedValue((int)DxfCode.Text, path));
        tr.Commit();
    }

    public static string LoadPath(Database db)
    {
        if (db is null) throw new ArgumentNullException(nameof(db));

        using var tr = db.TransactionManager.StartTransaction();
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        if (!nod.Contains(DictName)) return null;

        var dict = (DBDictionary)tr.GetObject(nod.GetAt(DictName), OpenMode.ForRead);
        if (!dict.Contains(KeyLastObj)) return null;

        var xr = (Xrecord)tr.GetObject(dict.GetAt(KeyLastObj), OpenMode.ForRead);
        if (xr.Data == null) return null;

        var arr = xr.Data.AsArray();
        // Null is also returned when the first item is not of the Text code that SavePath writes.
        return arr.Length > 0 && arr[0].TypeCode == (int)DxfCode.Text
            ? arr[0].Value?.ToString() : null;
    }
}
