using System;
using System.Collections.Generic;
using System.Text;

namespace Melbelix.SlamImport.EvroTec;

/// <summary>Optional first-pass display adjustment for exported photos. It changes only the exported image copies,
/// never the source images, their pixel values, calibration rotation, descriptors, matching, or reconstruction.</summary>
public sealed class ToneRequest
{
    /// <summary>Revealed shadow exponent; values below 1 brighten shadows. Null means the selected preset only.</summary>
    public double? Gamma { get; init; }

    /// <summary>Saturation multiplier applied after the tone curve. Default 1.2.</summary>
    public double Saturation { get; init; } = 1.2;

    /// <summary>Brightness multiplier applied after the tone curve. Default 1.</summary>
    public double Brightness { get; init; } = 1.0;

    /// <summary>Stretches each RGB channel independently to its 0.5th–99.8th percentiles.</summary>
    public bool Levels { get; init; } = true;
}

/// <summary>All the knobs of one import.</summary>
public sealed class ImportRequest
{
    /// <summary>Path to the .bag / .db3 image flow, or null for cloud-only conversion. The image topics live in the same bag as the lidar
    /// flow <see cref="LidarBagPath"/> (Obsato rovers record both simultaneously); that flow reads fine with the camera topics selected,
    /// so when this is null and a lidar flow exists the export runs the image pipeline on the lidar file automatically — one drive with
    /// the two flows under separate topic selections is indistinguishable from this). A purely camera-only recording (no lidar flow at
    /// all) imports as a cloud of 0 points with the photos, trajectory and images exported.</summary>
    public string? ImageBagPath { get; init; }

    /// <summary>Converted calibration folder (its <c>calib/</c> subfolder, or the folder itself). Null = compute defaults.</summary>
    public string? CalibrationPath { get; init; }

    /// <summary>Where photographic colour comes from when <see cref="LocatePhotos"/> has written the dense direct-placement
    /// observations.</summary>
    public ColorPolicy Color { get; init; }

    /// <summary>Added to each image bag stamp before it is used for image timing and photo matching (seconds). This corrects a known offset
    /// between the two recorders' clocks (a phone logging MARK times does not share the lidar bag's clock) without editing calibration files.
    /// Null = the host's own stamps, unmodified (every cross-context caller and sensor-native bag).</summary>
    public double? ImageTimeOffsetSec { get; init; }

    /// <summary>Optional colour adjustment applied while exporting photos or embedding them in the PDF.</summary>
    public ToneMode Tone { get; init; }

    /// <summary>Optional black-point/white-point leveling applied while exporting or embedding photos.</summary>
    public LevelMode Level { get; init; }

    /// <summary>Optional small-scale chroma/ringing reduction applied while exporting or embedding photos.</summary>
    public bool Denoise { get; init; }

    /// <summary>Write the exported <c>photos.csv</c> by direct provenance-aware placement (dense station poses and strictly-causal
    /// odometry), and point the export at a matching folder of exact-stamp photos when <see cref="PhotosDirectory"/> is null. Normal
    /// driving imports leave this false and are untouched.</summary>
    public bool LocatePhotos { get; init; }

    /// <summary>Where the photos matching <see cref="PhotoTimesSec"/> are read from. Meaningful only when <see cref="LocatePhotos"/> is on
    /// — then it overrides where the image files are looked for; null means the matching folder of the export.</summary>
    public string? PhotosDirectory { get; init; }

    /// <summary>The image acquisition times when <see cref="LocatePhotos"/> is on: each selects the matching exact-stamp image, never a
    /// nearest neighbour. Kept inside the data flow's timeline, so no acquisition date is needed (a phone's MARK and the bag share no clock).</summary>
    public IReadOnlyList<double>? PhotoTimesSec { get; init; }

    /// <summary>Extra/override settings applied on top of the conversion defaults; null = defaults only.</summary>
    public Action<ConversionOptions>? Customize { get; init; }

    /// <summary>A fully formed lidar bag (/livox/lidar + ImuLog + LidarRaw, all §3 fields) to convert alongside the image flow when
    /// <see cref="LocatePhotos"/> is on: its messages are appended as one more producer — after the image streams, before the
    /// time-ordered locate merge — exactly as if they had been in the image bag, but every tracking stream comes from this bag, so
    /// both flows of a station can contribute observations without tripling the bag scan cost; the import otherwise runs the image
    /// pipeline on the lidar bag itself (auto image flow below).</summary>
    public string LidarBagPath { get; init; } = "";

    /// <summary>Path of the LAS file to write.</summary>
    public string OutputLasPath { get; init; } = "";

    /// <summary>
    /// Voxel edge in metres used when thinning the cloud; 0.02 keeps at most one point per 2 cm
    /// cube.
    /// </summary>
    public double VoxelSizeM { get; init; } = 0.02;
    public bool Deskew { get; init; } = true;
    public bool GyroUndistort { get; init; } = true;
    public bool UseImuPrior { get; init; } = true;
    /// <summary>
    /// Matching window in seconds between a photo stamp and the scan timeline; 0.25 accepts a photo
    /// within a quarter second either side.
    /// </summary>
    public double PhotoToleranceSec { get; init; } = 0.25;
    public bool WriteTrajectory { get; init; } = true;
    public bool WriteDiagnostics { get; init; } = true;
}

/// <summary>Outcome of an import. On failure <see cref="Error"/> explains why and the output file(s) are absent.</summary>
public sealed class ImportResult
{
    /// <summary>
    /// Success reports whether outputs were written; it is independent of Quality, which rates the
    /// tracking.
    /// </summary>
    public bool Success { get; init; }
    public ImportQuality Quality { get; init; }
    public string? Error { get; init; }

    /// <summary>
    /// Output paths are null for products that were not written.
    /// </summary>
    public string? OutputLas { get; init; }
    public string? TrajectoryCsv { get; init; }
    public string? DiagnosticsCsv { get; init; }
    /// <summary>The parsed <c>photos.csv</c> path when the flow carries a photo topic and <c>LocatePhotos</c> was on; null otherwise.</summary>
    public string? PhotosCsv { get; init; }
    /// <summary>The folder of station-acquisition JPEGs + <c>photos.csv</c> + <c>trajectory.csv</c> when the flow carries a photo
    /// topic and <c>LocatePhotos</c> was on; null otherwise. The directory now holds only the still output; <c>scan.laz</c> is a separate product.</summary>
    public string? PhotosDirectory { get; init; }

    public long Points { get; init; }
    public int Frames { get; init; }
    public double PathLengthM { get; init; }
    /// <summary>
    /// LostFrames and MapRestarts are the counts quoted in the summary when tracking is Degraded.
    /// </summary>
    public int LostFrames { get; init; }
    public int MapRestarts { get; init; }
    public double GravityTiltDeg { get; init; }
    /// <summary>Fraction of points coloured directly from images; zero when no images were used.</summary>
    public double ColoredFraction { get; init; }
    /// <summary>Calibrated images accepted by the filters and folded into the image colouring.</summary>
    public int ImagesUsed { get; init; }
    public Bounds3D Bounds { get; init; }
    public TimeSpan Elapsed { get; init; }
    public ConversionResult Conversion { get; init; }

    /// <summary>Per-stage seconds. <c>frames</c> is decode + slice, <c>convergence</c> is the mapping loop, <c>tracking_tail</c> is
    /// the trajectory pass, <c>locate</c> is the photo placement (scan + fusion + CSV write) and <c>cloud</c> is the .laz write —
    /// with <c>convergence</c> carrying the tracker's own phases (<c>odom.*</c>, <c>scan</c>, <c>register</c>, <c>gravity.*</c> and
    /// <c>read</c>, the image reader's decode span).</summary>
    public IReadOnlyDictionary<string, double> TimingsSec { get; init; } = new Dictionary<string, double>();
    /// <summary>
    /// Warnings are appended one per line to the summary; LogLines are not included in it.
    /// </summary>
    public IReadOnlyList<string> Warnings { get; init; } = Array.Empty<string>();
    public IReadOnlyList<string> LogLines { get; init; } = Array.Empty<string>();

    /// <summary>One-paragraph summary for a message box.</summary>
    public string SummaryIt()
    {
        // A failed import returns only the error text; none of the counts, timings or warnings are
        // reported, since the output files are absent.
        if (!Success) return "Importazione non riuscita: " + Error;
        var sb = new StringBuilder();
        // Success and tracking quality are separate: an import can finish and still have Quality
        // Failed, in which case the summary opens by saying the cloud is not reliable instead of
        // reporting a plain import.
        sb.Append(Quality == ImportQuality.Failed
            ? "Importazione conclusa, ma il tracciamento è fallito: la nuvola non è affidabile."
            : "Nuvola importata.");
        // Points uses N0 for thousands separators from the current culture, path length keeps one
        // decimal, and elapsed time is rounded to whole seconds.
        sb.Append($" {Points:N0} punti, {Frames} frame, percorso {PathLengthM:F1} m, in {Elapsed.TotalSeconds:F0} s.");
        // Only Degraded adds the lost-frame and map-restart counts; Ok gets a short reassurance,
        // and Failed adds nothing here because the opening sentence already covers it.
        if (Quality == ImportQuality.Good) sb.Append(" Tracciamento regolare.");
        else if (Quality == ImportQuality.Degraded)
            sb.Append($" ATTENZIONE: tracciamento incerto ({LostFrames} frame persi, {(MapRestarts == 1 ? "1 riavvio" : MapRestarts + " riavvii")} della mappa).");
        // The colour sentence appears only when at least one image was used, so a cloud-only
        // conversion never reports a meaningless 0% coloured. P0 renders the fraction as a whole
        // percentage, e.g. 0.734 becomes about 73%.
        if (ImagesUsed > 0) sb.Append($" Colore da {ImagesUsed} immagini ({ColoredFraction:P0} dei punti colorati direttamente).");
        // Each warning goes on its own line after the paragraph, prefixed with a dash, so a
        // message box shows them as a list.
        foreach (var w in Warnings) sb.Append("\n- ").Append(w);
        return sb.ToString();
    }
}
