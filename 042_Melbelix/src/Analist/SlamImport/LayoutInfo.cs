namespace Analist.SlamImport;

// Supporting computations for the slam-point-cloud reader:
// stored↔calibration pixel transform and rotation degrees for the compute engine.
public static class LayoutInfo
{
    // Rotated layouts use a portrait 3000x4000 calibration size; otherwise the size follows
    // the stored orientation.
    public static (int calW, int calH) CalSize(ImageLayout l, bool storedLandscape)
        => l is ImageLayout.Cw or ImageLayout.Ccw
            ? (3000, 4000)
            : (storedLandscape ? (4000, 3000) : (3000, 4000));

    // Maps a calibration-orientation pixel (u,v) into the stored buffer; calW/calH: calibration size.
    public static void ToStored(ImageLayout l, double u, double v, int calW, int calH, out double x, out double y)
    {
        switch (l)
        {
            case ImageLayout.Direct: x = u;         y = v;         break;
            case ImageLayout.Rot180: x = calW - u;  y = calH - v;  break;
            // Example with calW 3000: calibration pixel (u=100, v=50) lands at stored (50, 2900).
            case ImageLayout.Cw:     x = v;         y = calW - u;  break;
            // Covers Ccw and any other value, mirroring the 270 default in RotationCwDeg.
            default:                 x = calH - v;  y = u;         break;
        }
    }

    // Clockwise rotation in degrees for each layout
    public static int RotationCwDeg(ImageLayout l) => l switch
    {
        ImageLayout.Direct => 0,
        ImageLayout.Rot180 => 180,
        ImageLayout.Cw => 90,
        _ => 270,
    };

    /// <summary>
    /// Decides by which principal point is nearer: (1500, 2000) for portrait 3000x4000 or (2000,
    /// 1500) for landscape.
    /// </summary>
    public static bool CalibrationIsPortrait(FisheyeCamera c)
        => Math.Abs(c.Cx - 1500) + Math.Abs(c.Cy - 2000) < Math.Abs(c.Cx - 2000) + Math.Abs(c.Cy - 1500);

    // Known per-camera layouts by device model; null when unknown.
    public static ImageLayout? Prior(string? model, string cam) =>
        (model?.ToUpperInvariant(), cam.ToLowerInvariant()) switch
        {
            ("JMK6", "left" or "right") => ImageLayout.Ccw,
            ("JMK1", "back" or "left") => ImageLayout.Direct,
            ("JMK1", "front" or "right") => ImageLayout.Rot180,
            _ => null,
        };
}
