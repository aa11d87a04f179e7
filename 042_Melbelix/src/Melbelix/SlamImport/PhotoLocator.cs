/*
 * Places every compressed camera image from a bag onto a LiDAR trajectory. Run pairs image topics
 * with calibrated cameras and fills in any layout the operator did not give by detecting it,
 * storing the result in the options. For each image it shifts the stamp onto the LiDAR clock,
 * takes the trajectory pose at that time and composes it with the inverted camera extrinsic. Each
 * image becomes a PhotoPose, and the list is sorted by time and then camera. Run writes the list
 * as CSV and can also save the image bytes.
 */
using System.Globalization;
using System.IO;
using System.Text;

namespace Melbelix.SlamImport;

/// <summary>
/// Extrapolated is true when the image time lies outside the trajectory's start-to-end span.
/// </summary>
public sealed record PhotoPose(string File, string Camera, uint Seq, double StampSec, double RelTimeSec,
    Vec3 Position, (double Qx, double Qy, double Qz, double Qw) Quaternion, Vec3 OpticalAxis,
    ImageLayout Layout, bool Extrapolated);

public sealed class PhotoOptions
{
    public string ImageBagPath { get; set; } = "";
    public string CalibrationPath { get; set; } = "";
    public string CsvPath { get; set; } = "";
    public string? ExtractDir { get; set; }
    /// <summary>
    /// This value is added to every image stamp to bring it onto the LiDAR clock.
    /// </summary>
    public double TimeOffsetSec { get; set; }
    /// <summary>When set, only messages whose relative time falls within <see cref="TimeToleranceSec"/>
    /// of one of these are taken.</summary>
    public IReadOnlyList<double>? OnlyRelTimes { get; set; }
    public double TimeToleranceSec { get; set; } = 0.25;
    /// <summary>Layouts confirmed by the operator, keyed by camera. Unspecified cameras are detected.</summary>
    public Dictionary<string, ImageLayout> Layouts { get; set; } = new();
    public Action<string>? Log { get; set; }
    public CancellationToken Cancel { get; set; }
}

public static class PhotoLocator
{
    public static List<PhotoPose> Run(IReadOnlyList<Vec3> pts, Trajectory traj, double firstLidarStamp, PhotoOptions o)
    {
        var log = o.Log;
        var cams = CameraCalibration.Load(o.CalibrationPath);
        using var bag = new BagReader(o.ImageBagPath);
        var topics = bag.ListTopics();
        // One compressed topic per calibrated camera, matched by the camera name anywhere in the topic.
        var imageTopics = topics.Keys.Where(c => c.MessageType.EndsWith("CompressedImage"))
            .Select(c => (Conn: c, Cam: cams.Keys.FirstOrDefault(k => c.Topic.Contains(k, StringComparison.OrdinalIgnoreCase))))
            .Where(x => x.Cam != null)
            .Select(x => (x.Conn, Cam: x.Cam!))
            .ToList();
        if (imageTopics.Count == 0)
            throw new InvalidDataException("No CompressedImage topic matching the cameras of the calibration was found in the image bag.");

        // Which way the image is rotated relative to the optical convention of the calibration.
        var undetected = imageTopics.Where(x => !o.Layouts.ContainsKey(x.Cam)).ToList();
        if (undetected.Count > 0)
            foreach (var kv in CameraLayoutDetector.Detect(pts, traj, bag, cams, undetected, o.TimeOffsetSec,
                         CameraCalibration.LoadModel(o.CalibrationPath), log))
                o.Layouts[kv.Key] = kv.Value;
        if (o.ExtractDir != null) Directory.CreateDirectory(o.ExtractDir);

        var result = new List<PhotoPose>();
        var inv = CultureInfo.InvariantCulture;
        foreach (var (conn, cam) in imageTopics)
        {
            var cc = cams[cam];
            var r = cc.Rcl; var t = cc.Tcl;
            // The rotation is the transpose of Rcl and the translation is −Rclᵀ·Tcl. Together they
            // invert the rigid transform given by Rcl and Tcl, so composing it after the
            // trajectory pose gives the camera pose in the trajectory frame.
            var extrinsic = new Pose(r[0], r[3], r[6], r[1], r[4], r[7], r[2], r[5], r[8],
                -(r[0] * t[0] + r[3] * t[1] + r[6] * t[2]),
                -(r[1] * t[0] + r[4] * t[1] + r[7] * t[2]),
                -(r[2] * t[0] + r[5] * t[1] + r[8] * t[2]));

            var layout = o.Layouts[cam];
            foreach (var msg in bag.ReadMessages(c => c.Id == conn.Id, true))
            {
                o.Cancel.ThrowIfCancellationRequested();
                // The sequence number comes from the first 4 bytes of the raw message.
                uint seq = HeaderSeq(msg.Data);
                var cm = CompressedImageMsg.Parse(msg.Data);
                // Stamp 100.5, offset −0.2 and first LiDAR stamp 90 give rel = 10.3.
                double rel = cm.StampSec + o.TimeOffsetSec - firstLidarStamp;
                // With OnlyRelTimes {10.0} and a tolerance of 0.25, an image at 10.3 is skipped
                // while one at 10.2 is kept.
                if (o.OnlyRelTimes != null && !o.OnlyRelTimes.Any(x => Math.Abs(x - rel) <= o.TimeToleranceSec)) continue;

                double tLoc = cm.StampSec + o.TimeOffsetSec;
                // A 1 µs slack keeps images stamped exactly at the trajectory ends from being
                // flagged.
                var inTime = tLoc >= traj.StartTime - 1e-6 && tLoc <= traj.EndTime + 1e-6;
                // The pose is still computed outside the trajectory span. Such images are only
                // marked through Extrapolated.
                var pose = traj.PoseAt(tLoc) * extrinsic;
                var q = pose.ToQuaternion();
                // Third column: where the camera points (third axis of the camera basis in LiDAR/odom frame).
                var axis = new Vec3(pose.R02, pose.R12, pose.R22);

                // Camera "left", seq 42 and rel 10.3 give "left_000042_10.300s.jpg".
                string fileName = FormattableString.Invariant($"{cam}_{seq:D6}_{rel:F3}s.jpg");
                result.Add(new PhotoPose(fileName, cam, seq, cm.StampSec, rel,
                    pose.Translation, (q.X, q.Y, q.Z, q.W), axis, layout, !inTime));
                // The compressed payload is saved unchanged under the .jpg name.
                if (o.ExtractDir != null) File.WriteAllBytes(Path.Combine(o.ExtractDir, fileName), cm.Data);
            }
        }
        // Sorting interleaves the cameras by time, and cameras taken at equal times follow name
        // order.
        result = result.OrderBy(p => p.RelTimeSec).ThenBy(p => p.Camera).ToList();

        // CSV with the pose of each photo and the clockwise rotation that brings it to the calibration's convention.
        var csv = new StringBuilder("file,camera,seq,stamp_s,t_rel_s,x,y,z,qx,qy,qz,qw,axis_x,axis_y,axis_z,layout,rotate_cw_deg_to_calibration,outside_trajectory\n");
        foreach (var p in result)
            csv.Append(string.Join(",",
                p.File, p.Camera, p.Seq.ToString(inv), p.StampSec.ToString("F3", inv), p.RelTimeSec.ToString("F3", inv),
                p.Position.X.ToString("F4", inv), p.Position.Y.ToString("F4", inv), p.Position.Z.ToString("F4", inv),
                p.Quaternion.Qx.ToString("F6", inv), p.Quaternion.Qy.ToString("F6", inv),
                p.Quaternion.Qz.ToString("F6", inv), p.Quaternion.Qw.ToString("F6", inv),
                p.OpticalAxis.X.ToString("F4", inv), p.OpticalAxis.Y.ToString("F4", inv), p.OpticalAxis.Z.ToString("F4", inv),
                p.Layout, LayoutInfo.RotationCwDeg(p.Layout), p.Extrapolated ? 1 : 0))
            .Append('\n');
        File.WriteAllText(o.CsvPath, csv.ToString());

        log?.Invoke($"Photos: {result.Count} written to {o.CsvPath}"
            + (o.ExtractDir != null ? ", JPEGs in " + o.ExtractDir : "")
            + (result.Any(p => p.Extrapolated) ? $"; {result.Count(p => p.Extrapolated)} outside the trajectory time range (position = nearest end of the path)" : ""));
        return result;
    }

    private static uint HeaderSeq(byte[] msg) => BitConverter.ToUInt32(msg, 0);
}
