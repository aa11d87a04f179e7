/*
 * Registers the Computo commands that run a bill-of-quantities workflow inside AutoCAD: showing
 * and recalculating the palette, binding price-list codes to drawing entities, choosing a
 * measurement profile, exporting, and diagnosing one entity. Assignment collects seed handles and
 * widens them to entities that share style and level, or typology. It then appends a new Auto
 * binding to each target's COMPUTE_BINDINGS Xrecord as JSON in one transaction, clears the binding
 * cache and recalculates. Export first rebuilds the result through extraction, price-list loading,
 * reconciliation and orchestration, then writes QXML or semicolon CSV depending on the chosen
 * extension. Each command entry takes the active document and does nothing when no drawing is
 * open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Modules.Compute;
using RalleRix.License;

using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Cad = Autodesk.AutoCAD;
using CadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using WinApp = System.Windows.Forms.Application;

namespace EvroTec.Compute
{
    /// <summary>
    /// AutoCAD creates an instance of this class per document for its non-static command methods.
    /// The class declares no fields, so that instance carries no state between commands. Shared
    /// state lives in ComputePaletteSet.Instance and the manager classes it calls.
    /// </summary>
    public class ComputeCommands
    {
        // =====================================================================
        // CENTRO DI CONTROLLO — una sola entry point per tutto il modulo Computo
        // =====================================================================

        // -----------------------------------------------------------
        // COMPUTO_SHOW — Apre il pannello Computo Metrico (o lo porta avanti)
        // -----------------------------------------------------------
        [CommandMethod("COMPUTO_SHOW")]
        public void CmdComputeShow()
        {
            Document doc = CadApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            ExecuteShow(doc);
        }

        public void ExecuteShow(Document doc)
        {
                try
                {
                    // Apri il pannello PRIMA del ricalcolo; ricalcola solo se non ci sono dati.
                    ComputePaletteSet.Instance.Show();

                    // HasData decides whether opening the palette also costs a full recalculation,
                    // which only runs while the palette reports no data. When it does run,
                    // ExecuteRegen calls Show a second time after recalculating.
                    if (!ComputePaletteSet.Instance.HasData)
                    {
                        ExecuteRegen(doc);
                    }
                }
                catch (System.Exception ex)
                {
                    // Errors are only reported on the command line, and the palette stays in
                    // whatever state Show left it.
                    doc.Editor.WriteMessage($"\n[COMPUTO_SHOW] Errore: {ex.Message}\n");
                }
        }

        // -----------------------------------------------------------
        // COMPUTO_REGEN — Forza il ricalcolo completo di tutte le quantità
        // -----------------------------------------------------------
        [CommandMethod("COMPUTO_REGEN")]
        public void CmdComputeRegen()
        {
            Document doc = CadApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            ExecuteRegen(doc);
        }

        /// <summary>
        /// Static because ExecuteAssign, itself static, calls it after writing bindings.
        /// </summary>
        public static void ExecuteRegen(Document doc)
        {
            Editor ed = doc.Editor;
            ed.WriteMessage("\nEvroTec Computo – Ricalcolo in corso...");
            try
            {
                // ExecuteAssign calls this after releasing its own lock, so the lock is taken
                // again here around the whole regeneration.
                using (doc.LockDocument())
                {
                    // If the regeneration throws, the Show below and the ' completato.' text are
                    // skipped. Only the error line is printed after 'Ricalcolo in corso...'.
                    ComputePaletteSet.Instance.ExecuteRegen(doc);
                    // Mostra il pannello dopo il ricalcolo
                    ComputePaletteSet.Instance.Show();
                    ed.WriteMessage(" completato.\n");
                }
            }
            catch (System.Exception ex)
            {
                ed.WriteMessage($"\n[COMPUTO_REGEN] Errore: {ex.Message}\n");
            }
        }

        // -----------------------------------------------------------
        // COMPUTO_ASSIGN — Assegnazione codice prezziario
        // -----------------------------------------------------------
        [CommandMethod("COMPUTO_ASSIGN")]
        public void CmdComputeAssign()
        {
            Document doc = CadApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            // A null handle makes ExecuteAssign use the current selection or an interactive pick.
            ExecuteAssign(doc, null);
        }

        /// <summary>
        /// Assegna un codice prezziario a una o più entità BIM.
        /// Apre AssignDialog, lascia scegliere il codice, scrive il binding su XRecord.
        /// Se ci sono più entità selezionate, applica lo stesso codice a tutte.
        /// </summary>
        public static void ExecuteAssign(Document doc, string preselectedHandle)
        {
            Editor ed = doc.Editor;
            try
            {
                // Selezione: se preselectedHandle è fornito usa quello, altrimenti chiedi selezione.
                List<string> handles = new List<string>();
                // A preselected handle skips selection entirely, so that one entity is the only
                // seed before expansion.
                if (!string.IsNullOrEmpty(preselectedHandle))
                    handles.Add(preselectedHandle);
                else
                {
                    // SelectImplied returns the pick-first selection, and any objects it holds
                    // become the seeds. Otherwise the user picks exactly one entity.
                    PromptSelectionResult psr = ed.SelectImplied();
                    if (psr.Status == PromptStatus.OK && psr.Value.Count > 0)
                    {
                        foreach (SelectedObject so in psr.Value)
                            handles.Add(so.ObjectId.Handle.ToString());
                    }
                    else
                    {
                        PromptEntityOptions peo = new("\nSeleziona entità BIM per assegnare codice prezziario: "){ AllowNone = false };
                        PromptEntityResult per = ed.GetEntity(peo);
                        // Cancel or Escape at the prompt ends the command silently with nothing
                        // written.
                        if (per.Status != PromptStatus.OK) 
                            return;
                        handles.Add(per.ObjectId.Handle.ToString());
                    }
                }
                if (handles.Count == 0) return;

#pragma warning disable RS.0026 // blocking call is synchronous with CancellationToken.None
                // The price list is loaded synchronously before the dialog opens, blocking the UI
                // thread until it finishes. FindByCode in WriteAssignment depends on this list
                // being loaded.
                PrezziarioManager.EnsureLoadedAsync(default).GetAwaiter().GetResult();
#pragma warning restore RS.0026 // blocking call is synchronous with CancellationToken.None

                // Apri dialog con context.
                // Usare using per assicurarsi che il Form venga disposed
                // indipendentemente dal DialogResult (incluso chiusura X).
                using var dlg = new AssignDialog(doc.Database, handles);
                // Any result other than OK ends the command before any lock or transaction is
                // opened.
                if (dlg.ShowDialog() != DialogResult.OK) return;

                string code      = dlg.SelectedCode;
                string wbsNodeId = dlg.SelectedWbsNodeId;
                // Only an empty code aborts. wbsNodeId may be null or empty, so a binding can be
                // written without a WBS node.
                if (string.IsNullOrEmpty(code)) return;

                string estMsg;

                // Scrittura su database
                using (doc.LockDocument())
                {
                    // Counts successful WriteAssignment calls across all expanded handles and
                    // feeds the summary message.
                    int written = 0;

                    // ------------------------------------------------
                    // Estendi i target con le entità che condividono
                    // stile+vano delle entità già selezionate.
                    // ------------------------------------------------
                    var expandedHandles = new List<string>(handles);
                    // Both sets compare case-insensitively. Seed styles 'Muro' and 'MURO' count as
                    // one style and match either spelling during the scan.
                    var stileSet   = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    var typologyIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    // Only the first seed that yields a non-null level sets levelName, and later
                    // seeds on other levels do not widen the filter. Example: seeds on 'PT' and
                    // 'P1', read in that order, restrict expansion to 'PT'.
                    string? levelName = null;
                    // This stays false when no seed is a EvroTec entity. In that case no expansion
                    // happens and the code goes only to the picked objects.
                    bool    hasBimEntity = false;

                    foreach (string hexHandle in handles)
                    {
                        // Handles are hex strings. Convert.ToInt64 throws on a malformed one,
                        // which ends the whole assignment through the outer catch rather than
                        // skipping that seed.
                        long hval = Convert.ToInt64(hexHandle, 16);
                        var h    = new Cad.DatabaseServices.Handle(hval);
                        // A handle missing from the database is skipped as a seed but stays in
                        // handles, so WriteAssignment later reports it as not found.
                        if (!doc.Database.TryGetObjectId(h, out ObjectId seedOid)) continue;
                        // Each seed gets its own open-close transaction that only reads and is
                        // never committed.
                        using (var ocTr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                        {
                            // Non-EvroTec seeds add nothing to the style, level or typology sets,
                            // but they still receive the binding.
                            if (!EvroTecElementReader.IsEvroTecEntity(ocTr, seedOid)) continue;
                            hasBimEntity = true;
                            string? seedStyle = EvroTecElementReader.ReadStyleName(ocTr, seedOid);
                            if (!string.IsNullOrEmpty(seedStyle)) stileSet.Add(seedStyle!);
                            if (levelName == null) levelName = EvroTecElementReader.ReadLevelName(ocTr, seedOid);

                            // Raccogli TYPOLOGY_ID del seed
                            string? seedTypologyId = ProjectManager.TypologyManager.ReadTypologyId(ocTr, seedOid);
                            if (!string.IsNullOrEmpty(seedTypologyId)) typologyIds.Add(seedTypologyId!);
                        }
                    }

                    // Expansion runs only when some seed is an EvroTec entity with a readable
                    // style. Typology expansion is nested here too, so a seed with a typology id
                    // but no style gets no expansion at all.
                    if (hasBimEntity && stileSet.Count > 0)
                    {
                        using (var ocTr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                        {
                            var ms = (BlockTableRecord)ocTr.GetObject(
                                SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
                            // Scans every object in model space. Entities in paper-space layouts
                            // or inside block definitions are never candidates.
                            foreach (Cad.DatabaseServices.ObjectId heId in ms)
                            {
                                // The per-entity try/catch keeps one unreadable entity from
                                // aborting the scan. Such entities are simply not added.
                                try
                                {
                                    if (!EvroTecElementReader.IsEvroTecEntity(ocTr, heId)) continue;
                                    string? s = EvroTecElementReader.ReadStyleName(ocTr, heId);
                                    if (string.IsNullOrEmpty(s)) continue;
                                    if (!stileSet.Contains(s!)) continue;
                                    // The level filter applies only when a seed level was read. A
                                    // candidate whose level reads null never equals a non-null
                                    // levelName and is skipped.
                                    if (levelName != null &&
                                        !string.Equals(EvroTecElementReader.ReadLevelName(ocTr, heId),
                                                       levelName, StringComparison.OrdinalIgnoreCase)) continue;
                                    string hid = heId.Handle.ToString();
                                    // The ordinal case-insensitive Contains keeps the list free of
                                    // duplicates, seeds included, so no entity gets the new
                                    // binding twice in one run.
                                    if (!expandedHandles.Contains(hid, StringComparer.OrdinalIgnoreCase))
                                        expandedHandles.Add(hid);
                                }
                                catch { /* skip entità non leggibile */ }
                            }

                            // Estendi anche per TYPOLOGY_ID: cerca tutte le entità con lo
                            // stesso TYPOLOGY_ID indipendentemente da vano, layer o stile,
                            // così il codice va a tutte le istanze della stessa tipologia.
                            foreach (string typId in typologyIds)
                            {
                                // Typology matches bypass the style and level filters. Their
                                // handles are deduplicated in the same way.
                                foreach (string hid in ProjectManager.TypologyManager.GetEntitiesForTypology(
                                    doc.Database, typId))
                                {
                                    if (!expandedHandles.Contains(hid, StringComparer.OrdinalIgnoreCase))
                                        expandedHandles.Add(hid);
                                }
                            }
                        }
                    }

                    // ------------------------------------------------
                    // Scrivi il binding su tutti gli handle target.
                    // ------------------------------------------------
                    var tr = doc.Database.TransactionManager.StartTransaction();
                    // One transaction covers all writes, so a single Commit makes every successful
                    // binding permanent together. The finally disposes it, which aborts the
                    // transaction if an exception skips Commit. A handle that fails inside
                    // WriteAssignment stops neither the loop nor the commit.
                    try
                    {
                        foreach (string hexHandle in expandedHandles)
                        {
                            string? error;
                            bool ok = WriteAssignment(doc.Database, tr, hexHandle, code, wbsNodeId, out error);
                            ed.WriteMessage(ok
                                ? $"\n[ASSIGN] handle={hexHandle} → OK"
                                : $"\n[ASSIGN] handle={hexHandle} → FAIL: {error}");
                            if (ok) written++;
                        }
                        tr.Commit();
                        ed.WriteMessage($"\n[ASSIGN] Commit OK. written={written}");
                        // Passing null empties the whole binding cache after commit, discarding
                        // the per-handle entries WriteAssignment stored before the commit.
                        ProjectManager.QuantityBindingManager.Invalidate(null); // svuota tutta la cache
                        // Counts every handle added by both the style and the typology expansion.
                        // Example: 2 seeds widened to 7 targets gives 5, and the message shows '(5
                        // per tipo)' next to the number actually written.
                        int addedByStile = expandedHandles.Count - handles.Count;
                        // With no EvroTec seed the message reports a per-instance assignment. With
                        // one, it names the matched styles only when expansion added handles.
                        estMsg = hasBimEntity
                            ? (addedByStile > 0
                                ? $"stile '{string.Join(", ", stileSet)}' → {written} entità ({addedByStile} per tipo)"
                                : $"→ {written} entità EvroTec")
                            : $"→ {written} entità (per istanza)";
                    }
                    finally { tr.Dispose(); }
                }

                // Printed after the lock is released. The recalculation that follows takes its own
                // lock, and ExecuteRegen reports its own failures instead of the catch below.
                ed.WriteMessage($"\nEvroTec: '{code}'  {estMsg}.\n");
                // Ricalcola automaticamente dopo l'assegnamento
                ExecuteRegen(doc);
            }
            catch (System.Exception ex)
            {
                // Handles any failure in selection, price loading, the dialog, expansion or
                // commit. Per-handle write failures never reach it because WriteAssignment catches
                // them.
                ed.WriteMessage($"\n[COMPUTO_ASSIGN] Errore: {ex.Message}\n");
            }
        }

        /// <summary>
        /// Scrive l'XRecord COMPUTE_BINDINGS su una entità AutoCAD.
        /// Preserva i binding esistenti e resetta mode a Auto per il nuovo codice.
        /// </summary>
        private static bool WriteAssignment(
            Cad.DatabaseServices.Database db,
            Cad.DatabaseServices.Transaction tr,
            string handleHex,
            string code,
            string? wbsNodeId,
            out string? errorMessage)
        {
            // Returns false with errorMessage set for an unparsable handle, an unknown handle or
            // any exception, so the caller logs it and moves on. A null entity returns false with
            // no message.
            errorMessage = null;
            // HexNumber parsing accepts digits and A–F in either case but no '0x' prefix, matching
            // Handle.ToString output such as '2A7'.
            try
            {
                // Converte handle hex → Handle → ObjectId
                if (!long.TryParse(handleHex,
                    System.Globalization.NumberStyles.HexNumber,
                    null, out long handleVal))
                {
                    errorMessage = $"Handle non valido: '{handleHex}'";
                    return false;
                }

                var handle = new Cad.DatabaseServices.Handle(handleVal);
                if (!db.TryGetObjectId(handle, out ObjectId oid))
                {
                    errorMessage = $"Handle {handleHex} non trovato nel database";
                    return false;
                }

                // Unknown is kept when neither the EvroTec reader nor the geometry fallback
                // recognises the entity. ResolveBaseDimension then maps it to Area unless the unit
                // of measure decides.
                var elemType  = BimElementType.Unknown;
                var baseDim   = BaseDimension.Area;

                // Lettura tipo elemento
                {
                    // Opening for write throws for an entity on a locked layer, and the cast
                    // throws for a non-entity object. Both end in the catch as a per-handle
                    // failure before any binding is built.
                    var ent = (Cad.DatabaseServices.Entity)tr.GetObject(oid, OpenMode.ForWrite);
                    if (ent == null) return false;
                    // When full EvroTec data is missing, the fourth element of the ReadGeometry
                    // tuple is taken as the element type.
                    var data = EvroTecElementReader.ReadFromEntity(tr, ent, oid);
                    if (data != null) elemType = data.ElementType;
                    else
                    {
                        if (tr.GetObject(oid, OpenMode.ForRead) is Cad.DatabaseServices.Entity entRead)
                            elemType = EvroTecElementReader.ReadGeometry(entRead).Item4;
                    }
                }

                // Example: a price item with UdM 'mq' gives Area whatever the element type. A code
                // not found in the price list uses DefaultBaseDimension for the element type
                // instead.
                var priceItem = PrezziarioManager.FindByCode(code);
                baseDim = priceItem is not null
                    ? ResolveBaseDimension(elemType, priceItem.UdM)
                    : ProjectManager.QuantityBindingManager.DefaultBaseDimension(elemType);

                // Nothing checks whether this code is already bound, so assigning the same code
                // again adds a second binding with its own fresh id.
                var existing = ReadExistingBindings(tr, oid);

                // Ogni assegnamento manuale da computo usa la modalità Auto.
                existing.Add(new QuantityBinding(
                    Guid.NewGuid().ToString("N"),
                    code,
                    QuantityMode.Auto,
                    baseDim,
                    new Dictionary<string, double>(),
                    Array.Empty<ParameterDefinition>(),
                    wbsNodeId,
                    null,
                    null));

                // The whole binding list is rewritten as one JSON value, so the Xrecord holds the
                // complete current list for this handle after each write.
                var newBinding = new ComputeBinding(handleHex, null, existing);
                WriteComputeBindingToXRecord(db, tr, oid, newBinding);
                // Aggiorna subito la cache.
                ProjectManager.QuantityBindingManager.UpdateCache(handleHex, newBinding);
                return true;
            }
            catch (System.Exception ex)
            {
                // The exception type name is kept in the message, e.g. 'InvalidCastException:
                // ...', and the caller prints it next to the handle.
                errorMessage = $"{ex.GetType().Name}: {ex.Message}";
                return false;
            }
        }

        /// <summary>Legge i ComputeBinding esistenti da COMPUTE_BINDINGS; lista vuota se assenti.</summary>
        private static List<QuantityBinding> ReadExistingBindings(
            Cad.DatabaseServices.Transaction tr, ObjectId oid)
        {
            // Any read or parse failure is rethrown, so the caller reports the entity as failed
            // and does not write. Unreadable existing data is therefore kept, not overwritten.
            try
            {
                // A null object, or one without an extension dictionary, means no bindings yet. It
                // returns an empty list that the caller appends to.
                var dbo = tr.GetObject(oid, OpenMode.ForRead) as Cad.DatabaseServices.DBObject;
                if (dbo == null || dbo.ExtensionDictionary.IsNull) return new(); 

                var extDict = (Cad.DatabaseServices.DBDictionary)tr.GetObject(
                    dbo.ExtensionDictionary, OpenMode.ForRead);

                // The key must match the one WriteComputeBindingToXRecord uses; data under any
                // other key is ignored.
                if (!extDict.Contains("COMPUTE_BINDINGS")) return new();

                var xrec   = (Cad.DatabaseServices.Xrecord)tr.GetObject(
                    extDict["COMPUTE_BINDINGS"], OpenMode.ForRead);
                var buffer = xrec.Data?.AsArray();
                // An Xrecord with no data also counts as having no bindings.
                if (buffer == null || buffer.Length == 0) return new();

                // This assumes the first typed value holds the whole JSON string written by
                // WriteComputeBindingToXRecord. If it is not a string, the cast throws and the
                // error reaches the caller.
                string json = (string)buffer[0].Value;
                // Enum values are read by name, as the writer's JsonStringEnumConverter emits
                // them. Property names match case-insensitively.
                var opts = new System.Text.Json.JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                    Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() }
                };
                var cb = System.Text.Json.JsonSerializer.Deserialize<ComputeBinding>(json, opts);
                // A JSON 'null' or a missing Bindings array yields an empty list. ToList gives the
                // caller its own list to append to.
                return cb?.Bindings?.ToList() ?? new();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>Scrive COMPUTE_BINDINGS in ExtensionDictionary.</summary>
        private static void WriteComputeBindingToXRecord(
            Cad.DatabaseServices.Database db,
            Cad.DatabaseServices.Transaction tr,
            ObjectId oid,
            ComputeBinding binding)
        {
            // Creating an extension dictionary requires the entity open for write, so it is opened
            // ForWrite even when the dictionary already exists.
            var ent = (Cad.DatabaseServices.Entity)tr.GetObject(oid, OpenMode.ForWrite);

            // Crea ExtensionDictionary se non esiste (pattern corretto AutoCAD)
            if (ent.ExtensionDictionary.IsNull)
                ent.CreateExtensionDictionary();

            var extDict = (Cad.DatabaseServices.DBDictionary)tr.GetObject(
                ent.ExtensionDictionary, OpenMode.ForWrite);

            // These options differ from the reader's only in output formatting, and both use
            // string enum names.
            var opts = new System.Text.Json.JsonSerializerOptions
            {
                WriteIndented = false,
                Converters    = { new System.Text.Json.Serialization.JsonStringEnumConverter() }
            };
            string json   = System.Text.Json.JsonSerializer.Serialize(binding, opts);
            // The JSON goes into one DxfCode.Text value, which ReadExistingBindings reads back
            // from the first entry.
            var    buffer = new Cad.DatabaseServices.ResultBuffer(
                new Cad.DatabaseServices.TypedValue(
                    (int)Cad.DatabaseServices.DxfCode.Text, json));

            // An existing Xrecord keeps its ObjectId and only has its data replaced. A new one is
            // added to the dictionary and then registered with the transaction so the commit saves
            // it.
            if (extDict.Contains("COMPUTE_BINDINGS"))
            {
                var xrec = (Cad.DatabaseServices.Xrecord)tr.GetObject(
                    extDict["COMPUTE_BINDINGS"], OpenMode.ForWrite);
                xrec.Data = buffer;
            }
            else
            {
                var xrec = new Cad.DatabaseServices.Xrecord { Data = buffer };
                extDict.SetAt("COMPUTE_BINDINGS", xrec);
                tr.AddNewlyCreatedDBObject(xrec, true);
            }
        }

        /// <summary>
        /// Maps a price-list unit to the quantity kind to measure. The unit is first trimmed,
        /// lowercased, has its superscripts turned into digits and its spaces removed. Example: '
        /// M² ' becomes 'm2' and gives Area; 'm l' becomes 'ml' and gives Length.
        /// </summary>
        private static BaseDimension ResolveBaseDimension(BimElementType elemType, string udm)
        {
            string u = udm.Trim().ToLowerInvariant()
                          .Replace("²", "2")
                          .Replace("³", "3")
                          .Replace(" ", "");

            // 1. L'UdM del preziario SOVRASCRIVE il tipo AutoCAD (vincente)
            if (u == "m3" || u == "mc" || u == "m³") return BaseDimension.Volume;
            if (u == "m2" || u == "mq" || u == "m²") return BaseDimension.Area;
            if (u == "m" || u == "ml"                || u == "lm"  || u == "mt") return BaseDimension.Length;
            if (u == "nr" || u == "n." || u == "pz"  || u == "cad" || u == "a")  return BaseDimension.Count;
            // Weight units also map to Volume, e.g. 'Kg' becomes 'kg' and gives Volume. Anything
            // unmatched, such as 'h', falls to the element type: Wall gives Volume, and any
            // unlisted type, Unknown included, gives Area.
            if (u == "kg" || u == "t"  || u == "q")                               return BaseDimension.Volume;

            // 2. Fallback sul tipo elemento (se UdM non chiaro)
            return elemType switch
            {
                BimElementType.Wall        => BaseDimension.Volume,
                BimElementType.Floor       => BaseDimension.Area,
                BimElementType.Ceiling     => BaseDimension.Area,
                BimElementType.Roof        => BaseDimension.Area,
                BimElementType.VaultedRoof => BaseDimension.Area,
                BimElementType.Pillar      => BaseDimension.Volume,
                BimElementType.Column      => BaseDimension.Volume,
                BimElementType.Stair       => BaseDimension.Volume,
                BimElementType.Landing     => BaseDimension.Volume,
                BimElementType.Vault       => BaseDimension.Volume,
                BimElementType.Mep         => BaseDimension.Length,
                BimElementType.Door        => BaseDimension.Count,
                BimElementType.Window      => BaseDimension.Count,
                BimElementType.DoorWindow  => BaseDimension.Count,
                _ => BaseDimension.Area
            };
        }

        // -----------------------------------------------------------
        // COMPUTO_SETUP — Configura il profilo normativo
        // -----------------------------------------------------------
        [CommandMethod("COMPUTO_SETUP")]
        public void CmdComputeSetup()
        {
            Document doc = CadApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            ExecuteSetup(doc);
        }

        /// <summary>
        /// Shows the effective profile and lets the user pick a new one by keyword, storing it for
        /// the drawing. It then prints the active rules whether or not anything changed.
        /// </summary>
        public void ExecuteSetup(Document doc)
        {
            Editor ed = doc.Editor;
            try
            {
                // Profilo corrente dal DWG
                var current = MeasurementProfileManager.GetEffectiveProfile(doc.Database);

                // Pulsanti per ogni profilo disponibile + Custom
                var pko = new PromptKeywordOptions(
                    $"\nProfilo normativo corrente [{current.DisplayName}]\nScegli profilo: ")
                {
                    AllowNone = true
                };
                // GetKeywords returns these keyword names. The switch below maps them to stored
                // profile ids, e.g. 'UK' to 'UK_NRM2' and 'DE' to 'DE_VOB'.
                pko.Keywords.Add("ITA",    "ITA",    "Italia DEI");
                pko.Keywords.Add("UK",     "UK",     "UK NRM2");
                pko.Keywords.Add("CSI",    "CSI",    "USA CSI MasterFormat");
                pko.Keywords.Add("DE",     "DE",     "Germania VOB");
                pko.Keywords.Add("Custom", "Custom", "Personalizzato");

                PromptResult pkr = ed.GetKeywords(pko);
                // Enter (allowed by AllowNone), Escape and 'Custom' all yield null, which leaves
                // the project profile unchanged. 'Custom' opens no editor here.
                string? profileId = pkr.Status == PromptStatus.OK ? pkr.StringResult switch
                {
                    "ITA"    => "ITA",
                    "UK"     => "UK_NRM2",
                    "CSI"    => "CSI",
                    "DE"     => "DE_VOB",
                    "Custom" => null,   // l'utente vuole editare le regole
                    _        => null
                } : null;

                if (profileId != null)
                {
                    // Both steps run under the document lock. WbsManager is invalidated only when
                    // a profile was actually set.
                    using (doc.LockDocument())
                    {
                        MeasurementProfileManager.SetProjectProfile(doc.Database, profileId);
                        WbsManager.Invalidate();   // rebuild con nuovo profilo
                        ed.WriteMessage($"\nEvroTec: profilo impostato a '{profileId}' per questo progetto.\n");
                    }
                }

                // Mostra regole del profilo attivo
                var active = MeasurementProfileManager.GetEffectiveProfile(doc.Database);
                // The profile is read again after a possible change, so the printout shows the one
                // now in effect. Percentages use one decimal in the current culture, e.g. 22
                // prints as '22,0%' under an Italian culture.
                var r = active.Rules;
                ed.WriteMessage(
                    $"\n── Profilo attivo: {active.DisplayName}\n" +
                    $"   Murature UdM:    {(r.WallMeasureUnit == WallUdM.M3 ? "m³" : "m²")}\n" +
                    $"   Ded. aperture:   {(r.DeductOpeningsInWalls ? $"Sì (soglia {r.OpeningDeductionThresholdM2:N2} m²)" : "No")}\n" +
                    $"   Sicurezza:       {(r.IncludeSicurezza      ? $"Sì ({r.SicurezzaPercent:N1}%)"      : "No")}\n" +
                    $"   IVA:             {(r.IncludeIva            ? $"Sì ({r.IvaPercent:N1}%)"            : "No")}\n" +
                    $"   Preliminaries:   {(r.IncludePreliminaries  ? $"Sì ({r.PreliminaryPercent:N1}%)"   : "No")}\n" +
                    $"   Contingency:     {(r.IncludeContingency    ? $"Sì ({r.ContingencyPercent:N1}%)"    : "No")}\n");
            }
            catch (System.Exception ex)
            {
                ed.WriteMessage($"\n[COMPUTO_SETUP] Errore: {ex.Message}\n");
            }
        }

        // -----------------------------------------------------------
        // COMPUTO_EXPORT / COMPUTO_EXPORT_QXML — Esportazione
        // -----------------------------------------------------------
        [CommandMethod("COMPUTO_EXPORT")]
        public void CmdComputeExport()
        {
            // The AcApp alias names the same Application class as CadApp.
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            ExecuteExport(doc);
        }

        [CommandMethod("COMPUTO_EXPORT_QXML")]
        public void CmdComputeExportQxml()
        {
            Document doc = CadApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            ExecuteExportQxml(doc);
        }

        /// <summary>
        /// The computation is rebuilt from the drawing on every export, so the file reflects the
        /// database at this moment rather than earlier palette data.
        /// </summary>
        public void ExecuteExport(Document doc)
        {
            Editor ed = doc.Editor;
            try
            {
                OrchestratorResult? result = BuildCurrentResult(doc);
                // A null result means BuildCurrentResult has already printed the error, so no save
                // dialog is shown.
                if (result == null) return;

                using SaveFileDialog sfd = new SaveFileDialog
                {
                    Title      = "Esporta Computo",
                    Filter     = "QXML Quanto (*.qxml)|*.qxml|CSV (separato da punto e virgola)|*.csv|Tutti i file|*.*",
                    DefaultExt = "qxml",
                    FileName   = $"Computo_{System.DateTime.Now:yyyyMMdd_HHmm}.qxml"
                };

                if (sfd.ShowDialog() != DialogResult.OK) return;

                // Only the '.qxml' extension, in any letter case, selects QXML; every other
                // extension produces CSV. Example: 'Lavori.QXML' gives QXML, 'Lavori.txt' gives
                // CSV.
                string ext = Path.GetExtension(sfd.FileName).ToLowerInvariant();
                if (ext == ".qxml")
                    ExecuteExportQxmlToFile(result, sfd.FileName, doc.Database, ed);
                else
                    ExportCsvToFile(result, sfd.FileName, doc.Database, ed);
            }
            catch (System.Exception ex)
            {
                ed.WriteMessage($"\n[COMPUTO_EXPORT] Errore: {ex.Message}\n");
            }
        }

        public void ExecuteExportQxml(Document doc)
        {
            Editor ed = doc.Editor;
            try
            {
                OrchestratorResult? result = BuildCurrentResult(doc);
                if (result == null) return;

                using SaveFileDialog sfd = new SaveFileDialog
                {
                    Title      = "Esporta Computo QXML",
                    Filter     = "QXML Quanto (*.qxml)|*.qxml|Tutti i file|*.*",
                    DefaultExt = "qxml",
                    FileName   = $"Computo_{System.DateTime.Now:yyyyMMdd_HHmm}.qxml"
                };

                if (sfd.ShowDialog() != DialogResult.OK) return;

                ExecuteExportQxmlToFile(result, sfd.FileName, doc.Database, ed);

                // After the file is written, quanto.exe is launched with it when the App Paths key
                // for Quanto.exe exists. Without the key the export still finishes, with no
                // further message.
                if (ReadKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Quanto.exe", out string Path_Quanto))
                    OpenAndProcess(Path_Quanto, sfd.FileName);
            }
            catch (System.Exception ex)
            {
                ed.WriteMessage($"\n[COMPUTO_EXPORT_QXML] Errore: {ex.Message}\n");
            }
        }

        /// <summary>
        /// Reads the 'Path' value of a key under HKEY_LOCAL_MACHINE. It returns false when the key
        /// is absent or an exception occurs, which is shown in a message box. It returns true
        /// whenever the key opens, even without a 'Path' value, leaving csRes empty.
        /// </summary>
        private static bool ReadKey(string csKey, out string csRes)
        {
            csRes = string.Empty;

            try
            {
                // The key comes from the AutoCAD Runtime registry wrapper and is disposed by the
                // using block.
                using (Cad.Runtime.RegistryKey Key = Cad.Runtime.Registry.LocalMachine.OpenSubKey(csKey))
                {
                    if (Key != null)
                    {
                        object Obj = Key.GetValue("Path");
                        if (Obj != null)
                        {
                            csRes = Obj.ToString();
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (System.Exception exc)
            {
                MessageBox.Show(exc.Message);
                return false;
            }
        }

        /// <summary>
        /// Starts quanto.exe from the given folder with the file path in double quotes, so a name
        /// such as 'Computo 1.qxml' arrives as one argument. Process.Start returns without waiting
        /// for the program.
        /// </summary>
        private static void OpenAndProcess(string csPath, string csFileName)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName  = System.IO.Path.Combine(csPath, "quanto.exe"),
                Arguments = "\"" + csFileName + "\""
            });
            // Sets the WinForms cursor back to the default after the launch.
            Cursor.Current = Cursors.Default;
        }

        // -----------------------------------------------------------
        // Helpers privati
        // -----------------------------------------------------------
        private OrchestratorResult? BuildCurrentResult(Document doc)
        {
            // Runs the full pipeline under the document lock: extract quantities from the whole
            // database, make sure the price list is loaded, reconcile the extracted items with the
            // fixed value 5.0 and build the result. Any failure prints one error line and returns
            // null.
            Editor ed = doc.Editor;
            try
            {
                using (doc.LockDocument())
                {
                    ExtractionResult extraction = BimQuantityExtractor.ExtractAll(doc.Database, null);
#pragma warning disable RS.0026 // blocking call is synchronous with CancellationToken.None
                    // Blocks the UI thread until the price list is available; Reconcile and Build
                    // below run only after that.
                    PrezziarioManager.EnsureLoadedAsync(default).GetAwaiter().GetResult();
#pragma warning restore RS.0026 // blocking call is synchronous with CancellationToken.None
                    ReconciliationOutput rec = ReconciliationEngine.Reconcile(doc.Database, extraction.Items, 5.0);
                    return ComputeOrchestrator.Build(doc.Database, rec, extraction);
                }
            }
            catch (System.Exception ex)
            {
                ed.WriteMessage($"\n[COMPUTO] Errore calcolo: {ex.Message}\n");
                return null;
            }
        }

        private void ExecuteExportQxmlToFile(OrchestratorResult result, string filePath, Cad.DatabaseServices.Database db, Editor ed)
        {
            // The drawing's file name without extension becomes the project name, e.g. 'Villa.dwg'
            // gives 'Villa'. An empty file name falls back to 'EvroTec Export'.
            string projectName = Path.GetFileNameWithoutExtension(db.Filename);
            if (string.IsNullOrEmpty(projectName)) projectName = "EvroTec Export";
            QxmlExporter.Export(result, filePath, projectName);
            ed.WriteMessage($"\nEvroTec: computo esportato in QXML → '{filePath}'.\n");
        }

        private void ExportCsvToFile(OrchestratorResult result, string filePath, Cad.DatabaseServices.Database db, Editor ed)
        {
            // The currency symbol is prefixed only to the total lines. Any currency other than
            // EUR, GBP or USD gets no symbol.
            var currency = MeasurementProfileManager.GetEffectiveCurrency(db);
            string symbol = currency switch
            {
                CurrencyCode.EUR => "€",
                CurrencyCode.GBP => "£",
                CurrencyCode.USD => "$",
                _ => ""
            };
            const string sep = ";";
            var sb = new StringBuilder();
            // The fourteen header columns match the fourteen values written per row, in the same
            // order.
            sb.AppendLine($"WBS{sep}Codice{sep}Descrizione{sep}Quantità{sep}UdM{sep}Qt2{sep}UdM2{sep}Prezzo U.{sep}Totale{sep}Fonte{sep}Discrepanza%{sep}Vano{sep}Layer{sep}Handle");
            foreach (ComputeRow row in result.Rows)
            {
                // Text fields go through Esc, while numbers use current-culture N formats, so
                // 1234.5 with N3 becomes '1.234,500' under an Italian culture. A missing secondary
                // quantity, secondary unit, discrepancy or vano leaves the field empty.
                sb.AppendLine(string.Join(sep, new[]
                {
                    Esc(row.WbsNodeId),
                    Esc(row.PrezziarioCode),
                    Esc(row.Description),
                    row.Quantity.ToString("N3"),
                    Esc(row.UdM),
                    row.SecondaryQuantity?.ToString("N3") ?? string.Empty,
                    Esc(row.SecondaryUdM ?? string.Empty),
                    row.UnitPrice.ToString("N2"),
                    row.TotalPrice.ToString("N2"),
                    row.Source.ToString(),
                    row.DiscrepancyPercent?.ToString("N1") ?? string.Empty,
                    Esc(row.VanoName ?? string.Empty),
                    Esc(row.LayerName),
                    row.Handle
                }));
            }
            // A blank line separates the rows from the totals. Each total line puts its label in
            // the third column, with one line per extra between TOTALE LAVORI and TOTALE GENERALE.
            sb.AppendLine(string.Empty);
            sb.AppendLine($";;TOTALE LAVORI;;;;;;;{symbol}{result.Summary.TotaleLavori:N2}");
            foreach (var extra in result.Summary.Extras)
                sb.AppendLine($";;{extra.Label};;;;;;;{symbol}{extra.Amount:N2}");
            sb.AppendLine($";;TOTALE GENERALE;;;;;;;{symbol}{result.Summary.TotaleGenerale:N2}");
            // With Encoding.UTF8, File.WriteAllText starts the file with a byte-order mark and
            // overwrites any existing file.
            File.WriteAllText(filePath, sb.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Quotes a value only when it contains the separator, a double quote or a newline, and
        /// doubles any inner quotes. Example: Muro "A" becomes "Muro ""A""", while Muro A is
        /// returned unchanged.
        /// </summary>
        private string Esc(string v)
        {
            if (v.Contains(';') || v.Contains('"') || v.Contains('\n'))
                return "\"" + v.Replace("\"", "\"\"") + "\"";
            return v;
        }

        // ---------------------------------------------------------------
        // COMPUTO_DIAG — Diagnostica: mostra cosa trova EvroTec su un handle
        // ---------------------------------------------------------------
        [CommandMethod("COMPUTO_DIAG")]
        public void CmdComputeDiag()
        {
            // Prints every source the computation reads for one picked entity: layer, class, BIM
            // tag data, MEP mapping, extension dictionary keys, stored bindings, typology and the
            // final type detection. It only reads, inside an open-close transaction, and takes no
            // document lock and commits nothing.
            Document doc  = CadApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Editor   ed   = doc.Editor;
            Database db   = doc.Database;

            var pso = new PromptEntityOptions("\nSeleziona entità BIM da diagnosticare: ")
                { AllowNone = false };
            PromptEntityResult per = ed.GetEntity(pso);
            if (per.Status != PromptStatus.OK) return;

            ObjectId oid   = per.ObjectId;
            string   hStr  = oid.Handle.ToString();

            ed.WriteMessage($"\n{new string('─', 60)}");
            ed.WriteMessage($"\n  COMPUTO_DIAG  handle={hStr}");
            ed.WriteMessage($"\n{new string('─', 60)}");

            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                var ent = tr.GetObject(oid, OpenMode.ForRead) as Entity;
                // 'as' turns a non-entity into null, which ends the report with a message instead
                // of an exception.
                if (ent == null) { ed.WriteMessage("\n  ERRORE: entità non leggibile\n"); return; }

                // 1. Layer
                ed.WriteMessage($"\n  Layer     : {ent.Layer}");

                // 2. Tipo AutoCAD
                ed.WriteMessage($"\n  Tipo ACad : {ent.GetType().Name}");

                // 3. NOD → MelteRex_BIM_Data → hXXXX
                string? fromNod = null;
                try
                {
                    // Only the first eight typed values of the tag are shown, each as [type
                    // code]value.
                    ResultBuffer? nodData = BimQuantityExtractor.ReadBimTagPublic(db, tr, oid);
                    fromNod = nodData != null
                        ? string.Join(", ", nodData.AsArray().Take(8).Select(v => $"[{v.TypeCode}]{v.Value}"))
                        : "(non trovato)";
                    ed.WriteMessage($"\n  BIM TAG NOD: {fromNod}");
                }
                catch (System.Exception ex) { ed.WriteMessage($"\n  BIM TAG NOD: ERRORE {ex.Message}"); }

                // 4. Layer MEP
                LayerMepMapper.EnsureLoaded(db);
                // These mapping lookups follow EnsureLoaded for this database, and the same layer
                // is checked twice: once for its mapping and once for IsMepLayer.
                LayerMepMapping? mepMap = LayerMepMapper.GetMapping(db, ent.Layer);
                ed.WriteMessage($"\n  MEP Mapping: {(mepMap != null ? $"{mepMap.System} / {mepMap.ElementType}" : "nessuno")}");
                ed.WriteMessage($"\n  IsMepLayer : {LayerMepMapper.IsMepLayer(db, ent.Layer)}");

                // 5. Extension Dictionary
                try
                {
                    ObjectId extDictId = ent.ExtensionDictionary;
                    if (!extDictId.IsNull)
                    {
                        var extDict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
                        var keys    = new List<string>();
                        // Lists only the dictionary keys, such as COMPUTE_BINDINGS, not their
                        // contents.
                        foreach (DBDictionaryEntry de in extDict) keys.Add(de.Key);
                        ed.WriteMessage($"\n  ExtDict    : {string.Join(", ", keys)}");
                    }
                    else ed.WriteMessage("\n  ExtDict    : (vuoto)");
                }
                catch (System.Exception ex) { ed.WriteMessage($"\n  ExtDict    : ERRORE {ex.Message}"); }

                // 6. ComputeBindings
                var bindings = ProjectManager.QuantityBindingManager.GetBindings(db, hStr);
                // A null code prints as '(vuoto)' and a null WBS node as '-'.
                if (bindings.Count == 0)
                    ed.WriteMessage("\n  Bindings   : nessuno");
                else
                    foreach (var b in bindings)
                        ed.WriteMessage($"\n  Binding    : Code={b.PrezziarioCode ?? "(vuoto)"} " +
                                        $"Mode={b.Mode} Base={b.BaseDimension} WBS={b.WbsNodeId ?? "-"}");

                // 7. TYPOLOGY_ID
                string? tid = ProjectManager.TypologyManager.ReadTypologyId(tr, oid);
                ed.WriteMessage($"\n  Tipologia  : {tid ?? "(non assegnata)"}");

                // 8. Classificazione finale: il tipo è derivato dal BIM TAG.
                string detectedType = "Unknown";
                try
                {
                    // The tag is read again here independently of step 3, so a failure in one step
                    // does not hide the other's output.
                    ResultBuffer? tagBuffer = BimQuantityExtractor.ReadBimTagPublic(db, tr, oid);
                    if (tagBuffer != null)
                    {
                        // A BIM tag decides the type even on a registered MEP layer. The MEP layer
                        // is consulted only when no tag is found.
                        BimElementType bt = BimQuantityExtractor.DetectTypeFromTag(tagBuffer);
                        detectedType = bt == BimElementType.Unknown
                            ? "BIM TAG trovato ma tipo non riconosciuto"
                            : $"{bt} (da BIM TAG)";
                    }
                    else if (LayerMepMapper.IsMepLayer(db, ent.Layer))
                    {
                        var map = LayerMepMapper.GetMapping(db, ent.Layer);
                        detectedType = $"MEP registrato ({map?.System})";
                    }
                    else
                    {
                        detectedType = "Unknown — nessun BIM TAG, layer non MEP registrato";
                    }
                }
                catch (System.Exception ex) { detectedType = $"ERRORE: {ex.Message}"; }
                ed.WriteMessage($"\n  Detect     : {detectedType}");
                ed.WriteMessage($"\n{new string('─', 60)}\n");
            }
        }
    }
}
