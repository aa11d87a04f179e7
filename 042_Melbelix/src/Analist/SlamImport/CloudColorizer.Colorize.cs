namespace Melbelix.SlamImport;

public static partial class CloudColorizer
{
    /// <summary>Colours the points from the compressed images of the calibrated cameras in the
    /// image bag: layout per camera (operator's or detected), image time offset, camera balance and
    /// optional auto-tune first; then every used image is projected onto the cloud and the candidate
    /// colours per point are fused; last white balance, tone and the optional fill.
    /// The result is parallel to <paramref name="pts"/>.</summary>
    public static ColorizeResult Colorize(IReadOnlyList<Vec3> pts, Trajectory traj, ColorizeOptions opt, IProgress<double>? progress = null)
    {
        var log = opt.Log;
        int n = pts.Count;
        var res = new ColorizeResult { R = new byte[n], G = new byte[n], B = new byte[n], Colored = new bool[n] };
        var cams = CameraCalibration.Load(opt.CalibrationPath);
        string? model = CameraCalibration.LoadModel(opt.CalibrationPath);
        using var bag = new BagReader(opt.ImageBagPath);
        var topics = bag.ListTopics();
        // One compressed topic per calibrated camera, matched by the camera name anywhere in the topic (as PhotoLocator).
        var camTopics = topics.Keys.Where(c => c.MessageType.EndsWith("CompressedImage"))
            .Select(c => (Conn: c, CamName: cams.Keys.FirstOrDefault(k => c.Topic.Contains(k, StringComparison.OrdinalIgnoreCase))))
            .Where(x => x.CamName != null)
            .Select(x => (x.Conn, CamName: x.CamName!))
            .ToList();
        if (camTopics.Count == 0 || n == 0 || traj.Count == 0)
        {
            log?.Invoke("Colour: no CompressedImage topic matching the cameras of the calibration, or no points: nothing coloured.");
            return res;
        }

        double dt = opt.TimeOffsetSec;
        var undetected = camTopics.Where(x => !opt.Layouts.ContainsKey(x.CamName)).ToList();
        ColorProbes? probes = undetected.Count > 0 || opt.AutoTimeOffset || opt.BalanceCameras
            ? ColorProbes.Build(pts, traj, bag, camTopics, opt, dt)
            : null;
        if (undetected.Count > 0)
        {
            var found = probes != null
                ? CameraLayoutDetector.Detect(probes, traj, cams, undetected, dt, model, log)
                : CameraLayoutDetector.Detect(pts, traj, bag, cams, undetected, dt, model, log);
            foreach (var kv in found) opt.Layouts[kv.Key] = kv.Value;
        }
        if (opt.AutoTimeOffset && probes != null)
            dt = CameraLayoutDetector.EstimateTimeOffset(probes, cams, opt.Layouts, traj, dt, opt, log);
        var balance = opt.BalanceCameras && probes != null
            ? CameraLayoutDetector.Balance(probes, cams, opt.Layouts, traj, dt, log)
            : null;

        var extra = camTopics.Select(x => x.CamName).Distinct()
            .ToDictionary(c => c, c => opt.ExtraRotationDeg.TryGetValue(c, out var v) ? v : new Vec3(0, 0, 0));
        if (opt.AutoTune)
        {
            (dt, extra, res.TuneSummary) = AutoTune(pts, traj, bag, cams, camTopics, opt, dt, extra);
            log?.Invoke(res.TuneSummary);
        }
        // The offset found is handed on (the photo step reads it back).
        opt.TimeOffsetSec = dt;

        // Time gate: each image colours first the points captured within WindowSeconds of it; the
        // ungated pass before it builds the depth buffer and a fallback colour for the rest.
        bool gated = opt.Mode == ColorMode.TimeGated && opt.PointTimes != null && opt.PointTimes.Length == n;
        var engine = new Engine(pts, opt, opt.ZBufferCellPx);
        double[] runMax = Array.Empty<double>(), sufMin = Array.Empty<double>();
        if (gated)
        {
            var t = opt.PointTimes!;
            engine.SetTimes(t);
            // Point times are only nearly sorted (frame by frame): running max from the start and
            // running min from the end are sorted, so the index range of a window is found by bisection.
            runMax = new double[n]; sufMin = new double[n];
            for (int i = 0; i < n; i++) runMax[i] = i == 0 ? t[0] : Math.Max(runMax[i - 1], t[i]);
            for (int i = n - 1; i >= 0; i--) sufMin[i] = i == n - 1 ? t[i] : Math.Min(sufMin[i + 1], t[i]);
        }
        var top = new TopK(n, Math.Clamp(opt.FusionViews, 1, 32));
        var fallback = gated ? new Accum(n, false) : null;

        int total = Math.Max(1, camTopics.Sum(x => topics[x.Conn])), seen = 0;
        foreach (var (conn, cam) in camTopics)
        {
            var fc = cams[cam];
            var layout = opt.Layouts[cam];
            double[]? gain = balance != null && balance.TryGetValue(cam, out var g) ? g : null;

            void Project(Img img)
            {
                var pose = traj.PoseAt(img.Stamp + dt);
                if (gain != null)
                    for (int p = 0; p < img.Rgba.Length; p += 4)
                        for (int ch = 0; ch < 3; ch++)
                            img.Rgba[p + ch] = (byte)Math.Clamp(img.Rgba[p + ch] * gain[ch] + 0.5, 0, 255);
                double scale = ExposureScale(img.Rgba, img.W, img.H);
                if (gated)
                {
                    engine.AddImage(fc, layout, img.Rgba, img.W, img.H, pose, extra[cam], fallback, 1.0, scale);
                    double tSel = img.Stamp + dt, half = opt.WindowSeconds;
                    int lo = LowerBound(runMax, tSel - half);
                    int hi = UpperBoundLE(sufMin, tSel + half);
                    if (hi > lo)
                        engine.AddImage(fc, layout, img.Rgba, img.W, img.H, pose, extra[cam], null, 1.0, scale, top, null, (lo, hi, tSel, half));
                }
                else
                    engine.AddImage(fc, layout, img.Rgba, img.W, img.H, pose, extra[cam], null, 1.0, scale, top);
                res.ImagesUsed++;
            }

            // With SelectSharpImages, images taken from nearly the same place (within WindowMeters,
            // WindowDegrees and TimeWindowSec of the first of the group) form a group, and only its
            // sharpest image is used.
            Img? held = null;
            Pose groupPose = Pose.Identity;
            double groupTime = 0;
            foreach (var m in bag.ReadMessages(c => c.Id == conn.Id, true))
            {
                opt.Cancel.ThrowIfCancellationRequested();
                progress?.Report(0.9 * seen++ / total);
                var cm = CompressedImageMsg.Parse(m.Data);
                res.ImagesSeen++;
                double tImg = cm.StampSec + dt;
                // Outside the trajectory the pose would be the clamped end pose: the image is not used.
                if (tImg < traj.StartTime || tImg > traj.EndTime) continue;
                using var bm = DecodeJpeg(cm.Data, opt.DecodeScale);
                if (bm == null) continue;
                var rgba = bm.Bytes;
                var img = new Img(cm.StampSec, rgba, bm.Width, bm.Height, opt.SelectSharpImages ? Sharpness(rgba, bm.Width, bm.Height) : 0);
                if (!opt.SelectSharpImages) { Project(img); continue; }
                var pose = traj.PoseAt(tImg);
                if (held is Img h && (pose.Translation - groupPose.Translation).Norm <= opt.WindowMeters
                    && groupPose.RotationAngleTo(pose) * 180 / Math.PI <= opt.WindowDegrees
                    && tImg - groupTime <= opt.TimeWindowSec)
                {
                    if (img.Sharp > h.Sharp) held = img;
                    continue;
                }
                if (held is Img done) Project(done);
                held = img; groupPose = pose; groupTime = tImg;
            }
            if (held is Img last) Project(last);
        }

        // Fusion of the candidates: per-channel median, or the best view when it agrees with the median.
        var rgb = new double[3];
        int direct = 0;
        for (int i = 0; i < n; i++)
        {
            if (top.N[i] > 0)
            {
                if (opt.Fusion == FusionMode.Best) top.BestOrMedian(i, opt.BestViewGuard, rgb);
                else top.Median(i, rgb);
            }
            else if (fallback != null && fallback.W[i] > 0)
            {
                for (int ch = 0; ch < 3; ch++) rgb[ch] = fallback.S[i * 3 + ch] / fallback.W[i];
            }
            else continue;
            res.R[i] = (byte)Math.Clamp(rgb[0] + 0.5, 0, 255);
            res.G[i] = (byte)Math.Clamp(rgb[1] + 0.5, 0, 255);
            res.B[i] = (byte)Math.Clamp(rgb[2] + 0.5, 0, 255);
            res.Colored[i] = true;
            direct++;
        }

        if (direct > 0)
        {
            // Grey-world white balance: the mean of each channel over the coloured points is brought
            // towards the common mean, by at most 25 % either way, so a scene of one dominant colour keeps it.
            double[] wb = { 1, 1, 1 };
            if (opt.WhiteBalance)
            {
                double sr = 0, sg = 0, sb = 0;
                for (int i = 0; i < n; i++) if (res.Colored[i]) { sr += res.R[i]; sg += res.G[i]; sb += res.B[i]; }
                double mean = (sr + sg + sb) / 3;
                wb = new[] { sr, sg, sb }.Select(v => Math.Clamp(mean / Math.Max(1, v), 0.8, 1.25)).ToArray();
            }
            ToneParams tone = default;
            if (opt.ToneChoice != ToneMode.RayStudio)
            {
                var lum = new List<double>();
                for (int i = 0; i < n; i++)
                    if (res.Colored[i]) lum.Add(Math.Min(255, (res.R[i] * wb[0] + res.G[i] * wb[1] + res.B[i] * wb[2]) / 3));
                lum.Sort();
                tone = ToneMapper.Fit(lum, opt.Tone);
            }
            for (int i = 0; i < n; i++)
            {
                if (!res.Colored[i]) continue;
                double r = Math.Min(255, res.R[i] * wb[0]), gg = Math.Min(255, res.G[i] * wb[1]), b = Math.Min(255, res.B[i] * wb[2]);
                if (opt.ToneChoice == ToneMode.RayStudio)
                {
                    r = TonePresets.Apply(0, r); gg = TonePresets.Apply(1, gg); b = TonePresets.Apply(2, b);
                }
                else ToneMapper.Apply(ref r, ref gg, ref b, tone);
                res.R[i] = (byte)Math.Clamp(r + 0.5, 0, 255);
                res.G[i] = (byte)Math.Clamp(gg + 0.5, 0, 255);
                res.B[i] = (byte)Math.Clamp(b + 0.5, 0, 255);
            }
        }
        res.ColoredFraction = n == 0 ? 0 : direct / (double)n;
        if (opt.FillUncolored && direct > 0) res.FilledFraction = Fill(pts, res);
        progress?.Report(1.0);
        return res;

        // First index whose value is >= x (a is sorted ascending).
        static int LowerBound(double[] a, double x)
        {
            int l = 0, h = a.Length;
            while (l < h) { int mid = (l + h) >> 1; if (a[mid] < x) l = mid + 1; else h = mid; }
            return l;
        }
        // One past the last index whose value is <= x.
        static int UpperBoundLE(double[] a, double x)
        {
            int l = 0, h = a.Length;
            while (l < h) { int mid = (l + h) >> 1; if (a[mid] <= x) l = mid + 1; else h = mid; }
            return l;
        }
    }
}
