/*
 * Registers AutoCAD commands that tag closed 2D curves (lightweight polylines, circles, splines)
 * as BIM ceilings and build 3D solids from them. Tagging takes an upper and a lower offset
 * relative to the Top elevation of the level tied to a drawing layer, and stores them through
 * CeilingRepository on each outermost curve; curves lying inside a larger one are treated as
 * openings and left untagged. Editing and CEILING_3D regeneration extrude a tagged curve between
 * its two offsets onto a companion layer named by GetTargetLayer with a "_C3D" suffix, and
 * subtract the openings. They then stamp each solid with a CEILING_SRC xrecord holding the source
 * handle in hex. That link lets a later edit start from the picked solid, find its curve, and
 * erase only the solids derived from it before rebuilding.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.BIM.Model;
using EvroTec.Gui.Wizard.PBCeilAddAndEditDialog;
using EvroTec.Properties;

using static EvroTec.Core.BIM.Geometry.ClosedCurveGeometry;

using AcColor = Autodesk.AutoCAD.Colors.Color;
using AcColorMethod = Autodesk.AutoCAD.Colors.ColorMethod;
using AcException = Autodesk.AutoCAD.Runtime.Exception;
using AcExceptionStatus = Autodesk.AutoCAD.Runtime.ErrorStatus;
using AcRXClass = Autodesk.AutoCAD.Runtime.RXClass;
using AcRXObject = Autodesk.AutoCAD.Runtime.RXObject;

namespace EvroTec.Core.BIM.Commands
{
    public class CeilingCommands
    {
        /// <summary>
        /// Shared tolerance with two uses: a tagged ceiling thinner than this never becomes a slab
        /// in CEILING_3D, and a base Z within ±TOLL of zero skips the translation in
        /// ExtrudeCurveStatic.
        /// </summary>
        private const double TOLL = 0.001;
        /// <summary>
        /// Key of the xrecord in a solid's extension dictionary whose first text value is the hex
        /// handle of the 2D curve the solid was extruded from; written by WriteCeilingSrc, read by
        /// ResolveSourceFromSolid and PurgeCeilingSolids.
        /// </summary>
        private const string CEILING_SRC_KEY = "CEILING_SRC";

        /// <summary>
        /// Interactive tagging: reads the current layer and its level, prompts for two offsets,
        /// lets the user pick curves, then in one transaction moves the closed ones to the current
        /// layer and tags the outermost ones. Nothing is extruded here; CEILING_3D builds the
        /// solids later from the stored offsets.
        /// </summary>
        [CommandMethod("CEILING_ADD")]
        public void CeilingAdd()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The lock is held across all prompts and both transactions below, so every database
            // write in this command happens while the document is locked.
            using (doc.LockDocument())
            {
                string currentLayer;
                // A short read-only transaction whose only job is to turn db.Clayer, an ObjectId,
                // into the layer name used for the level lookup and the messages.
                using (Transaction trA = db.TransactionManager.StartTransaction())
                {
                    LayerTableRecord ltr = (LayerTableRecord)trA.GetObject(db.Clayer, OpenMode.ForRead);
                    currentLayer = ltr.Name;
                    trA.Commit();
                }

                // Get is expected to return a level even when HasLevel is false; the else branch
                // below reports that returned Top elevation as a default.
                LevelData level = LevelManager.Get(currentLayer);
                bool hasLevel = LevelManager.HasLevel(currentLayer);
                ed.WriteMessage($"\n  Layer corrente: \"{currentLayer}\"");
                if (hasLevel)
                    ed.WriteMessage($"\n  Livello: Top={level.TopElevation:F2}m" +
                                    $"  (riferimento soffitto)");
                else
                    ed.WriteMessage($"\n  Nessun livello configurato — default" +
                                    $" Top={level.TopElevation:F2}m");

                // ── User input: offsets dal Top ──
                PromptDoubleOptions pdoUpperOff = new($"\nOffset superiore dal Top ({level.TopElevation:F2}m) [0.00]")
                {
                    AllowNegative = true,
                    AllowZero = true,
                    AllowNone = true,
                    DefaultValue = 0.0,
                    UseDefaultValue = true
                };
                // Pressing Enter returns PromptStatus.Default carrying DefaultValue, so both OK
                // and Default continue; Esc or any other status ends the command before anything
                // is written.
                PromptDoubleResult pdrUpperOff = ed.GetDouble(pdoUpperOff);
                if (pdrUpperOff.Status != PromptStatus.OK && pdrUpperOff.Status != PromptStatus.Default)
                    return;

                double upperOffset = pdrUpperOff.Value;
                // The suggested lower offset sits 0.30 below the chosen upper one, giving a
                // default thickness of 0.30: an upper of 0.00 proposes -0.30, an upper of 0.10
                // proposes -0.20.
                double defLowerOff = upperOffset - 0.30;

                PromptDoubleOptions pdoLowerOff = new($"\nOffset inferiore dal Top [{defLowerOff:F2}]")
                {
                    AllowNegative = true,
                    AllowZero = true,
                    AllowNone = true,
                    DefaultValue = defLowerOff,
                    UseDefaultValue = true
                };
                PromptDoubleResult pdrLowerOff = ed.GetDouble(pdoLowerOff);
                if (pdrLowerOff.Status != PromptStatus.OK && pdrLowerOff.Status != PromptStatus.Default)
                    return;

                double lowerOffset = pdrLowerOff.Value;
                // Lower must be strictly below upper; equal offsets, which would mean zero
                // thickness, are rejected just like an inverted pair.
                if (lowerOffset >= upperOffset)
                {
                    ed.WriteMessage("\n  Errore: l'offset inferiore deve essere minore del superiore.");
                    return;
                }

                // Worked example: Top 3.00, upper 0.00, lower -0.30 give thickness 0.30, z1 3.00
                // and z2 2.70. z1 and z2 are only reported; the stored data is the pair of
                // offsets.
                double thickness = upperOffset - lowerOffset;
                double z1 = level.TopElevation + upperOffset;   // Z superiore
                double z2 = level.TopElevation + lowerOffset;   // Z inferiore

                ed.WriteMessage($"\n  Spessore: {thickness:F2}m  (Z {z1:F2} → {z2:F2})");

                // ── Selezione curve chiuse ──
                SelectionFilter filter = new([
                    new Autodesk.AutoCAD.DatabaseServices.TypedValue(
                        (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "<OR"),
                    new Autodesk.AutoCAD.DatabaseServices.TypedValue(
                        (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"),
                    new Autodesk.AutoCAD.DatabaseServices.TypedValue(
                        (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "CIRCLE"),
                    new Autodesk.AutoCAD.DatabaseServices.TypedValue(
                        (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "SPLINE"),
                    new Autodesk.AutoCAD.DatabaseServices.TypedValue(
                        (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "OR>")
                    ]);
                // The selection filter narrows by DXF type only (LWPOLYLINE, CIRCLE, SPLINE); open
                // curves and curves on other layers can still be picked and are sorted out or
                // moved below.
                ed.WriteMessage($"\n  Seleziona polilinee chiuse, cerchi o spline chiuse sul layer \"{currentLayer}\": ");

                PromptSelectionResult psr = ed.GetSelection(filter);
                if (psr.Status != PromptStatus.OK) return;

                // same counts tagged ceilings, skip counts picked entities that are not usable
                // closed curves, nest counts closed curves classed as openings.
                int same = 0;
                int skip = 0;
                int nest = 0;

                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // ── 1. Raccogli candidati con area e centroide ──
                    var candidates = new List<(ObjectId Id, Autodesk.AutoCAD.DatabaseServices.Curve Crv,
                                               double Area, Autodesk.AutoCAD.Geometry.Point2d Centroid)>();

                    // Each pick is read once and its curve, area and centroid are kept together,
                    // so the sort and nesting test below need no further database access.
                    foreach (ObjectId id in psr.Value.GetObjectIds())
                    {
                        Autodesk.AutoCAD.DatabaseServices.Entity? ent =
                            tr.GetObject(id, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
                        Autodesk.AutoCAD.DatabaseServices.Curve? crv =
                            ent != null ? BimLayerUtils.AsClosedCurve(ent) : null;
                        // A null from AsClosedCurve means the entity is not a usable closed curve,
                        // for instance an open polyline; it is counted and left as it is,
                        // including its layer.
                        if (crv == null) { skip++; continue; }

                        candidates.Add((id, crv,
                            ClosedCurveGeometry.GetArea(crv),
                            ClosedCurveGeometry.GetCentroid(crv)));
                    }

                    // ── 2. Ordina per area decrescente: Outers prima ──
                    candidates.Sort((a, b) => b.Area.CompareTo(a.Area));

                    // ── 3. Marca i "Nested Outers" (Outer → Fori) ──
                    HashSet<ObjectId> nestedOuterIds = [];

                    // Nesting pass over the list sorted by decreasing area: each curve is compared
                    // only with larger, earlier curves that are not nested themselves, and the
                    // first whose boundary contains its centroid marks it as an opening. Example:
                    // a 10×10 slab (area 100), a 4×4 square inside it (16) and a separate circle
                    // outside: the square is nested, the slab and the circle stay outermost and
                    // get tagged.
                    for (int i = 1; i < candidates.Count; i++)
                    {
                        var hole = candidates[i];
                        for (int j = 0; j < i; j++)
                        {
                            if (nestedOuterIds.Contains(candidates[j].Id)) continue;
                            var outer = candidates[j];
                            // Strictly larger area is required, so two curves of equal area never
                            // nest into each other. Because nested entries are skipped as
                            // containers, a curve inside an opening is tested against the slab
                            // itself and is marked nested whenever its centroid also lies in the
                            // slab.
                            if (outer.Area <= hole.Area) continue;

                            // Containment is decided by the centroid alone, so a curve crossing
                            // the outer boundary still counts as nested when its centroid falls
                            // inside.
                            if (IsPointInside(outer.Crv, hole.Centroid))
                            {
                                nestedOuterIds.Add(hole.Id);
                                break;
                            }
                        }
                    }

                    // ── 4. Applica layer + taggaggio ──
                    foreach (var c in candidates)
                    {
                        // Every closed candidate, openings included, moves to the current layer
                        // before tagging, so CEILING_3D, which scans that layer only, later finds
                        // both the slab and its openings.
                        if (tr.GetObject(c.Id, OpenMode.ForWrite) is Autodesk.AutoCAD.DatabaseServices.Entity entity)
                            entity.SetLayerId(db.Clayer, false);
                    }

                    foreach (var (id, crv, area, centroid) in candidates)
                    {
                        // Openings keep the layer change but get no ceiling data; CEILING_3D and
                        // the edit commands find them again geometrically.
                        if (nestedOuterIds.Contains(id)) { nest++; continue; }

                        // Every tagged curve gets the same offsets and the fixed material "CLS";
                        // among the methods here only ExecuteCeilingEdit prompts for another
                        // material.
                        CeilingModel model = new()
                        {
                            UpperOffset = upperOffset,
                            LowerOffset = lowerOffset,
                            MaterialName = "CLS",
                        };
                        // Save writes the model for this id inside the open transaction, so
                        // nothing is stored unless the commit below is reached.
                        CeilingRepository.Save(tr, id, model);
                        same++;
                    }

                    tr.Commit();
                }

                // The summary is written after the commit, so the counts describe data already in
                // the drawing.
                ed.WriteMessage($"\n\n  ✓ {same} soffitti taggati");
                if (nest > 0) ed.WriteMessage($" ({nest} fori rilevati — non taggati)");
                if (skip > 0) ed.WriteMessage($" ({skip} non chiuse — ignorate)");
                ed.WriteMessage($"\n    Offset sup={upperOffset:F2}m  inf={lowerOffset:F2}m" +
                                $"  (sp={thickness:F2}m)");
                ed.WriteMessage($"\n    Z assolute: {z1:F2}m → {z2:F2}m\n");
            }
        }

        /// <summary>
        /// Dialog-driven variant of CEILING_ADD: thickness and upper offset come from the add
        /// dialog, then ids come either from a selection prompt or, with restoMode, from
        /// BimSelectionFilter, and the same closed-curve, nesting, layer and tagging steps run on
        /// them. It writes no summary line to the command line.
        /// </summary>
        public static void CeilingAddEX(bool restoMode = false)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Loads the level definitions for this database before LevelManager.Get is used.
            LevelManager.EnsureLoaded(db);

            string currentLayer;
            using (Transaction trA = db.TransactionManager.StartTransaction())
            {
                LayerTableRecord ltr = (LayerTableRecord)trA.GetObject(db.Clayer, OpenMode.ForRead);
                currentLayer = ltr.Name;
                trA.Commit();
            }
            LevelData level = LevelManager.Get(currentLayer);

            // The dialog opens with thickness 0.30 and upper offset 0.00, the same defaults the
            // command-line prompts propose.
            PBCeilAddAndEditDialogDTO dto = new(0.30, 0.00, PBCeilAddAndEditTypeOP.OP_TYPE_ADD);
            PBCeilAddAndEditDialog dlg = new(dto);
            // Any result other than OK, such as cancel, returns before a transaction is started,
            // leaving the drawing untouched.
            if (Application.ShowModalDialog(dlg) != global::System.Windows.Forms.DialogResult.OK)
                return;

            // A null result after OK is reported with the generic error resource and nothing is
            // changed.
            PBCeilAddAndEditDialogDTO? result = dlg.result;

            if (result == null)
            {
                ed.WriteMessage("\n" + Resource.msgError);
                return;
            }

            double upperOffset = result.upperOffset;
            // The dialog supplies a thickness rather than a lower offset: upper 0.10 and thickness
            // 0.25 give a lower offset of -0.15.
            double lowerOffset = upperOffset - result.thickness;

            // Here the document lock is taken after the dialog closes, and the selection prompt
            // runs while this transaction is already open.
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                ObjectId[]? selectedIds = null;

                // In restoMode no prompt is shown; the returned ids still go through the
                // closed-curve check, the area sort and the nesting pass below.
                if (restoMode)
                {
                    selectedIds = BimSelectionFilter.GetUntaggedClosedPolylinesSortedByArea(db).ToArray();
                }
                else
                {
                    SelectionFilter filter = new([
                    new Autodesk.AutoCAD.DatabaseServices.TypedValue(
                        (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "<OR"),
                    new Autodesk.AutoCAD.DatabaseServices.TypedValue(
                        (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "LWPOLYLINE"),
                    new Autodesk.AutoCAD.DatabaseServices.TypedValue(
                        (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "CIRCLE"),
                    new Autodesk.AutoCAD.DatabaseServices.TypedValue(
                        (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, "SPLINE"),
                    new Autodesk.AutoCAD.DatabaseServices.TypedValue(
                        (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator, "OR>")
                    ]);
                    ed.WriteMessage("\n" + Resource.strSelectClosedPolylineCircleOrSpline);

                    PromptSelectionResult psr = ed.GetSelection(filter);
                    if (psr.Status != PromptStatus.OK)
                    {
                        // Cancelling the selection aborts the transaction so the lock is released
                        // with no changes.
                        tr.Abort();
                        return;
                    }
                    selectedIds = psr.Value.GetObjectIds();
                }

                // Guards mainly the restoMode path, where the helper may find nothing; the
                // transaction is aborted and a resource message is shown.
                if (selectedIds.Length == 0)
                {
                    ed.WriteMessage("\n" + Resource.strNoEntitiesForCeilingCreate);
                    tr.Abort();
                    return;
                }

                int same = 0;
                int skip = 0;
                int nest = 0;

                // ── 1. Raccogli candidati con area e centroide ──
                var candidates = new List<(ObjectId Id, Autodesk.AutoCAD.DatabaseServices.Curve Crv,
                                               double Area, Autodesk.AutoCAD.Geometry.Point2d Centroid)>();

                // Same gathering step as CEILING_ADD: unusable entities are counted in skip, the
                // rest keep their curve, area and centroid.
                foreach (ObjectId id in selectedIds)
                {
                    Autodesk.AutoCAD.DatabaseServices.Entity? ent =
                        tr.GetObject(id, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
                    Autodesk.AutoCAD.DatabaseServices.Curve? crv =
                        ent != null ? BimLayerUtils.AsClosedCurve(ent) : null;
                    if (crv == null) { skip++; continue; }

                    candidates.Add((id, crv,
                        ClosedCurveGeometry.GetArea(crv),
                        ClosedCurveGeometry.GetCentroid(crv)));
                }

                // ── 2. Ordina per area decrescente: Outers prima ──
                candidates.Sort((a, b) => b.Area.CompareTo(a.Area));

                // ── 3. Marca i "Nested Outers" (Outer → Fori) ──
                HashSet<ObjectId> nestedOuterIds = [];

                // Identical nesting rule to CEILING_ADD: a curve whose centroid lies in a larger,
                // non-nested curve becomes an opening and gets no tag.
                for (int i = 1; i < candidates.Count; i++)
                {
                    var hole = candidates[i];
                    for (int j = 0; j < i; j++)
                    {
                        if (nestedOuterIds.Contains(candidates[j].Id)) continue;
                        var outer = candidates[j];
                        if (outer.Area <= hole.Area) continue;

                        if (IsPointInside(outer.Crv, hole.Centroid))
                        {
                            nestedOuterIds.Add(hole.Id);
                            break;
                        }
                    }
                }

                // ── 4. Applica layer + taggaggio ──
                foreach (var c in candidates)
                {
                    // As in CEILING_ADD, all closed candidates, openings included, move to the
                    // current layer.
                    if (tr.GetObject(c.Id, OpenMode.ForWrite) is Autodesk.AutoCAD.DatabaseServices.Entity entity)
                        entity.SetLayerId(db.Clayer, false);
                }

                foreach (var (id, crv, area, centroid) in candidates)
                {
                    if (nestedOuterIds.Contains(id)) { nest++; continue; }

                    CeilingModel model = new()
                    {
                        UpperOffset = upperOffset,
                        LowerOffset = lowerOffset,
                        MaterialName = "CLS",
                    };
                    // Every outermost curve receives its own model with the dialog-derived offsets
                    // and material "CLS".
                    CeilingRepository.Save(tr, id, model);
                    same++;
                }

                tr.Commit();
            }
        }

        /// <summary>
        /// Tags a given list of ids with offsets read from command-line prompts: there is no
        /// selection, no nesting test and no layer change, so every closed curve in the list
        /// becomes a ceiling, even one lying inside another. The level shown comes from the current
        /// layer, not from each curve's own layer.
        /// </summary>
        public static void CeilingAdd(IReadOnlyList<ObjectId> cIds)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            string currentLayer;
            using (Transaction trA = db.TransactionManager.StartTransaction())
            {
                LayerTableRecord ltr = (LayerTableRecord)trA.GetObject(db.Clayer, OpenMode.ForRead);
                currentLayer = ltr.Name;
                trA.Commit();
            }

            LevelData level = LevelManager.Get(currentLayer);
            bool hasLevel = LevelManager.HasLevel(currentLayer);
            ed.WriteMessage($"\n  Layer corrente: \"{currentLayer}\"");
            if (hasLevel)
                ed.WriteMessage($"\n  Livello: Top={level.TopElevation:F2}m" +
                                $"  (riferimento soffitto)");
            else
                ed.WriteMessage($"\n  Nessun livello configurato — default" +
                                $" Top={level.TopElevation:F2}m");

            // ── User input: offsets dal Top ──
            PromptDoubleOptions pdoUpperOff = new($"\nOffset superiore dal Top ({level.TopElevation:F2}m) [0.00]")
            {
                AllowNegative = true,
                AllowZero = true,
                AllowNone = true,
                DefaultValue = 0.0,
                UseDefaultValue = true,
            };
            PromptDoubleResult pdrUpperOff = ed.GetDouble(pdoUpperOff);
            if (pdrUpperOff.Status != PromptStatus.OK && pdrUpperOff.Status != PromptStatus.Default)
                return;
            double upperOffset = pdrUpperOff.Value;
            // Default lower offset is 0.30 below the chosen upper one, as in CEILING_ADD.
            double defLowerOff = upperOffset - 0.30;

            PromptDoubleOptions pdoLowerOff = new($"\nOffset inferiore dal Top [{defLowerOff:F2}]")
            {
                AllowNegative = true,
                AllowZero = true,
                AllowNone = true,
                DefaultValue = defLowerOff,
                UseDefaultValue = true,
            };
            PromptDoubleResult pdrLowerOff = ed.GetDouble(pdoLowerOff);
            if (pdrLowerOff.Status != PromptStatus.OK && pdrLowerOff.Status != PromptStatus.Default)
                return;
            double lowerOffset = pdrLowerOff.Value;
            // Same strict rule as the other add paths: the lower offset must be below the upper
            // one or nothing is tagged.
            if (lowerOffset >= upperOffset)
            {
                ed.WriteMessage("\n  Errore: l'offset inferiore deve essere minore del superiore.");
                return;
            }

            double thickness = upperOffset - lowerOffset;
            double z1 = level.TopElevation + upperOffset;
            double z2 = level.TopElevation + lowerOffset;
            ed.WriteMessage($"\n  Spessore: {thickness:F2}m  (Z {z1:F2} → {z2:F2})");

            int same = 0, skip = 0;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in cIds)
                {
                    Autodesk.AutoCAD.DatabaseServices.Entity? ent =
                        tr.GetObject(id, OpenMode.ForRead)
                        as Autodesk.AutoCAD.DatabaseServices.Entity;
                    // IsClosedCurve gives only a yes or no; null entities and curves that are not
                    // closed both land in skip and are reported as ignored.
                    if (ent == null || !BimLayerUtils.IsClosedCurve(ent))
                    {
                        skip++;
                        continue;
                    }

                    // Each accepted id gets its own new model object with identical offsets and
                    // the fixed material "CLS".
                    CeilingModel model = new()
                    {
                        UpperOffset = upperOffset,
                        LowerOffset = lowerOffset,
                        MaterialName = "CLS",
                    };
                    CeilingRepository.Save(tr, id, model);
                    same++;
                }
                tr.Commit();
            }

            ed.WriteMessage($"\n\n  ✓ {same} soffitti taggati");
            if (skip > 0)
                ed.WriteMessage($" ({skip} ignorati)");
            ed.WriteMessage($"\n    Offset sup={upperOffset:F2}m  inf={lowerOffset:F2}m" +
                            $"  (sp={thickness:F2}m)");
            ed.WriteMessage($"\n    Z assolute: {z1:F2}m → {z2:F2}m\n");
        }

        /// <summary>
        /// Command wrapper: locks the active document and runs ExecuteCeilingEdit on it, which can
        /// also be called directly for a given document.
        /// </summary>
        [CommandMethod("CEILING_EDIT")]
        public void CeilingEdit()
        {
            Document? doc = Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock dl = doc.LockDocument())
                ExecuteCeilingEdit(doc);
        }

        /// <summary>Esegue CEILING_EDIT su un documento specifico.</summary>
        public static void ExecuteCeilingEdit(Document doc)
        {
            // Edit in three stages: resolve the source curve and its stored model in a read
            // transaction, prompt for new upper and lower offsets and a material, then in a second
            // transaction save the model and rebuild the one solid derived from that curve on its
            // "_C3D" layer. The level used is the one of the source curve's layer, not the current
            // layer.
            Database db = doc.Database;
            Editor ed = doc.Editor;

            LevelManager.EnsureLoaded(db);

            PromptEntityOptions peo = new(Resource.msgSelectCeiling);
            peo.SetRejectMessage(Resource.msgRejectCeiling);
            // Solid3d is allowed so the user may pick the extruded ceiling instead of the curve;
            // passing true to AddAllowedClass accepts exactly these classes, not derived ones.
            peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline), true);
            peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Circle), true);
            peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Spline), true);
            peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Solid3d), true);
            peo.AllowNone = false;

            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;

            // 1. Risoluzione entità sorgente e variabili di editing
            ObjectId srcId;
            CeilingModel? model;
            string currentLayer;

            using (Transaction trA = db.TransactionManager.StartTransaction())
            {
                // Se l'utente seleziona il solido 3D, risaliamo alla sorgente
                Autodesk.AutoCAD.DatabaseServices.Solid3d? solidSel =
                    trA.GetObject(per.ObjectId, OpenMode.ForRead)
                    as Autodesk.AutoCAD.DatabaseServices.Solid3d;
                // A picked solid is mapped back through its CEILING_SRC xrecord; a null or erased
                // result means there is no usable link and the edit stops, pointing the user to
                // CEILING_3D.
                if (solidSel != null)
                {
                    srcId = ResolveSourceFromSolid(trA, db, solidSel);
                    if (srcId.IsNull || srcId.IsErased)
                    {
                        ed.WriteMessage("\n  Il solido selezionato non contiene un riferimento " +
                                        "alla curva sorgente (CEILING_SRC).\n" +
                                        "  Seleziona direttamente la primitiva 2D, oppure " +
                                        "rigenera con CEILING_3D per creare il collegamento.");
                        trA.Abort();
                        return;
                    }
                }
                else
                {
                    // Any other pick is taken as the source curve itself.
                    srcId = per.ObjectId;
                }

                // Carica dati sorgente
                model = CeilingRepository.Load(trA, srcId);
                // A null model means the curve carries no ceiling tag; this is also the outcome
                // when a solid's link leads to a curve whose tag has been removed.
                if (model == null)
                {
                    ed.WriteMessage("\n  L'entità selezionata non è un soffitto BIM " +
                                    "(tag SOFFITTO assente).");
                    trA.Abort();
                    return;
                }
                // The source curve's layer drives both the level lookup and the name of the layer
                // the rebuilt solid goes to.
                currentLayer = ((Autodesk.AutoCAD.DatabaseServices.Entity)
                    trA.GetObject(srcId, OpenMode.ForRead)).Layer;
                trA.Commit();
            }

            LevelData level = LevelManager.Get(currentLayer);
            // Absolute Z values are derived, not stored: Top 3.00 with offsets 0.00 and -0.30
            // prints 3.00 → 2.70.
            double curZ1 = level.TopElevation + model.UpperOffset;
            double curZ2 = level.TopElevation + model.LowerOffset;

            ed.WriteMessage($"\n  Soffitto [{srcId.Handle}] — layer \"{currentLayer}\"");
            ed.WriteMessage($"\n  Parametri attuali: OffSup={model.UpperOffset:F2}m  " +
                            $"OffInf={model.LowerOffset:F2}m  Sp={model.Thickness:F2}m  " +
                            $"Mat={model.MaterialName}");
            ed.WriteMessage($"\n  Z assolute: {curZ1:F2}m → {curZ2:F2}m  " +
                            $"(Top livello={level.TopElevation:F2}m)");

            // Each prompt defaults to the stored value, so pressing Enter keeps it unchanged.
            PromptDoubleOptions pdoUpper = new(
                $"\nOffset superiore dal Top [{model.UpperOffset:F2}]: ")
            {
                AllowNegative = true,
                AllowZero = true,
                AllowNone = true,
                DefaultValue = model.UpperOffset,
                UseDefaultValue = true,
            };
            PromptDoubleResult pdrUpper = ed.GetDouble(pdoUpper);
            if (pdrUpper.Status != PromptStatus.OK && pdrUpper.Status != PromptStatus.Default)
                return;

            double newUpper = pdrUpper.Value;

            PromptDoubleOptions pdoLower = new(
                $"\nOffset inferiore dal Top [{model.LowerOffset:F2}]: ")
            {
                AllowNegative = true,
                AllowZero = true,
                AllowNone = true,
                DefaultValue = model.LowerOffset,
                UseDefaultValue = true,
            };
            PromptDoubleResult pdrLower = ed.GetDouble(pdoLower);
            if (pdrLower.Status != PromptStatus.OK && pdrLower.Status != PromptStatus.Default)
                return;

            double newLower = pdrLower.Value;
            // The new lower offset must be strictly below the new upper one; otherwise the method
            // returns before anything is saved.
            if (newLower >= newUpper)
            {
                ed.WriteMessage("\n  Errore: l'offset inferiore deve essere minore del superiore.");
                return;
            }

            // With AllowSpaces false a space ends the input, so a material name is a single word.
            PromptStringOptions pso = new($"\nMateriale [{model.MaterialName}]: ")
            {
                AllowSpaces = false,
                DefaultValue = model.MaterialName,
                UseDefaultValue = true,
            };
            PromptResult pr = ed.GetString(pso);
            if (pr.Status != PromptStatus.OK && pr.Status != PromptStatus.Default)
                return;

            // A blank answer keeps the existing material name.
            string newMaterialName = string.IsNullOrWhiteSpace(pr.StringResult)
                ? model.MaterialName
                : pr.StringResult;

            // 3. Applica modifiche
            model.UpperOffset = newUpper;
            // The model changes only in memory here; it reaches the drawing through Save in the
            // next transaction.
            model.LowerOffset = newLower;
            model.MaterialName = newMaterialName;

            string srcHandle = srcId.Handle.ToString();
            // The same GetTargetLayer call with "_C3D" is used by CEILING_3D, so both commands
            // place and look for the solids on the same layer.
            string targetLayer = BimLayerUtils.GetTargetLayer(currentLayer, "_C3D");

            // When called from CeilingEdit the document is already locked; the lock taken here
            // nests inside that one.
            using (doc.LockDocument())
            using (Transaction trB = db.TransactionManager.StartTransaction())
            {
                // The tag is written first, inside the same transaction as the rebuild, so an
                // exception later discards both together.
                CeilingRepository.Save(trB, srcId, model);

                // Layer figlio
                LayerTable lt = (LayerTable)trB.GetObject(db.LayerTableId, OpenMode.ForRead);
                AcColor? dwgColor = null;
                // A newly created target layer inherits the source layer's colour; ACI 7 is used
                // when the source layer record cannot be found.
                if (lt.Has(currentLayer))
                    dwgColor = ((LayerTableRecord)trB.GetObject(
                        lt[currentLayer], OpenMode.ForRead)).Color;
                dwgColor ??= AcColor.FromColorIndex(AcColorMethod.ByAci, 7);
                // EnsureLayer only creates a missing layer; an existing target layer keeps its
                // colour.
                EnsureLayer(db, trB, targetLayer, dwgColor);

                // Purge vecchi solidi derivati
                BlockTableRecord btr = (BlockTableRecord)trB.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                // Only solids on the target layer whose CEILING_SRC handle matches this curve are
                // erased, so solids of other ceilings on that layer survive the edit.
                int purged = PurgeCeilingSolids(btr, trB, targetLayer, srcHandle);

                // Rigenera solido principale + fori
                Autodesk.AutoCAD.DatabaseServices.Curve? crv =
                    trB.GetObject(srcId, OpenMode.ForRead)
                    as Autodesk.AutoCAD.DatabaseServices.Curve;

                int regen = 0;
                int holes = 0;

                // When the source is not a Curve no solid is rebuilt, yet the saved tag and the
                // purge above still commit.
                if (crv != null)
                {
                    // The solid's lower face sits at z0: Top 3.00 and lower offset -0.30 put it at
                    // 2.70, and the extrusion rises by the thickness to 3.00.
                    double z0 = level.TopElevation + model.LowerOffset;
                    double h = model.Thickness;

                    Autodesk.AutoCAD.DatabaseServices.Solid3d? solid = ExtrudeCurveStatic(crv, h, z0);
                    if (solid != null)
                    {
                        // Rileva e sottrai fori
                        List<Autodesk.AutoCAD.DatabaseServices.Curve> holeCrvs = FindHolesForOuter(
                            btr, trB, srcId, crv, currentLayer);
                        // Openings are found again geometrically on the source layer each time;
                        // each is extruded with the slab's base and height so the subtraction cuts
                        // through the full thickness.
                        foreach (Autodesk.AutoCAD.DatabaseServices.Curve holeCrv in holeCrvs)
                        {
                            Autodesk.AutoCAD.DatabaseServices.Solid3d? holeSolid = ExtrudeCurveStatic(holeCrv, h, z0);
                            if (holeSolid == null) continue;
                            // A failed subtraction leaves the slab whole: the opening solid is
                            // disposed and not counted in holes.
                            try
                            {
                                solid.BooleanOperation(
                                    Autodesk.AutoCAD.DatabaseServices.BooleanOperationType.BoolSubtract,
                                    holeSolid);
                                holes++;
                            }
                            catch { holeSolid.Dispose(); }
                        }

                        solid.Layer = targetLayer;
                        btr.AppendEntity(solid);
                        trB.AddNewlyCreatedDBObject(solid, true);
                        // The link is written after AppendEntity and AddNewlyCreatedDBObject, so
                        // the solid is already in the database when its extension dictionary is
                        // created.
                        WriteCeilingSrc(trB, solid, srcHandle);
                        regen++;
                    }
                }

                trB.Commit();

                ed.WriteMessage($"\n\n  ✓ CEILING_EDIT completato:");
                ed.WriteMessage($"\n    OffSup={model.UpperOffset:F2}m  " +
                                $"OffInf={model.LowerOffset:F2}m  " +
                                $"Sp={model.Thickness:F2}m  Mat={model.MaterialName}");
                double z1 = level.TopElevation + model.UpperOffset;
                double z2 = level.TopElevation + model.LowerOffset;
                ed.WriteMessage($"\n    Z assolute: {z1:F2}m → {z2:F2}m");
                ed.WriteMessage($"\n    Solidi rigenerati: {regen}  fori: {holes}  " +
                                $"rimossi: {purged}\n");
            }
            // Regen after the commit refreshes the display so the rebuilt solid appears.
            ed.Regen();
        }

        /// <summary>Modifica un soffitto esistente: offset e spessore.</summary>
        public static void CeilingEditEX()
        {
            // Dialog-driven edit: same rebuild as ExecuteCeilingEdit, but the offsets come from
            // the add/edit dialog in modify mode, errors show in message boxes, the material is
            // left as stored, and the picked ceiling must lie on the current layer.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            LevelManager.EnsureLoaded(db);

            // 1. Identifica livello corrente
            string currentLayer;
            using (Transaction trA = db.TransactionManager.StartTransaction())
            {
                LayerTableRecord ltr = (LayerTableRecord)trA.GetObject(db.Clayer, OpenMode.ForRead);
                currentLayer = ltr.Name;
                trA.Commit();
            }

            // 2. Selezione soffitto esistente
            PromptEntityOptions peo = new(Resource.msgSelectCeiling);
            peo.SetRejectMessage(Resource.msgRejectCeiling);
            peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline), true);
            peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Circle), true);
            peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Spline), true);
            peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Solid3d), true);
            peo.AllowNone = false;

            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;

            // 3. Carica dati sorgente
            ObjectId srcId;
            CeilingModel? model;
            string layerName;
            // The lock covers only this read transaction; the dialog later runs without it.
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                Autodesk.AutoCAD.DatabaseServices.Solid3d? solidSel =
                    tr.GetObject(per.ObjectId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Solid3d;
                if (solidSel != null)
                {
                    // A picked solid is traced back to its curve exactly as in ExecuteCeilingEdit;
                    // a missing or erased link ends the edit with a message box.
                    srcId = ResolveSourceFromSolid(tr, db, solidSel);
                    if (srcId.IsNull || srcId.IsErased)
                    {
                        global::System.Windows.Forms.MessageBox.Show(Resource.strErrUnableToFindSourceCurve);
                        tr.Abort();
                        return;
                    }
                }
                else
                {
                    srcId = per.ObjectId;
                }

                model = CeilingRepository.Load(tr, srcId);
                if (model == null)
                {
                    global::System.Windows.Forms.MessageBox.Show(Resource.strErrSelectedEntityIsNotBIMCeiling);
                    tr.Abort();
                    return;
                }
                layerName = ((Autodesk.AutoCAD.DatabaseServices.Entity)tr.GetObject(srcId, OpenMode.ForRead)).Layer;
                // string.Compare with no options is case-sensitive, so a curve whose layer differs
                // from the current one only in letter case is refused.
                if (string.Compare(currentLayer, layerName) != 0)
                {
                    global::System.Windows.Forms.MessageBox.Show(Resource.strEntitySelectedOnAnotherLayer);
                    tr.Abort();
                    return;
                }
                tr.Commit();
            }

            LevelData level = LevelManager.Get(currentLayer);
            // The dialog is pre-filled with the stored thickness and upper offset, and returns
            // those two values.
            PBCeilAddAndEditDialogDTO dtoIn = new(
                model.Thickness,
                model.UpperOffset,
                PBCeilAddAndEditTypeOP.OP_TYPE_MODIFY);
            PBCeilAddAndEditDialog dlg = new(dtoIn);
            if (Application.ShowModalDialog(dlg) != global::System.Windows.Forms.DialogResult.OK)
                return;

            PBCeilAddAndEditDialogDTO? result = dlg.result;
            if (result == null)
            {
                ed.WriteMessage(Resource.msgError);
                return;
            }

            model.UpperOffset = result.upperOffset;
            // The lower offset is rebuilt from the dialog values: upper 0.00 and thickness 0.30
            // give -0.30.
            model.LowerOffset = result.upperOffset - result.thickness;

            string srcHandle = srcId.Handle.ToString();
            string targetLayer = BimLayerUtils.GetTargetLayer(layerName, "_C3D");

            using (doc.LockDocument())
            using (Transaction trB = db.TransactionManager.StartTransaction())
            {
                // From here the steps match ExecuteCeilingEdit: save the model, ensure the
                // companion layer, purge this curve's solids, extrude, subtract openings, then
                // link the new solid to its curve.
                CeilingRepository.Save(trB, srcId, model);

                // Layer figlio
                LayerTable lt = (LayerTable)trB.GetObject(db.LayerTableId, OpenMode.ForRead);
                AcColor? dwgColor = null;
                if (lt.Has(layerName))
                    dwgColor = ((LayerTableRecord)trB.GetObject(
                        lt[layerName], OpenMode.ForRead)).Color;
                dwgColor ??= AcColor.FromColorIndex(AcColorMethod.ByAci, 7);
                EnsureLayer(db, trB, targetLayer, dwgColor);

                // Purge vecchi solidi derivati
                BlockTableRecord btr = (BlockTableRecord)trB.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                int purged = PurgeCeilingSolids(btr, trB, targetLayer, srcHandle);

                // Rigenera solido principale + fori
                Autodesk.AutoCAD.DatabaseServices.Curve? crv =
                    trB.GetObject(srcId, OpenMode.ForRead)
                    as Autodesk.AutoCAD.DatabaseServices.Curve;

                int regen = 0;
                int holes = 0;

                if (crv != null)
                {
                    // z0 uses the level of the current layer, which the layer check above has made
                    // equal to the curve's layer.
                    double z0 = level.TopElevation + model.LowerOffset;
                    double h = model.Thickness;

                    Autodesk.AutoCAD.DatabaseServices.Solid3d? solid =
                        ExtrudeCurveStatic(crv, h, z0);
                    if (solid != null)
                    {
                        // Rileva e sottrai fori
                        List<Autodesk.AutoCAD.DatabaseServices.Curve> holeCrvs = FindHolesForOuter(
                            btr, trB, srcId, crv, layerName);
                        foreach (Autodesk.AutoCAD.DatabaseServices.Curve holeCrv in holeCrvs)
                        {
                            Autodesk.AutoCAD.DatabaseServices.Solid3d? holeSolid =
                                ExtrudeCurveStatic(holeCrv, h, z0);
                            if (holeSolid == null) continue;
                            try
                            {
                                solid.BooleanOperation(
                                    Autodesk.AutoCAD.DatabaseServices.BooleanOperationType
                                               .BoolSubtract,
                                    holeSolid);
                                // Only successful subtractions are counted; a failure disposes the
                                // opening solid and leaves the slab uncut there.
                                holes++;
                            }
                            catch { holeSolid.Dispose(); }
                        }

                        solid.Layer = targetLayer;
                        btr.AppendEntity(solid);
                        trB.AddNewlyCreatedDBObject(solid, true);
                        WriteCeilingSrc(trB, solid, srcHandle);
                        regen++;
                    }
                }

                trB.Commit();

                ed.WriteMessage($"\n\n  ✓ CEILING_EDIT completato:");
                ed.WriteMessage($"\n    OffSup={model.UpperOffset:F2}m  " +
                                $"OffInf={model.LowerOffset:F2}m  " +
                                $"Sp={model.Thickness:F2}m  Mat={model.MaterialName}");
                double z1 = level.TopElevation + model.UpperOffset;
                double z2 = level.TopElevation + model.LowerOffset;
                ed.WriteMessage($"\n    Z assolute: {z1:F2}m → {z2:F2}m");
                ed.WriteMessage($"\n    Solidi rigenerati: {regen}  fori: {holes}  " +
                                $"rimossi: {purged}\n");
            }
            // Regen after the commit refreshes the display so the rebuilt solid appears.
            ed.Regen();
        }

        // ── CEILING_REMOVE ──

        [CommandMethod("CEILING_REMOVE")]
        public void CeilingRemove()
        {
            // Removes the ceiling tag from one picked curve: deletes the BIM_SOFFITTO entry from
            // the BIM subdictionary in its extension dictionary and drops the repository's cached
            // entry for that id. Solids on the "_C3D" layer are left as they are by this command.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            PromptEntityOptions peo = new("\nSeleziona la primitiva soffitto da de-taggare: ");
            peo.SetRejectMessage("\n  Solo LWPOLYLINE, CIRCLE o SPLINE.");
            peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline), true);
            peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Circle), true);
            peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Spline), true);
            peo.AllowNone = false;

            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;

            using (DocumentLock dl = doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Load serves only as the test that the entity is tagged; the returned model is
                // not used afterwards.
                CeilingModel? model = CeilingRepository.Load(tr, per.ObjectId);
                if (model == null)
                {
                    ed.WriteMessage("\n  L'entità non ha tag soffitto BIM.");
                    tr.Abort();
                    return;
                }

                Autodesk.AutoCAD.DatabaseServices.Entity ent =
                    (Autodesk.AutoCAD.DatabaseServices.Entity)tr.GetObject(
                        per.ObjectId, OpenMode.ForWrite);

                // Each step of the dictionary path is checked before opening, so an entity without
                // an extension dictionary or without the BIM subdictionary commits with nothing
                // deleted.
                if (ent.ExtensionDictionary != ObjectId.Null)
                {
                    DBDictionary extDict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
                    if (extDict.Contains("MelteRex_BIM_Data"))
                    {
                        // Only the BIM subdictionary is opened for write and only the BIM_SOFFITTO
                        // entry is removed; any other entries in it are kept.
                        DBDictionary bimDict = (DBDictionary)tr.GetObject(extDict.GetAt("MelteRex_BIM_Data"), OpenMode.ForWrite);
                        if (bimDict.Contains("BIM_SOFFITTO"))
                        {
                            bimDict.Remove("BIM_SOFFITTO");
                        }
                    }
                }
                // Besides the dictionary entry, the repository's cached entry for this id is
                // dropped as well.
                CeilingRepository.RemoveCacheEntry(per.ObjectId);

                tr.Commit();
                ed.WriteMessage($"\n  ✓ Tag SOFFITTO rimosso da [{per.ObjectId.Handle}].\n");
            }
        }

        // ── CEILING_LIST ──

        [CommandMethod("CEILING_LIST")]
        public void CeilingList()
        {
            // Read-only report of every tagged ceiling in the drawing: one row each with handle,
            // layer, offsets, thickness and absolute Z values computed from the level of that
            // ceiling's own layer.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            ed.WriteMessage("\n═══════════════════════════════════════════");
            ed.WriteMessage("\n  CEILING_LIST — Soffitti BIM");
            ed.WriteMessage("\n═══════════════════════════════════════════");

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // GetAll supplies id, model and layer name together; the transaction is aborted on
                // every path because nothing is modified.
                List<(ObjectId Id, CeilingModel Model, string Layer)> all =
                    CeilingRepository.GetAll(db, tr);

                if (all.Count == 0)
                {
                    ed.WriteMessage("\n  Nessun soffitto trovato.");
                    ed.WriteMessage("\n  Usa CEILING_ADD per taggare primitive.\n");
                    tr.Abort();
                    return;
                }

                // Header widths match the row format below: negative widths left-align, positive
                // ones right-align.
                ed.WriteMessage($"\n  {"Handle",8} {"Layer",-20} {"OffSup",7} {"OffInf",7} {"Spess",6} {"Z top",7} {"Z bot",7}");
                ed.WriteMessage($"\n  {"────────",8} {"────────────────────",-20} {"───────",7} {"───────",7} {"──────",6} {"───────",7} {"───────",7}");

                foreach ((ObjectId id, CeilingModel m, string lyr) in all)
                {
                    LevelData lvl = LevelManager.Get(lyr);
                    // Each row uses its own layer's level: Top 6.00 with offsets 0.00 and -0.25
                    // shows 6.00 and 5.75.
                    double z1 = lvl.TopElevation + m.UpperOffset;
                    double z2 = lvl.TopElevation + m.LowerOffset;
                    ed.WriteMessage($"\n  [{id.Handle}] {lyr,-20} {m.UpperOffset,6:F2}m {m.LowerOffset,6:F2}m" +
                                    $" {m.Thickness,5:F2}m {z1,6:F2}m {z2,6:F2}m");
                }

                ed.WriteMessage($"\n\n  Totale: {all.Count} soffitti");
                ed.WriteMessage("\n═══════════════════════════════════════════\n");
                tr.Abort();
            }
        }

        /// <summary>
        /// Restituisce le primitive soffitto BIM sul layer specificato.
        /// </summary>
        public static List<(ObjectId Id, CeilingModel Model)> GetTaggedCeilingsOnLayer(
            Database db, string layerName)
        {
            // Filters GetAll by layer name, ignoring case. Returning inside the using block
            // disposes the open-close transaction without a commit, which suffices for this read.
            List<(ObjectId, CeilingModel)> result = [];
            using (OpenCloseTransaction tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                foreach ((ObjectId id, CeilingModel m, string lyr) in CeilingRepository.GetAll(db, tr))
                    if (lyr.Equals(layerName, StringComparison.OrdinalIgnoreCase))
                        result.Add((id, m));
                return result;
            }
        }

        // ════════════════════════════════════════════════════════════
        //  CEILING_3D: rigenera i 3D solidi per i soffitti esistenti
        // ════════════════════════════════════════════════════════════

        [CommandMethod("CEILING_3D")]
        public void Ceiling3D()
        {
            // Runs the regeneration on the active document and reports its counts; Regen runs only
            // when at least one solid was created.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            (int created, int holes, string layer) r = ExecuteCeiling3D(doc);
            Editor ed = doc.Editor;
            ed.WriteMessage($"\n  CEILING_3D: {r.created} solidi, {r.holes} fori su layer {r.layer}");
            if (r.created > 0) ed.Regen();
        }

        /// <summary>
        /// Rebuilds all ceiling solids for the current layer from scratch. It creates the "_C3D"
        /// companion layer and erases every solid already on it, then collects the closed curves on
        /// the current layer and keeps the tagged outermost ones as slabs. Each remaining curve
        /// goes, as an opening, to the smallest slab holding its centroid; each slab is then
        /// extruded, its openings subtracted, and it is linked back to its curve. A timeline step
        /// is recorded afterwards when anything was created.
        /// </summary>
        public static (int created, int holes, string layer) ExecuteCeiling3D(Document doc)
        {
            Database db = doc.Database;
            int created = 0;
            int holes = 0;
            string layerName = "";
            string targetLayer = "";

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(
                    db.Clayer, OpenMode.ForRead);
                layerName = ltr.Name;
                targetLayer = BimLayerUtils.GetTargetLayer(layerName, "_C3D");
                // If the companion layer has to be created, it takes the current layer's colour.
                EnsureLayer(db, tr, targetLayer, ltr.Color);

                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

                // Unlike the edit commands, every solid on the target layer is erased, whatever
                // curve it came from.
                PurgeSolidsOnLayer(btr, tr, targetLayer);

                LevelData level = LevelManager.Get(layerName);

                // ── 1. Raccogli candidati (closed curve) con area e centroide ──
                List<SlabEntry> taggedSlabs = [];
                List<SlabEntry> candidates = [];

                // Only model space is scanned, and only entities whose layer equals the current
                // layer, ignoring case.
                foreach (ObjectId id in btr)
                {
                    Autodesk.AutoCAD.DatabaseServices.Entity? ent =
                        tr.GetObject(id, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
                    if (ent == null) continue;
                    if (!ent.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase)) continue;

                    Autodesk.AutoCAD.DatabaseServices.Curve? crv = BimLayerUtils.AsClosedCurve(ent);
                    if (crv == null) continue;

                    SlabEntry entry = new()
                    {
                        Id = id,
                        Crv = crv,
                        Model = null,
                        IsTagged = false,
                        Area = ClosedCurveGeometry.GetArea(crv),
                        Centroid = ClosedCurveGeometry.GetCentroid(crv),
                    };

                    CeilingModel? model = CeilingRepository.Load(tr, id);
                    if (model != null)
                    {
                        entry.Model = model;
                        entry.IsTagged = true;
                        // Tagged curves thinner than TOLL stay in candidates but never become
                        // slabs, so they can end up as openings of a larger slab.
                        if (model.Thickness >= TOLL)
                            taggedSlabs.Add(entry);
                    }
                    // Every closed curve, tagged or not, is added to candidates, which is the pool
                    // openings are drawn from in step 4.
                    candidates.Add(entry);
                }

                // With no slab the transaction still commits, so the purge above takes effect and
                // the target layer is left without solids; the counts returned are zero.
                if (taggedSlabs.Count == 0)
                {
                    tr.Commit(); return (0, 0, targetLayer);
                }  // niente soffitti su questo layer

                // ── 2. Ordina per area decrescente: Outers prima ──
                taggedSlabs.Sort((a, b) => b.Area.CompareTo(a.Area));

                // ── 3. Identifica i "Nested Outers" (i Fori) ──
                HashSet<ObjectId> nestedOuterIds = [];

                // Same nesting rule as CEILING_ADD, applied to the tagged slabs only: a tagged
                // curve whose centroid lies in a larger, non-nested slab is demoted to an opening.
                for (int i = 1; i < taggedSlabs.Count; i++)
                {
                    SlabEntry hole = taggedSlabs[i];
                    for (int j = 0; j < i; j++)
                    {
                        if (nestedOuterIds.Contains(taggedSlabs[j].Id)) continue;
                        SlabEntry outer = taggedSlabs[j];
                        if (outer.Area <= hole.Area) continue;

                        if (IsPointInside(outer.Crv, hole.Centroid))
                        {
                            nestedOuterIds.Add(hole.Id);
                            break;
                        }
                    }
                }

                // Demoted slabs leave taggedSlabs but remain in candidates, so step 4 can still
                // assign them as openings.
                if (nestedOuterIds.Count > 0)
                    taggedSlabs.RemoveAll(o => nestedOuterIds.Contains(o.Id));

                // ── 4. Assegna fori candidati agli outer (nearest containing) ──
                Dictionary<ObjectId, List<SlabEntry>> holesMap = [];
                // Every curve that is not a slab, tagged or untagged, looks for a slab that is
                // strictly larger and contains its centroid; when several qualify, the one with
                // the smallest area wins because bestArea shrinks as matches are found.
                foreach (SlabEntry candidate in candidates)
                {
                    if (taggedSlabs.Exists(o => o.Id == candidate.Id)) continue;

                    SlabEntry? bestOuter = null;
                    double bestArea = double.MaxValue;

                    foreach (SlabEntry outer in taggedSlabs)
                    {
                        if (outer.Area <= candidate.Area) continue;
                        // Slabs not smaller than the best match so far are skipped before the
                        // point-in-curve test.
                        if (outer.Area >= bestArea) continue;

                        if (IsPointInside(outer.Crv, candidate.Centroid))
                        {
                            bestOuter = outer;
                            bestArea = outer.Area;
                        }
                    }

                    // A curve that lies in no slab is not used at all.
                    if (bestOuter != null)
                    {
                        if (!holesMap.ContainsKey(bestOuter.Id))
                            holesMap[bestOuter.Id] = [];
                        holesMap[bestOuter.Id].Add(candidate);
                    }
                }

                // ── 5. Genera solidi con fori ──
                foreach (SlabEntry outer in taggedSlabs)
                {
                    // The null-forgiving operator holds because only entries with a loaded model
                    // were added to taggedSlabs.
                    double z0 = level.TopElevation + outer.Model!.LowerOffset;
                    double h = outer.Model.Thickness;
                    string srcHandle = outer.Id.Handle.ToString();

                    Autodesk.AutoCAD.DatabaseServices.Solid3d? solid = ExtrudeCurveStatic(outer.Crv, h, z0);
                    // A slab whose curve cannot form a region or be extruded is skipped without a
                    // message and not counted.
                    if (solid == null) continue;

                    if (holesMap.TryGetValue(outer.Id, out List<SlabEntry>? innerList))
                    {
                        foreach (SlabEntry hole in innerList)
                        {
                            // Openings take the slab's z0 and h, so each cut spans the full slab
                            // thickness.
                            Autodesk.AutoCAD.DatabaseServices.Solid3d? holeSolid = ExtrudeCurveStatic(hole.Crv, h, z0);
                            if (holeSolid == null) continue;
                            try
                            {
                                solid.BooleanOperation(
                                    Autodesk.AutoCAD.DatabaseServices.BooleanOperationType.BoolSubtract,
                                    holeSolid);
                                holes++;
                            }
                            catch { holeSolid.Dispose(); }
                        }
                    }
                    solid.Layer = targetLayer;
                    btr.AppendEntity(solid);
                    tr.AddNewlyCreatedDBObject(solid, true);
                    // This handle is what CEILING_EDIT later reads to find the source curve and to
                    // purge this solid before a rebuild.
                    WriteCeilingSrc(tr, solid, srcHandle);
                    created++;
                }

                tr.Commit();
            }

            // The timeline step is recorded after the commit, under the source layer name, and
            // only when at least one solid was created.
            if (created > 0)
            {
                TimelineStep step = new()
                {
                    Command = "CEILING_3D"
                };
                TimelineManager.RecordStep(doc.Database, layerName, step);
            }
            // The returned layer is the target "_C3D" layer, which Ceiling3D prints.
            return (created, holes, targetLayer);
        }

        // ════════════════════════════════════════════════════════════
        //  Helper: riferimento soffitto sorgente nel solido
        // ════════════════════════════════════════════════════════════

        /// <summary>Scrive riferimento soffitto sorgente nel solido 3D.</summary>
        private static void WriteCeilingSrc(Transaction tr,
            Autodesk.AutoCAD.DatabaseServices.Solid3d solid,
            string srcHandle)
        {
            // The extension dictionary can only be created with the object open for write. A
            // solid that was open for read is then returned to read mode.
            if (solid.ExtensionDictionary == ObjectId.Null)
            {
                bool wasReadOnly = !solid.IsWriteEnabled;
                if (wasReadOnly) solid.UpgradeOpen();
                solid.CreateExtensionDictionary();
                if (wasReadOnly) solid.DowngradeOpen();
            }

            // The dictionary is opened for write to add the entry; the xrecord holds one text
            // value, the hex handle string produced by Handle.ToString().
            DBDictionary extDict = (DBDictionary)tr.GetObject(
                solid.ExtensionDictionary, OpenMode.ForWrite);
            Autodesk.AutoCAD.DatabaseServices.Xrecord srcRec = new()
            {
                Data = new Autodesk.AutoCAD.DatabaseServices.ResultBuffer(
                    new Autodesk.AutoCAD.DatabaseServices.TypedValue(
                        (int)Autodesk.AutoCAD.DatabaseServices.DxfCode.Text, srcHandle))
            };
            // SetAt stores the record under CEILING_SRC_KEY, and AddNewlyCreatedDBObject hands it
            // to the transaction so it is committed or discarded with the solid.
            extDict.SetAt(CEILING_SRC_KEY, srcRec);
            tr.AddNewlyCreatedDBObject(srcRec, true);
        }

        /// <summary>
        /// Dato un solido 3D, risalisce all'ObjectId della primitiva 2D tramite
        /// l'xrecord <see cref="CEILING_SRC_KEY"/> nell'Extension Dictionary.
        /// Restituisce ObjectId.Null se il collegamento non è disponibile.
        /// </summary>
        private static ObjectId ResolveSourceFromSolid(
            Transaction tr, Database db,
            Autodesk.AutoCAD.DatabaseServices.Solid3d solid)
        {
            // Each missing piece along the path (dictionary, key, data, first value, non-empty
            // text) returns ObjectId.Null, which callers treat as no link.
            if (solid.ExtensionDictionary == ObjectId.Null) return ObjectId.Null;

            DBDictionary extDict = (DBDictionary)tr.GetObject(
                solid.ExtensionDictionary, OpenMode.ForRead);
            if (!extDict.Contains(CEILING_SRC_KEY)) return ObjectId.Null;

            Autodesk.AutoCAD.DatabaseServices.Xrecord srcRec =
                (Autodesk.AutoCAD.DatabaseServices.Xrecord)tr.GetObject(
                    extDict.GetAt(CEILING_SRC_KEY), OpenMode.ForRead);
            if (srcRec.Data == null) return ObjectId.Null;

            Autodesk.AutoCAD.DatabaseServices.TypedValue[] buf = srcRec.Data.AsArray();
            if (buf.Length < 1) return ObjectId.Null;

            string? handleStr = buf[0].Value as string;
            if (string.IsNullOrEmpty(handleStr)) return ObjectId.Null;

            try
            {
                // The text is parsed as hex to match Handle.ToString(): "2A3" gives 675. A
                // malformed string throws and falls through to ObjectId.Null, and a handle absent
                // from this database makes TryGetObjectId return false; callers additionally test
                // IsErased on the result.
                long handleVal = Convert.ToInt64(handleStr, 16);
                Autodesk.AutoCAD.DatabaseServices.Handle dbHandle =
                    new(handleVal);
                if (db.TryGetObjectId(dbHandle, out ObjectId srcId))
                {
                    return srcId;
                }
            }
            catch { /* handle non valido → fallback nullo */ }
            return ObjectId.Null;
        }

        /// <summary>
        /// Rimuove i solidi sul layer specificato che fanno riferimento
        /// al soffitto sorgente indicato (CEILING_SRC).
        /// Restituisce il numero di entità cancellate.
        /// </summary>
        private static int PurgeCeilingSolids(BlockTableRecord btr,
            Transaction tr, string targetLayer, string srcHandle)
        {
            // Ids are collected first and erased after the loop, so the block table record is not
            // changed while it is being enumerated.
            List<ObjectId> toErase = [];
            foreach (ObjectId id in btr)
            {
                // The class check reads the ObjectId's runtime class, so entities other than
                // solids are never opened.
                if (!id.ObjectClass.IsDerivedFrom(
                    AcRXClass.GetClass(typeof(Autodesk.AutoCAD.DatabaseServices.Solid3d)))) continue;

                Autodesk.AutoCAD.DatabaseServices.Entity ent = (Autodesk.AutoCAD.DatabaseServices.Entity)
                    tr.GetObject(id, OpenMode.ForRead);
                if (!ent.Layer.Equals(targetLayer, StringComparison.OrdinalIgnoreCase)) continue;

                string? refH = ReadSrcHandle(tr, ent, CEILING_SRC_KEY);
                // Handles are compared ignoring case; a solid without a CEILING_SRC record yields
                // null and is kept.
                if (refH != null &&
                    string.Equals(refH, srcHandle, StringComparison.OrdinalIgnoreCase))
                    toErase.Add(id);
            }
            foreach (ObjectId eid in toErase)
                ((Autodesk.AutoCAD.DatabaseServices.Entity)
                    tr.GetObject(eid, OpenMode.ForWrite)).Erase();
            // The count of erased solids is printed by the edit commands as "rimossi".
            return toErase.Count;
        }

        private static string? ReadSrcHandle(Transaction tr,
            Autodesk.AutoCAD.DatabaseServices.Entity ent, string key)
        {
            // Returns the first value of the named xrecord as a string, or null when there is no
            // extension dictionary, no such key, no data, or a first value that is not a string.
            if (ent.ExtensionDictionary == ObjectId.Null) return null;
            DBDictionary extDict = (DBDictionary)tr.GetObject(
                ent.ExtensionDictionary, OpenMode.ForRead);
            if (!extDict.Contains(key)) return null;
            Autodesk.AutoCAD.DatabaseServices.Xrecord rec =
                (Autodesk.AutoCAD.DatabaseServices.Xrecord)
                tr.GetObject(extDict.GetAt(key), OpenMode.ForRead);
            if (rec.Data == null) return null;
            Autodesk.AutoCAD.DatabaseServices.TypedValue[] buf = rec.Data.AsArray();
            if (buf.Length < 1) return null;
            return buf[0].Value as string;
        }

        // ════════════════════════════════════════════════════════════
        //  Helper: rilevamento fori
        // ════════════════════════════════════════════════════════════

        /// <summary>
        /// Trova le curve chiuse più piccole sul layer sorgente il cui centroide
        /// cade all'interno della curva esterna.
        /// </summary>
        internal static List<Autodesk.AutoCAD.DatabaseServices.Curve> FindHolesForOuter(
            BlockTableRecord btr,
            Transaction tr,
            ObjectId outerId,
            Autodesk.AutoCAD.DatabaseServices.Curve outerCrv,
            string sourceLayer)
        {
            List<Autodesk.AutoCAD.DatabaseServices.Curve> holes = [];
            // The outer's area is computed once; a curve qualifies as an opening only if its area
            // is strictly smaller.
            double outerArea = ClosedCurveGeometry.GetArea(outerCrv);
            foreach (ObjectId id in btr)
            {
                // The outer itself is excluded. Unlike CEILING_3D, every smaller closed curve on
                // the layer whose centroid is inside counts as a hole, including tagged ones and
                // curves nested two levels deep.
                if (id == outerId) continue;
                Autodesk.AutoCAD.DatabaseServices.Entity? ent =
                    tr.GetObject(id, OpenMode.ForRead)
                    as Autodesk.AutoCAD.DatabaseServices.Entity;
                if (ent == null) continue;
                if (!ent.Layer.Equals(sourceLayer, StringComparison.OrdinalIgnoreCase)) continue;

                Autodesk.AutoCAD.DatabaseServices.Curve? crv = BimLayerUtils.AsClosedCurve(ent);
                if (crv == null) continue;

                if (ClosedCurveGeometry.GetArea(crv) >= outerArea) continue;

                Autodesk.AutoCAD.Geometry.Point2d centroid = ClosedCurveGeometry.GetCentroid(crv);
                if (IsPointInside(outerCrv, centroid))
                    holes.Add(crv);
            }
            // The returned curves are opened in tr, so they are valid only until that transaction
            // ends.
            return holes;
        }

        // ════════════════════════════════════════════════════════════
        //  Estrude curva singola in Solid3d
        //  baseZ: Z della faccia inferiore nel world space.
        //  La curva viene traslata a baseZ prima dell'estrusione.
        // ════════════════════════════════════════════════════════════
        private static Autodesk.AutoCAD.DatabaseServices.Solid3d? ExtrudeCurveStatic(
            Autodesk.AutoCAD.DatabaseServices.Curve crv,
            double height,
            double baseZ)
        {
            // Works on a clone so the curve in the drawing is never moved. On any exception a
            // partly built solid is disposed and null is returned; the clone is disposed in
            // finally on every path.
            Autodesk.AutoCAD.DatabaseServices.Solid3d? solid = null;
            Autodesk.AutoCAD.DatabaseServices.Curve? clone = null;
            try
            {
                clone = (Autodesk.AutoCAD.DatabaseServices.Curve)crv.Clone();
                // The displacement is relative: the clone ends at its own elevation plus baseZ,
                // which equals baseZ for a curve drawn at Z = 0. Values within TOLL of zero skip
                // it, so baseZ 0.0005 leaves the clone in place.
                if (Math.Abs(baseZ) > TOLL)
                    clone.TransformBy(Autodesk.AutoCAD.Geometry.Matrix3d.Displacement(
                        new Autodesk.AutoCAD.Geometry.Vector3d(0, 0, baseZ)));

                Autodesk.AutoCAD.DatabaseServices.DBObjectCollection objs = [clone];
                // CreateFromCurves turns the closed clone into regions; null or an empty result
                // returns null, and the finally block still disposes the clone.
                Autodesk.AutoCAD.DatabaseServices.DBObjectCollection regions =
                    Autodesk.AutoCAD.DatabaseServices.Region.CreateFromCurves(objs);
                if (regions == null || regions.Count == 0) return null;

                Autodesk.AutoCAD.DatabaseServices.Region region =
                    (Autodesk.AutoCAD.DatabaseServices.Region)regions[0];
                // Only the first region is extruded; any extra regions are disposed at once.
                for (int i = 1; i < regions.Count; i++)
                    ((AcRXObject)regions[i]).Dispose();

                solid = new();
                // Height is the slab thickness and a taper angle of 0 gives vertical sides; the
                // region is disposed once the solid exists.
                solid.Extrude(region, height, 0);
                ((AcRXObject)region).Dispose();
            }
            catch
            {
                ((AcRXObject?)solid)?.Dispose();
                solid = null;
            }
            finally
            {
                ((AcRXObject?)clone)?.Dispose();
            }

            // The returned solid is not in any database yet; callers either append it to model
            // space or use it as a subtraction tool.
            return solid;
        }

        /// <summary>
        /// Instance wrapper that only forwards to ExtrudeCurveStatic.
        /// </summary>
        private Autodesk.AutoCAD.DatabaseServices.Solid3d? ExtrudeCurve(
            Autodesk.AutoCAD.DatabaseServices.Curve crv,
            double height,
            double baseZ)
        {
            return ExtrudeCurveStatic(crv, height, baseZ);
        }

        // ════════════════════════════════════════════════════════════
        //  Elimina i Solid3d nel layer di destinazione
        // ════════════════════════════════════════════════════════════
        private static void PurgeSolidsOnLayer(
            BlockTableRecord btr, Transaction tr, string layerName)
        {
            // Same collect-then-erase pattern as PurgeCeilingSolids, but every Solid3d on the
            // layer is erased, regardless of any CEILING_SRC link.
            List<ObjectId> toErase = [];
            foreach (ObjectId id in btr)
            {
                if (!id.ObjectClass.IsDerivedFrom(
                    AcRXClass.GetClass(typeof(Autodesk.AutoCAD.DatabaseServices.Solid3d)))) continue;
                if (((Autodesk.AutoCAD.DatabaseServices.Entity)
                     tr.GetObject(id, OpenMode.ForRead))
                    .Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase))
                    toErase.Add(id);
            }
            foreach (ObjectId eid in toErase)
                ((Autodesk.AutoCAD.DatabaseServices.Entity)
                 tr.GetObject(eid, OpenMode.ForWrite)).Erase();
        }
        // ════════════════════════════════════════════════════════════
        //  EnsureLayer
        // ════════════════════════════════════════════════════════════
        private static void EnsureLayer(Database db, Transaction tr,
            string layerName, AcColor color)
        {
            // Returns early when the layer exists, leaving its colour unchanged; otherwise the
            // table is upgraded to write and a record with the given name and colour is added and
            // handed to the transaction.
            LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            if (lt.Has(layerName)) return;
            lt.UpgradeOpen();
            LayerTableRecord rec = new() { Name = layerName, Color = color };
            lt.Add(rec);
            tr.AddNewlyCreatedDBObject(rec, true);
        }

        /// <summary>
        /// Per-curve working record for CEILING_3D: the curve opened in the transaction, its area
        /// and centroid for the nesting and opening tests, and the ceiling model when the curve is
        /// tagged.
        /// </summary>
        private class SlabEntry
        {
            public ObjectId Id;
            /// <summary>
            /// Declared non-null with null! because every instance is created by an initializer
            /// that sets Crv.
            /// </summary>
            public Autodesk.AutoCAD.DatabaseServices.Curve Crv = null!;
            public CeilingModel? Model;
            /// <summary>
            /// IsTagged is true whenever Model is set, including thin tagged curves that never
            /// become slabs.
            /// </summary>
            public bool IsTagged;
            public double Area;
            public Autodesk.AutoCAD.Geometry.Point2d Centroid;
        }
    }
}
