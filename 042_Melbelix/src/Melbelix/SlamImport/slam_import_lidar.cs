/*
 * Defines the option enums for a LiDAR scan import and a service that runs imports, inspects bags,
 * retones a LAS and slices a bag. An import flows from Discover, which locates the image bag and
 * calibration, through request checks and a ConversionOptions build, into SlamBagToLas.Convert.
 * Stage callbacks from the conversion are mapped onto one weighted overall fraction. The tracking
 * counts are then graded into a quality level and a result that carries warnings. The one shared
 * state is a single-slot semaphore that serialises Import calls. Inspect, ReadPhotos, Retone and
 * SliceBag do not take it.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Melbelix.SlamImport
{
    public enum ColorMode
    {
        Global = 0,
        TimeGated = 1,
    }

    public enum FusionMode
    {
        Median = 0,
        Best = 1,
    }

    public interface IPoseProvider
    {
        Pose GetPose(double frameTimeSec);
    }

    public enum ImageLayout
    {
        Direct = 0,
        Rot180 = 1,
        Cw = 2,
        Ccw = 3,
    }

    public enum LevelMode
    {
        Hybrid = 0,
        Estimate = 1,
        Trajectory = 2,
        Plane = 3,
        Off = 4,
    }

    public enum ToneMode
    {
        Auto = 0,
        Classic = 1,
        RayStudio = 2,
    }

    public enum TrackFail
    {
        None = 0,
        TooFewInliers = 1,
        HighResidual = 2,
        SingularSystem = 3,
        StepTooLarge = 4,
        NotFinite = 5,
        LowInlierRatio = 6,
    }
}

namespace Melbelix.SlamImport.EvroTec
{
    public enum CloudFormat
    {
        Unknown = 0,
        PointCloud2 = 1,
        LivoxCustomMsg = 2,
    }

    public enum ColorPolicy
    {
        Auto = 0,
        Off = 1,
        Required = 2,
    }

    public enum ImportQuality
    {
        Good = 0,
        Degraded = 1,
        Failed = 2,
    }

    /// <summary>
    /// The declared order matches the order of the progress bands in Import, and Done is the only
    /// stage that bypasses the progress throttle.
    /// </summary>
    public enum ImportStage
    {
        Preparing = 0,
        Slam = 1,
        Colour = 2,
        Photos = 3,
        Writing = 4,
        Done = 5,
    }

    /// <summary>Servizio di importazione: individua i file della scansione, ispeziona i bag,
    /// converte il bag LiDAR in LAS (con colore e posizione delle foto opzionali), ritona
    /// un LAS e ritaglia un bag su un intervallo di tempo. Una sola importazione alla volta.</summary>
    public sealed class EvroTecSlamService : IDisposable
    {
        /// <summary>
        /// Held for the whole of Import and released in its finally block; Inspect, Retone and
        /// SliceBag never touch it, so they can run alongside an import.
        /// </summary>
        private readonly SemaphoreSlim _gate = new SemaphoreSlim(1, 1);

        public event Action<string> LogMessage;

        /// <summary>
        /// A count of zero means an import holds the slot; this is only a snapshot and can change
        /// right after it is read.
        /// </summary>
        public bool IsBusy => _gate.CurrentCount == 0;

        /// <summary>Cerca accanto al bag LiDAR (e nella cartella superiore) il bag delle immagini e la calibrazione.</summary>
        public static ScanFiles Discover(string lidarBagPath)
        {
            string full = Path.GetFullPath(lidarBagPath);
            string dir = Path.GetDirectoryName(full) ?? ".";
            var searchDirs = new List<string> { dir };
            string parent = Directory.GetParent(dir)?.FullName;
            if (parent != null)
                searchDirs.Add(parent);

            string name = Path.GetFileName(full);
            string imageBag = null;
            // The six-character prefix is swapped, so "LIDAR_scan1.bag" becomes "IMAGE_scan1.bag".
            // The bag's own folder is tried before the parent folder, and the first existing file
            // wins.
            if (name.StartsWith("LIDAR_", StringComparison.OrdinalIgnoreCase))
                imageBag = searchDirs.Select(d => Path.Combine(d, "IMAGE_" + name.Substring(6))).FirstOrDefault(File.Exists);

            // The fallback only searches the bag's own folder, and it is taken only when exactly
            // one IMAGE_*.bag exists there; with none or several candidates the image bag stays
            // null.
            if (imageBag == null && Directory.Exists(dir))
            {
                string[] candidates = Directory.GetFiles(dir, "IMAGE_*.bag");
                if (candidates.Length == 1)
                    imageBag = candidates[0];
            }

            string calibration = CalibrationLocator.Find(searchDirs);
            // The suggested output is the bag's name with a .las extension, placed in the bag's
            // folder.
            return new ScanFiles(full, imageBag, calibration,
                Path.Combine(dir, Path.GetFileNameWithoutExtension(full) + ".las"));
        }

        public Task<BagInfo> InspectAsync(string bagPath, CancellationToken ct = default)
            => Task.Run(() => Inspect(bagPath, ct), ct);

        public BagInfo Inspect(string bagPath, CancellationToken ct = default)
        {
            if (!File.Exists(bagPath))
                throw new FileNotFoundException("Bag non trovato.", bagPath);

            using (var reader = new BagReader(bagPath))
            {
                var counts = new Dictionary<BagConnection, int>();
                // NaN marks "no message seen yet", so the first message sets both bounds; min and
                // max are tracked, so message order does not matter.
                double first = double.NaN;
                double last = double.NaN;
                int n = 0;

                foreach (BagMessage msg in reader.ReadMessages(_ => true, false))
                {
                    // Cancellation is checked once every 1024 messages, when n is a multiple of
                    // 1024, to keep the per-message cost low.
                    if ((++n & 1023) == 0)
                        ct.ThrowIfCancellationRequested();
                    // GetValueOrDefault yields 0 for a connection not yet seen, so its first
                    // message stores 1.
                    counts[msg.Connection] = counts.GetValueOrDefault(msg.Connection) + 1;
                    if (double.IsNaN(first) || msg.TimeSec < first)
                        first = msg.TimeSec;
                    if (double.IsNaN(last) || msg.TimeSec > last)
                        last = msg.TimeSec;
                }

                List<BagTopicInfo> topics = counts
                    .Select(kv => new BagTopicInfo(kv.Key.Topic, kv.Key.MessageType, kv.Value))
                    .OrderBy(t => t.Topic)
                    .ToList();

                // PointCloud2 is preferred over a Livox CustomMsg topic. When several topics
                // match, the first in topic-name order is taken, because the list was sorted just
                // above.
                BagTopicInfo cloud = topics.FirstOrDefault(t => t.MessageType.EndsWith("PointCloud2"))
                                     ?? topics.FirstOrDefault(t => t.MessageType.EndsWith("CustomMsg"));

                CloudFormat format = cloud is null ? CloudFormat.Unknown
                    : cloud.MessageType.EndsWith("PointCloud2") ? CloudFormat.PointCloud2
                    : CloudFormat.LivoxCustomMsg;

                // An empty bag leaves first as NaN, so it reports a duration of 0 rather than NaN.
                return new BagInfo(
                    Path.GetFullPath(bagPath),
                    new FileInfo(bagPath).Length,
                    double.IsNaN(first) ? 0.0 : last - first,
                    format,
                    cloud?.Topic,
                    cloud?.Count ?? 0,
                    topics.Any(t => t.MessageType.EndsWith("/Imu") || t.MessageType == "sensor_msgs/Imu"),
                    topics.Any(t => t.MessageType.EndsWith("CompressedImage")),
                    topics);
            }
        }

        public Task<ImportResult> ImportAsync(ImportRequest request, IProgress<ImportProgress> progress = null, CancellationToken ct = default)
            => Task.Run(() => Import(request, progress, ct), ct);

        public ImportResult Import(ImportRequest request, IProgress<ImportProgress> progress = null, CancellationToken ct = default)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            var log = new List<string>();
            var warnings = new List<string>();
            var sw = Stopwatch.StartNew();

            // Lines are added under a lock because conversion callbacks may call this off the
            // caller's thread; subscribers to LogMessage see every line as it is added.
            void Log(string s)
            {
                lock (log)
                    log.Add(s);
                LogMessage?.Invoke(s);
            }

            // Failures are returned as a result rather than thrown, with a copy of the log taken
            // at that moment.
            ImportResult Fail(string message)
            {
                Log("ERROR: " + message);
                return new ImportResult
                {
                    Success = false,
                    Quality = ImportQuality.Failed,
                    Error = message,
                    Elapsed = sw.Elapsed,
                    Warnings = warnings,
                    LogLines = log.ToList(),
                };
            }

            // If cancellation fires while waiting, the exception is raised before the try, so the
            // finally block does not release a slot that was never taken.
            _gate.Wait(ct);
            // Filled just before conversion starts, so that on cancellation every output file this
            // run may have begun can be deleted.
            var outputs = new List<string>();
            try
            {
                ct.ThrowIfCancellationRequested();
                if (string.IsNullOrWhiteSpace(request.LidarBagPath) || !File.Exists(request.LidarBagPath))
                    return Fail("File LiDAR (.bag) non trovato: " + request.LidarBagPath);
                if (string.IsNullOrWhiteSpace(request.OutputLasPath))
                    return Fail("Percorso del file LAS di uscita non indicato.");

                ScanFiles found = Discover(request.LidarBagPath);
                // Explicit paths in the request always win; discovered files are only used when
                // colour or photo location needs the camera.
                bool needsCamera = request.Color != ColorPolicy.Off || request.LocatePhotos;
                string imageBag = request.ImageBagPath ?? (needsCamera ? found.ImageBag : null);
                string calibration = request.CalibrationPath ?? (needsCamera ? found.Calibration : null);

                // This check also covers explicit paths, so a wrong user-supplied path fails here
                // rather than partway through the conversion.
                if (imageBag != null && !File.Exists(imageBag))
                    return Fail("File immagini (.bag) non trovato: " + imageBag);
                if (calibration != null && !File.Exists(calibration))
                    return Fail("File di calibrazione non trovato: " + calibration);

                bool haveCamera = imageBag != null && calibration != null;
                if (request.Color == ColorPolicy.Required && !haveCamera)
                {
                    // Only the missing parts are named; when both are missing they are joined with
                    // " e ".
                    string missing = string.Join(" e ", new[]
                    {
                        imageBag == null ? "il bag delle immagini (IMAGE_*.bag)" : null,
                        calibration == null ? "il file di calibrazione (calib*.json)" : null,
                    }.Where(x => x != null));
                    return Fail("Colore richiesto ma manca " + missing + ".");
                }
                if (request.Color == ColorPolicy.Auto && !haveCamera)
                    warnings.Add("Nuvola importata senza colore: " + (imageBag == null
                        ? "bag delle immagini non trovato"
                        : "calibrazione non trovata (cercata nella sottocartella \"calibration\" e accanto ai bag)") + ".");
                if (request.LocatePhotos && !haveCamera)
                    warnings.Add("Posizione delle foto non calcolata: servono il bag delle immagini e la calibrazione.");

                string outDir = Path.GetDirectoryName(Path.GetFullPath(request.OutputLasPath));
                if (!string.IsNullOrEmpty(outDir))
                    Directory.CreateDirectory(outDir);

                // ChangeExtension with null strips the extension, so "C:\out\scan.las" gives the
                // stem "C:\out\scan" and the trajectory file "C:\out\scan_trajectory.csv".
                string stem = Path.ChangeExtension(Path.GetFullPath(request.OutputLasPath), null);
                string lasPath = Path.GetFullPath(request.OutputLasPath);
                string trajectoryCsv = request.WriteTrajectory ? stem + "_trajectory.csv" : null;
                string diagnosticsCsv = request.WriteDiagnostics ? stem + "_diagnostics.csv" : null;
                // Photo location is silently skipped without camera inputs; a warning for that
                // case was already added above.
                string photosCsv = request.LocatePhotos && haveCamera ? stem + "_photos.csv" : null;
                bool colorize = request.Color != ColorPolicy.Off && haveCamera;

                var options = new ConversionOptions
                {
                    VoxelSize = request.VoxelSizeM,
                    Level = request.Level,
                    Deskew = request.Deskew,
                    GyroUndistort = request.GyroUndistort,
                    UseImuPrior = request.UseImuPrior,
                    Denoise = request.Denoise,
                    TrajectoryCsvPath = trajectoryCsv,
                    DiagnosticsCsvPath = diagnosticsCsv,
                    Log = Log,
                    Cancel = ct,
                };
                if (colorize)
                {
                    options.Colorize = new ColorizeOptions
                    {
                        ImageBagPath = imageBag,
                        CalibrationPath = calibration,
                        ToneChoice = request.Tone,
                        TimeOffsetSec = request.ImageTimeOffsetSec.GetValueOrDefault(),
                        AutoTimeOffset = !request.ImageTimeOffsetSec.HasValue,
                    };
                }
                if (photosCsv != null)
                {
                    options.Photos = new PhotoOptions
                    {
                        ImageBagPath = imageBag,
                        CalibrationPath = calibration,
                        CsvPath = photosCsv,
                        ExtractDir = request.PhotosDirectory,
                        OnlyRelTimes = request.PhotoTimesSec,
                        TimeToleranceSec = request.PhotoToleranceSec,
                        TimeOffsetSec = request.ImageTimeOffsetSec.GetValueOrDefault(),
                    };
                }
                // The hook runs after every option is set, so it can override any of them,
                // including the colour and photo settings.
                request.Customize?.Invoke(options);

                // Pesi delle fasi sull'avanzamento complessivo.
                double wSlam = colorize ? 0.4 : 0.85;
                // With colour and photos the bands are 0.4, 0.45 and 0.05, leaving 0.1 for
                // writing. With neither, the bands are 0.85 for SLAM and 0.15 for writing.
                double wColour = colorize ? 0.45 : 0.0;
                double wPhotos = photosCsv != null ? 0.05 : 0.0;
                double wWrite = 1.0 - wSlam - wColour - wPhotos;
                // Starting at -1 ensures the first report, Preparing at 0.0, always passes the
                // throttle.
                double lastReported = -1.0;

                void Report(ImportStage stage, double overall, string msg)
                {
                    overall = Math.Clamp(overall, 0.0, 1.0);
                    // Updates smaller than half a percent are dropped. For example, 0.403 after
                    // 0.400 is not reported, and an update that moves backward is dropped too,
                    // because its difference is negative.
                    if (stage != ImportStage.Done && overall - lastReported < 0.005)
                        return;
                    lastReported = overall;
                    progress?.Report(new ImportProgress(stage, overall, msg));
                }

                void OnProgress(string stage, double f)
                {
                    // Unknown stage names are ignored. Each known stage is offset by the total
                    // weight of the stages before it.
                    switch (stage)
                    {
                        case "slam":
                            Report(ImportStage.Slam, wSlam * f, "Calcolo della traiettoria e posizionamento dei punti");
                            break;
                        case "colour":
                            Report(ImportStage.Colour, wSlam + wColour * f, "Colorazione dalle fotocamere");
                            break;
                        case "photos":
                            Report(ImportStage.Photos, wSlam + wColour + wPhotos * f, "Posizione delle foto");
                            break;
                        case "write":
                            // 1 − wWrite is where the write band starts, so writing runs from that
                            // point up to 1.0.
                            Report(ImportStage.Writing, 1.0 - wWrite + wWrite * f, "Scrittura del file LAS");
                            break;
                    }
                }

                options.Progress = OnProgress;
                Report(ImportStage.Preparing, 0.0, "Preparazione");
                // Null entries are the outputs this request turned off, so they are never deleted.
                outputs.AddRange(new[] { lasPath, trajectoryCsv, diagnosticsCsv, photosCsv }.Where(x => x != null));

                ConversionResult result;
                try
                {
                    result = SlamBagToLas.Convert(request.LidarBagPath, lasPath, options, null);
                }
                catch (OperationCanceledException)
                {
                    // Rethrown so that the outer handler deletes the partial outputs and the
                    // caller sees the cancellation.
                    throw;
                }
                catch (Exception ex) when (ex is InvalidDataException || ex is NotSupportedException || ex is IOException)
                {
                    Log("ERROR: " + ex.Message);
                    return Fail(ex is InvalidDataException
                        ? "Il file non contiene una nuvola di punti leggibile: " + ex.Message
                        : ex.Message);
                }
                Report(ImportStage.Done, 1.0, "Completato");

                int frames = result.Frames;
                // Zero frames counts as fully lost, but Failed also needs at least 20 frames, so
                // an empty run is graded Degraded.
                double lostRatio = frames == 0 ? 1.0 : (double)result.TrackingFailures / frames;
                ImportQuality quality;
                // For example, 100 frames with 30 lost and a 0.1 m path gives a ratio of 0.3 > 0.2
                // with the path under 0.25, so it is Failed. With 3 lost and a normal path, 0.03 >
                // 0.02 gives Degraded.
                if (frames >= 20 && (lostRatio > 0.5 || (result.PathLengthM < 0.25 && lostRatio > 0.2)))
                    quality = ImportQuality.Failed;
                else if (result.MapRestarts > 0 || lostRatio > 0.02)
                    quality = ImportQuality.Degraded;
                else
                    quality = ImportQuality.Good;

                // The map-restart warning takes precedence, so the lost-frame warning only appears
                // when no restart happened.
                if (result.MapRestarts > 0)
                    warnings.Add($"Il tracciamento è andato perso per molti frame consecutivi e la mappa è stata riavviata {result.MapRestarts} volta/e: nella traiettoria c'è un salto. Controllare la nuvola in quel punto (file diagnostico: {Path.GetFileName(diagnosticsCsv ?? "")}).");
                else if (lostRatio > 0.02)
                    warnings.Add($"{result.TrackingFailures} frame su {frames} ({lostRatio:P1}) non sono stati registrati: i loro punti usano la posa stimata e possono risultare leggermente sfalsati.");
                if (quality == ImportQuality.Failed)
                    warnings.Add("La traiettoria non è stata risolta: la nuvola risulta accumulata in pochi punti. Riprovare con un altro intervallo o inviare il file diagnostico.");
                // The coverage warning needs at least one image used; when none was used, the
                // separate warning below applies instead.
                if (colorize && result.ImagesUsed > 0 && result.ColoredFraction < 0.6)
                    warnings.Add($"Solo il {result.ColoredFraction:P0} dei punti è stato colorato direttamente: gli altri sono riempiti dai punti vicini o grigi.");
                if (colorize && result.ImagesUsed == 0)
                    warnings.Add("Nessuna immagine utilizzabile: nuvola senza colore reale.");

                // Success stays true even when quality is Failed; the quality field and the
                // warnings carry the grade.
                return new ImportResult
                {
                    Success = true,
                    Quality = quality,
                    OutputLas = lasPath,
                    TrajectoryCsv = trajectoryCsv,
                    DiagnosticsCsv = diagnosticsCsv,
                    PhotosCsv = photosCsv != null && File.Exists(photosCsv) ? photosCsv : null,
                    PhotosDirectory = request.PhotosDirectory,
                    Points = result.PointsWritten,
                    Frames = frames,
                    PathLengthM = result.PathLengthM,
                    LostFrames = result.TrackingFailures,
                    MapRestarts = result.MapRestarts,
                    GravityTiltDeg = result.GravityTiltDeg,
                    ColoredFraction = result.ColoredFraction,
                    ImagesUsed = result.ImagesUsed,
                    Bounds = new Bounds3D(result.Bounds.Item1, result.Bounds.Item2, result.Bounds.Item3,
                                          result.Bounds.Item4, result.Bounds.Item5, result.Bounds.Item6),
                    Elapsed = sw.Elapsed,
                    TimingsSec = result.Timings ?? new Dictionary<string, double>(),
                    Warnings = warnings,
                    LogLines = log.ToList(),
                    Conversion = result,
                };
            }
            catch (OperationCanceledException)
            {
                // Annullamento: elimina i file di uscita parziali.
                foreach (string path in outputs)
                {
                    // Each deletion failure is swallowed on its own, so one locked file does not
                    // stop the others from being removed.
                    try
                    {
                        if (File.Exists(path))
                            File.Delete(path);
                    }
                    catch
                    {
                    }
                }
                throw;
            }
            finally
            {
                try
                {
                    // The catch lets an import finish cleanly when the service was disposed while
                    // the import was running.
                    _gate.Release();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        public static IReadOnlyList<PhotoMarker> ReadPhotos(string photosCsv)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            var markers = new List<PhotoMarker>();
            // The first line is skipped as a header. Fields are split on plain commas with no
            // quoting, so a field containing a comma shifts the columns that follow.
            foreach (string line in File.ReadLines(photosCsv).Skip(1))
            {
                string[] f = line.Split(',', StringSplitOptions.None);
                // Rows with fewer than 18 fields are skipped. Malformed numbers in a full row
                // throw from Parse instead.
                if (f.Length < 18)
                    continue;
                double D(int i) => double.Parse(f[i], inv);
                // Numbers are parsed with the invariant culture. The last field counts as true
                // only when it is exactly "1" after trimming.
                markers.Add(new PhotoMarker(f[0], f[1], uint.Parse(f[2], inv),
                    D(3), D(4), D(5), D(6), D(7), D(8), D(9), D(10), D(11), D(12), D(13), D(14),
                    f[15], int.Parse(f[16], inv), f[17].Trim() == "1"));
            }
            return markers;
        }

        /// <summary>
        /// The token only affects whether the task starts; Retone itself takes no token and cannot
        /// be stopped once running.
        /// </summary>
        public Task<string> RetoneAsync(string inputLas, string outputLas, ToneRequest tone, CancellationToken ct = default)
            => Task.Run(() => Retone(inputLas, outputLas, tone), ct);

        /// <summary>
        /// The ToneRequest is copied field by field into ToneSettings. The message from the mapper
        /// is both sent to LogMessage subscribers and returned.
        /// </summary>
        public string Retone(string inputLas, string outputLas, ToneRequest tone)
        {
            var settings = new ToneSettings
            {
                ManualGamma = tone.Gamma,
                Saturation = tone.Saturation,
                Brightness = tone.Brightness,
                Levels = tone.Levels,
            };
            string message = ToneMapper.RetoneLas(inputLas, outputLas, settings);
            LogMessage?.Invoke(message);
            return message;
        }

        /// <summary>
        /// As with RetoneAsync, the token only gates the start of the task, not the slicing itself.
        /// </summary>
        public Task<SliceResult> SliceBagAsync(string inputBag, string outputBag, double startSec, double endSec,
                                               string referenceBag = null, CancellationToken ct = default)
            => Task.Run(() => SliceBag(inputBag, outputBag, startSec, endSec, referenceBag), ct);

        public SliceResult SliceBag(string inputBag, string outputBag, double startSec, double endSec, string referenceBag = null)
        {
            // When a reference bag is given, its first message time is passed to the slicer as the
            // start reference; otherwise null is passed.
            double? referenceStart = referenceBag != null ? BagSlicer.FirstTime(referenceBag) : (double?)null;
            var (messages, bytes) = BagSlicer.Slice(inputBag, outputBag, startSec, endSec, referenceStart,
                s => LogMessage?.Invoke(s));
            return new SliceResult(messages, bytes, outputBag);
        }

        public void Dispose()
        {
            // Disposing while an import holds the slot is tolerated by the ObjectDisposedException
            // catch in Import's finally block.
            _gate.Dispose();
        }
    }
}
