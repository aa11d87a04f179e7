/*
 * Mirrors selected 3D solids across a vertical plane built from a picked line or polyline axis in
 * the XY plane, either as new copies or in place. A second command reports, without changing
 * anything, each solid's extension dictionary, BIM_TAG xrecord slots and XData applications.
 * MIRROR_AXIS gathers the solids, the axis and the mode, packs them into MirrorAxisParams and
 * passes them to ExecuteMirrorAxis, which can also be called directly with prepared parameters.
 * ExecuteMirrorAxis locks the document, uses one transaction for all solids and derives the plane
 * once with ComputeMirrorPlane. For each solid it either deep-clones it and rebuilds the copy's
 * XData, visual properties and BIM_TAG record, or transforms the source itself and rewrites its
 * MIRRORED: marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Exception = System.Exception;

namespace EvroTec.Modules.MirrorAxis
{
    /// <summary>
    /// Holds no state; every command gets its document, editor and database from the active
    /// document at call time, so instances can be shared safely by the command registration.
    /// </summary>
    public sealed class MirrorAxisCommands
    {
        /// <summary>
        /// Interactive entry point: asks in order for solids, then the axis, then the mode, and
        /// stops with a message if either selection is not OK; the mode prompt only aborts on an
        /// explicit Cancel.
        /// </summary>
        [CommandMethod("MIRROR_AXIS")]
        public void MirrorAxis()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // With no active document (for example, only the start tab open) the command returns
            // silently.
            if (doc == null) return;

            Editor ed = doc.Editor;
            Database db = doc.Database;

            PromptSelectionOptions pso = new PromptSelectionOptions
            {
                MessageForAdding = "\nSelect solids to mirror: ",
                RejectObjectsOnLockedLayers = true
            };
            // The DXF start-code filter limits the selection to 3DSOLID entities, so every id
            // passed on can be cast to Solid3d later.
            SelectionFilter filter = new SelectionFilter(new[]
            {
                new TypedValue((int)DxfCode.Start, "3DSOLID")
            });

            PromptSelectionResult psr = ed.GetSelection(pso, filter);
            if (psr.Status != PromptStatus.OK)
            {
                ed.WriteMessage("\n[MIRROR_AXIS] Selection cancelled.");
                return;
            }

            var solidIds = psr.Value.GetObjectIds().ToList();
            ed.WriteMessage($"\n  {solidIds.Count} solid(s) selected.");

            PromptEntityOptions peo = new PromptEntityOptions("\nSelect axis polyline (in XY plane): ")
            {
                AllowNone = false
            };
            peo.SetRejectMessage("\nSelect a polyline.");
            // The false argument means exact class matching, so classes derived from these three
            // are rejected with the reject message.
            peo.AddAllowedClass(typeof(Polyline), false);
            peo.AddAllowedClass(typeof(Polyline2d), false);
            // Also allow a simple Line entity as the axis
            peo.AddAllowedClass(typeof(Line), false);

            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK)
            {
                ed.WriteMessage("\n[MIRROR_AXIS] Axis selection cancelled.");
                return;
            }

            ObjectId axisId = per.ObjectId;

            PromptKeywordOptions pko = new PromptKeywordOptions("\nMirror mode [Copy/Replace] <Copy>: ")
            {
                AllowNone = true,
                AppendKeywordsToMessage = false
            };
            pko.Keywords.Add("Copy", "Copy", "Copy");
            pko.Keywords.Add("Replace", "Replace", "Replace");
            pko.Keywords.Default = "Copy";
            PromptResult prMode = ed.GetKeywords(pko);

            // In _Command context Esc can surface as a null/empty result rather
            // than an explicit Status.Cancel. Treat explicit cancel as abort; treat
            // null/empty result as Copy (safe default - non-destructive).
            if (prMode.Status == PromptStatus.Cancel) return;
            string keyword = prMode.StringResult ?? string.Empty;

            // Replace is chosen only when the prompt returned OK or Keyword and the text is
            // "Replace" or begins with R; for example, typing "r" gives Replace, while Enter with
            // an empty result falls through to Copy.
            MirrorAxisMode mode =
                (prMode.Status == PromptStatus.Keyword || prMode.Status == PromptStatus.OK) &&
                (keyword.Equals("Replace", StringComparison.OrdinalIgnoreCase) ||
                 keyword.StartsWith("R", StringComparison.OrdinalIgnoreCase))
                ? MirrorAxisMode.Replace
                : MirrorAxisMode.Copy; // default - non-destructive

            ed.WriteMessage(mode == MirrorAxisMode.Replace
                ? "\n  Mode: REPLACE (originals will be erased)."
                : "\n  Mode: COPY (originals remain).");

            // The command's job ends here; all database work, including locking, happens in
            // ExecuteMirrorAxis.
            var p = new MirrorAxisParams(solidIds, axisId, mode);
            ExecuteMirrorAxis(doc, p);
        }

        /// <summary>
        /// Does the mirroring for already chosen ids. It throws ArgumentNullException on a null
        /// document or parameter set; every other error is reported in the editor and does not
        /// propagate.
        /// </summary>
        public static void ExecuteMirrorAxis(Document doc, MirrorAxisParams p)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            if (p == null) throw new ArgumentNullException(nameof(p));

            Editor ed = doc.Editor;
            Database db = doc.Database;

            // The lock is needed when called from outside a command context (for example, a
            // modeless dialog); the transaction spans all solids, so the successful ones are
            // committed together at the end.
            using (DocumentLock docLock = doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    Plane mirrorPlane = ComputeMirrorPlane(tr, p.AxisId);
                    // A null plane covers an unsupported entity type, a zero-length axis or any
                    // error reading the axis; the transaction is aborted, so nothing changes.
                    if (mirrorPlane == null)
                    {
                        ed.WriteMessage("\n[MIRROR_AXIS] Could not compute mirror plane from axis.");
                        tr.Abort();
                        return;
                    }

                    // One matrix is built once and reused for every solid, so all copies reflect
                    // across the same plane.
                    Matrix3d mirror = Matrix3d.Mirroring(mirrorPlane);
                    ed.WriteMessage($"\n  Mirror plane normal: " +
                        $"({mirrorPlane.Normal.X:F4}, {mirrorPlane.Normal.Y:F4}, {mirrorPlane.Normal.Z:F4})");

                    // Model space is opened for write. In Copy mode it is the owner that
                    // DeepCloneObjects clones each copy into, so no copy is appended here.
                    BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    BlockTableRecord ms = (BlockTableRecord)tr.GetObject(
                        bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                    int done = 0;
                    int failed = 0;

                    // Each solid has its own try block; a failure increments failed and the loop
                    // continues. Changes already made to that solid before the failing step stay
                    // in the transaction and are committed with the rest.
                    foreach (ObjectId id in p.SolidIds)
                    {
                        // step names the last stage reached, so the failure message shows where a
                        // solid stopped, such as "B:clone" or "G:bim-tag".
                        string step = "init";
                        try
                        {
                            step = "A:open-source";
                            Solid3d source = (Solid3d)tr.GetObject(id, OpenMode.ForRead);
                            ed.WriteMessage($"\n  [{id.Handle}] layer={source.Layer}  hasExtDict={!source.ExtensionDictionary.IsNull}");

                            if (p.Mode == MirrorAxisMode.Copy)
                            {
                                step = "B:clone";
                                using var cloneMap = new IdMapping();
                                // Cloning into model space with deferTranslation false makes
                                // cloneMap hold the source-to-copy pair, which the next line uses
                                // to open the copy for write.
                                db.DeepCloneObjects(new ObjectIdCollection(new[] { id }), ms.ObjectId, cloneMap, false);
                                Solid3d mirrored = (Solid3d)tr.GetObject(cloneMap[id].Value, OpenMode.ForWrite);

                                // Transform geometry ONLY.
                                step = "C:transform";
                                // Only the copy is transformed; the source stays opened for read
                                // and is not changed in Copy mode.
                                mirrored.TransformBy(mirror);

                                // The clone is already in model space; strip all XData, copy visual props from source,
                                // re-add the BIM_TAG with MIRRORED status and copy the XData back.
                                step = "D:append-entity";
                                ed.WriteMessage($"  →copy={mirrored.Handle}");

                                step = "E:strip-all-xdata";
                                // Stripping must come before step H, because CopyXDataMarkups
                                // writes the source's XData back onto the copy and anything
                                // written first would be removed here.
                                StripAllXData(mirrored);

                                step = "F:visual-props";
                                CopyVisualProperties(source, mirrored);

                                step = "G:bim-tag";
                                // Passes the copy's ObjectId rather than the open entity; the
                                // helper reopens it for write within the same transaction.
                                CopyAndUpdateBimTag(tr, source, mirrored.ObjectId);

                                step = "H:xdata";
                                CopyXDataMarkups(tr, db, source, mirrored);
                            }
                            else
                            {
                                // Replace mode: in-place transform — XData and ExtDict stay on the object throughout.
                                step = "B:upgrade-open";
                                // UpgradeOpen turns the existing read-only open into a write open;
                                // without it TransformBy would fail on a read-only object.
                                source.UpgradeOpen();
                                step = "C:transform-inplace";
                                source.TransformBy(mirror);
                                step = "D:update-bim-tag";
                                // The handle passed is the solid's own, because in Replace mode
                                // the mirrored object and the original are the same entity.
                                UpdateBimTagMirroredFlag(tr, id, id.Handle.ToString());
                            }

                            ed.WriteMessage("  ✓");
                            done++;
                        }
                        catch (Exception exSolid)
                        {
                            ed.WriteMessage($"\n  [MIRROR_AXIS] Solid {id.Handle} FAILED at step {step}:" +
                                $"\n    {exSolid.GetType().Name}: {exSolid.Message}");
                            failed++;
                        }
                    }

                    // Commit runs even if every solid failed, so the summary counts reflect what
                    // was attempted; only an exception outside the per-solid blocks reaches the
                    // outer catch and aborts everything.
                    tr.Commit();
                    ed.WriteMessage($"\n[MIRROR_AXIS] Done. {done} solid(s) mirrored" +
                        (failed > 0 ? $", {failed} failed." : ".") +
                        (p.Mode == MirrorAxisMode.Copy ? " (copies created)" : " (in-place)"));
                }
                catch (Exception ex)
                {
                    tr.Abort();
                    ed.WriteMessage("\n[MIRROR_AXIS] Error: " + ex.Message);
                }
            }
        }

        // ---- helpers --------------------------------------------------------

        private static Plane? ComputeMirrorPlane(Transaction tr, ObjectId axisId)
        {
            // Builds a vertical plane that contains the axis: the normal lies in XY, perpendicular
            // to the line from the axis's first point to its last. Intermediate vertices and all Z
            // values are ignored. Any exception yields null.
            try
            {
                var dbObj = tr.GetObject(axisId, OpenMode.ForRead);
                Point3d start, end;

                switch (dbObj)
                {
                    case Polyline pl:
                        start = pl.GetPoint3dAt(0);
                        // Only the first and last vertices count, so a bent polyline acts as the
                        // straight chord between its ends.
                        end = pl.GetPoint3dAt(pl.NumberOfVertices - 1);
                        break;

                    case Polyline2d pl2d:
                        var pts = new List<Point3d>();
                        foreach (ObjectId vid in pl2d)
                        {
                            var v2 = (Vertex2d)tr.GetObject(vid, OpenMode.ForRead);
                            // Z is forced to 0 here; the other two cases drop Z later when dir and
                            // mid are built.
                            pts.Add(new Point3d(v2.Position.X, v2.Position.Y, 0));
                        }
                        // A Polyline2d with fewer than two vertices gives no direction, so null is
                        // returned instead of indexing an empty or one-point list.
                        if (pts.Count < 2) return null;
                        start = pts[0];
                        end = pts[^1];
                        break;

                    case Line ln:
                        start = ln.StartPoint;
                        end = ln.EndPoint;
                        break;

                    default:
                        return null;
                }

                Vector3d dir = new Vector3d(end.X - start.X, end.Y - start.Y, 0);
                // Endpoints closer than 1e-9 in plan, including a closed polyline whose last
                // vertex sits on its first, give no usable direction, and null is returned.
                if (dir.Length < 1e-9) return null;
                dir = dir.GetNormal();

                // Rotating the direction 90 degrees in XY gives the normal. Example: start (0,0)
                // and end (10,0) give dir (1,0,0), normal (0,1,0) and mid (5,0,0), so the plane is
                // y = 0 and a point (3,4,z) maps to (3,-4,z).
                Vector3d normal = new Vector3d(-dir.Y, dir.X, 0).GetNormal();

                Point3d mid = new Point3d((start.X + end.X) / 2.0, (start.Y + end.Y) / 2.0, 0);
                return new Plane(mid, normal);
            }
            catch { return null; }
        }

        /// <summary>
        /// Gives the copy a fresh extension dictionary whose BIM_TAG xrecord is the source's data
        /// plus one MIRRORED:&lt;source handle&gt; text entry. If the source has no dictionary, no
        /// BIM_TAG entry, or empty data, it returns early and leaves the copy's cloned dictionary
        /// untouched.
        /// </summary>
        private static void CopyAndUpdateBimTag(Transaction tr, Solid3d source, ObjectId mirroredId)
        {
            // Copy the BIM_TAG xrecord data and append a MIRRORED: annotation.
            // This creates a fresh ExtensionDictionary on the mirrored object with a
            // BIM_TAG xrecord.
            if (source.ExtensionDictionary.IsNull) return;

            DBDictionary srcExt = (DBDictionary)tr.GetObject(
                source.ExtensionDictionary, OpenMode.ForRead);

            if (!srcExt.Contains("BIM_TAG")) return;

            Xrecord srcXrec = (Xrecord)tr.GetObject(srcExt.GetAt("BIM_TAG"), OpenMode.ForRead);
            // Data may be null on an xrecord, so both null and zero length end the method here.
            TypedValue[]? data = srcXrec.Data?.AsArray();
            if (data == null || data.Length == 0) return;

            // Rebuild with MIRRORED: appended after the existing slots.
            var newData = new List<TypedValue>(data);
            // Existing entries are kept as they are, so a source that already carries a MIRRORED:
            // entry yields a copy with two. Example: [A, B] becomes [A, B, "MIRRORED:<source
            // handle>"].
            newData.Add(new TypedValue((int)DxfCode.Text, $"MIRRORED:{source.Handle}"));

            var build = new ResultBuffer(newData.ToArray());

            var mirroredSolid = (Solid3d)tr.GetObject(mirroredId, OpenMode.ForWrite);

            // Remove any ExtensionDictionary the clone carried over.
            if (!mirroredSolid.ExtensionDictionary.IsNull)
            {
                DBDictionary existing = (DBDictionary)tr.GetObject(
                    mirroredSolid.ExtensionDictionary, OpenMode.ForWrite);
                // The whole carried-over dictionary is erased, not just its BIM_TAG entry, so any
                // other entries the clone got from the source do not survive on the copy.
                existing.Erase();
            }

            // CreateExtensionDictionary needs the entity open for write, which the ForWrite open
            // above ensures.
            mirroredSolid.CreateExtensionDictionary();
            var newExt = (DBDictionary)tr.GetObject(
                mirroredSolid.ExtensionDictionary, OpenMode.ForWrite);

            var newXrec = new Xrecord { Data = build };
            newExt.SetAt("BIM_TAG", newXrec);
            // Registering the new xrecord with the transaction lets it be committed or aborted
            // with everything else; SetAt has already made the dictionary its owner.
            tr.AddNewlyCreatedDBObject(newXrec, true);
        }

        /// <summary>
        /// Used in Replace mode: removes every text slot that begins with MIRRORED: (any case) and
        /// appends one MIRRORED:&lt;originalHandle&gt;, so repeated runs leave exactly one marker.
        /// Example: [A, "MIRRORED:1F"] becomes [A, "MIRRORED:&lt;handle&gt;"].
        /// </summary>
        private static void UpdateBimTagMirroredFlag(Transaction tr, ObjectId solidId, string originalHandle)
        {
            var solid = (Solid3d)tr.GetObject(solidId, OpenMode.ForRead);
            if (solid.ExtensionDictionary.IsNull) return;

            DBDictionary ext = (DBDictionary)tr.GetObject(
                solid.ExtensionDictionary, OpenMode.ForRead);

            if (!ext.Contains("BIM_TAG")) return;

            Xrecord xrec = (Xrecord)tr.GetObject(ext.GetAt("BIM_TAG"), OpenMode.ForWrite);
            // A null Data is treated as empty, so the result is just the single new marker.
            var existing = xrec.Data?.AsArray() ?? Array.Empty<TypedValue>();
            var newData = existing.Where(tv =>
                !(tv.TypeCode == (short)DxfCode.Text &&
                  tv.Value is string s &&
                  s.StartsWith("MIRRORED:", StringComparison.OrdinalIgnoreCase)))
                .ToList();
            newData.Add(new TypedValue((int)DxfCode.Text, $"MIRRORED:{originalHandle}"));
            xrec.Data = new ResultBuffer(newData.ToArray());
        }

        /// <summary>
        /// Clears XData app by app: assigning a buffer that holds only an application name removes
        /// that application's XData block from the entity.
        /// </summary>
        private static void StripAllXData(Entity entity)
        {
            // Remove every RegApp's XData block from the mirrored object.
            ResultBuffer? xd = entity.XData;
            if (xd == null) return;

            // The names are collected into a list first because each assignment below changes
            // entity.XData while the names are being used.
            foreach (string? appName in xd.AsArray()
                .Where(tv => tv.TypeCode == (short)DxfCode.ExtendedDataRegAppName)
                .Select(tv => tv.Value as string)
                .Where(n => n != null)
                .ToList())
            {
                entity.XData = new ResultBuffer(
                    new TypedValue((int)DxfCode.ExtendedDataRegAppName, appName));
            }
        }

        /// <summary>
        /// Copies the layer in all cases; colour, material, linetype and lineweight are copied only
        /// when the source holds an explicit value, and the destination's own value is kept
        /// otherwise.
        /// </summary>
        private static void CopyVisualProperties(Entity source, Entity dest)
        {
            // Color, layer, material, linetype, lineweight are copied as direct props;
            // ByLayer/ByBlock values are left as they are on the destination.
            dest.Layer = source.Layer;
            if (source.Color.ColorMethod != ColorMethod.ByLayer &&
                source.Color.ColorMethod != ColorMethod.ByBlock)
                dest.Color = source.Color;

            string? mat = source.Material;
            // Empty, Global, ByLayer and ByBlock material names are skipped, in any letter case.
            if (!string.IsNullOrWhiteSpace(mat) &&
                !mat.Equals("Global", StringComparison.OrdinalIgnoreCase) &&
                !mat.Equals("ByLayer", StringComparison.OrdinalIgnoreCase) &&
                !mat.Equals("ByBlock", StringComparison.OrdinalIgnoreCase))
                dest.Material = mat;

            string? lt = source.Linetype;
            if (!string.IsNullOrWhiteSpace(lt) &&
                !lt.Equals("ByLayer", StringComparison.OrdinalIgnoreCase) &&
                !lt.Equals("ByBlock", StringComparison.OrdinalIgnoreCase))
                dest.Linetype = lt;

            if (source.LineWeight != LineWeight.ByLayer &&
                source.LineWeight != LineWeight.ByBlock)
                dest.LineWeight = source.LineWeight;

        }

        /// <summary>
        /// Writes the source's XData onto the destination one registered application at a time;
        /// each assignment replaces only that application's block, so the blocks accumulate instead
        /// of overwriting each other.
        /// </summary>
        private static void CopyXDataMarkups(Transaction tr, Database db,
            Solid3d source, Solid3d dest)
        {
            // Copy the XData of every registered application from the source to the mirrored solid.
            // BIM_TAG is handled separately by CopyAndUpdateBimTag.
            var regAppTable = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);
            // Every RegApp in the drawing is checked, so the cost grows with the number of
            // registered applications, not with how much XData the source has.
            foreach (ObjectId rId in regAppTable)
            {
                var reg = (RegAppTableRecord)tr.GetObject(rId, OpenMode.ForRead);
                ResultBuffer? xd = source.GetXDataForApplication(reg.Name);
                if (xd != null) dest.XData = xd;
            }
        }

        // ---- DIAGNOSTIC COMMAND ----------------------------------------

        [CommandMethod("MIRROR_AXIS_DIAG")]
        public void MirrorAxisDiag()
        {
            // Diagnostic command: for each selected solid it prints layer, colour method,
            // material, extension-dictionary keys, BIM_TAG slots with their type codes, and the
            // applications that have XData on it. It changes nothing.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            PromptSelectionOptions pso = new PromptSelectionOptions
            {
                MessageForAdding = "\nSelect solids to diagnose: "
            };
            var filter = new Autodesk.AutoCAD.EditorInput.SelectionFilter(new[]
            {
                new Autodesk.AutoCAD.DatabaseServices.TypedValue(
                    (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "3DSOLID")
            });
            var psr = ed.GetSelection(pso, filter);
            if (psr.Status != PromptStatus.OK) return;

            // An open-close transaction is used only for reading; it is never committed, and
            // nothing is opened for write.
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                ed.WriteMessage("\n═══════════════════════════════════════════════════════");
                ed.WriteMessage("\n  MIRROR_AXIS_DIAG — paste this output in chat");
                ed.WriteMessage("\n═══════════════════════════════════════════════════════");

                foreach (ObjectId id in psr.Value.GetObjectIds())
                {
                    try
                    {
                        var solid = (Solid3d)tr.GetObject(id, OpenMode.ForRead);
                        ed.WriteMessage($"\n\n  ── Solid {id.Handle} ──────────────────────");
                        ed.WriteMessage($"\n  Layer      : {solid.Layer}");
                        ed.WriteMessage($"\n  Color      : {solid.Color.ColorMethod}");
                        ed.WriteMessage($"\n  Material   : {solid.Material}");
                        ed.WriteMessage($"\n  ExtDict    : {(solid.ExtensionDictionary.IsNull ? "NULL" : "present")}");

                        if (!solid.ExtensionDictionary.IsNull)
                        {
                            var ext = (DBDictionary)tr.GetObject(
                                solid.ExtensionDictionary, OpenMode.ForRead);
                            ed.WriteMessage($"\n  ExtDict keys:");
                            foreach (DBDictionaryEntry entry in ext)
                            {
                                // ObjectClass may be null, so "?" is printed instead of a DXF
                                // name.
                                ed.WriteMessage($"\n    [{entry.Key}]  id={entry.Value}  " +
                                    $"type={entry.Value.ObjectClass?.DxfName ?? "?"}");
                            }

                            if (ext.Contains("BIM_TAG"))
                            {
                                // A BIM_TAG entry that is not an Xrecord makes the cast throw;
                                // that error is reported here and the rest of this solid's report
                                // still runs.
                                try
                                {
                                    var xrec = (Xrecord)tr.GetObject(
                                        ext.GetAt("BIM_TAG"), OpenMode.ForRead);
                                    var vals = xrec.Data?.AsArray();
                                    ed.WriteMessage($"\n  BIM_TAG slots ({vals?.Length ?? 0}):");
                                    if (vals != null)
                                        for (int i = 0; i < vals.Length; i++)
                                            ed.WriteMessage($"\n    [{i}] code={vals[i].TypeCode}  val={vals[i].Value}");
                                }
                                catch (Exception exTag)
                                {
                                    ed.WriteMessage($"\n  BIM_TAG READ ERROR: {exTag.GetType().Name}: {exTag.Message}");
                                }
                            }
                        }

                        // XData test — try reading each known RegApp
                        var regAppTable = (RegAppTable)tr.GetObject(
                            db.RegAppTableId, OpenMode.ForRead);
                        var appNames = new List<string>();
                        foreach (ObjectId rId in regAppTable)
                        {
                            var reg = (RegAppTableRecord)tr.GetObject(rId, OpenMode.ForRead);
                            // An application is listed only when the solid has XData for that
                            // exact registered name.
                            if (solid.GetXDataForApplication(reg.Name) != null)
                                appNames.Add(reg.Name);
                        }
                        ed.WriteMessage($"\n  XDATA apps : [{string.Join(", ", appNames)}]");
                    }
                    catch (Exception exSolid)
                    {
                        // A failure for one solid, such as an id that no longer opens, is reported
                        // with its handle, and the loop continues with the next solid.
                        ed.WriteMessage($"\n  Solid {id.Handle} DIAG ERROR: {exSolid.GetType().Name}: {exSolid.Message}");
                    }
                }
                ed.WriteMessage("\n═══════════════════════════════════════════════════════\n");
            }
        }
    }
}
