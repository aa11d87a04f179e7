/*
 * Reads point-cloud messages from a ROS1 bag and turns each decoded scan into a pose, either by
 * lidar odometry registration or from an external pose provider. It places the scan's points in
 * one world frame and writes them to a LAS file with intensity, ring, time and grey or image
 * colour. Scans are handled in bag order. With deskew or gyro undistortion, each scan is held back
 * one step until the next pose is in the shared Trajectory. The local functions Add,
 * CommitDeskewed and Commit feed the shared outPts list and voxel index. After the loop come
 * optional denoising, gravity re-levelling of trajectory and points, colouring and photo
 * placement, then the LAS and CSV output and the returned counts, timings and per-frame
 * diagnostics.
 */
using K4os.Compression.LZ4.Streams;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace Melbelix.SlamImport;

/// <summary>
/// Converts one ROS1 LIDAR bag into a <c>.las</c>. Converter pipeline: the point cloud is folded into one
/// local map. Before each scan enters the map it is registered against the map built so far, and that
/// becomes the pose of the whole scan.
/// </summary>
public static class SlamBagToLas
{
    /// <summary>
    /// Throws InvalidDataException when no point-cloud topic exists, when a PointCloud2 message
    /// lacks x/y/z, or when no point survives filtering. options.Cancel is checked once per message
    /// and again before writing. Progress is the fraction of the chosen topic's messages seen so
    /// far.
    /// </summary>
    public static ConversionResult Convert(string bagPath, string lasPath, ConversionOptions? options = null, IProgress<double>? progress = null)
    {
        // The method later writes Log, PointTimes, Cancel and Layouts into options.Colorize and
        // options.Photos, so a caller's options object comes back modified.
        options ??= new ConversionOptions();

        // The reader stays open after the message loop because the level pass may still load IMU
        // samples from it.
        using var bag = new BagReader(bagPath);
        var byTopic = bag.ListTopics();
        // With options.Topic set, only an exact topic match counts and there is no CustomMsg
        // fallback. Otherwise the first PointCloud2 connection wins, and a CustomMsg connection is
        // taken only when no PointCloud2 exists.
        var connection = byTopic.Keys.FirstOrDefault(c => options.Topic != null ? c.Topic == options.Topic : c.MessageType.EndsWith("PointCloud2"));
        if (connection == null && options.Topic == null)
            connection = byTopic.Keys.FirstOrDefault(c => c.MessageType.EndsWith("CustomMsg"));
        if (connection == null)
            throw new InvalidDataException("No point-cloud topic (sensor_msgs/PointCloud2 or Livox CustomMsg) found in the bag. " +
                "File: " + new FileInfo(bagPath).Length + " bytes; topics with messages: " +
                (byTopic.Count == 0 ? "none (empty or unreadable bag)" : string.Join(", ", byTopic.Select(kv => $"{kv.Key.Topic} [{kv.Key.MessageType}] x{kv.Value}"))) +
                ". Check that this is the LIDAR_*.bag (not IMAGE_*.bag) and that the recording finished.");

        string topic = connection.Topic;
        // Chooses the decoder for every message of the topic.
        bool livox = connection.MessageType.EndsWith("CustomMsg");

        // Denominator for progress. If no entry matches, FirstOrDefault yields 0 and progress is
        // never reported.
        int? estimatedMessages = byTopic
            .Where(kv => kv.Key.Topic == topic)
            .Select(kv => kv.Value)
            .FirstOrDefault();

        // Left-multiplied onto every scan pose, so it levels the stored trajectory, the points and
        // the CSV rows alike.
        Pose initial = Pose.Identity;   // result of the '--level' pass

        // Without AlignToGravity the mode is forced to Trajectory. The start-gravity pass below is
        // then skipped, but the whole-trajectory re-level after the loop still runs when odometry
        // is on.
        var levelMode = options.AlignToGravity ? options.Level : LevelMode.Trajectory;

        // Level: gravity from the IMU during the first second of the bag, while the sensor is still.
        double tilt = 0.0;
        if (levelMode is LevelMode.Estimate or LevelMode.Hybrid or LevelMode.Plane)
        {
            // Gravity is estimated over the first 1.0 s of the bag.
            var up = ImuGravity.EstimateUp(bag, 1.0);
            // A spread of 0.05 or more (5% or more in the log) means the sensor was moving, and
            // then initial stays the identity.
            if (up != null && up.Value.spread < 0.05)
            {
                initial = ImuGravity.LevelRotation(up.Value.up);
                // Tilt is the angle between the measured up vector and +Z, for example up.Z =
                // 0.995 gives about 5.7°. The clamp keeps Acos defined when rounding pushes Z just
                // past ±1.
                tilt = Math.Acos(Math.Clamp(up.Value.up.Z, -1, 1)) * 180.0 / Math.PI;
            }
            else
            {
                // Not being still at the start is not an error: the reason is reported and the
                // whole-trajectory estimate below is used instead.
                options.Log?.Invoke(up == null
                    ? "Level: no usable IMU gravity at the start."
                    : $"Level: the sensor is not still at the start (accelerometer spread {up.Value.spread:P0}): first-second gravity not used, the whole-trajectory estimate will be used.");
            }
        }

        // IMU gyro: sub-frame rotation (removes the spinning oval) and rotation prior for the odometry.
        ImuSamples imu = null;
        // IMU samples are loaded only for estimated trajectories that want the prior. Otherwise
        // imu stays null here, and every later gyro feature tests for that.
        if (options.EstimateTrajectory && options.UseImuPrior)
        {
            imu = ImuSamples.Load(bag);
            options.Log?.Invoke(imu == null
                ? "IMU: no gyro samples found, rotation prior disabled."
                : $"IMU: {imu.Count} samples at {imu.RateHz:F0} Hz; gyro bias " + (imu.BiasEstimated
                    ? $"({imu.GyroBias.X:F4}, {imu.GyroBias.Y:F4}, {imu.GyroBias.Z:F4}) rad/s from the still start"
                    : "not estimated (sensor not still at the start)"));
        }

        // Diagnostics of the registration: one record per registered frame.
        var frames = new List<FrameDiag>();
        // Previous registered pose and stamp, used for the gyro prior interval and the step
        // diagnostics. For the first frame the time is NaN, so the first Integrate call gets NaN
        // as its start.
        var priorGuard = Pose.Identity;       // pose of the previous registered frame
        double priorGuardTime = double.NaN;
        // Counts logged tracking losses; only the first 30 are printed.
        int shown = 0;
        var sw = Stopwatch.StartNew();
        // swOdom and swCollect accumulate across all frames; the read+decode time is later derived
        // as total time minus both.
        var swOdom = new Stopwatch();
        var swCollect = new Stopwatch();
        // Output points; with a voxel size, one per voxel (averaged under --denoise).
        var outPts = new List<OutPoint>();
        // Each pending list holds the previous frame's raw points. It is committed only after the
        // next frame's pose is added to traj, so interpolation has a pose on both sides.
        List<RawPoint>? pendingFrame = null;     // frame waiting for the next pose (deskew)
        List<RawPoint>? pendingUndistorted = null; // gyro-undistorted frame waiting for the next pose
        Pose pendingPriorGuard = Pose.Identity;
        // Needs the option, odometry and a loaded IMU. When on, it replaces the pose-interpolation
        // deskew.
        bool gyroUndistort = options.GyroUndistort && options.EstimateTrajectory && imu != null;
        // Measured span of the latest frame, falling back to 0.1 s when the span is 0.02 s or
        // less.
        double gyroFrameLength = 0.1;             // scan period, measured per frame
        if (options.GyroUndistort && !gyroUndistort)
            options.Log?.Invoke("Gyro undistortion: no IMU gyro available (or --no-imu-prior): using the pose-interpolation deskew.");
        else if (gyroUndistort)
            options.Log?.Invoke("Gyro undistortion: ON (rotation distortion inside each frame removed with the gyro before the registration; translation from the trajectory).");
        var traj = new Trajectory();
        // Maps a voxel key to that voxel's index in outPts. In voxel mode every outPts.Add is
        // paired with a voxCount.Add, so voxCount[i] is the number of points merged into
        // outPts[i].
        var voxIndex = options.VoxelSize > 0 ? new Dictionary<(long, long, long), int>() : null;
        var voxCount = new List<int>();
        var odom = options.EstimateTrajectory ? new LidarOdometry(options.Odometry) : null;
        // Rows for the trajectory CSV, with time relative to minTime; filled only with odometry.
        var trajRows = new List<(double t, Pose pose, TrackingInfo info)>();
        int messagesSeen = 0, frameIndex = 0, trackingLost = 0;
        long pointsRead = 0;
        // minTime is the first processed message stamp. Every point T is relative to it, and
        // adding minTime back gives bag time for Trajectory and IMU lookups.
        double minTime = double.NaN, trackingLength = 0;
        Vec3? lastP = null;

        foreach (var m in bag.ReadMessages(c => c.Topic == topic, true))
        {
            options.Cancel.ThrowIfCancellationRequested();

            // The post-increment makes message indices 0, FrameStep, 2·FrameStep… the processed
            // ones; with FrameStep 3, messages 0, 3 and 6 are used. Max(1, …) keeps a zero or
            // negative step from dividing by zero.
            if (messagesSeen++ % Math.Max(1, options.FrameStep) == 0)
            {
                // MaxFrames counts processed frames, not messages. Leaving the loop here still
                // reaches the flush of pending frames below.
                if (options.MaxFrames > 0 && frameIndex >= options.MaxFrames) break;

                // Decode the frame: sensor points (x, y, z, intensity, ring, time).
                double stampSec;
                int declaredCount;
                var frame = new List<RawPoint>();

                if (livox)
                {
                    var livoxMsg = LivoxCustomMsg.Parse(m.Data);
                    stampSec = livoxMsg.StampSec;
                    declaredCount = livoxMsg.Count;
                    if (double.IsNaN(minTime)) minTime = stampSec;

                    frame.Capacity = livoxMsg.Count;
                    for (int i = 0; i < livoxMsg.Count; i++)
                    {
                        pointsRead++;
                        livoxMsg.Read(i, out double x, out double y, out double z, out byte reflectivity, out _, out byte line, out double offset);
                        // Summing first catches any NaN or infinite coordinate in one test,
                        // because the sum is then non-finite.
                        if (!double.IsFinite(x + y + z)) continue;
                        double rangeM = Math.Sqrt(x * x + y * y + z * z);
                        // A near-zero range drops returns at the sensor origin before the user
                        // range limits. MaxRange applies only when positive.
                        if (rangeM < 1e-6) continue;
                        if (rangeM < options.MinRange) continue;
                        if (options.MaxRange > 0 && rangeM > options.MaxRange) continue;
                        // CustomMsg points carry their own offset, so point time is stamp plus
                        // offset, made relative to minTime.
                        frame.Add(new RawPoint(x, y, z, reflectivity, line, stampSec + offset - minTime));
                    }
                }
                else
                {
                    var cloud = PointCloud2.Parse(m.Data);
                    stampSec = cloud.StampSec;
                    declaredCount = cloud.PointCount;

                    var fx = cloud.Find("x"); var fy = cloud.Find("y"); var fz = cloud.Find("z");
                    // x, y and z are mandatory. Missing intensity, ring or timestamp fields yield
                    // 0 intensity, ring 0 and the message stamp as point time.
                    if (fx == null || fy == null || fz == null) throw new InvalidDataException("Cloud without x/y/z fields.");
                    var fIntensity = cloud.Find("intensity");
                    var fRing = cloud.Find("ring");
                    var fTime = cloud.Find("timestamp");
                    if (double.IsNaN(minTime)) minTime = cloud.StampSec;

                    frame.Capacity = cloud.PointCount;
                    for (int i = 0; i < cloud.PointCount; i++)
                    {
                        pointsRead++;
                        double x = cloud.Read(i, fx.Value), y = cloud.Read(i, fy.Value), z = cloud.Read(i, fz.Value);
                        if (!double.IsFinite(x) || !double.IsFinite(y) || !double.IsFinite(z)) continue;
                        double rangeM = Math.Sqrt(x * x + y * y + z * z);
                        if (rangeM < 1e-6) continue;
                        if (rangeM < options.MinRange) continue;
                        if (options.MaxRange > 0 && rangeM > options.MaxRange) continue;

                        // Per-point time: message stamp plus the 'timestamp' offset (seconds, or nanoseconds for integer fields).
                        double t = cloud.StampSec;
                        if (fTime != null)
                        {
                            double tv = cloud.Read(i, fTime.Value);
                            // Float fields are taken as seconds and integer fields as nanoseconds.
                            // An integer offset of 25,000,000 adds 0.025 s.
                            t += fTime.Value.DataType is PointField.TYPE_FLOAT32 or PointField.TYPE_FLOAT64 ? tv : tv * 1e-9;
                        }

                        frame.Add(new RawPoint(x, y, z,
                            fIntensity != null ? cloud.Read(i, fIntensity.Value) : 0,
                            fRing != null ? (byte)Math.Clamp(cloud.Read(i, fRing.Value), 0, 255) : (byte)0,
                            t - minTime));
                    }
                }

                // Pose of the scan.
                Pose pose;
                // Default info for frames whose pose comes from the pose provider. Those frames
                // produce no diagnostics or CSV rows.
                TrackingInfo info = new TrackingInfo(0, 0, true);
                if (odom != null)
                {
                    // Sub-frame gyro undistortion: move every point into a SINGLE-rotation frame whose
                    // time base is the IMU orientation at the deskew phase of the scan, so the registration
                    // and the final map see one static orientation per frame (the spinning oval removed)
                    // while the translation keeps the real per-point trajectory.
                    if (gyroUndistort)
                    {
                        double spanT = 0;
                        // Span is the latest point time after the message stamp. Points reaching
                        // stamp + 0.099 s give a span of 0.099.
                        foreach (var p in frame) spanT = Math.Max(spanT, p.T - (stampSec - minTime));
                        gyroFrameLength = spanT > 0.02 ? spanT : 0.1;
                        // Reference orientation is the inverse IMU orientation at stamp +
                        // DeskewPhase·length. With phase 0.5 and length 0.1 this is stamp + 0.05,
                        // the same instant used for the trajectory entry below.
                        var gyroFrame = imu.OrientationAt(stampSec + options.DeskewPhase * gyroFrameLength).Inverse;
                        var undistorted = new List<RawPoint>(frame.Count);
                        foreach (var p in frame)
                        {
                            // Composes each point's own IMU orientation with the reference, so
                            // every point is expressed in the reference orientation and the
                            // rotation during the sweep is removed.
                            var eff = gyroFrame * imu.OrientationAt(p.T + minTime);
                            var q = eff.Apply(p.X, p.Y, p.Z);
                            undistorted.Add(p with { X = q.x, Y = q.y, Z = q.z });
                        }
                        frame = undistorted;
                    }

                    // Gyro prior for the rotation between the previous frame and this one.
                    Pose? gyro = imu?.Integrate(priorGuardTime, stampSec);

                    swOdom.Start();
                    var swRegister = Stopwatch.StartNew();
                    (Pose register, TrackingInfo trackInfo) = odom.Register(frame.Select(p => new Vec3(p.X, p.Y, p.Z)).ToList(), gyro);
                    swRegister.Stop();
                    swOdom.Stop();
                    pose = register;
                    info = trackInfo;
                    if (!trackInfo.Ok) trackingLost++;

                    // Per-frame diagnostics row.
                    double stepDist = (pose.Translation - priorGuard.Translation).Norm;
                    double stepRot = priorGuard.RotationAngleTo(pose) * 180.0 / Math.PI;
                    double gyroStep = gyro.HasValue ? Pose.Identity.RotationAngleTo(gyro.Value) * 180.0 / Math.PI : 0;
                    // Surprise is the angle between the registered relative rotation and the gyro
                    // prior. It is NaN without a prior, on lost tracking, and on the "init"
                    // strategy.
                    double surprise = gyro.HasValue && trackInfo.Ok && trackInfo.Strategy != "init"
                        ? (priorGuard.Inverse * pose).RotationAngleTo(gyro.Value) * 180.0 / Math.PI
                        : double.NaN;
                    var diag = new FrameDiag(messagesSeen - 1, stampSec - minTime, declaredCount, frame.Count, trackInfo.SourcePoints, trackInfo.SourceVoxel, trackInfo.Iterations, trackInfo.Inliers, trackInfo.InlierRatio, trackInfo.Rmse, trackInfo.Ok, trackInfo.Ok ? "" : trackInfo.Fail.ToString(), trackInfo.Strategy, stepDist, stepRot, gyroStep, surprise, trackInfo.MapPoints, trackInfo.MapCells, swRegister.Elapsed.TotalMilliseconds);
                    frames.Add(diag);

                    // The input check is logged once, for the first registered frame.
                    if (frames.Count == 1)
                        options.Log?.Invoke(DiagnosticsReport.InputCheck(frame.Select(p => new Vec3(p.X, p.Y, p.Z)).ToList(), declaredCount));
                    // Because of short-circuit evaluation, shown grows only on lost frames.
                    // Verbose mode otherwise logs every 50th registered frame.
                    if (!trackInfo.Ok && shown++ < 30)
                        options.Log?.Invoke($"  [frame {diag.Index}] TRACKING LOST ({diag.Fail}): inliers {diag.Inliers}/{diag.SourcePoints} ({diag.InlierRatio:P0}), step before loss {diag.StepM*100:F1} cm / {diag.StepDeg:F1}°, gyro prior {diag.PriorDeg:F1}°, map {diag.MapPoints} pts");
                    else if (options.Verbose && frames.Count % 50 == 0)
                        options.Log?.Invoke($"  [frame {diag.Index}] ok inliers {diag.Inliers}/{diag.SourcePoints} ({diag.InlierRatio:P0}) iters {diag.Iterations} step {diag.StepM*100:F1} cm / {diag.StepDeg:F1}° via {diag.Strategy}, {diag.Ms:F0} ms");

                    priorGuard = pose;
                    priorGuardTime = stampSec;
                    var c = pose.Translation;
                    // Tracking length is the sum of straight distances between consecutive
                    // registered positions.
                    if (lastP != null) trackingLength += (c - lastP.Value).Norm;
                    lastP = c;
                }
                else
                {
                    // Without odometry, options.PoseProvider supplies the pose for the message
                    // stamp.
                    pose = options.PoseProvider.GetPose(stampSec);
                }

                // Apply the initial level correction to each scan's pose.
                pose = initial * pose;

                // Sub-frame deskew: each point is placed with the trajectory pose interpolated at its own
                // time, so the frame is held until the next pose is known. The frame's pose is stored at
                // the deskew phase of the measured scan period.
                bool deskew = options.Deskew && odom != null && !gyroUndistort;
                double frameLength = 0.1;
                if (deskew)
                {
                    double spanT = 0;
                    foreach (var p in frame) spanT = Math.Max(spanT, p.T - (stampSec - minTime));
                    if (spanT > 0.02) frameLength = spanT;
                }
                // The pose is stored at stamp + DeskewPhase·frameLength for deskew or gyro mode,
                // and at the bare stamp otherwise. With phase 0.5 and a 0.1 s scan this gives
                // stamp + 0.05.
                traj.Add(deskew
                    ? stampSec + options.DeskewPhase * frameLength
                    : gyroUndistort
                        ? stampSec + options.DeskewPhase * gyroFrameLength
                        : stampSec, pose);
                if (odom != null) trajRows.Add((stampSec - minTime, pose, info));

                if (gyroUndistort)
                {
                    // The rotation inside the frame was already removed with the gyro: the frame pose's
                    // orientation applies to the whole frame, the translation follows the trajectory per point.
                    Commit(pendingUndistorted, pendingPriorGuard);
                    pendingUndistorted = frame;
                    pendingPriorGuard = pose;
                }
                else if (deskew)
                {
                    CommitDeskewed(pendingFrame);
                    pendingFrame = frame;
                }
                else
                {
                    // Without deskew, every point takes the single frame pose.
                    swCollect.Start();
                    foreach (var p in frame)
                    {
                        var q = pose.Apply(p.X, p.Y, p.Z);
                        double x = q.x, y = q.y, z = q.z;
                        Add(x, y, z, p.Intensity, p.Ring, p.T);
                    }
                    swCollect.Stop();
                }

                frameIndex++;
                // The fraction is capped at 1.0 because the message estimate may be exceeded.
                if (estimatedMessages is int totalMsg && totalMsg > 0)
                {
                    double fraction = Math.Min(1.0, (double)messagesSeen / totalMsg);
                    progress?.Report(fraction);
                    options.Progress?.Invoke("slam", fraction);
                }
            }
        }

        // Flush the frames still waiting for their pose.
        if (pendingFrame != null) CommitDeskewed(pendingFrame);
        pendingFrame = null;
        if (pendingUndistorted != null) Commit(pendingUndistorted, pendingPriorGuard);
        pendingUndistorted = null;

        // Stops before any colouring or file creation when filtering, FrameStep and MaxFrames left
        // nothing.
        if (outPts.Count == 0) throw new InvalidDataException("No valid points found: the LAS file was not created.");

        // --denoise: points whose 10 cm neighbourhood (3x3x3 cells) holds too few points
        // (flickering) are discarded.
        if (options.Denoise && outPts.Count > 0)
        {
            var counts = new Dictionary<(int, int, int), int>();
            foreach (var p in outPts)
            {
                var k = K(p);
                counts[k] = counts.GetValueOrDefault(k) + 1;
            }
            int inputCount = outPts.Count;
            var kept = new List<OutPoint>(inputCount);
            foreach (var p in outPts)
            {
                var k = K(p);
                int support = 0;
                for (int dx = -1; dx <= 1; dx++)
                    for (int dy = -1; dy <= 1; dy++)
                        for (int dz = -1; dz <= 1; dz++)
                            support += counts.GetValueOrDefault((k.Item1 + dx, k.Item2 + dy, k.Item3 + dz));
                if (support >= options.DenoiseMinNeighbours) kept.Add(p);
            }
            outPts.Clear();
            outPts.AddRange(kept);
            options.Log?.Invoke($"Denoise: {inputCount - kept.Count} isolated points removed ({100.0 * (inputCount - kept.Count) / inputCount:F1}%), voxel points averaged.");
        }
        // Floor rather than truncation keeps negative coordinates in the lower cell: X = -0.05
        // maps to cell -1, not 0.
        static (int, int, int) K(OutPoint p) => ((int)Math.Floor(p.X / 0.1), (int)Math.Floor(p.Y / 0.1), (int)Math.Floor(p.Z / 0.1));

        // Adds a world point; with a voxel size only one point per voxel is kept, averaged with the later ones under --denoise.
        void Add(double x, double y, double z, double intensity, byte ring, double t)
        {
            // The first point in a voxel fixes its ring and time. Later points are dropped, or
            // with denoise they update a running mean of position and intensity: n = 2, old X 1.0
            // and new X 1.3 give (2.0 + 1.3) / 3 = 1.1.
            if (voxIndex != null)
            {
                var key = ((long)Math.Floor(x / options.VoxelSize), (long)Math.Floor(y / options.VoxelSize), (long)Math.Floor(z / options.VoxelSize));
                if (voxIndex.TryGetValue(key, out int index))
                {
                    if (options.Denoise)
                    {
                        int n = voxCount[index];
                        var old = outPts[index];
                        outPts[index] = old with
                        {
                            X = (old.X * n + x) / (n + 1),
                            Y = (old.Y * n + y) / (n + 1),
                            Z = (old.Z * n + z) / (n + 1),
                            Intensity = (old.Intensity * n + intensity) / (n + 1),
                        };
                        voxCount[index] = n + 1;
                    }
                    return;
                }
                // The voxel gets the index the point will take in outPts, and voxCount stays
                // aligned with it.
                voxIndex[key] = outPts.Count;
                voxCount.Add(1);
            }
            outPts.Add(new OutPoint(x, y, z, intensity, ring, t));
        }

        // Deskewed frame: every point transformed with the trajectory pose at its own time.
        void CommitDeskewed(List<RawPoint>? pending)
        {
            // Transforms run in parallel into a private array. Add stays sequential because it
            // mutates outPts, voxIndex and voxCount, and the fixed order keeps the first point per
            // voxel deterministic.
            if (pending == null || pending.Count == 0) return;
            swCollect.Start();
            var world = new (double x, double y, double z)[pending.Count];
            Parallel.For(0, pending.Count, i =>
            {
                var p = pending[i];
                // Each point uses the trajectory pose at its own bag time (relative T plus
                // minTime).
                var (wx, wy, wz) = traj.PoseAt(p.T + minTime).Apply(p.X, p.Y, p.Z);
                world[i] = (wx, wy, wz);
            });
            for (int i = 0; i < pending.Count; i++)
                Add(world[i].x, world[i].y, world[i].z, pending[i].Intensity, pending[i].Ring, pending[i].T);
            swCollect.Stop();
        }

        // Gyro-undistorted frame: the frame pose for the rotation, the trajectory at each point's time for the translation.
        void Commit(List<RawPoint>? pending, Pose framePose)
        {
            if (pending == null || pending.Count == 0) return;
            swCollect.Start();
            // framePose.Apply yields R·p + t0. Subtracting t0 and adding the trajectory position
            // at the point's time gives R·p + position(t), so rotation is fixed per frame and
            // translation follows the per-point path.
            Vec3 t0 = framePose.Translation;
            var world = new (double x, double y, double z)[pending.Count];
            Parallel.For(0, pending.Count, i =>
            {
                var p = pending[i];
                Vec3 position = traj.PoseAt(p.T + minTime).Translation;
                var (rx, ry, rz) = framePose.Apply(p.X, p.Y, p.Z);
                world[i] = (position.X + rx - t0.X, position.Y + ry - t0.Y, position.Z + rz - t0.Z);
            });
            for (int i = 0; i < pending.Count; i++)
                Add(world[i].x, world[i].y, world[i].z, pending[i].Intensity, pending[i].Ring, pending[i].T);
            swCollect.Stop();
        }

        // Covers decoding, odometry, point collection and denoising.
        double slamSeconds = sw.Elapsed.TotalSeconds;
        List<Vec3>? slamPoints = null;

        // Level correction: rotates the trajectory and the points, so it runs before the colourisation.
        if (odom != null && levelMode != LevelMode.Off && outPts.Count > 0)
        {
            var points = outPts.Select(p => new Vec3(p.X, p.Y, p.Z)).ToList();
            // IMU samples are loaded here when the registration did not load them.
            var levelImu = imu ?? ImuSamples.Load(bag);   // when --no-imu-prior removed it from registration
            var report = LevelCheck.Measure(levelImu, traj, points);
            // A positive tilt means the start-gravity correction was applied; then later rotations
            // do not add to the reported tilt.
            bool startApplied = tilt > 0;
            bool levelled = false;

            void RotateLevel(Vec3 up, string how, LevelReport before)
            {
                // One rotation is applied to traj, outPts and trajRows, so colouring, photos and
                // the CSV stay consistent with the written points.
                var r = ImuGravity.LevelRotation(up);
                double angle = Math.Acos(Math.Clamp(up.Z, -1, 1)) * 180.0 / Math.PI;

                traj.TransformBy(r);
                for (int k = 0; k < outPts.Count; k++)
                {
                    var p = outPts[k];
                    var v = r.Apply(new Vec3(p.X, p.Y, p.Z));
                    outPts[k] = p with { X = v.X, Y = v.Y, Z = v.Z };
                }
                for (int k = 0; k < trajRows.Count; k++)
                    trajRows[k] = (trajRows[k].t, r * trajRows[k].pose, trajRows[k].info);

                if (!startApplied) tilt += angle;
                options.Log?.Invoke($"Level check before: {FormatLevel(before)}. Re-levelled by {angle:F2}° using the {how}.");
            }

            // '--level trajectory': IMU gravity over the whole trajectory, mapped through the rotation accumulated by the registration.
            if (levelMode == LevelMode.Trajectory && report.UpImu != null)
            {
                RotateLevel(report.UpImu.Value, "IMU over the whole trajectory", report);
                levelled = true;
            }
            // '--level hybrid': the same rotation, only when the residual tilt is above the threshold.
            else if (levelMode == LevelMode.Hybrid && report.UpImu != null
                     && report.TiltImuDeg > options.LevelRefineThresholdDeg)
            {
                RotateLevel(report.UpImu.Value, "IMU over the whole trajectory", report);
                levelled = true;
            }
            // '--level plane': the whole-trajectory IMU rotation first when the start was not still,
            // then the dominant horizontal plane.
            else if (levelMode == LevelMode.Plane)
            {
                // The plane mode first applies the IMU rotation when the start correction was
                // missing, then re-measures so the plane tilt reflects the already rotated points.
                if (!startApplied && report.UpImu != null)
                {
                    RotateLevel(report.UpImu.Value, "IMU over the whole trajectory (the start is not still)", report);
                    levelled = true;
                    report = Refresh();
                    startApplied = true;
                }
                // The plane is used only when it is within 6° of level; a steeper dominant plane
                // is not treated as a floor or ceiling.
                if (report.UpPlane != null && report.TiltPlaneDeg <= 6)
                {
                    RotateLevel(report.UpPlane.Value, "dominant horizontal plane", report);
                    levelled = true;
                }
                else options.Log?.Invoke($"Level: plane refinement skipped ({(report.UpPlane == null ? "no dominant horizontal plane" : $"the plane is {report.TiltPlaneDeg:F1}° from level: not a floor/ceiling")}).");
            }

            // Re-measures against the current trajectory and points, so it reflects every rotation
            // applied so far.
            LevelReport Refresh() => LevelCheck.Measure(levelImu, traj, outPts.Select(p => new Vec3(p.X, p.Y, p.Z)).ToList());

            if (levelled) options.Log?.Invoke($"Level check after: {FormatLevel(Refresh())}.");
            else options.Log?.Invoke($"Level check: {FormatLevel(report)}{(report.UpImu != null && report.TiltImuDeg > options.LevelRefineThresholdDeg ? "  <-- above the threshold: use --level trajectory or --level plane" : "  -> OK")}");
        }

        if (odom != null && frames.Count > 0)
        {
            // Full per-frame diagnostics CSV (opt-in: which frame lost tracking and why).
            if (options.DiagnosticsCsvPath != null)
                DiagnosticsReport.WriteCsv(options.DiagnosticsCsvPath, frames);
            // The summary runs whenever odometry produced frames; the CSV is written only when a
            // path is given.
            foreach (var line in DiagnosticsReport.Summarize(frames, imu != null))
                options.Log?.Invoke(line);
        }

        // Colourisation of the accepted points (stored in the LAS).
        ColorizeResult? color = null;
        var swColor = Stopwatch.StartNew();
        if (options.Colorize != null)
        {
            var colorOptions = options.Colorize;
            colorOptions.Log ??= options.Log;
            // Point times are converted back to bag time and indexed like outPts, so the colour
            // arrays line up with the write loop below.
            colorOptions.PointTimes = outPts.Select(p => p.T + minTime).ToArray();
            colorOptions.Cancel = options.Cancel;
            color = CloudColorizer.Colorize(slamPoints ?? outPts.Select(p => new Vec3(p.X, p.Y, p.Z)).ToList(), traj, colorOptions,
                new ActionProgress<double>(v => options.Progress?.Invoke("colour", v)));
            options.Log?.Invoke($"Colour: {color.ImagesUsed} of {color.ImagesSeen} images used; {color.ColoredFraction:P1} of the points coloured directly, {color.FilledFraction:P1} filled from neighbours, {(1 - color.ColoredFraction - color.FilledFraction):P1} without colour");
        }

        // Local photos: PhotoLocator takes over the per-image layouts the colouriser derived and hands
        // the completed layouts back to it.
        if (options.Photos != null && odom != null)
        {
            slamPoints ??= outPts.Select(p => new Vec3(p.X, p.Y, p.Z)).ToList();
            var photo = options.Photos;
            photo.Log ??= options.Log;
            // Layouts and time offset go from the colouriser to PhotoLocator, and PhotoLocator's
            // completed layouts are copied back afterwards.
            if (options.Colorize != null)   // reuse the layouts the colouriser already derived (same road geometry)
            {
                foreach (var kv in options.Colorize.Layouts) options.Photos.Layouts[kv.Key] = kv.Value;
                options.Photos.TimeOffsetSec = options.Colorize.TimeOffsetSec;
            }
            options.Photos.Cancel = options.Cancel;
            options.Progress?.Invoke("photos", 0.0);
            PhotoLocator.Run(slamPoints, traj, minTime, options.Photos);
            options.Progress?.Invoke("photos", 1.0);
            if (options.Colorize != null)
                foreach (var kv in options.Photos.Layouts) options.Colorize.Layouts[kv.Key] = kv.Value;
        }
        swColor.Stop();
        var swWrite = Stopwatch.StartNew();
        options.Cancel.ThrowIfCancellationRequested();
        options.Progress?.Invoke("write", 0.0);
        // The LAS origin is the floored first point, e.g. 1234.7 gives 1234, which keeps scaled
        // integer coordinates near zero.
        double originX = Math.Floor(outPts[0].X), originY = Math.Floor(outPts[0].Y), originZ = Math.Floor(outPts[0].Z);
        using (var las = new LasWriter(lasPath, originX, originY, originZ, options.CoordinateScale, "Melbelix SlamImport", options.LasPointFormat))
        {
            for (int i = 0; i < outPts.Count; i++)
            {
                var p = outPts[i];
                ushort r, g, b;
                // Multiplying an 8-bit colour by 257 spreads it over the 16-bit range, 255
                // becoming 65535.
                if (color?.Colored[i] == true)
                {
                    r = (ushort)(color.R[i] * 257);
                    g = (ushort)(color.G[i] * 257);
                    b = (ushort)(color.B[i] * 257);
                }
                else
                {
                    // Uncoloured points get grey 80 + intensity/2, clamped to 0–255. Intensity 100
                    // gives 130, written as 33410.
                    ushort grey = (ushort)(Math.Clamp(80.0 + p.Intensity * 0.5, 0, 255) * 257.0);
                    r = g = b = grey;
                }
                las.Write(p.X, p.Y, p.Z,
                    (ushort)Math.Clamp(p.Intensity * options.IntensityScale, 0, 65535),
                    p.Ring,
                    p.T,
                    r, g, b);
            }

            var bounds = las.Bounds;
            long written = las.PointCount;

            if (options.TrajectoryCsvPath != null && odom != null)
            {
                // Quaternion components are written x, y, z, w. The invariant culture keeps the
                // decimal point independent of the machine's locale.
                var csv = new StringBuilder("time_s,x,y,z,qx,qy,qz,qw,inliers,rmse,tracking_ok\n");
                // Rows hold the poses after every level rotation, matching the written points.
                foreach (var (t, pose, info) in trajRows)
                {
                    var (qw, qx, qy, qz) = pose.ToQuaternion();
                    csv.AppendLine(string.Join(",", new[] { t, pose.Tx, pose.Ty, pose.Tz, qx, qy, qz, qw }
                        .Select(v => v.ToString("G10", CultureInfo.InvariantCulture)))
                        + $",{info.Inliers},{info.Rmse.ToString("G4", CultureInfo.InvariantCulture)},{(info.Ok ? 1 : 0)}");
                }
                File.WriteAllText(options.TrajectoryCsvPath, csv.ToString());
            }
            swWrite.Stop();

            var timing = new Dictionary<string, double>
            {
                ["read+decode"] = slamSeconds - swOdom.Elapsed.TotalSeconds - swCollect.Elapsed.TotalSeconds,
                ["odometry"] = swOdom.Elapsed.TotalSeconds,
                ["collect+voxel"] = swCollect.Elapsed.TotalSeconds,
                ["colorize"] = swColor.Elapsed.TotalSeconds,
                ["write LAS"] = swWrite.Elapsed.TotalSeconds,
            };
            return new ConversionResult(topic, frameIndex, pointsRead, written, bounds,
                trackingLost, trackingLength, tilt, color?.ColoredFraction ?? 0, color?.ImagesUsed ?? 0, timing, frames,
                frames.Count(r => r.Strategy == "reset"));
        }
    }

    /// <summary>
    /// Point in sensor coordinates, with T in seconds relative to minTime.
    /// </summary>
    private readonly record struct RawPoint(double X, double Y, double Z, double Intensity, byte Ring, double T);

    /// <summary>
    /// Point in world coordinates after pose, deskew, voxel merging and level rotations.
    /// </summary>
    private readonly record struct OutPoint(double X, double Y, double Z, double Intensity, byte Ring, double T);

    /// <summary>
    /// One log line: the IMU tilt over the measured span and the dominant horizontal plane tilt, or
    /// the reason each is missing.
    /// </summary>
    internal static string FormatLevel(LevelReport r)
        => (r.UpImu != null ? $"IMU over {r.ImuSeconds:F0} s: {r.TiltImuDeg:F2}° from vertical" : "IMU: not available")
           + "; " + (r.UpPlane != null ? $"dominant horizontal plane ({r.PlaneFraction:P0} of the points): {r.TiltPlaneDeg:F2}°" : "no dominant horizontal plane");
}
