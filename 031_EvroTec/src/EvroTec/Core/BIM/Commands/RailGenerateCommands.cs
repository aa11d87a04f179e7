/*
 * Three AutoCAD commands act on the railings tagged on the current layer. Each one resolves the
 * layer name, asks RailTagCommand for that layer's XRecord keys and works inside one transaction.
 * RAIL_3D and RAIL_REGEN pass each selected key to GenerateSingle. GenerateSingle reads the
 * XRecord, resolves the host curve or stair, loads the post and handrail section profiles, places
 * posts and builds solids. It then replaces the railing's previously recorded solids with the new
 * ones on a "<layer>_RNG3D" layer and writes the new handles back. RAIL_3D differs only in
 * skipping keys whose state reads "GENERATED", and RAIL_LIST only reads and prints each XRecord.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Model;

// ─────────────────────────────────────────────────────────────────────────────
//  RailGenerateCommands.cs
//  Comandi AutoCAD per la generazione e la rigenerazione dei modelli 3D
//  delle ringhiere EvroTec di Layer3.
//
//  Comandi esposti:
//    RAIL_3D    — genera i Solid3d di TUTTE le ringhiere nel layer corrente
//    RAIL_REGEN — rigenera (forzato) TUTTE le ringhiere del layer corrente
//    RAIL_LIST  — lista informativa delle ringhiere taggate nel layer corrente
// ─────────────────────────────────────────────────────────────────────────────
namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Holds no state. The command entry points only forward the active document to the Execute_
    /// methods, which can also be called directly with any other document.
    /// </summary>
    public class RailGenerateCommands
    {
        // ─────────────────────────────────────────────────────────────────

        [CommandMethod("RAIL_3D")]
        public void Rail3D()
        {
            // MdiActiveDocument can be null when no drawing is open, and Execute_3D turns that
            // into a silent return.
            Execute_3D(Application.DocumentManager.MdiActiveDocument);
        }

        // ─────────────────────────────────────────────────────────────────

        /// <summary>
        /// RAIL_3D — genera i Solid3d per tutte le ringhiere taggate nel layer corrente.
        /// Skip intelligente: salta le ringhiere il cui GenerationState è già aggiornato
        /// (nessuna modifica al host o ai parametri dopo l'ultima generazione).
        /// </summary>
        public void Execute_3D(Document doc)
        {
            if (doc == null) return;
            Editor editor = doc.Editor;
            Database db = doc.Database;

            // Read before the document lock, in a short transaction of its own. Falls back to "0"
            // if the layer record can't be read.
            string baseLayer = GetCurrentLayerName(db);
            editor.WriteMessage($"\n  RAIL_3D — layer: '{baseLayer}'");

            // The lock is needed because the run writes entities, layers and XRecords. The single
            // transaction covers every railing, so nothing from this run is committed until the
            // final Commit.
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                IReadOnlyList<string> keys = RailTagCommand.GetRailKeys(db, tr, baseLayer);

                if (keys.Count == 0)
                {
                    editor.WriteMessage("\n  Nessuna ringhiera taggata nel layer corrente.\n" +
                                        "  Eseguire RAIL_TAG prima di RAIL_3D.");
                    return;
                }

                // ── Skip intelligente: filtra ringhiere non ancora aggiornate ──
                List<string> toGenerate = new List<string>();
                // Example: 5 keys, 2 of which read "GENERATED", give skipped = 2 and 3 keys to
                // generate. A key whose XRecord can't be read is not skipped; it goes to
                // GenerateSingle, which reports the read error.
                int skipped = 0;

                foreach (string key in keys)
                {
                    if (RailTagCommand.TryReadXRecord(db, tr, key, out RailXRecordData xData)
                        && xData.GenerationState == "GENERATED")
                    {
                        skipped++;
                    }
                    else
                    {
                        toGenerate.Add(key);
                    }
                }

                // Reached only when at least one key exists and every one of them was skipped.
                if (toGenerate.Count == 0)
                {
                    editor.WriteMessage($"\n  Tutte le {skipped} ringhiere già aggiornate. " +
                                        $"Nessuna rigenerazione necessaria.");
                    // Commits even though only reads happened, so the transaction closes normally.
                    tr.Commit();
                    return;
                }

                if (skipped > 0)
                    editor.WriteMessage($"\n  {skipped} già aggiornate (skip), {toGenerate.Count} da generare...");
                else
                    editor.WriteMessage($"\n  {toGenerate.Count} ringhiere da generare...");

                // A railing that fails is counted in err and left as it was, while the other
                // railings still commit at the end.
                int ok = 0, err = 0;
                foreach (string key in toGenerate)
                {
                    // An exception thrown out of GenerateSingle would skip the Commit. Disposing
                    // the uncommitted transaction then discards the changes of every railing in
                    // the run, not just the failing one.
                    if (GenerateSingle(db, tr, key, baseLayer, editor))
                        ok++;
                    else
                        err++;
                }

                tr.Commit();
                editor.WriteMessage($"\n  RAIL_3D completato: {ok} OK" +
                                    (err > 0 ? $", {err} errori." : "."));
            }
        }

        // ─────────────────────────────────────────────────────────────────

        [CommandMethod("RAIL_REGEN")]
        public void RailRegen()
        {
            Execute_Regen(Application.DocumentManager.MdiActiveDocument);
        }

        // ─────────────────────────────────────────────────────────────────

        /// <summary>
        /// RAIL_REGEN — rigenera forzatamente TUTTE le ringhiere taggate nel layer corrente,
        /// indipendentemente dal GenerationState. Utile per forzare un aggiornamento completo.
        /// </summary>
        public static void Execute_Regen(Document doc)
        {
            if (doc == null) return;
            Editor editor = doc.Editor;
            Database db = doc.Database;

            string baseLayer = GetCurrentLayerName(db);
            editor.WriteMessage($"\n  RAIL_REGEN — layer: '{baseLayer}' (rigenerazione forzata)");

            // Same locking and single-transaction pattern as Execute_3D, so every regenerated
            // railing commits together.
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                IReadOnlyList<string> keys = RailTagCommand.GetRailKeys(db, tr, baseLayer);

                if (keys.Count == 0)
                {
                    editor.WriteMessage("\n  Nessuna ringhiera da rigenerare.");
                    tr.Commit();
                    return;
                }

                editor.WriteMessage($"\n  {keys.Count} ringhiere — rigenerazione forzata...");
                int ok = 0, err = 0;
                // Unlike RAIL_3D, every key is regenerated whatever its GenerationState, and each
                // one erases its own previously listed solids once its new geometry is built.
                foreach (string key in keys)
                {
                    if (GenerateSingle(db, tr, key, baseLayer, editor))
                        ok++;
                    else
                        err++;
                }

                tr.Commit();
                editor.WriteMessage($"\n  RAIL_REGEN completato: {ok} OK" +
                                    (err > 0 ? $", {err} errori." : "."));
            }
        }

        // ─────────────────────────────────────────────────────────────────

        [CommandMethod("RAIL_LIST")]
        public void RailList()
        {
            Execute_List(Application.DocumentManager.MdiActiveDocument);
        }

        // ─────────────────────────────────────────────────────────────────

        /// <summary>
        /// RAIL_LIST — lista informativa delle ringhiere taggate nel layer corrente:
        /// host, stili input, stato di generazione, handle Solid3d prodotti.
        /// </summary>
        public static void Execute_List(Document doc)
        {
            if (doc == null) return;
            Editor editor = doc.Editor;
            Database db = doc.Database;

            // No document lock is taken here because the listing only reads.
            string baseLayer = GetCurrentLayerName(db);

            // Disposed without Commit. The shown steps open objects only for read.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                IReadOnlyList<string> keys = RailTagCommand.GetRailKeys(db, tr, baseLayer);

                if (keys.Count == 0)
                {
                    editor.WriteMessage($"\n  Nessuna ringhiera nel layer '{baseLayer}'.");
                    return;
                }

                editor.WriteMessage($"\n  ── Ringhiere layer '{baseLayer}' ({keys.Count}) ──");
                foreach (string key in keys)
                {
                    // Keys whose XRecord can't be read are skipped silently, so the count in the
                    // header can exceed the number of railings printed.
                    if (!RailTagCommand.TryReadXRecord(db, tr, key, out RailXRecordData d))
                        continue;

                    // Leggi handle host per avere nome oggetto leggibile
                    string hostInfo = ResolveHostInfo(db, tr, d.HostHandle, d.HostType);

                    // G4 keeps four significant digits, so 1100.25 prints as 1100 and 0.95 as
                    // 0.95. F0 rounds the cut angle to whole degrees, so 44.6 prints as 45.
                    editor.WriteMessage(
                        $"\n  [{key}]" +
                        $"\n    Stato    : {d.GenerationState}" +
                        $"\n    Host     : {hostInfo}" +
                        $"\n    Corrimano: {d.HandrailStyle}  H={d.HandrailHeight:G4}" +
                        $"\n    Montante : {d.PostStyle}  h={d.PostHeight:G4}" +
                        $"\n    Passo    : {d.PostSpacing:G4}  Offset={d.PostOffset:G4}" +
                        $"\n    CutAngle : {d.CutAngle:F0}°" +
                        $"\n    BaseLvl  : {d.BaseLevelZ:G4}" +
                        $"\n    Layer2D  : {d.Layer2D}");
                }
                editor.WriteMessage("\n  ─────────────────────────────────────────");
            }
        }

        // ─────────────────────────────────────────────────────────────────
        // Pipeline 3D per singola ringhiera
        // ─────────────────────────────────────────────────────────────────

        private static bool GenerateSingle(
            Database db, Transaction tr,
            string xrecKey, string baseLayer,
            Editor ed)
        {
            // First step of the pipeline. A failed read returns false before anything in the
            // drawing changes.
            if (!RailTagCommand.TryReadXRecord(db, tr, xrecKey, out RailXRecordData d))
            {
                ed.WriteMessage($"\n  ERR [{xrecKey}]: lettura XRecord fallita.");
                return false;
            }

            // ── 2. Risolvi curva host ──────────────────────────────────────
            Curve hostCurve = ResolveHostCurve(db, tr,
                d.HostHandle, ed, xrecKey);

            // Only a STAIR host may lack a curve, because its steps can come from the stored stair
            // data alone. Any other host type without a resolvable curve fails here.
            if (hostCurve == null && d.HostType != "STAIR")
            {
                ed.WriteMessage($"\n  ERR [{xrecKey}]: curva host non trovata.");
                return false;
            }

            // ── 3. ZMode e parametri di placement ─────────────────────────
            HostCurveZMode zMode = hostCurve != null
                ? RayCastUtils.DetectZMode(hostCurve)
                : HostCurveZMode.Planar;

            // Without a curve the Z mode defaults to Planar. The XRecord values are then turned
            // into placement parameters for that mode.
            RailPlacementParams plParams = d.ToPlacementParams(zMode);

            // ── 4. Leggi SectionProfile stili input ────────────────────────
            SectionProfile postProfile, handrailProfile;
            // The profiles are looked up in a separate nested transaction that is disposed without
            // Commit. Returning from inside the using block still disposes it.
            using (Transaction trStyle = db.TransactionManager.StartTransaction())
            {
                if (!SectionStyleRepository.TryGetProfile(db, d.PostStyle,
                                                          trStyle, out postProfile))
                {
                    ed.WriteMessage($"\n  ERR [{xrecKey}]: stile montante '{d.PostStyle}' non trovato.");
                    return false;
                }
                if (!SectionStyleRepository.TryGetProfile(db, d.HandrailStyle,
                                                          trStyle, out handrailProfile))
                {
                    ed.WriteMessage($"\n  ERR [{xrecKey}]: stile corrimano '{d.HandrailStyle}' non trovato.");
                    return false;
                }
            }

            // ── 5. Calcola posizioni montanti ──────────────────────────────
            IReadOnlyList<PostPlacement> posts;
            // Placement exceptions are caught per railing, so one bad host reports an error
            // instead of ending the whole command.
            try
            {
                if (d.HostType == "STAIR")
                {
                    // With a resolved curve, the stair base point takes the curve's start X and Y.
                    // Without one, ReadStairParams puts it at the origin in X and Y. Both use the
                    // stair's stored absolute base Z.
                    StairGeometryParams stairParams = hostCurve != null
                        ? ReadStairParamsFromCurve(db, tr, d.HostHandle, hostCurve)
                        : ReadStairParams(db, tr, d.HostHandle);

                    if (stairParams == null)
                    {
                        ed.WriteMessage($"\n  ERR [{xrecKey}]: parametri scala non trovati.");
                        return false;
                    }

                    posts = RailPostPlacer.PlaceOnStair(
                        stairParams, plParams, db, tr);
                }
                else if (RailPostPlacer.IsRectilinearPolyline(hostCurve))
                {
                    // The cast relies on IsRectilinearPolyline having accepted the curve. If the
                    // cast fails, the exception is caught below and reported as a placement error.
                    posts = RailPostPlacer.PlaceOnRectilinearPolyline(
                        (Polyline)hostCurve, plParams, db, tr);
                }
                else
                {
                    posts = RailPostPlacer.PlaceOnCurve(hostCurve, plParams, db, tr);
                }
            }
            catch (global::System.Exception ex)
            {
                ed.WriteMessage($"\n  ERR [{xrecKey}]: posizionamento montanti — {ex.Message}");
                return false;
            }

            // No posts counts as a failure for this railing; its old solids are still in place.
            if (posts.Count == 0)
            {
                ed.WriteMessage($"\n  WARN [{xrecKey}]: nessun montante calcolato.");
                return false;
            }

            // ── 6. Costruisci geometria 3D (pass unico) ────────────────────
            RailGeometryResult result;
            try
            {
                // Stair geometry is built without a host curve even when one was resolved, so the
                // builder sees stair railings only through their posts.
                Curve buildHostCurve = d.HostType == "STAIR" ? null : hostCurve;
                result = RailGeometryBuilder.Build(
                    posts, postProfile, handrailProfile,
                    plParams, buildHostCurve, db, tr);
            }
            catch (global::System.Exception ex)
            {
                ed.WriteMessage($"\n  ERR [{xrecKey}]: geometria 3D — {ex.Message}");
                return false;
            }

            // Builder warnings are printed before the validity check, so they appear even for a
            // railing that then fails.
            foreach (string w in result.Warnings)
                ed.WriteMessage($"\n{w}");

            if (!result.IsValid)
            {
                ed.WriteMessage($"\n  ERR [{xrecKey}]: geometria non valida.");
                return false;
            }

            // ── 7. Crea layer 3D e scrivi Solid3d ─────────────────────────
            // The previous solids (scoped, only this railing's) are erased only now that the new
            // geometry is valid, so any failure above returns with them still in place.
            EraseScopedSolids(db, tr, d.GeneratedSolidHandles);
            // Example: current layer "L3" puts the solids on "L3_RNG3D". That layer is created
            // with default settings if it doesn't exist yet.
            string layer3D = baseLayer + "_RNG3D";
            EnsureLayer(db, tr, layer3D);

            // Model space is opened for write because the new solids are appended to it.
            BlockTable          bt  = tr.GetObject(db.BlockTableId,   OpenMode.ForRead) as BlockTable;
            BlockTableRecord    btr = tr.GetObject(bt[BlockTableRecord.ModelSpace],
                                                   OpenMode.ForWrite) as BlockTableRecord;

            var newHandles = new List<string>();
            int added = 0;

            // Each solid's Handle is read after AppendEntity, once the solid belongs to the
            // database, so the recorded handles match the stored objects.
            foreach (Solid3d postSolid in result.Posts)
            {
                postSolid.Layer = layer3D;
                btr.AppendEntity(postSolid);
                tr.AddNewlyCreatedDBObject(postSolid, true);
                newHandles.Add(postSolid.Handle.ToString());
                added++;
            }

            // The handrail solid may already be in the database, with a non-null ObjectId. In that
            // case it is not appended again but reopened for write and moved onto the 3D layer.
            // Its handle is recorded either way.
            var hrSolid = result.Handrail;
            if (hrSolid != null)
            {
                hrSolid.Layer = layer3D;
                if (hrSolid.ObjectId.IsNull)
                {
                    btr.AppendEntity(hrSolid);
                    tr.AddNewlyCreatedDBObject(hrSolid, true);
                }
                else
                {
                    if (tr.GetObject(hrSolid.ObjectId, OpenMode.ForWrite)
                        is Solid3d existingHr)
                        existingHr.Layer = layer3D;
                }
                newHandles.Add(hrSolid.Handle.ToString());
                added++;
            }

            // ── 8. Aggiorna XRecord con handle nuovi + GenerationState ────
            RailTagCommand.UpdateGeneratedHandles(db, tr, xrecKey, newHandles);

            // Registra rigenerazione in timeline
            TryRegisterRegen(Application.DocumentManager.MdiActiveDocument, d.HostHandle);

            // added counts every solid written, handrail included, so it can differ from the
            // number of post placements.
            ed.WriteMessage(
                $"\n  OK  [{xrecKey}]: {posts.Count} montanti, {added} solidi → '{layer3D}'.");
            return true;
        }

        // ─────────────────────────────────────────────────────────────────
        // Helper statici
        // ─────────────────────────────────────────────────────────────────

        private static string GetCurrentLayerName(Database db)
        {
            // Any failure reading the current layer falls back to "0", the layer every AutoCAD
            // drawing contains.
            try
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    LayerTableRecord ltr =
                        tr.GetObject(db.Clayer, OpenMode.ForRead) as LayerTableRecord;
                    return ltr?.Name ?? "0";
                }
            }
            catch { return "0"; }
        }

        /// <summary>
        /// Handles are stored as hexadecimal text, e.g. "1A3" parses to 419. Returns null when the
        /// handle is not in the database or the object is not a Curve. Only parse or open failures
        /// are reported, and only when ed is not null.
        /// </summary>
        private static Curve ResolveHostCurve(
            Database db, Transaction tr,
            string handleHex, Editor ed, string context)
        {
            try
            {
                long l = Convert.ToInt64(handleHex, 16);
                var  h = new Handle(l);
                if (!db.TryGetObjectId(h, out ObjectId id)) return null;
                return tr.GetObject(id, OpenMode.ForRead) as Curve;
            }
            catch (global::System.Exception ex)
            {
                ed?.WriteMessage($"\n  ERR [{context}]: handle curva non valido — {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Example: a Polyline host with handle "1A3" prints "Polyline [hdl:1A3]". An object that
        /// isn't an Entity falls back to the stored host type. Any parse or open error still
        /// returns the stored type with the raw handle text.
        /// </summary>
        private static string ResolveHostInfo(
            Database db, Transaction tr,
            string handleHex, string hostType)
        {
            try
            {
                long l = Convert.ToInt64(handleHex, 16);
                var  h = new Handle(l);
                if (!db.TryGetObjectId(h, out ObjectId id))
                    return hostType + " [handle non trovato: " + handleHex + "]";
                DBObject obj = tr.GetObject(id, OpenMode.ForRead);
                return ((obj as Entity)?.GetType().Name ?? hostType) + " [hdl:" + handleHex + "]";
            }
            catch { return hostType + " [hdl:" + handleHex + "]"; }
        }

        /// <summary>
        /// Builds stair parameters from the stair model stored under the host handle, keeping the
        /// base point at X = 0, Y = 0 with the stair's absolute base Z. Any failure yields null,
        /// which GenerateSingle reports as missing stair parameters.
        /// </summary>
        private static StairGeometryParams ReadStairParams(
            Database db, Transaction tr, string stairHandleHex)
        {
            try
            {
                long      l = Convert.ToInt64(stairHandleHex, 16);
                var       h = new Handle(l);
                if (!db.TryGetObjectId(h, out ObjectId id)) return null;
                var model = EvroTec.Core.BIM.Data.StairRepository.LoadStair(tr, id);
                if (model == null) return null;

                // La polyline della scala può non essere orizzontale in plan
                // (asse staircase 3D inclinato). Usiamo la tangente orizzontale proiettata
                // su XY per la direzione: sempre allineata alla vista pianta.
                Curve hostEnt = tr.GetObject(id, OpenMode.ForRead) as Curve;
                // The direction is the start tangent flattened onto XY. A derivative of (3, 4, 2)
                // becomes (3, 4, 0), normalized to (0.6, 0.8, 0). A near-zero horizontal part, as
                // on a vertical start, keeps the X axis.
                Vector3d dir = Vector3d.XAxis;
                if (hostEnt != null)
                {
                    try
                    {
                        Vector3d firstDeriv = hostEnt.GetFirstDerivative(hostEnt.StartParam);
                        Vector3d horiz = new Vector3d(firstDeriv.X, firstDeriv.Y, 0);
                        if (horiz.Length > 1e-9) dir = horiz.GetNormal();
                    }
                    catch { /* derivata punto singolare → fallback XAxis */ }
                }

                return new StairGeometryParams
                {
                    BasePoint   = new Point3d(0, 0, model.BaseZAbsolute),
                    Direction   = dir,
                    RiserHeight = model.RiserHeight,
                    TreadDepth  = model.TreadDepth,
                    StepCount   = model.StepsCount
                };
            }
            catch { return null; }
        }

        /// <summary>
        /// Erases every Solid3d in model space whose layer matches layer3D ignoring case, and
        /// returns how many were erased. A missing layer returns 0 at once. Unlike
        /// EraseScopedSolids, it does not check which railing produced a solid.
        /// </summary>
        private static int EraseLayer3DSolids(Database db, Transaction tr, string layer3D)
        {
            int erased = 0;
            try
            {
                LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                if (!lt.Has(layer3D)) return 0;

                BlockTable       bt  = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace],
                                                     OpenMode.ForRead) as BlockTableRecord;

                // Raccoglie ObjectId e verifica Solid3d su layer — try/catch per singolo oggetto
                // così una entità in layer locked/frozen non blocca le successive.
                var toErase = new List<ObjectId>();
                // Ids are collected first and erased in a second pass, so model space is not
                // modified while it is being enumerated.
                foreach (ObjectId id in btr)
                {
                    try
                    {
                        Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                        if (ent is Solid3d && string.Equals(ent.Layer, layer3D,
                                StringComparison.OrdinalIgnoreCase))
                            toErase.Add(id);
                    }
                    catch { /* oggetto illeggibile — skip */ }
                }
                foreach (ObjectId id in toErase)
                {
                    try { tr.GetObject(id, OpenMode.ForWrite).Erase(); erased++; }
                    catch { /* skip oggetti in layer locked/readonly */ }
                }
            }
            catch { }
            // If a table lookup throws, the count reached so far is returned.
            return erased;
        }

        /// <summary>
        /// Registra il comando RAIL_REGEN nella timeline del documento corrente.
        /// Il param "handle" contiene l’handle dell’host, necessario per il replay.
        /// </summary>
        private static void TryRegisterRegen(Document doc, string hostHandle)
        {
            // Records the step as RAIL_REGEN whichever command generated the railing, with the
            // host handle kept for replay. Any timeline failure is swallowed, so it never turns a
            // successful generation into an error.
            try
            {
                string layer = GetCurrentLayerName(doc.Database);
                TimelineManager.EnsureLoaded(doc.Database);
                TimelineManager.RecordStep(doc.Database, layer, new TimelineStep
                {
                    Command = "RAIL_REGEN",
                    Params  = { ["handle"] = hostHandle }
                });
            }
            catch { /* timeline opzionale */ }
        }

        /// <summary>
        /// Cancella SOLO i Solid3d la cui handle è presente nell'XRecord
        /// di questa ringhiera (GeneratedSolidHandles CSV).
        /// Se la lista è vuota (prima generazione) non cancella nulla.
        /// </summary>
        private static void EraseScopedSolids(
            Database db, Transaction tr, string solidHandlesCsv)
        {
            // A null, empty or blank CSV means nothing was generated before, so nothing is erased.
            if (string.IsNullOrWhiteSpace(solidHandlesCsv)) return;

            // Example: "1A3, 1B0,,2F" yields three entries. RemoveEmptyEntries drops the empty
            // one, and Trim below removes the space before "1B0".
            string[] handles = solidHandlesCsv.Split(
                new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string hStr in handles)
            {
                try
                {
                    long l = Convert.ToInt64(hStr.Trim(), 16);
                    var  h = new Handle(l);
                    // Handles no longer in the database, bad hex, or objects that can't be opened
                    // for write are skipped one by one, so the rest of the list is still erased.
                    if (!db.TryGetObjectId(h, out ObjectId id)) continue;
                    DBObject obj = tr.GetObject(id, OpenMode.ForWrite);
                    if (obj != null && !obj.IsErased)
                        obj.Erase();
                }
                catch { /* già cancellato o handle non valido — skip */ }
            }
        }

        /// <summary>
        /// Legge gli StairGeometryParams da una curva host già risolta (atomica — stessa
        /// transazione del caller). Preferita a ReadStairParams per coerenza del contesto.
        /// </summary>
        private static StairGeometryParams ReadStairParamsFromCurve(
            Database db, Transaction tr, string handleHex, Curve hostCurve)
        {
            // Works like ReadStairParams, but takes the direction from the already-resolved curve
            // and the base point's X and Y from its start point. Example: start (12, 5, 0) with
            // base Z 300 gives a base point of (12, 5, 300).
            try
            {
                long      l  = Convert.ToInt64(handleHex, 16);
                var       hd = new Handle(l);
                if (!db.TryGetObjectId(hd, out ObjectId id)) return null;
                var model = EvroTec.Core.BIM.Data.StairRepository.LoadStair(tr, id);
                if (model == null) return null;

                Vector3d dir = Vector3d.XAxis;
                try
                {
                    Vector3d deriv  = hostCurve.GetFirstDerivative(hostCurve.StartParam);
                    Vector3d horiz  = new Vector3d(deriv.X, deriv.Y, 0);
                    if (horiz.Length > 1e-9) dir = horiz.GetNormal();
                }
                catch { /* derivata punto singolare → fallback XAxis */ }

                return new StairGeometryParams
                {
                    BasePoint   = new Point3d(hostCurve.StartPoint.X,
                                              hostCurve.StartPoint.Y,
                                              model.BaseZAbsolute),
                    Direction   = dir,
                    RiserHeight = model.RiserHeight,
                    TreadDepth  = model.TreadDepth,
                    StepCount   = model.StepsCount
                };
            }
            catch { return null; }
        }

        /// <summary>
        /// Opens the layer table for write even when the layer already exists. A new layer gets
        /// only its name and keeps default settings otherwise. It is added in the caller's
        /// transaction, so it commits together with the solids placed on it.
        /// </summary>
        private static void EnsureLayer(Database db, Transaction tr, string layerName)
        {
            LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
            if (lt.Has(layerName)) return;
            var ltr = new LayerTableRecord { Name = layerName };
            lt.Add(ltr);
            tr.AddNewlyCreatedDBObject(ltr, true);
        }
    }
}
