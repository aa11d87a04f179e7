namespace Melbelix.SlamImport;

using System.Buffers.Binary;

/// <summary>
/// Gyro and accelerometer samples read straight from the sensor_msgs/Imu messages of a bag,
/// in rad/s and m/s^2.
/// </summary>
public sealed class ImuSamples {
    public double[] T = Array.Empty<double>();
    public double[] Gx = Array.Empty<double>(), Gy = Array.Empty<double>(), Gz = Array.Empty<double>();
    public double[] Ax = Array.Empty<double>(), Ay = Array.Empty<double>(), Az = Array.Empty<double>();
    public Vec3 GyroBias;          // mean gyro rate over the first second, when the device was still
    public bool BiasEstimated;
    public double RateHz;
    public int Count => T.Length;

    Pose[]? _rot;
    void BuildOrientation() {
        _rot = new Pose[T.Length];
        var q = Pose.Identity;
        _rot[0] = q;
        for (int i = 1; i < T.Length; i++) {
            // Each step uses the previous sample's rate over the interval that ends at this
            // sample. Capping at 50 ms means a dropout adds at most 50 ms of rotation.
            double dt = Math.Min(T[i] - T[i - 1], 0.05);     // hold over a gap rather than rotating through one
            q *= Pose.FromRotationVector((Gx[i - 1] - GyroBias.X) * dt, (Gy[i - 1] - GyroBias.Y) * dt, (Gz[i - 1] - GyroBias.Z) * dt, 0, 0, 0);
            _rot[i] = q;
        }
    }
    /// <summary>
    /// Sensor rotation at <paramref name="t"/> relative to the first sample. It is the bias-corrected gyro
    /// accumulated up to the last sample before t, plus that sample's rate held for the remainder (at most 50 ms).
    ///
    /// Orientation is accumulated once and looked up, so a query is O(log N).
    /// </summary>
    public Pose OrientationAt(double t) {
        if (_rot == null) BuildOrientation();
        int i = Array.BinarySearch(T, t);
        // When there is no exact match, this takes the last sample at or before t. Times before
        // the first sample give -1, which the clamp raises to 0.
        if (i < 0) i = ~i - 1;
        i = Math.Clamp(i, 0, T.Length - 1);
        // A query before T[0] gets dt = 0 and returns the first orientation, so nothing is
        // extrapolated backwards.
        double dt = Math.Clamp(t - T[i], 0, 0.05);
        return _rot![i] * Pose.FromRotationVector((Gx[i] - GyroBias.X) * dt, (Gy[i] - GyroBias.Y) * dt, (Gz[i] - GyroBias.Z) * dt, 0, 0, 0);
    }

    public static ImuSamples? Load(BagReader bag) {
        var lt = new List<double>();
        var lgx = new List<double>();
        var lgy = new List<double>();
        var lgz = new List<double>();
        var lax = new List<double>();
        var lay = new List<double>();
        var laz = new List<double>();
        foreach (var m in bag.ReadMessages(c => c.MessageType.EndsWith("/Imu") || c.MessageType == "sensor_msgs/Imu", true)) {
            var d = m.Data;
            int p = 12;
            // The stamp is seconds plus nanoseconds from the message header. It is used instead of
            // the bag receive time, so it orders samples as the sensor saw them.
            double stamp = BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan(4)) + BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan(8)) * 1e-9;
            int flen = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(p)); p += 4 + flen;      // frame_id
            p += 104;                                                                            // orientation + covariance
            lt.Add(stamp);
            lgx.Add(BitConverter.ToDouble(d, p)); lgy.Add(BitConverter.ToDouble(d, p + 8)); lgz.Add(BitConverter.ToDouble(d, p + 16));
            // The 24 bytes are the angular velocity doubles and the 72 bytes are its covariance.
            // Linear acceleration comes right after them.
            int q = p + 24 + 72;                                                                 // skip angular velocity and its covariance
            lax.Add(BitConverter.ToDouble(d, q)); lay.Add(BitConverter.ToDouble(d, q + 8)); laz.Add(BitConverter.ToDouble(d, q + 16));
        }
        if (lt.Count < 20) return null;
        var s = new ImuSamples { T = lt.ToArray(), Gx = lgx.ToArray(), Gy = lgy.ToArray(), Gz = lgz.ToArray(), Ax = lax.ToArray(), Ay = lay.ToArray(), Az = laz.ToArray() };
        // This is the mean rate over the span. For example, 2001 samples spanning 10 s give 200
        // Hz.
        s.RateHz = (s.T.Length - 1) / Math.Max(1e-9, s.T[^1] - s.T[0]);
        // Only trust a bias estimate if the device was actually still when we took it. A sled is handled by hand, so
        // "the first second" is usually not "still", and that bias is exactly what the deskew puts in every point.
        int n = 0;
        while (n < s.T.Length && s.T[n] - s.T[0] < 1.0) n++;
        if (n >= 10) {
            double mx = s.Gx.Take(n).Average(), my = s.Gy.Take(n).Average(), mz = s.Gz.Take(n).Average();
            double sd = Math.Sqrt((s.Gx.Take(n).Average(v => (v - mx) * (v - mx)) + s.Gy.Take(n).Average(v => (v - my) * (v - my)) + s.Gz.Take(n).Average(v => (v - mz) * (v - mz))) / 3);
            // Stillness needs a per-axis spread under 0.01 rad/s and a mean rate under 0.1 rad/s.
            // Otherwise GyroBias stays zero and BiasEstimated stays false.
            if (sd < 0.01 && Math.Sqrt(mx * mx + my * my + mz * mz) < 0.1) {
                s.GyroBias = new Vec3(mx, my, mz);
                s.BiasEstimated = true;
            }
        }
        return s;
    }

    /// <summary>Body-frame rotation integrated over (t0, t1], bias-corrected, with a 50 ms cap on each step.</summary>
    public Pose? Integrate(double t0, double t1) {
        if (double.IsNaN(t0) || t1 <= t0) return null;
        int i = Array.BinarySearch(T, t0);
        // An exact hit on t0 is skipped, so the interval stays open at t0. A miss already points
        // at the first sample after t0.
        if (i < 0) i = ~i;
        else i++;
        var r = Pose.Identity;
        int n = 0;
        double prev = t0;
        for (; i < T.Length && T[i] <= t1; i++) {
            double dt = Math.Min(T[i] - prev, 0.05);
            prev = T[i];
            // Duplicate timestamps give dt = 0 and add no rotation.
            if (dt <= 0) continue;
            r *= Pose.FromRotationVector((Gx[i] - GyroBias.X) * dt, (Gy[i] - GyroBias.Y) * dt, (Gz[i] - GyroBias.Z) * dt, 0, 0, 0);
            n++;
        }
        // Null means no sample fell inside (t0, t1], which is different from a genuine zero
        // rotation.
        return n == 0 ? null : r;
    }
}
