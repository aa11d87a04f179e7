/*
 * Registers AutoCAD commands that tag closed 2D curves (closed lightweight polylines, circles and
 * closed splines) as BIM floor slabs, edit or remove that tag, list and diagnose tagged slabs, and
 * build 3D solids from them. Tagging saves a FloorModel through FloorRepository with upper and
 * lower offsets measured from the base elevation of the level tied to the curve's layer, plus the
 * ObjectId of a family from FloorStylePropertyBridge. When curves are tagged or extruded, closed
 * curves are sorted by area, and a curve whose centroid falls inside a larger one is treated as a
 * hole rather than as a slab. The 3D path extrudes each outer curve between its absolute bottom
 * and top Z, subtracts the hole curves it contains, places the solid on the layer name plus
 * "_S3D", and writes the source curve's handle into the solid so edits can find and replace it.
 * Shared helpers compute area, centroid and containment, approximating curves with arcs by sampled
 * points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.BIM.Model;
using EvroTec.Gui.Wizard;
using EvroTec.Gui.Wizard.PBFloorAddAndEditDialog;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Comandi per la gestione dei Solai (Slabs) come elementi BIM con tag nel dizionario di estensione.
    /// I solai usano curve chiuse (LWPOLYLINE, CIRCLE, SPLINE), estruse in Z
    /// tra l'offset inferiore e quello superiore.
    /// </summary>
    public class FloorCommands
    {
        /// <summary>
        /// Tolerance in drawing units with three uses: the distance within which a point counts as
        /// lying on a boundary segment, the minimum thickness a tagged slab needs before
        /// ExecuteFloor3D extrudes it, and the elevation below which ExtrudeCurveStatic skips
        /// moving the cloned curve.
        /// </summary>
        private const double TOLL = 1e-3;
        /// <summary>
        /// Appended to a source layer name to get the layer that holds generated solids, so slabs
        /// on layer "P1" get their solids on "P1_S3D". Both purge routines and both edit paths
        /// rebuild this name the same way, so it must stay consistent everywhere.
        /// </summary>
        private const string SUFFIX_3D = "_S3D";
        /// <summary>
        /// Key of the Xrecord in a solid's extension dictionary that stores the source curve's
        /// handle as a hex string. WriteFloorSrc writes it; ResolveSourceFromSolid and
        /// ReadSrcHandle read it back to link a solid to the curve it came from.
        /// </summary>
        private const string FLOOR_SRC_KEY = "FLOOR_SRC";
        /// <summary>
        /// Name of the sub-dictionary inside an entity's extension dictionary that holds BIM tags.
        /// FloorRemove, FloorDiag and HasOtherBimTag open it directly by this name instead of going
        /// through FloorRepository, so it has to match the name that FloorRepository writes.
        /// </summary>
        private const string BIM_DATA_DICT_KEY = "MelteRex_BIM_Data";
        /// <summary>
        /// Key of the floor tag inside the BIM sub-dictionary. HasOtherBimTag treats every other
        /// key in that sub-dictionary as a sign that the entity belongs to a different kind of BIM
        /// element.
        /// </summary>
        private const string FLOOR_TAG_KEY = "BIM_SOLAIO";
        /// <summary>
        /// Number of evenly spaced parameter steps used to turn a curve with arcs (bulged polyline
        /// or spline) into a polygon for area, centroid and containment tests; higher values follow
        /// arcs more closely but cost more per test.
        /// </summary>
        private const int SAMPLE_COUNT = 64;

        /// <summary>
        /// Command-line version of slab tagging: it reads the current layer and its level, picks or
        /// creates a family, asks for top and bottom offsets, then tags every selected closed curve
        /// that is not nested inside a larger one.
        /// </summary>
        [CommandMethod("FLOOR_ADD")]
        public void FloorAdd()
        {
            // Everything below works on the active document: its database for reads and writes and
            // its editor for prompts and messages.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // ---- Leggi layer corrente e livello associato ----
            string currentLayer;
            // A short read-only transaction fetches the current layer's name. That layer decides
            // which level's base elevation applies and is also the layer that every tagged curve
            // is moved to later.
            using (Transaction layerTr = db.TransactionManager.StartTransaction())
            {
                currentLayer = ((LayerTableRecord)layerTr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
                layerTr.Commit();
            }

            // EnsureLoaded must run before Get and HasLevel so this database's level data is
            // available. Get still returns a LevelData when no level is configured, which is why
            // the message below can show a default base elevation.
            LevelManager.EnsureLoaded(db);
            LevelData levelData = LevelManager.Get(currentLayer);
            bool hasLevel = LevelManager.HasLevel(currentLayer);

            ed.WriteMessage($"\n  Layer corrente: \"{currentLayer}\"");
            if (hasLevel)
                ed.WriteMessage($"\n  Livello: Base={levelData.BaseElevation:F2}m" +
                                $"  (riferimento solaio)");
            else
                ed.WriteMessage($"\n  Nessun livello configurato — usa default" +
                                $" Base={levelData.BaseElevation:F2}m");

            // ---- BimTypeModel: leggi o crea la famiglia ----
            ObjectId floorFamilyId;
            double floorFamilyThickness;
            // Looking up and possibly creating the family happens in one locked transaction.
            // Committing it before the offset prompts makes a newly created family exist in the
            // database when its ObjectId is stored in slab tags later.
            using (doc.LockDocument())
            using (Transaction familyTr = db.TransactionManager.StartTransaction())
            {
                // Mostra solaio esistenti
                var existingFamilies = FloorStylePropertyBridge.ListFamilies(familyTr, db);
                // Only the names (Item2 of each tuple) are joined for display. An empty list
                // prints a placeholder instead of an empty string.
                string familyNames = existingFamilies.Count > 0
                    ? string.Join(", ", existingFamilies.ConvertAll(f => f.Item2))
                    : "(nessuna registrata)";
                ed.WriteMessage("\n  Famiglie Solaio esistenti: " + familyNames);

                // Chiedi famiglia da usare/creare
                var fOpts = new PromptStringOptions($"\nFamiglia Solaio (nome nuovo o esistente): ") {
                    AllowSpaces = false,
                    DefaultValue = existingFamilies.Count > 0
                        ? existingFamilies[0].Item2 : "SOLAIO_GENERICO",
                    UseDefaultValue = true
                };
                // The family prompt does not allow spaces and defaults to the first listed family,
                // or to "SOLAIO_GENERICO" when none exist.
                var fRes = ed.GetString(fOpts);
                // Only OK and None (plain Enter) continue. Cancel or any other status returns
                // before Commit, so the using block disposes the transaction without saving
                // anything.
                if (fRes.Status != PromptStatus.OK && fRes.Status != PromptStatus.None)
                    return;

                // An empty or whitespace-only answer falls back to the prompt's default, so
                // pressing Enter picks the first existing family or the generic name.
                string famName = string.IsNullOrWhiteSpace(fRes.StringResult)
                    ? fOpts.DefaultValue : fRes.StringResult;

                // FindFamily returns a null ObjectId when no family has this name. That sends the
                // flow into the branch that asks for a description and thickness and creates the
                // family.
                ObjectId foundId = FloorStylePropertyBridge.FindFamily(familyTr, db, famName);
                if (!foundId.IsNull)
                {
                    floorFamilyId = foundId;
                    // The thickness read from the existing family is only used for the message
                    // below and as the default for the lower offset; it does not limit the offsets
                    // the user can enter.
                    FloorStylePropertyBridge.TryGetThickness(BimTypeRegistry.Load(familyTr, foundId), out floorFamilyThickness);
                    ed.WriteMessage($"\n  Famiglia \"{famName}\" trovata (sp={floorFamilyThickness * 100:F1}cm).");
                }
                else
                {
                    // Famiglia non trovata: chiedi descrizione e spessore
                    var descOpts = new PromptStringOptions($"\nDescrizione famiglia \"{famName}\": ") {
                        AllowSpaces = true, DefaultValue = "", UseDefaultValue = true
                    };
                    var descRes = ed.GetString(descOpts);
                    if (descRes.Status != PromptStatus.OK && descRes.Status != PromptStatus.None)
                        return;
                    string famDesc = descRes.StringResult ?? string.Empty;

                    // The thickness prompt rejects negative and zero values, and pressing Enter
                    // accepts 0.30 m. This guarantees a positive value for the default lower
                    // offset computed later.
                    var thkOpts = new PromptDoubleOptions($"\nSpessore famiglia \"{famName}\" [m] [0.30]: ") {
                        AllowNegative = false, AllowZero = false, AllowNone = true, DefaultValue = 0.30, UseDefaultValue = true
                    };
                    var thkRes = ed.GetDouble(thkOpts);
                    if (thkRes.Status != PromptStatus.OK && thkRes.Status != PromptStatus.None)
                        return;
                    floorFamilyThickness = thkRes.Value;

                    // GetOrCreateFamily stores the name, description and thickness. The returned
                    // id is the family written into every slab this run tags.
                    floorFamilyId = FloorStylePropertyBridge.GetOrCreateFamily(familyTr, db, famName, famDesc, floorFamilyThickness);
                    ed.WriteMessage($"\n  Famiglia \"{famName}\" creata (sp={floorFamilyThickness * 100:F1}cm).");
                }
                familyTr.Commit();
            }

            // ---- Input offsets (Sup e Inf come offset dal Base del livello) ----
            var prOptsTop = new PromptDoubleOptions(
                $"\nOffset superiore dal Base ({levelData.BaseElevation:F2}m) [0.00]")
            {
                AllowNegative = true, AllowZero = true, AllowNone = true,
                DefaultValue = 0.0, UseDefaultValue = true
            };
            // The upper offset is measured from the level's base elevation and may be negative.
            // Pressing Enter gives 0, which puts the slab top at the level base.
            PromptDoubleResult prTop = ed.GetDouble(prOptsTop);
            if (prTop.Status != PromptStatus.OK && prTop.Status != PromptStatus.None) return;
            double offsetUp = prTop.Value;

            // The default bottom is the top minus the family thickness. For example, offsetUp 0.00
            // with a 0.30 family gives -0.30, so by default the slab hangs below the level base.
            double defaultLower = offsetUp - floorFamilyThickness;

            var prOptsBottom = new PromptDoubleOptions(
                $"\nOffset inferiore dal Base [{defaultLower:F2}]")
            {
                AllowNegative = true, AllowZero = true, AllowNone = true,
                DefaultValue = defaultLower, UseDefaultValue = true
            };
            PromptDoubleResult prBottom = ed.GetDouble(prOptsBottom);
            if (prBottom.Status != PromptStatus.OK && prBottom.Status != PromptStatus.None) return;
            double offsetDown = prBottom.Value;

            // The slab must have a strictly positive thickness. Equal offsets are rejected just
            // like an inverted pair, and nothing has been written yet at this point.
            if (offsetDown >= offsetUp)
            {
                ed.WriteMessage("\n  Errore: l'offset inferiore deve essere minore del superiore.");
                return;
            }

            // Worked example: with base 3.00, offsetUp 0.00 and offsetDown -0.30, the thickness is
            // 0.30, absTop is 3.00 and absBot is 2.70. Only the offsets are stored; the absolute
            // values are shown in messages only.
            double thickness = offsetUp - offsetDown;
            // Z assoluta di top/bot solaio
            double absTop = levelData.BaseElevation + offsetUp;
            double absBot = levelData.BaseElevation + offsetDown;

            ed.WriteMessage($"\n  Spessore: {thickness:F2}m  (Z {absTop:F2} → {absBot:F2})");

            // The filter keeps the selection to lightweight polylines, circles and splines by DXF
            // entity name inside an OR group. A filter cannot check whether a curve is closed, so
            // that is checked per object below.
            var filter = new SelectionFilter(new TypedValue[] {
                new TypedValue((int)DxfCode.Operator, "<OR"),
                new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                new TypedValue((int)DxfCode.Start, "CIRCLE"),
                new TypedValue((int)DxfCode.Start, "SPLINE"),
                new TypedValue((int)DxfCode.Operator, "OR>")
            });
            ed.WriteMessage("\n  Seleziona polilinee chiuse, cerchi o spline chiuse: ");
            // Any status other than OK, including an empty selection, ends the command before the
            // write transaction opens.
            var sr = ed.GetSelection(filter);
            if (sr.Status != PromptStatus.OK) return;

            int taggedCount = 0;
            int skippedNotClosed = 0;
            int skippedInsideFloor = 0;
            int movedToLayer = 0;

            // Layer moves and tag writes for every selected curve share one transaction, so they
            // are committed together.
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // --- Raccogli, valida e pre-calcola aree/centroidi ---
                var perimeters = new List<(ObjectId id, Curve crv, double area, Point2d centroid)>();
                // Open polylines and open splines are counted as not closed and skipped. A circle
                // is always accepted because it is closed by construction.
                foreach (ObjectId id in sr.Value.GetObjectIds())
                {
                    var obj = tr.GetObject(id, OpenMode.ForRead);
                    Curve candidateCrv = null;

                    if (obj is Polyline pl && pl.Closed)
                        candidateCrv = pl;
                    else if (obj is Circle circle)
                        candidateCrv = circle;
                    else if (obj is Spline spline && spline.Closed)
                        candidateCrv = spline;

                    if (candidateCrv == null)
                    {
                        skippedNotClosed++;
                        continue;
                    }

                    // Area and centroid are computed once per curve here, so the nested-curve test
                    // below reuses them instead of recomputing them for every pair.
                    perimeters.Add((
                        id, candidateCrv,
                        GetArea(candidateCrv),
                        GetCentroid(candidateCrv)
                    ));
                }

                // --- Identifica perimetri annidati (= fori) ------
                // Ordinati per area DESC: se il centroide di A cade dentro un perimetro B più grande → A è un foro.
                perimeters.Sort((a, b) => b.area.CompareTo(a.area));
                var nestedOuterIds = new HashSet<ObjectId>();
                // With the list sorted by descending area, only earlier entries can be larger than
                // entry i. A candidate becomes a hole when its centroid lies inside an earlier,
                // strictly larger curve that is not itself a hole. For example, with an outer
                // curve of area 100, an opening of 10 and an island of 2 inside the opening, the
                // island's centroid is also inside the outer curve, so both the opening and the
                // island become holes. Curves of equal area are never nested, and only the
                // centroid is tested here, not every vertex.
                for (int i = 1; i < perimeters.Count; i++)
                {
                    var candidate = perimeters[i];
                    for (int j = 0; j < i; j++)
                    {
                        if (nestedOuterIds.Contains(perimeters[j].id)) continue; // già scartato
                        if (perimeters[j].area <= candidate.area) continue;
                        if (IsPointInside(perimeters[j].crv, candidate.centroid))
                        {
                            nestedOuterIds.Add(candidate.id);
                            break;
                        }
                    }
                }

                // --- Taggia i perimetri esterni, conta i fori ---
                foreach (var p in perimeters)
                {
                    // Holes are counted but neither tagged nor moved, so they stay on their
                    // original layer.
                    if (nestedOuterIds.Contains(p.id))
                    {
                        skippedInsideFloor++;
                        continue;
                    }

                    // Outer curves on another layer (compared case-insensitively) are moved to the
                    // current layer. That keeps each slab's offsets tied to the level the user
                    // started from.
                    if (!p.crv.Layer.Equals(currentLayer, StringComparison.OrdinalIgnoreCase))
                    {
                        ((Entity)tr.GetObject(p.id, OpenMode.ForWrite)).Layer = currentLayer;
                        movedToLayer++;
                    }

                    // Each outer curve gets its own FloorModel with the same offsets and the fixed
                    // material "CLS". The thickness is not stored directly here; only the two
                    // offsets are set.
                    FloorModel floorData = new FloorModel {
                        UpperOffset    = offsetUp,
                        LowerOffset    = offsetDown,
                        MaterialName   = "CLS"
                    };
                    // The family link is stored as the ObjectId of the family record, which
                    // FLOOR_LIST later resolves through BimTypeRegistry.
                    floorData.BimType.TypeId = floorFamilyId;

                    // This path does not check for an existing floor tag before saving, whereas
                    // FloorAddEX skips curves that already have one.
                    FloorRepository.Save(tr, p.id, floorData);
                    taggedCount++;
                }

                tr.Commit();
            }

            // The extra counters are added to the same output line only when they are non-zero.
            ed.WriteMessage($"\n\n  ✓ {taggedCount} solai taggati");
            if (movedToLayer > 0)
                ed.WriteMessage($" ({movedToLayer} riassegnati al layer \"{currentLayer}\")");
            if (skippedInsideFloor > 0)
                ed.WriteMessage($" ({skippedInsideFloor} fori rilevati — non taggati, layer invariato)");
            if (skippedNotClosed > 0)
                ed.WriteMessage($" ({skippedNotClosed} non chiuse — ignorate)");
            ed.WriteMessage($"\n    Offset sup={offsetUp:F2}m  inf={offsetDown:F2}m" +
                            $"  (sp={thickness:F2}m)");
            ed.WriteMessage($"\n    Z assolute: {absTop:F2}m → {absBot:F2}m\n");
        }

        /// <summary>
        /// Dialog-driven version of slab tagging. With restoMode false the user selects curves;
        /// with restoMode true the candidate ids come from BimSelectionFilter instead of a prompt.
        /// Curves already tagged, and curves on another layer that has a configured level, are
        /// skipped.
        /// </summary>
        public static void FloorAddEX(bool restoMode = false)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Level data must be loaded before the loop calls HasLevel on each candidate's layer.
            LevelManager.EnsureLoaded(db);

            // ---- Leggi layer corrente prima di aprire il dialog ----
            string currentLayer;
            using (Transaction layerTr = db.TransactionManager.StartTransaction())
            {
                currentLayer = ((LayerTableRecord)layerTr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
                layerTr.Commit();
            }

            ObjectId floorFamilyId;
            double floorFamilyThickness;
            List<FloorFamilyInfo> floorFamilies;

            // Existing families become FloorFamilyInfo entries with isNew false. The same list is
            // handed to the dialogs, and any entry left with isNew true is created in the later
            // write transaction.
            using (doc.LockDocument())
            using (Transaction familyTr = db.TransactionManager.StartTransaction())
            {
                // Elenca le famiglie solaio esistenti
                floorFamilies = FloorStylePropertyBridge.ListFamilies(familyTr, db).
                                                        ConvertAll(f => new FloorFamilyInfo(f.Item2, f.Item4, false));

                familyTr.Commit();
            }

            PBFloorAddAndEditDialogDTO dto;
            // When the drawing has no floor family yet, the family-creation dialog opens first,
            // seeded with a generic name, 0.0 upper offset and 0.3 thickness.
            if (floorFamilies.Count == 0)
            {
                //none floor families exists for this doc
                // open AddFamily dialog
                dto = new PBFloorAddAndEditDialogDTO(
                    Properties.Resource.strFloorCreateGenericFloor,
                    upperOffset: 0.0,
                    thickness: 0.3,
                    opType: PBFloorAddAndEditTypeOP.OP_TYPE_ADD_FAMILY
                );
                PBFloorFamilyCreateDialog dlgFamilyCreate = new PBFloorFamilyCreateDialog(dto,
                                                                       new PBFloorAddAndEditDialogOptions(floorFamilies));
                // Closing the creation dialog with anything but OK ends the command with no
                // changes.
                if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlgFamilyCreate) != global::System.Windows.Forms.DialogResult.OK)
                    return;

                // A null result after OK is reported as an error, and the command stops before the
                // main dialog.
                dto = dlgFamilyCreate.result;
                if (dto == null)
                {
                    ed.WriteMessage($"\n" + Properties.Resource.msgError);
                    return;
                }
            }
            else
            {
                // With existing families, the main dialog opens on the first family, its stored
                // thickness and a zero upper offset.
                dto = new PBFloorAddAndEditDialogDTO(
                    floorFamilies[0].name,
                    upperOffset: 0.0,
                    thickness: floorFamilies[0].thickness,
                    opType: PBFloorAddAndEditTypeOP.OP_TYPE_ADD
                );
            }

            // ---- Apri dialog ----
            PBFloorAddAndEditDialog dlg = new PBFloorAddAndEditDialog(dto,
                                                                   new PBFloorAddAndEditDialogOptions(floorFamilies));
            // The main dialog returns the chosen family name, upper offset and thickness in dto.
            // Any result other than OK ends the command.
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) != global::System.Windows.Forms.DialogResult.OK)
                return;

            // The DTO read here provides the family name, upper offset and thickness used for
            // every curve tagged below.
            dto = dlg.result;
            if (dto == null)
            {
                ed.WriteMessage($"\n" + Properties.Resource.msgError);
                return;
            }

            // ---- Lancia il workflow: selezione curve + elaborazione ----
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Resolve/create family
                foreach (FloorFamilyInfo finfo in floorFamilies)
                {
                    // Families flagged as new are created with an empty description before
                    // FindFamily runs, so a family added in the dialog can be found by name in the
                    // next step.
                    if (finfo.isNew)
                        FloorStylePropertyBridge.GetOrCreateFamily(tr, db,
                                                     finfo.name, string.Empty,
                                                     finfo.thickness);
                }

                // A family name that still cannot be found aborts the transaction, which also
                // rolls back any families just created in the loop above.
                ObjectId familyId = FloorStylePropertyBridge.FindFamily(tr, db, dto.family);
                if (familyId.IsNull){
                    ed.WriteMessage($"\n" + Properties.Resource.msgError);
                    tr.Abort();
                    return;
                }
                floorFamilyId = familyId;
                FloorStylePropertyBridge.TryGetThickness(
                    BimTypeRegistry.Load(tr, familyId),
                    out floorFamilyThickness);

                // Selezione curve
                ObjectId[] selectedIds;
                // In restoMode there is no user selection; the ids come from BimSelectionFilter,
                // and each one still passes through the tag, closure and layer checks below.
                if (restoMode)
                {
                    selectedIds = BimSelectionFilter.GetUntaggedClosedPolylinesSortedByArea(db, null).ToArray();
                } else {
                    var filter = new SelectionFilter(new TypedValue[] {
                        new TypedValue((int)DxfCode.Operator, "<OR"),
                        new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                        new TypedValue((int)DxfCode.Start, "CIRCLE"),
                        new TypedValue((int)DxfCode.Start, "SPLINE"),
                        new TypedValue((int)DxfCode.Operator, "OR>")
                    });
                    ed.WriteMessage("\n" + Properties.Resource.strSelectClosedPolylineCircleOrSpline);
                    // Cancelling the selection aborts the transaction, so families created above
                    // are discarded as well.
                    var sr = ed.GetSelection(filter);
                    if (sr.Status != PromptStatus.OK)
                    {
                        tr.Abort();
                        return;
                    }
                    selectedIds = sr.Value.GetObjectIds();
                }

                // An empty id array (possible in restoMode) is reported and aborts the
                // transaction.
                if (selectedIds.Length == 0)
                {
                    ed.WriteMessage($"\n" + Properties.Resource.strNoEntitiesForFloorSlabCreate);
                    tr.Abort();
                    return;
                }

                // raccolta perimetri chiusi non ancora taggati
                int taggedCount = 0;
                bool skippedAlreadyTagged = false;
                bool skippedInsideFloor = false;
                var perimeters = new List<(ObjectId id, Curve crv, double area, Point2d centroid)>();

                foreach (ObjectId id in selectedIds)
                {
                    // Curves that already carry floor data are skipped. A single flag is set, so
                    // the warning below is printed once however many curves were skipped.
                    bool bHasFloor = FloorRepository.HasFloorData(id, tr);
                    if (bHasFloor)
                    {
                        skippedAlreadyTagged = true;
                        continue;
                    }

                    var obj = tr.GetObject(id, OpenMode.ForRead);
                    Curve crv = null;
                    // The closure rules are the same as in FloorAdd, but open curves are dropped
                    // here without being counted.
                    if (obj is Polyline pl && pl.Closed)
                        crv = pl;
                    else if (obj is Circle circle)
                        crv = circle;
                    else if (obj is Spline spline && spline.Closed)
                        crv = spline;
                    if (crv == null)
                        continue;

                    //Check if entity is outside current layer
                    if ((obj is Entity ent) && (ent.LayerId != db.Clayer))
                    {
                        bool hasanyellevation = LevelManager.HasLevel(ent.Layer);
                        if (hasanyellevation)
                        {
                            skippedInsideFloor = true;
                            continue;
                        }
                    }

                    // Area and centroid are computed once per curve for the nested test.
                    perimeters.Add((id, crv, GetArea(crv), GetCentroid(crv)));
                }

                // Each warning is printed at most once, before any tagging happens.
                if (skippedAlreadyTagged){
                    ed.WriteMessage($"\n" + Properties.Resource.msgWarningPolyWithFloorData);
                }

                if (skippedInsideFloor)
                {
                    ed.WriteMessage($"\n" + Properties.Resource.strGenericFloorError);
                }

                // --- Identifica perimetri annidati (= fori) ------
                // Ordinati per area DESC: se il centroide di A cade dentro un perimetro B più grande → A è un foro.
                perimeters.Sort((a, b) => b.area.CompareTo(a.area));
                var nestedOuterIds = new HashSet<ObjectId>();
                // This is the same nested test as in FloorAdd: a curve whose centroid lies inside
                // a strictly larger, non-hole curve earlier in the list is marked as a hole.
                for (int i = 1; i < perimeters.Count; i++)
                {
                    var candidate = perimeters[i];
                    for (int j = 0; j < i; j++)
                    {
                        if (nestedOuterIds.Contains(perimeters[j].id)) continue; // già scartato
                        if (perimeters[j].area <= candidate.area) continue;
                        if (IsPointInside(perimeters[j].crv, candidate.centroid))
                        {
                            nestedOuterIds.Add(candidate.id);
                            break;
                        }
                    }
                }

                // Unlike FloorAdd, holes are moved to the current layer. That puts them on the
                // layer that ExecuteFloor3D and FindHolesForOuter scan for cut-outs, while they
                // stay untagged.
                foreach (var p in perimeters)
                {
                    // I fori restano non taggati ma vengono portati sul layer corrente
                    if (nestedOuterIds.Contains(p.id))
                    {
                        SetOnCurrLayer(tr, p.id, currentLayer);
                        continue;
                    }

                    //Set entity on curr layer
                    if (!string.Equals(p.crv.Layer, currentLayer, StringComparison.OrdinalIgnoreCase))
                    {
                        SetOnCurrLayer(tr, p.id, currentLayer);
                    }

                    // The lower offset is derived from the dialog values. For example, an upper
                    // offset of 0.10 with a thickness of 0.25 gives -0.15.
                    FloorModel floorData = new FloorModel
                    {
                        UpperOffset    = dto.upperOffset,
                        LowerOffset    = dto.upperOffset - dto.thickness,
                        MaterialName   = "CLS"
                    };
                    floorData.BimType.TypeId = floorFamilyId;
                    FloorRepository.Save(tr, p.id, floorData);

                    taggedCount++;
                }
                // Local helper that opens the entity for write in the enclosing transaction and
                // sets its layer to the current layer, so the change is committed or aborted with
                // everything else.
                void SetOnCurrLayer(Transaction _Tr, ObjectId _id, string _currLayer)
                {
                    Entity ent = (Entity)tr.GetObject(_id, OpenMode.ForWrite);
                    ent.Layer = currentLayer;
                }

                // The transaction is committed only if at least one slab was tagged. Otherwise the
                // abort also discards hole layer moves and any newly created families.
                if (taggedCount > 0)
                    tr.Commit();
                else
                    tr.Abort();
            }
         }

        /// <summary>
        /// Thin command wrapper so the same edit flow can also be started from other code through
        /// ExecuteFloorEdit.
        /// </summary>
        [CommandMethod("FLOOR_EDIT")]
        public void FloorEdit()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ExecuteFloorEdit(doc);
        }

        /// <summary>Entry point pubblico per comando unificato solai.</summary>
        public static void ExecuteFloorEdit(Document doc)
        {
            // The edit flow reads the slab in one transaction, asks for new values outside any
            // transaction, then saves the tag and rebuilds that slab's solid in a second, locked
            // transaction.
            Database db = doc.Database;
            Editor ed = doc.Editor;

            LevelManager.EnsureLoaded(db);

            // ---- Seleziona la primitiva o il solido da modificare ----
            var peo = new PromptEntityOptions(
                "\n " + Properties.Resource.strSelectFloorToModify + " :");
            // Passing true to AddAllowedClass allows only those exact classes, so derived types
            // are rejected. Picking a 3D solid is allowed so the user can click the generated
            // solid instead of its source curve.
            peo.SetRejectMessage("\n  Seleziona una LWPOLYLINE chiusa, CIRCLE, SPLINE chiusa o SOLID3D.");
            peo.AddAllowedClass(typeof(Polyline), true);
            peo.AddAllowedClass(typeof(Circle), true);
            peo.AddAllowedClass(typeof(Spline), true);
            peo.AddAllowedClass(typeof(Solid3d), true);
            peo.AllowNone = false;
            // Only an OK pick continues. Since AllowNone is false, pressing Enter does not count
            // as a valid answer.
            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;

            ObjectId sourceId;
            Solid3d selectedSolid = null;
            FloorModel existingData;
            string layerName;
            LevelData levelData;
            double absTop;
            double absBot;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // If the pick is a solid, the slab is found through the FLOOR_SRC handle stored on
                // it. A solid without that link, or whose source curve was erased, ends the
                // command with guidance.
                selectedSolid = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Solid3d;

                if (selectedSolid != null)
                {
                    sourceId = ResolveSourceFromSolid(tr, db, selectedSolid);
                    if (sourceId.IsNull || sourceId.IsErased)
                    {
                        ed.WriteMessage("\n  Il solido selezionato non contiene un riferimento alla curva sorgente (FLOOR_SRC).\n  Seleziona direttamente la primitiva 2D, oppure rigenera con FLOOR_3D per creare il collegamento.");
                        tr.Abort();
                        return;
                    }
                }
                else
                {
                    sourceId = per.ObjectId;
                }

                // FloorRepository.Load returns null for entities without a floor tag, which stops
                // the edit.
                existingData = FloorRepository.Load(tr, sourceId);
                if (existingData == null)
                {
                    ed.WriteMessage($"\n  " + Properties.Resource.strErrSelectedEntityIsNotBIMFloor + ".");
                    tr.Abort();
                    return;
                }
                // The source curve's layer decides which level's base elevation applies and which
                // "_S3D" layer is purged and rebuilt.
                layerName = ((Entity)tr.GetObject(sourceId, OpenMode.ForRead)).Layer;
                tr.Commit();
            }

            levelData = LevelManager.Get(layerName);
            // The absolute Z values shown to the user are the level base plus each stored offset.
            absTop = levelData.BaseElevation + existingData.UpperOffset;
            absBot = levelData.BaseElevation + existingData.LowerOffset;

            ed.WriteMessage($"\n  Solaio [{sourceId.Handle}] — layer \"{layerName}\"");
            ed.WriteMessage($"\n  Parametri attuali: OffSup={existingData.UpperOffset:F2}m  " +
                             $"OffInf={existingData.LowerOffset:F2}m  Sp={existingData.Thickness:F2}m  " +
                             $"Mat={existingData.MaterialName}");
            ed.WriteMessage($"\n  Z assolute: {absTop:F2}m → {absBot:F2}m  " +
                             $"(Base livello={levelData.BaseElevation:F2}m)");

            // ---- Nuovi valori ----
            var prOptsTop = new PromptDoubleOptions(
                $"\nOffset superiore dal Base [{existingData.UpperOffset:F2}]: ")
            {
                AllowNegative = true, AllowZero = true, AllowNone = true,
                DefaultValue = existingData.UpperOffset, UseDefaultValue = true
            };
            // Each prompt defaults to the stored value, so pressing Enter keeps it. Negative and
            // zero offsets are allowed.
            PromptDoubleResult prTop = ed.GetDouble(prOptsTop);
            if (prTop.Status != PromptStatus.OK && prTop.Status != PromptStatus.None) return;
            double offsetUp = prTop.Value;

            var prOptsBottom = new PromptDoubleOptions(
                $"\nOffset inferiore dal Base [{existingData.LowerOffset:F2}]: ")
            {
                AllowNegative = true, AllowZero = true, AllowNone = true,
                DefaultValue = existingData.LowerOffset, UseDefaultValue = true
            };
            PromptDoubleResult prBottom = ed.GetDouble(prOptsBottom);
            if (prBottom.Status != PromptStatus.OK && prBottom.Status != PromptStatus.None) return;
            double offsetDown = prBottom.Value;

            // The same strictly positive thickness rule as in FloorAdd applies. Returning here
            // leaves the stored tag unchanged.
            if (offsetDown >= offsetUp)
            {
                ed.WriteMessage("\n  Errore: l'offset inferiore deve essere minore del superiore.");
                return;
            }

            var prMat = new PromptStringOptions(
                $"\nMateriale [{existingData.MaterialName}]: ")
            {
                AllowSpaces = false, DefaultValue = existingData.MaterialName,
                UseDefaultValue = true
            };
            PromptResult prMatRes = ed.GetString(prMat);
            if (prMatRes.Status != PromptStatus.OK && prMatRes.Status != PromptStatus.None) return;
            // A blank material answer keeps the current material.
            string material = string.IsNullOrWhiteSpace(prMatRes.StringResult)
                ? existingData.MaterialName
                : prMatRes.StringResult;

            // ---- Applica ----
            existingData.UpperOffset = offsetUp;
            // These assignments only change the loaded model object. Nothing is stored until
            // FloorRepository.Save runs in the write transaction below.
            existingData.LowerOffset = offsetDown;
            existingData.MaterialName = material;

            // The handle string is the key that links solids to this curve. Handle.ToString gives
            // hexadecimal, which matches the base-16 parse in ResolveSourceFromSolid.
            string srcHandle = sourceId.Handle.ToString();
            string layer3D = layerName + SUFFIX_3D;

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // The updated tag is saved before any solids are purged or rebuilt, in the same
                // transaction.
                FloorRepository.Save(tr, sourceId, existingData);

                // The 3D layer takes its color from the source layer. If that layer cannot be
                // found, ACI color 7 is used.
                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                Color sourceColor = null;
                if (lt.Has(layerName))
                    sourceColor = ((LayerTableRecord)tr.GetObject(lt[layerName], OpenMode.ForRead)).Color;
                if (sourceColor == null)
                    sourceColor = Color.FromColorIndex(ColorMethod.ByAci, 7);

                // EnsureLayer only creates a missing layer. An existing "_S3D" layer keeps its
                // current color.
                EnsureLayer(db, tr, layer3D, sourceColor);

                var btr = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                // Only solids on the 3D layer whose FLOOR_SRC handle matches this curve are
                // erased. Solids from other slabs on the same layer are left alone, and the count
                // is reported at the end.
                int purged = PurgeFloorSolids(btr, tr, layer3D, srcHandle);

                // If the source is not a Curve, the tag is still saved, but no solid is rebuilt,
                // so the rebuilt count stays 0.
                Curve crv = tr.GetObject(sourceId, OpenMode.ForRead) as Curve;
                int rebuilt = 0;
                int holes = 0;
                if (crv != null)
                {
                    // The solid runs from the level base plus the lower offset, up by the
                    // thickness. For example, base 3.00, lower -0.30 and thickness 0.30 give a
                    // solid from 2.70 to 3.00.
                    double gBaseZ = levelData.BaseElevation + existingData.LowerOffset;
                    double gHeight = existingData.Thickness;
                    Solid3d solid = ExtrudeCurveStatic(crv, gHeight, gBaseZ);
                    if (solid != null)
                    {
                        // Holes come from a scan of model space on the source layer, not from a
                        // selection. Curves tagged as other BIM elements are skipped, but
                        // floor-tagged curves lying inside this one are cut out.
                        var holes2 = FindHolesForOuter(btr, tr, sourceId, crv, layerName);
                        foreach (Curve holeCrv in holes2)
                        {
                            // Each hole is extruded over the same base and height, so subtracting
                            // it cuts through the full slab depth.
                            Solid3d holeSolid = ExtrudeCurveStatic(holeCrv, gHeight, gBaseZ);
                            if (holeSolid == null) continue;
                            try
                            {
                                // If the subtraction throws, the hole solid is disposed and not
                                // counted, and the outer solid keeps going with the remaining
                                // holes.
                                solid.BooleanOperation(BooleanOperationType.BoolSubtract, holeSolid);
                                holes++;
                            }
                            catch { holeSolid.Dispose(); }
                        }

                        // The solid is appended and registered with the transaction before
                        // WriteFloorSrc, because an extension dictionary can only be created on an
                        // object that is already in the database.
                        solid.Layer = layer3D;
                        btr.AppendEntity(solid);
                        tr.AddNewlyCreatedDBObject(solid, true);
                        WriteFloorSrc(tr, solid, srcHandle);
                        rebuilt++;
                    }
                }

                // The transaction is committed before the summary messages, so they describe saved
                // results.
                tr.Commit();

                ed.WriteMessage($"\n\n  ✓ FLOOR_EDIT completato:");
                ed.WriteMessage($"\n    OffSup={offsetUp:F2}m  " +
                                $"OffInf={offsetDown:F2}m  " +
                                $"Sp={existingData.Thickness:F2}m  Mat={material}");
                double aTop = levelData.BaseElevation + offsetUp;
                double aBot = levelData.BaseElevation + offsetDown;
                ed.WriteMessage($"\n    Z assolute: {aTop:F2}m → {aBot:F2}m");
                ed.WriteMessage($"\n    Solidi rigenerati: {rebuilt}  fori: {holes}  rimossi: {purged}\n");
            }
            // A regeneration makes the rebuilt solid and any purged solids visible at once.
            ed.Regen();
        }

        /// <summary>
        /// Dialog-driven edit. It requires the slab's source curve to be on the current layer and
        /// derives the new lower offset from the chosen family's thickness rather than from a typed
        /// value.
        /// </summary>
        public static void FloorEditEX()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            LevelManager.EnsureLoaded(db);

            // ---- Seleziona la primitiva o il solido da modificare ----
            var peo = new PromptEntityOptions(
                "\n " + Properties.Resource.strSelectFloorToModify + " :");
            peo.SetRejectMessage("\n " + Properties.Resource.strSelectFloorToModify + ".");
            peo.AddAllowedClass(typeof(Polyline), true);
            peo.AddAllowedClass(typeof(Circle), true);
            peo.AddAllowedClass(typeof(Spline), true);
            peo.AddAllowedClass(typeof(Solid3d), true);
            peo.AllowNone = false;
            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;

            ObjectId sourceId;
            FloorModel existingData;
            string layerName;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // A picked solid is resolved to its source curve through FLOOR_SRC, just as in
                // ExecuteFloorEdit, but errors are shown in message boxes here.
                Solid3d solid = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Solid3d;
                if (solid != null)
                {
                    sourceId = ResolveSourceFromSolid(tr, db, solid);
                    if (sourceId.IsNull || sourceId.IsErased)
                    {
                        global::System.Windows.Forms.MessageBox.Show(Properties.Resource.strErrUnableToFindSourceCurve);
                        tr.Abort();
                        return;
                    }
                }
                else
                {
                    sourceId = per.ObjectId;
                }

                existingData = FloorRepository.Load(tr, sourceId);
                if (existingData == null)
                {
                    global::System.Windows.Forms.MessageBox.Show(Properties.Resource.strErrSelectedEntityIsNotBIMFloor);
                    tr.Abort();
                    return;
                }
                Entity sourceElementEnt = tr.GetObject(sourceId, OpenMode.ForRead) as Entity;
                layerName = sourceElementEnt.Layer;
                // The layer check compares LayerId with the current layer's id, so a slab on any
                // other layer is refused before the dialog opens.
                if (sourceElementEnt.LayerId != db.Clayer)
                {
                    global::System.Windows.Forms.MessageBox.Show(Properties.Resource.strEntitySelectedOnAnotherLayer );
                    tr.Abort();
                    return;
                }
                tr.Commit();
            }

            //GET family list
            List<(ObjectId, string, string, double)> families;
            List<FloorFamilyInfo> floorFamilies;
            // The family list is needed to locate the slab's current family. A drawing with no
            // families ends the command.
            using (doc.LockDocument()) {
                using (Transaction familyTr = db.TransactionManager.StartTransaction())
                {
                    families = FloorStylePropertyBridge.ListFamilies(familyTr, db);

                    // Nessuna famiglia registrata nel documento
                    if (families.Count == 0)
                    {
                        ed.WriteMessage(Properties.Resource.msgErrNoFamilyForthisBimFloor);
                        familyTr.Abort();
                        return;
                    }

                    // Item2 is the family name and Item4 its thickness; Item1, the ObjectId, is
                    // used just below to find the slab's current family.
                    floorFamilies = families.ConvertAll(f => new FloorFamilyInfo(f.Item2, f.Item4, false));

                    familyTr.Commit();
                }
            }

            ObjectId familyTypeId = existingData.BimType.TypeId;
            // floorFamilies was built from families in the same order, so the index found by
            // matching ObjectIds also addresses the matching FloorFamilyInfo.
            int familyIndex = families.FindIndex(f => f.Item1 == familyTypeId);
            // A slab whose stored family id is not in the list cannot seed the dialog, so the edit
            // stops.
            if (familyIndex == -1){
                ed.WriteMessage(Properties.Resource.msgErrNoFamilyForthisBimFloor);
                return;
            }

            // ---- Nuovi valori ----
            var dto = new PBFloorAddAndEditDialogDTO(floorFamilies[familyIndex].name,
                                                     existingData.UpperOffset,
                                                     floorFamilies[familyIndex].thickness,
                                                     PBFloorAddAndEditTypeOP.OP_TYPE_MODIFY);
            // The dialog opens in modify mode with the slab's current family, upper offset and
            // family thickness. Any result other than OK leaves everything unchanged.
            PBFloorAddAndEditDialog dlg = new PBFloorAddAndEditDialog(dto,
                                                                   new PBFloorAddAndEditDialogOptions(floorFamilies));
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) != global::System.Windows.Forms.DialogResult.OK)
                return;

            // The dialog result replaces the seeded DTO; its family and upperOffset drive the
            // update below.
            dto = dlg.result;

            // ---- Applica ----
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Resolve/create family
                foreach (FloorFamilyInfo finfo in floorFamilies)
                {
                    // Families added in the dialog are created before the chosen name is looked
                    // up, just as in FloorAddEX.
                    if (finfo.isNew)
                        FloorStylePropertyBridge.GetOrCreateFamily(tr, db,
                                                     finfo.name, string.Empty,
                                                     finfo.thickness);
                }

                // An unresolved family name aborts the transaction, which also discards families
                // created in the loop above.
                ObjectId familyId = FloorStylePropertyBridge.FindFamily(tr, db, dto.family);
                if (familyId.IsNull){
                    ed.WriteMessage(Properties.Resource.msgErrNoFamilyForthisBimFloor);
                    tr.Abort();
                    return;
                }
                familyTypeId = familyId;
                // The thickness comes from the family record, not from the dialog's thickness
                // field.
                FloorStylePropertyBridge.TryGetThickness(
                    BimTypeRegistry.Load(tr, familyId),
                    out double floorFamilyThickness);

                existingData.UpperOffset = dto.upperOffset;
                // For example, an upper offset of 0.00 with a family 0.25 thick gives a lower
                // offset of -0.25.
                existingData.LowerOffset = dto.upperOffset - floorFamilyThickness;
                existingData.BimType.TypeId = familyTypeId;

                string srcHandle = sourceId.Handle.ToString();
                string layer3D = layerName + SUFFIX_3D;

                // The tag is saved first; the solid rebuild that follows reads the updated offsets
                // from the same model object.
                FloorRepository.Save(tr, sourceId, existingData);

                LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                Color sourceColor = null;
                if (lt.Has(layerName))
                    sourceColor = ((LayerTableRecord)tr.GetObject(lt[layerName], OpenMode.ForRead)).Color;
                if (sourceColor == null)
                    sourceColor = Color.FromColorIndex(ColorMethod.ByAci, 7);

                EnsureLayer(db, tr, layer3D, sourceColor);

                var btr = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                // Only this slab's solids are removed from the 3D layer. The returned count is not
                // reported in this path.
                PurgeFloorSolids(btr, tr, layer3D, srcHandle);

                // The level is taken from the source curve's layer, which the earlier check showed
                // is the current layer.
                LevelData levelData_ = LevelManager.Get(layerName);
                Curve crv = tr.GetObject(sourceId, OpenMode.ForRead) as Curve;
                int rebuilt = 0;
                int holes = 0;
                if (crv != null)
                {
                    double gBaseZ = levelData_.BaseElevation + existingData.LowerOffset;
                    double gHeight = existingData.Thickness;
                    Solid3d solid = ExtrudeCurveStatic(crv, gHeight, gBaseZ);
                    if (solid != null)
                    {
                        var holes2 = FindHolesForOuter(btr, tr, sourceId, crv, layerName);
                        foreach (Curve holeCrv in holes2)
                        {
                            Solid3d holeSolid = ExtrudeCurveStatic(holeCrv, gHeight, gBaseZ);
                            if (holeSolid == null) continue;
                            try
                            {
                                solid.BooleanOperation(BooleanOperationType.BoolSubtract, holeSolid);
                                holes++;
                            }
                            catch { holeSolid.Dispose(); }
                        }

                        solid.Layer = layer3D;
                        btr.AppendEntity(solid);
                        tr.AddNewlyCreatedDBObject(solid, true);
                        WriteFloorSrc(tr, solid, srcHandle);
                        rebuilt++;
                    }
                }

                tr.Commit();
            }
            ed.Regen();
        }

        /// <summary>
        /// Removes only the floor tag key from the BIM sub-dictionary, leaving other BIM keys and
        /// the dictionaries in place. Solids already generated from the curve are not erased by
        /// this command.
        /// </summary>
        [CommandMethod("FLOOR_REMOVE")]
        public void FloorRemove()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            var peo = new PromptEntityOptions("\nSeleziona la primitiva solaio da de-taggare: ");
            peo.SetRejectMessage("\n  Solo LWPOLYLINE, CIRCLE o SPLINE.");
            peo.AddAllowedClass(typeof(Polyline), true);
            peo.AddAllowedClass(typeof(Circle), true);
            peo.AddAllowedClass(typeof(Spline), true);
            peo.AllowNone = false;
            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Load serves as the existence check: an entity without floor data ends the
                // command before anything is opened for write.
                FloorModel existingData = FloorRepository.Load(tr, per.ObjectId);
                if (existingData == null)
                {
                    ed.WriteMessage("\n  L'entità non ha tag solaio BIM.");
                    tr.Abort();
                    return;
                }

                // Each level of the dictionary path is checked before it is opened, so a missing
                // extension dictionary or BIM sub-dictionary skips the removal silently.
                Entity ent = (Entity)tr.GetObject(per.ObjectId, OpenMode.ForWrite);
                if (ent.ExtensionDictionary != ObjectId.Null)
                {
                    DBDictionary projExtDict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
                    if (projExtDict.Contains(BIM_DATA_DICT_KEY))
                    {
                        DBDictionary bimDict = (DBDictionary)tr.GetObject(projExtDict.GetAt(BIM_DATA_DICT_KEY), OpenMode.ForWrite);
                        if (bimDict.Contains(FLOOR_TAG_KEY))
                            bimDict.Remove(FLOOR_TAG_KEY);
                    }
                }
                // The cached entry for this id is dropped so that later reads through
                // FloorRepository no longer report the removed tag.
                FloorRepository.RemoveCacheEntry(per.ObjectId);

                tr.Commit();

                var ed_ = ed;
                ed_.WriteMessage($"\n  ✓ Tag SOLAIO rimosso da [{per.ObjectId.Handle}].\n");
            }
        }

        /// <summary>
        /// Read-only report: for the picked perimeter it lists every other closed curve on the same
        /// layer, its area, centroid, dictionary keys and whether its centroid lies inside. The
        /// transaction is aborted at the end, so nothing is changed.
        /// </summary>
        [CommandMethod("FLOOR_DIAG")]
        public void FloorDiag()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            ed.WriteMessage("\n═══ FLOOR_DIAG — Diagnostica fori ═══");

            var peo = new PromptEntityOptions("\nStep 1 — Seleziona il PERIMETRO ESTERNO del solaio: ");
            peo.SetRejectMessage("\n  Solo LWPOLYLINE, CIRCLE o SPLINE.");
            peo.AddAllowedClass(typeof(Polyline), true);
            peo.AddAllowedClass(typeof(Circle), true);
            peo.AddAllowedClass(typeof(Spline), true);
            peo.AllowNone = false;
            PromptEntityResult per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var selEnt = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Entity;
                var selCrv = selEnt as Curve;
                if (selCrv == null)
                {
                    ed.WriteMessage("\n  ERRORE: entità non è una Curve.");
                    tr.Abort();
                    return;
                }

                string selLayer = selEnt.Layer;
                string selHandle = per.ObjectId.Handle.ToString();

                ed.WriteMessage($"\n\nStep 2 — Perimetro [{selHandle}]");
                ed.WriteMessage($"\n  Layer : {selLayer}");
                ed.WriteMessage($"\n  Tipo  : {selEnt.GetType().Name}");
                // The area is computed with the same helper used for hole detection, so the
                // numbers match what the tagging code compares.
                ed.WriteMessage($"\n  Area  : {GetArea(selCrv):F4}");

                FloorModel selData = FloorRepository.Load(tr, per.ObjectId);
                if (selData != null)
                    ed.WriteMessage($"\n  TAG   : BIM_SOLAIO ✓ (Sup={selData.UpperOffset:F2} Inf={selData.LowerOffset:F2})");
                else
                    ed.WriteMessage("\n  TAG   : NESSUNO ✗ — non è un solaio taggato!");

                ed.WriteMessage($"\n\nStep 3 — Scansione curve chiuse su layer \"{selLayer}\":");

                var btr = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

                int foundCands = 0;
                int foundHoles = 0;
                // The scan covers all of model space, filtered to the perimeter's layer
                // case-insensitively, and skips the perimeter itself.
                foreach (ObjectId id in btr)
                {
                    if (id == per.ObjectId) continue;
                    var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null || !ent.Layer.Equals(selLayer, StringComparison.OrdinalIgnoreCase))
                        continue;

                    Curve crv = null;
                    if (ent is Polyline pl && pl.Closed) crv = pl;
                    else if (ent is Circle ci) crv = ci;
                    else if (ent is Spline sp && sp.Closed) crv = sp;
                    if (crv == null) continue;

                    foundCands++;
                    string hNum = id.Handle.ToString();
                    double area = GetArea(crv);
                    Point2d centroid = GetCentroid(crv);
                    // Only the centroid is tested here. FindHolesForOuter also needs every
                    // polyline vertex inside and skips curves with other BIM tags, so this report
                    // can count holes that the rebuild would not cut.
                    bool inside = IsPointInside(selCrv, centroid);

                    ed.WriteMessage($"\n\n  ── Candidata #{foundCands} [{hNum}] ──");
                    ed.WriteMessage($"\n     Tipo     : {ent.GetType().Name}");
                    ed.WriteMessage($"\n     Area     : {area:F4}");
                    ed.WriteMessage($"\n     Centroide: ({centroid.X:F4}, {centroid.Y:F4})");
                    ed.WriteMessage($"\n     Dentro?  : {(inside ? "SI ✓" : "NO ✗")}");

                    var hasExtDict = ent.ExtensionDictionary != ObjectId.Null;
                    ed.WriteMessage($"\n     ExtDict  : {(hasExtDict ? "PRESENTE" : "assente")}");

                    string extKeys = "";
                    if (hasExtDict)
                    {
                        DBDictionary eDict = (DBDictionary)tr.GetObject(
                            ent.ExtensionDictionary, OpenMode.ForRead);
                        var keys = new List<string>();
                        // DBDictionary enumerates DBDictionaryEntry values; each is converted to a
                        // DictionaryEntry to read its string key.
                        foreach (DBDictionaryEntry e in eDict)
                            keys.Add((string)((global::System.Collections.DictionaryEntry)e).Key);
                        extKeys = string.Join(", ", keys);
                        ed.WriteMessage($"\n     ExtKeys  : [{extKeys}]");

                        if (eDict.Contains(BIM_DATA_DICT_KEY))
                        {
                            DBDictionary bimDict = (DBDictionary)tr.GetObject(
                                eDict.GetAt(BIM_DATA_DICT_KEY), OpenMode.ForRead);
                            var bimKeys = new List<string>();
                            foreach (DBDictionaryEntry e in bimDict)
                                bimKeys.Add((string)((global::System.Collections.DictionaryEntry)e).Key);
                            ed.WriteMessage($"\n     BIM_Data : [{string.Join(", ", bimKeys)}]");
                        }
                    }

                    // The report prints floor data as a discard marker, but the hole verdict below
                    // ignores it and depends only on the centroid test.
                    bool hasFloorData = FloorRepository.HasFloorData(id, tr);
                    ed.WriteMessage($"\n     HasFloor : {(hasFloorData ? "TRUE → SCARTATA" : "false")}");

                    // Every inside candidate is counted as a hole, whether it is tagged or not.
                    bool isHole = inside;
                    string holeMsg;
                    if (!inside)
                        holeMsg = "NO — centroide fuori dal perimetro";
                    else if (hasFloorData)
                        holeMsg = "SI ✓ — dentro il perimetro (tag SOLAIO ignorato per fori nested)";
                    else
                        holeMsg = "SI ✓ — verrà usata come foro";
                    ed.WriteMessage("\n     FORO?    : " + holeMsg);
                    if (isHole) foundHoles++;
                }

                ed.WriteMessage($"\n\n═══ RIEPILOGO ═══");
                ed.WriteMessage($"\n  Candidate trovate : {foundCands}");
                ed.WriteMessage($"\n  Fori riconosciuti : {foundHoles}");
                if (foundHoles == 0 && foundCands > 0)
                    ed.WriteMessage("\n  ⚠ Nessun foro! Verifica HasFloorData e centroide.");
                ed.WriteMessage("\n═════════════════════════════════════════════\n");
                // Abort, not commit, since the transaction was only used to read.
                tr.Abort();
            }
        }

        /// <summary>
        /// Prints one row per tagged slab with its offsets, absolute Z and resolved family, reading
        /// through FloorRepository.GetAll in a transaction that is aborted at the end.
        /// </summary>
        [CommandMethod("FLOOR_LIST")]
        public void FloorList()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            ed.WriteMessage("\n═══════════════════════════════════════════");
            ed.WriteMessage("\n  FLOOR_LIST — Solai BIM");
            ed.WriteMessage("\n═══════════════════════════════════════════");

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Each item pairs the curve id with its FloorModel and layer name; the layer
                // selects the level used for the absolute Z columns.
                List<(ObjectId id, FloorModel data, string layer)> items =
                    FloorRepository.GetAll(db, tr);

                if (items.Count == 0)
                {
                    ed.WriteMessage("\n  Nessun solaio trovato.");
                    ed.WriteMessage("\n  Usa FLOOR_ADD per taggare polilinee chiuse.\n");
                }
                else
                {
                    // The width specifiers in the header and the divider match those in the row
                    // format below, so the columns line up on the command line.
                    ed.WriteMessage($"\n  {"Handle",8} {"Layer",-20} {"OffSup",7} {"OffInf",7} {"Spess",6} {"Z top",7} {"Z bot",7}  {"Famiglia (TypeId)",-30}");
                    ed.WriteMessage($"\n  {"────────",8} {"────────────────────",-20} {"───────",7} {"───────",7} {"──────",6} {"───────",7} {"───────",7}  {"──────────────────────────────",-30}");

                    foreach (var (id, data, layer) in items)
                    {
                        // The absolute Z values use each slab's own layer level, so slabs on
                        // different layers are reported against different bases.
                        LevelData lev = LevelManager.Get(layer);
                        double aTop = lev.BaseElevation + data.UpperOffset;
                        double aBot = lev.BaseElevation + data.LowerOffset;
                        string family;
                        if (data.BimType.TypeId.IsNull)
                        {
                            family = "— NESSUNA (TypeId Null) —";
                        }
                        else
                        {
                            // If the registry cannot load the stored family id, the row shows a
                            // warning with the raw handle instead of a name.
                            BimTypeModel rec = BimTypeRegistry.Load(tr, data.BimType.TypeId);
                            family = rec != null
                                ? $"{rec.Name} [{data.BimType.TypeId.Handle}]"
                                : $"⚠ TypeId {data.BimType.TypeId.Handle} non risolvibile";
                        }

                        ed.WriteMessage($"\n  [{id.Handle}] {layer,-20} {data.UpperOffset,6:F2}m {data.LowerOffset,6:F2}m" +
                                        $" {data.Thickness,5:F2}m {aTop,6:F2}m {aBot,6:F2}m  {family,-30}");
                    }

                    ed.WriteMessage($"\n\n  Totale: {items.Count} solai");
                    ed.WriteMessage("\n═══════════════════════════════════════════\n");
                }
                // Read-only listing, so the transaction is aborted.
                tr.Abort();
            }
        }

        // ==================================================================
        //  FLOOR_3D — Genera solidi 3D visivi dai poligoni solai
        // ==================================================================

        [CommandMethod("FLOOR_3D")]
        public void Floor3D()
        {
            // The command wrapper prints the counts and regenerates only when at least one solid
            // was created.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            var result = ExecuteFloor3D(doc);
            var ed = doc.Editor;
            ed.WriteMessage($"\n  FLOOR_3D: {result.created} solidi, {result.holes} fori su layer {result.layer3D}");
            if (result.created > 0) ed.Regen();
        }

        /// <summary>Wrapper pubblico per uso da comando unificato.</summary>
        public static (int created, int holes, string layer3D) ExecuteFloor3D(Document doc)
        {
            // Rebuilds every slab solid for the current layer from scratch. It erases all solids
            // on the matching "_S3D" layer, extrudes each tagged outer curve, subtracts its holes
            // and links each solid back to its curve.
            Database db = doc.Database;

            LevelManager.EnsureLoaded(db);

            int created = 0;
            int holes = 0;
            string layerName = "";
            string layer3D = "";

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Only curves on the current layer are processed; that layer's name also sets the
                // 3D layer name and the level.
                LayerTableRecord currLayer = (LayerTableRecord)tr.GetObject(
                    db.Clayer, OpenMode.ForRead);
                layerName = currLayer.Name;
                layer3D = layerName + SUFFIX_3D;

                // The 3D layer copies the current layer's color only when it is first created.
                EnsureLayer(db, tr, layer3D, currLayer.Color);

                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);

                // Unlike PurgeFloorSolids, every solid on the 3D layer is erased regardless of its
                // source handle, because all of them are rebuilt below.
                PurgeSolidsOnLayer(btr, tr, layer3D);

                LevelData levelData = LevelManager.Get(layerName);

                // allEntities collects every closed curve on the layer, tagged or not, as possible
                // holes. tagged collects only slabs thick enough to extrude.
                var allEntities = new List<SlabEntry>();
                var tagged = new List<SlabEntry>();
                foreach (ObjectId id in btr)
                {
                    var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null || !ent.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase))
                        continue;

                    Curve crv = null;
                    if (ent is Polyline pl && pl.Closed) crv = pl;
                    else if (ent is Circle ci) crv = ci;
                    else if (ent is Spline sp && sp.Closed) crv = sp;
                    if (crv == null) continue;

                    // The other-BIM-tag flag, area and centroid are computed once per curve, so
                    // the nested and hole passes reuse them.
                    var entry = new SlabEntry {
                        Id = id, Crv = crv,
                        Model = null, IsTagged = false,
                        HasOtherBimTag = HasOtherBimTag(tr, ent),
                        Area = GetArea(crv), Centroid = GetCentroid(crv)
                    };

                    var data = FloorRepository.Load(tr, id);
                    if (data != null)
                    {
                        entry.Model = data;
                        entry.IsTagged = true;
                        // A tagged curve thinner than TOLL is not extruded, but it stays in
                        // allEntities, so it can still be cut out as a hole of a larger slab.
                        if (data.Thickness >= TOLL)
                            tagged.Add(entry);
                    }

                    allEntities.Add(entry);
                }

                // With nothing to extrude, the transaction is still committed, so the purge of old
                // solids and any new 3D layer are kept.
                if (tagged.Count == 0)
                {
                    tr.Commit();
                    return (0, 0, layer3D);
                }

                // Sorting by descending area lets the nested pass compare each slab only with the
                // larger ones before it.
                tagged.Sort((a, b) => b.Area.CompareTo(a.Area));

                var nestedOuterIds = new HashSet<ObjectId>();
                // A tagged curve nested inside a larger tagged one is removed from the extrusion
                // list. It remains in allEntities and can become a hole of that larger slab below.
                for (int i = 1; i < tagged.Count; i++)
                {
                    var candidate = tagged[i];
                    for (int j = 0; j < i; j++)
                    {
                        if (nestedOuterIds.Contains(tagged[j].Id)) continue;
                        if (tagged[j].Area <= candidate.Area) continue;
                        if (IsPointInside(tagged[j].Crv, candidate.Centroid))
                        {
                            nestedOuterIds.Add(candidate.Id);
                            break;
                        }
                    }
                }

                if (nestedOuterIds.Count > 0)
                    tagged.RemoveAll(o => nestedOuterIds.Contains(o.Id));

                var holeMap =
                    new Dictionary<ObjectId, List<SlabEntry>>();
                // Every curve that is not an extruded slab and has no other BIM tag is assigned to
                // at most one slab, the one that contains it with the smallest area.
                foreach (var floor in allEntities)
                {
                    if (tagged.Exists(o => o.Id == floor.Id)) continue;
                    if (floor.HasOtherBimTag) continue;

                    // bestArea starts at the largest double value, so the first containing slab is
                    // accepted and later ones must be strictly smaller.
                    SlabEntry bestOuter = null;
                    double bestArea = double.MaxValue;
                    foreach (var outer in tagged)
                    {
                        // A slab is considered only if it is strictly larger than the candidate
                        // and smaller than the best match so far. Containment then needs the
                        // centroid inside and, for polylines, every vertex inside as well.
                        if (outer.Area <= floor.Area || outer.Area >= bestArea) continue;
                        if (IsPointInside(outer.Crv, floor.Centroid) &&
                            AreAllVerticesInside(floor.Crv, outer.Crv))
                        {
                            bestOuter = outer;
                            bestArea = outer.Area;
                        }
                    }

                    if (bestOuter != null)
                    {
                        if (!holeMap.ContainsKey(bestOuter.Id))
                            holeMap[bestOuter.Id] = new List<SlabEntry>();
                        holeMap[bestOuter.Id].Add(floor);
                    }
                }

                foreach (var outer in tagged)
                {
                    // All slabs here share the current layer's level. For example, base 3.00 with
                    // lower offset -0.25 and thickness 0.25 gives a solid from 2.75 to 3.00.
                    double absBaseZ = levelData.BaseElevation + outer.Model.LowerOffset;
                    double height = outer.Model.Thickness;
                    string srcHandle = outer.Id.Handle.ToString();

                    // A null result means region creation or extrusion failed; that slab is
                    // skipped without affecting the others.
                    Solid3d solid = ExtrudeCurveStatic(outer.Crv, height, absBaseZ);
                    if (solid == null) continue;

                    if (holeMap.TryGetValue(outer.Id, out var holeList))
                    {
                        foreach (var hole in holeList)
                        {
                            Solid3d holeSolid = ExtrudeCurveStatic(hole.Crv, height, absBaseZ);
                            if (holeSolid == null) continue;

                            try
                            {
                                solid.BooleanOperation(BooleanOperationType.BoolSubtract, holeSolid);
                                holes++;
                            }
                            catch
                            {
                                holeSolid.Dispose();
                            }
                        }
                    }

                    // The solid is appended and registered before WriteFloorSrc, because its
                    // extension dictionary needs a database-resident object.
                    solid.Layer = layer3D;
                    btr.AppendEntity(solid);
                    tr.AddNewlyCreatedDBObject(solid, true);

                    // The stored source handle is what lets FLOOR_EDIT find this solid's curve and
                    // PurgeFloorSolids find this solid.
                    WriteFloorSrc(tr, solid, srcHandle);
                    created++;
                }

                tr.Commit();
            }

            // A timeline step is recorded only when solids were created, after the transaction has
            // been committed.
            if (created > 0)
            {
                var step = new TimelineStep { Command = "FLOOR_3D" };
                TimelineManager.RecordStep(doc.Database, layerName, step);
            }

            return (created, holes, layer3D);
        }

        // ==================================================================
        //  HELPERS
        // ==================================================================

        private static void WriteFloorSrc(Transaction tr, Solid3d solid, string srcHandle)
        {
            // A solid without an extension dictionary is upgraded to write, given one and
            // downgraded again, so the write below always finds a dictionary.
            if (solid.ExtensionDictionary == ObjectId.Null)
            {
                solid.UpgradeOpen();
                solid.CreateExtensionDictionary();
                solid.DowngradeOpen();
            }

            DBDictionary extDict = (DBDictionary)tr.GetObject(
                solid.ExtensionDictionary, OpenMode.ForWrite);
            Xrecord xrec = new Xrecord();
            // Group code 1 holds a text string, which is the form ReadSrcHandle and
            // ResolveSourceFromSolid read back as the first value.
            xrec.Data = new ResultBuffer(new TypedValue(1, srcHandle));
            extDict.SetAt(FLOOR_SRC_KEY, xrec);
            // SetAt replaces any existing FLOOR_SRC entry, and the new Xrecord must be registered
            // with the transaction to be committed.
            tr.AddNewlyCreatedDBObject(xrec, true);
        }

        /// <summary>
        /// Follows the solid's extension dictionary to the FLOOR_SRC Xrecord and turns its hex
        /// handle back into an ObjectId. Each missing step, and any parse or lookup failure,
        /// returns ObjectId.Null; callers also check IsErased on the result.
        /// </summary>
        private static ObjectId ResolveSourceFromSolid(
            Transaction tr, Database db, Solid3d solid)
        {
            if (solid.ExtensionDictionary == ObjectId.Null)
                return ObjectId.Null;

            DBDictionary extDict = (DBDictionary)tr.GetObject(
                solid.ExtensionDictionary, OpenMode.ForRead);

            if (!extDict.Contains(FLOOR_SRC_KEY))
                return ObjectId.Null;

            Xrecord xrec = (Xrecord)tr.GetObject(
                extDict.GetAt(FLOOR_SRC_KEY), OpenMode.ForRead);

            if (xrec.Data == null)
                return ObjectId.Null;

            TypedValue[] values = xrec.Data.AsArray();
            if (values.Length < 1)
                return ObjectId.Null;

            string handleStr = values[0].Value as string;
            if (string.IsNullOrEmpty(handleStr))
                return ObjectId.Null;

            try
            {
                // Handles are stored as hexadecimal text, so "2A3" parses to 675 before the
                // database lookup.
                long handleLong = Convert.ToInt64(handleStr, 16);
                Handle h = new Handle(handleLong);
                if (db.TryGetObjectId(h, out ObjectId srcId))
                    return srcId;
            }
            catch { }
            return ObjectId.Null;
        }

        /// <summary>
        /// Erases only the solids on the target layer whose FLOOR_SRC handle matches srcHandle, and
        /// returns how many were erased.
        /// </summary>
        private static int PurgeFloorSolids(BlockTableRecord btr, Transaction tr,
                                             string targetLayer, string srcHandle)
        {
            var toRemove = new List<ObjectId>();

            foreach (ObjectId id in btr)
            {
                // The class is checked through ObjectId.ObjectClass, so non-solid entities are
                // skipped without being opened.
                if (!id.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Solid3d))))
                    continue;

                Entity ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                if (!ent.Layer.Equals(targetLayer, StringComparison.OrdinalIgnoreCase))
                    continue;

                string solidSrcHandle = ReadSrcHandle(tr, ent, FLOOR_SRC_KEY);
                // Handles are compared case-insensitively, so hex letters match in either case.
                // Solids without a readable handle are never removed here.
                if (solidSrcHandle != null &&
                    string.Equals(solidSrcHandle, srcHandle, StringComparison.OrdinalIgnoreCase))
                {
                    toRemove.Add(id);
                }
            }

            foreach (var id in toRemove)
            {
                Entity ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                ent.Erase();
            }

            return toRemove.Count;
        }

        /// <summary>
        /// Returns the first value of the Xrecord under key as a string, or null when the
        /// dictionary, the key, the data or a string first value is missing.
        /// </summary>
        private static string ReadSrcHandle(Transaction tr, Entity ent, string key)
        {
            if (ent.ExtensionDictionary == ObjectId.Null)
                return null;

            DBDictionary extDict = (DBDictionary)tr.GetObject(
                ent.ExtensionDictionary, OpenMode.ForRead);
            if (!extDict.Contains(key))
                return null;

            Xrecord xrec = (Xrecord)tr.GetObject(
                extDict.GetAt(key), OpenMode.ForRead);
            if (xrec.Data == null)
                return null;

            TypedValue[] values = xrec.Data.AsArray();
            if (values.Length < 1)
                return null;

            return values[0].Value as string;
        }

        /// <summary>
        /// Returns true when the BIM sub-dictionary holds any key other than the floor tag
        /// (compared case-insensitively). An entity with no dictionary, no BIM sub-dictionary or
        /// only the floor tag returns false.
        /// </summary>
        internal static bool HasOtherBimTag(Transaction tr, Entity ent)
        {
            if (ent.ExtensionDictionary == ObjectId.Null)
                return false;

            DBDictionary extDict = (DBDictionary)tr.GetObject(
                ent.ExtensionDictionary, OpenMode.ForRead);
            if (!extDict.Contains(BIM_DATA_DICT_KEY))
                return false;

            DBDictionary bimDict = (DBDictionary)tr.GetObject(
                extDict.GetAt(BIM_DATA_DICT_KEY), OpenMode.ForRead);
            foreach (DBDictionaryEntry entry in bimDict)
            {
                string key = ((global::System.Collections.DictionaryEntry)entry).Key as string;
                if (!string.Equals(key, FLOOR_TAG_KEY, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Scans model space for closed curves on sourceLayer, other than the outer one, that lie
        /// within outerCrv. No area comparison is made, so containment is judged from the centroid
        /// and the vertex checks alone.
        /// </summary>
        internal static List<Curve> FindHolesForOuter(
            BlockTableRecord btr, Transaction tr,
            ObjectId outerId, Curve outerCrv, string sourceLayer)
        {
            var holes = new List<Curve>();

            foreach (ObjectId id in btr)
            {
                if (id == outerId) continue;
                var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                if (ent == null || !ent.Layer.Equals(sourceLayer, StringComparison.OrdinalIgnoreCase))
                    continue;

                Curve crv = null;
                if (ent is Polyline pl && pl.Closed) crv = pl;
                else if (ent is Circle ci) crv = ci;
                else if (ent is Spline sp && sp.Closed) crv = sp;
                if (crv == null) continue;

                // Curves tagged as other BIM elements are never cut out, while untagged and
                // floor-tagged curves are eligible as holes.
                if (HasOtherBimTag(tr, ent)) continue;

                Point2d centroid = GetCentroid(crv);
                if (IsPointInside(outerCrv, centroid) && AreAllVerticesInside(crv, outerCrv))
                    holes.Add(crv);
            }

            return holes;
        }

        // ----------------------------------------------------------------
        //  Geometry helpers for containment and hole detection
        // ----------------------------------------------------------------

        private static bool HasBulge(Polyline pl)
        {
            // Any bulge above 1e-6 means an arc segment. Polylines without arcs use exact vertex
            // formulas; those with arcs are sampled instead.
            for (int i = 0; i < pl.NumberOfVertices; i++)
                if (Math.Abs(pl.GetBulgeAt(i)) > 1e-6)
                    return true;
            return false;
        }

        /// <summary>
        /// A circle uses pi r squared. A straight polyline uses the shoelace formula on its
        /// vertices: for the square (0,0),(2,0),(2,2),(0,2) that gives 4. Bulged polylines and
        /// splines are sampled, and a spline that cannot be sampled returns 0.
        /// </summary>
        private static double GetArea(Curve crv)
        {
            if (crv is Circle circle)
                return Math.PI * circle.Radius * circle.Radius;

            if (crv is Polyline pl)
            {
                if (!HasBulge(pl))
                    return Math.Abs(GetSignedArea(pl));
                var sampled = SampleClosedCurve(pl);
                // If sampling a bulged polyline fails, the area falls back to the straight-chord
                // polygon and ignores the arcs.
                return sampled != null ? Math.Abs(SignedAreaFromPoints(sampled)) : Math.Abs(GetSignedArea(pl));
            }

            var pts = SampleClosedCurve(crv);
            return pts != null ? Math.Abs(SignedAreaFromPoints(pts)) : 0.0;
        }

        /// <summary>
        /// A circle returns its center and a straight polyline its exact polygon centroid. Sampled
        /// curves use their point polygon, and a curve that cannot be sampled returns the origin.
        /// </summary>
        private static Point2d GetCentroid(Curve crv)
        {
            if (crv is Circle circle)
                return new Point2d(circle.Center.X, circle.Center.Y);

            if (crv is Polyline pl)
            {
                if (!HasBulge(pl))
                    return GetPolylineCentroid(pl);
                var sampled = SampleClosedCurve(pl);
                return sampled != null ? CentroidFromPoints(sampled) : GetPolylineCentroid(pl);
            }

            var pts = SampleClosedCurve(crv);
            return pts != null ? CentroidFromPoints(pts) : Point2d.Origin;
        }

        /// <summary>
        /// For a circle the test is inclusive at the boundary. Polylines use the exact vertex
        /// polygon when they have no arcs and the sampled polygon otherwise; an unsampleable spline
        /// counts as not containing the point.
        /// </summary>
        private static bool IsPointInside(Curve crv, Point2d pt)
        {
            if (crv is Circle circle)
            {
                double dx = pt.X - circle.Center.X;
                double dy = pt.Y - circle.Center.Y;
                return dx * dx + dy * dy <= circle.Radius * circle.Radius;
            }

            if (crv is Polyline pl)
            {
                if (!HasBulge(pl))
                    return IsPointInsidePolyline(pl, pt);
                var sampled = SampleClosedCurve(pl);
                return sampled != null ? PointInsidePoints(sampled, pt) : IsPointInsidePolyline(pl, pt);
            }

            var pts = SampleClosedCurve(crv);
            return pts != null && PointInsidePoints(pts, pt);
        }

        /// <summary>
        /// Only polylines are tested vertex by vertex; any other curve type returns true, so for
        /// circles and splines containment rests on the caller's centroid test. Bulged polylines
        /// also need all sampled points inside, and a failed sample returns false.
        /// </summary>
        private static bool AreAllVerticesInside(Curve candidateCrv, Curve outerCrv)
        {
            if (candidateCrv is Polyline pl)
            {
                int count = pl.NumberOfVertices;
                for (int i = 0; i < count; i++)
                    if (!IsPointInside(outerCrv, pl.GetPoint2dAt(i)))
                        return false;
                if (HasBulge(pl))
                {
                    var sampled = SampleClosedCurve(pl);
                    if (sampled == null) return false;
                    foreach (Point2d pt in sampled)
                        if (!IsPointInside(outerCrv, pt))
                            return false;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Shoelace formula over the vertices, positive for counter-clockwise order. Arcs are
        /// ignored, and fewer than three vertices give 0.
        /// </summary>
        private static double GetSignedArea(Polyline pl)
        {
            int n = pl.NumberOfVertices;
            if (n < 3) return 0.0;
            double area = 0.0;
            for (int i = 0; i < n; i++)
            {
                var p0 = pl.GetPoint2dAt(i);
                var p1 = pl.GetPoint2dAt((i + 1) % n);
                area += p0.X * p1.Y - p1.X * p0.Y;
            }
            return area / 2.0;
        }

        /// <summary>
        /// Polygon centroid from the shoelace sums divided by 6A. The sign of A cancels the sign of
        /// the sums, so either winding gives the same point. For the square
        /// (0,0),(2,0),(2,2),(0,2), both sums are 24, 6A is 24 and the centroid is (1,1).
        /// </summary>
        private static Point2d GetPolylineCentroid(Polyline pl)
        {
            int n = pl.NumberOfVertices;
            if (n < 3) return pl.GetPoint2dAt(0);
            double cx = 0.0, cy = 0.0;
            double area = GetSignedArea(pl);

            // A near-zero area would blow up the 1/(6A) factor, so degenerate polygons return the
            // plain average of their vertices.
            if (Math.Abs(area) < 1e-10)
            {
                for (int i = 0; i < n; i++)
                {
                    var pt = pl.GetPoint2dAt(i);
                    cx += pt.X; cy += pt.Y;
                }
                return new Point2d(cx / n, cy / n);
            }

            // Each edge adds its endpoints' sum weighted by the same cross product used in the
            // area.
            for (int i = 0; i < n; i++)
            {
                var p0 = pl.GetPoint2dAt(i);
                var p1 = pl.GetPoint2dAt((i + 1) % n);
                double cross = p0.X * p1.Y - p1.X * p0.Y;
                cx += (p0.X + p1.X) * cross;
                cy += (p0.Y + p1.Y) * cross;
            }

            double factor = 1.0 / (6.0 * area);
            return new Point2d(cx * factor, cy * factor);
        }

        /// <summary>
        /// True when pt is within toll of segment p0-p1. A segment shorter than about 1e-10 is
        /// treated as the single point p0.
        /// </summary>
        private static bool IsPointOnSegment(
            Point2d pt, Point2d p0, Point2d p1, double toll)
        {
            double dx = p1.X - p0.X, dy = p1.Y - p0.Y;
            double lenSq = dx * dx + dy * dy;
            if (lenSq < 1e-20)
                return Math.Sqrt((pt.X - p0.X) * (pt.X - p0.X) +
                                 (pt.Y - p0.Y) * (pt.Y - p0.Y)) <= toll;

            // The squared cross product divided by the squared length is the squared perpendicular
            // distance, so comparing it with toll squared avoids a square root. For segment
            // (0,0)-(10,0) and point (5,0.0005), that gives 2.5e-7, which is within 1e-6.
            double cross = (pt.X - p0.X) * dy - (pt.Y - p0.Y) * dx;
            if (cross * cross / lenSq > toll * toll) return false;

            // dot is the point's position along the segment from 0 to 1. Padding by toll over the
            // length lets points just beyond either end still count as on the segment.
            double dot = ((pt.X - p0.X) * dx + (pt.Y - p0.Y) * dy) / lenSq;
            double pad = toll / Math.Sqrt(lenSq);
            return dot >= -pad && dot <= 1.0 + pad;
        }

        /// <summary>
        /// Even-odd ray casting over the vertices. Points within TOLL of an edge are accepted
        /// first, since ray casting gives inconsistent answers on the boundary; fewer than three
        /// vertices give false.
        /// </summary>
        private static bool IsPointInsidePolyline(Polyline pl, Point2d pt)
        {
            int count = pl.NumberOfVertices;
            if (count < 3) return false;

            // The pair i, j walks every edge, including the closing edge from the last vertex back
            // to the first.
            for (int i = 0, j = count - 1; i < count; j = i++)
                if (IsPointOnSegment(pt, pl.GetPoint2dAt(i),
                                     pl.GetPoint2dAt(j), TOLL))
                    return true;

            bool inside = false;
            for (int i = 0, j = count - 1; i < count; j = i++)
            {
                var pi = pl.GetPoint2dAt(i);
                var pj = pl.GetPoint2dAt(j);
                // An edge toggles the state when it straddles the point's Y and its crossing at
                // that Y lies to the right of the point. The straddle test guarantees that pi.Y
                // and pj.Y differ, so the division is safe.
                if ((pi.Y > pt.Y) != (pj.Y > pt.Y) &&
                    pt.X < (pj.X - pi.X) * (pt.Y - pi.Y) / (pj.Y - pi.Y) + pi.X)
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>
        /// Returns SAMPLE_COUNT points evenly spaced in parameter, or null when the parameter range
        /// is near zero or evaluation throws.
        /// </summary>
        private static List<Point2d> SampleClosedCurve(Curve crv)
        {
            try
            {
                double start = crv.StartParam;
                double range = crv.EndParam - start;
                if (range < 1e-10) return null;

                var pts = new List<Point2d>();
                for (int i = 0; i < SAMPLE_COUNT; i++)
                {
                    // i runs up to SAMPLE_COUNT minus 1, so the end parameter, which repeats the
                    // start on a closed curve, is left out. For a polyline with four segments the
                    // range is 4, giving 16 points per segment.
                    double param = start + range * i / SAMPLE_COUNT;
                    var pt = crv.GetPointAtParameter(param);
                    pts.Add(new Point2d(pt.X, pt.Y));
                }
                return pts;
            }
            catch { return null; }
        }

        /// <summary>
        /// Shoelace formula over sampled points, with the same winding sign and the same
        /// fewer-than-three rule as GetSignedArea.
        /// </summary>
        private static double SignedAreaFromPoints(List<Point2d> pts)
        {
            int n = pts.Count;
            if (n < 3) return 0.0;
            double area = 0.0;
            for (int i = 0; i < n; i++)
            {
                var p0 = pts[i];
                var p1 = pts[(i + 1) % n];
                area += p0.X * p1.Y - p1.X * p0.Y;
            }
            return area / 2.0;
        }

        /// <summary>
        /// Same centroid method as GetPolylineCentroid, applied to sampled points, including the
        /// vertex-average fallback for near-zero area.
        /// </summary>
        private static Point2d CentroidFromPoints(List<Point2d> pts)
        {
            int n = pts.Count;
            if (n < 3) return pts[0];
            double cx = 0.0, cy = 0.0;
            double area = SignedAreaFromPoints(pts);

            if (Math.Abs(area) < 1e-10)
            {
                foreach (var pt in pts) { cx += pt.X; cy += pt.Y; }
                return new Point2d(cx / n, cy / n);
            }

            for (int i = 0; i < n; i++)
            {
                var p0 = pts[i];
                var p1 = pts[(i + 1) % n];
                double cross = p0.X * p1.Y - p1.X * p0.Y;
                cx += (p0.X + p1.X) * cross;
                cy += (p0.Y + p1.Y) * cross;
            }

            double factor = 1.0 / (6.0 * area);
            return new Point2d(cx * factor, cy * factor);
        }

        /// <summary>
        /// Same boundary-first, even-odd test as IsPointInsidePolyline, run on a sampled point
        /// list.
        /// </summary>
        private static bool PointInsidePoints(List<Point2d> pts, Point2d pt)
        {
            int n = pts.Count;
            if (n < 3) return false;

            for (int i = 0, j = n - 1; i < n; j = i++)
                if (IsPointOnSegment(pt, pts[i], pts[j], TOLL))
                    return true;

            bool inside = false;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                var pi = pts[i];
                var pj = pts[j];
                if ((pi.Y > pt.Y) != (pj.Y > pt.Y) &&
                    pt.X < (pj.X - pi.X) * (pt.Y - pi.Y) / (pj.Y - pi.Y) + pi.X)
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>Estrude una curva in un Solid3d verticale.
        /// La curva viene spostata a baseZ prima della regionizzazione
        /// poiché Region.CreateFromCurves() richiede curve planari a Z reale.</summary>
        private static Solid3d ExtrudeCurveStatic(Curve crv, double height, double baseZ)
        {
            // Returns a new solid that is not yet in the database, or null on any failure; the
            // caller appends it. The source curve itself is never moved, since all work happens on
            // a clone.
            Solid3d solid = null;
            Curve transformedCrv = null;
            try
            {
                transformedCrv = (Curve)((RXObject)crv).Clone();
                // The displacement adds baseZ to the clone's own elevation, so a source curve
                // drawn at Z 0 ends up exactly at baseZ. Offsets within TOLL of zero skip the
                // transform.
                if (Math.Abs(baseZ) > TOLL)
                    ((Entity)transformedCrv).TransformBy(
                        Matrix3d.Displacement(new Vector3d(0, 0, baseZ)));

                DBObjectCollection col = new DBObjectCollection();
                col.Add(transformedCrv);
                // If no region can be built from the curve, null is returned and the finally block
                // still disposes the clone.
                DBObjectCollection regions = Region.CreateFromCurves(col);
                if (regions == null || regions.Count == 0) return null;

                // Only the first region is extruded; any extra regions are disposed.
                Region region = (Region)regions[0];
                for (int ri = 1; ri < regions.Count; ri++)
                    ((DisposableWrapper)regions[ri]).Dispose();

                solid = new Solid3d();
                // Extrusion runs along the region's normal by height with no taper; the region is
                // disposed once the solid exists.
                solid.Extrude(region, height, 0.0);
                ((DisposableWrapper)region).Dispose();
            }
            catch
            {
                solid?.Dispose();
                solid = null;
            }
            finally
            {
                // The clone is disposed on every path, since it was never added to the database.
                transformedCrv?.Dispose();
            }
            return solid;
        }

        /// <summary>
        /// Instance wrapper that forwards to ExtrudeCurveStatic.
        /// </summary>
        private Solid3d ExtrudeCurve(Curve crv, double height, double baseZ)
        {
            return ExtrudeCurveStatic(crv, height, baseZ);
        }

        /// <summary>
        /// Erases every solid on layerName, whatever its source handle. Ids are collected first and
        /// erased in a second pass, so model space is not changed while it is being enumerated.
        /// </summary>
        private static void PurgeSolidsOnLayer(
            BlockTableRecord btr, Transaction tr, string layerName)
        {
            var toRemove = new List<ObjectId>();

            foreach (ObjectId id in btr)
            {
                if (id.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Solid3d))))
                {
                    Entity ent = (Entity)tr.GetObject(id, OpenMode.ForRead);
                    if (ent.Layer.Equals(layerName, StringComparison.OrdinalIgnoreCase))
                        toRemove.Add(id);
                }
            }

            foreach (var id in toRemove)
            {
                Entity ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                ent.Erase();
            }
        }

        /// <summary>
        /// Creates the layer with the given color only if it is missing. An existing layer keeps
        /// its settings, and the table is opened for write only when a layer is added.
        /// </summary>
        private static void EnsureLayer(
            Database db, Transaction tr, string layerName, Color color)
        {
            LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
            if (lt.Has(layerName)) return;

            lt.UpgradeOpen();
            LayerTableRecord ltr = new LayerTableRecord();
            ltr.Name = layerName;
            ltr.Color = color;
            lt.Add(ltr);
            tr.AddNewlyCreatedDBObject(ltr, true);
        }

        /// <summary>
        /// Per-curve record used by ExecuteFloor3D. Model is null and IsTagged false for untagged
        /// curves, HasOtherBimTag blocks use as a hole, and Area and Centroid are computed once for
        /// the nested and hole passes.
        /// </summary>
        private class SlabEntry
        {
            public ObjectId Id;
            public Curve Crv;
            public FloorModel Model;
            public bool IsTagged;
            public bool HasOtherBimTag;
            public double Area;
            public Point2d Centroid;
        }
    }
}
