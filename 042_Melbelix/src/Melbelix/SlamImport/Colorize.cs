using Melbelix.Slam;

namespace Melbelix.SlamImport;

/// <summary>
/// Settings for colouring the point cloud. Defaults apply when a property is left unset.
/// </summary>
public sealed class ColorizeOptions
{
    // ---- input ----
    /// <summary>Image bag; leave empty to use the SLAM bag's compressed-image topics.</summary>
    public string ImageBagPath { get; set; } = "";
    /// <summary>Override camera_calibration.yaml path; empty = look next to the bag.</summary>
    public string CalibrationPath { get; set; } = "";
    /// <summary>Decode each stored image at this fraction of its stored size.
    /// Set to 1 for full resolution.</summary>
    public float DecodeScale { get; set; } = 0.5f;
    /// <summary>
    /// Per-camera colour balance (per-channel log ratio over points seen by two cameras,
    /// median, geometric mean of one): removes the colour bias between cameras, which
    /// reads as seams, while keeping the overall brightness.
    /// </summary>
    public bool BalanceCameras { get; set; } = true;

    public int FusionViews { get; set; } = 8;
    public double BestViewGuard { get; set; } = 60.0;
    public double MaxRangeM { get; set; } = 40.0;
    public int ZBufferCellPx { get; set; } = 16;
    /// <summary>
    /// Largest angle from the optical axis, in degrees, at which points are projected.
    /// </summary>
    public double MaxThetaDeg { get; set; } = 88.0;
    public bool AutoTimeOffset { get; set; } = true;
    /// <summary>Time offset between images and trajectory, in seconds.</summary>
    public double TimeOffsetSec { get; set; }
    /// <summary>Search range for the time offset, in seconds either side (searched in 50 ms steps).</summary>
    public double TimeOffsetSearchSec { get; set; } = 0.25;
    public Dictionary<string, Vec3> ExtraRotationDeg { get; set; } = new();
    public bool WhiteBalance { get; set; } = true;
    public ToneSettings Tone { get; set; } = new();
    public ToneMode ToneChoice { get; set; }

    // ---- method ----
    public ColorMode Mode { get; set; } = ColorMode.TimeGated;
    /// <summary>
    /// Width of the time window, in seconds.
    /// </summary>
    public double TimeWindowSec { get; set; } = 0.5;
    public double QualityPower { get; set; } = 3.0;
    public bool SelectSharpImages { get; set; } = true;
    public double WindowMeters { get; set; } = 0.15;
    public double WindowDegrees { get; set; } = 6.0;
    public double WindowSeconds { get; set; } = 0.3;
    public FusionMode Fusion { get; set; }
    /// <summary>
    /// Fill points that no image coloured (see <see cref="ColorizeResult.FilledFraction"/>).
    /// </summary>
    public bool FillUncolored { get; set; } = true;
    /// <summary>Optional per-point capture time, parallel to the points, used with
    /// <see cref="WindowSeconds"/> as the half-width. Leave null if unknown.</summary>
    public double[]? PointTimes { get; set; }

    // ---- automatic parameter tuning ----
    /// <summary>Tune the parameters automatically before colorizing.</summary>
    public bool AutoTune { get; set; }
    /// <summary>Minimum per-toggle improvement to accept a change.</summary>
    public double AutoTuneMinGain { get; set; } = 0.08;
    /// <summary>Images sampled per camera when scoring candidates.</summary>
    public int AutoTuneImagesPerCamera { get; set; } = 10;
    /// <summary>Centre points scored per candidate trial.</summary>
    public int AutoTunePoints { get; set; } = 40_000;

    // ---- output ----
    /// <summary>Progress and diagnostic messages.</summary>
    public Action<string>? Log { get; set; }
    public CancellationToken Cancel { get; set; }

    /// <summary>
    /// Per-camera image layout, keyed by the same camera names as the calibration.
    /// </summary>
    public Dictionary<string, ImageLayout> Layouts { get; set; } = new();   // per camera
}

public sealed class ColorizeResult
{
    /// <summary>
    /// One byte per point and channel, indexed in parallel with the input points.
    /// </summary>
    public byte[] R = Array.Empty<byte>(), G = Array.Empty<byte>(), B = Array.Empty<byte>();  // 0-255
    /// <summary>
    /// True for points that got a colour, in parallel with R, G and B.
    /// </summary>
    public bool[] Colored = Array.Empty<bool>();
    /// <summary>Fraction coloured from direct images (the rest, if any, is the optional fill).</summary>
    public double ColoredFraction;
    /// <summary>
    /// Fraction of points coloured by the optional fill rather than from images.
    /// </summary>
    public double FilledFraction;
    public int ImagesUsed;
    public int ImagesSeen;
    public string TuneSummary = "";
}
