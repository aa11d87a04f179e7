/*
 * Samples points from a point cloud entity through native functions in a loaded ARX module, which
 * writes the cloud to a temporary text file. The file is then streamed back, filtered by an
 * optional oriented region, thinned by a voxel hash set and decimated to a cap. GetPointsWcs
 * drives the sequence: it optionally adds a temporary crop and sets the LOD, registers the entity
 * id, exports and reads the file. Its finally block restores the LOD, removes the crop and deletes
 * the file. BBox gathers extents for the log, ExportStats records the counts of the last read, and
 * DelegatePointSource serves points from a caller's function instead.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace Melbelix.PointCloudAlign
{
    /// <summary>
    /// Thin cdecl P/Invoke wrappers over the module's exports; the module name is resolved by the
    /// loader when the first call is made.
    /// </summary>
    internal static class AnSdk
    {
        private const string Arx = "PointCloudArx.arx";

        /// <summary>
        /// GetPointsWcs passes the entity's native pointer with mode 0 just before exporting and
        /// ignores the return value; export code 1 reports that no cloud is registered.
        /// </summary>
        [DllImport(Arx, CallingConvention = CallingConvention.Cdecl,
                   EntryPoint = "AnSdkAddId")]
        public static extern int AddId(nint hCloud, int nMode);

        /// <summary>
        /// The file name is marshalled as an ANSI string, which is why NewTempPath insists on an
        /// ASCII-only folder; writeBin crosses as one byte, and 0 means success.
        /// </summary>
        [DllImport(Arx, CallingConvention = CallingConvention.Cdecl,
                   EntryPoint = "AnSdkExportCloudXYZ", CharSet = CharSet.Ansi)]
        public static extern int ExportXYZ([MarshalAs(UnmanagedType.LPStr)] string fileName,
                                           [MarshalAs(UnmanagedType.U1)] bool writeBin);

        /// <summary>
        /// The return value is logged as the previous LOD and restored from it in GetPointsWcs's
        /// finally block.
        /// </summary>
        [DllImport(Arx, CallingConvention = CallingConvention.Cdecl,
                   EntryPoint = "AnSdkSetLOD")]
        public static extern int SetLod(int lod);

        /// <summary>
        /// Maps nonzero export codes to messages; 5, 6 and 7 share one text and any other code is
        /// reported as unknown.
        /// </summary>
        public static string ExportError(int rc) => rc switch
        {
            1 => "no cloud registered or empty file name",
            2 => "cannot create the output file (ANSI path?)",
            3 => "cannot open the point cloud entity for read (already open for write?)",
            4 => "the entity is not a PointCloudEx",
            5 or 6 or 7 => "classification color map error",
            8 => "traverseAllPointData failed",
            _ => "unknown error",
        };
    }

    /// <summary>
    /// PointsRead counts parsed lines, PointsInRegion those passing the region test (all of them
    /// without a region), and PointsKept those left after voxel thinning and decimation.
    /// </summary>
    public sealed record ExportStats(long PointsRead, long PointsInRegion, long PointsKept);

    internal sealed class BBox
    {
        /// <summary>
        /// Minimums start at MaxValue and maximums at MinValue, so the first Add sets both bounds
        /// of each axis.
        /// </summary>
        public double MinX = double.MaxValue, MinY = double.MaxValue, MinZ = double.MaxValue;
        public double MaxX = double.MinValue, MaxY = double.MinValue, MaxZ = double.MinValue;
        public long N;
        public void Add(double x, double y, double z)
        {
            if (x < MinX) MinX = x; if (x > MaxX) MaxX = x;
            if (y < MinY) MinY = y; if (y > MaxY) MaxY = y;
            if (z < MinZ) MinZ = z; if (z > MaxZ) MaxZ = z;
            N++;
        }
        /// <summary>
        /// An empty box reports zero extents instead of the difference of the sentinels.
        /// </summary>
        public double DX => N == 0 ? 0 : MaxX - MinX;
        public double DY => N == 0 ? 0 : MaxY - MinY;
        public double DZ => N == 0 ? 0 : MaxZ - MinZ;
        public override string ToString()
        {
            // Avoids printing the untouched sentinel bounds.
            if (N == 0) return "empty";
            var ci = CultureInfo.InvariantCulture;
            return $"X[{MinX.ToString("0.###", ci)} .. {MaxX.ToString("0.###", ci)}] " +
                   $"Y[{MinY.ToString("0.###", ci)} .. {MaxY.ToString("0.###", ci)}] " +
                   $"Z[{MinZ.ToString("0.###", ci)} .. {MaxZ.ToString("0.###", ci)}] " +
                   $"dims {DX.ToString("0.##", ci)} x {DY.ToString("0.##", ci)} x {DZ.ToString("0.##", ci)}";
        }
        public static BBox Of(IReadOnlyList<Point3d> pts)
        {
            var b = new BBox();
            for (int i = 0; i < pts.Count; i++) b.Add(pts[i].X, pts[i].Y, pts[i].Z);
            return b;
        }
    }

    /// <summary>Delegate-backed point source, independent of any database (tests of the engine itself).</summary>
    public sealed class DelegatePointSource : IPointCloudSource
    {
        /// <summary>
        /// The wrapper does no filtering or capping itself; the function receives the region and
        /// cap and decides everything.
        /// </summary>
        private readonly Func<OrientedRegion?, int, IReadOnlyList<Point3d>> _fn;
        public DelegatePointSource(Func<OrientedRegion?, int, IReadOnlyList<Point3d>> fn) => _fn = fn;
        public IReadOnlyList<Point3d> GetPointsWcs(OrientedRegion? region, int maxPoints) =>
            _fn(region, maxPoints);
    }

    /// <summary>
    /// Point sampling of a PointCloudEx entity through the ARX export: the cloud is registered
    /// with the ARX, exported as a text file into a temporary folder, read back, filtered by the
    /// optional region, thinned by a voxel prefilter and capped by decimation. The temporary
    /// file is deleted afterwards. An optional LOD is set for the export and restored. With
    /// <c>useTemporaryCrop</c> the region is added as a temporary cropping boundary and removed
    /// afterwards.
    /// </summary>
    public sealed class PointCloudExSource : IPointCloudSource
    {
        private readonly Document _doc;
        private readonly ObjectId _id;
        /// <summary>
        /// Null leaves the LOD untouched; a prefilter voxel of zero or less disables thinning, and
        /// the crop is only added when a region is passed.
        /// </summary>
        private readonly int? _lod;
        private readonly double _prefilterVoxel;
        private readonly bool _useTemporaryCrop;
        private readonly string _label;
        private readonly Action<string>? _log;

        /// <summary>
        /// Null until a read completes; a failed export leaves the previous value in place.
        /// </summary>
        public ExportStats LastStats { get; private set; }

        public PointCloudExSource(Document doc, ObjectId pointCloudId, int? lod = null,
                                  double prefilterVoxel = 0.02, bool useTemporaryCrop = false,
                                  string label = "cloud", Action<string>? log = null)
        {
            _doc = doc; _id = pointCloudId; _lod = lod;
            _prefilterVoxel = prefilterVoxel; _useTemporaryCrop = useTemporaryCrop;
            _label = label; _log = log;
        }

        private void Diag(string msg) => _log?.Invoke("  [" + _label + "] " + msg);

        public IReadOnlyList<Point3d> GetPointsWcs(OrientedRegion? region, int maxPoints)
        {
            string path = NewTempPath();
            // The sentinels -1 and int.MinValue tell the finally block there is nothing to undo.
            int cropsBefore = -1, lodBefore = int.MinValue;
            try
            {
                if (_useTemporaryCrop && region is { } r)
                {
                    // The crop count before adding lets RemoveTemporaryCrop pop back to exactly
                    // that count.
                    cropsBefore = AddTemporaryCrop(r);
                    Diag("temporary crop added");
                }
                if (_lod is { } lv) { lodBefore = AnSdk.SetLod(lv); Diag($"LOD set to {lv} (previous {lodBefore})"); }

                Diag("exporting to " + path);
                var sw = Stopwatch.StartNew();
                AnSdk.AddId(_id.OldIdPtr, 0);
                int rc = AnSdk.ExportXYZ(path, false);
                double secs = sw.Elapsed.TotalSeconds;
                // Used only for the log line; a missing file shows as 0 MB.
                long fileLen = System.IO.File.Exists(path) ? new System.IO.FileInfo(path).Length : 0;
                Diag($"ARX export rc={rc} in {secs:F1} s, file {fileLen / 1048576.0:F1} MB");
                // Throwing here still runs the finally block, so the LOD and crop are restored and
                // the file is deleted.
                if (rc != 0) throw new InvalidOperationException($"AnSdkExportCloudXYZ failed ({rc}): {AnSdk.ExportError(rc)}");
                return ReadXyz(path, region, maxPoints);
            }
            finally
            {
                if (lodBefore != int.MinValue) AnSdk.SetLod(lodBefore);
                if (cropsBefore >= 0) RemoveTemporaryCrop(cropsBefore);
                // Delete failures are swallowed so they cannot mask the result or an export
                // exception; leftovers are removed later by CleanStaleTempFiles.
                try { System.IO.File.Delete(path); } catch { }
            }
        }

        /// <summary>
        /// Stream the ARX text export line by line, parsing the first three columns by span
        /// with the invariant culture, so the lines are never materialized all at once.
        /// </summary>
        private IReadOnlyList<Point3d> ReadXyz(string path, OrientedRegion? region, int maxPoints)
        {
            var sw = Stopwatch.StartNew();
            var kept = new List<Point3d>();
            // Holds one packed key per occupied voxel; null disables thinning.
            var seen = _prefilterVoxel > 0 ? new HashSet<long>() : null;
            double inv = _prefilterVoxel > 0 ? 1.0 / _prefilterVoxel : 0;
            // The origin is the first point inside the region, so voxel indices stay small
            // relative to it and fit the 21-bit packing of VoxelKey.
            double ox = 0, oy = 0, oz = 0; bool haveOrigin = false;
            long read = 0, bad = 0, inRegion = 0;
            string firstLine = null;
            var full = new BBox();   // extents of what the ARX actually exported

            // Read as ASCII without BOM detection, through a 1 MiB buffer.
            using (var sr = new System.IO.StreamReader(path, System.Text.Encoding.ASCII, false, 1 << 20))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.Length == 0) continue;
                    if (firstLine == null) firstLine = line.Length > 100 ? line.Substring(0, 100) : line;
                    // Lines with fewer than three numeric columns, such as a lone point-count
                    // header, are counted as bad; empty lines are skipped without counting.
                    if (!TryParseXyz(line.AsSpan(), out double x, out double y, out double z)) { bad++; continue; }
                    read++;
                    full.Add(x, y, z);
                    var p = new Point3d(x, y, z);

                    // The region test comes before thinning, so read and the bbox cover every
                    // parsed point while inRegion counts only those inside.
                    if (region is { } rg && !rg.Contains(p)) continue;
                    inRegion++;
                    if (seen != null)
                    {
                        if (!haveOrigin) { ox = x; oy = y; oz = z; haveOrigin = true; }
                        // Example with a 0.02 voxel: inv = 50, an offset of 0.035 gives
                        // floor(1.75) = 1 and an offset of -0.001 gives floor(-0.05) = -1, so
                        // points in the same 2 cm cell share a key.
                        long key = VoxelKey((int)Math.Floor((x - ox) * inv),
                                            (int)Math.Floor((y - oy) * inv),
                                            (int)Math.Floor((z - oz) * inv));
                        // The first point seen in a voxel is kept and later ones are dropped, so
                        // which point survives depends on file order.
                        if (!seen.Add(key)) continue;
                    }
                    kept.Add(p);
                }
            }
            Diag("first line: '" + firstLine + "'");
            Diag($"read {read:N0} points ({bad:N0} unparsable lines) in {sw.Elapsed.TotalSeconds:F1} s");
            Diag($"exported points bbox: {full}");
            // Math.Max(1, read) keeps the percentage finite when nothing was read.
            if (region is { } reg)
                Diag($"region filter ({reg.Width:F2} x {reg.Height:F2}, z {reg.ZMin:F1}..{reg.ZMax:F1}): " +
                     $"kept {inRegion:N0} ({100.0 * inRegion / Math.Max(1, read):F1}%)");
            else
                Diag("no region filter: using exactly what the ARX exported (crop/reduction " +
                     "applied by the user, if any)");
            if (seen != null) Diag($"voxel prefilter {_prefilterVoxel:0.####}: {kept.Count:N0} points kept");

            // Cap at maxPoints by uniform DECIMATION of the whole list (a prefix keeps only the
            // first scan lines and warps the cloud's shape): stride over the full set.
            IReadOnlyList<Point3d> outPts = kept;
            // A cap of zero or less disables decimation.
            if (kept.Count > maxPoints && maxPoints > 0)
            {
                // Example: 1,250,000 kept with a cap of 500,000 gives stride ceil(2.5) = 3, so
                // indices 0, 3, 6 … yield 416,667 points, which can fall well below the cap.
                int stride = (int)Math.Ceiling(kept.Count / (double)maxPoints);
                var dec = new List<Point3d>(maxPoints + 1);
                for (int i = 0; i < kept.Count; i += stride) dec.Add(kept[i]);
                outPts = dec;
                Diag($"decimated by stride {stride} to {dec.Count:N0} points (MaxPointsPerCloud {maxPoints:N0})");
            }
            LastStats = new ExportStats(read, inRegion, outPts.Count);
            if (outPts.Count == 0)
                Diag("WARNING: no points returned. Check the region, the crop and the drawing units.");
            return outPts;
        }

        /// <summary>
        /// Each index is masked to 21 bits, negatives wrapping through two's complement, and packed
        /// into bits 42–62, 21–41 and 0–20; keys are distinct only within a span of 2^21 voxels per
        /// axis.
        /// </summary>
        private static long VoxelKey(int ix, int iy, int iz) =>
            ((long)(ix & 0x1FFFFF) << 42) | ((long)(iy & 0x1FFFFF) << 21) | (iz & 0x1FFFFF);

        /// <summary>
        /// A carriage return counts as a separator, so CRLF endings do not end up inside the z
        /// column.
        /// </summary>
        private static bool IsSep(char c) => c == '\t' || c == ' ' || c == ',' || c == ';' || c == '\r';

        /// <summary>
        /// Parse the first three columns of an XYZ/PTS line by slices between separators;
        /// each slice parses with the invariant culture via span double.TryParse.
        /// </summary>
        private static bool TryParseXyz(System.ReadOnlySpan<char> s, out double x, out double y, out double z)
        {
            // Outputs are zeroed so they are defined when parsing fails.
            x = y = z = 0;
            Span<double> v = stackalloc double[3];
            int count = 0;
            int i = 0;
            // Each pass skips separators and takes the next run; any columns after the third, such
            // as intensity or colour, are ignored.
            while (count < 3)
            {
                while (i < s.Length && IsSep(s[i])) i++;
                int b = i;
                while (i < s.Length && !IsSep(s[i])) i++;
                // An empty run means the line ended before three columns were found.
                if (b == i) return false;
                // Invariant culture fixes '.' as the decimal point whatever the system locale;
                // since ',' is also a separator, "1,5" splits into two columns.
                if (!double.TryParse(s.Slice(b, i - b), NumberStyles.Float,
                                     CultureInfo.InvariantCulture, out v[count])) return false;
                count++;
            }
            x = v[0]; y = v[1]; z = v[2];
            return true;
        }

        private static string NewTempPath()
        {
            // The ARX takes an ANSI path: fall back to a shared data folder when the temp
            // folder is not ASCII-only.
            string dir = System.IO.Path.GetTempPath();
            // Falls back to the common application data folder, and fails if that is not
            // ASCII-only either.
            if (!IsAscii(dir)) dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            if (!IsAscii(dir)) throw new InvalidOperationException("No ASCII-only folder available for the ARX export.");
            CleanStaleTempFiles(dir);
            // Requires 1 GiB free before exporting.
            EnsureFreeSpace(dir, 1024L * 1024 * 1024);
            // The GUID in "N" format gives a unique name that matches the anreg_*.xyz pattern used
            // by the cleanup.
            return System.IO.Path.Combine(dir, $"anreg_{Guid.NewGuid():N}.xyz");
        }

        /// <summary>Deletes anreg_*.xyz temp files older than 24 h: every completed run removes
        /// its own file in the finally block; only interrupted runs can leave files behind.</summary>
        private static void CleanStaleTempFiles(string dir)
        {
            try
            {
                foreach (string p in System.IO.Directory.GetFiles(dir, "anreg_*.xyz"))
                {
                    try
                    {
                        // Compared in UTC, so time-zone changes do not affect the 24-hour
                        // threshold.
                        if (System.IO.File.GetLastWriteTimeUtc(p) < DateTime.UtcNow.AddHours(-24))
                            System.IO.File.Delete(p);
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>Blocks the export early when the target drive is nearly full: a partial
        /// export would be read as a legitimate but wrong (truncated) point set downstream.</summary>
        private static void EnsureFreeSpace(string dir, long minBytes)
        {
            // Only the low-space InvalidOperationException escapes; any other failure, such as
            // DriveInfo rejecting the root, is swallowed and the export proceeds.
            try
            {
                string root = System.IO.Path.GetPathRoot(System.IO.Path.GetFullPath(dir));
                if (root == null) return;
                var drive = new System.IO.DriveInfo(root);
                if (drive.AvailableFreeSpace < minBytes)
                    throw new InvalidOperationException(
                        $"Less than {minBytes / (1024 * 1024)} MB free on {root}: the point export needs temporary space.");
            }
            catch (InvalidOperationException) { throw; }
            catch { }
        }

        /// <summary>
        /// Any character above 127 fails the check; an empty string passes.
        /// </summary>
        private static bool IsAscii(string s) { foreach (char c in s) if (c > 127) return false; return true; }

        /// <summary>
        /// Locks the document and commits the change, so the crop is part of the entity before the
        /// export runs; returns the crop count from before the addition.
        /// </summary>
        private int AddTemporaryCrop(OrientedRegion r)
        {
            using (_doc.LockDocument())
            using (var tr = _doc.Database.TransactionManager.StartTransaction())
            {
                var pc = (PointCloudEx)tr.GetObject(_id, OpenMode.ForWrite);
                int before = pc.getCroppingCount();
                AddRegionCrop(pc, r);
                tr.Commit();
                return before;
            }
        }

        private void RemoveTemporaryCrop(int before)
        {
            using (_doc.LockDocument())
            using (var tr = _doc.Database.TransactionManager.StartTransaction())
            {
                var pc = (PointCloudEx)tr.GetObject(_id, OpenMode.ForWrite);
                // Pops the last cropping until the count is back to the saved value, stopping
                // early if removeLastCropping returns false.
                while (pc.getCroppingCount() > before && pc.removeLastCropping()) { }
                tr.Commit();
            }
        }

        /// <summary>
        /// Builds a rectangular crop in the plane spanned by U and V at Origin, with opposite
        /// corners Origin and Origin + U·Width + V·Height; ZMin and ZMax are not used, so depth
        /// filtering comes from the region test in ReadXyz.
        /// </summary>
        private static void AddRegionCrop(PointCloudEx pc, OrientedRegion r)
        {
            var cd = PointCloudCrop.Create(IntPtr.Zero);
            cd.CropPlane = new Plane(r.Origin, r.U, r.V);
            cd.CropType = PointCloudCropType.Rectangular;
            cd.Inside = true;
            cd.Inverted = false;
            var verts = new Point3dCollection();
            verts.Add(r.Origin);
            verts.Add(r.Origin + r.U * r.Width + r.V * r.Height);
            cd.Vertices = verts;
            pc.addCroppingBoundary(cd);
        }
    }
}
