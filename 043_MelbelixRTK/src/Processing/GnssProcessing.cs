using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using MapMobData.Net;
using MapMobData.Net.Entities;
using MapMobData.Net.Models;
using Melbelix.RTK.Models;
using Melbelix.RTK.UC;

namespace Melbelix.RTK.Processing
{
    /// <summary>
    /// One PPK run: gathers the RINEX data of the rover and base inputs (RINEX files as they are,
    /// Melbelix Mobile .anlr/.anlz archives unpacked, UBX/RTCM3/SBF raw data converted by RTKLIB's
    /// convbin), computes the positions of every rover epoch for the chosen mode and writes the
    /// outputs into <see cref="OutputFolder"/>:
    /// <list type="bullet">
    /// <item>positioning modes: a solution file (.pos) per rover file and the Melbelix RTK project (.anls) of the track;</item>
    /// <item>Convert: the rover RINEX observation and navigation files, plus their single-point solution;</item>
    /// <item>SlamBase: the base observations with their averaged position in the header, and the navigation data, for the SLAM processing.</item>
    /// </list>
    /// Differential (DGPS) positions need a base: its position is the RINEX header's, else the mean of its own single-point positions.
    /// </summary>
    public class GnssProcessing
    {
        public List<GnssInputFile> RoverFiles { get; set; } = new List<GnssInputFile>();

        public List<GnssInputFile> BaseFiles { get; set; } = new List<GnssInputFile>();

        public PPKModeDropDownItem.PPKMode ProcessingMode { get; set; }

        public GnssResult Result { get; set; } = new GnssResult();

        public List<SolutionFile> SolutionFiles { get; } = new List<SolutionFile>();

        /// <summary>Where the outputs go; default: the folder "&lt;first rover file&gt;_PPK" beside it.</summary>
        public string OutputFolder { get; set; }

        /// <summary>Progress and diagnostic messages, one line each.</summary>
        public event EventHandler<string> ReportProgress;

        public Task<bool> ProcessAsync() => Task.Run(() => Process());

        public bool Process()
        {
            try
            {
                if (RoverFiles == null || RoverFiles.Count == 0)
                    return Fail("No rover data.");
                string first = RoverFiles[0].FullPath;
                string outDir = OutputFolder ?? Path.Combine(Path.GetDirectoryName(Path.GetFullPath(first)), Path.GetFileNameWithoutExtension(first) + "_PPK");
                Directory.CreateDirectory(outDir);
                Report($"Mode: {ProcessingMode} ({PPKModeDropDownItem.PPKModeToRtkLib(ProcessingMode)}), output folder {outDir}");

                var (roverObs, roverNav) = Gather(RoverFiles, Path.Combine(outDir, "rover_data"));
                var (baseObs, baseNav) = Gather(BaseFiles ?? new List<GnssInputFile>(), Path.Combine(outDir, "base_data"));
                if (roverObs.Count == 0)
                    return Fail("No RINEX observation data among the rover files.");
                if (roverNav.Count + baseNav.Count == 0)
                    return Fail("No navigation data (RINEX NAV) among the inputs: satellite orbits are needed.");

                var nav = new RinexNavFile();
                foreach (var n in roverNav.Concat(baseNav)) Merge(nav, RinexNavFile.Load(n));
                Report($"Navigation: {nav.Ephemerides.Count} GPS ephemerides from {roverNav.Count + baseNav.Count} file(s).");

                switch (ProcessingMode)
                {
                    case PPKModeDropDownItem.PPKMode.SlamBase:
                        return SlamBase(roverObs, roverNav.Concat(baseNav).ToList(), nav, outDir);
                    case PPKModeDropDownItem.PPKMode.Convert:
                        foreach (var o in roverObs) AddOutput(CopyTo(o, outDir), GnssOutputFile.eDataType.ROVER_OBS);
                        foreach (var n in roverNav) AddOutput(CopyTo(n, outDir), GnssOutputFile.eDataType.ROVER_NAV);
                        break;
                    case PPKModeDropDownItem.PPKMode.PPPKinematic:
                    case PPKModeDropDownItem.PPKMode.PPPStatic:
                        Report("PPP: precise orbits and clocks are not among the inputs: broadcast single-point solution.");
                        break;
                }

                // the base, for the differential modes
                RinexObsFile baseFile = null;
                double[] basePos = null;
                bool differential = ProcessingMode == PPKModeDropDownItem.PPKMode.Kinematic || ProcessingMode == PPKModeDropDownItem.PPKMode.Static;
                if (differential)
                {
                    if (baseObs.Count == 0)
                        return Fail("Differential processing needs the base station observations.");
                    baseFile = RinexObsFile.Load(baseObs[0]);
                    basePos = baseFile.ApproxPosition;
                    if (basePos == null)
                    {
                        var fixes = SolveAll(baseFile, nav, null, null);
                        if (fixes.Count == 0) return Fail("The base position could not be computed from its observations.");
                        basePos = new[] { fixes.Average(f => f.X), fixes.Average(f => f.Y), fixes.Average(f => f.Z) };
                        Report($"Base position: mean of {fixes.Count} single-point positions.");
                    }
                    var bl = GeoUtils.EcefToGeodetic(basePos[0], basePos[1], basePos[2]);
                    Report(string.Format(CultureInfo.InvariantCulture, "Base: {0} at {1:F8} {2:F8} {3:F3} m", Path.GetFileName(baseObs[0]), bl.Lat, bl.Lon, bl.H));
                }

                var allPoints = new List<SolutionPoint>();
                foreach (var obsPath in roverObs)
                {
                    var rover = RinexObsFile.Load(obsPath);
                    var fixes = SolveAll(rover, nav, baseFile, basePos);
                    if (fixes.Count == 0)
                    {
                        Report($"{Path.GetFileName(obsPath)}: no epoch could be solved.");
                        continue;
                    }
                    var points = fixes.Select(f => ToPoint(f, nav.LeapSeconds)).ToList();
                    string pos = Path.Combine(outDir, Path.GetFileNameWithoutExtension(obsPath) + ".pos");
                    SolutionFile.Write(pos, points, new[]
                    {
                        "program   : Melbelix.RTK",
                        "inp file  : " + obsPath,
                        "pos mode  : " + (differential ? "dgps" : PPKModeDropDownItem.PPKModeToRtkLib(ProcessingMode)),
                        "elev mask : " + PointPositioning.ElevationMaskDeg.ToString("F1", CultureInfo.InvariantCulture) + " deg",
                    });
                    SolutionFiles.Add(SolutionFile.Load(pos));
                    AddOutput(pos, GnssOutputFile.eDataType.NONE);
                    allPoints.AddRange(points);
                    Report($"{Path.GetFileName(obsPath)}: {fixes.Count} of {rover.Epochs.Count} epochs solved, {fixes.Count(f => f.Quality == FixQuality.DGPS)} differential.");
                }
                if (allPoints.Count == 0)
                    return Fail("No position could be computed.");

                string anls = Path.Combine(outDir, Path.GetFileNameWithoutExtension(first) + ".anls");
                if (!WriteAnls(anls, Path.GetFileNameWithoutExtension(first), allPoints))
                    return Fail("Writing the project file failed: " + MapMobDataMngr.LastError);
                AddOutput(anls, GnssOutputFile.eDataType.ANLS);
                Report("Done: " + anls);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is FormatException || ex is UnauthorizedAccessException || ex is ZipException || ex is InvalidOperationException)
            {
                return Fail(ex.Message);
            }
        }

        /// <summary>SLAM base: the base data's mean single-point position goes into the header of a copy of its observations.</summary>
        bool SlamBase(List<string> obs, List<string> navFiles, RinexNavFile nav, string outDir)
        {
            var baseFile = RinexObsFile.Load(obs[0]);
            var fixes = SolveAll(baseFile, nav, null, null);
            if (fixes.Count == 0)
                return Fail("The base position could not be computed from its observations.");
            var mean = new[] { fixes.Average(f => f.X), fixes.Average(f => f.Y), fixes.Average(f => f.Z) };
            var points = fixes.Select(f => ToPoint(f, nav.LeapSeconds)).ToList();
            string pos = Path.Combine(outDir, Path.GetFileNameWithoutExtension(obs[0]) + ".pos");
            SolutionFile.Write(pos, points, new[] { "program   : Melbelix.RTK", "inp file  : " + obs[0], "pos mode  : single (base averaging)" });
            SolutionFiles.Add(SolutionFile.Load(pos));
            AddOutput(pos, GnssOutputFile.eDataType.NONE);

            string slamObs = Path.Combine(outDir, Path.GetFileName(obs[0]));
            if (string.Equals(Path.GetFullPath(slamObs), Path.GetFullPath(obs[0]), StringComparison.OrdinalIgnoreCase))
                slamObs = Path.Combine(outDir, Path.GetFileNameWithoutExtension(obs[0]) + "_base" + Path.GetExtension(obs[0]));
            baseFile.WriteWithPosition(slamObs, mean);
            AddOutput(slamObs, GnssOutputFile.eDataType.SLAM);
            foreach (var n in navFiles) AddOutput(CopyTo(n, outDir), GnssOutputFile.eDataType.SLAM);
            var g = GeoUtils.EcefToGeodetic(mean[0], mean[1], mean[2]);
            Report(string.Format(CultureInfo.InvariantCulture, "SLAM base: mean of {0} epochs at {1:F8} {2:F8} {3:F3} m -> {4}", fixes.Count, g.Lat, g.Lon, g.H, slamObs));
            return true;
        }

        /// <summary>Every epoch of <paramref name="rover"/>; differential where the base has the same epoch (within 0.5 s).</summary>
        List<PositionFix> SolveAll(RinexObsFile rover, RinexNavFile nav, RinexObsFile baseFile, double[] basePos)
        {
            var fixes = new List<PositionFix>();
            double[] start = basePos;
            int b = 0;
            foreach (var ep in rover.Epochs)
            {
                Dictionary<string, double> corr = null;
                double age = 0;
                if (baseFile != null)
                {
                    while (b + 1 < baseFile.Epochs.Count && Math.Abs((baseFile.Epochs[b + 1].Time - ep.Time).TotalSeconds) <= Math.Abs((baseFile.Epochs[b].Time - ep.Time).TotalSeconds)) b++;
                    if (b < baseFile.Epochs.Count && Math.Abs((baseFile.Epochs[b].Time - ep.Time).TotalSeconds) <= 0.5)
                    {
                        corr = PointPositioning.BaseCorrections(baseFile.Epochs[b], nav, basePos);
                        age = (ep.Time - baseFile.Epochs[b].Time).TotalSeconds;
                    }
                }
                var fix = PointPositioning.Solve(ep, nav, start, corr, age);
                if (fix == null) continue;
                fixes.Add(fix);
                start = new[] { fix.X, fix.Y, fix.Z };
            }
            return fixes;
        }

        static SolutionPoint ToPoint(PositionFix f, int leapSeconds)
        {
            var g = GeoUtils.EcefToGeodetic(f.X, f.Y, f.Z);
            return new SolutionPoint
            {
                Time = f.Time.AddSeconds(-leapSeconds), Latitude = g.Lat, Longitude = g.Lon, Height = g.H,
                FixQuality = f.Quality, Satellites = f.Satellites,
                Sdn = f.Sdn, Sde = f.Sde, Sdu = f.Sdu, Sdne = f.Sdne, Sdeu = f.Sdeu, Sdun = f.Sdun, Age = f.Age,
            };
        }

        /// <summary>Melbelix RTK project of the track: one layer "PPK" with a point per epoch (X longitude, Y latitude, Z height).</summary>
        static bool WriteAnls(string path, string name, List<SolutionPoint> points)
        {
            var layer = new Layer { Name = "PPK", LayerName = "PPK" };
            int i = 0;
            foreach (var p in points.OrderBy(p => p.Time))
                layer.Entities.Add(new MapMobData.Net.Entities.Point(p.Longitude, p.Latitude, p.Height)
                {
                    Name = "PPK" + (++i).ToString(CultureInfo.InvariantCulture),
                    LayerName = "PPK",
                    Description = p.Time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " UTC",
                    GnssMode = p.FixQuality switch
                    {
                        FixQuality.Fix => PositionDataModel.eGnssMode.RTK_FIXED,
                        FixQuality.Float => PositionDataModel.eGnssMode.RTK_FLOAT,
                        FixQuality.DGPS or FixQuality.SBAS => PositionDataModel.eGnssMode.DGPS,
                        FixQuality.PPP => PositionDataModel.eGnssMode.PRECISE,
                        _ => PositionDataModel.eGnssMode.AUTOMATIC,
                    },
                });
            var root = new MapMobRoot
            {
                Project = new MapMobProject { Name = name, Epsg = 4326, CurLayer = "PPK", Entities = new List<Entity> { layer } },
            };
            return MapMobDataMngr.SaveData(root, path);
        }

        /// <summary>RINEX observation and navigation files of the inputs, in input order.</summary>
        (List<string> Obs, List<string> Nav) Gather(List<GnssInputFile> files, string workDir)
        {
            var obs = new List<string>();
            var nav = new List<string>();
            void Classify(string path)
            {
                if (RinexObsFile.IsRinexObs(path)) obs.Add(path);
                else if (RinexObsFile.IsRinexNav(path)) nav.Add(path);
            }
            foreach (var f in files)
            {
                if (!File.Exists(f.FullPath)) throw new FileNotFoundException("Input file not found: " + f.FullPath, f.FullPath);
                switch (f.FileType)
                {
                    case "RINEX OBS":
                    case "RINEX NAV":
                        Classify(f.FullPath);
                        break;
                    case "ANLR":
                    case "ANLZ":
                        // Melbelix Mobile data: RINEX as it is, or a zip archive holding it
                        if (IsZip(f.FullPath))
                        {
                            string dir = Path.Combine(workDir, Path.GetFileNameWithoutExtension(f.FullPath));
                            new FastZip().ExtractZip(f.FullPath, dir, null);
                            foreach (var p in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(p => p, StringComparer.Ordinal)) Classify(p);
                        }
                        else Classify(f.FullPath);
                        break;
                    case "UBX":
                    case "RTCM3":
                    case "SBF":
                        var (o, n) = ConvertRaw(f, workDir);
                        obs.Add(o);
                        if (File.Exists(n)) nav.Add(n);
                        break;
                }
            }
            Report($"{files.Count} file(s): {obs.Count} observation, {nav.Count} navigation.");
            return (obs, nav);
        }

        /// <summary>UBX/RTCM3/SBF raw data to RINEX with RTKLIB's convbin (App Paths, else PATH).</summary>
        (string Obs, string Nav) ConvertRaw(GnssInputFile f, string workDir)
        {
            string exe = Utilities.GetFromAppPaths("convbin.exe") ?? FindOnPath(Environment.OSVersion.Platform == PlatformID.Win32NT ? "convbin.exe" : "convbin");
            if (exe == null)
                throw new InvalidOperationException($"{f.Name}: converting {f.FileType} raw data needs RTKLIB's convbin, which is not installed.");
            Directory.CreateDirectory(workDir);
            string stem = Path.Combine(workDir, Path.GetFileNameWithoutExtension(f.FullPath));
            string format = f.FileType == "UBX" ? "ubx" : f.FileType == "SBF" ? "sbf" : "rtcm3";
            var psi = new ProcessStartInfo(exe, $"-r {format} -v 3.04 -o \"{stem}.obs\" -n \"{stem}.nav\" \"{f.FullPath}\"")
            {
                UseShellExecute = false, CreateNoWindow = true, RedirectStandardError = true, RedirectStandardOutput = true,
            };
            Report($"convbin {psi.Arguments}");
            using (var p = System.Diagnostics.Process.Start(psi))
            {
                string err = p.StandardError.ReadToEnd();
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0 || !File.Exists(stem + ".obs"))
                    throw new InvalidOperationException($"{f.Name}: convbin failed ({p.ExitCode}) {err}");
            }
            return (stem + ".obs", stem + ".nav");
        }

        static string FindOnPath(string exe)
            => (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator)
                .Where(d => d.Length > 0).Select(d => Path.Combine(d, exe)).FirstOrDefault(File.Exists);

        static bool IsZip(string path)
        {
            using (var s = File.OpenRead(path))
                return s.ReadByte() == 'P' && s.ReadByte() == 'K';
        }

        static void Merge(RinexNavFile into, RinexNavFile from)
        {
            into.Ephemerides.AddRange(from.Ephemerides);
            if (into.IonAlpha == null && from.IonAlpha != null) into.SetIonosphere(from.IonAlpha, from.IonBeta, from.LeapSeconds);
        }

        static string CopyTo(string file, string dir)
        {
            string dest = Path.Combine(dir, Path.GetFileName(file));
            if (!string.Equals(Path.GetFullPath(dest), Path.GetFullPath(file), StringComparison.OrdinalIgnoreCase))
                File.Copy(file, dest, true);
            return dest;
        }

        void AddOutput(string path, GnssOutputFile.eDataType type)
            => Result.OutputFiles.Add(new GnssOutputFile { Path = path, DataType = type });

        bool Fail(string message)
        {
            Report("ERROR: " + message);
            return false;
        }

        void Report(string message) => ReportProgress?.Invoke(this, message);
    }
}
