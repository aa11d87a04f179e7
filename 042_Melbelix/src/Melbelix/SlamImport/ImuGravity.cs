using System.Buffers.Binary;

namespace Melbelix.SlamImport;

public static class ImuGravity {
    /// <summary>
    /// The gravity direction in the IMU's own frame. This is which way is "up" to the lidar, since the two
    /// are bolted together. It feeds <see cref="LevelRotation"/>.
    ///
    /// Accelerometers report specific force. At rest that points <b>up</b>, so the mean of the first
    /// <paramref name="seconds"/> of samples is taken as the up direction.
    ///
    /// Returns the unit up vector, the spread of the samples relative to the mean magnitude, and the sample count.
    /// Returns null when there are fewer than 10 samples, or when the mean magnitude is not about 1 g
    /// (in either m/s^2 or g units).
    /// </summary>
    public static (Vec3 up, double spread, int N)? EstimateUp(BagReader bag, double seconds = 1.0) {
        var acc = new List<Vec3>();
        double t0 = double.NaN;
        foreach (var m in bag.ReadMessages(c => c.MessageType.EndsWith("/Imu") || c.MessageType.EndsWith("msg/Imu") || c.MessageType == "sensor_msgs/Imu", true)) {
            if (double.IsNaN(t0)) t0 = m.TimeSec;
            if (m.TimeSec - t0 > seconds) break;
            var d = m.Data;
            int p = 12;
            // The first 12 bytes are the header stamp and its fields; then comes the frame_id
            // string with a 4-byte length, then 4 orientation doubles and 9 covariance doubles (32
            // + 72 = 104 bytes).
            int flen = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(p)); p += 4 + flen + 104;   // past quaternion (with its covariance)
            // Angular velocity is 3 doubles and its covariance 9 doubles, so 24 + 72 = 96 bytes.
            p += 96;                                                        // skip angular velocity and its covariance
            double ax = BitConverter.ToDouble(d, p), ay = BitConverter.ToDouble(d, p + 8), az = BitConverter.ToDouble(d, p + 16);
            acc.Add(new Vec3(ax, ay, az));
        }
        if (acc.Count < 10) return null;
        var mean = new Vec3(acc.Average(v => v.X), acc.Average(v => v.Y), acc.Average(v => v.Z));
        // The spread is the RMS deviation divided by the mean magnitude, so it is unitless and the
        // same for m/s^2 or g data.
        double spread = Math.Sqrt(acc.Average(v => (v - mean).Dot(v - mean))) / Math.Max(1e-9, mean.Norm);
        // Accept a magnitude near 1 g either in m/s^2 or in g units; anything else isn't gravity.
        double g = mean.Norm;
        // These two bands are 5..15 and 0.5..1.5. A magnitude such as 3 falls in neither and is
        // rejected.
        if (!(g > 5 && g < 15) && !(g > 0.5 && g < 1.5)) return null;
        return (mean * (1 / mean.Norm), spread, acc.Count);
    }

    /// <summary>
    /// Rotation that takes an accelerometer's "up" onto the world +z, about the axis up x z.
    /// Identity when up already is +z, and a half turn about x when it points straight down.
    /// </summary>
    public static Pose LevelRotation(Vec3 up) {
        var down = new Vec3(0, 0, 1);
        var axisV = up.Cross(down);
        double s = axisV.Norm, c = up.Dot(down);
        // When up is parallel to +z, the cross product gives no axis. Either it is already level,
        // or it is flipped and a half turn about x serves.
        if (s < 1e-12) return c > 0 ? Pose.Identity : Pose.FromRotationVector(Math.PI, 0, 0, 0, 0, 0);
        double angle = Math.Atan2(s, c);
        // The rotation vector is the unit axis times the angle. Atan2 keeps the angle accurate
        // near 0 and near pi, where acos alone would lose precision.
        var rv = axisV * (angle / s);
        return Pose.FromRotationVector(rv.X, rv.Y, rv.Z, 0, 0, 0);
    }
}
