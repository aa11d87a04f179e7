using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace IxriVo.Helpers;

/// <summary>
/// Extension methods for AutoCAD Database/Transaction wrapper boilerplate.
/// </summary>
public static class AcadExtensions
{
    public static void WithTransaction(this Document doc, Action<Transaction, Database> action)
    {
        var db = doc.Database;
        using var tr = db.TransactionManager.StartTransaction();
        action(tr, db);
        tr.Commit();
    }

    public static BlockTableRecord GetModelSpace(this Transaction tr, Database db, OpenMode mode = OpenMode.ForWrite)
    {
        var btrId = SymbolUtilityServices.GetBlockModelSpaceId(db);
        return (BlockTableRecord)tr.GetObject(btrId, mode);
    }

    public static void SafeWriteMessage(this Autodesk.AutoCAD.EditorInput.Editor? ed, string message)
    {
        // Writing to the editor can throw if the document is closing; the message is then dropped.
        try { ed?.WriteMessage(message); } catch { }
    }

    /// <summary>
    /// Safely try to get an ObjectId from a long handle value.
    /// Returns false if the handle is invalid or the object doesn't exist.
    /// </summary>
    public static bool TryGetObjectFromHandle(this Database db, long handleValue, out ObjectId objectId)
    {
        objectId = ObjectId.Null;
        try
        {
            // The Handle constructor and lookup can throw for bad values; those are reported as
            // false.
            var handle = new Handle(handleValue);
            return db.TryGetObjectId(handle, out objectId) && !objectId.IsNull;
        }
        catch { return false; }
    }
}
