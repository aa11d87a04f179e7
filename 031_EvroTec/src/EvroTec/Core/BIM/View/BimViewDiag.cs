/*
 * Registers an AutoCAD command that prints a diagnostic report of the BIM view toggle state to the
 * active editor's command line. Diag gets the current mode and a level id derived from the current
 * layer. It then dumps the live view, the stored 2D view and the per-level 3D view, all read from
 * Xrecords in a subdictionary of the named objects dictionary, followed by the 2D and per-level 3D
 * layer snapshots. Last, it lists the live generated layers and compares them against the 2D
 * snapshot. The helpers here open every object for read only, each in its own open-close
 * transaction, and report failures as placeholder text instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Core.BIM.View;

public class BimViewDiag
{
    [CommandMethod("BIM_VIEW_DIAG")]
    public void Diag()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        // Without an active document there is no editor to report to, so the command does nothing.
        if (doc == null) return;
        var ed = doc.Editor;
        var db = doc.Database;

        ed.WriteMessage("\n\n══════════════════════════════════════════════════");
        ed.WriteMessage("\n  BIM_VIEW_DIAG");
        ed.WriteMessage("\n══════════════════════════════════════════════════");

        // ── 1. Modalità corrente ──────────────────────────────────────────
        var mode = BimViewStateManager.GetCurrentMode(doc);
        ed.WriteMessage($"\n\n[A] Modalità corrente: {mode}");

        // The level id is resolved once and reused for both the 3D view key and the 3D layer key,
        // so sections D and F always describe the same level.
        string levelId = ResolveLevelId(db, ed);
        ed.WriteMessage($"\n    Livello corrente: '{levelId}'");

        // ── 2. Vista corrente ─────────────────────────────────────────────
        ed.WriteMessage("\n\n[B] Vista corrente:");
        DumpView(ed, doc.Editor.GetCurrentView(), db, "    ");

        // ── 3. Vista 2D salvata ───────────────────────────────────────────
        ed.WriteMessage("\n\n[C] Vista 2D salvata (NOD '2D_View'):");
        // The 2D view uses one fixed key for the whole drawing, unlike the 3D view, which is keyed
        // per level.
        var stored2D = ReadRealsPublic(db, "2D_View");
        if (stored2D == null)
            ed.WriteMessage("\n    <non trovata>");
        else
            DumpViewData(ed, stored2D, "    ");

        // ── 4. Vista 3D salvata ───────────────────────────────────────────
        var key3D = "3D_" + Sanitize(levelId) + "_View";
        // The key is built from the sanitized level id; for example, level "Piano 1/A" gives
        // "3D_Piano_1_A_View".
        ed.WriteMessage($"\n\n[D] Vista 3D salvata (NOD '{key3D}'):");
        var stored3D = ReadRealsPublic(db, key3D);
        if (stored3D == null)
            ed.WriteMessage("\n    <non trovata — primo ingresso 3D non ancora effettuato>");
        else
            DumpViewData(ed, stored3D, "    ");

        // ── 5. Snapshot 2D_Layers ─────────────────────────────────────────
        ed.WriteMessage("\n\n[E] Layer snapshot 2D (NOD '2D_Layers'):");
        // The 2D snapshot is kept in a variable because section G also uses it as the reference
        // for discrepancies.
        string snap2D = ReadStrPublic(db, "2D_Layers");
        DumpLayerSnapshot(ed, snap2D, "    ");

        // ── 6. Snapshot 3D ────────────────────────────────────────────────
        var key3DL = "3D_" + Sanitize(levelId) + "_Layers";
        ed.WriteMessage($"\n\n[F] Layer snapshot 3D (NOD '{key3DL}'):");
        string snap3D = ReadStrPublic(db, key3DL);
        DumpLayerSnapshot(ed, snap3D, "    ");

        // ── 7. Layer table live ───────────────────────────────────────────
        ed.WriteMessage("\n\n[G] Layer table live (generated layers only):");
        // Only the 2D snapshot is passed here, so live layers are never compared against the 3D
        // snapshot.
        DumpLiveGeneratedLayers(db, ed, snap2D, "    ");

        ed.WriteMessage("\n\n══════════════════════════════════════════════════\n");
    }

    private static void DumpView(Editor ed, ViewTableRecord rensavik, Database db, string indent)
    {
        if (rensavik == null) { ed.WriteMessage($"\n{indent}<null>"); return; }
        ed.WriteMessage($"\n{indent}ViewDirection : ({rensavik.ViewDirection.X:F3}, {rensavik.ViewDirection.Y:F3}, {rensavik.ViewDirection.Z:F3})");
        ed.WriteMessage($"\n{indent}Target        : ({rensavik.Target.X:F3}, {rensavik.Target.Y:F3}, {rensavik.Target.Z:F3})");
        ed.WriteMessage($"\n{indent}CenterPoint   : ({rensavik.CenterPoint.X:F3}, {rensavik.CenterPoint.Y:F3})");
        ed.WriteMessage($"\n{indent}Height/Width  : {rensavik.Height:F3} / {rensavik.Width:F3}");
        ed.WriteMessage($"\n{indent}Perspective   : {rensavik.PerspectiveEnabled}");
        string vsn = "<none>";
        if (!rensavik.VisualStyleId.IsNull)
        {
            try
            {
                using var otx = db.TransactionManager.StartOpenCloseTransaction();
                foreach (DBDictionaryEntry e in (DBDictionary)otx.GetObject(db.VisualStyleDictionaryId, OpenMode.ForRead))
                    if (e.Value == rensavik.VisualStyleId) { vsn = e.Key; break; }
            }
            catch { vsn = "<lookup failed>"; }
        }
        ed.WriteMessage($"\n{indent}VisualStyle   : {vsn}");
    }

    /// <summary>
    /// Expects at least 12 reals in a fixed order: center X/Y, height, width, target XYZ, direction
    /// XYZ, lens length and a perspective flag. Values past index 11 are ignored. The flag is
    /// stored as a real, so 1.0 prints True and 0.0 prints False.
    /// </summary>
    private static void DumpViewData(Editor ed, double[] d, string indent)
    {
        if (d == null || d.Length < 12)
        {
            ed.WriteMessage($"\n{indent}<dati incompleti ({d?.Length ?? 0} reals)>");
            return;
        }
        ed.WriteMessage($"\n{indent}CenterPoint   : ({d[0]:F3}, {d[1]:F3})");
        ed.WriteMessage($"\n{indent}Height/Width  : {d[2]:F3} / {d[3]:F3}");
        ed.WriteMessage($"\n{indent}Target        : ({d[4]:F3}, {d[5]:F3}, {d[6]:F3})");
        ed.WriteMessage($"\n{indent}ViewDirection : ({d[7]:F3}, {d[8]:F3}, {d[9]:F3})");
        ed.WriteMessage($"\n{indent}LensLength    : {d[10]:F3}");
        ed.WriteMessage($"\n{indent}Perspective   : {d[11] > 0.5}");
    }

    /// <summary>
    /// A snapshot is a newline-separated list of "name:state" entries. The last colon is the
    /// separator, and entries with no colon or an empty name are skipped. An entry like "Wall:" has
    /// no state letter, so its state becomes '?'. It is left out of the V/O/F totals but still
    /// listed if the layer is generated.
    /// </summary>
    private static void DumpLayerSnapshot(Editor ed, string snap, string indent)
    {
        if (string.IsNullOrEmpty(snap)) { ed.WriteMessage($"\n{indent}<non trovato>"); return; }

        int V = 0, O = 0, Fr = 0;
        var generated = new StringBuilder();
        foreach (string entry in snap.Split('\n'))
        {
            int ci = entry.LastIndexOf(':');
            if (ci <= 0) continue;
            string name = entry.Substring(0, ci);
            char   st   = ci < entry.Length - 1 ? entry[ci + 1] : '?';
            if (st == 'V') V++; else if (st == 'O') O++; else if (st == 'F') Fr++;
            if (BimLayerUtils.IsGeneratedLayer(name))
                generated.Append($"\n{indent}  [{st}] {name}");
        }
        int total = V + O + Fr;
        ed.WriteMessage($"\n{indent}Totale: {total} layer  (V={V} O={O} F={Fr})");
        ed.WriteMessage($"\n{indent}Generated layers in snapshot:");
        if (generated.Length == 0)
            ed.WriteMessage($"\n{indent}  <nessuno>");
        else
            ed.WriteMessage(generated.ToString());
    }

    /// <summary>
    /// First builds a case-insensitive map from layer name to expected state out of the 2D
    /// snapshot. Entries without a state letter are dropped here. Then it walks the live layer
    /// table, printing only generated layers.
    /// </summary>
    private static void DumpLiveGeneratedLayers(Database db, Editor ed, string snap2D, string indent)
    {
        // Snapshot lookup: nome → stato atteso
        var snapMap = new Dictionary<string, char>(StringComparer.OrdinalIgnoreCase);
        if (!string.IsNullOrEmpty(snap2D))
        {
            foreach (string e in snap2D.Split('\n'))
            {
                int ci = e.LastIndexOf(':');
                if (ci > 0 && ci < e.Length - 1)
                    snapMap[e.Substring(0, ci)] = e[ci + 1];
            }
        }

        try
        {
            using var otx = db.TransactionManager.StartOpenCloseTransaction();
            var lt = (LayerTable)otx.GetObject(db.LayerTableId, OpenMode.ForRead);
            bool any = false;
            foreach (ObjectId id in lt)
            {
                var ltr = (LayerTableRecord)otx.GetObject(id, OpenMode.ForRead);
                if (!BimLayerUtils.IsGeneratedLayer(ltr.Name)) continue;

                // Frozen takes priority over off, so a layer that is both frozen and off reads as
                // 'F'.
                char live = ltr.IsFrozen ? 'F' : ltr.IsOff ? 'O' : 'V';
                snapMap.TryGetValue(ltr.Name, out char expected); // '\0' se non nel snapshot

                // A layer missing from the snapshot keeps the default '\0' as its expected state,
                // so it is printed without a discrepancy mark.
                string mark = (expected != '\0' && live != expected)
                    ? $" ← DISCREPANZA (snap2D={expected})" : "";
                ed.WriteMessage($"\n{indent}[{live}] {ltr.Name}{mark}");
                any = true;
            }
            if (!any) ed.WriteMessage($"\n{indent}<nessun layer generated presente>");
        }
        catch (global::System.Exception ex) { ed.WriteMessage($"\n{indent}<errore: {ex.Message}>"); }
    }

    // ── XRecord / Dict helpers (no MelteRex dependency) ────────────────────

    private static double[] ReadRealsPublic(Database db, string key)
    {
        try
        {
            using var otx = db.TransactionManager.StartOpenCloseTransaction();
            var nod = (DBDictionary)otx.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            // All saved views and snapshots live under the "MelteRex_ViewToggle" subdictionary of
            // the named objects dictionary; a missing dictionary, key or data returns null rather
            // than throwing.
            if (!nod.Contains("MelteRex_ViewToggle")) return null;
            var hd = (DBDictionary)otx.GetObject(nod.GetAt("MelteRex_ViewToggle"), OpenMode.ForRead);
            if (!hd.Contains(key)) return null;
            var xr = (Xrecord)otx.GetObject(hd.GetAt(key), OpenMode.ForRead);
            var vals = xr.Data?.AsArray();
            if (vals == null) return null;
            var result = new double[vals.Length];
            for (int i = 0; i < vals.Length; i++)
                result[i] = Convert.ToDouble(vals[i].Value);
            return result;
        }
        catch { return null; }
    }

    /// <summary>
    /// Returns only the first value of the Xrecord, and only if it is a string. Empty data or a
    /// non-string first value gives null, which DumpLayerSnapshot reports as not found.
    /// </summary>
    private static string ReadStrPublic(Database db, string key)
    {
        try
        {
            using var otx = db.TransactionManager.StartOpenCloseTransaction();
            var nod = (DBDictionary)otx.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            if (!nod.Contains("MelteRex_ViewToggle")) return null;
            var hd = (DBDictionary)otx.GetObject(nod.GetAt("MelteRex_ViewToggle"), OpenMode.ForRead);
            if (!hd.Contains(key)) return null;
            var xr = (Xrecord)otx.GetObject(hd.GetAt(key), OpenMode.ForRead);
            var vals = xr.Data?.AsArray();
            return vals?.Length > 0 ? vals[0].Value as string : null;
        }
        catch { return null; }
    }

    /// <summary>
    /// Maps the current layer's name through BimLayerUtils.GetSourceLayer. An empty name or any
    /// exception while opening the layer falls back to "DEFAULT".
    /// </summary>
    private static string ResolveLevelId(Database db, Editor ed)
    {
        try
        {
            using var otx = db.TransactionManager.StartOpenCloseTransaction();
            var ltr = (LayerTableRecord)otx.GetObject(db.Clayer, OpenMode.ForRead);
            string src = ltr.Name;
            return string.IsNullOrEmpty(src) ? "DEFAULT" : BimLayerUtils.GetSourceLayer(src);
        }
        catch { return "DEFAULT"; }
    }

    /// <summary>
    /// Replaces each space, slash, backslash, colon, asterisk, question mark, quote, angle bracket
    /// and pipe with one underscore, so the length is kept; "A/B C" becomes "A_B_C". Null or empty
    /// input gives "DEFAULT", matching the fallback in ResolveLevelId.
    /// </summary>
    private static string Sanitize(string s)
    {
        if (string.IsNullOrEmpty(s)) return "DEFAULT";
        var sb = new StringBuilder();
        foreach (char c in s)
            sb.Append(c is ' ' or '/' or '\\' or ':' or '*' or '?' or '"' or '<' or '>' or '|' ? '_' : c);
        return sb.ToString();
    }
}
