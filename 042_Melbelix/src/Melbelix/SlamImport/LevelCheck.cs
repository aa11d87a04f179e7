namespace Melbelix.SlamImport;

/// <summary>
/// Is the sled actually level? There are two independent measurements: the mean gravity direction from the IMU,
/// and the tilt of the dominant horizontal plane in the cloud. If one disagrees with the other, that is itself a finding.
/// </summary>
public sealed record LevelReport(
    Vec3? UpImu, double TiltImuDeg, int ImuSamples, double ImuSeconds,
    Vec3? UpPlane, double TiltPlaneDeg, double PlaneFraction);

public static class LevelCheck {
    /// <summary>
    /// Mean specific force over the recording, rotated into the trajectory frame at each sample's time.
    /// Linear acceleration during a recording averages to near zero, so this gives the gravity direction
    /// in the world frame.
    /// </summary>
    public static LevelReport Measure(ImuSamples? imu, Trajectory traj, IReadOnlyList<Vec3> pts) {
        Vec3? up = null;
        double tilt = double.NaN, secs = 0;
        int n = 0;
        if (imu != null && traj.Count > 1) {
            // Gravity spends most of the recording uncontaminated. The samples that aren't close to 1 g are the ones
            // where the operator was handling the thing. Take the median magnitude and average only what's close to it.
            var mags = new double[imu.Count];
            for (int i = 0; i < imu.Count; i++) mags[i] = Math.Sqrt(imu.Ax[i] * imu.Ax[i] + imu.Ay[i] * imu.Ay[i] + imu.Az[i] * imu.Az[i]);
            var order = mags.OrderBy(x => x).ToArray();
            // This is the upper median. It is used as the reference magnitude in whatever units
            // the accelerometer reports.
            double g = order[order.Length / 2];
            double sx = 0, sy = 0, sz = 0;
            for (int i = 0; i < imu.Count; i++) {
                // Samples outside the trajectory time span are skipped because PoseAt would have
                // to extrapolate.
                if (imu.T[i] < traj.StartTime || imu.T[i] > traj.EndTime) continue;
                // For example, with g = 9.8, only samples with a magnitude between 7.35 and 12.25
                // are kept.
                if (Math.Abs(mags[i] - g) > 0.25 * g) continue;  // a bump
                var ps = traj.PoseAt(imu.T[i]);
                // Subtracting the translation leaves only the rotation applied to the force
                // vector.
                var f = ps.Apply(new Vec3(imu.Ax[i], imu.Ay[i], imu.Az[i])) - ps.Translation;
                sx += f.X; sy += f.Y; sz += f.Z; n++;
            }
            // At least 201 clean samples are needed. Otherwise UpImu stays null, the tilt is NaN
            // and the seconds are 0, while n is still reported.
            if (n > 200) {
                var m = new Vec3(sx, sy, sz);
                up = m * (1 / m.Norm);
                tilt = Math.Acos(Math.Clamp(up.Value.Z, -1, 1)) * 180 / Math.PI;
                secs = n / Math.Max(1, imu.RateHz);
            }
        }
        var (nrm, tiltPlane, frac) = DominantHorizontalPlane(pts);
        return new LevelReport(up, tilt, n, secs, nrm, tiltPlane, frac);
    }

    /// <summary>
    /// RANSAC over a sample of up to 100k points for the near-horizontal plane with the most points within 3 cm.
    /// That plane is then refitted by PCA on the points within 5 cm. Returns its upward normal, its tilt, and the
    /// fraction of the sample that lies in it.
    /// </summary>
    static (Vec3? Normal, double TiltDeg, double Fraction) DominantHorizontalPlane(IReadOnlyList<Vec3> pts) {
        if (pts.Count < 2000) return (null, double.NaN, 0);
        // The fixed seed makes the plane result repeatable for the same cloud.
        var rng = new Random(5);
        int sample = Math.Min(pts.Count, 100_000);
        // Sampling is with replacement, so a point may appear more than once.
        var p = sample == pts.Count ? pts.ToArray() : Enumerable.Range(0, sample).Select(_ => pts[rng.Next(pts.Count)]).ToArray();
        int best = -1;
        Vec3 bestN = default, bestP = default;
        for (int it = 0; it < 2_000; it++) {
            var a = p[rng.Next(sample)]; var b = p[rng.Next(sample)]; var c = p[rng.Next(sample)];
            var n = (b - a).Cross(c - a);
            double len = n.Norm;
            if (len < 1e-9) continue;
            n *= 1 / len;
            // A |n.Z| of 0.9 means the plane may tilt at most about 25.8 degrees from level.
            if (Math.Abs(n.Z) < 0.9) continue;             // not horizontal enough to be "the floor" at all
            const double tol = 0.03;                        // 3 cm vertical residual
            int inl = 0;
            foreach (var q in p) if (Math.Abs(n.Dot(q - a)) < tol) inl++;
            if (inl > best) { best = inl; bestN = n; bestP = a; }
        }
        // The best plane must hold at least 3% of the sample. For example, 3000 of 100000 points.
        if (best < 0.03 * sample) return (null, double.NaN, 0);
        // refit on the inliers: the triangle fit is the seed, not the answer
        var inl2 = p.Where(q => Math.Abs(bestN.Dot(q - bestP)) < 0.05).ToList();
        double cx = inl2.Average(q => q.X), cy = inl2.Average(q => q.Y), cz = inl2.Average(q => q.Z);
        double sxx = 0, sxy = 0, sxz = 0, syy = 0, syz = 0, szz = 0;
        foreach (var q in inl2) { double x = q.X - cx, y = q.Y - cy, z = q.Z - cz; sxx += x * x; sxy += x * y; sxz += x * z; syy += y * y; syz += y * z; szz += z * z; }
        // If the eigen solve fails, the RANSAC normal is used instead.
        var nrm = LidarOdometry.SmallestEigenvector(sxx, sxy, sxz, syy, syz, szz, out var ev, out _, out _) ? ev : bestN;
        // The normal is flipped to point up, so the tilt stays between 0 and 90 degrees.
        if (nrm.Z < 0) nrm = new Vec3(-nrm.X, -nrm.Y, -nrm.Z);
        return (nrm, Math.Acos(Math.Clamp(nrm.Z, -1, 1)) * 180 / Math.PI, (double)inl2.Count / sample);
    }
}
