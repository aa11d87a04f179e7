/*
 * Runs an interactive WINDOW_GRIP_TEST command that asks for a polyline and checks, step by step,
 * the data a grip overrule relies on. The path goes extension dictionary, "MelteRex_BIM_Data"
 * sub-dictionary, "BIM_WINDOW" entry, loaded window model, cache entry, window style, host wall,
 * and the wall's BIM data and style. Each step prints a tick or a cross. A missing dictionary
 * level or a null model ends the command there. It then repeats the dictionary checks with direct
 * ObjectId.Open and calls GetGripPoints on the polyline itself. The transaction is aborted on
 * every exit path, so nothing in the drawing is changed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using Exception = Autodesk.AutoCAD.Runtime.Exception;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Styles;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Diagnostica interattiva per verificare il funzionamento del GripOverrule.
    /// Comando: WINDOW_GRIP_TEST
    ///
    /// Seleziona una Polyline finestra e stampa:
    ///   - se ha ExtensionDictionary con MelteRex_BIM_Data
    ///   - se ha BIM_WINDOW
    ///   - se WindowRepository.Load ritorna un modello valido
    ///   - quanti grip restituisce GetGripPoints sulla polyline
    /// </summary>
    public class WindowGripDiag
    {
        [CommandMethod("WINDOW_GRIP_TEST")]
        public void GripTest()
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            var db = doc.Database;

            ed.WriteMessage("\n═══════════════════════════════════════════");
            ed.WriteMessage("\n  WINDOW_GRIP_TEST — Diagnostica GripOverrule");
            ed.WriteMessage("\n═══════════════════════════════════════════");

            // 1. Selezione
            var selOpts = new PromptEntityOptions("\nSeleziona la Polyline finestra: ");
            selOpts.SetRejectMessage("\nEntità non valida. Seleziona una Polyline.");
            // Passing true makes the filter an exact class match, so only Polyline itself is
            // accepted and derived classes are rejected.
            selOpts.AddAllowedClass(typeof(Polyline), true);
            var selRes = ed.GetEntity(selOpts);
            // Cancelling or any other non-OK status ends the command before any database access.
            if (selRes.Status != PromptStatus.OK) return;

            var id = selRes.ObjectId;
            ed.WriteMessage($"\n  ObjectId: {id}  Handle: {id.Handle}");
            ed.WriteMessage($"\n  RXClass: {id.ObjectClass.Name}");

            // 2. Diagnostica nel DB
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // The cast holds because the selection filter admits only Polyline.
                var pline = (Polyline)tr.GetObject(id, OpenMode.ForRead);
                ed.WriteMessage("\n  ExtensionDictionary: " +
                    (pline.ExtensionDictionary.IsNull ? "NULL" : pline.ExtensionDictionary.ToString()));

                if (pline.ExtensionDictionary.IsNull)
                {
                    ed.WriteMessage("\n  ✗ Nessun ExtensionDictionary → IsApplicable restituirà false");
                    tr.Abort();
                    return;
                }

                // The window data sits two levels down: extension dictionary, then
                // "MelteRex_BIM_Data", then "BIM_WINDOW". Each level is checked before the next
                // is opened.
                var mainDict = (DBDictionary)tr.GetObject(pline.ExtensionDictionary, OpenMode.ForRead);
                bool hasMainKeyDict = mainDict.Contains("MelteRex_BIM_Data");
                ed.WriteMessage($"\n  MelteRex_BIM_Data: {(hasMainKeyDict ? "✓ trovato" : "✗ MANCANTE")}");
                if (!hasMainKeyDict) { tr.Abort(); return; }

                var dict = (DBDictionary)tr.GetObject(
                    mainDict.GetAt("MelteRex_BIM_Data"), OpenMode.ForRead);

                // Elenca TUTTE le chiavi presenti nel dizionario
                ed.WriteMessage($"\n  Chiavi nel dizionario ({dict.Count}):");
                foreach (DBDictionaryEntry entry in dict)
                    ed.WriteMessage($"\n    - \"{entry.Key}\"");

                bool hasData = dict.Contains("BIM_WINDOW");
                ed.WriteMessage($"\n  BIM_WINDOW: {(hasData ? "✓ trovato" : "✗ MANCANTE")}");
                if (!hasData) { tr.Abort(); return; }
                // Load runs only after both dictionary keys are confirmed, so a null here points
                // at the stored data or the loader, not a missing key.
                var model = WindowRepository.Load(tr, id);
                if (model == null)
                {
                    ed.WriteMessage("\n  ✗ WindowRepository.Load restituisce null");
                    tr.Abort();
                    return;
                }

                ed.WriteMessage($"\n  ✓ WindowModel: HostWall={model.HostWallHandle} " +
                    $"Style={model.StyleName} Center={model.CenterParam:F1}");

                // Cache peek
                var cached = WindowRepository.Peek(id);
                ed.WriteMessage($"\n  Cache Peek: {(cached != null ? "✓ presente" : "✗ ASSENTE")}");

                // Stile
                var style = WindowStyleManager.Get(model.StyleName);
                ed.WriteMessage($"\n  WindowStyle '{model.StyleName}': " +
                    (style != null ? $"✓ W={style.Width}" : "✗ NON TROVATO"));

                // Parete host
                var wallId = WindowRepository.HandleToObjectId(db, model.HostWallHandle);
                ed.WriteMessage($"\n  HostWall [{model.HostWallHandle}]: " +
                    (wallId.IsNull ? "✗ NON TROVATO nel DB" : "✓ trovato"));

                // Erased walls are skipped before opening, so the wall checks below are silently
                // omitted for them.
                if (!wallId.IsNull && !wallId.IsErased)
                {
                    // A wall object that is not a Curve yields null and stops the wall checks.
                    var wallCurve = tr.GetObject(wallId, OpenMode.ForRead) as Curve;
                    ed.WriteMessage($"\n  WallCurve: {(wallCurve != null ? "✓" : "✗ null")}");
                    if (wallCurve != null)
                    {
                        // Wall checks go in order: BIM data presence, then the wall model, then
                        // its style looked up by the model's style name.
                        bool hasBim = WallRepository.HasBimData(wallId, tr);
                        ed.WriteMessage($"\n  Wall HasBimData: {(hasBim ? "✓" : "✗")}");
                        if (hasBim)
                        {
                            var wm = WallRepository.Load(tr, wallId);
                            ed.WriteMessage($"\n  WallModel: {(wm != null ? "✓ Style=" + wm.Style.StyleName : "✗ null")}");
                            if (wm != null)
                            {
                                var ws = EvroTec.Core.Styles.StyleManager.Get(wm.Style.StyleName);
                                ed.WriteMessage($"\n  WallStyle '{wm.Style.StyleName}': " +
                                    (ws != null ? $"✓ Thick={ws.Thickness}" : "✗ NON TROVATO"));
                            }
                        }
                    }
                }

                // Overrule stato
                ed.WriteMessage($"\n\n  --- Overrule Status ---");
                // The global overrule switch; if false, no overrule runs regardless of the data
                // above.
                ed.WriteMessage($"\n  Overrule.Overruling = {Overrule.Overruling}");

                // Open/Close: simula esattamente cosa fa l'Overrule internamente
                ed.WriteMessage("\n\n  --- Test IsApplicable (Open/Close) ---");
                // This block repeats the dictionary lookups through ObjectId.Open instead of the
                // transaction. Each using block closes its object on dispose, inner dictionary
                // before outer. Any exception is caught and printed so the grip test still runs.
                try
                {
                    // Simula IsApplicable: Open ExtensionDictionary con OpenForRead direttamente
                    var extDictId = pline.ExtensionDictionary;
                    using (var extDict = (DBDictionary)extDictId.Open(OpenMode.ForRead))
                    {
                        bool hasKey = extDict.Contains("MelteRex_BIM_Data");
                        ed.WriteMessage($"\n  Open ExtDict → Contains(MelteRex_BIM_Data) = {hasKey}");
                        if (hasKey)
                        {
                            using (var mainDict2 = (DBDictionary)extDict.GetAt("MelteRex_BIM_Data").Open(OpenMode.ForRead))
                            {
                                bool hasBim = mainDict2.Contains("BIM_WINDOW");
                                ed.WriteMessage($"\n  Open MainDict → Contains(BIM_WINDOW) = {hasBim}");
                            }
                        }
                    }
                }
                catch (global::System.Exception ex2)
                {
                    ed.WriteMessage($"\n  ✗ Eccezione Open/Close: {ex2.Message}");
                }

                ed.WriteMessage($"\n\n═══════════════════════════════════════════\n");

                // GetGripPoints manuale sulla polyline
                ed.WriteMessage("\n  --- Test GetGripPoints diretto ---");
                try
                {
                    var gripPts = new Point3dCollection();
                    var snapModes = new IntegerCollection();
                    var geomIds = new IntegerCollection();
                    // Calls GetGripPoints on the transaction-opened polyline. Only the returned
                    // points are printed; snap modes and geometry ids are collected but unused.
                    pline.GetGripPoints(gripPts, snapModes, geomIds);
                    ed.WriteMessage($"\n  GetGripPoints restituisce {gripPts.Count} grip:");
                    for (int gi = 0; gi < gripPts.Count; gi++)
                        ed.WriteMessage($"\n    [{gi}] ({gripPts[gi].X:F1},{gripPts[gi].Y:F1})");
                }
                catch (global::System.Exception ex2)
                {
                    ed.WriteMessage($"\n  ✗ Eccezione GetGripPoints: {ex2.Message}");
                }

                ed.WriteMessage($"\n\n═══════════════════════════════════════════\n");
                // Abort, since every step only read data.
                tr.Abort();
            }
        }
    }
}
