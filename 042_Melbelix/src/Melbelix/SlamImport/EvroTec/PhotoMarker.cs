using System.IO;
using System.Text.Json;

namespace Melbelix.SlamImport.EvroTec;

/// <summary>One usable image acquisition found in the data flow: the metadata line and the image file matched to it by (camera, sequence
/// number). Coordinates are in the PROJECTED frame (UTM, true metres — the same system as the point cloud and the LAS file), so the rover right
/// click places a marker near the photo spot; the quaternion is the device frame rotation Field Capture uses (x, y, z, w).</summary>
/// <param name="OutsideTrajectory">True when the surveying centre position is OUTSIDE what the scan covers at that time — the photo can't be placed where it
/// was taken (an exterior shot right by a doorway, where the lidar arc stops, or before tracking began / after it was lost); the pose is
/// extrapolated at the last (or first) valid attitude, so X/Y/Z are approximate — possibly off by metres — rather than computed there.
/// False when the time is covered: the position is interpolated between real lidar poses and is reliable.</param>
public sealed record PhotoMarker(string File, string Camera, uint Seq, double StampSec, double RelTimeSec,
                                 double X, double Y, double Z, double Qx, double Qy, double Qz, double Qw,
                                 double AxisX, double AxisY, double AxisZ, string Layout, int RotateCwDegToCalibration,
                                 bool OutsideTrajectory);

/// <summary>Result of one <see cref="DataFlowSlicer"/> run: how many messages were selected (all four CSVs in that directory carry exactly
/// that many data rows), how many bytes were written, and the slice CSV's path.</summary>
public sealed record SliceResult(int Messages, long Bytes, string OutputPath);
