/*
 * Attaches railing data to a host curve or stair tag block picked in the current drawing, and
 * draws a flat plan outline and a text label for it. The command entry and RailTagEx gather
 * parameters in different orders, but both then run the same write sequence in one transaction.
 * First they read any existing record for the host, then erase it along with its tagged 2D
 * entities and listed solids. They then write a fresh record marked NEEDS_REGEN, make sure the 2D
 * layer exists and draw the 2D entities. Records live as Xrecords under one named dictionary in
 * the named objects dictionary, keyed by "BIM_RINGHIERA_" plus the host handle. The public read
 * and update helpers let later steps read a record, store solid handles and change its state.
 * Last-used values sit in static fields shared by every document in the session, and they change
 * only after a commit.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// RAIL_TAG v2 — Creates a managed RailXRecord entry linked to a host curve (line/polyline)
    /// or an existing stair TAG block (BIM_SCALA_XX or STAIR-L).
    /// The record stores: host handle, host type, handrail style, post style,
    /// handrail height, post height, post spacing, post offset, cut angle,
    /// base elevation Z, base layer name, 2D layer, generated solid handles
    /// and generation state.
    ///
    /// The 2D representation (section plan lines) is generated immediately.
    /// The 3D solid generation is deferred to RAIL_3D.
    /// </summary>
    public class RailTagCommand
    {
        // ───────────────────────────────────────────────────────────────────────
        //  Session memory (last-used values persisted in editor session)
        // ───────────────────────────────────────────────────────────────────────
        private static string s_lastHandrailStyle = "ROUND_40";
        private static string s_lastPostStyle     = "ROUND_30";
        /// <summary>
        /// A value of -1 means "not set yet". Callers test for a value greater than 0 and otherwise
        /// use a millimetre default converted to drawing units, so only positive values entered
        /// this session are remembered.
        /// </summary>
        private static double s_lastHandrailHeight = -1;
        private static double s_lastPostHeight     = -1;
        private static double s_lastPostSpacing    = -1;
        /// <summary>
        /// Offset and cut angle need no marker value: 0 and 90 are used directly as prompt
        /// defaults.
        /// </summary>
        private static double s_lastPostOffset     = 0.0;
        private static double s_lastCutAngle       = 90.0;

        // ───────────────────────────────────────────────────────────────────────
        //  Generation states
        // ───────────────────────────────────────────────────────────────────────
        public const string STATE_NEEDS_REGEN = "NEEDS_REGEN";
        /// <summary>
        /// Records are always written as NEEDS_REGEN. UpdateGeneratedHandles switches a record to
        /// GENERATED when it stores the solid handles.
        /// </summary>
        public const string STATE_GENERATED   = "GENERATED";

        // ───────────────────────────────────────────────────────────────────────
        //  XRecord key constant
        // ───────────────────────────────────────────────────────────────────────
        private const string BIM_DATA_KEY = "MelteRex_BIM_Data";
        /// <summary>
        /// Used in three places: as the first value of each record, in the dictionary key prefix
        /// "BIM_RINGHIERA_", and as the Xrecord name on the 2D entities that point back to a
        /// record.
        /// </summary>
        private const string TAG_RINGHIERA = "BIM_RINGHIERA";

        // ───────────────────────────────────────────────────────────────────────
        //  RAIL_TAG command
        // ───────────────────────────────────────────────────────────────────────
        [CommandMethod("RAIL_TAG")]
        public void RailTag()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            // MdiActiveDocument may be null when no drawing is open, and Execute returns at once
            // in that case.
            Execute(doc);
        }

        // ───────────────────────────────────────────────────────────────────────
        //  DWG-native entry point
        // ───────────────────────────────────────────────────────────────────────
        public static void Execute(Document doc)
        {
            if (doc == null) return;
            var ed = doc.Editor;
            var db = doc.Database;

            // Preflight: verify section styles are loaded
            using (var trPre = db.TransactionManager.StartTransaction())
            {
                // This transaction is only read and is never committed; disposing it aborts it,
                // which leaves the drawing unchanged.
                var styleNames = SectionStyleRepository.GetStyleNames(db, trPre);
                if (styleNames.Count == 0)
                {
                    ed.WriteMessage("\n  ERR: nessuno stile sezione nel DWG." +
                                    "\n  Eseguire RAIL_STYLE_LOAD prima di RAIL_TAG.");
                    // Stops before any prompt, so an empty style table never leads to a record
                    // that points at missing styles.
                    return;
                }
            }

            // 1 – Select host entity
            var pso = new PromptEntityOptions("\n  Seleziona curva host o TAG scala (STAIR-L): ");
            pso.SetRejectMessage("\n  Selezionare Line, Polyline, Spline, Arc, Circle o TAG STAIR-L.");
            pso.AddAllowedClass(typeof(Line), false);
            pso.AddAllowedClass(typeof(Polyline), false);
            pso.AddAllowedClass(typeof(Spline), false);
            pso.AddAllowedClass(typeof(Arc), false);
            pso.AddAllowedClass(typeof(Circle), false);
            pso.AddAllowedClass(typeof(BlockReference), false);

            // BlockReference is allowed so that stair tags can be picked. Any block passes this
            // filter, and IsStairTag decides later whether it counts as a stair.
            PromptEntityResult hostRes = ed.GetEntity(pso);
            if (hostRes.Status != PromptStatus.OK) return;

            // 2 – Show parameter dialog
            RailTagParams rp = PromptParameters(ed, db);
            // PromptParameters returns null when any of its prompts is cancelled, and the command
            // then ends without writing anything.
            if (rp == null) return;

            // 3 – Resolve base layer & level
            string baseLayer = db.Clayer.ToString();
            // db.Clayer.ToString() above is only a fallback, used if the current layer record
            // cannot be read; the layer name is what gets stored and used to build the layer
            // names.
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var ltr = tr.GetObject(db.Clayer, OpenMode.ForRead) as LayerTableRecord;
                if (ltr != null) baseLayer = ltr.Name;
            }
            // Any failure while looking up the level gives 0.0, so a layer without a matching
            // level still yields a record.
            double baseZ = TryGetBaseElevation(db, baseLayer);

            // 4 – Write entities
            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var hostEnt = tr.GetObject(hostRes.ObjectId, OpenMode.ForRead) as Entity;
                // Returning here disposes the transaction without a commit, so nothing is written
                // and session memory is left as it was.
                if (hostEnt == null) { ed.WriteMessage("\n  ERR: entità non valida."); return; }

                // A picked curve also counts as a stair when stair data is stored on it. HostType
                // is then "STAIR" even though the 2D outline is still drawn.
                bool isStair = IsStairTag(hostEnt, tr);
                string hostType   = isStair ? "STAIR" : "CURVE";
                string hostHandle = hostEnt.Handle.ToString();

                // Dedup: if a record for this host already exists, update it
                string xrecKey = "BIM_RINGHIERA_" + hostHandle;
                // Stays empty for a new host, so EraseScopedSolids returns at once and removes
                // nothing.
                string oldSolidHandles = string.Empty;
                // Opening or creating the dictionary for write here lets the same transaction
                // remove the old entry and add the new one.
                var bimData = GetOrCreateBimDataDict(db, tr);

                if (bimData.Contains(xrecKey))
                {
                    // Erase old xrecord and old 2D entities
                    var readTr = TryReadXRecord(db, tr, xrecKey, out var oldData);
                    // The old solid handles must be read before the record is erased; otherwise
                    // the solids made by an earlier RAIL_3D run could no longer be found.
                    if (readTr && oldData != null) oldSolidHandles = oldData.GeneratedSolidHandles ?? string.Empty;
                    var oldObjId = bimData.GetAt(xrecKey);
                    // The entry is removed from the dictionary and the Xrecord is erased. The key
                    // is then free for SetAt in WriteRailXRecord.
                    bimData.Remove(xrecKey);
                    tr.GetObject(oldObjId, OpenMode.ForWrite).Erase();
                }

                // Layer names come from the base layer. For example, base layer "P01" gives
                // "P01_RNG2D" and "P01_RNG3D".
                string layer2D = baseLayer + "_RNG2D";
                string layer3D = baseLayer + "_RNG3D";
                // Only entities on layer2D whose back-pointer equals this host's key are removed,
                // so other railings on the same layer stay.
                Purge2DEntities(db, tr, layer2D, hostHandle);
                EraseScopedSolids(db, tr, oldSolidHandles);

                // Write XRecord
                WriteRailXRecord(db, tr, bimData, xrecKey, hostHandle, hostType, rp, layer2D, baseZ);

                // Ensure 2D layer
                EnsureLayer(db, tr, layer2D);

                // Create 2D representation
                var hostCurve = hostEnt as Curve;
                // Only curves get an outline and label. A stair tag block is not a Curve, so for
                // it only the record is written. EnsureLayer runs first because AutoCAD raises an
                // error when an entity is given a layer name that does not exist.
                if (hostCurve != null)
                    Generate2DRepresentation(db, tr, hostCurve, rp, layer2D, xrecKey);

                // The erase, the new record, the layer and the 2D entities are all committed
                // together, so a failure before this point leaves the drawing unchanged.
                tr.Commit();

                // Persist session memory
                s_lastHandrailStyle  = rp.HandrailStyle;
                // Set only after the commit, so a cancelled or failed run does not change the next
                // defaults.
                s_lastPostStyle      = rp.PostStyle;
                s_lastHandrailHeight = rp.HandrailHeight;
                s_lastPostHeight     = rp.PostHeight;
                s_lastPostSpacing    = rp.PostSpacing;
                s_lastPostOffset     = rp.PostOffset;
                s_lastCutAngle       = rp.CutAngle;
            }

            // The 3D layer name is built above, but no solids are made here; this message tells
            // the user to run the command that builds them.
            ed.WriteMessage("\n  RAIL_TAG completato su layer '" + baseLayer + "'." +
                            "\n  Eseguire RAIL_3D per generare il modello BIM.");
        }

        // ───────────────────────────────────────────────────────────────────────
        //  Dialog-based entry point
        // ───────────────────────────────────────────────────────────────────────
        public static void RailTagEx(Document doc)
        {
            // Gets parameters from a dialog before asking for the host, and then follows the same
            // erase, write and draw order as Execute.
            if (doc == null) return;
            var ed = doc.Editor;
            var db = doc.Database;

            // Show dialog-based parameter input
            string baseLayerName = db.Clayer.ToString();
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var ltr = tr.GetObject(db.Clayer, OpenMode.ForRead) as LayerTableRecord;
                if (ltr != null) baseLayerName = ltr.Name;
            }

            // The dialog starts from session memory. Where a value is not set, it uses 1000 mm for
            // both heights and 1200 mm for spacing, converted to drawing units.
            DrawingUnits units = DrawingUnitsHelper.Detect(db);
            var dlg = new EvroTec.Gui.Wizard.PBRailAddModifyDialog(new RailTagParams
            {
                BaseLayerName  = baseLayerName,
                HandrailStyle  = s_lastHandrailStyle,
                HandrailHeight = s_lastHandrailHeight > 0 ? s_lastHandrailHeight : units.FromMm(1000),
                PostStyle      = s_lastPostStyle,
                PostHeight     = s_lastPostHeight     > 0 ? s_lastPostHeight     : units.FromMm(1000),
                PostOffset     = s_lastPostOffset,
                PostSpacing    = s_lastPostSpacing    > 0 ? s_lastPostSpacing    : units.FromMm(1200),
                CutAngle       = s_lastCutAngle
            });

            // Closing the dialog with anything but OK ends the command before any selection or
            // write.
            if (dlg.ShowDialog() != global::System.Windows.Forms.DialogResult.OK) return;
            RailTagParams rp = dlg.getRailTagParam();

            // Then select the host entity (same as RailTag)
            var pso = new PromptEntityOptions("\n  Seleziona curva host o TAG scala (STAIR-L): ");
            pso.SetRejectMessage("\n  Selezionare Line, Polyline, Spline, Arc, Circle o TAG STAIR-L.");
            pso.AddAllowedClass(typeof(Line), false);
            pso.AddAllowedClass(typeof(Polyline), false);
            pso.AddAllowedClass(typeof(Spline), false);
            pso.AddAllowedClass(typeof(Arc), false);
            pso.AddAllowedClass(typeof(Circle), false);
            pso.AddAllowedClass(typeof(BlockReference), false);

            PromptEntityResult hostRes = ed.GetEntity(pso);
            if (hostRes.Status != PromptStatus.OK) return;

            // Then write (same logic as RailTag.Execute above)
            double baseZ = TryGetBaseElevation(db, baseLayerName);

            // From here the steps match Execute: read the old handles, erase the old record, purge
            // the 2D entities and solids, write, create the layer, draw, commit, then remember the
            // values.
            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var hostEnt = tr.GetObject(hostRes.ObjectId, OpenMode.ForRead) as Entity;
                if (hostEnt == null) { ed.WriteMessage("\n  ERR: entità non valida."); return; }

                bool isStair = IsStairTag(hostEnt, tr);
                string hostType   = isStair ? "STAIR" : "CURVE";
                string hostHandle = hostEnt.Handle.ToString();
                string xrecKey    = "BIM_RINGHIERA_" + hostHandle;
                string oldSolidHandles = string.Empty;
                var bimData = GetOrCreateBimDataDict(db, tr);

                // The existing record is read first so that the solids from an earlier 3D run can
                // be erased by handle.
                if (bimData.Contains(xrecKey))
                {
                    var readOk = TryReadXRecord(db, tr, xrecKey, out var oldData);
                    if (readOk && oldData != null) oldSolidHandles = oldData.GeneratedSolidHandles ?? string.Empty;
                    var oldObjId = bimData.GetAt(xrecKey);
                    bimData.Remove(xrecKey);
                    tr.GetObject(oldObjId, OpenMode.ForWrite).Erase();
                }

                string layer2D = baseLayerName + "_RNG2D";
                string layer3D = baseLayerName + "_RNG3D";
                // Purging happens before the new 2D entities are made, so the new entities are
                // never matched and erased.
                Purge2DEntities(db, tr, layer2D, hostHandle);
                EraseScopedSolids(db, tr, oldSolidHandles);
                WriteRailXRecord(db, tr, bimData, xrecKey, hostHandle, hostType, rp, layer2D, baseZ);
                EnsureLayer(db, tr, layer2D);

                var hostCurve = hostEnt as Curve;
                if (hostCurve != null)
                    Generate2DRepresentation(db, tr, hostCurve, rp, layer2D, xrecKey);

                // Session memory below is updated only after this commit succeeds.
                tr.Commit();

                // Session memory update
                s_lastHandrailStyle  = rp.HandrailStyle;
                s_lastPostStyle      = rp.PostStyle;
                s_lastHandrailHeight = rp.HandrailHeight;
                s_lastPostHeight     = rp.PostHeight;
                s_lastPostSpacing    = rp.PostSpacing;
                s_lastPostOffset     = rp.PostOffset;
                s_lastCutAngle       = rp.CutAngle;
            }

            ed.WriteMessage("\n  RAIL_TAG completato su layer '" + baseLayerName + "'." +
                            "\n  Eseguire RAIL_3D per generare il modello BIM.");
        }

        // ───────────────────────────────────────────────────────────────────────
        //  Parameter prompts (7 prompts with session memory as defaults)
        // ───────────────────────────────────────────────────────────────────────
        private static RailTagParams PromptParameters(Editor ed, Database db)
        {
            // Asks seven questions in a fixed order and returns null as soon as one is cancelled,
            // so the caller never gets a half-filled RailTagParams.
            var rp = new RailTagParams();
            DrawingUnits units = DrawingUnitsHelper.Detect(db);

            // The post height default here is 900 mm, while RailTagEx uses 1000 mm. Both apply
            // only when no positive value has been remembered.
            double handrailDefault = s_lastHandrailHeight > 0 ? s_lastHandrailHeight : units.FromMm(1000);
            double postDefault     = s_lastPostHeight     > 0 ? s_lastPostHeight     : units.FromMm(900);
            double spacingDefault  = s_lastPostSpacing    > 0 ? s_lastPostSpacing    : units.FromMm(1200);

            // Prompt 1: Handrail style key
            var pso1 = new PromptStringOptions($"\n  Stile corrimano [{s_lastHandrailStyle}]: ")
            {
                AllowSpaces  = false,
                DefaultValue = s_lastHandrailStyle
            };
            PromptResult pr1 = ed.GetString(pso1);
            if (pr1.Status == PromptStatus.Cancel) return null;
            // Empty or blank input keeps the last style. Other input is trimmed and upper-cased,
            // so " round_40" becomes "ROUND_40".
            rp.HandrailStyle = string.IsNullOrWhiteSpace(pr1.StringResult)
                ? s_lastHandrailStyle : pr1.StringResult.Trim().ToUpperInvariant();

            // Prompt 2: Post style key
            var pso2 = new PromptStringOptions($"\n  Stile montante [{s_lastPostStyle}]: ")
            {
                AllowSpaces  = false,
                DefaultValue = s_lastPostStyle
            };
            PromptResult pr2 = ed.GetString(pso2);
            if (pr2.Status == PromptStatus.Cancel) return null;
            rp.PostStyle = string.IsNullOrWhiteSpace(pr2.StringResult)
                ? s_lastPostStyle : pr2.StringResult.Trim().ToUpperInvariant();

            // Validate styles exist
            using (var trV = db.TransactionManager.StartTransaction())
            {
                // A missing style only prints a warning; the name is kept and written to the
                // record.
                if (!SectionStyleRepository.Exists(db, rp.HandrailStyle, trV))
                    ed.WriteMessage($"\n  WARN: stile '{rp.HandrailStyle}' non trovato nel DWG.");
                if (!SectionStyleRepository.Exists(db, rp.PostStyle, trV))
                    ed.WriteMessage($"\n  WARN: stile '{rp.PostStyle}' non trovato nel DWG.");
            }

            // Prompt 3: Handrail height
            var pso3 = new PromptDoubleOptions($"\n  Altezza corrimano [{units.Format(handrailDefault)} {units.Label}]: ")
            {
                DefaultValue = handrailDefault,
                AllowNegative = false,
                AllowZero = false
            };
            PromptDoubleResult pr3 = ed.GetDouble(pso3);
            if (pr3.Status == PromptStatus.Cancel) return null;
            // Cancel has already returned. Any other status that is not OK falls back to the
            // default. AllowZero and AllowNegative make the editor reject 0 and negative heights.
            rp.HandrailHeight = pr3.Status == PromptStatus.OK ? pr3.Value : handrailDefault;

            // Prompt 4: Post height
            var pso4 = new PromptDoubleOptions($"\n  Altezza montante [{units.Format(postDefault)} {units.Label}]: ")
            {
                DefaultValue = postDefault,
                AllowNegative = false,
                AllowZero = false
            };
            PromptDoubleResult pr4 = ed.GetDouble(pso4);
            if (pr4.Status == PromptStatus.Cancel) return null;
            rp.PostHeight = pr4.Status == PromptStatus.OK ? pr4.Value : postDefault;

            // Prompt 5: Post spacing
            var pso5 = new PromptDoubleOptions($"\n  Passo montanti [{units.Format(spacingDefault)} {units.Label}] (Path1: inserire N scalini): ")
            {
                DefaultValue = spacingDefault,
                AllowNegative = false,
                AllowZero = false
            };
            PromptDoubleResult pr5 = ed.GetDouble(pso5);
            if (pr5.Status == PromptStatus.Cancel) return null;
            // The text asks for a step count for one path, but the number is stored as given in
            // PostSpacing.
            rp.PostSpacing = pr5.Status == PromptStatus.OK ? pr5.Value : spacingDefault;

            // Prompt 6: Post offset from reference curve
            double offDef = s_lastPostOffset;
            var pso6 = new PromptDoubleOptions($"\n  Offset laterale [{units.Format(offDef)} {units.Label}]: ")
            {
                DefaultValue = offDef,
                AllowNegative = true
            };
            PromptDoubleResult pr6 = ed.GetDouble(pso6);
            if (pr6.Status == PromptStatus.Cancel) return null;
            // The offset may be negative, which allows a side offset in either direction from the
            // host curve.
            rp.PostOffset = pr6.Status == PromptStatus.OK ? pr6.Value : offDef;

            // Prompt 7: Post cut angle (degrees, 0=muretto, 90=taglio verticale)
            var pso7 = new PromptDoubleOptions($"\n  Angolo taglio ° (0=muretto, 90=verticale) [{s_lastCutAngle:F0}]: ")
            {
                DefaultValue = s_lastCutAngle,
                AllowNegative = false
            };
            PromptDoubleResult pr7 = ed.GetDouble(pso7);
            if (pr7.Status == PromptStatus.Cancel) return null;
            // Typed values are clamped to 0 to 90. For example, 120 becomes 90. Negative input is
            // already blocked by AllowNegative.
            rp.CutAngle = pr7.Status == PromptStatus.OK
                ? Math.Max(0, Math.Min(90, pr7.Value)) : s_lastCutAngle;

            // Resolve base layer
            using (var trL = db.TransactionManager.StartTransaction())
            {
                var ltr = trL.GetObject(db.Clayer, OpenMode.ForRead) as LayerTableRecord;
                // A current layer record that cannot be read gives an empty name rather than an
                // error.
                rp.BaseLayerName = ltr?.Name ?? string.Empty;
            }

            // All seven fields and BaseLayerName are set at this point. Execute still stores its
            // own base layer name for the layer names and elevation.
            return rp;
        }

        // ───────────────────────────────────────────────────────────────────────
        //  WriteRailXRecord  (16 TypedValues: tag + 15 fields)
        // ───────────────────────────────────────────────────────────────────────
        private static void WriteRailXRecord(
            Database db, Transaction tr, DBDictionary bimData, string xrecKey,
            string hostHandle, string hostType, RailTagParams rp,
            string layer2D, double baseLevelZ)
        {
            // A new Xrecord is built for each call. Updates replace the whole record rather than
            // editing it in place.
            var xrec = new Xrecord { XlateReferences = true };

            // The order of values is a fixed layout that TryReadXRecord reads by index and the
            // Update methods change at indexes 14 and 15. Group code 1 is text, 40 is a real
            // number and 90 is a 32-bit integer. Sweep segments are always 32, and the solid
            // handles start empty.
            var buf = new ResultBuffer(
                new TypedValue(1,  TAG_RINGHIERA),     // 0 Tag
                new TypedValue(1,  hostHandle),        // 1 HostHandle
                new TypedValue(1,  hostType),          // 2 HostType
                new TypedValue(1,  rp.HandrailStyle),  // 3 HandrailStyle key
                new TypedValue(1,  rp.PostStyle),      // 4 PostStyle key
                new TypedValue(40, rp.HandrailHeight), // 5 HandrailHeight
                new TypedValue(40, rp.PostHeight),     // 6 PostHeight
                new TypedValue(40, rp.PostSpacing),    // 7 PostSpacing
                new TypedValue(40, rp.PostOffset),     // 8 PostOffset
                new TypedValue(40, rp.CutAngle),       // 9 CutAngle degrees
                new TypedValue(40, baseLevelZ),        // 10 BaseLevelZ
                new TypedValue(1,  rp.BaseLayerName),  // 11 BaseLayerName
                new TypedValue(1,  layer2D),           // 12 2DLayer
                new TypedValue(90, 32),                // 13 sweep segments
                new TypedValue(1,  string.Empty),      // 14 GeneratedSolidHandles
                new TypedValue(1,  STATE_NEEDS_REGEN)  // 15 GenerationState
            );

            xrec.Data = buf;
            // SetAt requires that the key is not already taken by a live entry. The callers remove
            // any old entry first.
            bimData.SetAt(xrecKey, xrec);
            tr.AddNewlyCreatedDBObject(xrec, true);
        }

        // ───────────────────────────────────────────────────────────────────────
        //  2D representation (section plan lines)
        // ───────────────────────────────────────────────────────────────────────
        private static void Generate2DRepresentation(
            Database db, Transaction tr, Curve hostCurve, RailTagParams rp,
            string layer2D, string xrecKey)
        {
            // Drawing units are needed so that the label height and the values in the label match
            // the drawing.
            DrawingUnits units = DrawingUnitsHelper.Detect(db);

            var bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
            // Model space is opened for write because the outline and the label are added to it.
            var ms = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

            // Project host curve onto Z=0 plane for 2D
            try
            {
                // The outline is a copy of the host, so the host curve itself is never moved or
                // changed.
                var curveClone = hostCurve.Clone() as Entity;
                if (curveClone != null)
                {
                    var plane = new Plane(Point3d.Origin, Vector3d.ZAxis);
                    // Projects along Z onto the XY plane. For example, a line from (0,0,3000) to
                    // (5000,0,3500) becomes (0,0,0) to (5000,0,0).
                    Matrix3d proj = Matrix3d.Projection(plane, Vector3d.ZAxis);
                    curveClone.TransformBy(proj);
                    curveClone.Layer = layer2D;
                    curveClone.ColorIndex = 256; // BYLAYER
                    ms.AppendEntity(curveClone);
                    tr.AddNewlyCreatedDBObject(curveClone, true);
                    // The back-pointer holds the record key, such as "BIM_RINGHIERA_2A3F", which
                    // is the exact value Purge2DEntities compares against.
                    BimLayerUtils.WriteXRecord(tr, curveClone.ObjectId, TAG_RINGHIERA, new ResultBuffer(new TypedValue(1, xrecKey)));
                }
            }
            catch { /* skip */ }

            // Text label at midpoint
            Point3d mid = GetCurveMidpoint(hostCurve);
            // Placed at the host's parameter midpoint with Z set to 0. The height is 150 mm in
            // drawing units. The text shows height, spacing and cut angle, for example α=90°.
            var txt = new DBText
            {
                TextString = $"{TAG_RINGHIERA}\n" +
                             $"H={units.Format(rp.HandrailHeight)}{units.Label} " +
                             $"P={units.Format(rp.PostSpacing)}{units.Label} " +
                             $"α={rp.CutAngle:F0}°",
                Position   = new Point3d(mid.X, mid.Y, 0),
                Height     = units.FromMm(150),
                Layer      = layer2D,
                ColorIndex = 256 // BYLAYER
            };
            // The label is added outside the try block, so it is still made when the outline copy
            // fails.
            ms.AppendEntity(txt);
            tr.AddNewlyCreatedDBObject(txt, true);
            // Outline and label carry the railing's record key, so Purge2DEntities removes only
            // this railing's 2D entities.
            BimLayerUtils.WriteXRecord(tr, txt.ObjectId, TAG_RINGHIERA, new ResultBuffer(new TypedValue(1, xrecKey)));
        }

        /// <summary>
        /// Returns the point at the middle of the curve's parameter range. That is the geometric
        /// midpoint for a line, but for a polyline it is a vertex position: a three-vertex polyline
        /// has parameters 0 to 2, so parameter 1 is its middle vertex. Any failure gives the
        /// origin.
        /// </summary>
        private static Point3d GetCurveMidpoint(Curve curve)
        {
            try
            {
                // Parameters need not start at 0; taking the average of the start and end
                // parameters covers any range.
                double mid = (curve.StartParam + curve.EndParam) / 2.0;
                return curve.GetPointAtParameter(mid);
            }
            catch { return Point3d.Origin; }
        }

        // ───────────────────────────────────────────────────────────────────────
        //  Purge helpers (2D entities + solids on layer)
        // ───────────────────────────────────────────────────────────────────────
        private static void Purge2DEntities(Database db, Transaction tr, string layer2D, string hostHandle)
        {
            // Any error, including one on a single entity, is swallowed, so a purge never stops
            // the command; at worst some entities are left in place.
            try
            {
                var lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                // If the layer does not exist, nothing can sit on it, so there is nothing to
                // purge. Otherwise the model-space entities on that layer, matched
                // case-insensitively, that carry this host's record key are erased.
                if (!lt.Has(layer2D)) return;

                var bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                var ms = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

                var toErase = new List<ObjectId>();
                foreach (ObjectId id in ms)
                {
                    try
                    {
                        var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                        if (ent == null || ent.IsErased) continue;
                        // Both tests must hold: the layer name, ignoring case, and a back-pointer
                        // whose first value equals "BIM_RINGHIERA_" plus the host handle. An
                        // entity with no such Xrecord gives null and is kept.
                        if (string.Equals(ent.Layer, layer2D, StringComparison.OrdinalIgnoreCase)
                            && BimLayerUtils.ReadXRecord(tr, id, TAG_RINGHIERA)?.AsArray().FirstOrDefault().Value as string == TAG_RINGHIERA + "_" + hostHandle)
                            toErase.Add(id);
                    }
                    catch { /* skip */ }
                }
                // Ids are collected first and erased afterwards, so model space is never changed
                // while it is being enumerated.
                foreach (var id in toErase)
                {
                    try { tr.GetObject(id, OpenMode.ForWrite).Erase(); } catch { /* skip */ }
                }
            }
            catch { /* skip */ }
        }

        /// <summary>
        /// Erases every Solid3d on the given 3D layer, whatever host it belongs to, and does
        /// nothing when the layer does not exist.
        /// </summary>
        private static void Purge3DSolids(Database db, Transaction tr, string layer3D)
        {
            try
            {
                var lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                if (!lt.Has(layer3D)) return;
                var bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                var ms = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

                var toErase = new List<ObjectId>();
                foreach (ObjectId id in ms)
                {
                    try
                    {
                        if (!(tr.GetObject(id, OpenMode.ForRead) is Entity ent) || ent.IsErased) continue;
                        // Only 3D solids are removed, so lines or text on the 3D layer stay.
                        if (ent is Solid3d && string.Equals(ent.Layer, layer3D, StringComparison.OrdinalIgnoreCase))
                            toErase.Add(id);
                    }
                    catch { /* skip */ }
                }
                foreach (var id in toErase)
                {
                    try { tr.GetObject(id, OpenMode.ForWrite).Erase(); } catch { /* skip */ }
                }
            }
            catch { /* skip */ }
        }

        /// <summary>
        /// Takes a comma-separated list of hex handles, such as "2A3F,2A40", and erases each object
        /// that still exists in this database. Null or blank input does nothing.
        /// </summary>
        private static void EraseScopedSolids(Database db, Transaction tr, string solidHandlesCsv)
        {
            if (string.IsNullOrWhiteSpace(solidHandlesCsv)) return;

            var parts = solidHandlesCsv.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++)
            {
                try
                {
                    // Handles are hexadecimal text, so "2A3F" becomes 10815. A badly formed entry
                    // throws and is skipped by the catch, and the remaining entries are still
                    // handled.
                    long h = Convert.ToInt64(parts[i].Trim(), 16);
                    var handle = new Handle(h);
                    // A handle with no live object is skipped. Handles of objects that are already
                    // erased are passed over by the IsErased check below.
                    if (!db.TryGetObjectId(handle, out var id)) continue;
                    var obj = tr.GetObject(id, OpenMode.ForWrite);
                    if (obj != null && !obj.IsErased) obj.Erase();
                }
                catch { /* skip orphan handle */ }
            }
        }

        // ───────────────────────────────────────────────────────────────────────
        //  Helpers
        // ───────────────────────────────────────────────────────────────────────
        private static bool IsStairTag(Entity entity, Transaction tr)
        {
            // A block counts as a stair tag when its definition name contains "BIM_SCALA" or
            // "STAIR", ignoring case. For example, "STAIR-L" and "bim_scala_01" both match.
            if (entity is BlockReference br)
            {
                try
                {
                    var bd = tr.GetObject(br.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                    if (bd?.Name != null &&
                        (bd.Name.IndexOf("BIM_SCALA", StringComparison.OrdinalIgnoreCase) >= 0 ||
                         bd.Name.IndexOf("STAIR",     StringComparison.OrdinalIgnoreCase) >= 0))
                        return true;
                }
                catch { /* skip */ }
                return false;
            }
            // A curve counts as a stair host only when StairRepository finds stair data for it;
            // any error while loading counts as no stair.
            if (entity is Curve)
            {
                try
                {
                    var sd = EvroTec.Core.BIM.Data.StairRepository.LoadStair(tr, entity.ObjectId);
                    if (sd != null) return true;
                }
                catch { /* skip */ }
            }
            return false;
        }

        private static DBDictionary GetOrCreateBimDataDict(Database db, Transaction tr)
        {
            // The named objects dictionary is opened for write even when the entry already exists,
            // so that a new entry can be added without opening it again.
            var nod = tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite) as DBDictionary;
            if (nod.Contains(BIM_DATA_KEY))
                return tr.GetObject(nod.GetAt(BIM_DATA_KEY), OpenMode.ForWrite) as DBDictionary;

            // Made only when the key is missing. Later calls in the same or later transactions
            // find it and reuse it.
            var dict = new DBDictionary();
            nod.SetAt(BIM_DATA_KEY, dict);
            tr.AddNewlyCreatedDBObject(dict, true);
            return dict;
        }

        /// <summary>
        /// Adds a layer with default properties only when the name is not already in the table; an
        /// existing layer is left as it is.
        /// </summary>
        private static void EnsureLayer(Database db, Transaction tr, string layerName)
        {
            var lt = tr.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
            if (lt.Has(layerName)) return;
            var ltr = new LayerTableRecord { Name = layerName };
            lt.Add(ltr);
            tr.AddNewlyCreatedDBObject(ltr, true);
        }

        // ───────────────────────────────────────────────────────────────────────
        //  Read RailXRecord
        // ───────────────────────────────────────────────────────────────────────
        public static bool TryReadXRecord(
            Database db, Transaction tr, string xrecKey,
            out RailXRecordData data)
        {
            // data stays null on every false path, including exceptions thrown while building the
            // object, because it is set only when the initializer finishes.
            data = null;
            try
            {
                var nod = tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
                if (!nod.Contains(BIM_DATA_KEY)) return false;

                var bimData = tr.GetObject(nod.GetAt(BIM_DATA_KEY), OpenMode.ForRead) as DBDictionary;
                if (bimData == null || !bimData.Contains(xrecKey)) return false;

                var xrec = tr.GetObject(bimData.GetAt(xrecKey), OpenMode.ForRead) as Xrecord;
                if (xrec?.Data == null) return false;

                var vals = new List<TypedValue>();
                var iter = xrec.Data.GetEnumerator();
                while (iter.MoveNext()) vals.Add(iter.Current);

                // At least 14 values are needed, up to the sweep value. A 14-value record reads
                // with empty solid handles and NEEDS_REGEN.
                if (vals.Count < 14) return false;

                // Values are read by position and not by group code, so the order of values in
                // WriteRailXRecord must not change. A text value that is null or of the wrong type
                // reads as null.
                data = new RailXRecordData
                {
                    Tag             = vals[0].Value as string,
                    HostHandle      = vals[1].Value as string,
                    HostType        = vals[2].Value as string,
                    HandrailStyle   = vals[3].Value as string,
                    PostStyle       = vals[4].Value as string,
                    HandrailHeight  = Convert.ToDouble(vals[5].Value),
                    PostHeight      = Convert.ToDouble(vals[6].Value),
                    PostSpacing     = Convert.ToDouble(vals[7].Value),
                    PostOffset      = Convert.ToDouble(vals[8].Value),
                    CutAngle        = Convert.ToDouble(vals[9].Value),
                    BaseLevelZ      = Convert.ToDouble(vals[10].Value),
                    BaseLayerName   = vals[11].Value as string,
                    Layer2D         = vals[12].Value as string,
                    SweepResolution = Convert.ToInt32(vals[13].Value),
                    GeneratedSolidHandles = vals.Count > 14
                                            ? vals[14].Value as string ?? string.Empty
                                            : string.Empty,
                    GenerationState = vals.Count > 15
                                      ? vals[15].Value as string ?? STATE_NEEDS_REGEN
                                      : STATE_NEEDS_REGEN
                };
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Stores the given handles at index 14 as a comma-separated list and sets the state at
        /// index 15 to GENERATED. It changes only an existing record and keeps every other value.
        /// </summary>
        public static void UpdateGeneratedHandles(
            Database db, Transaction tr, string xrecKey, IEnumerable<string> solidHandles)
        {
            try
            {
                var nod = tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
                if (!nod.Contains(BIM_DATA_KEY)) return;

                var bimData = tr.GetObject(nod.GetAt(BIM_DATA_KEY), OpenMode.ForRead) as DBDictionary;
                if (bimData == null || !bimData.Contains(xrecKey)) return;

                var xrec = tr.GetObject(bimData.GetAt(xrecKey), OpenMode.ForWrite) as Xrecord;
                if (xrec?.Data == null) return;

                var values = new List<TypedValue>();
                var iter = xrec.Data.GetEnumerator();
                while (iter.MoveNext()) values.Add(iter.Current);

                // An empty list gives an empty string, which EraseScopedSolids treats as "nothing
                // to erase".
                string csv = string.Join(",", solidHandles);
                while (values.Count < 14) values.Add(new TypedValue(1, string.Empty));
                // Padding to 14 makes sure the handles land at index 14 in a short record, with no
                // gaps before them.
                if (values.Count > 14) values[14] = new TypedValue(1, csv);
                else values.Add(new TypedValue(1, csv));

                while (values.Count < 15) values.Add(new TypedValue(1, string.Empty));
                // After the handles are placed, padding to 15 makes sure the state sits at index
                // 15, matching what TryReadXRecord reads.
                if (values.Count > 15) values[15] = new TypedValue(1, STATE_GENERATED);
                else values.Add(new TypedValue(1, STATE_GENERATED));

                // The whole buffer is replaced, because an Xrecord's data is set as a unit.
                xrec.Data = new ResultBuffer(values.ToArray());
            }
            catch { /* skip */ }
        }

        /// <summary>
        /// Writes any state string at index 15, padding with empty text values when the record is
        /// shorter. Every other value is kept.
        /// </summary>
        public static void UpdateGenerationState(
            Database db, Transaction tr, string xrecKey, string newState)
        {
            try
            {
                var nod = tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
                if (!nod.Contains(BIM_DATA_KEY)) return;

                var bimData = tr.GetObject(nod.GetAt(BIM_DATA_KEY), OpenMode.ForRead) as DBDictionary;
                if (bimData == null || !bimData.Contains(xrecKey)) return;

                var xrec = tr.GetObject(bimData.GetAt(xrecKey), OpenMode.ForWrite) as Xrecord;
                if (xrec?.Data == null) return;

                var values = new List<TypedValue>();
                var iter = xrec.Data.GetEnumerator();
                while (iter.MoveNext()) values.Add(iter.Current);

                while (values.Count < 15) values.Add(new TypedValue(1, string.Empty));
                // Callers can set NEEDS_REGEN again this way, for example after changing
                // parameters, without touching the stored handles.
                if (values.Count > 15) values[15] = new TypedValue(1, newState);
                else values.Add(new TypedValue(1, newState));

                xrec.Data = new ResultBuffer(values.ToArray());
            }
            catch { /* skip */ }
        }

        /// <summary>
        /// Returns the keys of railing records whose stored base layer name matches, ignoring case.
        /// It returns an empty list when the dictionary is missing or on any error.
        /// </summary>
        public static IReadOnlyList<string> GetRailKeys(
            Database db, Transaction tr, string baseLayerName)
        {
            var keys = new List<string>();
            try
            {
                var nod = tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;
                if (!nod.Contains(BIM_DATA_KEY)) return keys;

                var bimData = tr.GetObject(nod.GetAt(BIM_DATA_KEY), OpenMode.ForRead) as DBDictionary;
                if (bimData == null) return keys;

                foreach (DBDictionaryEntry entry in bimData)
                {
                    // The prefix check skips other entries that may share the dictionary before
                    // the cost of reading the record.
                    if (!entry.Key.StartsWith("BIM_RINGHIERA_", StringComparison.OrdinalIgnoreCase)) continue;
                    // A record that cannot be read, for example one with fewer than 14 values, is
                    // left out rather than causing an error.
                    if (TryReadXRecord(db, tr, entry.Key, out var data) &&
                        string.Equals(data.BaseLayerName, baseLayerName, StringComparison.OrdinalIgnoreCase))
                        keys.Add(entry.Key);
                }
            }
            catch { /* skip */ }
            return keys;
        }

        /// <summary>
        /// Reads the base elevation of the level tied to the layer name. Any exception, such as a
        /// level that does not exist, gives 0.0.
        /// </summary>
        private static double TryGetBaseElevation(Database db, string layerName)
        {
            try
            {
                LevelManager.EnsureLoaded(db);
                // EnsureLoaded runs before Get so that the level data for this database is
                // available.
                return LevelManager.Get(layerName).BaseElevation;
            }
            catch { return 0.0; }
        }
    }
}
