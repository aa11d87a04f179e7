/*
 * Adds, lists, edits and rebuilds ramps that follow a chosen curve. RAMP_ADD checks an open curve
 * and picks a base elevation from a touching landing, the layer's level or a prompt. It collects
 * the ramp values, stores a RampModel on the curve through RampRepository and draws only the 2D
 * plan. RAMP_3D rebuilds every ramp found on the current layer. RAMP_EDIT reloads one ramp's
 * model, changes it and rebuilds it, and RAMP_REGEN rebuilds only ramps whose model hash differs
 * from the one TimelineManager holds. The curve's handle string ties each ramp to its generated
 * entities and timeline entries, and 3D solids go to a layer named from the source layer plus
 * SUFFIX_RMP_3D.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Geometry;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// Comandi AutoCAD per la gestione delle Ramp (rampe a pendenza uniforme nel BIM).
/// </summary>
public class RampCommands
{
    /// <summary>
    /// Suffix given to BimLayerUtils to derive the layer that receives the 3D slab and transition
    /// solids; the RAMP_ADD summary shows the source layer plus this suffix as the target.
    /// </summary>
    private const string SUFFIX_RMP_3D = "_RMP3D";
    /// <summary>
    /// Length tolerance: curves shorter than this are refused, and slab or transition values at or
    /// below it count as absent.
    /// </summary>
    private const double TOLL = 1e-6;

    /// <summary>
    /// Command entry point that forwards to the static method, so the same flow can run on any
    /// given document.
    /// </summary>
    [CommandMethod("RAMP_ADD")]
    public void RampAdd() => ExecuteRampAdd(Application.DocumentManager.MdiActiveDocument);

    /// <summary>
    /// Asks for a Line, Polyline, Spline or Arc, with subclasses accepted because the second
    /// argument is true. It hands the chosen id to the overload that does the work; any non-OK
    /// result ends the command with nothing written.
    /// </summary>
    public static void ExecuteRampAdd(Document doc)
    {
        var db = doc.Database;
        var ed = doc.Editor;

        var peo = new PromptEntityOptions("\n" + Properties.Resource.rampAddPrmSelectCurve) { AllowNone = false };
        peo.SetRejectMessage("\n  " + Properties.Resource.rampAddErrSelectCurveReject);
        peo.AddAllowedClass(typeof(Line), true);
        peo.AddAllowedClass(typeof(Polyline), true);
        peo.AddAllowedClass(typeof(Spline), true);
        peo.AddAllowedClass(typeof(Arc), true);

        var per = ed.GetEntity(peo);
        if (per.Status != PromptStatus.OK) return;

        ExecuteRampAdd(doc, per.ObjectId);
    }

    /// <summary>
    /// Validates the curve, finds a base elevation and asks for name, side, widths, rise, slab
    /// thicknesses, transition and level interval. It then stores a RampModel on the curve and
    /// draws its 2D plan. A cancelled required prompt returns early, and every write happens in the
    /// final transaction, so an early return leaves the drawing unchanged.
    /// </summary>
    public static void ExecuteRampAdd(Document doc, ObjectId resPoly)
    {
        var db = doc.Database;
        var ed = doc.Editor;

        // The lock is held until the method returns, covering all the read transactions below.
        using var dl = doc.LockDocument();

        // Ensure levels are loaded
        LevelManager.EnsureLoaded(db);

        // The current layer is used only for the mismatch warning; the ramp itself belongs to the
        // source curve's layer.
        string currentLayer  = GetCurrentLayer(db);
        double drawingFactor = DrawingUnitHelper.GetFactor(db);
        string suffix        = DrawingUnitHelper.GetSuffix(db);

        // ── Step 1: Validate source curve ─────────────────────────────────────
        Curve? srcCurve;
        double curveLen;
        string srcLayer;

        using (var tr = db.TransactionManager.StartTransaction())
        {
            // Refuses non-curves as well as closed polylines, closed splines and circles; the
            // transaction is aborted before returning.
            if (tr.GetObject(resPoly, OpenMode.ForRead) is not Curve c || IsClosedEntity(c))
            {
                ed.WriteMessage("\n  " + Properties.Resource.rampAddErrNotOpen);
                tr.Abort();
                return;
            }
            srcCurve = c;
            srcLayer = c.Layer;
            // GetCurveLen returns 0 on any exception, so a curve whose length can't be measured
            // ends up in the zero-length check below.
            curveLen = GetCurveLen(c);
            tr.Commit();
        }

        if (curveLen < TOLL)
        {
            ed.WriteMessage("\n  " + Properties.Resource.rampAddErrZeroLength);
            return;
        }

        // A layer mismatch only warns; the ramp is still stored and drawn on the source curve's
        // layer.
        if (!srcLayer.Equals(currentLayer, StringComparison.OrdinalIgnoreCase))
            ed.WriteMessage("\n  " + string.Format(Properties.Resource.rampAddWarnLayer,
                srcLayer, currentLayer));

        // Reports the measured length before any more input, so the user can judge the rise asked
        // for later.
        ed.WriteMessage("\n  " + string.Format(Properties.Resource.rampAddMsgSourceLength,
            DrawingUnitHelper.Format(db, curveLen)));

        // ── Step 2: Smart Z-Base Detection ─────────────────────────────────────
        double baseZ               = 0.0;
        string connectedLandingRef = "";

        using (var tr = db.TransactionManager.StartTransaction())
        {
            // The landings searched are those on the ramp curve's layer, not on the current layer.
            var landingList = StairRepository.FindLandingsOnLayer(db, tr, srcLayer);
            // The curve is opened again because the transaction that first read it is already
            // committed.
            var stairPolyCurve = tr.GetObject(resPoly, OpenMode.ForRead) as Curve;

            // Checked in list order: the first landing that touches the ramp curve sets baseZ, and
            // break ignores any later matches.
            foreach (var (lObjId, lModel, lCurve) in landingList)
            {
                if (StairLGenerator.StairTouchesLanding(stairPolyCurve, lCurve))
                {
                    baseZ               = lModel.TopZ;
                    // A non-empty handle both records the landing in the model and tells the
                    // fallback below that a landing was found.
                    connectedLandingRef = lObjId.Handle.ToString();
                    ed.WriteMessage("\n  ✓ " + string.Format(Properties.Resource.rampAddMsgLandingBaseZ,
                        lObjId.Handle, DrawingUnitHelper.Format(db, baseZ)));
                    break;
                }
            }
            tr.Commit();
        }

        if (string.IsNullOrEmpty(connectedLandingRef))
        {
            // Fallback order when no landing touches: the level's BaseElevation for this layer,
            // else a prompt that accepts negative values.
            if (LevelManager.HasLevel(srcLayer))
            {
                baseZ = LevelManager.Get(srcLayer).BaseElevation;
                ed.WriteMessage("\n  " + string.Format(Properties.Resource.rampAddMsgLevelBaseZ,
                    DrawingUnitHelper.Format(db, baseZ)));
            }
            else
            {
                ed.WriteMessage("\n  " + Properties.Resource.rampAddMsgNoLevel);
                // Escape returns null, and ?? turns it into 0.0, so the command goes on with a
                // base of 0 instead of ending.
                baseZ = PromptDoubleRaw(ed, "\n" + string.Format(Properties.Resource.rampAddPrmStartZ, suffix), 0.0, allowNegative: true) ?? 0.0;
            }
        }

        // ── Step 3: Auto-name ──────────────────────────────────────────────────
        int existingCount;
        using (var tr = db.TransactionManager.StartTransaction())
        {
            // The suggested name counts the ramps already on this layer: with two there, the
            // default is RP3. Names are not checked for uniqueness.
            existingCount = RampRepository.FindRampsOnLayer(db, tr, srcLayer).Count;
            tr.Commit();
        }
        string defaultName = $"RP{existingCount + 1}";

        var pso = new PromptStringOptions("\n" + string.Format(Properties.Resource.rampAddPrmName, defaultName))
        {
            AllowSpaces     = false,
            DefaultValue    = defaultName,
            UseDefaultValue = true
        };
        var psr = ed.GetString(pso);
        // None means Enter was pressed and keeps the default; any status other than OK or None,
        // such as Cancel, ends the command.
        if (psr.Status != PromptStatus.OK && psr.Status != PromptStatus.None) return;

        // Enter or a blank answer gives the default name; any other answer has its surrounding
        // whitespace trimmed.
        string rampName = string.IsNullOrWhiteSpace(psr.StringResult) || psr.Status == PromptStatus.None
            ? defaultName : psr.StringResult.Trim();

        // ── Step 4: Side ───────────────────────────────────────────────────────
        var kwAXis  = Properties.Resource.rampKwAxis;
        var kwLeft  = Properties.Resource.rampKwLeft;
        var kwRight = Properties.Resource.rampKwRight;
        var kwBoth  = Properties.Resource.rampKwBoth;

        // The keyword list and the message are built from the same localized resources, so the
        // accepted words match what is shown.
        var pko = new PromptKeywordOptions(
            "\n" + string.Format(Properties.Resource.rampAddPrmSide, kwAXis, kwLeft, kwRight, kwBoth),
            string.Join(" ", kwAXis, kwLeft, kwRight, kwBoth))
        { AllowNone = true };

        // The message already names the keywords through string.Format, so AutoCAD is told not to
        // append them again.
        pko.AppendKeywordsToMessage = false;
        pko.Keywords.Default = kwAXis;

        var prKw = ed.GetKeywords(pko);
        if (prKw.Status != PromptStatus.OK && prKw.Status != PromptStatus.None) return;

        // Enter or the Axis keyword gives Axis, Left and Right map directly, and any other
        // accepted keyword falls through to Both.
        var side = prKw.Status == PromptStatus.None || prKw.StringResult == kwAXis ? RampSide.Axis :
                   prKw.StringResult == kwLeft  ? RampSide.Left  :
                   prKw.StringResult == kwRight ? RampSide.Right : RampSide.Both;

        ObjectId rightCurveId = ObjectId.Null;
        // Both mode asks for a second curve whose handle is stored as RightCurveHandle; later
        // rebuilds get it back through RampRepository.GetRightCurve.
        if (side == RampSide.Both)
        {
            ed.WriteMessage("\n  " + Properties.Resource.rampAddMsgBothSelectRight);
            var peoR = new PromptEntityOptions("\n" + Properties.Resource.rampAddPrmRightCurve) { AllowNone = false };
            peoR.SetRejectMessage("\n  " + Properties.Resource.rampAddErrRightCurveReject);
            peoR.AddAllowedClass(typeof(Line),     true);
            peoR.AddAllowedClass(typeof(Polyline), true);
            peoR.AddAllowedClass(typeof(Spline),   true);
            peoR.AddAllowedClass(typeof(Arc),      true);

            var perR = ed.GetEntity(peoR);
            if (perR.Status != PromptStatus.OK) return;

            bool validR;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // Only the type is checked here; unlike the source curve, a closed right curve is
                // not refused.
                validR = tr.GetObject(perR.ObjectId, OpenMode.ForRead) is Curve;
                tr.Commit();
            }
            if (!validR)
            {
                ed.WriteMessage("\n  " + Properties.Resource.rampAddErrRightCurveInvalid);
                return;
            }
            rightCurveId = perR.ObjectId;
            ed.WriteMessage("\n  ✓ " + string.Format(Properties.Resource.rampAddMsgRightCurve, perR.ObjectId.Handle));
        }

        double widthLeft = 0.0, widthRight = 0.0;
        // With Both, both widths stay 0 and the two curves alone give the ramp's extent.
        if (side != RampSide.Both)
        {
            // Default width for every width prompt below, also shown in the prompt text.
            double defW = DrawingUnitHelper.M(db, 0.6);
            switch (side)
            {
                // Left fixes WidthLeft at 0 and asks only for WidthRight; Right mirrors this, and
                // Axis asks for both.
                case RampSide.Left:
                    widthLeft  = 0.0;
                    // The prompt refuses zero, and Escape falls back to the default width rather
                    // than ending the command.
                    widthRight = PromptDoubleRaw(ed, "\n" + string.Format(Properties.Resource.rampAddPrmWidthRight, defW, suffix), defW, allowZero: false) ?? defW;
                    break;
                case RampSide.Right:
                    widthRight = 0.0;
                    widthLeft  = PromptDoubleRaw(ed, "\n" + string.Format(Properties.Resource.rampAddPrmWidthLeft, defW, suffix), defW, allowZero: false) ?? defW;
                    break;
                case RampSide.Axis:
                {
                    double defL = DrawingUnitHelper.M(db, 0.6);
                    double defR = DrawingUnitHelper.M(db, 0.6);
                    widthLeft   = PromptDoubleRaw(ed, "\n" + string.Format(Properties.Resource.rampAddPrmAxisOffsetLeft, defL, suffix), defL, allowZero: false) ?? defL;
                    widthRight  = PromptDoubleRaw(ed, "\n" + string.Format(Properties.Resource.rampAddPrmAxisOffsetRight, defR, suffix), defR, allowZero: false) ?? defR;
                    break;
                }
            }
        }

        // ── Step 5: Rise ──────────────────────────────────────────────────────────
        var pdo = new PromptDoubleOptions("\n" + string.Format(Properties.Resource.rampAddPrmRise, suffix))
        { AllowNegative = false, AllowZero = false, AllowNone = false };
        // The rise must be strictly positive; unlike the other numeric prompts, Enter or Escape
        // here ends the command.
        var pdr = ed.GetDouble(pdo);
        if (pdr.Status != PromptStatus.OK) return;
        double rise = pdr.Value;
        double topZ = baseZ + rise;

        // Percent slope along the curve: a rise of 0.5 over a length of 10 gives 5.0. The guard
        // always passes here, because shorter curves were already refused.
        double slope = curveLen > TOLL ? rise / curveLen * 100.0 : 0.0;
        ed.WriteMessage("\n  " + string.Format(Properties.Resource.rampAddMsgTopZSlope,
            DrawingUnitHelper.Format(db, topZ), slope));

        // Above 8.33 percent the user is only warned: a rise of 1.0 over 10.0 gives 10.0 and a
        // warning, and the ramp is still created.
        if (slope > 8.33)
            ed.WriteMessage("\n  ⚠ " + string.Format(Properties.Resource.rampAddWarnSlope, slope));

        // ── Step 6: Slab thickness ────────────────────────────────────────────────
        double defSlab = DrawingUnitHelper.M(db, 0.15);
        // The prompt shows defSlab, and pressing Enter stores defSlab.
        double slabStart = PromptDoubleRaw(ed, "\n" + string.Format(Properties.Resource.rampAddPrmSlabStart, defSlab, suffix),
            defSlab, allowZero: true) ?? 0.0;
        // Capped at the rise: with a rise of 0.30 and an answer of 0.50, slabStart becomes 0.30.
        // Escape at this prompt gives 0.
        slabStart = Math.Min(slabStart, rise);

        // The end thickness defaults to the capped start thickness, so pressing Enter gives a
        // uniform slab.
        double slabEnd = PromptDoubleRaw(ed, "\n" + string.Format(Properties.Resource.rampAddPrmSlabEnd, slabStart, suffix),
            slabStart, allowZero: true) ?? slabStart;
        slabEnd = Math.Min(slabEnd, rise);

        // ── Step 7: Transition ────────────────────────────────────────────────────
        double transLen = 0.0;
        // A transition is asked for only when there is a start slab; otherwise TransitionLength
        // stays 0.
        if (slabStart > TOLL)
        {
            transLen = PromptDoubleRaw(ed, "\n" + Properties.Resource.rampAddPrmTransition,
                0.0, allowZero: true) ?? 0.0;

            if (transLen > TOLL)
            {
                // Angle in degrees whose tangent is slabStart over transLen: a slab of 0.15 over a
                // transition of 0.30 gives about 26.6.
                double atan = Math.Atan2(slabStart, transLen) * 180.0 / Math.PI;
                ed.WriteMessage("\n  " + string.Format(Properties.Resource.rampAddMsgTransition,
                    DrawingUnitHelper.Format(db, transLen), atan));
            }
        }

        // ── Step 8: Level interval ────────────────────────────────────────────────
        double defLvl = DrawingUnitHelper.M(db, 0.25);
        // Zero is accepted for the level interval, and Escape keeps the default.
        double lvlInt = PromptDoubleRaw(ed, "\n" + string.Format(Properties.Resource.rampAddPrmLevelInterval, defLvl, suffix),
            defLvl, allowZero: true) ?? defLvl;

        // ── Step 9: Build and save RampModel ──────────────────────────────────────
        var model = new RampModel
        {
            RampName = rampName,
            Side = side,
            WidthLeft  = widthLeft,
            WidthRight = widthRight,
            BaseZAbsolute = baseZ,
            TopZAbsolute  = topZ,
            SlabThicknessStart = slabStart,
            SlabThicknessEnd   = slabEnd,
            TransitionLength   = transLen,
            LevelInterval      = lvlInt,
            SourceLayer        = srcLayer,
            RightCurveHandle   = rightCurveId.IsNull ? "" : rightCurveId.Handle.ToString(),
            ConnectedLandingHandle = connectedLandingRef
        };

        // RampModel decides validity itself; an invalid model stops the command before anything is
        // saved or drawn.
        if (!model.IsValid)
        {
            ed.WriteMessage("\n  " + Properties.Resource.rampAddErrInvalidParams);
            return;
        }

        // ── Save & Generate Geometry ──────────────────────────────────────────────
        string polyH = resPoly.Handle.ToString();
        int n2dEnts;
        using (doc.LockDocument())
        using (var tr = db.TransactionManager.StartTransaction())
        {
            // The model is saved in the same transaction that draws the plan, so both commit
            // together.
            RampRepository.SaveRamp(tr, resPoly, model);

            // The right curve is read only when Both mode chose one; otherwise the generator
            // receives null.
            Curve? rightCurve = rightCurveId.IsNull ? null : tr.GetObject(rightCurveId, OpenMode.ForRead) as Curve;
            Curve? axis       = tr.GetObject(resPoly, OpenMode.ForRead) as Curve;

            // Only the 2D plan is drawn, on the source layer. The returned count feeds the
            // summary, and 3D solids come later from RAMP_3D, RAMP_EDIT or RAMP_REGEN.
            n2dEnts = RampGenerator.GeneratePlan2D(db, tr, axis, rightCurve, model,
                srcLayer, polyH, drawingFactor);
            tr.Commit();
        }

        // Called after the commit, so the timeline records only ramps whose data was written.
        TimelineManager.RegisterRamp(srcLayer, polyH);

        ed.WriteMessage($"\n\n  ✓ RAMP_ADD [{resPoly.Handle}] \"{rampName}\":");
        var rows = new global::System.Collections.Generic.List<(string, string)>
        {
            ("Layer",   string.Format(Properties.Resource.rampAddTxtLayerTarget, srcLayer, srcLayer + SUFFIX_RMP_3D)),
            (Properties.Resource.rampLblSide, SideLabel(side)),
        };
        // Offsets are listed only for modes that use WidthLeft and WidthRight; Both uses the right
        // curve instead.
        if (side != RampSide.Both)
            rows.Add(("Offset", string.Format(Properties.Resource.rampTxtOffsetValue, widthLeft, widthRight, suffix)));

        // The slope uses the same one-decimal format as the earlier message.
        rows.Add(("Rise",   $"{DrawingUnitHelper.Format(db, rise)}  ({slope:F1}%)"));
        rows.Add(("Z",      DrawingUnitHelper.Format(db, baseZ) + " → " + DrawingUnitHelper.Format(db, topZ)));
        rows.Add(("Slab",   $"{slabStart:F3}/{slabEnd:F3} {suffix}"));
        if (transLen > TOLL)
            rows.Add((Properties.Resource.rampLblTransition,  DrawingUnitHelper.Format(db, transLen)));
        rows.Add(("2D",     string.Format(Properties.Resource.rampAddTxtEntities2D, n2dEnts)));

        WriteSummaryRows(ed, rows);
        ed.WriteMessage("\n");
    }

    /// <summary>
    /// Prints one line for each ramp on the current layer, not the whole drawing. A transition part
    /// is added only when its length is above TOLL; the command takes no lock and writes nothing.
    /// </summary>
    [CommandMethod("RAMP_LIST")]
    public void RampList()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        var db  = doc.Database;
        var ed  = doc.Editor;

        string currentLayer = GetCurrentLayer(db);
        string suffix = DrawingUnitHelper.GetSuffix(db);

        List<(ObjectId ObjId, RampModel Model, Curve Curve)> ramps;
        using (var tr = db.TransactionManager.StartTransaction())
        {
            // The transaction only reads, and the commit just closes it.
            ramps = RampRepository.FindRampsOnLayer(db, tr, currentLayer);
            tr.Commit();
        }

        // The message names the layer, because ramps on other layers are not looked at.
        if (ramps.Count == 0)
        {
            ed.WriteMessage("\n  " + string.Format(Properties.Resource.rampErrNoRampsOnLayer, currentLayer) + "\n");
            return;
        }

        ed.WriteMessage("\n  " + string.Format(Properties.Resource.rampListMsgHeader, currentLayer, ramps.Count) + "\n");
        foreach (var (objId, m, _) in ramps)
        {
            ed.WriteMessage(
                $"    [{objId.Handle}] \"{m.RampName}\" " +
                $"| {SideLabel(m.Side)} | " +
                $"L={m.TotalWidth:F3} {suffix} | " +
                $"Rise={m.TotalRise:F3} {suffix} | " +
                $"Z:{m.BaseZAbsolute:F2}→{m.TopZAbsolute:F2} | " +
                $"Slab:{m.SlabThicknessStart:F3}/{m.SlabThicknessEnd:F3} " +
                (m.TransitionLength > TOLL ? $"| {Properties.Resource.rampLblTransition}:{m.TransitionLength:F3}" : "") +
                "\n"
            );
        }
    }

    [CommandMethod("RAMP_3D")]
    public void Ramp3D() => ExecuteRamp3D(Application.DocumentManager.MdiActiveDocument);

    /// <summary>
    /// Rebuilds every ramp on the current layer whether or not it changed. For each ramp, old
    /// solids on the 3D layer and old 2D entities on the source layer are purged, then the slab,
    /// transition and plan are generated again. Everything runs in one transaction, so one commit
    /// stores all the ramps' results together.
    /// </summary>
    public static void ExecuteRamp3D(Document doc)
    {
        var db = doc.Database;
        var ed = doc.Editor;

        double drawingFactor = DrawingUnitHelper.GetFactor(db);
        LevelManager.EnsureLoaded(db);

        string currentLayer = GetCurrentLayer(db);
        // The 3D layer name is derived up front for purging and generation; EnsureTargetLayer
        // creates the layer inside the write transaction.
        string bimLayer = BimLayerUtils.GetTargetLayer(currentLayer, SUFFIX_RMP_3D);

        ed.WriteMessage($"\n  RAMP_3D — \"{currentLayer}\" → \"{bimLayer}\"");

        List<(ObjectId ObjId, RampModel Model, Curve Curve)> ramps;
        using (var tr = db.TransactionManager.StartTransaction())
        {
            // The ids come from a read transaction that is already committed, and each one is
            // opened again in the write transaction below.
            ramps = RampRepository.FindRampsOnLayer(db, tr, currentLayer);
            tr.Commit();
        }

        if (ramps.Count == 0)
        {
            ed.WriteMessage("\n  " + Properties.Resource.rampErrNoRampsOnCurrentLayer);
            ed.WriteMessage("\n  " + Properties.Resource.rampHintUseRampAdd + "\n");
            return;
        }

        // The count reported here includes ramps that are later skipped because their id no longer
        // opens as a Curve.
        ed.WriteMessage("\n  " + string.Format(Properties.Resource.ramp3dMsgFound, ramps.Count));

        int n3d = 0, nTrans = 0, n2d = 0, purged = 0;
        using (doc.LockDocument())
        using (var tr = db.TransactionManager.StartTransaction())
        {
            // Called once before the loop, so the target layer exists before any solid is placed
            // on it.
            BimLayerUtils.EnsureTargetLayer(db, tr, currentLayer, SUFFIX_RMP_3D);

            foreach (var (objId, model, axis) in ramps)
            {
                string polyH = objId.Handle.ToString();

                // ── PULIZIA PREVENTIVA DELLA VERSIONE PRECEDENTE ──────────────
                purged += RampRepository.PurgeRampSolids(db, tr, bimLayer, polyH);
                purged += RampRepository.PurgeRamp2D(db, tr, currentLayer, polyH);

                if (tr.GetObject(objId, OpenMode.ForRead) is not Curve axisCurve)
                    continue;

                // Null when the model has no right curve; every generator then works from the main
                // curve and the widths.
                Curve? rightCurve = RampRepository.GetRightCurve(db, tr, model);

                // Each generator returns how many entities it added; these counts feed the
                // per-ramp line and the totals.
                int r3d    = RampGenerator.GenerateSlab3D      (db, tr, axisCurve, rightCurve, model, bimLayer, polyH);
                int rTrans = RampGenerator.GenerateTransition3D(db, tr, axisCurve, rightCurve, model, bimLayer, polyH);
                int r2d    = RampGenerator.GeneratePlan2D      (db, tr, axisCurve, rightCurve, model,
                    currentLayer, polyH, drawingFactor);

                n3d += r3d; nTrans += rTrans; n2d += r2d;

                ed.WriteMessage("\n  " + string.Format(Properties.Resource.ramp3dMsgRampResult,
                    polyH, model.RampName, r3d, rTrans, r2d));

                // This only marks the ramp as regenerated; the hash that RAMP_REGEN compares
                // against is not stored here.
                TimelineManager.MarkRegenerated(currentLayer, polyH);
            }
            tr.Commit();
        }

        ed.WriteMessage("\n\n  ✓ RAMP_3D " + Properties.Resource.rampMsgCompleted);
        var rows = new global::System.Collections.Generic.List<(string, string)>
        {
            (Properties.Resource.rampLblRamps,        ramps.Count.ToString()),
            (Properties.Resource.rampLblSlabs3D,      n3d.ToString()),
            (Properties.Resource.rampLblTransitions,  nTrans.ToString()),
            (Properties.Resource.rampLblEntities2D,   n2d.ToString()),
        };
        // The Purged row appears only when something was removed.
        if (purged > 0) rows.Add(("Purged", purged.ToString()));
        WriteSummaryRows(ed, rows);
        ed.WriteMessage("\n");
    }

    /// <summary>
    /// Reloads one ramp's stored model, asks for each value with the current one as default, then
    /// saves it and rebuilds that ramp alone. Escape at a numeric prompt keeps the current value
    /// and moves on, while Escape at the name prompt ends the command.
    /// </summary>
    [CommandMethod("RAMP_EDIT")]
    public void RampEdit()
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        var db  = doc.Database;
        var ed  = doc.Editor;

        using (doc.LockDocument())
        {
            double drawingFactor = DrawingUnitHelper.GetFactor(db);
            string suffix        = DrawingUnitHelper.GetSuffix(db);

            LevelManager.EnsureLoaded(db);

            var peo = new PromptEntityOptions("\n" + Properties.Resource.rampEditPrmSelect) { AllowNone = false };
            peo.SetRejectMessage("\n  " + Properties.Resource.rampEditErrReject);
            var per = ed.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;

            RampModel? nullableCurrent;
            string axisLayer;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var ent = tr.GetObject(per.ObjectId, OpenMode.ForRead);
                // Any entity can be picked: non-curves are refused here, and curves without ramp
                // data just below.
                if (ent is not Curve)
                {
                    ed.WriteMessage("\n  " + Properties.Resource.msgInvalidentity);
                    tr.Abort();
                    return;
                }
                // LoadRamp returns null for a curve without ramp data, and the edit stops there.
                nullableCurrent = RampRepository.LoadRamp(tr, per.ObjectId);
                if (nullableCurrent is null)
                {
                    ed.WriteMessage("\n  " + Properties.Resource.rampEditErrNotTagged);
                    tr.Abort();
                    return;
                }
                // The curve's own layer, not the current layer, decides where the rebuilt output
                // goes.
                axisLayer = ((Curve)ent).Layer;
                tr.Commit();
            }

            // The lambdas below capture current and change this same model object.
            var current = nullableCurrent;
            ed.WriteMessage("\n  " + string.Format(Properties.Resource.rampEditMsgHeader,
                per.ObjectId.Handle, current.RampName, axisLayer));
            ed.WriteMessage($"\n  {Properties.Resource.rampEditLblCurrent}: {SideLabel(current.Side)} | " +
                $"WidthL={current.WidthLeft:F3} WidthR={current.WidthRight:F3} {suffix} | " +
                $"Rise={current.TotalRise:F3} {suffix} | " +
                $"Z:{current.BaseZAbsolute:F2}→{current.TopZAbsolute:F2} | " +
                $"Slab:{current.SlabThicknessStart:F3}/{current.SlabThicknessEnd:F3} | " +
                $"Trans:{current.TransitionLength:F3} | " +
                $"LvlInt:{current.LevelInterval:F3}");

            var pso = new PromptStringOptions("\n" + string.Format(Properties.Resource.rampEditPrmName, current.RampName))
            { AllowSpaces = false, DefaultValue = current.RampName, UseDefaultValue = true };
            var psr = ed.GetString(pso);
            if (psr.Status != PromptStatus.OK && psr.Status != PromptStatus.None) return;
            // Only an OK, non-blank answer renames the ramp; Enter keeps the old name.
            if (psr.Status == PromptStatus.OK && !string.IsNullOrWhiteSpace(psr.StringResult))
                current.RampName = psr.StringResult.Trim();

            // Widths are asked only when Side isn't Both, and here zero is allowed, unlike in
            // RAMP_ADD. The side and the right curve can't be changed in this command.
            if (current.Side != RampSide.Both)
            {
                // PromptDouble runs the setter, which writes into current, and returns that same
                // object; on Escape it returns null and ?? keeps current unchanged.
                current = PromptDouble(ed, "\n" + string.Format(Properties.Resource.rampEditPrmOffsetLeft, current.WidthLeft, suffix),
                    current.WidthLeft,  v => current.WidthLeft  = v, current, allowZero: true) ?? current;
                current = PromptDouble(ed, "\n" + string.Format(Properties.Resource.rampEditPrmOffsetRight, current.WidthRight, suffix),
                    current.WidthRight, v => current.WidthRight = v, current, allowZero: true) ?? current;
            }

            // Both elevations accept negative and zero values; they are checked only as a pair,
            // just below.
            current = PromptDouble(ed, $"\nZ base [{current.BaseZAbsolute:F3} {suffix}]: ",
                current.BaseZAbsolute, v => current.BaseZAbsolute = v, current, allowNegative: true,
                allowZero: true) ?? current;

            current = PromptDouble(ed, $"\nZ top [{current.TopZAbsolute:F3} {suffix}]: ",
                current.TopZAbsolute, v => current.TopZAbsolute = v, current, allowNegative: true,
                allowZero: true) ?? current;

            // The top must be strictly above the base; otherwise the command ends, and nothing
            // from this session is written.
            if (current.TopZAbsolute <= current.BaseZAbsolute)
            {
                ed.WriteMessage("\n  " + Properties.Resource.rampEditErrTopBelowBase);
                return;
            }

            // maxSlab is read from TotalRise after both elevations are set, and each slab answer
            // is clamped with Math.Min inside its setter. With TotalRise 0.4, an answer of 0.6
            // stores 0.4.
            double maxSlab = current.TotalRise;
            current = PromptDouble(ed, "\n" + string.Format(Properties.Resource.rampEditPrmSlabStart, current.SlabThicknessStart, suffix),
                current.SlabThicknessStart, v => current.SlabThicknessStart = Math.Min(v, maxSlab), current, allowZero: true) ?? current;
            current = PromptDouble(ed, "\n" + string.Format(Properties.Resource.rampEditPrmSlabEnd, current.SlabThicknessEnd, suffix),
                current.SlabThicknessEnd,   v => current.SlabThicknessEnd   = Math.Min(v, maxSlab), current, allowZero: true) ?? current;
            current = PromptDouble(ed, "\n" + string.Format(Properties.Resource.rampEditPrmTransition, current.TransitionLength, suffix),
                current.TransitionLength,   v => current.TransitionLength   = v, current, allowZero: true) ?? current;
            current = PromptDouble(ed, "\n" + string.Format(Properties.Resource.rampEditPrmLevelInterval, current.LevelInterval, suffix),
                current.LevelInterval,      v => current.LevelInterval      = v, current, allowZero: true) ?? current;

            string polyH   = per.ObjectId.Handle.ToString();
            // The 3D layer is derived from the curve's layer, matching where RAMP_3D puts that
            // ramp's solids.
            string bimLyr  = BimLayerUtils.GetTargetLayer(axisLayer, SUFFIX_RMP_3D);

            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // Saving, purging and generating share one transaction, so the stored model and
                // the geometry change together.
                RampRepository.SaveRamp(tr, per.ObjectId, current);
                BimLayerUtils.EnsureTargetLayer(db, tr, axisLayer, SUFFIX_RMP_3D);

                // Old solids and 2D entities for this handle are removed before new ones are
                // added, so repeated edits don't stack copies.
                int purged = RampRepository.PurgeRampSolids(db, tr, bimLyr, polyH);
                purged += RampRepository.PurgeRamp2D(db, tr, axisLayer, polyH);

                Curve? axis       = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Curve;
                Curve? rightCurve = RampRepository.GetRightCurve(db, tr, current);

                int n3d    = RampGenerator.GenerateSlab3D      (db, tr, axis, rightCurve, current, bimLyr, polyH);
                int nTrans = RampGenerator.GenerateTransition3D(db, tr, axis, rightCurve, current, bimLyr, polyH);
                int n2d    = RampGenerator.GeneratePlan2D      (db, tr, axis, rightCurve, current,
                    axisLayer, polyH, drawingFactor);

                tr.Commit();

                // Like RAMP_3D, this marks the ramp but stores no hash for RAMP_REGEN.
                TimelineManager.MarkRegenerated(axisLayer, polyH);

                ed.WriteMessage($"\n\n  ✓ RAMP_EDIT [{polyH}] " + Properties.Resource.rampMsgCompleted);
                WriteSummaryRows(ed, new global::System.Collections.Generic.List<(string, string)>
                {
                    (Properties.Resource.rampLblSlabs3D, n3d.ToString()),
                    (Properties.Resource.rampLblTransitions, nTrans.ToString()),
                    (Properties.Resource.rampLblEntities2D, n2d.ToString()),
                    ("Purged", purged.ToString())
                });
                ed.WriteMessage($"\n    Rise: {current.TotalRise:F3} {suffix}  " +
                    $"Z:{current.BaseZAbsolute:F2}→{current.TopZAbsolute:F2}\n");
            }
        }
    }

    [CommandMethod("RAMP_REGEN")]
    public void RampRegen() => ExecuteRampRegen(Application.DocumentManager.MdiActiveDocument);

    /// <summary>
    /// Rebuilds only the ramps whose model changed. It hashes each ramp's model on the current
    /// layer and compares it with the hash TimelineManager stored. Ramps with no stored hash or a
    /// different one are purged, rebuilt and given the new hash; ramps with a matching hash are
    /// left alone.
    /// </summary>
    public static void ExecuteRampRegen(Document doc)
    {
        var db = doc.Database;
        var ed = doc.Editor;

        double drawingFactor = DrawingUnitHelper.GetFactor(db);
        LevelManager.EnsureLoaded(db);

        string layer    = GetCurrentLayer(db);
        string bimLayer = BimLayerUtils.GetTargetLayer(layer, SUFFIX_RMP_3D);

        List<(ObjectId ObjId, RampModel Model, Curve Curve)> allRamps;
        using (var tr = db.TransactionManager.StartTransaction())
        {
            allRamps = RampRepository.FindRampsOnLayer(db, tr, layer);
            tr.Commit();
        }

        if (allRamps.Count == 0)
        {
            ed.WriteMessage("\n  " + string.Format(Properties.Resource.rampErrNoRampsOnLayer, layer) + "\n");
            return;
        }

        // Collected before the write transaction opens, so the up-to-date case returns without
        // taking a lock.
        var toRegen = new global::System.Collections.Generic.List<(ObjectId, RampModel)>();
        foreach (var (objId, model, _) in allRamps)
        {
            string polyH = objId.Handle.ToString();
            // RampName, SourceLayer and ConnectedLandingHandle are not part of the hash, so
            // renaming a ramp alone does not trigger a rebuild.
            string curHash  = ComputeModelHash(model);
            string storHash = TimelineManager.GetLastHash(layer, polyH);
            // A null stored hash means none has been recorded for this ramp yet, so it is always
            // rebuilt.
            if (storHash == null || storHash != curHash)
                toRegen.Add((objId, model));
        }

        if (toRegen.Count == 0)
        {
            ed.WriteMessage("\n  ✓ RAMP_REGEN: " + string.Format(Properties.Resource.rampRegenMsgAllUpToDate, allRamps.Count) + "\n");
            return;
        }

        // Reports how many ramps will be rebuilt and how many are skipped as current.
        ed.WriteMessage("\n  RAMP_REGEN: " + string.Format(Properties.Resource.rampRegenMsgToRegen, toRegen.Count, (allRamps.Count - toRegen.Count)));

        int n3dTot = 0, nTransTot = 0, n2dTot = 0, totalPurged = 0;
        using (doc.LockDocument())
        using (var tr = db.TransactionManager.StartTransaction())
        {
            BimLayerUtils.EnsureTargetLayer(db, tr, layer, SUFFIX_RMP_3D);

            foreach (var (objId, model) in toRegen)
            {
                string polyH = objId.Handle.ToString();

                // ── PULIZIA PREVENTIVA DELLA VERSIONE PRECEDENTE ──
                totalPurged += RampRepository.PurgeRampSolids(db, tr, bimLayer, polyH);
                totalPurged += RampRepository.PurgeRamp2D(db, tr, layer, polyH);

                // As in RAMP_3D, an id that no longer opens as a Curve is skipped after purging,
                // and no hash is stored for it.
                if (tr.GetObject(objId, OpenMode.ForRead) is not Curve axis)
                    continue;

                Curve? rightCurve = RampRepository.GetRightCurve(db, tr, model);

                int n3d    = RampGenerator.GenerateSlab3D      (db, tr, axis, rightCurve, model, bimLayer, polyH);
                int nTrans = RampGenerator.GenerateTransition3D(db, tr, axis, rightCurve, model, bimLayer, polyH);
                int n2d    = RampGenerator.GeneratePlan2D      (db, tr, axis, rightCurve, model,
                    layer, polyH, drawingFactor);

                n3dTot += n3d; nTransTot += nTrans; n2dTot += n2d;

                // Storing the new hash makes later runs skip this ramp until one of the hashed
                // fields changes.
                TimelineManager.StoreHash(layer, polyH, ComputeModelHash(model));
                TimelineManager.MarkRegenerated(layer, polyH);

                ed.WriteMessage("\n  " + string.Format(Properties.Resource.rampRegenMsgRegenerated, polyH, model.RampName));
            }
            tr.Commit();
        }

        ed.WriteMessage("\n\n  ✓ RAMP_REGEN " + Properties.Resource.rampMsgCompleted);
        
        var rows = new global::System.Collections.Generic.List<(string, string)>
        {
            (Properties.Resource.rampLblRampsRegen,      toRegen.Count.ToString()),
            (Properties.Resource.rampLblSlabs3D,         n3dTot.ToString()),
            (Properties.Resource.rampLblTransitions,  nTransTot.ToString()),
            (Properties.Resource.rampLblEntities2D,   n2dTot.ToString()),
        };
        if (totalPurged > 0) rows.Add(("Purged", totalPurged.ToString()));
        
        WriteSummaryRows(ed, rows);
        ed.WriteMessage("\n");
    }

    // ── Helpers ─────────────────────────────────────────────────────────────────

    private static double? PromptDoubleRaw(
        Editor ed, string message, double defaultVal,
        bool allowNegative = false, bool allowZero = true)
    {
        // Enter is accepted, and the default is used for both Enter and display.
        var opts = new PromptDoubleOptions(message)
        {
            AllowNegative = allowNegative,
            AllowZero     = allowZero,
            AllowNone     = true,
            DefaultValue  = defaultVal,
            UseDefaultValue = true
        };
        var r = ed.GetDouble(opts);
        // Returns null only on Cancel, so callers can tell Escape apart from accepting the
        // default.
        if (r.Status == PromptStatus.Cancel) return null;
        // Any status other than OK and Cancel falls back to defaultVal.
        return r.Status == PromptStatus.OK ? r.Value : defaultVal;
    }

    /// <summary>
    /// Edit wrapper around PromptDoubleRaw: the setter writes the value into the model and m is
    /// returned, so callers can write current = PromptDouble(...) ?? current. Here allowZero
    /// defaults to false, unlike PromptDoubleRaw.
    /// </summary>
    private static RampModel? PromptDouble(
        Editor ed, string message, double defaultVal,
        Action<double> setter, RampModel m,
        bool allowNegative = false, bool allowZero = false)
    {
        double? v = PromptDoubleRaw(ed, message, defaultVal, allowNegative, allowZero);
        if (v == null) return null;
        setter(v.Value);
        return m;
    }

    /// <summary>
    /// Shows the side with the same localized keyword used in the RAMP_ADD side prompt; an unnamed
    /// enum value falls back to its name.
    /// </summary>
    private static string SideLabel(RampSide side) =>
        side switch
        {
            RampSide.Axis => Properties.Resource.rampKwAxis,
            RampSide.Left => Properties.Resource.rampKwLeft,
            RampSide.Right => Properties.Resource.rampKwRight,
            RampSide.Both => Properties.Resource.rampKwBoth,
            _ => side.ToString()
        };

    /// <summary>
    /// Pads each label to the longest label's length so the values line up. With the labels "2D"
    /// and "Layer", "2D" is padded to five characters.
    /// </summary>
    private static void WriteSummaryRows(Editor ed, List<(string Label, string Value)> rows)
    {
        int maxW = 0;
        foreach (var (label, _) in rows) { if (label.Length > maxW) maxW = label.Length; }
        foreach (var (label, val) in rows) ed.WriteMessage("\n    " + label.PadRight(maxW) + " : " + val);
    }

    /// <summary>
    /// Gets the current layer's name from db.Clayer in its own short transaction, so callers need
    /// not have one open.
    /// </summary>
    private static string GetCurrentLayer(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        string layer = ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name;
        tr.Commit();
        return layer;
    }

    /// <summary>
    /// Counts as closed a closed Polyline, a closed Spline or any Circle. Lines, arcs and open
    /// polylines pass, and other curve types are not tested here.
    /// </summary>
    private static bool IsClosedEntity(DBObject ent) =>
        ent is Polyline { Closed: true } or Circle ||
        (ent is Spline { Closed: true });

    /// <summary>
    /// Polyline, Line and Arc use Length directly; other curves use the distance between the end
    /// and start parameters. Any exception gives 0, which RAMP_ADD then refuses as zero length.
    /// </summary>
    private static double GetCurveLen(Curve c)
    {
        try
        {
            return c switch
            {
                Polyline pl => pl.Length,
                Line l      => l.Length,
                Arc a       => a.Length,
                _           => c.GetDistanceAtParameter(c.EndParam) - c.GetDistanceAtParameter(c.StartParam)
            };
        }
        catch { return 0.0; }
    }

    /// <summary>
    /// Joins the side number, widths, elevations, slab thicknesses, transition, level interval and
    /// right-curve handle with pipes, each number to four decimals. A width of 0.6 appears as
    /// 0.6000, so a change smaller than 0.00005 rounds away and does not count.
    /// </summary>
    private static string ComputeModelHash(RampModel m)
    {
        return $"{(int)m.Side}|{m.WidthLeft:F4}|{m.WidthRight:F4}|{m.BaseZAbsolute:F4}|" +
               $"{m.TopZAbsolute:F4}|{m.SlabThicknessStart:F4}|{m.SlabThicknessEnd:F4}|" +
               $"{m.TransitionLength:F4}|{m.LevelInterval:F4}|{m.RightCurveHandle}";
    }
}
