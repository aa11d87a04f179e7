using Melbelix.Slam;

namespace Melbelix.SlamImport;

/// <summary>
/// Determines, per camera, how the stored image relates to the picture whose rectification
/// our calibration describes. Devices store frames in the sensor's native orientation, and
/// the sensors are mounted either way. Each camera therefore has two candidate layouts: a
/// quarter turn either way for a portrait calibration, or direct and a half turn otherwise.<para/>
/// The choice is made by testing on the data:
/// depth-edge alignment — the layout that puts image edges where the points say depth edges
/// are; and colour consistency — the correct layout gives the lowest colour spread across
/// views. When neither test is conclusive, the layout falls back to the device's default
/// if one is known.
/// </summary>
public static class CameraLayoutDetector
{
    /// <summary>Returns the layout and timing for colourize and reproject.</summary>
    public static Dictionary<string, ImageLayout> Detect(IReadOnlyList<Vec3> pts, Trajectory traj,
        BagReader bag, Dictionary<string, FisheyeCamera> cams,
        List<(BagConnection c, string color)> camTopics, double dtOffset, string deviceModel,
        Action<string>? log) {
        var opt0 = new ColorizeOptions();
        var pr = ColorProbes.Build(pts, traj, bag, camTopics, opt0, dtOffset);
        var layouts = new Dictionary<string, ImageLayout>();
        if (pr == null) {
            foreach (var (_, color) in camTopics)
                layouts[color] = LayoutInfo.Prior(deviceModel, color)
                    ?? (LayoutInfo.CalibrationIsPortrait(cams[color])
                        ? ImageLayout.Cw : ImageLayout.Direct);
            log?.Invoke("Layout: too few images/points to test, defaults used.");
            return layouts;
        }
        return Detect(pr, traj, cams, camTopics, dtOffset, deviceModel, log);
    }

    /// <summary>Detect using probes already built at the given time offset.</summary>
    internal static Dictionary<string, ImageLayout> Detect(ColorProbes pr, Trajectory traj,
        Dictionary<string, FisheyeCamera> cams, List<(BagConnection c, string color)> camTopics,
        double dtOffset, string deviceModel, Action<string>? log) {
        var layouts = new Dictionary<string, ImageLayout>();
        foreach (var (_, color) in camTopics) {
            var cam = cams[color];
            var imgs = pr.Images[color];
            var cands = LayoutInfo.CalibrationIsPortrait(cam)
                ? new[] { ImageLayout.Cw, ImageLayout.Ccw }
                : new[] { ImageLayout.Direct, ImageLayout.Rot180 };

            var spread = new Dictionary<ImageLayout, double>();
            int maxPairs = 0;
            foreach (var layout in cands) {
                var (s, pairs) = Spread(pr, imgs, cam, layout, traj, dtOffset);
                spread[layout] = s;
                maxPairs = Math.Max(maxPairs, pairs);
            }
            // A NaN spread (too few shared points) sorts last, so a layout with a real score is
            // always preferred over one without.
            var bestP = cands.OrderBy(l => double.IsNaN(spread[l]) ? double.MaxValue : spread[l]).First();
            var otherP = cands.First(l => l != bestP);
            // Ratio of the worse layout's spread to the better one's; the floor of 1e-6 keeps a
            // zero best spread from dividing by zero. Example: spreads 20 and 14 give 20/14 ≈
            // 1.43, which clears the 1.25 bar.
            double colorRatio = spread[otherP] / Math.Max(1e-6, spread[bestP]);
            // The colour test counts only with at least 300 shared points on one of the layouts, a
            // real best spread, and the other layout at least 25% worse.
            bool colorConclusive = maxPairs >= 300 && !double.IsNaN(spread[bestP])
                && colorRatio >= 1.25;

            // Geometry check: depth-edge alignment. Edges are taken from the gradient of the
            // log of each point's depth; a layout that is right puts those edges on image edges.
            var edge = new Dictionary<ImageLayout, double>();
            // Images with the smallest Scale (largest 1/Scale) come first; a zero Scale ranks
            // lowest. At most 12 are scored, which bounds the cost of EdgeScore.
            var sample = imgs.OrderByDescending(i => i.Scale == 0 ? 0 : 1.0 / i.Scale)
                .Take(12).ToList();
            // Only the first 400000 probe points are projected per image, again to bound the cost
            // of each edge score.
            var sub = pr.Points.Count > 400000 ? pr.Points.Take(400000).ToArray() : pr.Points.ToArray();
            foreach (var l in cands) {
                var vals = sample.Select(p => EdgeScore(sub, traj.PoseAt(p.Stamp + dtOffset), cam, l, p))
                    .Where(v => !double.IsNaN(v)).ToArray();
                edge[l] = vals.Length == 0 ? double.NaN : vals.Average();
            }
            // A NaN edge score ranks below any real score, since real scores are non-negative
            // averages of gradient magnitudes.
            var bestE = cands.OrderByDescending(l => double.IsNaN(edge[l]) ? -1 : edge[l]).First();
            var otherE = cands.First(l => l != bestE);
            // Unlike the colour ratio this one is best over other, because a higher edge score is
            // better. Example: 1.5 against 1.1 gives about 1.36, which is conclusive.
            double edgeRatio = edge[bestE] / Math.Max(1e-6, edge[otherE]);
            // Both scores must be real: a NaN on either side cannot show one layout beating the
            // other.
            bool geomConclusive = !double.IsNaN(edge[bestE]) && !double.IsNaN(edge[otherE]) && edgeRatio >= 1.25;

            var prior = LayoutInfo.Prior(deviceModel, color);
            // Depth-edge alignment is a geometric check on image edges and so more
            // robust than the colour test (which sky and uniform regions bias);
            // when the two disagree, the geometry wins and the colour preference
            // is reported as a warning.
            ImageLayout pick;
            string verdict;
            if (geomConclusive) {
                pick = bestE;
                verdict = "depth edges, conclusive";
            } else if (colorConclusive) {
                pick = bestP;
                verdict = "photometric (depth edges not conclusive)";
            } else if (prior.HasValue) {
                pick = prior.Value;
                verdict = deviceModel + " default (tests not conclusive)";
            } else {
                // With no conclusive test and no device default, a real edge score is still
                // preferred over the colour result.
                pick = !double.IsNaN(edge[bestE]) ? bestE : bestP;
                verdict = "LOW confidence";
            }
            if (geomConclusive && colorConclusive && bestP != bestE)
                verdict += $"; NOTE the colour test prefers {bestP} (not trusted: " +
                    "sky and uniform regions bias it)";
            // The override note appears only when a conclusive test, not the fallback, moved the
            // choice away from the device default.
            if (prior.HasValue && pick != prior.Value && (colorConclusive || geomConclusive))
                verdict += $", overrides the {deviceModel} default {prior.Value}";
            layouts[color] = pick;
            log?.Invoke($"Layout {color}: {pick} [{verdict}]; " +
                $"colour spread between views (lower is better) {string.Join(", ", cands.Select(l => $"{l} {spread[l]:F1}"))}; " +
                $"depth-edge score {string.Join(", ", cands.Select(l => $"{l} {edge[l]:F2}"))}");
        }
        return layouts;
    }

    /// <summary>Estimate the residual time offset by minimizing colour spread across views
    /// over candidate offsets around the given estimate. Returns the refined total offset;
    /// logs and keeps the given offset if no clear, interior minimum exists.</summary>
    internal static double EstimateTimeOffset(ColorProbes pr, Dictionary<string, FisheyeCamera> cams,
        Dictionary<string, ImageLayout> layouts, Trajectory traj, double dt0, ColorizeOptions opt,
        Action<string>? log) {
        // 50 ms steps across the search window
        var offsets = new List<double>();
        // The 1e-9 tolerance keeps the upper end in the list despite float build-up. Example: a
        // 0.25 s search gives 11 offsets from -0.25 to +0.25.
        for (double o = -opt.TimeOffsetSearchSec; o <= opt.TimeOffsetSearchSec + 1e-9; o += 0.05)
            offsets.Add(Math.Round(o, 3));
        var bag0 = new Dictionary<string, double[]>();
        foreach (var nm in pr.Images.Keys) {
            var sc = offsets.Select(d => Spread(pr, pr.Images[nm], cams[nm], layouts[nm], traj, dt0 + d).Item1).ToArray();
            // A camera is used only if it scores at every offset, so each averaged row has the
            // same length and holds no NaN.
            if (sc.Count(double.IsNaN) == 0) bag0[nm] = sc;
        }
        if (bag0.Count == 0) return dt0;
        int i0 = offsets.IndexOf(0); if (i0 < 0) return dt0;
        // Each camera's curve is divided by its own spread at offset zero, then logged and
        // averaged, so no camera dominates through its absolute spread level. Offset zero always
        // scores 0.
        var score = offsets.Select((_, i) => bag0.Values.Average(r => Math.Log(r[i] / r[i0]))).ToArray();
        int idx = Array.IndexOf(score, score.Min());
        // Example: a best log score of -0.105 gives exp ≈ 0.90, a 10% gain, which passes the 8%
        // bar.
        double relGain = 1.0 - Math.Exp(score[idx]);
        string curve = string.Join(" ", offsets.Select((d, i) => $"{d:+0.00;-0.00;0.00}:{Math.Exp(score[i]):F2}"));
        // A minimum at either end of the window may lie outside it, and parabolic refinement needs
        // a neighbour on both sides, so both cases keep dt0.
        if (idx == 0 || idx == offsets.Count - 1 || relGain < 0.08) {
            log?.Invoke($"Time offset: no clear minimum (best {offsets[idx]:+0.00;-0.00} s, gain {relGain:P0}); " +
                $"kept {dt0:+0.000;-0.000;0.000} s. Colour spread vs offset (relative): {curve}");
            return dt0;
        }
        // parabolic refinement on log-score
        double a = score[idx - 1], b = score[idx], c = score[idx + 1];
        double den = a - 2 * b + c;
        // The vertex of the parabola through the three log scores, scaled by the 0.05 s step. It
        // is skipped when den is not positive, because the curve then has no minimum there.
        double off = offsets[idx] + (den > 1e-9 ? 0.5 * 0.05 * (a - c) / den : 0.0);
        log?.Invoke($"Time offset: image stamps shifted by {off:+0.000;-0.000} s (colour spread -{relGain:P0}). " +
                    $"Relative spread vs offset: {curve}");
        return dt0 + off;
    }

    /// <summary>Per-camera tone balance: for points that two cameras both see, compute the
    /// per-channel log ratio (this camera vs the mean of the cameras seeing the point) and
    /// take the cross-point median, normalised to geometric mean 1 so the balance never
    /// changes the overall brightness.</summary>
    internal static Dictionary<string, double[]> Balance(ColorProbes pr, Dictionary<string, FisheyeCamera> cams,
        Dictionary<string, ImageLayout> layouts, Trajectory traj, double dt, Action<string>? log) {
        var res = pr.Images.Keys.ToDictionary(k => k, _ => new[] { 1.0, 1.0, 1.0 });
        // A single camera has nothing to balance against, so it keeps the neutral gains of 1.
        if (pr.Images.Count < 2) return res;
        var eng = pr.Engine;
        var names = pr.Images.Keys.ToList();
        var accs = new Dictionary<string, SlamImport.CloudColorizer.Accum>();
        foreach (var nm in names) {
            var acc = new SlamImport.CloudColorizer.Accum(eng.N, true);
            foreach (var p in pr.Images[nm])
                eng.AddImage(cams[nm], layouts[nm], p.Rgba, p.W, p.H, traj.PoseAt(p.Stamp + dt),
                             new Vec3(0, 0, 0), acc, 1.0, p.Scale);
            accs[nm] = acc;
        }
        var logs = names.ToDictionary(k => k,
            _ => new List<double>[] { new(), new(), new() });
        int pairs = 0;
        for (int i = 0; i < eng.N; i++) {
            // A camera counts as seeing a point only after at least two samples of it.
            var seen = names.Where(nm => accs[nm].Cnt[i] >= 2).ToList();
            if (seen.Count < 2) continue;
            pairs++;
            for (int ch = 0; ch < 3; ch++) {
                // Values are clamped at 1 before the log so dark or empty channels give log 0 and
                // never -infinity.
                var vals = seen.Select(nm => Math.Log(Math.Max(1f,
                    accs[nm].U1[i * 3 + ch] / accs[nm].Cnt[i]))).ToList();
                double m = vals.Average();
                // Each deviation is taken from the mean of the cameras that see the point, so the
                // deviations for one point sum to zero.
                for (int si = 0; si < seen.Count; si++) logs[seen[si]][ch].Add(vals[si] - m);
            }
        }
        if (pairs < 300) {
            log?.Invoke($"Camera balance: only {pairs} points seen by two cameras, not applied.");
            return res;
        }
        foreach (var nm in names)
            for (int ch = 0; ch < 3; ch++) {
                var l = logs[nm][ch]; l.Sort();
                // The gain is the inverse exponent of the median deviation, so a camera reading
                // 10% high is scaled down by about 10%. An empty list keeps gain 1.
                res[nm][ch] = l.Count == 0 ? 1.0 : Math.Exp(-l[l.Count / 2]);
            }
        foreach (var nm in names) {   // geometric mean 1 per camera
            // Example: gains 1.1, 1.0, 0.9 have geometric mean ≈ 0.997, and each is divided by it
            // so the product is 1.
            double gm = Math.Pow(res[nm][0] * res[nm][1] * res[nm][2], 1.0 / 3.0);
            for (int ch = 0; ch < 3; ch++) res[nm][ch] /= gm;
        }
        log?.Invoke($"Camera colour balance ({pairs} shared points): " + string.Join("; ",
            names.Select(nm => $"{nm} R {res[nm][0]:F3} G {res[nm][1]:F3} B {res[nm][2]:F3}")));
        return res;
    }

    /// <summary>Median per-point standard deviation of colour across images — low
    /// means the images agree, i.e. the layout places content on the same world points.
    /// Points with fewer than 3 samples are skipped. Returns (median SD, shared-point count).</summary>
    internal static (double score, int pairs) Spread(ColorProbes pr, List<ColorProbes.Image> imgs,
        FisheyeCamera cam, ImageLayout layout, Trajectory traj, double dt) {
        var eng = pr.Engine;
        var acc = new SlamImport.CloudColorizer.Accum(eng.N, true);
        foreach (var p in imgs)
            eng.AddImage(cam, layout, p.Rgba, p.W, p.H, traj.PoseAt(p.Stamp + dt), new Vec3(0, 0, 0), acc,
                         1.0, p.Scale);
        var sds = new List<double>();
        for (int i = 0; i < eng.N; i++) {
            int c = acc.Cnt[i];
            // With fewer than 3 samples the spread estimate is too noisy to use.
            if (c < 3) continue;
            double v = 0;
            for (int ch = 0; ch < 3; ch++) {
                double m = acc.U1[i * 3 + ch] / c;
                // Variance is the mean of squares minus the square of the mean, clamped at 0
                // because float rounding can leave it slightly negative.
                v += Math.Max(0, acc.U2[i * 3 + ch] / c - m * m);
            }
            sds.Add(Math.Sqrt(v / 3.0));
        }
        // Fewer than 100 usable points gives NaN, which the callers treat as inconclusive.
        if (sds.Count < 100) return (double.NaN, sds.Count);
        sds.Sort();
        return (sds[sds.Count / 2], sds.Count);
    }

    private static double EdgeScore(Vec3[] pts, Pose imgPose, FisheyeCamera cam,
        ImageLayout layout, ColorProbes.Image p) {
        // World → pixel projection
        int iW = p.W, iH = p.H;
        var world = imgPose.Inverse;
        var W = world;
        double[] r = { W.R00, W.R01, W.R02, W.R10, W.R11, W.R12, W.R20, W.R21, W.R22 };
        double[] t = { W.Tx, W.Ty, W.Tz };
        var rr = new double[12];
        for (int i = 0; i < 3; i++) {
            // Builds one 3x4 world-to-camera matrix, with the camera rotation applied after the
            // inverse image pose, so each point costs one matrix product.
            for (int j = 0; j < 3; j++) rr[(i) * 4 + j] =
                cam.Rcl[i * 3] * r[j] + cam.Rcl[i * 3 + 1] * r[3 + j] + cam.Rcl[i * 3 + 2] * r[6 + j];
            rr[i * 4 + 3] = cam.Rcl[i * 3] * t[0] + cam.Rcl[i * 3 + 1] * t[1]
                + cam.Rcl[i * 3 + 2] * t[2] + cam.Tcl[i];
        }
        var (calW, calH) = LayoutInfo.CalSize(layout, true);
        // keep the nearest depth of the (sub-sampled) points landing on each stored pixel
        double scale = iW / 4000.0;
        var z = new float[iW * iH];
        foreach (var q in pts) {
            double cx = rr[0] * q.X + rr[1] * q.Y + rr[2] * q.Z + rr[3];
            double cy = rr[4] * q.X + rr[5] * q.Y + rr[6] * q.Z + rr[7];
            double cz = rr[8] * q.X + rr[9] * q.Y + rr[10] * q.Z + rr[11];
            // Points nearer than 0.3 m, or behind the camera, are dropped.
            if (cz < 0.3) continue;
            double rad = Math.Sqrt(cx * cx + cy * cy);
            double th = Math.Atan2(rad, cz);
            if (th >= Math.PI / 2) continue;
            double th2 = th * th;
            // Equidistant fisheye model: the distorted angle is a polynomial in theta with
            // coefficients K1 to K4.
            double td = th * (1 + cam.K1 * th2 + cam.K2 * th2 * th2 + cam.K3 * th2 * th2 * th2
                      + cam.K4 * th2 * th2 * th2 * th2);
            double s = rad > 1e-12 ? td / rad : 0;
            double px = cam.Fx * cx * s + cam.Cx;
            double py = cam.Fy * cy * s + cam.Cy;
            if (px < 0 || px >= calW || py < 0 || py >= calH) continue;
            LayoutInfo.ToStored(layout, px, py, calW, calH, out double sxv, out double syv);
            int sx = (int)(sxv * scale), sy = (int)(syv * scale);
            if ((uint)sx < (uint)iW && (uint)sy < (uint)iH) {
                float d = (float)cz;
                ref float cell = ref z[sy * iW + sx];
                // Zero marks an empty cell, so the first depth always wins and later ones only
                // replace it when nearer.
                if (cell == 0 || d < cell) cell = d;
            }
        }
        // dilate by 1 so single-pixel-thin splats don't read as holes
        var dil = new float[iW * iH];
        for (int y = 1; y < iH - 1; y++)
            for (int x = 1; x < iW - 1; x++) {
                float m = float.MaxValue;
                for (int dy = -1; dy <= 1; dy++)
                    for (int dx = -1; dx <= 1; dx++) {
                        float v = z[(y + dy) * iW + x + dx];
                        if (v > 0 && v < m) m = v;
                    }
                dil[y * iW + x] = m == float.MaxValue ? 0 : m;
            }
        // Require 5x5 of surface depth under each pixel, so sky and other areas the points
        // never reach are not scored
        var depthCov = new bool[iW * iH];
        // The 2-pixel border is never covered, so the Sobel reads at ±1 below always stay inside
        // the array.
        for (int y = 2; y < iH - 2; y++)
            for (int x = 2; x < iW - 2; x++) {
                bool c = true;
                for (int dy = -2; dy <= 2 && c; dy++)
                    for (int dx = -2; dx <= 2; dx++)
                        if (dil[(y + dy) * iW + x + dx] <= 0) { c = false; break; }
                depthCov[y * iW + x] = c;
            }
        // log depth, so depth edges are measured relative to range
        var logD = new float[iW * iH];
        for (int i2 = 0; i2 < logD.Length; i2++)
            logD[i2] = dil[i2] > 0 ? MathF.Log(MathF.Max(dil[i2], 0.001f)) : 0;
        var gray = GaussianBlur(p.Gray, iW, iH);
        double mean = 0; int cnt = 0;
        var mag = new float[iW * iH];
        for (int y = 1; y < iH - 1; y++)
            for (int x = 1; x < iW - 1; x++) {
                float gx = Sobel(gray, iW, x, y, true), gy = Sobel(gray, iW, x, y, false);
                float m = MathF.Sqrt(gx * gx + gy * gy);
                mag[y * iW + x] = m;
                if (m > 0) { mean += m; cnt++; }
            }
        // Image gradients are divided by their mean over nonzero pixels so scores compare across
        // images of different contrast. An all-flat image uses 1.
        double meanMag = cnt == 0 ? 1 : mean / cnt;
        // average normalised image gradient at strong depth edges, on covered pixels only
        double matched = 0; int strong = 0;
        for (int y = 1; y < iH - 1; y++)
            for (int x = 1; x < iW - 1; x++)
                if (depthCov[y * iW + x]) {
                    float gx = Sobel(logD, iW, x, y, true), gy = Sobel(logD, iW, x, y, false);
                    float m = MathF.Sqrt(gx * gx + gy * gy);
                    // A log-depth gradient above 0.6 marks a depth jump that is large relative to
                    // range, whatever the absolute distance.
                    if (m > 0.6f) {        // log-depth units
                        matched += mag[y * iW + x] / meanMag;
                        strong++;
                    }
                }
        // Fewer than 100 edge pixels is too little evidence, so the score is NaN and the image is
        // dropped from the average.
        if (strong < 100) return double.NaN;
        return matched / strong;
    }

    /// <summary>
    /// The caller must keep x and y at least one pixel inside the image, because the 3x3 stencil is
    /// not bounds-checked.
    /// </summary>
    private static float Sobel(float[] a, int W, int x, int y, bool horizontal) {
        int i = y * W + x;
        return horizontal
            ? a[i - W + 1] + 2 * a[i + 1] + a[i + W + 1] - (a[i - W - 1] + 2 * a[i - 1] + a[i + W - 1])
            : a[i + W - 1] + 2 * a[i + W] + a[i + W + 1] - (a[i - W - 1] + 2 * a[i - W] + a[i - W + 1]);
    }

    private static float[] GaussianBlur(float[] src, int W, int H) {   // σ ≈ 2.0, as separable pass
        var k = new float[13];
        float s = 0;
        // exp(-i²/8) is a Gaussian with σ = 2 over a radius of 6, that is 3σ. The sum is
        // normalised to 1 so brightness is kept.
        for (int i = -6; i <= 6; i++) { k[i + 6] = MathF.Exp(-i * i / 8f); s += k[i + 6]; }
        for (int i = 0; i < k.Length; i++) k[i] /= s;
        var tmp = new float[src.Length];
        var dst = new float[src.Length];
        for (int y = 0; y < H; y++)
            for (int x = 0; x < W; x++) {
                float v = 0;
                for (int d = -6; d <= 6; d++)
                    v += k[d + 6] * src[y * W + Math.Clamp(x + d, 0, W - 1)];
                tmp[y * W + x] = v;
            }
        for (int y = 0; y < H; y++)
            for (int x = 0; x < W; x++) {
                float v = 0;
                for (int d = -6; d <= 6; d++)
                    v += k[d + 6] * tmp[Math.Clamp(y + d, 0, H - 1) * W + x];
                dst[y * W + x] = v;
            }
        return dst;
    }
}
