/*
 * Builds per-frame tracking diagnostics output: WriteCsv writes one CSV row per FrameDiag,
 * Summarize turns the same rows into readable lines with counts, percentiles and hints, and
 * InputCheck reports the first frame's point ranges to catch unit mistakes. All three read the
 * data without changing it, and each percentile goes through the shared Pct helper. Summarize's
 * hints follow its statistics, and one of them points the reader to the input-check line.
 */
using System.Globalization;
using System.Text;
using Melbelix.Slam;

namespace Analist.SlamImport;

/// <summary>Dump + resumen de métricas por frame para diagnosticar tracking.</summary>
public static class DiagnosticsReport
{
    public static void WriteCsv(string path, IReadOnlyList<FrameDiag> rows)
    {
        // Invariant formatting keeps the decimal separator a dot, so numbers never add extra
        // commas that would split a CSV field.
        var inv = CultureInfo.InvariantCulture;
        // The header names 20 columns, and the Join below must list values in the same order.
        var sb = new StringBuilder("frame,time_s,raw_pts,valid_pts,source_pts,voxel_m,iterations,inliers,inlier_ratio,rmse_m,ok,fail,strategy,step_m,step_deg,imu_prior_deg,imu_prior_err_deg,map_pts,map_cells,ms\n");
        // A NaN PriorErrDeg becomes an empty field rather than the text NaN.
        foreach (var d in rows)
            sb.Append(string.Join(",",
                d.Index.ToString(inv), d.TimeS.ToString("F3", inv), d.RawPoints, d.ValidPoints, d.SourcePoints,
                d.Voxel.ToString("F3", inv), d.Iterations, d.Inliers, d.InlierRatio.ToString("F3", inv),
                d.RmseM.ToString("G4", inv), d.Ok ? 1 : 0, d.Fail, d.Strategy,
                d.StepM.ToString("F4", inv), d.StepDeg.ToString("F3", inv),
                d.PriorDeg.ToString("F3", inv), double.IsNaN(d.PriorErrDeg) ? "" : d.PriorErrDeg.ToString("F3", inv),
                d.MapPoints, d.MapCells, d.Ms.ToString("F1", inv))).Append('\n');
        // The whole text is built in memory and written in one call, replacing any existing file
        // at path.
        File.WriteAllText(path, sb.ToString());
    }

    private static double Pct(IEnumerable<double> v, double p)
    {
        // Sorts a copy on every call, so each Pct call over the same sequence sorts it again.
        var a = v.OrderBy(x => x).ToArray();
        // Picks the element at the rounded rank p·(n−1) with no interpolation: 5 values at p=.95
        // give round(3.8)=4, the maximum; 4 values at p=.5 give round(1.5)=2 under .NET's default
        // round-half-to-even, the upper middle value. Empty input gives NaN.
        return a.Length == 0 ? double.NaN : a[(int)Math.Round(p * (a.Length - 1))];
    }

    /// <summary>Resumen legible de las métricas por frame.</summary>
    public static List<string> Summarize(IReadOnlyList<FrameDiag> rows, bool imuPriorAvailable)
    {
        var r = new List<string>();
        // Frame intervals need at least two frames.
        if (rows.Count < 2) { r.Add("Diagnostics: not enough frames."); return r; }

        int n = rows.Count;
        int lostTotal = rows.Count(d => !d.Ok);
        int maxLostRun = 0, run = 0, maxRunStart = -1, runStart = -1;
        foreach (var d in rows)
        {
            // runStart holds the Index of the first lost frame in the current run. The strict >
            // keeps the earliest of equally long runs: with ok/lost values T,F,F,T,F,F the result
            // is 2 from frame 1.
            if (!d.Ok) { if (run == 0) runStart = d.Index; run++; if (run > maxLostRun) { maxLostRun = run; maxRunStart = runStart; } }
            else run = 0;
        }
        var firstLost = rows.FirstOrDefault(d => !d.Ok);
        r.Add($"--- Diagnostics ({n} frames) ---");
        r.Add($"Tracking: {n - lostTotal} ok, {lostTotal} lost ({100.0 * lostTotal / n:F1}%)" +
              (firstLost == null ? "" : $"; first loss at frame {firstLost.Index} (t={firstLost.TimeS:F1}s); longest run of lost frames: {maxLostRun} from frame {maxRunStart}"));

        if (lostTotal > 0)
            r.Add("Loss reasons: " + string.Join(", ",
                rows.Where(d => !d.Ok).GroupBy(d => d.Fail).Select(g => $"{g.Key} x{g.Count()}")));

        // Step, inlier and prior statistics use only tracked frames that are not "init", while the
        // strategy tally below counts every row, lost ones included.
        var used = rows.Where(d => d.Ok && d.Strategy != "init").ToList();
        r.Add("Strategy used: " + string.Join(", ",
            rows.GroupBy(d => d.Strategy).OrderByDescending(g => g.Count()).Select(g => $"{g.Key} x{g.Count()}")));

        if (used.Count > 0)
        {
            r.Add($"Step per frame: median {Pct(used.Select(d => d.StepM), .5)*100:F1} cm, p95 {Pct(used.Select(d => d.StepM), .95)*100:F1} cm, max {used.Max(d => d.StepM)*100:F1} cm; " +
                  $"rotation median {Pct(used.Select(d => d.StepDeg), .5):F1}°, p95 {Pct(used.Select(d => d.StepDeg), .95):F1}°, max {used.Max(d => d.StepDeg):F1}°");
            r.Add($"Inlier ratio: median {Pct(used.Select(d => d.InlierRatio), .5):F2}, min {used.Min(d => d.InlierRatio):F2}; iterations median {Pct(used.Select(d => (double)d.Iterations), .5):F0}");

            var withPrior = used.Where(d => !double.IsNaN(d.PriorErrDeg) && d.PriorDeg > 1.0).ToList();
            // Needs at least six frames with prior rotation above 1°, so that the median
            // disagreement is not taken over a handful of samples.
            if (withPrior.Count > 5)
                r.Add($"IMU prior vs ICP rotation: median disagreement {Pct(withPrior.Select(d => d.PriorErrDeg), .5):F2}° over {withPrior.Count} frames with >1° motion");
        }

        // Holds n−1 time differences between consecutive rows.
        var intervals = Enumerable.Range(1, n - 1).Select(i => rows[i].TimeS - rows[i - 1].TimeS).ToArray();
        // The 1e-9 floor avoids dividing by zero when timestamps repeat. A median of 0.1 s prints
        // 10.0 Hz.
        r.Add($"Frames: interval median {Pct(intervals, .5):F3} s ({1.0 / Math.Max(1e-9, Pct(intervals, .5)):F1} Hz), max gap {intervals.Max():F2} s; points/frame: raw median {Pct(rows.Select(d => (double)d.RawPoints), .5):F0}, valid median {Pct(rows.Select(d => (double)d.ValidPoints), .5):F0}");
        // Map size comes from the last row only, while odometry time sums Ms over all rows and
        // turns it into seconds.
        r.Add($"Source points/frame: median {Pct(rows.Select(d => (double)d.SourcePoints), .5):F0} (voxel median {Pct(rows.Select(d => d.Voxel), .5):F2} m); map: {rows[^1].MapPoints} points in {rows[^1].MapCells} cells; {rows.Sum(d => d.Ms)/1000:F1} s in odometry");

        // Each "reset" row counts as one restart.
        int restarts = rows.Count(d => d.Strategy == "reset");
        if (restarts > 0)
            r.Add($"MAP RESTARTED {restarts} time(s) after consecutive lost frames: the trajectory has a jump there (first at frame {rows.First(d => d.Strategy == "reset").Index}). Without the restart the pose would stay frozen and the cloud would collapse on one spot.");

        // Hints accionables
        if (lostTotal == 0) { r.Add("Hint: tracking never lost: if the cloud still looks wrong, check the extrinsic/axes or the point-cloud units."); return r; }
        // Because of the early return above, the hints from here on appear only when at least one
        // frame was lost.
        if (firstLost != null && firstLost.Index <= 2) r.Add("Hint: tracking is lost from the very first frames: the first map is too sparse or the data is in the wrong units (see the input check above).");
        else if (firstLost != null) r.Add($"Hint: tracking was fine until frame {firstLost.Index}, then lost. Look at rows around it in the diagnostics CSV (step_deg/step_m just before the loss: a fast rotation or a degenerate scene such as a long corridor or open space).");

        // Hints for fast rotation trigger when the 95th-percentile rotation step is above 6°, and
        // the advice depends on whether an IMU prior exists.
        if (used.Count > 0 && Pct(used.Select(d => d.StepDeg), .95) > 6)
            r.Add("Hint: rotations above 6°/frame are present: without a good rotation prior the ICP can lock on a wrong solution. " + (imuPriorAvailable ? "The gyro prior is enabled; check 'IMU prior vs ICP' above." : "No IMU prior available: enable it (IMU topic with gyro) if the bag has one."));

        if (Pct(rows.Select(d => d.Voxel), .5) > 0.3) r.Add("Hint: the voxel was enlarged to stay under MaxSourcePoints: try --max-source-points 8000 (slower, more constraints).");
        if (used.Count > 0 && Pct(used.Select(d => d.InlierRatio), .5) < 0.2) r.Add("Hint: few planar correspondences per frame: the scene may be too sparse/curved, or points are too far apart for the 0.5 m search radius.");
        if (rows.Any(d => d.Fail == "HighResidual")) r.Add("Hint: HighResidual means the ICP converged on a wrong solution (RMS above 10 cm): typical of fast rotation/translation, a moving scene or a bad initial guess.");
        // This line is added when any row's Fail is "StepTooLarge".
        if (rows.GroupBy(d => d.Fail).Any(g => g.Key == "StepTooLarge" && g.Count() > 0)) r.Add("Hint: StepTooLarge means the ICP wanted a jump above 1 m / 17° in one iteration: the initial guess is far from the solution.");

        return r;
    }

    /// <summary>Resumen del input crudo del primer frame: detecta unidades erróneas.</summary>
    public static string InputCheck(IReadOnlyList<Vec3> pts, int raw)
    {
        // Checking for empty input first keeps Min, Max and the percentiles off an empty sequence.
        if (pts.Count == 0) return "Input check: first frame has no valid points!";
        var norms = pts.Select(p => p.Norm).ToArray();
        double minX = pts.Min(p => p.X), maxX = pts.Max(p => p.X);
        double minY = pts.Min(p => p.Y), maxY = pts.Max(p => p.Y);
        double minZ = pts.Min(p => p.Z), maxZ = pts.Max(p => p.Z);
        // Flags millimetres when the median point range is above 500: points about 5 m away have a
        // median near 5 and are not flagged, while the same points in millimetres give about 5000
        // and are.
        bool millimeters = Pct(norms, .5) > 500.0;
        return $"Input check (first frame): {raw} points, {pts.Count} valid; range p5/p50/p95/max = {Pct(norms, .05):F1}/{Pct(norms, .5):F1}/{Pct(norms, .95):F1}/{norms.Max():F1} m; " +
               $"extent X[{minX:F1},{maxX:F1}] Y[{minY:F1},{maxY:F1}] Z[{minZ:F1},{maxZ:F1}]" + (millimeters ? "  <-- ranges look like MILLIMETRES, not metres!" : "");
    }
}
