/*
 * Runs an interactive AutoCAD diagnostic for a curved wall: the user picks the 2D spine curve, and
 * a text report is built step by step and written to the command line. The entity is read in one
 * open-close transaction, then its BIM data and style are loaded and the left and right offsets
 * are computed, with a flip applied when FlipNormal is set. For an Arc, those offsets become radii
 * R + d, which are compared with AutoCAD's GetOffsetCurves and used to derive profile corners and
 * border sides. Missing BIM data or an unresolved style ends the report early, printing what was
 * gathered so far.
 */
using Exception = System.Exception;
using System;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace EvroTec.Core.Commands;

public sealed class WallCurve3DDiagCommand
{
    [CommandMethod("WALL_CURVE_3D_DIAG")]
    public void Execute()
    {
        // The command entry only forwards the active document; the static ExecuteDiag holds all
        // the logic, so other code can run the same report on a given Document.
        ExecuteDiag(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument);
    }

    public static void ExecuteDiag(Autodesk.AutoCAD.ApplicationServices.Document doc)
    {
        var ed = doc.Editor;
        var db = doc.Database;

        var report = new global::System.Text.StringBuilder();

        report.AppendLine("\n╔══════════════════════════════════════════════════════════╗");
        report.AppendLine("║         WALL_CURVE_3D_DIAG — State-Space Map            ║");
        report.AppendLine("╚══════════════════════════════════════════════════════════╝");

        var pEnt = new PromptEntityOptions(
            "\nSeleziona il muro curvo (clicca sulla spine 2D): ");
        pEnt.AllowNone = false;

        var entRes = ed.GetEntity(pEnt);
        // A cancelled or failed pick returns before any transaction is opened, so nothing needs
        // committing.
        if (entRes.Status != PromptStatus.OK) return;

        // Every exit after this point commits the transaction, including the early returns; the
        // entity is only opened ForRead, so the commit writes nothing.
        using var tr = db.TransactionManager.StartOpenCloseTransaction();

        Autodesk.AutoCAD.DatabaseServices.Entity? ent = tr.GetObject(
            entRes.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as
            Autodesk.AutoCAD.DatabaseServices.Entity;

        // A Solid3d is not a Curve, so without this check the generic "not a Curve" message below
        // would fire; this branch instead tells the user to pick the 2D spine.
        if (ent is Autodesk.AutoCAD.DatabaseServices.Solid3d)
        {
            ed.WriteMessage("\n  ⚠ Hai selezionato il solido 3D. Seleziona la spine 2D (la curva originale, visibile in vista Top/Pianta).");
            tr.Commit();
            return;
        }

        if (ent is not Autodesk.AutoCAD.DatabaseServices.Curve curve)
        {
            ed.WriteMessage($"\n  Entità {ent!.GetType().Name} non è una Curve.");
            tr.Commit();
            return;
        }

        report.AppendLine($"\n── A. ENTITÀ ──────────────────────────────────────────────");
        report.AppendLine($"  ObjectId:    {entRes.ObjectId}");
        report.AppendLine($"  Handle:      {curve.Handle}");
        report.AppendLine($"  Tipo:        {curve.GetType().Name}");
        report.AppendLine($"  Layer:       {curve.Layer}");

        if (curve is Autodesk.AutoCAD.DatabaseServices.Arc arc)
        {
            report.AppendLine($"  Center:      ({arc.Center.X:F4}, {arc.Center.Y:F4})");  
            report.AppendLine($"  Radius:      {arc.Radius:F4}");  
            report.AppendLine($"  StartAngle:  {arc.StartAngle:F6} rad  ({Rad2Deg(arc.StartAngle):F2}°)");  
            report.AppendLine($"  EndAngle:    {arc.EndAngle:F6} rad  ({Rad2Deg(arc.EndAngle):F2}°)");  
            report.AppendLine($"  StartPoint:  ({arc.StartPoint.X:F4}, {arc.StartPoint.Y:F4})");
            report.AppendLine($"  EndPoint:    ({arc.EndPoint.X:F4}, {arc.EndPoint.Y:F4})");
            report.AppendLine($"  Normal:      ({arc.Normal.X:F4}, {arc.Normal.Y:F4}, {arc.Normal.Z:F4})");

            // AutoCAD arcs run counter-clockwise from StartAngle to EndAngle, so a negative
            // difference means the arc crosses angle 0: start 350° (6.109 rad) and end 10° (0.175
            // rad) give −5.934, and adding 2π yields 0.349 rad = 20°.
            double sweep = arc.EndAngle - arc.StartAngle;
            if (sweep < 0) sweep += 2 * Math.PI;
            report.AppendLine($"  Sweep CCW:   {Rad2Deg(sweep):F2}°");

            // The first derivative at the start parameter points along the direction of travel; it
            // is normalised so the dot product below is a pure cosine.
            var tangent = arc.GetFirstDerivative(arc.StartParam).GetNormal();
            report.AppendLine($"  Tangent@Start: ({tangent.X:F4}, {tangent.Y:F4})");

            // Rotating (x, y) by +90° gives (−y, x), the vector to the left of travel.
            var leftOfTravel = new Autodesk.AutoCAD.Geometry.Vector3d(-tangent.Y, tangent.X, 0);
            report.AppendLine($"  Normal@Start (LEFT of travel): ({leftOfTravel.X:F4}, {leftOfTravel.Y:F4})");

            var toCenter = (arc.Center - arc.StartPoint).GetNormal();
            // Worked case: centre (0,0), R = 5, start angle 0 gives start point (5,0), tangent
            // (0,1), left (−1,0) and toCenter (−1,0), so the dot is 1 and left points toward the
            // centre.
            double dotLeftCenter = leftOfTravel.DotProduct(toCenter);
            report.AppendLine($"  Normal·ToCenter: {dotLeftCenter:F4}  ({(dotLeftCenter > 0 ? "LEFT = verso centro" : "LEFT = fuori dal centro")})");
        }
        else if (curve is Autodesk.AutoCAD.DatabaseServices.Polyline pl)
        {
            report.AppendLine($"  NumVertices: {pl.NumberOfVertices}");
            report.AppendLine($"  Closed:      {pl.Closed}");
            report.AppendLine($"  StartPoint:  ({pl.StartPoint.X:F4}, {pl.StartPoint.Y:F4})");
            report.AppendLine($"  EndPoint:    ({pl.EndPoint.X:F4}, {pl.EndPoint.Y:F4})");
        }
        else
        {
            report.AppendLine($"  StartPoint:  ({curve.StartPoint.X:F4}, {curve.StartPoint.Y:F4})");
            report.AppendLine($"  EndPoint:    ({curve.EndPoint.X:F4}, {curve.EndPoint.Y:F4})");
        }

        report.AppendLine("\n── B. BIM DATA ────────────────────────────────────────────");
        // Without BIM data the report stops here and is printed as is.
        bool hasBim = Core.BIM.Data.WallRepository.HasBimData(entRes.ObjectId, tr);
        report.AppendLine($"  HasBimData:          {hasBim}");

        if (!hasBim)
        {
            report.AppendLine("  ⚠ NESSUN DATO BIM — l'entità non verrà elaborata da WALL_3D.");
            ed.WriteMessage(report.ToString());
            tr.Commit();
            return;
        }

        var model = Core.BIM.Data.WallRepository.Load(tr, entRes.ObjectId);
        report.AppendLine($"  StyleName:           {model.Style.StyleName}");
        report.AppendLine($"  JustificationOffset: {model.Params.JustificationOffset:F2}");
        report.AppendLine($"  FlipNormal:          {model.Params.FlipNormal}");
        report.AppendLine($"  WallHeight:          {model.Params.WallHeight:F2}");
        report.AppendLine($"  BaseHeight:          {model.Params.BaseHeight:F2}");

        // The style is looked up by the name stored on the wall; a null result ends the report,
        // since the thickness below is needed for every later section.
        var style = Core.Styles.StyleManager.Get(model.Style.StyleName);
        if (style == null)
        {
            report.AppendLine("  ⚠ STILE NON RISOLTO — WALL_3D non può generare il solido.");
            ed.WriteMessage(report.ToString());
            tr.Commit();
            return;
        }

        report.AppendLine($"  Style.Thickness:     {style.Thickness:F4}");

        report.AppendLine($"\n── C. OFFSET COMPUTATION ──────────────────────────────────");

        double T = style.Thickness;
        double justB = model.Params.JustificationOffset;
        bool flip = model.Params.FlipNormal;

        Core.BIM.Geometry.BimGeomUtils.ComputeOffsets(T, justB, out double distL, out double distR);
        report.AppendLine($"  ComputeOffsets(T={T:F4}, j={justB:F2}):");
        report.AppendLine($"    distL (pre-flip) = {distL:F4}");
        report.AppendLine($"    distR (pre-flip) = {distR:F4}");

        // FlipOffsets runs only when FlipNormal is set; either way the post-flip values printed
        // next are the ones used in all later sections.
        if (flip)
        {
            Core.BIM.Geometry.BimGeomUtils.FlipOffsets(ref distL, ref distR);
            report.AppendLine($"  FlipOffsets (FlipNormal=true):");
        }
        else
        {
            report.AppendLine($"  FlipOffsets NON applicato (FlipNormal=false):");
        }
        report.AppendLine($"    distL (post-flip) = {distL:F4}");
        report.AppendLine($"    distR (post-flip) = {distR:F4}");

        report.AppendLine($"\n── D. CONFRONTO 3D vs 2D ──────────────────────────────────");

        if (curve is Autodesk.AutoCAD.DatabaseServices.Arc arc2)
        {
            double R = arc2.Radius;

            // Each border radius is the spine radius plus its signed offset, so a negative offset
            // moves that border toward the centre: R = 5 and d = −0.15 give 4.85, which is
            // reported as interior.
            double rL = R + distL;  
            double rR = R + distR;  

            report.AppendLine($"  [3D] CreateArcWallSolid (formula: R + d):");
            report.AppendLine($"    rL = R + distL = {R:F4} + ({distL:F4}) = {rL:F4}");
            report.AppendLine($"    rR = R + distR = {R:F4} + ({distR:F4}) = {rR:F4}");
            report.AppendLine($"    rL {(rL < R ? "< R → INTERNO (verso centro)" : "> R → ESTERNO (fuori dal centro)")}");
            report.AppendLine($"    rR {(rR < R ? "< R → INTERNO (verso centro)" : "> R → ESTERNO (fuori dal centro)")}");

            report.AppendLine($"\n  [2D] GetOffsetCurves:");

            // Each side is offset in its own try block, so an exception on one side is reported as
            // text and the other side is still checked.
            try
            {
                var ocL = arc2.GetOffsetCurves(distL);
                if (ocL.Count > 0 && ocL[0] is Autodesk.AutoCAD.DatabaseServices.Arc arcL)
                {
                    report.AppendLine($"    GetOffsetCurves({distL:F4}): Arc R={arcL.Radius:F4}");
                    report.AppendLine($"      {(arcL.Radius < R ? "INTERNO" : "ESTERNO")}  Δ={Math.Abs(arcL.Radius - R):F4}");

                    double deltaL = Math.Abs(arcL.Radius - rL);
                    // The 2D offset radius counts as matching the R + d radius when they differ by
                    // less than 0.001 drawing units.
                    report.AppendLine($"      vs rL_3d={rL:F4}  Δ={deltaL:F6}  {(deltaL < 0.001 ? "✓ MATCH" : "✗ MISMATCH")}");
                    arcL.Dispose();
                }
                else
                {
                    report.AppendLine($"    GetOffsetCurves({distL:F4}): NESSUN RISULTATO o tipo diverso");
                }
                // The curves returned by GetOffsetCurves are not added to the database, so they
                // are disposed here.
                foreach (var o in ocL) o.Dispose();
            }
            catch (Exception ex)
            {
                // Exception is aliased to System.Exception at the top, since
                // Autodesk.AutoCAD.Runtime also defines an Exception type; AutoCAD's own
                // exceptions derive from System.Exception and are caught here too.
                report.AppendLine($"    GetOffsetCurves({distL:F4}): ECCEZIONE {ex.Message}");
            }

            try
            {
                var ocR = arc2.GetOffsetCurves(distR);
                if (ocR.Count > 0 && ocR[0] is Autodesk.AutoCAD.DatabaseServices.Arc arcR)
                {
                    report.AppendLine($"    GetOffsetCurves({distR:F4}): Arc R={arcR.Radius:F4}");
                    report.AppendLine($"      {(arcR.Radius < R ? "INTERNO" : "ESTERNO")}  Δ={Math.Abs(arcR.Radius - R):F4}");

                    double deltaR = Math.Abs(arcR.Radius - rR);
                    report.AppendLine($"      vs rR_3d={rR:F4}  Δ={deltaR:F6}  {(deltaR < 0.001 ? "✓ MATCH" : "✗ MISMATCH")}");
                    arcR.Dispose();
                }
                else
                {
                    report.AppendLine($"    GetOffsetCurves({distR:F4}): NESSUN RISULTATO o tipo diverso");
                }
                foreach (var o in ocR) o.Dispose();
            }
            catch (Exception ex)
            {
                report.AppendLine($"    GetOffsetCurves({distR:F4}): ECCEZIONE {ex.Message}");
            }

            report.AppendLine($"\n── E. PROFILO 3D VERTICI ──────────────────────────────────");
            // The four corners lie on rays from the centre at the start and end angles, at radius
            // rL or rR. For example, centre (0,0), start angle 0 and rL = 4.85 give P0 = (4.85,
            // 0).
            double startAngle = arc2.StartAngle;
            double endAngle = arc2.EndAngle;
            double cosS = Math.Cos(startAngle);
            double sinS = Math.Sin(startAngle);
            double cosE = Math.Cos(endAngle);
            double sinE = Math.Sin(endAngle);

            var cc = arc2.Center;

            // The order P0→P1 along the L border, then P2→P3 back along the R border, traces one
            // closed outline of the wall profile.
            var p0 = new Autodesk.AutoCAD.Geometry.Point2d(cc.X + rL * cosS, cc.Y + rL * sinS);
            var p1 = new Autodesk.AutoCAD.Geometry.Point2d(cc.X + rL * cosE, cc.Y + rL * sinE);
            var p2 = new Autodesk.AutoCAD.Geometry.Point2d(cc.X + rR * cosE, cc.Y + rR * sinE);
            var p3 = new Autodesk.AutoCAD.Geometry.Point2d(cc.X + rR * cosS, cc.Y + rR * sinS);

            report.AppendLine($"  P0 (rL, start): ({p0.X:F4}, {p0.Y:F4})  — bordo L a inizio");
            report.AppendLine($"  P1 (rL, end):   ({p1.X:F4}, {p1.Y:F4})  — bordo L a fine");
            report.AppendLine($"  P2 (rR, end):   ({p2.X:F4}, {p2.Y:F4})  — bordo R a fine");
            report.AppendLine($"  P3 (rR, start): ({p3.X:F4}, {p3.Y:F4})  — bordo R a inizio");

            // Each corner lies on the same ray as the spine end it is measured against, so these
            // distances equal |rL − R| or |rR − R|. The corners are built at Z = 0, so an arc at a
            // nonzero elevation adds that height to the distance.
            double distP0ToArcStart = arc2.StartPoint.DistanceTo(new Autodesk.AutoCAD.Geometry.Point3d(p0.X, p0.Y, 0));
            double distP3ToArcStart = arc2.StartPoint.DistanceTo(new Autodesk.AutoCAD.Geometry.Point3d(p3.X, p3.Y, 0));
            double distP1ToArcEnd = arc2.EndPoint.DistanceTo(new Autodesk.AutoCAD.Geometry.Point3d(p1.X, p1.Y, 0));
            double distP2ToArcEnd = arc2.EndPoint.DistanceTo(new Autodesk.AutoCAD.Geometry.Point3d(p2.X, p2.Y, 0));

            report.AppendLine($"\n  Distanza P0 ↔ arc.StartPoint: {distP0ToArcStart:F4}");
            report.AppendLine($"  Distanza P3 ↔ arc.StartPoint: {distP3ToArcStart:F4}");
            report.AppendLine($"  Distanza P1 ↔ arc.EndPoint:   {distP1ToArcEnd:F4}");
            report.AppendLine($"  Distanza P2 ↔ arc.EndPoint:   {distP2ToArcEnd:F4}");

            report.AppendLine($"\n── F. LATO PERCEPITO ──────────────────────────────────────");

            // The plain average is replaced by start plus half the CCW sweep, so an arc crossing 0
            // gets its true middle: start 350° and end 10° average to 180°, but the sweep of 20°
            // gives 360° (0°).
            double midAngle = (startAngle + endAngle) / 2;
            double sweepCCW2 = endAngle - startAngle;
            if (sweepCCW2 < 0) sweepCCW2 += 2 * Math.PI;
            midAngle = startAngle + sweepCCW2 / 2;

            var midArcPoint = new Autodesk.AutoCAD.Geometry.Point3d(
                cc.X + R * Math.Cos(midAngle), cc.Y + R * Math.Sin(midAngle), 0);

            var midPoint3d_L = new Autodesk.AutoCAD.Geometry.Point3d(
                cc.X + rL * Math.Cos(midAngle), cc.Y + rL * Math.Sin(midAngle), 0);

            var midPoint3d_R = new Autodesk.AutoCAD.Geometry.Point3d(
                cc.X + rR * Math.Cos(midAngle), cc.Y + rR * Math.Sin(midAngle), 0);

            report.AppendLine($"  Spine midpoint: ({midArcPoint.X:F4}, {midArcPoint.Y:F4})");
            report.AppendLine($"  Border L mid:   ({midPoint3d_L.X:F4}, {midPoint3d_L.Y:F4})  dist dal centro: {rL:F4}");
            report.AppendLine($"  Border R mid:   ({midPoint3d_R.X:F4}, {midPoint3d_R.Y:F4})  dist dal centro: {rR:F4}");

            // For a CCW circle, the tangent at angle θ is (−sin θ, cos θ); its left rotation (−cos
            // θ, −sin θ) points at the centre. The L border is therefore reported on the left
            // exactly when rL < R.
            var tangentAtMid = new Autodesk.AutoCAD.Geometry.Vector3d(
                -Math.Sin(midAngle), Math.Cos(midAngle), 0).GetNormal();

            var leftOfTravelMid = new Autodesk.AutoCAD.Geometry.Vector3d(-tangentAtMid.Y, tangentAtMid.X, 0);

            var fromSpineToLBorder = (midPoint3d_L - midArcPoint).GetNormal();
            double crossCheck = fromSpineToLBorder.DotProduct(leftOfTravelMid);

            report.AppendLine($"  Tangent@mid:    ({tangentAtMid.X:F4}, {tangentAtMid.Y:F4})");
            report.AppendLine($"  LeftOfTravel:   ({leftOfTravelMid.X:F4}, {leftOfTravelMid.Y:F4})");
            report.AppendLine($"  Border L è a {(crossCheck > 0 ? "SINISTRA" : "DESTRA")} del viaggio (dot={crossCheck:F4})");
        }
        else
        {
            // Only arcs get the manual radius checks; any other curve reaches the closing banner
            // with only the entity, BIM and offset sections filled.
            report.AppendLine($"  [INFO] Entità non è Arc — diagnostica offset manuale non applicabile.");
            report.AppendLine($"         CreateOpenCurveWallSolid usa GetOffsetCurves → stessa logica di BimOverrule.");
        }

        report.AppendLine("\n══════════════════════════════════════════════════════════════");
        report.AppendLine("  Incolla l'output completo nel chat per analisi.");
        report.AppendLine("══════════════════════════════════════════════════════════════");

        ed.WriteMessage(report.ToString());
        tr.Commit();
    }

    /// <summary>
    /// Converts radians to degrees; for example, π gives 180.
    /// </summary>
    private static double Rad2Deg(double rad) => rad * 180.0 / Math.PI;
}
