/*
 * Adds two read-only diagnostic commands that print to the AutoCAD command line. COMPUTO_DIAG_3D
 * asks for one entity and opens it in an open-close transaction. It reports the entity's type,
 * layer, solid volume and a sample of its extension-dictionary records. It also checks whether its
 * handle is a key in a named sub-dictionary of the drawing's named objects dictionary.
 * COMPUTO_DIAG_EXTRACT runs BimQuantityExtractor.ExtractAll and reports items per layer, items
 * sharing a handle, and items on layers ending with a ReconciliationEngine.Solid3dLayerSuffixes
 * suffix. Most failing steps print their exception message and let the report continue.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Modules.Compute;

namespace EvroTec.Compute
{
    /// <summary>
    /// Comando diagnostico per ispezionare XDATA e dizionario di un solido 3D.
    /// Uso: COMPUTO_DIAG_3D → seleziona entita' → output in command line AutoCAD.
    /// </summary>
    public class ComputeDiag3DCommand
    {
        /// <summary>
        /// Key of the sub-dictionary, under the named objects dictionary, whose keys are compared
        /// with the selected entity's handle.
        /// </summary>
        private const string NOD_DATA_CONST = "MelteRex_BIM_Data";

        [CommandMethod("COMPUTO_DIAG_3D")]
        public void CmdComputeDiag3D()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

            PromptEntityOptions peo = new PromptEntityOptions("\nSeleziona solido 3D (WALL_3D / FLOOR_3D...): ")
            { AllowNone = false };
            PromptEntityResult per = ed.GetEntity(peo);
            // Cancel or Escape at the prompt ends the command without output.
            if (per.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK) return;

            Autodesk.AutoCAD.DatabaseServices.ObjectId oid = per.ObjectId;
            // Handle.ToString yields the hexadecimal handle text. The same string is later looked
            // up as a key in the named sub-dictionary.
            string handle = oid.Handle.ToString();

            ed.WriteMessage($"\n{'─',60}");
            ed.WriteMessage($"\n  COMPUTO_DIAG_3D  handle={handle}");
            ed.WriteMessage($"\n{'─',60}");

            // Apri in sola lettura
            using var trCheck = db.TransactionManager.StartOpenCloseTransaction();
            // The open-close transaction is never committed. The using declaration disposes it
            // whenever the method returns, including the early return below.
            Autodesk.AutoCAD.DatabaseServices.Entity? entity =
                trCheck.GetObject(oid, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)
                as Autodesk.AutoCAD.DatabaseServices.Entity;

            if (entity == null)
            {
                ed.WriteMessage("\n  Entità non leggibile\n");
                return;
            }

            ed.WriteMessage($"\n  Tipo ACad : {entity.GetType().Name}");
            ed.WriteMessage($"\n  Layer     : {entity.Layer}");

            // Volume: letto direttamente via API (non da XDATA)
            if (entity is Autodesk.AutoCAD.DatabaseServices.Solid3d solid)
            {
                try
                {
                    // MassProperties can throw for some solids; catching it here lets the
                    // dictionary and NOD sections still print.
                    double vol = solid.MassProperties.Volume;
                    ed.WriteMessage($"\n  Volume    : {vol:N4} unità³");
                }
                catch (System.Exception ex) { ed.WriteMessage($"\n  Volume    : ERRORE {ex.Message}"); }
            }

            // Dizionario esteso — mostra tutte le chiavi
            if (!entity.ExtensionDictionary.IsNull)
            {
                // Reached only when the entity has an extension dictionary; otherwise the else
                // branch prints "(vuoto)".
                var extDict = (Autodesk.AutoCAD.DatabaseServices.DBDictionary)
                    trCheck.GetObject(entity.ExtensionDictionary,
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                ed.WriteMessage($"\n  ExtDict   : {extDict.Count} chiavi");

                foreach (Autodesk.AutoCAD.DatabaseServices.DBDictionaryEntry entry in extDict)
                {
                    string key = (string)entry.Key;
                    // Each entry has its own try, so one unreadable entry prints ERRORE and the
                    // loop moves on to the next key.
                    try
                    {
                        var obj = trCheck.GetObject(entry.Value,
                            Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                        if (obj is Autodesk.AutoCAD.DatabaseServices.Xrecord xr)
                        {
                            var rb = xr.Data;
                            // At most the first 8 values are shown, each as [typecode]value. An
                            // Xrecord with null Data yields an empty list, so nothing is printed
                            // after the colon.
                            var sample = rb?.AsArray()
                                .Select(v => $"[{v.TypeCode}]{v.Value}")
                                .Take(8).ToList() ?? new System.Collections.Generic.List<string>();
                            ed.WriteMessage($"\n    [{key}] Xrecord: {string.Join(", ", sample)}");
                        }
                        else if (obj is Autodesk.AutoCAD.DatabaseServices.DBDictionary subDict)
                        {
                            // The walk goes only one level deep: children that are not Xrecords
                            // are skipped, and nested dictionaries are not entered.
                            ed.WriteMessage($"\n    [{key}] DBDict ({subDict.Count} figli):");
                            foreach (Autodesk.AutoCAD.DatabaseServices.DBDictionaryEntry se in subDict)
                            {
                                var xr2 = trCheck.GetObject(se.Value,
                                    Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)
                                    as Autodesk.AutoCAD.DatabaseServices.Xrecord;
                                if (xr2 == null) continue;
                                var rb2 = xr2?.Data;
                                // Child records show at most 6 values, in the same [typecode]value
                                // form.
                                var s2 = rb2?.AsArray()
                                    .Select(v => $"[{v.TypeCode}]{v.Value}")
                                    .Take(6).ToList() ?? new System.Collections.Generic.List<string>();
                                ed.WriteMessage($"\n      [{se.Key}]: {string.Join(", ", s2)}");
                            }
                        }
                    }
                    catch (System.Exception ex)
                    { ed.WriteMessage($"\n    [{key}] ERRORE: {ex.Message}"); }
                }
            }
            else
            {
                ed.WriteMessage($"\n  ExtDict   : (vuoto)");
            }

            // NOD
            try
            {
                // This section has its own try, so a failure reading the named objects dictionary
                // replaces only this part with an error line.
                var nod = (Autodesk.AutoCAD.DatabaseServices.DBDictionary)
                    trCheck.GetObject(db.NamedObjectsDictionaryId,
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                // Contains is checked first because DBDictionary.GetAt throws for a missing key.
                if (nod.Contains(NOD_DATA_CONST))
                {
                    var nodSub = (Autodesk.AutoCAD.DatabaseServices.DBDictionary)
                        trCheck.GetObject(nod.GetAt(NOD_DATA_CONST),
                            Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                    ed.WriteMessage($"\n  NOD/{NOD_DATA_CONST}: {nodSub.Count} entries");
                    // True means the selected entity's handle string is itself a key of the
                    // sub-dictionary.
                    ed.WriteMessage($"\n    contiene handle={handle}: {nodSub.Contains(handle)}");

                    // Prendi 5 chiavi a campione
                    var sample5 = nodSub.Cast<Autodesk.AutoCAD.DatabaseServices.DBDictionaryEntry>()
                                        .Take(5).Select(e => (string)e.Key).ToList();
                    // Only the first five keys, in dictionary enumeration order, are listed as a
                    // sample.
                    ed.WriteMessage($"\n    sample handles: {string.Join(", ", sample5)}");
                }
                else
                {
                    ed.WriteMessage($"\n  NOD/{NOD_DATA_CONST}: non esiste");
                }
            }
            catch (System.Exception ex) { ed.WriteMessage($"\n  NOD: ERRORE {ex.Message}"); }

            ed.WriteMessage($"\n{'─',60}\n");
        }

        // ─────────────────────────────────────────────────────────────────────
        // COMPUTO_DIAG_EXTRACT
        // Estrae tutti gli item da ExtractAll (senza ReconcilePair)
        // e mostra i duplicati (stesso handle) e i layer 3D ancora presenti.
        // ─────────────────────────────────────────────────────────────────────

        [CommandMethod("COMPUTO_DIAG_EXTRACT")]
        public void CmdComputeDiagExtract()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;

            ed.WriteMessage("\n[DIAG_EXTRACT] Analisi pipeline estrazione...");

            ExtractionResult result;
            try
            {
                // An exception here ends the command after printing its message, since every later
                // section needs the extracted items.
                result = BimQuantityExtractor.ExtractAll(db, null);
            }
            catch (System.Exception ex)
            {
                ed.WriteMessage("\n  ERRORE ExtractAll: " + ex.Message + "\n");
                return;
            }

            ed.WriteMessage($"\n[DIAG_EXTRACT] Items estratti: {result.Items.Count}");

            // Layer raw → con tipo Solid3d o no?
            ed.WriteMessage($"\n{'─',60}");
            // Layers are grouped ignoring case, so "Wall" and "WALL" merge under one key. Null
            // layers pool under "(null)", and the largest groups print first.
            foreach (var grp in result.Items
                .GroupBy(i => i.LayerName ?? "(null)", StringComparer.OrdinalIgnoreCase)
                .OrderByDescending(g => g.Count()))
            {
                // A group is tagged [3D] when its layer ends with any suffix in
                // Solid3dLayerSuffixes, ignoring case. For example, four items on a matching layer
                // print "[3D] layer='…': 4 items" followed by their distinct element types.
                bool is3D = ReconciliationEngine.Solid3dLayerSuffixes
                    .Any(s => grp.Key.EndsWith(s, StringComparison.OrdinalIgnoreCase));
                ed.WriteMessage($"\n  {(is3D ? "[3D]" : "[2D]")} layer='{grp.Key}': {grp.Count()} items" +
                    $" ({string.Join(", ", grp.Select(i => i.ElementType.ToString()).Distinct())})");
            }
            ed.WriteMessage($"\n{'─',60}");

            // Duplicati stesso handle
            var dupes = result.Items
                .GroupBy(i => i.Handle, StringComparer.OrdinalIgnoreCase)
                .Where(g => g.Count() > 1)
                .ToList();

            // dupes holds groups of items whose Handle values are equal ignoring case and that
            // contain more than one item. Each such item is listed with its type, layer, quantity
            // to three decimals and runtime class name.
            if (dupes.Count == 0)
            {
                ed.WriteMessage("\n  Nessun handle duplicato — nessuna doppia estrazione.");
            }
            else
            {
                ed.WriteMessage($"\n  HANDLE DUPLICATI ({dupes.Count}):");
                foreach (var g in dupes)
                {
                    ed.WriteMessage($"\n    handle={g.Key}:");
                    foreach (var i in g)
                    {
                        ed.WriteMessage($"\n      [{i.ElementType}] layer='{i.LayerName}' " +
                            $"qty={i.Quantity:N3} tipo={i.GetType().Name}");
                    }
                }
            }

            // Layer 3D che sopravvivono ancora in ExtractAll (problema PassesLevelFilter)
            var residui3D = result.Items
                .Where(i => ReconciliationEngine.Solid3dLayerSuffixes
                    .Any(s => (i.LayerName ?? "").EndsWith(s, StringComparison.OrdinalIgnoreCase)))
                .ToList();

            ed.WriteMessage($"\n{'─',60}");
            // residui3D uses the same suffix test as the layer list, treating a null layer as an
            // empty name. Each matching item is listed with its handle; if none match, a single OK
            // line is printed.
            if (residui3D.Count > 0)
            {
                ed.WriteMessage($"\n  PROBLEMA: {residui3D.Count} item da layer 3D " +
                    "sono ancora in ExtractAll (PassesLevelFilter non applicato):");
                foreach (var i in residui3D)
                    ed.WriteMessage($"\n    [{i.ElementType}] layer='{i.LayerName}' handle={i.Handle}");
            }
            else
            {
                ed.WriteMessage("\n  OK: nessun item da layer 3D in ExtractAll.");
            }
            ed.WriteMessage($"\n{'─',60}\n");
        }
    }
}
