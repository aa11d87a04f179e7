using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace EvroTec.Core.BIM.Geometry;

/// <summary>
/// Applicazione shell (svuotatura interna) su Solid3d del pillar loft.
/// Delega all'export nativo AnSdkApplyShellEx2 di PointCloudArx.arx.
/// </summary>
internal static class PillarLoftShellApplicator
{
    [DllImport("PointCloudArx.arx", CallingConvention = CallingConvention.Cdecl)]
    private static extern int AnSdkApplyShellEx2(IntPtr hSolid, double offset);

    /// <summary>
    /// The index equals the native return code; code 0 means success and is never shown as an
    /// error.
    /// </summary>
    private static readonly string[] kNativeShellErrors = new[]
    {
        "OK",
        "S1: parametri invalidi (handle null o offset ≤ 0)",
        "S2: ObjectId non valido",
        "S3: apertura solid ForWrite fallita",
        "S4: BRep init fallita (brep.set(solidPath))",
        "S5: face traverser setup fallita",
        "S6: nessuna faccia orizzontale trovata (bottom face)",
        "S7: shellBody() fallita (errore ACIS kernel)",
    };

    /// <summary>
    /// Applica shell sul Solid3d con spessore costante.
    /// </summary>
    /// <returns>true se successo; errorMsg contiene diagnostica errore native.</returns>
    internal static bool ApplyShell(Database _db, ObjectId solidId, double thickness,
                                    out string errorMsg)
    {
        errorMsg = "";
        if (solidId.IsNull) { errorMsg = "ObjectId null"; return false; }
        // The thickness range is (0, 5] in metres; zero or negative values are rejected here
        // before the native call.
        if (thickness <= 0 || thickness > 5.0)
        {
            errorMsg = $"spessore fuori range (0, 5]: {thickness:F4}m";
            return false;
        }

        try
        {
            // OldIdPtr passes the raw object id pointer, so the native side opens the solid
            // itself; the solid must not be open for write by this caller at that moment.
            int rc = AnSdkApplyShellEx2(solidId.OldIdPtr, thickness);
            if (rc == 0) return true;

            // Codes outside the table are reported by their number.
            errorMsg = (rc >= 0 && rc < kNativeShellErrors.Length)
                ? kNativeShellErrors[rc]
                : $"errore nativo code={rc}";
            return false;
        }
        catch (global::System.Exception ex)
        {
            errorMsg = ex.GetType().Name + ": " + ex.Message;
            return false;
        }
    }

    // ─── Helper xrecord-only access ───

    private const string NOD_DICT_KEY = "EVROTEC_LOFT_SHELL";

    /// <summary>
    /// Ottiene o crea, nell'extension dictionary del model space, il
    /// sub-dict shell. Uso in write transaction.
    /// </summary>
    private static DBDictionary GetOrCreateShellDictForWrite(
        Database db, Transaction tr)
    {
        ObjectId bmsId = SymbolUtilityServices.GetBlockModelSpaceId(db);
        var bms = (BlockTableRecord)tr.GetObject(bmsId, OpenMode.ForWrite);
        // The data lives in the model space extension dictionary, created only on first write.
        if (bms.ExtensionDictionary == ObjectId.Null)
            bms.CreateExtensionDictionary();
        var ext = (DBDictionary)tr.GetObject(bms.ExtensionDictionary, OpenMode.ForWrite);
        if (ext.Contains(NOD_DICT_KEY))
        {
            return (DBDictionary)tr.GetObject(ext.GetAt(NOD_DICT_KEY), OpenMode.ForWrite);
        }
        // Entries are soft-owned, so deleting a pillar does not drag its shell data along.
        var subDict = new DBDictionary { TreatElementsAsHard = false };
        ext.SetAt(NOD_DICT_KEY, subDict);
        tr.AddNewlyCreatedDBObject(subDict, true);
        return subDict;
    }

    /// <summary>
    /// Richiede il dict shell se esiste; null altrimenti.
    /// </summary>
    private static DBDictionary GetShellDictForRead(
        Database db, Transaction tr)
    {
        ObjectId bmsId = SymbolUtilityServices.GetBlockModelSpaceId(db);
        var bms = (BlockTableRecord)tr.GetObject(bmsId, OpenMode.ForRead);
        if (bms.ExtensionDictionary == ObjectId.Null) return null;
        var ext = (DBDictionary)tr.GetObject(bms.ExtensionDictionary, OpenMode.ForRead);
        if (!ext.Contains(NOD_DICT_KEY)) return null;
        return (DBDictionary)tr.GetObject(ext.GetAt(NOD_DICT_KEY), OpenMode.ForRead);
    }

    /// <summary>
    /// Scrive un entry shell nel dict shell con chiave {groupId}.
    /// Formato Xrecord:
    ///   (70, enabled ? 1 : 0)   — enabled flag
    ///   (40, thickness)          — offset in metri
    /// </summary>
    internal static void WriteNodEntry(Database db, Transaction tr,
        string groupId, bool enabled, double thickness)
    {
        var dict = GetOrCreateShellDictForWrite(db, tr);
        var buf = new ResultBuffer(
            new TypedValue(70, (short)(enabled ? 1 : 0)),
            new TypedValue(40, thickness));

        // An existing entry is overwritten in place and keeps its object id; only a new group id
        // adds an Xrecord.
        if (dict.Contains(groupId))
        {
            var xr = (Xrecord)tr.GetObject(dict.GetAt(groupId), OpenMode.ForWrite);
            xr.Data = buf;
            return;
        }

        var xrecord = new Xrecord { Data = buf };
        dict.SetAt(groupId, xrecord);
        tr.AddNewlyCreatedDBObject(xrecord, true);
    }

    /// <summary>
    /// Legge entry shell per un groupId dal dict shell.
    /// Ritorna null se entry non esiste.
    /// </summary>
    internal static (bool enabled, double thickness)? ReadNodEntry(
        Database db, Transaction tr, string groupId)
    {
        var dict = GetShellDictForRead(db, tr);
        if (dict == null) return null;
        if (!dict.Contains(groupId)) return null;

        var id = dict.GetAt(groupId);
        var xr = (Xrecord)tr.GetObject(id, OpenMode.ForRead);
        var tvs = xr.Data?.AsArray();
        // Records with fewer than two values are treated as absent. The order flag then thickness
        // must match WriteNodEntry.
        if (tvs == null || tvs.Length < 2) return null;
        short enabledFlag = Convert.ToInt16(tvs[0].Value);
        double thk = Convert.ToDouble(tvs[1].Value);
        return (enabledFlag != 0, thk);
    }

    /// <summary>
    /// Cancella entry shell per un groupId dal dict shell.
    /// No-op se non esiste.
    /// </summary>
    internal static void DeleteNodEntry(Database db, Transaction tr, string groupId)
    {
        var dict = GetShellDictForRead(db, tr);
        if (dict == null) return;
        if (!dict.Contains(groupId)) return;
        // The dictionary was opened for read and is upgraded only when an entry exists, so a
        // missing entry writes nothing.
        dict.UpgradeOpen();
        var xid = dict.GetAt(groupId);
        // Removing the key does not erase the Xrecord, so it is erased separately.
        dict.Remove(groupId);
        var xr = (Xrecord)tr.GetObject(xid, OpenMode.ForWrite);
        xr.Erase();
    }

    /// <summary>
    /// Enumera tutti gli entry shell presenti nel dict shell.
    /// </summary>
    internal static List<(string groupId, bool enabled, double thickness)> ListAllNodEntries(
        Database db, Transaction tr)
    {
        var result = new List<(string, bool, double)>();
        var dict = GetShellDictForRead(db, tr);
        if (dict == null) return result;

        foreach (DBDictionaryEntry kv in dict)
        {
            string key = kv.Key as string;
            if (key == null) continue;
            var xid = (ObjectId)kv.Value;
            var xr = (Xrecord)tr.GetObject(xid, OpenMode.ForRead);
            var tvs = xr.Data?.AsArray();
            // Malformed records are skipped rather than stopping the enumeration.
            if (tvs == null || tvs.Length < 2) continue;
            bool enabled = Convert.ToInt16(tvs[0].Value) != 0;
            double thk = Convert.ToDouble(tvs[1].Value);
            result.Add((key, enabled, thk));
        }
        return result;
    }
}
