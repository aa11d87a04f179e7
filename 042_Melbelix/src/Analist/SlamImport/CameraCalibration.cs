/*
 * Reads a calibration JSON file. LoadModel returns the string at device.model, or null if either
 * property is absent. Load builds one FisheyeCamera per property of camera_info, keyed by that
 * property's name. Intrinsics come from K, distortion from coeff, and rotation plus translation
 * from the same-named entry under out_put.
 */
using System.Text.Json;

namespace Analist.SlamImport;

public sealed class FisheyeCamera
{
    public string Name { get; init; } = "";
    public double Fx, Fy, Cx, Cy, K1, K2, K3, K4;
    /// <summary>Vignetting polynomial in θ·√2 (even powers 2..14); all zero = no correction.</summary>
    public double C1, C2, C3, C4, C5, C6;
    public double[] Rcl = new double[9];
    public double[] Tcl = new double[3];
}

public static class CameraCalibration
{
    public static string? LoadModel(string path)
    {
        using var doc = JsonDocument.Parse(File.ReadAllText(path));
        return doc.RootElement.TryGetProperty("device", out var dev) && dev.TryGetProperty("model", out var m) ? m.GetString() : null;
    }

    public static Dictionary<string, FisheyeCamera> Load(string path)
    {
        using var doc = JsonDocument.Parse(File.ReadAllText(path));
        var dict = new Dictionary<string, FisheyeCamera>();
        foreach (var kv in doc.RootElement.GetProperty("camera_info").EnumerateObject())
        {
            var k = kv.Value.GetProperty("K").EnumerateArray().Select(e => e.GetDouble()).ToArray();
            var coeff = kv.Value.GetProperty("coeff").EnumerateArray().Select(e => e.GetDouble()).ToArray();
            // Each camera_info name must also appear under out_put with a transform_matrix,
            // because GetProperty throws when it is missing.
            var M = doc.RootElement.GetProperty("out_put").GetProperty(kv.Name).GetProperty("transform_matrix")
                .EnumerateArray().Select(r => r.EnumerateArray().Select(e => e.GetDouble()).ToArray()).ToArray();
            // K is read as a row-major 3x3, so index 0 is fx, 2 is cx, 4 is fy and 5 is cy. The
            // C1..C6 vignetting terms are not set here and stay zero.
            var cam = new FisheyeCamera { Name = kv.Name, Fx = k[0], Cx = k[2], Fy = k[4], Cy = k[5],
                                          K1 = coeff[0], K2 = coeff[1], K3 = coeff[2], K4 = coeff[3] };
            // The upper-left 3x3 of transform_matrix is copied row-major into Rcl and its fourth
            // column into Tcl. Any fourth row is ignored.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++) cam.Rcl[i * 3 + j] = M[i][j];
                cam.Tcl[i] = M[i][3];
            }
            dict[kv.Name] = cam;
        }
        return dict;
    }
}
