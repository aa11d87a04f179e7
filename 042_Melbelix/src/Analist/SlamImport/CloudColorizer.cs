/*
 * Colours a point cloud from camera images and tunes the alignment between them. Engine projects
 * world points through a pose, the camera's Rcl/Tcl and an extra rotation into fisheye pixel
 * positions, rejects occluded points with a coarse depth grid, and samples corrected colour into
 * either an Accum weighted sum or a TopK candidate list. Fill then copies colour from coloured
 * points to nearby uncoloured ones using voxel hashes. AutoTune decodes a subset of images and
 * runs coordinate descent over the time offset and per-camera rotations, scoring each try by the
 * colour spread that Engine accumulates. Engine keeps per-point scratch arrays that each AddImage
 * call overwrites, so one instance serves one AddImage call at a time.
 */
using System.Collections.Concurrent;
using SkiaSharp;

namespace Melbelix.SlamImport;

public static partial class CloudColorizer
{
    /// <summary>
    /// Runs two passes: voxel 0.10 with reach 0.25, then voxel 0.25 with reach 0.6. A point matched
    /// in the first pass is not searched again. Sources are only points coloured before the call,
    /// because r.Colored is not changed until both passes end. Returns the fraction of all points
    /// painted here.
    /// </summary>
    static double Fill(IReadOnlyList<Vec3> pts, ColorizeResult r)
    {
        var n = pts.Count;
        // src[i] is the index of the coloured point whose colour point i will copy, or -1 while
        // none is found.
        var src = new int[n]; Array.Fill(src, -1);
        foreach (var (vox, reach) in new (double, double)[] { (0.10, 0.25), (0.25, 0.6) })
        {
            var inv = 1 / vox;
            var reach2 = reach * reach;
            // One representative per voxel: TryAdd in index order keeps the lowest-index coloured
            // point in each cell.
            var rep = new Dictionary<long, int>();
            for (int i = 0; i < n; i++)
                if (r.Colored[i])
                {
                    long k = Key((int)Math.Floor(pts[i].X * inv), (int)Math.Floor(pts[i].Y * inv),
                        (int)Math.Floor(pts[i].Z * inv));
                    rep.TryAdd(k, i);
                }
            // Each iteration writes only its own src[i] and only reads rep, pts and r.Colored, so
            // the parallel loop shares no writes.
            Parallel.For(0, n, i =>
            {
                if (r.Colored[i] || src[i] >= 0) return;
                int cx = (int)Math.Floor(pts[i].X * inv), cy = (int)Math.Floor(pts[i].Y * inv), cz = (int)Math.Floor(pts[i].Z * inv);
                // Starting at reach² accepts only representatives strictly closer than reach; for
                // reach 0.25 the squared limit is 0.0625. Only the 27 cells around the point's own
                // cell are searched.
                double best = reach2; int bi = -1;
                for (int dx = -1; dx <= 1; dx++)
                for (int dy = -1; dy <= 1; dy++)
                for (int dz = -1; dz <= 1; dz++)
                    if (rep.TryGetValue(Key(cx + dx, cy + dy, cz + dz), out int j))
                    {
                        var d = pts[j] - pts[i];
                        var dd = d.Dot(d);
                        if (dd < best) { best = dd; bi = j; }
                    }
                if (bi >= 0) src[i] = bi;
            });
        }
        int painted = 0;
        {
            // Every new colour is gathered before any is written, so each painted point takes its
            // source's colour as it stood before this step.
            var nr = new byte[n]; var ng = new byte[n]; var nb = new byte[n];
            for (int i = 0; i < n; i++)
                if (src[i] >= 0) { nr[i] = r.R[src[i]]; ng[i] = r.G[src[i]]; nb[i] = r.B[src[i]]; }
            for (int i = 0; i < n; i++)
                if (src[i] >= 0) { r.R[i] = nr[i]; r.G[i] = ng[i]; r.B[i] = nb[i]; r.Colored[i] = true; painted++; }
        }
        // An empty cloud returns 0 instead of dividing by zero; 150 painted out of 1000 gives
        // 0.15.
        return n == 0 ? 0 : painted / (double)n;
    }

    /// <summary>
    /// Mean squared 5-point Laplacian of the green channel, taken at every third pixel inside the
    /// central 80% of rows and 60% of columns. The ±1 bounds keep all four neighbours inside the
    /// image. It returns 0 when nothing is sampled.
    /// </summary>
    static double Sharpness(byte[] rgba, int w, int h)
    {
        double acc = 0;
        int cnt = 0;
        for (int y = h / 10 + 1; y < h * 9 / 10 - 1; y += 3)
        for (int x = w / 5 + 1; x < w * 4 / 5 - 1; x += 3)
        {
            // The +1 selects the green byte; ±4 moves one pixel sideways and ±w*4 one row.
            int i = (y * w + x) * 4 + 1;
            int lap = 4 * rgba[i] - rgba[i - 4] - rgba[i + 4] - rgba[i - w * 4] - rgba[i + w * 4];
            acc += lap * (double)lap; cnt++;
        }
        return cnt == 0 ? 0 : acc / cnt;
    }

    /// <summary>
    /// Takes the median of R+G+B sums (0–765) at every fifth pixel of the central half and returns
    /// 384 divided by it. A median of 192 gives 2.0. The floor of 30 caps the result at 12.8, and
    /// an empty sample returns 1.
    /// </summary>
    static double ExposureScale(byte[] rgba, int w, int h)
    {
        var lum = new List<int>();
        for (int y = h / 4; y < h * 3 / 4; y += 5)
        for (int x = w / 4; x < w * 3 / 4; x += 5)
        {
            int i = (y * w + x) * 4;
            lum.Add(rgba[i] + rgba[i + 1] + rgba[i + 2]);
        }
        lum.Sort();
        double m = lum.Count == 0 ? 384 : Math.Max(30, lum[lum.Count / 2]);
        return 384.0 / m;
    }

    // ---- Auto-tune: search the time offset and per-camera rotation that maximise
    // colour agreement between the images. ----
    sealed record Probe(string Cam, double Stamp, byte[] Rgba, int W, int H, double Scale);

    /// <summary>
    /// Returns dt0 and extra0 unchanged with a note when there are fewer than 4 probes, fewer than
    /// 2000 sample points, or fewer than 500 points seen by two images. It also returns them when
    /// the relative gain is below opt.AutoTuneMinGain. Rotations are in degrees, as AddImage
    /// converts them.
    /// </summary>
    static (double Dt, Dictionary<string, Vec3> Extra, string Note) AutoTune(
        IReadOnlyList<Vec3> pts, Trajectory traj, BagReader bag,
        Dictionary<string, FisheyeCamera> cams, List<(BagConnection Conn, string CamName)> camTopics,
        ColorizeOptions opt, double dt0, Dictionary<string, Vec3> extra0)
    {
        var topics = bag.ListTopics();
        var probes = new List<Probe>();
        foreach (var (conn, name) in camTopics)
        {
            int count = topics[conn];
            // Stride between kept messages: 600 messages with 20 wanted per camera keeps every
            // 30th. The Max calls guard against zero.
            int every = Math.Max(1, count / Math.Max(1, opt.AutoTuneImagesPerCamera));
            int idx = 0;
            foreach (var m in bag.ReadMessages(c => c.Id == conn.Id, true))
            {
                if (idx++ % every != 0) continue;
                var c = CompressedImageMsg.Parse(m.Data);
                // Decoding at quarter scale keeps probes small; Engine rescales calibration pixels
                // by the decoded size, so any size works.
                using var bm = DecodeJpeg(c.Data, 0.25f);
                if (bm == null) continue;
                var (rgba, bw, bh) = (bm.Bytes, bm.Width, bm.Height);
                // The stored scale is passed to AddImage as valueScale, which brings probes of
                // different exposure to a similar brightness before they are compared.
                probes.Add(new Probe(name, c.StampSec, rgba, bw, bh, ExposureScale(rgba, bw, bh)));
            }
        }
        if (probes.Count < 4) return (dt0, extra0, "AutoTune skipped: too few images.");

        // Camera positions at the starting offset; they are used only to choose sample points.
        var probeSet = probes.Select(p => traj.PoseAt(p.Stamp + dt0).Translation).ToList();
        // The fixed seed makes the sample the same on every run.
        var rnd = new Random(1);
        var sample = new List<Vec3>(); // points within camera reach: where colour exists and matters
        // Draws at most three times the point count, with replacement, so duplicates are possible.
        // It keeps points whose nearest camera position is strictly between 0.8 and 12 away.
        for (int tries = 0; tries < pts.Count * 3 && sample.Count < opt.AutoTunePoints; tries++)
        {
            var p = pts[rnd.Next(pts.Count)];
            double dmin = double.MaxValue;
            foreach (var t in probeSet) dmin = Math.Min(dmin, (p - t).Norm);
            if (dmin > 0.8 && dmin < 12) sample.Add(p);
        }
        if (sample.Count < 2000) return (dt0, extra0, "AutoTune skipped: too few points near the images.");

        var engine = new Engine(sample, opt, 16);
        var names = camTopics.Select(x => x.CamName).Distinct().ToList();

        // Coordinate descent over the time offset and the per-camera rotation, with shrinking steps.
        double bestDt = dt0;
        var bestEx = extra0.ToDictionary(k => k.Key, k => k.Value);
        // Projects every probe into a fresh variance Accum. For each point seen by at least two
        // images, it takes the RMS of the per-channel standard deviations and averages these.
        // Channel variances of 100, 49 and 16 give sqrt(165/3) ≈ 7.4. U1 and U2 hold unweighted
        // sums, so each image counts equally.
        double cost(double dt, Dictionary<string, Vec3> ex)
        {
            var acc = new Accum(engine.N, variance: true);
            foreach (var p in probes)
                engine.AddImage(cams[p.Cam], opt.Layouts[p.Cam], p.Rgba, p.W, p.H,
                    traj.PoseAt(p.Stamp + dt), ex[p.Cam], acc, 1.0, p.Scale);
            double spread = 0; int cnt = 0;
            for (int v = 0; v < engine.N; v++)
            {
                int c = acc.Cnt![v];
                if (c < 2) continue;
                double var = 0;
                for (int ch = 0; ch < 3; ch++)
                {
                    double m = acc.U1![v * 3 + ch] / c;
                    // The Max(0, …) drops small negative variances that float rounding can
                    // produce.
                    var += Math.Max(0, acc.U2![v * 3 + ch] / c - m * m);
                }
                spread += Math.Min(Math.Sqrt(var / 3), 25); // luma-agnostic; cap kills outliers
                cnt++;
            }
            // MaxValue marks a try as unusable, so it never wins the comparison in the search.
            return cnt < 500 ? double.MaxValue : spread / cnt;
        }

        // The cost at the starting values is the first best and the baseline for the gain.
        double best = cost(bestDt, bestEx);
        double initial = best;
        if (best == double.MaxValue)
            return (dt0, extra0, "AutoTune skipped: too few points seen by two or more images.");

        // Dimension 0 is dt; each later dimension d is axis (d-1)%3 of camera (d-1)/3 in names
        // order. With two cameras there are 7 dimensions, and dimension 5 is the Y axis of the
        // second camera.
        int dims = 1 + names.Count * 3;
        // Three passes give dt steps of 0.06, 0.03 and 0.015, and rotation steps of 1.5°, 0.75°
        // and 0.375°.
        foreach (var scale in new[] { 1.0, 0.5, 0.25 })
        {
            for (int dim = 0; dim < dims; dim++)
            {
                // dt moves in 0.06 s steps, rotation axes in 1.5° steps, both scaled per pass.
                double step = dim == 0 ? 0.06 * scale : 1.5 * scale;
                double cur = dim == 0 ? bestDt : GetAxis(bestEx[names[(dim - 1) / 3]], (dim - 1) % 3);
                double bestVal = best, bestVal2 = cur;
                // Tries ±1 and ±2 steps around the current best, changing one coordinate at a
                // time. An accepted change takes effect at once, so later dimensions search from
                // it.
                for (int k = -2; k <= 2; k++)
                {
                    if (k == 0) continue;
                    double v = cur + k * step;
                    if (dim == 0 ? Math.Abs(v) > 0.3 : Math.Abs(v) > 6.0) continue; // physical limits
                    double dt = bestDt;
                    // Each try is built in its own dictionary so that bestEx changes only after a
                    // try wins.
                    var ex = bestEx.ToDictionary(a => a.Key, a => a.Value);
                    if (dim == 0) dt = v;
                    else ex[names[(dim - 1) / 3]] = SetAxis(ex[names[(dim - 1) / 3]], (dim - 1) % 3, v);
                    double c = cost(dt, ex);
                    if (c < bestVal) { bestVal = c; bestVal2 = v; }
                }
                if (bestVal < best) // keep only real improvements
                {
                    best = bestVal;
                    if (dim == 0) bestDt = bestVal2;
                    else bestEx[names[(dim - 1) / 3]] = SetAxis(bestEx[names[(dim - 1) / 3]], (dim - 1) % 3, bestVal2);
                }
            }
        }

        // Relative improvement: an initial cost of 20 that drops to 15 gives 0.25.
        double gain = (initial - best) / initial;
        string note = $"dt {bestDt:+0.000;-0.000} s, " + string.Join(", ",
            names.Select(c => $"{c} rot ({bestEx[c].X:F1}, {bestEx[c].Y:F1}, {bestEx[c].Z:F1})°"));
        if (gain >= opt.AutoTuneMinGain)
            return (bestDt, bestEx, $"AutoTune: colour disagreement {initial:F1} -> {best:F1} (-{gain:P0}) on {probes.Count} images / {engine.N} points; APPLIED: {note}");
        return (dt0, extra0,
            $"AutoTune: best candidate improves the colour agreement only by {gain:P1} ({initial:F1} -> {best:F1}; candidate {note}): not applied");
    }

    /// <summary>
    /// Axis 0 is X, 1 is Y and any other value is Z. SetAxis sets that component of v and returns
    /// v.
    /// </summary>
    static double GetAxis(Vec3 v, int a) => a == 0 ? v.X : a == 1 ? v.Y : v.Z;
    static Vec3 SetAxis(Vec3 v, int a, double val) { if (a == 0) v.X = val; else if (a == 1) v.Y = val; else v.Z = val; return v; }

    /// <summary>
    /// Decodes to opaque RGBA8888 at the codec's nearest size for the given scale. It returns null
    /// when no codec is created or decoding fails; a bitmap with IncompleteInput is still returned.
    /// The caller owns and disposes the result.
    /// </summary>
    static SKBitmap? DecodeJpeg(byte[] data, float scale)
    {
        using var codec = SKCodec.Create(SKData.CreateCopy(data));
        if (codec == null) return null;
        var size = codec.GetScaledDimensions(scale);
        var info = new SKImageInfo(size.Width, size.Height, SKColorType.Rgba8888, SKAlphaType.Opaque);
        var bmp = new SKBitmap(info);
        var res = codec.GetPixels(info, bmp.GetPixels());
        if (res != SKCodecResult.Success && res != SKCodecResult.IncompleteInput)
        {
            bmp.Dispose();
            return null;
        }
        return bmp;
    }

    // ---- Projection and accumulation ----

    internal sealed class Engine
    {
        /// <summary>
        /// Per-point arrays: _u/_v are the projected pixel in calibration space, _dist the distance
        /// from the camera, _theta the angle off the optical axis, and _ok whether the point passed
        /// projection for the current image.
        /// </summary>
        public readonly int N;
        readonly double[] _x, _y, _z;
        readonly float[] _u, _v, _dist, _theta;
        readonly bool[] _ok;
        readonly ColorizeOptions _o;
        /// <summary>
        /// _cell is the depth-grid cell size in pixels. _zbuf holds the nearest distance per cell
        /// and _zfilt its 3×3 minimum, both laid out with row stride _gw.
        /// </summary>
        readonly int _cell, _gw, _gh;
        readonly float[] _zbuf, _zfilt;

        /// <summary>
        /// Per-point times, read only when AddImage receives a gate.
        /// </summary>
        public void SetTimes(double[] t) => _tp = t;
        double[]? _tp;

        public Engine(IReadOnlyList<Vec3> pts, ColorizeOptions o, int cellPx)
        {
            _o = o;
            N = pts.Count;
            _x = new double[N]; _y = new double[N]; _z = new double[N];
            for (int i = 0; i < N; i++) { _x[i] = pts[i].X; _y[i] = pts[i].Y; _z[i] = pts[i].Z; }
            _u = new float[N]; _v = new float[N]; _dist = new float[N]; _theta = new float[N];
            _ok = new bool[N];
            // Depth buffer sized for full 4000-px-wide output at any cell of 2 px or more.
            _cell = Math.Max(2, cellPx); _gw = (4000 / _cell) + 1; _gh = (4000 / _cell) + 1;
            _zbuf = new float[_gw * _gh]; _zfilt = new float[_gw * _gh];
        }

        /// <summary>
        /// Builds one 3×4 world-to-pixel matrix, projects points in [lo, hi), builds the depth grid
        /// unless gated, then samples colour. Samples go to top when given, otherwise to acc, which
        /// must then be non-null. gains needs at least six entries. When gated, points farther than
        /// half from tSel in time are skipped, and _zfilt keeps its contents from the last ungated
        /// call.
        /// </summary>
        public void AddImage(FisheyeCamera cam, ImageLayout layout, byte[] rgba, int bw, int bh,
            Pose pose, Vec3 extraDeg, Accum? acc, double imgWeight, double valueScale = 1.0,
            TopK? top = null, double[]? gains = null,
            (int lo, int hi, double tSel, double half)? gate = null)
        {
            bool land = bw >= bh;
            double s = land ? bw / 4000.0 : bw / 3000.0;
            var (calW, calH) = LayoutInfo.CalSize(layout, land);
            int gw = calW / _cell + 1, gh = calH / _cell + 1;
            var T = pose.Inverse; // world -> camera
            var T0 = new[] { T.R00, T.R01, T.R02, T.R10, T.R11, T.R12, T.R20, T.R21, T.R22 };
            var T0t = new[] { T.Tx, T.Ty, T.Tz };
            var ex = Pose.FromRotationVector(extraDeg.X * Math.PI / 180, extraDeg.Y * Math.PI / 180,
                extraDeg.Z * Math.PI / 180, 0, 0, 0);
            var EX = new[] { ex.R00, ex.R01, ex.R02, ex.R10, ex.R11, ex.R12, ex.R20, ex.R21, ex.R22 };
            // The matrix is R = EX·Rcl and t = EX·Tcl, then M = [R·T0 | R·T0t + t]. The extra
            // rotation is applied last, in the camera frame.
            var M = new double[12]; // 3x4 : world -> raw image pixels
            {
                var R = new double[9]; var t = new double[3];
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                        R[i * 3 + j] = EX[i * 3] * cam.Rcl[j] + EX[i * 3 + 1] * cam.Rcl[3 + j] + EX[i * 3 + 2] * cam.Rcl[6 + j];
                    t[i] = EX[i * 3] * cam.Tcl[0] + EX[i * 3 + 1] * cam.Tcl[1] + EX[i * 3 + 2] * cam.Tcl[2];
                }
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                        M[i * 4 + j] = R[i * 3] * T0[j] + R[i * 3 + 1] * T0[3 + j] + R[i * 3 + 2] * T0[6 + j];
                    M[i * 4 + 3] = R[i * 3] * T0t[0] + R[i * 3 + 1] * T0t[1] + R[i * 3 + 2] * T0t[2] + t[i];
                }
            }
            // The cosLimit pre-test rejects points whose angle exceeds 180° − MaxThetaDeg before
            // the exact atan2 test below.
            double maxTheta = _o.MaxThetaDeg * Math.PI / 180.0, maxRange = _o.MaxRangeM;
            double cosLimit = Math.Cos(maxTheta);
            int lo = 0, hi2 = N;
            bool gated = gate != null && _tp != null;
            if (gated) { lo = gate!.Value.lo; hi2 = gate.Value.hi; Array.Clear(_ok); }

            void Part(int i)
            {
                if (gated && Math.Abs(_tp![i] - gate!.Value.tSel) > gate.Value.half)
                {
                    _ok[i] = false;
                    return;
                }
                // World -> camera (R, then extrinsics), and project (fused affine + div).
                double a = M[0] * _x[i] + M[1] * _y[i] + M[2] * _z[i] + M[3];
                double b = M[4] * _x[i] + M[5] * _y[i] + M[6] * _z[i] + M[7];
                double c = M[8] * _x[i] + M[9] * _y[i] + M[10] * _z[i] + M[11];
                double dist = Math.Sqrt(a * a + b * b + c * c);
                _ok[i] = false;
                if (dist < 0.3 || dist > maxRange || c < -cosLimit * dist) return;
                double r = Math.Sqrt(a * a + b * b);
                double theta = Math.Atan2(r, c);
                if (theta >= maxTheta) return;
                double th2 = theta * theta;
                // Fisheye model: distorted angle θ(1 + K1θ² + K2θ⁴ + K3θ⁶ + K4θ⁸) is scaled along
                // the (a, b) direction. m0 is 0 on the axis to avoid dividing by zero, which
                // places the point at (Cx, Cy).
                double k = theta * (1 + cam.K1 * th2 + cam.K2 * th2 * th2 + cam.K3 * th2 * th2 * th2 + cam.K4 * th2 * th2 * th2 * th2);
                double m0 = r > 1e-12 ? k / r : 0;
                var u = cam.Fx * a * m0 + cam.Cx;
                var v = cam.Fy * b * m0 + cam.Cy;
                // The margin keeps the projected pixel away from the calibration frame's border.
                if (u < 1 || u >= calW - 2 || v < 1 || v >= calH - 2) return;
                _u[i] = (float)u; _v[i] = (float)v; _dist[i] = (float)dist; _theta[i] = (float)theta;
                _ok[i] = true;
            }
            // Parallel only from 100 000 points; each index writes only its own array entries.
            if (hi2 - lo >= 100_000) Parallel.For(lo, hi2, Part);
            else for (int i = lo; i < hi2; i++) Part(i);

            if (!gated)
            {
                // Keeps the nearest distance per cell, then takes a 3×3 minimum so points just
                // beside a near surface are also tested against it. With cells of 16, u = 100 and
                // v = 50 map to row 3, column 6.
                Array.Fill(_zbuf, float.PositiveInfinity);
                for (int i = 0; i < N; i++)
                    if (_ok[i])
                    {
                        int cell = (int)(_v[i] / _cell) * _gw + (int)(_u[i] / _cell);
                        if (_dist[i] < _zbuf[cell]) _zbuf[cell] = _dist[i];
                    }
                for (int gy = 0; gy < gh; gy++)
                    for (int gx = 0; gx < gw; gx++)
                    {
                        float mn = float.PositiveInfinity;
                        for (int oy = -1; oy <= 1; oy++)
                            for (int ox = -1; ox <= 1; ox++)
                            {
                                int yy = gy + oy, xx = gx + ox;
                                if (yy >= 0 && yy < gh && xx >= 0 && xx < gw) mn = Math.Min(mn, _zbuf[yy * _gw + xx]);
                            }
                        _zfilt[gy * _gw + gx] = mn;
                    }
            }

            double qp = _o.QualityPower;
            void Sample(int i)
            {
                if (!_ok[i]) return;
                int cell = (int)(_v[i] / _cell) * _gw + (int)(_u[i] / _cell);
                float nb = _zfilt[cell];
                // Occlusion test: with a nearest neighbour distance of 4.0, points beyond 5.0 are
                // dropped. Cells with no point hold infinity and pass.
                if (nb > 0 && _dist[i] > 1.25f * nb) return;
                // Bilinear sample -> calibration is a fisheye crop at 4000x3000.
                double fu = _u[i] * (bw - 1) / (calW - 1.0), fv = _v[i] * (bh - 1) / (calH - 1.0);
                int x0 = (int)fu, y0 = (int)fv;
                int x1 = x0 + 1 < bw ? x0 + 1 : x0, y1 = y0 + 1 < bh ? y0 + 1 : y0;
                double wx = fu - x0, wy = fv - y0;
                int ba = (y0 * bw + x0) * 4, bb = (y0 * bw + x1) * 4;
                int bc = (y1 * bw + x0) * 4, bd = (y1 * bw + x1) * 4;
                double a00 = (1 - wx) * (1 - wy), a10 = wx * (1 - wy), a01 = (1 - wx) * wy, a11 = wx * wy;
                // All four alpha bytes must be 255, which sum to 1020.
                if (rgba[ba + 3] + rgba[bb + 3] + rgba[bc + 3] + rgba[bd + 3] < 1020) return; // mask / thick edge
                // RGBA (the decoders ask for Rgba8888), with vignette + exposure corrections baked in.
                double tr = rgba[ba] * a00 + rgba[bb] * a10 + rgba[bc] * a01 + rgba[bd] * a11;
                double tg = rgba[ba + 1] * a00 + rgba[bb + 1] * a10 + rgba[bc + 1] * a01 + rgba[bd + 1] * a11;
                double tb = rgba[ba + 2] * a00 + rgba[bb + 2] * a10 + rgba[bc + 2] * a01 + rgba[bd + 2] * a11;
                if (valueScale != 1.0) { tr *= valueScale; tg *= valueScale; tb *= valueScale; }
                // The vignette polynomial uses powers 1, 2, 4, 5, 6 and 7 of θ√2. Colours are
                // divided by it only when it is above 0.05.
                double ph2 = _theta[i] * Math.Sqrt(2);
                double ph4 = ph2 * ph2, ph8 = ph4 * ph4, ph10 = ph8 * ph2;
                double vig = 1 + cam.C1 * ph2 + cam.C2 * ph4 + cam.C3 * ph8 + cam.C4 * ph10 + cam.C5 * ph10 * ph2 + cam.C6 * ph10 * ph4;
                if (vig > 0.05) { double gainv = 1 / vig; tr *= gainv; tg *= gainv; tb *= gainv; }
                // Cross-camera gains (reference level 160 in this camera's 4000x3000 space).
                if (gains != null)
                {
                    // w1 falls from 1 at omega ≤ 8 to 0 at omega ≥ 18, and wr ramps across the
                    // image. At mid-image, wr = (0.5 + 1.8 − 1.45)/1.6 ≈ 0.53. With gains[0] =
                    // 1.2, wr = 0.5 and w1 = 1, gr = 1/1.1, so red 200 becomes 196.4.
                    double omega = Math.Atan2(Math.Sqrt(gains[4] * gains[4] + gains[5] * gains[5]),
                        Math.Sqrt(gains[1] * gains[1] + gains[2] * gains[2] + gains[3] * gains[3]));
                    double w1 = 1 - Math.Clamp((omega - 8.0) / 10.0, 0.0, 1.0);
                    double wr = Math.Clamp((_u[i] / calW + 1.8 - 2.9 * _v[i] / calH) / 1.6, 0.0, 1.0);
                    double gr = 1 / (1 + (gains[0] - 1) * wr * w1);
                    double gg = 1 / (1 + (gains[1] - 1) * wr * w1);
                    double gb = 1 / (1 + (gains[2] - 1) * wr * w1);
                    if (gr != 1) tr = 160 + (tr - 160) * gr;
                    if (gg != 1) tg = 160 + (tg - 160) * gg;
                    if (gb != 1) tb = 160 + (tb - 160) * gb;
                }
                // Skips pixels whose channels all lie within 1 of the smallest. The smallest
                // channel, clamped to 1–254 and raised to QualityPower, is the weight: q = 100
                // with power 2 gives 10 000.
                double q = Math.Min(tr, Math.Min(tg, tb));
                if (Math.Abs(tr - q) < 1 && Math.Abs(tg - q) < 1 && Math.Abs(tb - q) < 1) return; // colourless
                byte rr = (byte)Math.Clamp(tr + 0.5, 0, 255), gg2 = (byte)Math.Clamp(tg + 0.5, 0, 255), bb2 = (byte)Math.Clamp(tb + 0.5, 0, 255);
                if (top != null) top.Add(i, (float)Math.Pow(Math.Clamp(q, 1.0, 254.0), qp), rr, gg2, bb2);
                else
                {
                    double w = Math.Pow(Math.Clamp(q, 1.0, 254.0), qp) * imgWeight;
                    if (w <= 0) return;
                    int syi = i * 3;
                    // Writes touch only entries of point i, so the parallel Sample loop has no
                    // shared writes.
                    acc!.S[syi] += (float)(rr * w); acc.S[syi + 1] += (float)(gg2 * w); acc.S[syi + 2] += (float)(bb2 * w);
                    acc.W[i] += (float)w;
                    if (acc.U1 != null)
                    {
                        acc.U1[syi] += rr; acc.U1[syi + 1] += gg2; acc.U1[syi + 2] += bb2;
                        acc.U2![syi] += (float)rr * rr; acc.U2[syi + 1] += (float)gg2 * gg2; acc.U2[syi + 2] += (float)bb2 * bb2;
                        acc.Cnt![i]++;
                    }
                }
            }
            if (hi2 - lo >= 100_000) Parallel.For(lo, hi2, Sample);
            else for (int i = lo; i < hi2; i++) Sample(i);
        }
    }

    private readonly record struct Img(double Stamp, byte[] Rgba, int W, int H, double Sharp);

    // ---- Per-point best-K colour candidates with robust median blending ----
    internal sealed class TopK
    {
        public readonly float[] Q;   // [n*K] quality scores (0 = empty)
        public readonly byte[] C;    // [n*K*3] candidate colours, RGB
        public readonly byte[] N;    // [n] candidates held (at most K)
        public readonly int K;
        /// <summary>
        /// N is a byte, so the candidate count per point is held in one byte.
        /// </summary>
        public TopK(int n, int k) { K = k; Q = new float[(long)n * k]; C = new byte[(long)n * k * 3]; N = new byte[n]; }
        /// <summary>
        /// Fills empty slots first. When all are full, it replaces the lowest-quality slot only if
        /// q is strictly greater: with Q {5, 2, 7} and q 3, slot 1 is replaced.
        /// </summary>
        public void Add(int i, float q, byte r, byte g, byte b)
        {
            long o = (long)i * K;
            int c = N[i];
            if (c < K)
            {
                Q[o + c] = q; long co = (o + c) * 3; C[co] = r; C[co + 1] = g; C[co + 2] = b;
                N[i] = (byte)(c + 1);
                return;
            }
            int mi = 0; float mq = Q[o];
            for (int t = 1; t < K; t++) if (Q[o + t] < mq) { mq = Q[o + t]; mi = t; }
            if (q > mq)
            {
                Q[o + mi] = q; long co = (o + mi) * 3; C[co] = r; C[co + 1] = g; C[co + 2] = b;
            }
        }
        /// <summary>Best-quality candidate; with three or more candidates it is kept only if its mean
        /// channel difference to the per-channel median is within <paramref name="guard"/>, otherwise
        /// the median is used.</summary>
        public void BestOrMedian(int i, double guard, Span<double> rgb)
        {
            // With candidates (200,10,10), (100,100,100) and (110,100,90), where the first is
            // best, the median is (110,100,90). The mean difference is 86.7, so any guard below
            // that returns the median. Fewer than three candidates return the best slot unchecked.
            long o = (long)i * K;
            int c = N[i], mi = 0;
            float mq = Q[o];
            for (int t = 1; t < c; t++) if (Q[o + t] > mq) { mq = Q[o + t]; mi = t; }
            if (c < 3) { long co = (o + mi) * 3; rgb[0] = C[co]; rgb[1] = C[co + 1]; rgb[2] = C[co + 2]; return; }
            Median(i, rgb);
            long bo = (o + mi) * 3;
            double d = (Math.Abs(C[bo] - rgb[0]) + Math.Abs(C[bo + 1] - rgb[1]) + Math.Abs(C[bo + 2] - rgb[2])) / 3.0;
            if (d <= guard) { rgb[0] = C[bo]; rgb[1] = C[bo + 1]; rgb[2] = C[bo + 2]; }
        }
        /// <summary>
        /// Medians each channel separately; an even count averages the middle two, so 120, 130, 150
        /// and 160 give 140.
        /// </summary>
        public void Median(int i, Span<double> rgb)
        {
            int c = N[i];
            long o = (long)i * K * 3;
            Span<int> tmp = stackalloc int[32];
            for (int ch = 0; ch < 3; ch++)
            {
                for (int t = 0; t < c; t++) tmp[t] = C[o + t * 3 + ch];
                var s = tmp[..c]; s.Sort();
                rgb[ch] = (c % 2 == 1) ? s[c / 2] : 0.5 * (s[c / 2 - 1] + s[c / 2]);
            }
        }
    }

    // ---- Spatial hashing ----
    internal static long Key(int x, int y, int z) => ((long)(x + (1 << 20)) << 42) | ((long)(y + (1 << 20)) << 21) | (long)(z + (1 << 20));

    /// <summary>
    /// S holds weighted RGB sums and W the total weight per point. U1, U2 and Cnt exist only when
    /// variance is true and hold unweighted sums, squares and image counts.
    /// </summary>
    internal sealed class Accum
    {
        public readonly float[] S, W;
        public readonly float[]? U1, U2; // per-channel sums / sums of squares
        public readonly ushort[]? Cnt;   // images contributing per point
        public Accum(int n, bool variance)
        {
            S = new float[n * 3]; W = new float[n];
            if (variance) { U1 = new float[n * 3]; U2 = new float[n * 3]; Cnt = new ushort[n]; }
        }
    }
}
