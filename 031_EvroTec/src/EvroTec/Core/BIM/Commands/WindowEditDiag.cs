/*
 * Implements three AutoCAD commands that inspect windows in a BIM drawing. WEDIT_DIAG takes a
 * carrier polyline or its block reference and finds the carrier. Inside one read-only transaction
 * it prints a report section by section: the stored window model, the base and effective styles,
 * the block's dynamic parameters, the carrier vertices and the host wall. It then prints a
 * recomputed insertion point and angle, the _VOID and _3D content of the block definition, a
 * simulated transform, and the _W3D solids in model space, followed by rule checks A–G and H–K.
 * State from S8 (the solid list, nominal sizes and the XY flag) feeds S9 and the H–K checks.
 * WEDIT_DIAG_ALL prints one flagged line per window with totals, and WEDIT_TRACE flips a static
 * flag that other classes read through TraceEnabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Blocks;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Comando diagnostico WEDIT_DIAG.
    /// Chiede all'utente di selezionare una finestra e stampa uno snapshot
    /// completo dello stato di ogni livello della catena WINDOW_EDIT → WALL_3D.
    ///
    /// Flusso atteso per un'operazione corretta:
    ///   WINDOW_EDIT → Stato A (dati aggiornati nel DB)
    ///   WALL_3D     → Stato B (blocco ricostruito con nuovi parametri)
    /// </summary>
    public class WindowEditDiag
    {
        // Soglie (m) per segnalazioni automatiche
    private const double DELTA_WARN  = 0.001;
    /// <summary>
    /// Tolerance in metres, so 1 mm. AppendParamRow uses it for each dynamic parameter and S7 uses
    /// it for the 2D position gap. DELTA_WARN above has the same value and is used only by check
    /// [D].
    /// </summary>
    private const double PARAM_WARN  = 0.001;

        // Separatore visivo per sezioni
        private const string SEPARATOR = "═══════════════════════════════════════════════════";
        /// <summary>
        /// Thinner rule printed under each section title, while SEPARATOR frames the report as a
        /// whole.
        /// </summary>
        private const string SEPARATOR_S = "───────────────────────────────────────────────────";

        // ── Trace live (WEDIT_TRACE toggle) ─────────────────────────────────
        // Flag leggibile da altre classi via internal.
        private static bool _traceEnabled = false;
        /// <summary>
        /// Read-only view of the flag flipped by WEDIT_TRACE. The field is static, so one value is
        /// shared by every document in the process, and it starts false.
        /// </summary>
        internal static bool TraceEnabled => _traceEnabled;

        // ═══════════════════════════════════════════════════════════════════
        // ENTRY POINT COMANDO
        // ═══════════════════════════════════════════════════════════════════

        [CommandMethod("WEDIT_DIAG")]
        public void WindowEditDiagCmd()
        {
            // MdiActiveDocument can be null when no drawing is open. ExecuteWindowEditDiag then
            // returns at once without printing anything.
            var doc = Application.DocumentManager.MdiActiveDocument;
            ExecuteWindowEditDiag(doc);
        }

        // ═══════════════════════════════════════════════════════════════════
        // LOGICA PRINCIPALE (separata per riuso programmatico)
        // ═══════════════════════════════════════════════════════════════════

        /// <summary>
        /// Esegue lo snapshot diagnostico sulla finestra selezionata dall'utente.
        /// </summary>
        public static void ExecuteWindowEditDiag(Document doc)
        {
            // A null document leaves nothing to inspect and no editor to write to, so the method
            // exits silently.
            if (doc == null) return;

            // The database supplies every lookup that follows. The editor is used both for the
            // selection prompt and for the single final output.
            var db = doc.Database;
            var ed = doc.Editor;

            // Forza un rebuild del cache prima di qualunque diagnostica.
            WindowRepository.RebuildCache(db);

            // Assicura che lo StyleManager sia caricato dal DB del documento corrente
            WindowStyleManager.EnsureLoaded(db);

            // Both the carrier polyline and the inserted block are accepted, so the user can click
            // whichever is visible. ResolveCarrierId later turns either one into the carrier id.
            var pio = new PromptEntityOptions(
                "\nWEDIT_DIAG — Seleziona finestra (Polyline carrier o Blocco): ");
            // In the AutoCAD API the reject message must be set before AddAllowedClass is called.
            // Otherwise adding allowed classes throws.
            pio.SetRejectMessage("\nEntità non valida.");
            // The second argument is exactMatch = true, so only these exact classes are accepted
            // and derived entity types are rejected by the prompt.
            pio.AddAllowedClass(typeof(Polyline),        true);
            pio.AddAllowedClass(typeof(BlockReference),  true);

            var per = ed.GetEntity(pio);
            // Cancel, or any status other than OK, ends the command before any report text is
            // built.
            if (per.Status != PromptStatus.OK) return;

            // Every section appends to this builder, and it is written to the editor only once.
            // Each early exit writes whatever was gathered up to that point before returning.
            var sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine(SEPARATOR);
            sb.AppendLine($"  WEDIT_DIAG — Snapshot post-WINDOW_EDIT");
            sb.AppendLine(SEPARATOR);

            // A single transaction serves all reads, and nothing in this method opens an object
            // ForWrite. It is aborted on each early exit and committed after the last section.
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // ── Risolvi la carrier Polyline ───────────────────────────────
                var carrierId = ResolveCarrierId(tr, per.ObjectId, db, ed, sb);
                // Without a carrier, none of the sections can run, so only the resolution message
                // is shown.
                if (carrierId == ObjectId.Null)
                {
                    ed.WriteMessage(sb.ToString());
                    tr.Abort();
                    return;
                }

                // ══════════════════════════════════════════════════════════════
                // SEZIONE S0 — WindowModel nel DB (XRecord)
                // ══════════════════════════════════════════════════════════════
                sb.AppendLine();
                sb.AppendLine("  [S0] WindowModel (XRecord su carrier)");
                sb.AppendLine(SEPARATOR_S);

                // Reads the window record attached to the carrier. A null model means no later
                // section has data to work from, so the report ends here.
                var model = WindowRepository.Load(tr, carrierId);
                if (model == null)
                {
                    sb.AppendLine("  ⛔ WindowModel non trovato — XRecord assente");
                    ed.WriteMessage(sb.ToString());
                    tr.Abort();
                    return;
                }

                sb.AppendLine($"  Carrier ID    : [{carrierId.Handle}]");
                sb.AppendLine($"  HostWallHandle: {model.HostWallHandle}");
                sb.AppendLine($"  StyleName     : {model.StyleName}");
                sb.AppendLine($"  CenterParam   : {model.CenterParam:F4} m");
                // HasBlock decides whether BlockRefHandle means anything. Sections S3, S7, S8-VOID
                // and S8 each test it again before resolving the handle.
                sb.AppendLine($"  BlockRefHandle: {(model.HasBlock ? model.BlockRefHandle : "(nessuno)")}");
                sb.AppendLine($"  HasOverrides  : {model.HasOverrides}");
                // Override values are listed only when the model reports overrides. A null
                // override is printed as falling back to the style.
                if (model.HasOverrides)
                {
                    sb.AppendLine($"  OverrideWidth : {FormatOverride(model.OverrideWidth)}");
                    sb.AppendLine($"  OverrideHeight: {FormatOverride(model.OverrideHeight)}");
                    sb.AppendLine($"  OverrideSill  : {FormatOverride(model.OverrideSillHeight)}");
                }

                // ══════════════════════════════════════════════════════════════
                // SEZIONE S1 — WindowStyle base da StyleManager
                // ══════════════════════════════════════════════════════════════
                sb.AppendLine();
                sb.AppendLine("  [S1] WindowStyle base (da StyleManager)");
                sb.AppendLine(SEPARATOR_S);

                // The lookup uses only the stored style name, so overrides are not applied here.
                // S2 shows the version with overrides applied.
                var baseStyle = WindowStyleManager.Get(model.StyleName);
                // Without a base style the deltas and checks have no reference. The report
                // therefore ends after listing the style names stored in the drawing, which helps
                // spot a misspelled StyleName.
                if (baseStyle == null)
                {
                    sb.AppendLine($"  ⛔ Stile '{model.StyleName}' NON TROVATO in StyleManager");
                    AppendStyleManagerDump(sb, db);
                    ed.WriteMessage(sb.ToString());
                    tr.Abort();
                    return;
                }

                AppendStyleSnapshot(sb, "  ", baseStyle);

                // ══════════════════════════════════════════════════════════════
                // SEZIONE S2 — WindowStyle effettivo (dopo overrides)
                // ══════════════════════════════════════════════════════════════
                sb.AppendLine();
                sb.AppendLine("  [S2] WindowStyle effettivo (WindowEffectiveStyleResolver)");
                sb.AppendLine(SEPARATOR_S);

                // The resolver combines the base style with the model's overrides. Its result is
                // the reference for S3, S4, S6 and the automatic checks.
                var effStyle = WindowEffectiveStyleResolver.GetEffective(model);
                if (effStyle == null)
                {
                    sb.AppendLine("  ⛔ Resolver ha restituito null");
                    ed.WriteMessage(sb.ToString());
                    tr.Abort();
                    return;
                }

                AppendStyleSnapshot(sb, "  ", effStyle);

                // The delta is printed only when overrides exist. AppendDeltaRow also drops rows
                // whose change is under 0.1 mm, so an override equal to the base value prints no
                // row.
                if (model.HasOverrides)
                {
                    sb.AppendLine("  [DELTA S1→S2]");
                    AppendStyleDelta(sb, "    ", baseStyle, effStyle);
                }
                else
                {
                    sb.AppendLine("  (nessun override — S1 = S2)");
                }

                // ══════════════════════════════════════════════════════════════
                // SEZIONE S3 — BlockReference nel DB (parametri dinamici)
                // ══════════════════════════════════════════════════════════════
                sb.AppendLine();
                sb.AppendLine("  [S3] BlockReference — parametri dinamici nel DB");
                sb.AppendLine(SEPARATOR_S);

                // A model with no block skips S3 entirely. S7, S8-VOID and S8 repeat the same test
                // independently.
                if (!model.HasBlock)
                {
                    sb.AppendLine("  (nessun BlockReference associato)");
                }
                else
                {
                    // The stored handle string is turned back into an ObjectId. Both a null id and
                    // an erased object count as a missing block.
                    var blockRefId = WindowRepository.HandleToObjectId(db, model.BlockRefHandle);

                    if (blockRefId == ObjectId.Null || blockRefId.IsErased)
                    {
                        sb.AppendLine($"  ⚠ BlockRefHandle '{model.BlockRefHandle}' → ObjectId non trovato o cancellato");
                        sb.AppendLine("  (blocco non esiste nel DB — verrà ricreato da WALL_3D)");
                    }
                    else
                    {
                        // The as-cast yields null when the handle points to an entity that is not
                        // a block reference, for example after handles were reused.
                        var blkRef = tr.GetObject(blockRefId, OpenMode.ForRead) as BlockReference;
                        if (blkRef == null)
                        {
                            sb.AppendLine($"  ⛔ Handle {model.BlockRefHandle} → non è un BlockReference");
                        }
                        else
                        {
                            // Prints the reference's position, rotation and every dynamic
                            // property, including read-only ones, before the comparison below.
                            AppendBlockSnapshot(sb, "  ", blkRef, db, tr);

                            // ── Delta S2 ↔ S3 ──────────────────────────────────
                            sb.AppendLine();
                            sb.AppendLine("  [DELTA S2→S3] Stile effettivo vs parametri blocco nel DB");

                            // The snapshot may be null or have missing parameters.
                            // AppendParamDelta reports a null snapshot, and AppendParamRow treats
                            // a missing value as consistent.
                            var snap = DynamicBlockInserter.ReadDynamicParameters(blkRef);
                            AppendParamDelta(sb, "    ", effStyle, snap);
                        }
                    }
                }

                // ══════════════════════════════════════════════════════════════
                // SEZIONE S4 — Polyline carrier (vertici nel DB)
                // ══════════════════════════════════════════════════════════════
                sb.AppendLine();
                sb.AppendLine("  [S4] Carrier Polyline — vertici WCS");
                sb.AppendLine(SEPARATOR_S);

                // S4 reads the carrier directly. A non-polyline result is skipped silently,
                // although ResolveCarrierId only returns polylines.
                var carrier = tr.GetObject(carrierId, OpenMode.ForRead) as Polyline;
                if (carrier != null)
                {
                    sb.AppendLine($"  Layer   : {carrier.Layer}");
                    sb.AppendLine($"  Vertices: {carrier.NumberOfVertices}");
                    sb.AppendLine($"  Closed  : {carrier.Closed}");
                    // Each vertex is printed in WCS. GetPoint3dAt returns the 3D point including
                    // the polyline's elevation.
                    for (int vtxIdx = 0; vtxIdx < carrier.NumberOfVertices; vtxIdx++)
                    {
                        var vtx = carrier.GetPoint3dAt(vtxIdx);
                        double bulge = carrier.GetBulgeAt(vtxIdx);
                        // The bulge is shown only when its magnitude exceeds 0.0001, which marks
                        // that segment as an arc rather than a straight edge.
                        string bulgeStr = Math.Abs(bulge) > 0.0001 ? $"  bulge={bulge:F4}" : "";
                        sb.AppendLine($"    [{vtxIdx}] ({vtx.X:F4}, {vtx.Y:F4}, {vtx.Z:F4}){bulgeStr}");
                    }

                    // GeometricExtents is an axis-aligned box in WCS. Its centre is printed as the
                    // centroid, which is the box centre rather than an area-weighted centroid.
                    var carrierExt = carrier.GeometricExtents;
                    double extDx = carrierExt.MaxPoint.X - carrierExt.MinPoint.X;
                    double extDy = carrierExt.MaxPoint.Y - carrierExt.MinPoint.Y;
                    sb.AppendLine($"  BBox XY : Δx={extDx:F4}m  Δy={extDy:F4}m");
                    sb.AppendLine($"  Centroid: ({carrierExt.MinPoint.X + extDx / 2.0:F4}, {carrierExt.MinPoint.Y + extDy / 2.0:F4})");

                    // The longer side of the box stands in for the opening width. Example: extents
                    // 1.2015 by 0.30 give 1.2015, and against an effective Width of 1.2000 the gap
                    // is 1.5 mm. That exceeds the 0.001 m limit, so a DELTA=1.5mm warning is
                    // printed.
                    double widthApprox = Math.Max(extDx, extDy);
                    double expectedWidth = effStyle.Width;
                    double widthDelta = Math.Abs(widthApprox - expectedWidth);
                    string widthCheck = widthDelta > 0.001
                        ? $"  ⚠ DELTA={widthDelta * 1000:F1}mm (atteso {expectedWidth:F4}m)"
                        : "  ✓ OK";
                    sb.AppendLine($"  Width approx.: {widthApprox:F4}m{widthCheck}");
                }

                // ══════════════════════════════════════════════════════════════
                // SEZIONE S5 — Muro host
                // ══════════════════════════════════════════════════════════════
                sb.AppendLine();
                sb.AppendLine("  [S5] Muro host");
                sb.AppendLine(SEPARATOR_S);

                // S5 resolves the host wall from the model's handle. The values set below are what
                // S6 uses to place the expected insertion point.
                var wallId = WindowRepository.HandleToObjectId(db, model.HostWallHandle);
                // These defaults reach S6 unchanged when the wall has no BIM data or no wall
                // model: zero thickness and offset, baseZ 0 and no flip. In that case S6 is
                // skipped, because hostWallCurve stays null.
                Curve hostWallCurve = null;
                double wallThickness = 0;
                double justOffset = 0;
                double baseZ = 0;   // quota base del muro (livello + BaseHeight)
                bool flip = false;
                if (wallId != ObjectId.Null && !wallId.IsErased)
                {
                    // An object that exists but carries no wall data is reported and not used
                    // further, so S6 reports "non calcolabile".
                    if (!WallRepository.HasBimData(wallId, tr))
                    {
                        sb.AppendLine("  ⚠ ObjectId trovato ma nessun dato BIM (non è un muro BIM?)");
                    }
                    else
                    {
                        var hostWall  = tr.GetObject(wallId, OpenMode.ForRead) as Curve;
                        var wallModel = WallRepository.Load(tr, wallId);
                        // Thickness comes from the wall style through reflection. When that fails,
                        // wallThickness stays 0, which also suppresses the offset line below.
                        bool hasThick = TryGetWallStyleThickness(wallModel?.Style?.StyleName, out wallThickness);

                        sb.AppendLine($"  Handle  : [{wallId.Handle}]");
                        sb.AppendLine($"  Type    : {hostWall?.GetType().Name ?? "(null)"}");
                        sb.AppendLine($"  Layer   : {hostWall?.Layer ?? "(null)"}");
                        sb.AppendLine(hasThick
                            ? $"  Thickness : {wallThickness:F4}m"
                            : $"  Thickness : N/A (WallStyleManager non accessibile in questo contesto)");

                        if (wallModel != null)
                        {
                            justOffset = wallModel.Params.JustificationOffset;
                            flip       = wallModel.Params.FlipNormal;
                            sb.AppendLine($"  JustOffset : {justOffset:F4}");
                            sb.AppendLine($"  FlipNormal : {flip}");
                            sb.AppendLine($"  BaseHeight : {wallModel.Params.BaseHeight:F4}m");

                            // The level is found by the wall's layer name, and the base height is
                            // added on top. Example: level BaseElevation 3.00 and BaseHeight 0.10
                            // give baseZ 3.10, which S6 adds to the sill height.
                            var level = LevelManager.Get(hostWall?.Layer ?? "");
                            baseZ   = level.BaseElevation + wallModel.Params.BaseHeight;
                            sb.AppendLine($"  BaseElev (level) : {level.BaseElevation:F4}m");
                            sb.AppendLine($"  baseZ (calc)     : {baseZ:F4}m");

                            // Side offsets are only meaningful with a known thickness. With a
                            // flip, distL and distR are swapped by FlipOffsets before averaging.
                            if (wallThickness > 0)
                            {
                                BimGeomUtils.ComputeOffsets(wallThickness, justOffset,
                                    out double distL, out double distR);
                                if (flip) BimGeomUtils.FlipOffsets(ref distL, ref distR);
                                // The mean of the two side distances. S6 shifts the wall-axis
                                // point by this amount along the normal to reach the insertion
                                // point.
                                double midOffset = (distL + distR) / 2.0;
                                sb.AppendLine($"  distL={distL:F4}  distR={distR:F4}  midOffset={midOffset:F4}");
                            }
                        }
                        // A detached copy is kept for S6. S6 disposes it on both the success path
                        // and the exception path.
                        if (hostWall != null) hostWallCurve = (Curve)hostWall.Clone();
                    }
                }
                else
                {
                    sb.AppendLine($"  ⛔ HostWallHandle '{model.HostWallHandle}' → muro non trovato");
                }

                // ══════════════════════════════════════════════════════════════
                // SEZIONE S6 — InsertionTransform calcolato
                // ══════════════════════════════════════════════════════════════
                sb.AppendLine();
                sb.AppendLine("  [S6] InsertionTransform ricalcolato (valore atteso)");
                sb.AppendLine(SEPARATOR_S);

                if (hostWallCurve == null)
                {
                    sb.AppendLine("  (non calcolabile — muro host non disponibile)");
                }
                else
                {
                    try
                    {
                        // CenterPoint = punto sull'asse muro definito dal CenterParam
                        Point3d centerOnAxis;
                        Vector3d tangent;

                        // For a straight wall, CenterParam is treated as a distance from
                        // StartPoint along the unit direction. Example: a wall from (0,0) to (5,0)
                        // with CenterParam 2.0 gives centre (2,0) and tangent (1,0).
                        if (hostWallCurve is Line wallLine)
                        {
                            var dir = (wallLine.EndPoint - wallLine.StartPoint).GetNormal();
                            centerOnAxis = wallLine.StartPoint + dir * model.CenterParam;
                            tangent = dir;
                        }
                        else
                        {
                            // For other curves, a point derived from CenterParam by
                            // GetPointVirtual is snapped onto the curve (no extension). Its
                            // parameter is then clamped to [StartParam, EndParam], so the centre
                            // always lies on the real curve.
                            double param = hostWallCurve.GetParameterAtPoint(
                                hostWallCurve.GetClosestPointTo(
                                    BimGeomUtils.GetPointVirtual(hostWallCurve, model.CenterParam), false));
                            param = Math.Max(hostWallCurve.StartParam,
                                    Math.Min(param, hostWallCurve.EndParam));
                            centerOnAxis = hostWallCurve.GetPointAtParameter(param);
                            // The first derivative at the parameter gives the local direction of
                            // travel, normalised into the tangent used for both the normal and the
                            // angle.
                            var deriv    = hostWallCurve.GetFirstDerivative(param);
                            tangent      = deriv.GetNormal();
                        }

                        // The tangent is rotated +90° in the XY plane. For tangent (1,0) the
                        // normal is (0,1), and for tangent (0,1) it is (-1,0).
                        var normal = new Vector3d(-tangent.Y, tangent.X, 0);

                        // The offsets are recomputed here because distL and distR from S5 live
                        // only inside that nested block. The flip rule is applied in the same way.
                        BimGeomUtils.ComputeOffsets(wallThickness, justOffset,
                            out double distL2, out double distR2);
                        if (flip)
                            BimGeomUtils.FlipOffsets(ref distL2, ref distR2);

                        double midOffset = (distL2 + distR2) / 2.0;
                        // The expected Z is baseZ plus the effective sill. Example: baseZ 3.10
                        // with SillHeight 0.90 gives an insertion Z of 4.00.
                        double insertZ   = effStyle.SillHeight;
                        var    insertPt  = new Point3d(
                            centerOnAxis.X + normal.X * midOffset,
                            centerOnAxis.Y + normal.Y * midOffset,
                            baseZ + insertZ);

                        // Atan2 returns an angle in (-π, π]. A wall running towards -Y gives -90°,
                        // while a block's Rotation is stored in [0, 2π), so S7 normalises the
                        // difference.
                        double angle = Math.Atan2(tangent.Y, tangent.X);

                        sb.AppendLine($"  CenterPoint on axis : ({centerOnAxis.X:F4}, {centerOnAxis.Y:F4})");
                        sb.AppendLine($"  Tangent             : ({tangent.X:F4}, {tangent.Y:F4})");
                        sb.AppendLine($"  Normal              : ({normal.X:F4}, {normal.Y:F4})");
                        sb.AppendLine($"  midOffset           : {midOffset:F4}m");
                        sb.AppendLine($"  SillHeight (eff)    : {insertZ:F4}m");
                        sb.AppendLine($"  baseZ               : {baseZ:F4}m");
                        sb.AppendLine($"  → InsertPt (calc)   : ({insertPt.X:F4}, {insertPt.Y:F4}, {insertPt.Z:F4})");
                        sb.AppendLine($"  → Angle   (calc)    : {angle * 180 / Math.PI:F3}°");

                        // ══════════════════════════════════════════════════════════
                        // SEZIONE S7 — Confronto blocco effettivo vs atteso
                        // ══════════════════════════════════════════════════════════
                        sb.AppendLine();
                        sb.AppendLine("  [S7] Delta posizione BlockReference vs InsertPt calcolato");
                        sb.AppendLine(SEPARATOR_S);

                        // S7 sits inside the S6 try block. When the host wall is unavailable, S7
                        // is not printed at all, and an exception in S6 also skips it.
                        if (!model.HasBlock)
                        {
                            sb.AppendLine("  (nessun BlockReference — skip)");
                        }
                        else
                        {
                            var blockRefId2 = WindowRepository.HandleToObjectId(db, model.BlockRefHandle);
                            if (blockRefId2 != ObjectId.Null && !blockRefId2.IsErased)
                            {
                                var blkRef2 = tr.GetObject(blockRefId2, OpenMode.ForRead) as BlockReference;
                                if (blkRef2 != null)
                                {
                                    var actualPt  = blkRef2.Position;
                                    var actualRot = blkRef2.Rotation; // radians

                                    var deltaX = actualPt.X - insertPt.X;
                                    var deltaY = actualPt.Y - insertPt.Y;
                                    var deltaZ = actualPt.Z - insertPt.Z;

                                    // Confronto solo XY per distanza 2D
                                    var dist2D = Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
                                    var dist3D = Math.Sqrt(deltaX*deltaX + deltaY*deltaY + deltaZ*deltaZ);

                                    sb.AppendLine($"  Blocco posizione : ({actualPt.X:F4}, {actualPt.Y:F4}, {actualPt.Z:F4})");
                                    sb.AppendLine($"  Calcolata        : ({insertPt.X:F4}, {insertPt.Y:F4}, {insertPt.Z:F4})");
                                    sb.AppendLine($"  ΔX={deltaX * 1000:F2}mm  ΔY={deltaY * 1000:F2}mm  ΔZ={deltaZ * 1000:F2}mm");
                                    sb.AppendLine($"  Dist2D={dist2D * 1000:F2}mm  Dist3D={dist3D * 1000:F2}mm");

                                    var posOk = dist2D <= PARAM_WARN;
                                    sb.AppendLine(posOk
                                        ? "  ✓ Posizione OK"
                                        : "  ⚠ POSIZIONE ERRATA — blocco non è dove dovrebbe essere");
                                    sb.AppendLine($"  Rotazione blocco : {actualRot * 180 / Math.PI:F3}°");
                                    sb.AppendLine($"  Rotazione calc   : {angle * 180 / Math.PI:F3}°");

                                    // The difference is brought into [-180°, 180°] by subtracting
                                    // the nearest multiple of 360. Example: block 270°, computed
                                    // -90°: the difference 360 becomes 0, which gives "Rotazione
                                    // OK".
                                    var degDelta = (actualRot - angle) * 180.0 / Math.PI;
                                    var normalized = degDelta - Math.Round(degDelta / 360.0) * 360.0;
                                    sb.AppendLine($"  ΔAngle={normalized:F3}°");

                                    // The rotation tolerance is 0.01°. At a 1.2 m width that is
                                    // roughly 0.2 mm of end displacement.
                                    var rotOk = Math.Abs(normalized) <= 0.01;
                                    sb.AppendLine(rotOk
                                        ? "  ✓ Rotazione OK"
                                        : "  ⚠ ROTAZIONE ERRATA");
                                }
                            }
                        }

                        // The cloned curve belongs to this method and is not database-resident, so
                        // it is disposed explicitly here and in the catch below.
                        hostWallCurve.Dispose();
                    }
                    catch (global::System.Exception ex)
                    {
                        sb.AppendLine($"  ⛔ Errore nel calcolo S6: {ex.Message}");
                        hostWallCurve?.Dispose();
                    }
                }

                // ══════════════════════════════════════════════════════════════
                // SEZIONE S8-VOID — layer _VOID nella BTR nominale del blocco
                // ══════════════════════════════════════════════════════════════
                sb.AppendLine();
                sb.AppendLine("  [S8-VOID] Profilo _VOID nella BTR nominale del blocco");
                sb.AppendLine(SEPARATOR_S);
                // S8-VOID examines the block definition rather than the reference, because the
                // _VOID profile is drawn once in the definition.
                if (!model.HasBlock)
                {
                    sb.AppendLine("  (nessun BlockReference — skip)");
                }
                else
                {
                    var blkRefIdVoid = WindowRepository.HandleToObjectId(db, model.BlockRefHandle);
                    var blkRefVoid   = blkRefIdVoid != ObjectId.Null && !blkRefIdVoid.IsErased
                        ? tr.GetObject(blkRefIdVoid, OpenMode.ForRead) as BlockReference : null;
                    if (blkRefVoid != null)
                    {
                        // A modified dynamic block reference points at an anonymous definition.
                        // DynamicBlockTableRecord gives the named one, and the reference's own
                        // definition is used when that id is null or erased.
                        var dynBtrV  = blkRefVoid.DynamicBlockTableRecord;
                        var nomBtrVId = dynBtrV != ObjectId.Null && !dynBtrV.IsErased ? dynBtrV : blkRefVoid.BlockTableRecord;
                        if (tr.GetObject(nomBtrVId, OpenMode.ForRead) is BlockTableRecord nomBtrV)
                        {
                            var voidEnts = new global::System.Collections.Generic.List<(ObjectId, Entity)>();
                            // Every entity in the definition is opened ForRead. Entries that throw
                            // while opening are skipped, as are non-entities.
                            foreach (ObjectId v in nomBtrV)
                            {
                                Entity?ve;
                                try { ve = tr.GetObject(v, OpenMode.ForRead) as Entity; } catch { continue; }
                                if (ve == null) continue;
                                // The layer comparison ignores case, so "_void" and "_VOID" both
                                // qualify.
                                if (!ve.Layer.Equals("_VOID", StringComparison.OrdinalIgnoreCase)) continue;
                                voidEnts.Add((v, ve));
                            }
                            sb.AppendLine($"  BTR: [{nomBtrV.Name}]");
                            sb.AppendLine($"  Entità su layer _VOID: {voidEnts.Count}");
                            if (voidEnts.Count == 0)
                            {
                                // With no _VOID entity at all the report predicts the rectangular
                                // fallback, and no per-entity rows are printed.
                                sb.AppendLine("  ⚠ Nessuna entità su layer '_VOID' → CreateVoidFromBlockProfile usa fallback CreateVoidBox (foratura rettangolare).");
                            }
                            else
                            {
                                int closed = 0;
                                int openLines = 0;
                                var lineList = new global::System.Collections.Generic.List<Line>();
                                foreach (var (id, ent) in voidEnts)
                                {
                                    // Closure is judged by IsEntityClosed. A closed Polyline, a
                                    // Circle or a curve whose ends lie within 1 mm of each other
                                    // counts.
                                    bool isClosed = IsEntityClosed(ent);
                                    string closedTag = isClosed ? "✓ CHIUSA" : "⚠ APERTA";
                                    string nrmStr = GetEntityNormalStr(ent);
                                    sb.AppendLine($"  [{id.Handle}] {ent.GetType().Name,-14} {closedTag}  Visible={ent.Visible}" +
                                                  (nrmStr != null ? "  Normal=" + nrmStr : ""));
                                    if (ent is Polyline plV)
                                    {
                                        sb.AppendLine($"    Closed={plV.Closed}  " +
                                                      $"Vertices={plV.NumberOfVertices}  " +
                                                      $"Normal=({plV.Normal.X:F2},{plV.Normal.Y:F2},{plV.Normal.Z:F2})");
                                        // The polyline's normal decides which coordinate
                                        // convention the profile follows. See
                                        // DetectPolylineConvention for the 0.99 thresholds.
                                        string conv = DetectPolylineConvention(plV);
                                        sb.AppendLine($"    Convenzione: {conv}");
                                    }
                                    else if (ent is Line lv)
                                    {
                                        // Every Line is collected for the ring check below,
                                        // whatever its length. openLines counts only Line
                                        // entities, not arcs.
                                        openLines++;
                                        lineList.Add(lv);
                                        sb.AppendLine($"    Start=({lv.StartPoint.X:F4},{lv.StartPoint.Y:F4})  " +
                                                      $"End=({lv.EndPoint.X:F4},{lv.EndPoint.Y:F4})  " +
                                                      $"Len={lv.Length:F4}m");
                                    }
                                    else if (ent is Arc av)
                                    {
                                        // Arc angles are in radians and can wrap past zero.
                                        // Example: start 350°, end 10° gives -340, and adding 360
                                        // yields a span of 20°.
                                        double span = (av.EndAngle - av.StartAngle) * 180 / Math.PI;
                                        if (span < 0) span += 360;
                                        sb.AppendLine($"    R={av.Radius:F4}m  " +
                                                      $"Span={span:F1}°  " +
                                                      "[start≠end → aperta come singola entità]");
                                    }
                                    // Every closed entity counts, including any Circle or Spline
                                    // that has no type-specific row above.
                                    if (isClosed) closed++;
                                }
                                sb.AppendLine();
                                sb.AppendLine($"  Curve chiuse riconoscibili: {closed}/{voidEnts.Count}");
                                if (closed == 0)
                                    sb.AppendLine("  ⛔ Nessuna curva chiusa → CreateVoidFromBlockProfile non genera void sagomato.");

                                // Anti-pattern: N Line separate sullo stesso layer _VOID
                                // NON vengono considerate "curve chiuse" da IsCurveClosed() dello scanner:
                                // ogni Line singola scartata → CreateVoidFromBlockProfile torna
                                // -1 → fallback CreateVoidBox (foro RETTANGOLARE).
                                if (openLines >= 2)
                                {
                                    sb.AppendLine();
                                    sb.AppendLine($"  ⚠ ANTI-PATTERN: {openLines} Line separate su layer _VOID.");
                                    sb.AppendLine("    Linee singole NON passano IsCurveClosed() → vengono scartate da CreateVoidFromBlockProfile.");
                                    sb.AppendLine("    Il void 3D risultante è rettangolare (fallback CreateVoidBox).");

                                    // Check se formano un contorno chiuso
                                    sb.AppendLine();
                                    // The ring tolerance is 1 mm. The printed remedy text differs
                                    // depending on whether the lines already meet end to end.
                                    bool ringClosed = CheckLinesFormClosedRing(lineList, 0.001);
                                    if (ringClosed)
                                    {
                                        sb.AppendLine("    ✓ Le linee formano un contorno chiuso (ogni endpoint connette al prossimo).");
                                        // Printed join instructions for the Block Editor, shown
                                        // only when the lines already form one continuous ring.
                                        sb.AppendLine("    → FIX: nel Block Editor selezionare tutte le linee su _VOID e usare:");
                                        sb.AppendLine("        PEDIT → Invio (seleziona tutte) → J (Join) → Invio → C (Close)");
                                        sb.AppendLine("      oppure:");
                                        sb.AppendLine("        JOIN (seleziona tutte le linee) → ottenere una singola Polyline chiusa");
                                    }
                                    else
                                    {
                                        sb.AppendLine("    ⚠ Le linee NON formano un contorno chiuso continuo (gap tra endpoints > 1mm).");
                                        sb.AppendLine("    → Verificare che ogni endpoint si connetta esattamente al successivo.");
                                    }
                                }

                                // Counts _VOID entities still marked Visible in the definition,
                                // taken from the same tuple list gathered above.
                                int visibleLeftOver = voidEnts.Count(v => v.Item2.Visible);
                                if (visibleLeftOver > 0)
                                {
                                    sb.AppendLine();
                                    sb.AppendLine($"  ⚠ {visibleLeftOver} entità _VOID con Visible=true " +
                                                  "→ visibili nel blocco. WALL_3D correggerà al prossimo regen.");
                                }
                            }
                        }
                    }
                }

                // ══════════════════════════════════════════════════════════════
                // SEZIONE S8 — Geometria _3D nella BTR del blocco
                // ══════════════════════════════════════════════════════════════

                // BTR effettiva = quella del blocco nel DB
                BlockTableRecord?  btr3D        = null;
                // Shared results of S8: the _3D solids found and their largest X and Y extents in
                // block-local units. Also whether any solid looked XY. S9 and
                // AppendOpening3DDiagnosis read all of these.
                var btr3DSolids  = new List<Solid3d>();
                double nomW3D         = 0;
                double nomH3D         = 0;
                bool   hasXYConvention = false;

                sb.AppendLine();
                sb.AppendLine("  [S8] Geometria _3D nella BTR nominale del blocco");
                sb.AppendLine(SEPARATOR_S);

                // With no block there is nothing to scan, so btr3DSolids stays empty. S9 and the H
                // check then report that no solids exist.
                if (!model.HasBlock)
                {
                    sb.AppendLine("  (nessun BlockReference associato — skip)");
                }
                else
                {
                    var blkRefId3D   = WindowRepository.HandleToObjectId(db, model.BlockRefHandle);
                    if (blkRefId3D == ObjectId.Null || blkRefId3D.IsErased)
                    {
                        sb.AppendLine("  ⚠ BlockReference non trovato nel DB");
                    }
                    else
                    {
                        var blkRef3D = tr.GetObject(blkRefId3D, OpenMode.ForRead) as BlockReference;
                        if (blkRef3D != null)
                        {
                            // The same named-versus-anonymous definition choice as in S8-VOID.
                            // Here the chosen record is also kept in btr3D.
                            var dynBtr = blkRef3D.DynamicBlockTableRecord;
                            var nomBtrId = dynBtr != ObjectId.Null && !dynBtr.IsErased
                                ? dynBtr
                                : blkRef3D.BlockTableRecord;
                            btr3D = tr.GetObject(nomBtrId, OpenMode.ForRead) as BlockTableRecord;

                            sb.AppendLine($"  BTR nominale: [{btr3D?.Name ?? "?"}]");

                            if (btr3D != null)
                            {
                                // Each entity on _3D is listed with its visibility, and anything
                                // other than Visible=false is flagged.
                                foreach (ObjectId id in btr3D)
                                {
                                    Entity? e3D;
                                    try { e3D = tr.GetObject(id, OpenMode.ForRead) as Entity; }
                                    catch { continue; }
                                    if (e3D == null) continue;
                                    if (!e3D.Layer.Equals("_3D", StringComparison.OrdinalIgnoreCase)) continue;

                                    sb.AppendLine($"  Entità [{id.Handle}] tipo={e3D.GetType().Name} Visible={e3D.Visible}");
                                    if (!e3D.Visible)
                                        sb.AppendLine("    ✓ Visible=false (corretto)");
                                    else
                                        sb.AppendLine("    ⚠ Visible=true → entità visibile nel blocco");

                                    if (e3D is Solid3d solid3d)
                                    {
                                        // Solids are stored while the transaction is open, which
                                        // keeps the references valid for S9 and the H–K checks.
                                        // They are added before the extents are read, so a solid
                                        // whose extents fail is still counted.
                                        btr3DSolids.Add(solid3d);
                                        try
                                        {
                                            var ext = solid3d.GeometricExtents;
                                            double dx = ext.MaxPoint.X - ext.MinPoint.X;
                                            double dy = ext.MaxPoint.Y - ext.MinPoint.Y;
                                            double dz = ext.MaxPoint.Z - ext.MinPoint.Z;
                                            sb.AppendLine($"    BBox: ΔX={dx:F4}m  ΔY={dy:F4}m  ΔZ={dz:F4}m");
                                            sb.AppendLine($"    MinPt: ({ext.MinPoint.X:F4}, {ext.MinPoint.Y:F4}, {ext.MinPoint.Z:F4})");
                                            sb.AppendLine($"    MaxPt: ({ext.MaxPoint.X:F4}, {ext.MaxPoint.Y:F4}, {ext.MaxPoint.Z:F4})");

                                            // Convenzione: XY = Y è dimensione dominante
                                            bool isXY = dy > dx * 0.5 && dy > dz * 2;
                                            // XY wins when Y is over half of X and over twice Z.
                                            // Example: a box of 1.2 × 1.5 × 0.04 is XY. XZ needs Z
                                            // over half of Y and over 0.3 of X: a box of 1.2 ×
                                            // 0.04 × 1.5 is XZ. Anything else is undetermined.
                                            bool isXZ = dz > dy * 0.5 && dz > dx * 0.3;
                                            string conv = isXY ? "XY (nuovo standard) ✓" : isXZ ? "XZ (legacy)" : "INDETERMINATO — verificare orientamento";
                                            sb.AppendLine($"    Convenzione rilevata: {conv}");
                                            sb.AppendLine($"    (ΔY>{dy:F3}m è la dimensione " +
                                                          "dominante? " + (isXY ? "Sì ✓" : "No ⚠") + ")");

                                            // One XY-shaped solid is enough to set the flag. Check
                                            // [I] fires only when no solid qualified.
                                            if (isXY) hasXYConvention = true;

                                            // The nominal size is the largest X and Y extent
                                            // across all solids. Extents are measured in the
                                            // definition's own coordinates, before any block
                                            // scale.
                                            nomW3D = Math.Max(nomW3D, dx);
                                            nomH3D = Math.Max(nomH3D, dy);
                                        }
                                        catch (global::System.Exception btrEx)
                                        {
                                            sb.AppendLine($"    ⛔ GeometricExtents fallito: {btrEx.Message}");
                                        }
                                    }
                                }

                                // The empty-list message covers both the case of no solids on _3D
                                // and the case of only non-solid entities on that layer.
                                if (btr3DSolids.Count == 0)
                                    sb.AppendLine("  ⚠ Nessun Solid3d trovato su layer '_3D' — CreateOpeningGeometry non produrrà geometria 3D");
                                else
                                    sb.AppendLine($"  Totale Solid3d su _3D: {btr3DSolids.Count}  " +
                                                  $"nomW={nomW3D:F4}m  nomH={nomH3D:F4}m");
                            }
                        }
                    }
                }

                // ══════════════════════════════════════════════════════════════
                // SEZIONE S9 — Simulazione transform chain
                // ══════════════════════════════════════════════════════════════

                sb.AppendLine();
                sb.AppendLine("  [S9] Simulazione transform chain _3D");
                sb.AppendLine(SEPARATOR_S);

                // S9 depends entirely on S8. Without collected solids there are no nominal sizes
                // to scale.
                if (btr3DSolids.Count == 0)
                {
                    sb.AppendLine("  (nessun Solid3d da simulare)");
                }
                else
                {
                    // Trova BlockReference e leggi fattori scala
                    var blkRefId9 = WindowRepository.HandleToObjectId(db, model.BlockRefHandle);
                    var blkRef9   = blkRefId9 != ObjectId.Null && !blkRefId9.IsErased
                        ? tr.GetObject(blkRefId9, OpenMode.ForRead) as BlockReference
                        : null;

                    if (blkRef9 == null)
                    {
                        sb.AppendLine("  ⚠ BlockReference non disponibile per simulazione");
                    }
                    else
                    {
                        // Fattori scala da stile effettivo / dimensioni nominali
                        var effStyle9   = WindowEffectiveStyleResolver.GetEffective(model);
                        double calcScaleX = nomW3D > 0.001 && effStyle9 != null
                            ? effStyle9.Width / nomW3D
                            : 1.0;
                        double calcScaleH = nomH3D > 0.001 && effStyle9 != null
                            ? effStyle9.Height / nomH3D
                            : 1.0;

                        sb.AppendLine($"  EffStyle: W={effStyle9?.Width:F4}m  H={effStyle9?.Height:F4}m");
                        sb.AppendLine($"  Nominale: nomW={nomW3D:F4}m  nomH={nomH3D:F4}m");
                        sb.AppendLine($"  Scale:    scaleX={calcScaleX:F4}  scaleH={calcScaleH:F4}");

                        // Punto test in block-local: centro sezione X + altezza massima Y
                        var testPt = new Point3d(nomW3D / 2.0, nomH3D, 0);

                        // Simulazione: BlockTransform × devXform × structXform
                        var structXform9 = new Matrix3d(new[]
                        {
                            calcScaleX, 0,          0, 0,
                            0,          calcScaleH,  0, 0,
                            0,          0,           1, 0,
                            0,          0,           0, 1
                        });
                        // A +90° rotation about the X axis maps (x, y, z) to (x, -z, y). The point
                        // (0.6, 1.5, 0) therefore becomes (0.6, 0, 1.5), turning height into Z.
                        var devXform9  = Matrix3d.Rotation(Math.PI / 2, Vector3d.XAxis, Point3d.Origin);
                        // Matrix products apply right to left: first the scale, then the rotation,
                        // then the block's own transform into WCS.
                        var fullXform9 = blkRef9.BlockTransform * devXform9 * structXform9;
                        var result9    = testPt.TransformBy(fullXform9);

                        sb.AppendLine($"  Punto test (block-local): ({testPt.X:F4}, {testPt.Y:F4}, {testPt.Z:F4})");
                        sb.AppendLine($"  Dopo fullXform (WCS):     ({result9.X:F4}, {result9.Y:F4}, {result9.Z:F4})");

                        double insertZBlock = blkRef9.Position.Z;
                        // With unit block scale and no tilt, ΔZ equals nomH × scaleH. Example:
                        // nomH 1.5 and scaleH 1.0 give 1.5 above the block's insertion Z.
                        double deltaZ       = result9.Z - insertZBlock;
                        sb.AppendLine($"  InsertPt.Z del blocco:    {insertZBlock:F4}m");
                        sb.AppendLine($"  ΔZ (altezza risultante):  {deltaZ:F4}m");

                        // A rise under 1 cm is treated as flat, meaning the height did not end up
                        // along Z.
                        if (deltaZ < 0.01)
                            sb.AppendLine("  ⚠ SOLIDO PIATTO: ΔZ quasi zero → il transform non ha ruotato il solido in verticale");
                        else
                            sb.AppendLine($"  ✓ Solido verticale atteso: altezza ≈ {deltaZ:F3}m");

                        // Verifica BlockTransform
                        var bt9 = blkRef9.BlockTransform;
                        var rotDeg9 = blkRef9.Rotation * 180.0 / Math.PI;
                        sb.AppendLine($"  BlockRef.Rotation: {rotDeg9:F3}°");
                        // The upper-left 2×2 block holds rotation times XY scale. Unit scale with
                        // 0° rotation prints 1, 0, 0, 1, and 90° prints 0, -1, 1, 0.
                        sb.AppendLine($"  BlockTransform[0,0]={bt9[0,0]:F4}  [0,1]={bt9[0,1]:F4}");
                        sb.AppendLine($"  BlockTransform[1,0]={bt9[1,0]:F4}  [1,1]={bt9[1,1]:F4}");
                        sb.AppendLine($"  BlockTransform[2,2]={bt9[2,2]:F4}  (1.0 = no Z-scale)");
                    }
                }

                // ══════════════════════════════════════════════════════════════
                // SEZIONE S10 — Solid3d in Model Space (layer _W3D)
                // ══════════════════════════════════════════════════════════════
                sb.AppendLine();
                sb.AppendLine("  [S10] Solid3d apertura in Model Space (layer _W3D)");
                sb.AppendLine(SEPARATOR_S);

                {
                    // The expected solid layer is the host wall's layer with "_W3D" appended.
                    // Example: a wall on "A-WALL" yields "A-WALL_W3D".
                    var wallLayer = model.HostWallHandle != null
                        ? GetWallLayer(db, tr, model.HostWallHandle)
                        : null;
                    var open3DLayer = wallLayer != null ? wallLayer + "_W3D" : null;

                    if (open3DLayer == null)
                    {
                        sb.AppendLine("  (layer muro non determinabile)");
                    }
                    else
                    {
                        sb.AppendLine($"  Layer atteso: {open3DLayer}");

                        var blkPosId  = WindowRepository.HandleToObjectId(db, model.BlockRefHandle);
                        var blkPos    = blkPosId != ObjectId.Null && !blkPosId.IsErased
                            ? tr.GetObject(blkPosId, OpenMode.ForRead) as BlockReference
                            : null;
                        // Without a reachable block reference, the origin becomes the reference
                        // point, so "nearby" is measured from (0,0).
                        var basePoint10 = blkPos?.Position ?? Point3d.Origin;

                        var msBTR10 = (BlockTableRecord)tr.GetObject(
                            SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

                        int open3DTotal = 0;
                        int open3DNearby = 0;

                        foreach (ObjectId eId in msBTR10)
                        {
                            // The class filter runs on the ObjectId before opening, so only solids
                            // are opened from model space.
                            if (!eId.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Solid3d)))) continue;
                            Entity? e10;
                            try { e10 = tr.GetObject(eId, OpenMode.ForRead) as Entity; } catch { continue; }
                            if (!e10.Layer.Equals(open3DLayer, StringComparison.OrdinalIgnoreCase)) continue;
                            open3DTotal++;

                            try
                            {
                                // The centre of the solid's axis-aligned extents serves as its
                                // position.
                                var ext10 = ((Solid3d)e10).GeometricExtents;
                                double cx10 = (ext10.MinPoint.X + ext10.MaxPoint.X) / 2;
                                double cy10 = (ext10.MinPoint.Y + ext10.MaxPoint.Y) / 2;
                                double cz10 = (ext10.MinPoint.Z + ext10.MaxPoint.Z) / 2;

                                var center10 = new Point3d(cx10, cy10, cz10);
                                // Only the horizontal distance is used. A solid whose box centre
                                // lies within 2.0 m of the block position counts as nearby and
                                // gets a detailed row.
                                double dist10 = Math.Sqrt(
                                    Math.Pow(center10.X - basePoint10.X, 2) +
                                    Math.Pow(center10.Y - basePoint10.Y, 2));

                                if (dist10 <= 2.0)
                                {
                                    open3DNearby++;
                                    double dz10 = ext10.MaxPoint.Z - ext10.MinPoint.Z;
                                    double dx10 = ext10.MaxPoint.X - ext10.MinPoint.X;
                                    double dy10 = ext10.MaxPoint.Y - ext10.MinPoint.Y;
                                    sb.AppendLine($"  Solid3d [{eId.Handle}] vicino ({dist10*1000:F0}mm):");
                                    sb.AppendLine($"    BBox: ΔX={dx10:F4}  ΔY={dy10:F4}  ΔZ={dz10:F4}");
                                    sb.AppendLine($"    Centro: ({cx10:F4}, {cy10:F4}, {cz10:F4})");
                                    // Under 1 cm of height a nearby solid is reported as flat,
                                    // matching the ΔZ test in S9.
                                    if (dz10 < 0.01)
                                        sb.AppendLine("    ⚠ PIATTO: ΔZ≈0 → Rot90X non applicata o convenzione non rilevata correttamente");
                                    else
                                        sb.AppendLine($"    ✓ Verticale: ΔZ={dz10:F3}m");
                                }
                            }
                            catch { }
                        }

                        sb.AppendLine($"  Totale Solid3d su {open3DLayer}: {open3DTotal}");
                        // With nothing on the layer, the report suggests WALL_3D has not run since
                        // _3D was added. Solids that are present but none within 2 m get a
                        // separate warning.
                        if (open3DNearby == 0 && open3DTotal == 0)
                            sb.AppendLine("  ⚠ Nessun Solid3d trovato → WALL_3D non è stato eseguito dopo l'aggiunta del layer _3D al blocco");
                        else if (open3DNearby == 0)
                            sb.AppendLine("  ⚠ Solid3d presenti ma nessuno vicino all'apertura");
                    }
                }

                // ══════════════════════════════════════════════════════════════
                // DIAGNOSI AUTOMATICA A-G
                // ══════════════════════════════════════════════════════════════
                sb.AppendLine();
                sb.AppendLine(SEPARATOR);
                sb.AppendLine("  DIAGNOSI AUTOMATICA");
                sb.AppendLine(SEPARATOR_S);
                // Checks A–G rerun their own lookups from the model and styles. They do not depend
                // on the sections above having succeeded.
                AppendAutoDiagnosis(sb, model, baseStyle, effStyle, db, tr);

                // ══════════════════════════════════════════════════════════════
                // SEZIONE DIAGNOSI APERTURA 3D (H-K)
                // ══════════════════════════════════════════════════════════════
                AppendOpening3DDiagnosis(sb, model, btr3DSolids, hasXYConvention,
                    nomW3D, nomH3D, db, tr);

                sb.AppendLine(SEPARATOR);
                sb.AppendLine();

                // Commit closes a transaction that made no changes. The report is written only
                // after the using block disposes it.
                tr.Commit();
            }

            // Everything gathered from S0 to the H–K checks reaches the command line in one call.
            ed.WriteMessage(sb.ToString());
        }

        // ═══════════════════════════════════════════════════════════════════
        // COMANDO: WEDIT_TRACE — toggle log dettagliato WINDOW_EDIT
        // ═══════════════════════════════════════════════════════════════════

        /// <summary>
        /// Toggle del flag _traceEnabled.
        /// Uso: lancia WEDIT_TRACE, poi esegui WINDOW_EDIT, poi WEDIT_DIAG.
        /// </summary>
        [CommandMethod("WEDIT_TRACE")]
        public void WindowEditTrace()
        {
            // Each run flips the flag. Running WEDIT_TRACE twice restores the previous state.
            _traceEnabled = !_traceEnabled;
            // The toggle happens even with no open document, in which case no confirmation is
            // printed.
            var ed = Application.DocumentManager.MdiActiveDocument?.Editor;
            ed?.WriteMessage(_traceEnabled
                ? "\n  WEDIT_TRACE: trace ATTIVATO — i dettagli di WINDOW_EDIT usciranno qui.\n"
                : "\n  WEDIT_TRACE: trace DISATTIVATO.\n");
        }

        // ═══════════════════════════════════════════════════════════════════
        // COMANDO: WEDIT_DIAG_ALL — diagnostica globale di tutte le finestre
        // ═══════════════════════════════════════════════════════════════════

        /// <summary>
        /// Esamina tutte le Polyline finestra nel disegno e segnala
        /// quelle con discrepanze (stile mancante, blocco assente, parametri
        /// non coerenti). Non richiede selezione utente.
        /// </summary>
        [CommandMethod("WEDIT_DIAG_ALL")]
        public void WindowEditDiagAll()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            var db = doc.Database;
            var ed = doc.Editor;
            // The same cache rebuild and style loading as WEDIT_DIAG, so both commands read the
            // same state.
            WindowRepository.RebuildCache(db);
            WindowStyleManager.EnsureLoaded(db);

            var sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine(SEPARATOR);
            sb.AppendLine("  WEDIT_DIAG_ALL — Tutte le finestre nel disegno");
            sb.AppendLine(SEPARATOR);

            // Summary counters. errors counts windows with at least one flag, and missingBlocks
            // counts only unresolved block handles.
            int total = 0, withOverride = 0, errors = 0, missingBlocks = 0;

            using (var tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(
                    SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);

                foreach (ObjectId id in ms)
                {
                    // Non-polylines are skipped by class before opening. Load returning null then
                    // filters out polylines without window data.
                    if (!id.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Polyline)))) continue;

                    var model = WindowRepository.Load(tr, id);
                    if (model == null) continue;
                    total++;

                    // The effective style is used both for the parameter check and, when null, for
                    // the STYLE-NOT-FOUND flag.
                    var eff    = WindowEffectiveStyleResolver.GetEffective(model);
                    WindowStyleManager.Get(model.StyleName);
                    bool hasIssue = false;

                    sb.AppendLine();
                    // Each window builds one output line with Append. The AppendLine just above
                    // starts that line.
                    sb.Append($"  [{id.Handle}] style={model.StyleName}  param={model.CenterParam:F3}m");

                    if (model.HasOverrides)
                    {
                        withOverride++;
                        sb.Append($"  ov=[{model.OverrideSummary}]");
                    }

                    // Controlla blocco
                    if (model.HasBlock)
                    {
                        // An unresolved or erased handle counts as a missing block and as an issue
                        // for that window.
                        var bId = WindowRepository.HandleToObjectId(db, model.BlockRefHandle);
                        if (bId == ObjectId.Null || bId.IsErased)
                        {
                            sb.Append("  ⚠ BLK-MISSING");
                            missingBlocks++;
                            hasIssue = true;
                        }
                        else
                        {
                            var blk = tr.GetObject(bId, OpenMode.ForRead) as BlockReference;
                            if (blk != null && eff != null)
                            {
                                var snap = DynamicBlockInserter.ReadDynamicParameters(blk);
                                // The wall thickness is passed to the consistency check. It falls
                                // back to 0 when the wall or its style thickness cannot be found.
                                if (snap != null && !snap.IsConsistentWith(eff, GetWallThickness(model.HostWallHandle, db, tr)))
                                {
                                    sb.Append("  ⚠ PARAM-MISMATCH");
                                    hasIssue = true;
                                }
                            }
                        }
                    }

                    if (eff == null)
                    {
                        sb.Append("  ⛔ STYLE-NOT-FOUND");
                        hasIssue = true;
                    }

                    // A window with several flags adds one to errors, so errors can be smaller
                    // than the number of flags printed.
                    if (!hasIssue) sb.Append("  ✓");
                    if (hasIssue) errors++;
                }

                tr.Commit();
            }

            sb.AppendLine();
            sb.AppendLine(SEPARATOR_S);
            sb.AppendLine($"  Totale: {total}  con override: {withOverride}  " +
                          $"errori: {errors}  blocchi mancanti: {missingBlocks}");
            // The WALL_3D hint appears whenever any window has an issue, including style and
            // parameter problems.
            if (errors > 0)
                sb.AppendLine("  ⚠ Eseguire WALL_3D per rigenerare i blocchi mancanti.");
            sb.AppendLine(SEPARATOR);
            sb.AppendLine();

            ed.WriteMessage(sb.ToString());
        }

        // ═══════════════════════════════════════════════════════════════════
        // HELPERS — Stampa sezioni
        // ═══════════════════════════════════════════════════════════════════

        private static ObjectId ResolveCarrierId(
            Transaction tr, ObjectId selectedId, Database db, Editor ed,
            StringBuilder sb)
        {
            // A polyline is returned directly only when it carries window data. A polyline without
            // it falls through to the final "not a BIM window" message, because it is not a
            // BlockReference.
            var entity = tr.GetObject(selectedId, OpenMode.ForRead) as Entity;

            // Se la selezione è già la carrier Polyline
            if (entity is Polyline && WindowRepository.HasWindowData(selectedId, tr))
                return selectedId;

            // Se è un BlockReference, risali all'XRecord BIM_BLOCK_LINK
            if (entity is BlockReference blk)
            {
                // The block's link record supplies the host wall handle and the centre parameter.
                // These two values are enough to search for the matching carrier.
                var link = EvroTec.Core.BIM.Blocks.BlockChangeMonitor.ReadBlockLink(tr, blk);
                if (link == null)
                {
                    sb.AppendLine("  ⛔ BlockReference selezionato non ha XRecord BIM_BLOCK_LINK");
                    return ObjectId.Null;
                }
                // Cerca finestre sul muro con la stessa posizione
                foreach (var entry in WindowRepository.GetWindowsForWall(link.HostWallHandle))
                {
                    // The first window on that wall within 1 cm of the link's parameter wins.
                    // Example: link 2.000 and carrier 2.004 match, but 2.015 does not.
                    if (Math.Abs(entry.Model.CenterParam - link.CenterParam) < 0.01)
                        return entry.Id;
                }
                sb.AppendLine($"  ⛔ Carrier non trovata per questo blocco " +
                              $"(wall={link.HostWallHandle} param={link.CenterParam:F3})");
                return ObjectId.Null;
            }

            // Reached by any polyline without window data. The entity prompt rejects all other
            // types.
            sb.AppendLine("  ⛔ Entità selezionata non è una finestra BIM");
            return ObjectId.Null;
        }

        private static void AppendStyleSnapshot(StringBuilder sb, string indent, WindowStyle s)
        {
            // Prints the fields that S1 and S2 compare, with each dimension in metres to four
            // decimals.
            sb.AppendLine($"{indent}StyleName  : {s.StyleName}");
            sb.AppendLine($"{indent}Width      : {s.Width:F4} m");
            sb.AppendLine($"{indent}Height     : {s.Height:F4} m");
            sb.AppendLine($"{indent}SillHeight : {s.SillHeight:F4} m");
            sb.AppendLine($"{indent}BlockName  : {s.BlockName ?? "(none)"}");
            sb.AppendLine($"{indent}Category   : {s.Category}");
        }

        private static void AppendStyleDelta(
            StringBuilder sb, string indent, WindowStyle s1, WindowStyle s2)
        {
            // SillHeight is compared along with the two dimensions. Other fields such as BlockName
            // are not diffed.
            AppendDeltaRow(sb, indent, "Width",      s1.Width,      s2.Width);
            AppendDeltaRow(sb, indent, "Height",     s1.Height,     s2.Height);
            AppendDeltaRow(sb, indent, "SillHeight", s1.SillHeight, s2.SillHeight);
        }

        private static void AppendDeltaRow(
            StringBuilder sb, string indent, string name, double v1, double v2)
        {
            // Rows with a change under 0.1 mm are dropped. Example: 1.2000 → 1.5000 prints
            // Δ=+300.0mm with an up arrow, and the custom format forces an explicit sign.
            double delta = v2 - v1;
            if (Math.Abs(delta) < 0.0001) return;
            string dir = delta > 0 ? "↑" : "↓";
            sb.AppendLine($"{indent}{name}: {v1:F4} → {v2:F4}  (Δ={delta*1000:+0.0;-0.0}mm) {dir}");
        }

        private static void AppendBlockSnapshot(
            StringBuilder sb, string indent,
            BlockReference blkRef, Database db, Transaction tr)
        {
            sb.AppendLine($"{indent}Handle     : [{blkRef.Handle}]");
            // GetBlockName uses the reference's own definition. For a modified dynamic block this
            // can be an anonymous name rather than the named definition shown in S8.
            sb.AppendLine($"{indent}BlockName  : {GetBlockName(blkRef, db, tr)}");
            sb.AppendLine($"{indent}Position   : ({blkRef.Position.X:F4}, {blkRef.Position.Y:F4}, {blkRef.Position.Z:F4})");
            sb.AppendLine($"{indent}Rotation   : {blkRef.Rotation * 180.0 / Math.PI:F3}°");
            sb.AppendLine($"{indent}Layer      : {blkRef.Layer}");
            sb.AppendLine($"{indent}IsDynamic  : {blkRef.IsDynamicBlock}");

            // Static blocks stop after the general fields, because they have no dynamic property
            // collection to list.
            if (!blkRef.IsDynamicBlock) return;

            var props = blkRef.DynamicBlockReferencePropertyCollection;
            if (props == null) return;

            sb.AppendLine($"{indent}Parametri dinamici:");
            foreach (DynamicBlockReferenceProperty p in props)
            {
                // Stampa tutti i parametri inclusi i ReadOnly (diagnostica completa)
                string ro = p.ReadOnly ? " [RO]" : "";
                string valStr;
                try   { valStr = $"{Convert.ToDouble(p.Value):F4}"; }
                catch { valStr = p.Value?.ToString() ?? "(null)"; }
                // When a property has an allowed-value list, only its size is shown. A non-empty
                // list means the block may clamp requested values.
                var av = p.GetAllowedValues();
                string avStr = av != null && av.Length > 0 ? $"  value-set:{av.Length}" : "";
                sb.AppendLine($"{indent}  {p.PropertyName,-20} = {valStr,10}{ro}{avStr}");
            }
        }

        private static void AppendParamDelta(StringBuilder sb, string indent,
            WindowStyle effStyle, BlockParameterSnapshot? snap)
        {
            // Starts true, so that a snapshot whose three parameters are all absent still reports
            // every value as consistent.
            bool allConsistent = true;

            if (snap == null)
            {
                sb.AppendLine($"{indent}(ReadDynamicParameters ha restituito null — blocco non dinamico?)");
                return;
            }

            // The compound &= always evaluates its right side. Every row is therefore printed even
            // after an earlier mismatch.
            allConsistent &= AppendParamRow(sb, indent, "Width",      snap.Width,      effStyle.Width);
            allConsistent &= AppendParamRow(sb, indent, "Height",     snap.Height,     effStyle.Height);
            allConsistent &= AppendParamRow(sb, indent, "SillHeight", snap.SillHeight, effStyle.SillHeight);

            if (allConsistent)
                sb.AppendLine($"{indent}✓ Tutti i parametri coerenti con lo stile effettivo");
        }

        private static bool AppendParamRow(
            StringBuilder sb, string indent,
            string name, double? actual, double expected)
        {
            // An absent parameter counts as consistent, so blocks without, for example, a Height
            // parameter do not fail this comparison.
            if (!actual.HasValue)
            {
                sb.AppendLine($"{indent}{name,-12}: (non presente nel blocco)");
                return true;
            }

            double delta = actual.Value - expected;
            // The limit is 1 mm. Example: block 1.2000 against an expected 1.2015 gives
            // DELTA=-1.5mm and returns false.
            if (Math.Abs(delta) > PARAM_WARN)
            {
                sb.AppendLine($"{indent}{name,-12}: blocco={actual.Value:F4}  " +
                              $"atteso={expected:F4}  ⚠ DELTA={delta*1000:+0.0;-0.0}mm");
                return false;
            }
            else
            {
                sb.AppendLine($"{indent}{name,-12}: {actual.Value:F4}  ✓");
                return true;
            }
        }

        // ═══════════════════════════════════════════════════════════════════
        // HELPERS — Diagnosi automatica A-G
        // ═══════════════════════════════════════════════════════════════════

        private static void AppendAutoDiagnosis(
            StringBuilder sb,
            WindowModel   model,
            WindowStyle   baseStyle,
            WindowStyle?  effStyle,
            Database      db,
            Transaction   tr)
        {
            // Set by any A–G finding. The closing OK line appears only when it stays false.
            bool anyIssue = false;

            // ── A. Transizione WINDOW_EDIT → StyleManager ─────────────────────
            if (model.HasOverrides && effStyle != null && baseStyle != null)
            {
                // [A] checks that the resolver honoured each override. Example: OverrideWidth 1.5
                // with an effective Width of 1.2 differs by 0.3 m, which is above 0.001, so it is
                // flagged. SillHeight is not checked here.
                if (model.OverrideWidth.HasValue &&
                    Math.Abs(effStyle.Width - model.OverrideWidth.Value) > 0.001)
                {
                    sb.AppendLine("  ⛔ [A] OverrideWidth presente ma non applicato dal Resolver " +
                                  $"({model.OverrideWidth.Value:F4} ≠ {effStyle.Width:F4})");
                    anyIssue = true;
                }
                if (model.OverrideHeight.HasValue &&
                    Math.Abs(effStyle.Height - model.OverrideHeight.Value) > 0.001)
                {
                    sb.AppendLine("  ⛔ [A] OverrideHeight presente ma non applicato dal Resolver");
                    anyIssue = true;
                }
            }

            // ── B. Blocco non ricostruito da WALL_3D ──────────────────────────
            if (model.HasBlock)
            {
                // [B] repeats the handle resolution. A missing or erased block is one issue, and
                // C, D, F and G are then skipped.
                var blkRefId = WindowRepository.HandleToObjectId(db, model.BlockRefHandle);
                if (blkRefId == ObjectId.Null || blkRefId.IsErased)
                {
                    sb.AppendLine("  ⚠ [B] BlockReference non trovato nel DB. " +
                                  "Causa probabile: WALL_3D non è stato eseguito dopo WINDOW_EDIT, " +
                                  "oppure il blocco è stato cancellato manualmente. " +
                                  "→ Eseguire WALL_3D per rigenerare.");
                    anyIssue = true;
                }
                else
                {
                    var blkRef = tr.GetObject(blkRefId, OpenMode.ForRead) as BlockReference;
                    if (blkRef != null && effStyle != null)
                    {
                        // ── C. Parametri blocco non aggiornati ────────────────
                        var snap = DynamicBlockInserter.ReadDynamicParameters(blkRef);
                        // The thickness goes to IsConsistentWith. When the wall or style cannot be
                        // resolved, GetWallThickness yields 0.
                        double wallThickness = GetWallThickness(model.HostWallHandle, db, tr);

                        if (snap != null && !snap.IsConsistentWith(effStyle, wallThickness))
                        {
                            sb.AppendLine("  ⚠ [C] Parametri del blocco non coerenti con lo stile effettivo. " +
                                          "Cause probabili:");
                            sb.AppendLine("        1. Il Value Set del blocco ha clampato il valore → " +
                                          "controllare value-set dei parametri Width/Height in BEDIT");
                            sb.AppendLine("        2. WALL_3D non ha rigenerato dopo l'ultimo WINDOW_EDIT → " +
                                          "eseguire WALL_3D");
                            sb.AppendLine("        3. SetDynamicParameters ha silenziosamente fallito " +
                                          "(parametro ReadOnly o nome non riconosciuto) → " +
                                          "attivare WEDIT_TRACE e ripetere");
                            anyIssue = true;
                        }

                        // ── D. Value Set Width → clamp ────────────────────────
                        if (snap != null && snap.Width.HasValue && effStyle != null)
                        {
                            // [D] repeats the width part of [C] with its own message. A width
                            // mismatch therefore raises both C and D.
                            double deltaW = Math.Abs(snap.Width.Value - effStyle.Width);
                            if (deltaW > DELTA_WARN)
                            {
                                sb.AppendLine($"  ⚠ [D] Width nel blocco ({snap.Width.Value:F4}) ≠ " +
                                              $"Width effettivo ({effStyle.Width:F4}) — " +
                                              $"Δ={deltaW*1000:F1}mm. " +
                                              "Se il blocco ha un Value Set, il valore è stato clampato. " +
                                              "→ Rimuovere il Value Set dal parametro Width in BEDIT.");
                                anyIssue = true;
                            }
                        }

                        // ── F. Parametro Height assente nel blocco ────────────
                        if (snap != null && !snap.Height.HasValue)
                        {
                            // [F] fires only when the block lacks Height while an height override
                            // is active. A missing Height without an override stays silent.
                            if (model.OverrideHeight.HasValue)
                            {
                                sb.AppendLine($"  ⚠ [F] Il blocco NON ha parametro 'Height' ma " +
                                              $"OverrideHeight={model.OverrideHeight.Value:F4}m è attivo.");
                                sb.AppendLine("        L'override H è applicato al void 3D (CollectVoidDescriptors),");
                                sb.AppendLine("        ma il profilo _VOID del blocco non si adatta visivamente.");
                                sb.AppendLine("        → Aggiungere parametro Distance 'Height' al blocco in BEDIT");
                                sb.AppendLine("          con Action Stretch sul bordo superiore del profilo _VOID.");
                                anyIssue = true;
                            }
                        }

                        // ── G. Verifica origine parametri blocco ──────────────
                        if (snap != null && snap.Width.HasValue && effStyle != null)
                        {
                            // [G] classifies the block's Origin.X: within 5 mm of 0 means centred,
                            // and within 5 mm of -baseW/2 means left edge. Example: baseW 1.2 and
                            // Origin.X -0.598 give left edge, and an effective Width of 1.5 shifts
                            // the visual centre by (1.5 - 1.2) / 2 = 150.0 mm.
                            var originX = ReadOriginX(blkRef);
                            if (originX.HasValue)
                            {
                                // The base width defines where a left-edge origin is expected. The
                                // effective width stands in only when baseStyle is null.
                                double baseW = baseStyle?.Width ?? effStyle.Width;
                                double expectedOriginForCenter = 0.0;
                                double expectedOriginForLeftEdge = -baseW / 2.0;

                                bool originIsLeftEdge = Math.Abs(originX.Value - expectedOriginForLeftEdge) < 0.005;
                                bool originIsCenter   = Math.Abs(originX.Value - expectedOriginForCenter)   < 0.005;

                                if (originIsLeftEdge && !originIsCenter)
                                {
                                    double expectedCorrection = (effStyle.Width - baseW) / 2.0;
                                    sb.AppendLine("  ⚠ [G] PUNTO DI INSERIMENTO NON AL CENTRO.");
                                    sb.AppendLine($"        Origin.X = {originX.Value:F4}m ≈ -W_base/2 " +
                                                  $"({expectedOriginForLeftEdge:F4}m) → blocco inserito dal bordo sinistro.");
                                    sb.AppendLine($"        Con Width {baseW:F4}→{effStyle.Width:F4}m, " +
                                                  $"il centro visivo è spostato di +{expectedCorrection*1000:F1}mm " +
                                                  "verso destra rispetto al CenterParam.");
                                    sb.AppendLine("        FIX BLOCCO: spostare origine a (0,0) e usare");
                                    sb.AppendLine("          Action Stretch simmetrica (×+0.5 destra / ×-0.5 sinistra).");
                                    sb.AppendLine("        FIX ALTERNATIVO (senza modificare il blocco):");
                                    sb.AppendLine("          DynamicBlockInserter.InsertWindowBlock deve offset-tare");
                                    sb.AppendLine("          insertPt di -(effStyle.Width - baseStyle.Width)/2 lungo tangente.");
                                    anyIssue = true;
                                }
                                else if (!originIsCenter && !originIsLeftEdge)
                                {
                                    sb.AppendLine($"  ℹ [G] Origin.X = {originX.Value:F4}m " +
                                                  $"(né centro né bordo sinistro atteso {expectedOriginForLeftEdge:F4}m) — " +
                                                  "verificare manualmente in BEDIT.");
                                }
                            }
                        }
                    }
                }
            }

            // ── E. Stile non trovato ──────────────────────────────────────────
            if (effStyle == null)
            {
                // [E] reports a null effective style. It is evaluated outside the block branch, so
                // it runs whether or not the window has a block.
                sb.AppendLine($"  ⛔ [E] Stile '{model.StyleName}' non trovato. " +
                              "Il blocco non può essere posizionato correttamente senza stile.");
                anyIssue = true;
            }

            // The OK line confirms only that checks A–G found nothing. H–K report their own
            // verdict separately.
            if (!anyIssue)
                sb.AppendLine("  ✓ Nessun problema rilevato automaticamente.");
        }

        /// <summary>
        /// Lists the window styles stored in the drawing's named objects dictionary. This lets a
        /// style name that fails to resolve be compared with what is actually persisted.
        /// </summary>
        private static void AppendStyleManagerDump(StringBuilder sb, Database db)
        {
            sb.AppendLine("  Stili disponibili nel NOD:");
            try
            {
                // A separate open-close transaction reads the dictionaries. Any exception in the
                // dump is turned into one line by the outer catch.
                using var tr = db.TransactionManager.StartOpenCloseTransaction();
                var stylesDict = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);

                // A missing sub-dictionary means styles were never saved into this drawing. That
                // is reported, and the dump stops.
                if (!stylesDict.Contains("MELTEREX_WINDOW_STYLES"))
                {
                    sb.AppendLine("    Chiave NOD 'MELTEREX_WINDOW_STYLES' non trovata — " +
                                  "StyleManager non ancora persistito in questo DWG.");
                    return;
                }

                var stylesDictVal = (DBDictionary)tr.GetObject(
                    stylesDict.GetAt("MELTEREX_WINDOW_STYLES"), OpenMode.ForRead);

                int count = 0;
                foreach (global::System.Collections.DictionaryEntry entry in stylesDictVal)
                {
                    string name = (string)entry.Key;
                    try
                    {
                        var xrec = (Xrecord)tr.GetObject((ObjectId)entry.Value, OpenMode.ForRead);
                        var data = xrec.Data?.AsArray();
                        // The fifth item of each record's data is shown as the block name. Fewer
                        // than five items prints "layout sconosciuto", and a non-string item falls
                        // to the catch below.
                        string meta = data != null && data.Length >= 5
                            ? (string)data[4].Value
                            : "(layout sconosciuto)";
                        sb.AppendLine($"    '{name}' → block={meta}");
                    }
                    catch
                    {
                        sb.AppendLine($"    '{name}' → (errore lettura XRecord)");
                    }
                    // Unreadable entries are still counted, so "nessuno stile" appears only for a
                    // truly empty dictionary.
                    count++;
                }

                if (count == 0)
                    sb.AppendLine("    (nessuno stile nel dizionario)");
            }
            catch (global::System.Exception ex)
            {
                sb.AppendLine($"    (dump non disponibile: {ex.Message})");
            }
        }

        /// <summary>
        /// Finds the wall style thickness by reflection. Each loaded assembly is tried against a
        /// fixed list of type names, and any exception or missing piece yields false with thickness
        /// 0.
        /// </summary>
        private static bool TryGetWallStyleThickness(string? styleName, out double thickness)
        {
            thickness = 0;
            if (string.IsNullOrEmpty(styleName)) return false;
            try
            {
                // Lo StyleManager dei muri viene risolto via reflection su più percorsi possibili.
                var candidates = new[]
                {
                    "EvroTec.Core.BIM.Styles.StyleManager",
                    "EvroTec.Core.Styles.StyleManager",
                    "EvroTec.Core.BIM.Walls.StyleManager",
                    "EvroTec.Core.BIM.StyleManager"
                };
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    foreach (var typeName in candidates)
                    {
                        // With throwOnError false, a missing type returns null instead of
                        // throwing, so the search simply moves on.
                        var t = asm.GetType(typeName, throwOnError: false);
                        if (t == null) continue;
                        var mget = t.GetMethod("Get", new[] { typeof(string) });
                        // Only a static Get taking one string qualifies. Types without one are
                        // skipped, and the next candidate is tried.
                        if (mget == null || !mget.IsStatic) continue;
                        var style = mget.Invoke(null, new object[] { styleName });
                        // The first qualifying manager is final. A null style or a missing
                        // Thickness property returns false without trying the remaining names or
                        // assemblies.
                        if (style == null) return false;
                        var pThick = style.GetType().GetProperty("Thickness");
                        if (pThick == null) return false;
                        thickness = Convert.ToDouble(pThick.GetValue(style));
                        return true;
                    }
                }
                return false;
            }
            catch { return false; }
        }

        private static string GetBlockName(BlockReference blkRef, Database db, Transaction tr)
        {
            try
            {
                // The name comes from the reference's own definition record, and any failure
                // prints "?".
                var btr = tr.GetObject(blkRef.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                return btr?.Name ?? "?";
            }
            catch { return "?"; }
        }

        /// <summary>
        /// Returns 0 for a missing or erased wall, a missing model or style, or any exception.
        /// Callers cannot distinguish these cases from a real zero.
        /// </summary>
        private static double GetWallThickness(string wallHandle, Database db, Transaction tr)
        {
            try
            {
                var wallId = WindowRepository.HandleToObjectId(db, wallHandle);
                if (wallId == ObjectId.Null || wallId.IsErased) return 0;
                var wallModel = WallRepository.Load(tr, wallId);
                return TryGetWallStyleThickness(wallModel?.Style?.StyleName, out double t) ? t : 0;
            }
            catch { return 0; }
        }

        // ═══════════════════════════════════════════════════════════════════
        // HELPERS — Diagnosi apertura 3D (H-K)
        // ═══════════════════════════════════════════════════════════════════

        private static void AppendOpening3DDiagnosis(
            StringBuilder          sb,
            EvroTec.Core.BIM.Model.WindowModel model,
            List<Solid3d>          btrSolids,
            bool                   hasXYConvention,
            double                 nomW,
            double                 nomH,
            Database               db,
            Transaction            tr)
        {
            // With no solids, [H] is only informational. The early return skips I, J and K, and no
            // final OK line is printed.
            if (btrSolids.Count == 0)
            {
                sb.AppendLine("  ℹ [H] Nessun Solid3d su layer '_3D' nel blocco.");
                sb.AppendLine("        Per la geometria 3D: disegnare Solid3d su layer '_3D'");
                sb.AppendLine("        (piano XY, X=larghezza, Y=altezza, origine al centro).");
                return;
            }

            bool anyIssue = false;

            // [H] entità '_3D' del blocco con Visible=true
            {
                // [H] rescans the definition for any entity on _3D, not only solids, that is still
                // Visible. The lists from S8 are not reused.
                var blkRefIdH = WindowRepository.HandleToObjectId(db, model.BlockRefHandle);
                if (blkRefIdH != ObjectId.Null && !blkRefIdH.IsErased)
                {
                    var blkRefH = tr.GetObject(blkRefIdH, OpenMode.ForRead) as BlockReference;
                    // The named dynamic definition is preferred, with the reference's own
                    // definition as fallback. When the reference is missing, dynBtrH stays null
                    // and the check is skipped.
                    var dynBtrH = blkRefH?.DynamicBlockTableRecord;
                    if (dynBtrH == ObjectId.Null)
                        dynBtrH = blkRefH?.BlockTableRecord;
                    if (dynBtrH != null)
                    {
                        var btrH = tr.GetObject(
                            dynBtrH.Value, OpenMode.ForRead) as BlockTableRecord;
                        if (btrH != null)
                        {
                            int visible3D = 0;
                            foreach (ObjectId id in btrH)
                            {
                                Entity? ent;
                                try { ent = tr.GetObject(id, OpenMode.ForRead) as Entity; }
                                catch { continue; }
                                if (ent?.Layer.Equals("_3D", StringComparison.OrdinalIgnoreCase) == true
                                    && ent.Visible)
                                    visible3D++;
                            }
                            if (visible3D > 0)
                            {
                                sb.AppendLine($"  ⚠ [H] {visible3D} entità '_3D' nel blocco " +
                                              "Visible=true → visibili come contenuto del blocco.");
                                sb.AppendLine("        → Eseguire WALL_3D: EnsureOpening3DEntitiesHidden imposterà Visible=false.");
                                anyIssue = true;
                            }
                        }
                    }
                }
            }

            // ⚠ [I] Orientamento sbagliato nel BTR
            if (!hasXYConvention && btrSolids.Count > 0)
            {
                // [I] fires whenever no solid was classified XY in S8. This includes solids
                // recognised as legacy XZ and undetermined shapes.
                sb.AppendLine("  ⚠ [I] Solid3d '_3D' NON in convenzione XY.");
                sb.AppendLine("        La dimensione Y (altezza) non è quella dominante.");
                sb.AppendLine("        Orientamento atteso nel Block Editor:");
                sb.AppendLine("          X = larghezza apertura  (−W/2 ... +W/2)");
                sb.AppendLine("          Y = altezza apertura    (0 ... H)  ← dimensione dominante");
                sb.AppendLine("          Z = spessore fisico     (±depth/2) ← piccolo (es. 0.04m)");
                sb.AppendLine("        Comando suggerito:");
                sb.AppendLine("          BOX  −W/2,0,−depth/2  →  +W/2,H,+depth/2");
                sb.AppendLine("          CHPROP → Layer → _3D");
                anyIssue = true;
            }

            // ⚠ [J] Bounding box nullo
            if (nomW < 0.001 || nomH < 0.001)
            {
                // Degenerate sizes also result when every solid's extents failed in S8, since nomW
                // and nomH then stay 0.
                sb.AppendLine($"  ⛔ [J] Dimensioni nominali degeneri " +
                              $"(nomW={nomW:F4}m  nomH={nomH:F4}m).");
                sb.AppendLine("        Bounding box troppo piccolo — verificare scala del Solid3d (unità = metri).");
                anyIssue = true;
            }

            // ⚠ [K] Transform produce solido piatto
            if (!anyIssue)
            {
                var blkRefKId = WindowRepository.HandleToObjectId(db, model.BlockRefHandle);
                if (blkRefKId != ObjectId.Null && !blkRefKId.IsErased)
                {
                    if (tr.GetObject(blkRefKId, OpenMode.ForRead) is BlockReference blkRefK)
                    {
                        // Same test point as S9. (nomW/2, nomH, 0) becomes (nomW/2, 0, nomH) after
                        // the X rotation, before the block transform.
                        var testPtK = new Point3d(nomW / 2.0, nomH, 0);
                        var devXformK = Matrix3d.Rotation(
                            Math.PI / 2, Vector3d.XAxis, Point3d.Origin);
                        var finalPtK  = testPtK.TransformBy(blkRefK.BlockTransform * devXformK);
                        double deltaK = finalPtK.Z - blkRefK.Position.Z;
                        if (deltaK < 0.01)
                        {
                            sb.AppendLine($"  ⚠ [K] La simulazione produce solido piatto " +
                                          $"(ΔZ={deltaK:F4}m dopo Rot90X + BlockTransform).");
                            var bt = blkRefK.BlockTransform;
                            sb.AppendLine($"        BlockTransform[2,2]={bt[2,2]:F4}  (atteso 1.0)");
                            // A near-zero [2,2] means the block transform collapses Z, which would
                            // flatten any rotated solid.
                            if (Math.Abs(bt[2,2]) < 0.001)
                                sb.AppendLine("        ⛔ [2,2]≈0 → BlockTransform comprime Z a zero — verificare ScaleFactors del BlockReference");
                            anyIssue = true;
                        }
                    }
                }
            }

            // The OK line covers checks H–K only.
            if (!anyIssue)
                sb.AppendLine("  ✓ Geometria _3D: struttura e convenzione corrette.");
        }

        /// <summary>
        /// Returns the host wall entity's layer, or null when the handle does not resolve, the
        /// object is not an entity, or anything throws. S10 then prints that the layer cannot be
        /// determined.
        /// </summary>
        private static string? GetWallLayer(Database db, Transaction tr, string wallHandle)
        {
            try
            {
                var wallId = WindowRepository.HandleToObjectId(db, wallHandle);
                if (wallId == ObjectId.Null || wallId.IsErased) return null;
                return tr.GetObject(wallId, OpenMode.ForRead) is Entity e ? e.Layer : null;
            }
            catch { return null; }
        }

        /// <summary>
        /// The Polyline and Spline branches trust only their Closed flag, so a polyline whose last
        /// vertex touches the first still counts as open. Other curves are closed when flagged or
        /// when their ends lie within 1 mm. A non-degenerate Line therefore never qualifies, and an
        /// Arc does only when nearly a full circle.
        /// </summary>
        private static bool IsEntityClosed(Entity ent)
        {
            if (ent is Circle) return true;
            if (ent is Polyline pl) return pl.Closed;
            if (ent is Spline sp) return sp.Closed;
            if (ent is Curve c && c.Closed) return true;
            if (ent is Curve curve)
                return curve.StartPoint.DistanceTo(curve.EndPoint) < 1e-3;  // 1 mm
            return false;
        }

        /// <summary>
        /// Normals are reported only for Polyline, Circle and Arc. For any other type the row omits
        /// the Normal field.
        /// </summary>
        private static string? GetEntityNormalStr(Entity ent)
        {
            if (ent is Polyline pl)
                return $"({pl.Normal.X:F2},{pl.Normal.Y:F2},{pl.Normal.Z:F2})";
            if (ent is Circle ci)
                return $"({ci.Normal.X:F2},{ci.Normal.Y:F2},{ci.Normal.Z:F2})";
            if (ent is Arc ar)
                return $"({ar.Normal.X:F2},{ar.Normal.Y:F2},{ar.Normal.Z:F2})";
            return null;
        }

        /// <summary>
        /// Legge la Normal della Polyline e decide la convenzione delle coordinate block-local:
        /// Normal≈(0,0,±1) → XY plane (nuovo standard — Rot90X applicata dal codice)
        /// Normal≈(0,±1,0) → XZ plane (legacy — nessuna rotazione aggiuntiva)
        /// altrimenti      → orientamento non standard
        /// </summary>
        private static string DetectPolylineConvention(Polyline pl)
        {
            // A component above 0.99 in magnitude picks the plane, and the sign is ignored.
            // Example: (0,0,-1) gives XY and (0,1,0) gives XZ, while (0.7,0.7,0) is undetermined.
            var n = pl.Normal;
            bool isXY = Math.Abs(n.Z) > 0.99;
            bool isXZ = Math.Abs(n.Y) > 0.99;
            if (isXY) return "XY (nuovo standard ✓) — Rot90X sarà applicata dal codice";
            if (isXZ) return "XZ (legacy ✓)        — nessuna rotazione aggiuntiva";
            return $"INDETERMINATA — Normal=({n.X:F3},{n.Y:F3},{n.Z:F3})";
        }

        /// <summary>
        /// Verifica se un insieme di Line forma un contorno chiuso continuo
        /// (ogni endpoint connette quello successivo per inizio E fine).
        /// Se true → le linee diventerebbero valide dopo JOIN manuale.
        /// </summary>
        private static bool CheckLinesFormClosedRing(global::System.Collections.Generic.List<Line> lines, double tol)
        {
            // Fewer than three segments cannot enclose an area, so the check fails early.
            if (lines.Count < 3) return false;
            // Works on a copy, so removing matched lines leaves the caller's list intact.
            var remaining = new global::System.Collections.Generic.List<Line>(lines);
            var first = remaining[0];
            remaining.RemoveAt(0);
            var start = first.StartPoint;
            var current = first.EndPoint;

            // The chain is built greedily from the first line's end. Each step takes the first
            // remaining line touching the current point at either end and continues from its far
            // end. Example: in a square where one side was drawn backwards, that side matches by
            // EndPoint, and the chain continues from its StartPoint.
            while (remaining.Count > 0)
            {
                int matchIdx = -1;
                bool matchReversed = false;
                for (int i = 0; i < remaining.Count; i++)
                {
                    var ln = remaining[i];
                    if (current.DistanceTo(ln.StartPoint) < tol) { matchIdx = i; matchReversed = false; break; }
                    if (current.DistanceTo(ln.EndPoint) < tol) { matchIdx = i; matchReversed = true; break; }
                }
                // A point with no touching line breaks the chain, so the lines do not form one
                // ring.
                if (matchIdx < 0) return false;
                var line = remaining[matchIdx];
                remaining.RemoveAt(matchIdx);
                current = matchReversed ? line.StartPoint : line.EndPoint;
            }

            // After every line is used, the ring is closed only if the walk returns to the first
            // line's start within the tolerance.
            return current.DistanceTo(start) < tol;
        }

        /// <summary>
        /// A null override prints as falling back to the style value, so overrides that were
        /// cleared are easy to spot in S0.
        /// </summary>
        private static string FormatOverride(double? v)
            => v.HasValue ? $"{v.Value:F4}m" : "(null — usa stile)";

        /// <summary>
        /// Legge il parametro 'Origin' (Point2d) dal blocco dinamico.
        /// Restituisce la X dell'origine, o null se non presente o non leggibile.
        /// Usato da [G] per verificare il punto di inserimento del blocco.
        /// </summary>
        private static double? ReadOriginX(BlockReference blockRef)
        {
            // Only dynamic blocks expose an Origin property, so a static block yields null and
            // check [G] is skipped.
            if (!blockRef.IsDynamicBlock) return null;

            var props = blockRef.DynamicBlockReferencePropertyCollection;
            if (props == null) return null;

            foreach (DynamicBlockReferenceProperty prop in props)
            {
                if (!prop.PropertyName.Equals("Origin", StringComparison.OrdinalIgnoreCase))
                    continue;

                try
                {
                    // Value è Point2d; ToString produce "(x, y)"
                    var str = (prop.Value?.ToString() ?? "").Trim('(', ')');
                    // The text of the point value is stripped of parentheses and split on commas,
                    // and the first part is parsed with the invariant culture. Example: "(-0.6,0)"
                    // yields -0.6.
                    var parts = str.Split(',');
                    if (parts.Length >= 1 &&
                        double.TryParse(parts[0],
                            global::System.Globalization.NumberStyles.Any,
                            global::System.Globalization.CultureInfo.InvariantCulture,
                            out double ox))
                        return ox;
                }
                catch { }
                // The first property named Origin decides the result. A value that does not parse
                // returns null without looking at later properties.
                return null;
            }
            return null;
        }
    }
}
