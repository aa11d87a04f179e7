/*
 * Aligns one point cloud entity onto another in the active AutoCAD drawing and, once the operator
 * confirms, moves, rotates and optionally scales the second cloud. Run drives the whole sequence:
 * it picks two different clouds, validates them and records their details, derives distance
 * options from the drawing units, takes optional overlap regions, exports both clouds and calls
 * PointCloudAligner.Align. It then applies a chain of gates (failure, tilt, unusable result,
 * operator answer) before ApplyToEntity is called. One DiagLog and one AlignmentReport are shared
 * through the run, and the finally block saves the report only after Validate has filled in the
 * first cloud.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Melbelix.PointCloudAlign;

/// <summary>
/// Command ANALIGNCLOUDS: the user picks two clouds and the second one is
/// aligned onto the first. Every run writes a diagnostic log and a report.
/// </summary>
public static class PointCloudAlignWorkflow
{
    /// <summary>One pass: registration with a fixed scale (factor 1).</summary>
    [CommandMethod("ANALIGNCLOUDS")]
    public static void Command()
    {
        Document? doc = Application.DocumentManager.MdiActiveDocument;
        // The command runs with unit-derived options and no scale estimation, and the returned
        // result is discarded.
        Run(doc);
    }

    /// <summary>
    /// Calibration pass: the scale of the second cloud is estimated as well.
    /// </summary>
    [CommandMethod("ANCALIBRATECLOUD")]
    public static void CommandCalibrate()
    {
        Document? doc = Application.DocumentManager.MdiActiveDocument;
        // Passing null options makes Run build them from the drawing units, with EstimateScale and
        // WallByNormals both set to true.
        Run(doc, null, estimateScale: true);
    }

    /// <summary>
    /// Returns null when there is no document, the user cancels, validation fails or an exception
    /// is caught. Otherwise it returns the registration result, whether or not it was applied. When
    /// options are supplied, estimateScale changes only the prompts and report.CalibrationMode,
    /// because opt.EstimateScale then comes from the caller.
    /// </summary>
    public static RegistrationResult? Run(Document? doc, AlignOptions? options = null, bool estimateScale = false)
    {
        if (doc == null)
            return null;

        Editor ed = doc.Editor;
        // The using declaration disposes the log when Run exits, after the finally block has
        // written its last line.
        using var log = new DiagLog(ed);

        // Timing starts before the picks, so the elapsed time also counts the time spent at
        // prompts.
        Stopwatch stopwatch = Stopwatch.StartNew();
        var report = new AlignmentReport
        {
            CalibrationMode = estimateScale,
            DrawingName = doc.Name,
            AutoCadVersion = Application.Version.ToString(),
        };
        // The version falls back to "n.d." when the assembly carries no version.
        report.PluginVersion = typeof(PointCloudAlignWorkflow).Assembly.GetName().Version?.ToString() ?? "n.d.";
        UnitsValue units = doc.Database.Insunits;
        report.Units = units.ToString();

        try
        {
            // A false return (no cloud in Model Space, a cancel, or an AutoCAD error) exits before
            // Validate, so report.First stays null and no report is written.
            if (!PickCloud(ed, doc.Database,
                    estimateScale ? "\nSelect first cloud (reference, accurate): " : "\nSelect first cloud (fixed): ",
                    null, out ObjectId fixedId))
                return null;

            // Passing fixedId as the excluded id makes PickCloud keep prompting until a different
            // entity is chosen.
            if (!PickCloud(ed, doc.Database,
                    estimateScale ? "\nSelect second cloud (to be aligned and scaled): " : "\nSelect second cloud (to be moved): ",
                    fixedId, out ObjectId movingId))
                return null;

            log.Write("=== ANALIGNCLOUDS === (log file: " + (log.FilePath ?? "n/a") + ")");
            log.Write($"AnPointRegistration v{typeof(PointCloudAlignWorkflow).Assembly.GetName().Version}, " +
                      $"AutoCAD {Application.Version}, drawing '{doc.Name}'");
            log.Write($"Selected: first cloud handle {fixedId.Handle}, second cloud handle {movingId.Handle}");

            // movingLocation is the insertion point of the second cloud before any transform;
            // ReportResult later uses it to express the insertion point shift.
            string? error = Validate(doc, fixedId, movingId, log, report, out Point3d movingLocation);
            if (error != null)
            {
                log.Write(error);
                report.Decision = "Non eseguito: " + error;
                return null;
            }

            // Options supplied by the caller bypass the unit scaling and its log lines entirely.
            AlignOptions opt = options ?? OptionsForDrawingUnits(doc.Database, log, estimateScale);
            report.Options = opt;

            OrientedRegion? fixedRegion = null;
            OrientedRegion? movingRegion = null;

            var areaOptions = new PromptKeywordOptions("\nOverlap area [Whole/Region] <Whole>: ", "Whole Region")
            {
                AllowNone = true
            };
            areaOptions.Keywords.Default = "Whole";
            PromptResult areaResult = ed.GetKeywords(areaOptions);
            // Only Cancel aborts here. Enter, "Whole" or any other status falls through to the
            // whole-cloud branch.
            if (areaResult.Status == PromptStatus.Cancel)
                return null;

            if (areaResult.Status == PromptStatus.OK && areaResult.StringResult == "Region")
            {
                // Each region is picked in turn, first cloud then second. Cancelling either one
                // aborts before anything is exported.
                if (!PickRegion(ed, "first", out fixedRegion))
                    return null;
                if (!PickRegion(ed, "second", out movingRegion))
                    return null;
                log.Write("Overlap area: Region. First: " + RegionText(fixedRegion) + "; second: " + RegionText(movingRegion));
                report.Area = "Regioni indicate dall'operatore. Prima nuvola: " + RegionText(fixedRegion) +
                              "; seconda nuvola: " + RegionText(movingRegion);
            }
            else
            {
                log.Write("Whole clouds: the ARX exports what is currently visible (a user crop/reduction is honored).");
            }

            var fixedSource = new PointCloudExSource(doc, fixedId, null, opt.VoxelSize, false, "first", log.Write);
            var movingSource = new PointCloudExSource(doc, movingId, null, opt.VoxelSize, false, "second", log.Write);

            // The export statistics are read from LastStats only after Align, so this call must
            // come before those reads.
            RegistrationResult result = PointCloudAligner.Align(fixedSource, movingSource, fixedRegion, movingRegion, opt, log.Write);
            report.FirstExport = fixedSource.LastStats;
            report.SecondExport = movingSource.LastStats;
            report.Result = result;

            if (!result.Success)
            {
                log.Write("Alignment failed: " + result.Failure);
                report.Decision = "Allineamento non riuscito: " + result.Failure;
                return result;
            }

            ReportResult(log, result, opt, movingLocation);
            bool acceptable = result.IsAcceptable(opt);

            // This check comes before the acceptance gate. A tilted transform is never applied,
            // even when acceptable, because the entity pose holds only location, one rotation
            // angle and scale.
            if (HasTilt(result.Transform))
            {
                log.Write("The transform contains a tilt: a point cloud entity cannot store it. Not applied (use Yaw4Dof).");
                report.Decision = "Non applicato: la trasformazione contiene un'inclinazione, che una PointCloudEx non può memorizzare";
                return result;
            }

            // A result is unusable when the overlap is NaN or below 15%, or, in scale mode, when
            // the scale is too far from 1. For example, scale 1.08 with MaxScaleDeviation 0.05
            // gives 0.08 > 0.05. An unacceptable but usable result still reaches the prompt, with
            // a default of No.
            bool unusable = double.IsNaN(result.EffectiveOverlap) || result.EffectiveOverlap < 0.15 ||
                            (opt.EstimateScale && Math.Abs(result.Scale - 1.0) > opt.MaxScaleDeviation);
            if (!acceptable && unusable)
            {
                log.Write("The result is unusable (no real overlap or implausible scale): it is NOT applied. " +
                          "Check that both clouds are cropped to the same area, or use the Region option.");
                report.Decision = "Non applicato: risultato non utilizzabile (sovrapposizione assente o scala non plausibile). " +
                                  "Verificare che le due nuvole siano ritagliate sulla stessa area oppure usare l'opzione Region";
                return result;
            }

            string defaultAnswer = acceptable ? "Yes" : "No";
            var applyOptions = new PromptKeywordOptions(
                acceptable
                    ? "\nApply the transformation to the second cloud? [Yes/No] <Yes>: "
                    : "\nThe result is NOT within the acceptance thresholds. Apply anyway? [Yes/No] <No>: ",
                "Yes No")
            {
                AllowNone = true
            };
            applyOptions.Keywords.Default = defaultAnswer;
            PromptResult applyResult = ed.GetKeywords(applyOptions);
            // Enter takes the default answer and OK takes the typed keyword. Cancel or any other
            // status counts as "No", so escaping never applies the transform.
            string answer = applyResult.Status == PromptStatus.None
                ? defaultAnswer
                : applyResult.Status == PromptStatus.OK ? applyResult.StringResult : "No";
            log.Write($"Apply answer: {answer} (default {defaultAnswer})");

            if (answer != "Yes")
            {
                log.Write("Not applied.");
                report.Decision = $"Non applicato su scelta dell'operatore (risposta: {answer}; il risultato era {(acceptable ? "entro" : "fuori")} le soglie)";
                return result;
            }

            // Only an explicit or default "Yes" reaches this point. Regen refreshes the display
            // after the entity changes.
            PointCloudAligner.ApplyToEntity(doc, movingId, result.Transform, opt.EstimateScale);
            ed.Regen();
            report.Applied = true;
            report.Decision = acceptable
                ? "Applicato: risultato entro le soglie di accettazione, confermato dall'operatore"
                : "Applicato su conferma esplicita dell'operatore nonostante il risultato fuori soglia";
            // The pose is read back from the entity after the change, so the report shows its
            // stored state. It is null if the read fails.
            report.SecondAfter = ReadPose(doc, movingId);
            log.Write($"Transformation applied to the second cloud (total {stopwatch.Elapsed.TotalSeconds:F1} s).");
            return result;
        }
        catch (DllNotFoundException)
        {
            // A missing native library is reported as PointCloudArx.arx not being loaded.
            log.Write("PointCloudArx.arx is not loaded: load it (ARX / APPLOAD) and retry.");
            report.Error = "PointCloudArx.arx non è caricato: caricarlo (ARX / APPLOAD) e riprovare";
            report.Decision = "Errore";
            return null;
        }
        catch (EntryPointNotFoundException ex)
        {
            log.Write("PointCloudArx.arx does not export the expected function: " + ex.Message);
            log.WriteFileOnly(ex.ToString());
            report.Error = "PointCloudArx.arx non esporta la funzione attesa: " + ex.Message;
            report.Decision = "Errore";
            return null;
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
            log.Write($"AutoCAD error: {ex.ErrorStatus} - {ex.Message}");
            log.WriteFileOnly(ex.ToString());
            report.Error = $"Errore AutoCAD: {ex.ErrorStatus} - {ex.Message}";
            report.Decision = "Errore";
            return null;
        }
        catch (System.Exception ex)
        {
            log.Write("Alignment error: " + ex.Message);
            log.WriteFileOnly(ex.ToString());
            report.Error = "Errore: " + ex.Message;
            report.Decision = "Errore";
            return null;
        }
        finally
        {
            // The report is saved only once Validate has opened both entities as clouds. It is
            // also saved after errors and refusals that happen beyond that point.
            if (report.First != null)
            {
                try
                {
                    report.TotalSeconds = stopwatch.Elapsed.TotalSeconds;
                    string? reportPath = report.Save(doc);
                    if (reportPath != null)
                    {
                        log.Write("Report: " + reportPath);
                        if (AlignmentReport.AutoOpen)
                        {
                            string? openError = AlignmentReport.TryOpen(reportPath);
                            if (openError != null)
                                log.Write("Report not opened automatically: " + openError);
                        }
                    }
                    else
                    {
                        log.Write("Report not written: " + (report.SaveError ?? "unknown error"));
                    }
                }
                catch (System.Exception ex)
                {
                    // Failures while saving or opening the report are only logged. They never
                    // replace the outcome or the exception already handled.
                    log.Write("Report not written: " + ex.Message);
                }
            }
            log.Write("Log saved to: " + (log.FilePath ?? "n/a"));
        }
    }

    /// <summary>
    /// Returns null if the entity is not a PointCloudEx or if any exception occurs. The rotation is
    /// converted from radians to degrees.
    /// </summary>
    private static EntityPose? ReadPose(Document doc, ObjectId id)
    {
        try
        {
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                if (tr.GetObject(id, OpenMode.ForRead) is PointCloudEx pc)
                    return new EntityPose(pc.Location, pc.Rotation * 180.0 / Math.PI, pc.Scale);
            }
        }
        catch
        {
        }
        return null;
    }

    /// <summary>
    /// Each optional property is read in its own guard, so one failing read leaves "", "n.d." or 0
    /// in place instead of aborting. Location, Rotation and Scale are read without a guard.
    /// </summary>
    private static CloudInfo MakeCloudInfo(PointCloudEx pc, ObjectId id, string role)
    {
        string fileName = "";
        string nativeExtents = "n.d.";
        string geomExtents = "n.d.";
        int cropCount = 0;
        try { fileName = pc.ActiveFileName ?? ""; } catch { }
        try { nativeExtents = Ext(pc.NativeExtents); } catch { }
        try { geomExtents = Ext(pc.GeomExtents); } catch { }
        try { cropCount = pc.getCroppingCount(); } catch { }
        return new CloudInfo(role, id.Handle.ToString(), fileName, pc.Location, pc.Rotation * 180.0 / Math.PI,
                             pc.Scale, cropCount, nativeExtents, geomExtents);
    }

    private static string RegionText(OrientedRegion? region)
    {
        if (!region.HasValue)
            return "none";
        OrientedRegion r = region.Value;
        // For example, origin (1,2,0) and a size of 10 by 5 gives "origin (1.00, 2.00, 0.00),
        // 10.00 x 5.00".
        return $"origin ({r.Origin.X:F2}, {r.Origin.Y:F2}, {r.Origin.Z:F2}), {r.Width:F2} x {r.Height:F2}";
    }

    /// <summary>
    /// Fails with a message when Model Space has no PointCloudEx, so clouds that exist only
    /// elsewhere are not offered. After that it loops until the user picks an allowed entity that
    /// is not excluded, or cancels.
    /// </summary>
    private static bool PickCloud(Editor ed, Database db, string message, ObjectId? exclude, out ObjectId id)
    {
        id = ObjectId.Null;
        try
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var blockTable = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var modelSpace = (BlockTableRecord)tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                // IsDerivedFrom also counts subclasses of PointCloudEx.
                if (!modelSpace.Cast<ObjectId>().Any(oid =>
                        oid.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(PointCloudEx)))))
                {
                    ed.WriteMessage("\nNo PointCloudEx found in Model Space.");
                    return false;
                }
                tr.Commit();
            }

            while (true)
            {
                var entityOptions = new PromptEntityOptions(message);
                entityOptions.SetRejectMessage("\nOnly a point cloud (PointCloudEx) can be selected.");
                // Passing false for exact match lets classes derived from PointCloudEx be selected
                // too.
                entityOptions.AddAllowedClass(typeof(PointCloudEx), false);
                PromptEntityResult entityResult = ed.GetEntity(entityOptions);
                if (entityResult.Status != PromptStatus.OK)
                    return false;

                if (!exclude.HasValue || entityResult.ObjectId != exclude.Value)
                {
                    id = entityResult.ObjectId;
                    return true;
                }
                ed.WriteMessage("\nSelect a different cloud.");
            }
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
            ed.WriteMessage($"\nAutoCAD error: {ex.ErrorStatus} - {ex.Message}");
            id = ObjectId.Null;
            return false;
        }
    }

    /// <summary>
    /// Returns false on cancel or when the two corners coincide. The corners are entered in the
    /// current UCS and converted to world coordinates.
    /// </summary>
    private static bool PickRegion(Editor ed, string which, out OrientedRegion? region)
    {
        region = null;
        PromptPointResult firstCorner = ed.GetPoint("\nFirst corner of the area on the " + which + " cloud: ");
        if (firstCorner.Status != PromptStatus.OK)
            return false;

        var cornerOptions = new PromptCornerOptions("\nOpposite corner on the " + which + " cloud: ", firstCorner.Value);
        PromptPointResult oppositeCorner = ed.GetCorner(cornerOptions);
        if (oppositeCorner.Status != PromptStatus.OK)
            return false;

        // Picked points come back in UCS coordinates, so transforming them by the UCS matrix
        // yields world coordinates.
        Matrix3d ucs = ed.CurrentUserCoordinateSystem;
        Point3d first = firstCorner.Value.TransformBy(ucs);
        Point3d opposite = oppositeCorner.Value.TransformBy(ucs);
        // Corners closer than 1e-9 drawing units are rejected as a degenerate area.
        if (first.DistanceTo(opposite) < 1e-9)
        {
            ed.WriteMessage("\nDegenerate area.");
            return false;
        }

        region = OrientedRegion.FromCorners(first, opposite, ucs, -1e6, 1e6);
        return true;
    }

    private static string Ext(Extents3d e)
    {
        // For example, min (0,0,0) and max (10,5,2) gives "(0.00, 0.00, 0.00) .. (10.00, 5.00,
        // 2.00) dims 10.00 x 5.00 x 2.00".
        return $"({e.MinPoint.X:F2}, {e.MinPoint.Y:F2}, {e.MinPoint.Z:F2}) .. ({e.MaxPoint.X:F2}, {e.MaxPoint.Y:F2}, {e.MaxPoint.Z:F2}) " +
               $"dims {e.MaxPoint.X - e.MinPoint.X:F2} x {e.MaxPoint.Y - e.MinPoint.Y:F2} x {e.MaxPoint.Z - e.MinPoint.Z:F2}";
    }

    /// <summary>
    /// The three guarded blocks keep a failure in one property group from hiding the other groups
    /// in the log.
    /// </summary>
    private static void DescribeCloud(DiagLog log, PointCloudEx pc, string name)
    {
        try
        {
            log.Write(name + ": file '" + pc.ActiveFileName + "'");
            log.Write($"  location {pc.Location.X:F2}, {pc.Location.Y:F2}, {pc.Location.Z:F2}; rotation {pc.Rotation * 180.0 / Math.PI:F3} deg; " +
                      $"scale {pc.Scale:F6}; crops {pc.getCroppingCount()}; showCropped {pc.ShowCropped}; cropInverted {pc.CroppingInverted}");
        }
        catch (System.Exception ex)
        {
            log.Write($"  {name}: properties unavailable ({ex.Message})");
        }

        try
        {
            log.Write("  native extents " + Ext(pc.NativeExtents));
        }
        catch (System.Exception ex)
        {
            log.Write("  native extents unavailable (" + ex.Message + ")");
        }

        try
        {
            log.Write("  geom extents   " + Ext(pc.GeomExtents));
        }
        catch (System.Exception ex)
        {
            log.Write("  geom extents unavailable (" + ex.Message + ")");
        }
    }

    /// <summary>
    /// Returns an error message, or null when the run may proceed. The report's cloud details and
    /// the second cloud's starting pose are filled before the locked-layer check, so a refusal
    /// still produces a full report.
    /// </summary>
    private static string? Validate(Document doc, ObjectId fixedId, ObjectId movingId, DiagLog log,
                                    AlignmentReport report, out Point3d movingLocation)
    {
        movingLocation = Point3d.Origin;
        // The transaction is only read from and never committed; disposing it simply ends it.
        using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
        {
            var fixedCloud = tr.GetObject(fixedId, OpenMode.ForRead) as PointCloudEx;
            var movingCloud = tr.GetObject(movingId, OpenMode.ForRead) as PointCloudEx;
            if (fixedCloud == null || movingCloud == null)
                return "Both entities must be point clouds.";

            movingLocation = movingCloud.Location;
            DescribeCloud(log, fixedCloud, "first ");
            DescribeCloud(log, movingCloud, "second");

            report.First = MakeCloudInfo(fixedCloud, fixedId, "Prima nuvola (riferimento)");
            report.Second = MakeCloudInfo(movingCloud, movingId, "Seconda nuvola");
            report.SecondBefore = new EntityPose(movingCloud.Location, movingCloud.Rotation * 180.0 / Math.PI, movingCloud.Scale);

            var layer = (LayerTableRecord)tr.GetObject(movingCloud.LayerId, OpenMode.ForRead);
            if (layer.IsLocked)
                return "The layer \"" + layer.Name + "\" of the second cloud is locked: unlock it and retry.";

            // A missing active file name only adds a warning and does not block the run.
            if (string.IsNullOrEmpty(fixedCloud.ActiveFileName) || string.IsNullOrEmpty(movingCloud.ActiveFileName))
                log.Write("Warning: a cloud has no active file name (not loaded?): the export may return no points.");

            return null;
        }
    }

    private static void ReportResult(DiagLog log, RegistrationResult r, AlignOptions opt, Point3d movingLocation)
    {
        CoordinateSystem3d cs = r.Transform.CoordinateSystem3d;
        // The rotation about Z comes from the direction of the transformed X axis. For example, an
        // X axis of (0,1,0) gives atan2(1,0), which is 90 degrees.
        double rotationDeg = Math.Atan2(cs.Xaxis.Y, cs.Xaxis.X) * 180.0 / Math.PI;
        // The shift is measured at the insertion point, not at the origin. For example, a pure 90
        // degree rotation about the origin moves location (10,0,0) to (0,10,0), so the shift is
        // (-10,10,0).
        Vector3d shift = movingLocation.TransformBy(r.Transform) - movingLocation;

        log.Write($"Result: quality {r.EffectiveOverlap:P1} (overlap {r.Overlap:P1}, inside fixed bbox {r.OverlapInBox:P1}, " +
                  $"wall overlap {r.WallOverlap:P1}), RMSE {r.Rmse:F4}, iterations {r.Iterations}" +
                  (r.Converged ? "" : " (not converged)") +
                  $", ambiguity {r.AmbiguityRatio:F2}");
        log.Write($"  rotation about Z {rotationDeg:F3} deg; insertion point shift dX {shift.X:F4}, dY {shift.Y:F4}, dZ {shift.Z:F4}");

        if (opt.EstimateScale)
            log.Write($"  scale {r.Scale:F5} ({(r.Scale - 1.0) * 100.0:+0.00;-0.00}%): multiply the second cloud's scale by this factor");

        // Each threshold is tested on its own, so several reason lines can appear for one result.
        if (!r.IsAcceptable(opt))
        {
            if (r.EffectiveOverlap < opt.MinOverlap)
                log.Write($"  - overlap quality {r.EffectiveOverlap:P0} below {opt.MinOverlap:P0}");
            if (r.Rmse > opt.FinalMaxDistance)
                log.Write($"  - RMSE above {opt.FinalMaxDistance:F3}");
            if (r.AmbiguityRatio > opt.MaxAmbiguity)
                log.Write("  - another pose fits almost equally well (symmetric scene)");
            if (opt.EstimateScale && Math.Abs(r.Scale - 1.0) > opt.MaxScaleDeviation)
                log.Write($"  - scale {r.Scale:F3} outside the plausible range (max deviation {opt.MaxScaleDeviation:P0})");
        }
    }

    /// <summary>
    /// Dividing by the axis lengths removes uniform scale, so scale alone is never reported as
    /// tilt. A rotation about Z only gives a normalized Z axis of (0,0,1) and an X axis with zero
    /// Z, which is not tilt. A flipped Z axis gives -1 and counts as tilt.
    /// </summary>
    private static bool HasTilt(Matrix3d m)
    {
        CoordinateSystem3d cs = m.CoordinateSystem3d;
        if (Math.Abs(cs.Zaxis.Z / cs.Zaxis.Length - 1.0) > 1e-6)
            return true;
        return Math.Abs(cs.Xaxis.Z / cs.Xaxis.Length) > 1e-6;
    }

    /// <summary>
    /// Metric defaults are converted to drawing units. For example, with millimetres unitsPerMetre
    /// is 1000, so VoxelSize is 50, InitialMaxDistance 1000, FinalMaxDistance 100 and RegionMargin
    /// 1000.
    /// </summary>
    public static AlignOptions OptionsForDrawingUnits(Database db, DiagLog? log = null, bool estimateScale = false)
    {
        UnitsValue units = db.Insunits;
        double metresPerUnit = MetresPerUnit(units);
        // Unlisted or undefined INSUNITS values return NaN from MetresPerUnit, and the code then
        // falls back to metres.
        if (double.IsNaN(metresPerUnit))
        {
            log?.Write($"Warning: drawing units {units} unknown/undefined (INSUNITS): assuming metres.");
            metresPerUnit = 1.0;
        }

        double unitsPerMetre = 1.0 / metresPerUnit;
        log?.Write($"Drawing units: {units} ({metresPerUnit} m per unit); distances are scaled by {unitsPerMetre}.");

        return new AlignOptions
        {
            VoxelSize = 0.05 * unitsPerMetre,
            InitialMaxDistance = 1.0 * unitsPerMetre,
            FinalMaxDistance = 0.1 * unitsPerMetre,
            RegionMargin = 1.0 * unitsPerMetre,
            EstimateScale = estimateScale,
            WallByNormals = estimateScale,
        };
    }

    /// <summary>
    /// Returns NaN as the marker for units it does not map, which OptionsForDrawingUnits then
    /// treats as metres.
    /// </summary>
    private static double MetresPerUnit(UnitsValue units)
    {
        switch (units)
        {
            case UnitsValue.Millimeters: return 0.001;
            case UnitsValue.Centimeters: return 0.01;
            case UnitsValue.Decimeters: return 0.1;
            case UnitsValue.Meters: return 1.0;
            case UnitsValue.Kilometers: return 1000.0;
            case UnitsValue.Inches: return 0.0254;
            case UnitsValue.Feet: return 0.3048;
            case UnitsValue.Yards: return 0.9144;
            case UnitsValue.Miles: return 1609.344;
            case UnitsValue.USSurveyFeet: return 0.3048006096012192;
            default: return double.NaN;
        }
    }
}
