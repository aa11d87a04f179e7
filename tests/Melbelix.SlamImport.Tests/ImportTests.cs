using System;
using System.IO;
using System.Linq;
using Melbelix.SlamImport.EvroTec;
using Xunit;
using Xunit.Abstractions;

namespace Melbelix.SlamImport.Tests
{
    public class ImportTests
    {
        readonly ITestOutputHelper _out;
        public ImportTests(ITestOutputHelper output) => _out = output;

        [Fact]
        public void Import_TiltedMovingScan_WritesLevelledLasAndCsvs()
        {
            string dir = Scene.TempDir();
            string bag = Scene.WriteLidarBag(dir, frames: 15, tiltDeg: 8);
            using var svc = new EvroTecSlamService();
            var r = svc.Import(new ImportRequest { LidarBagPath = bag, OutputLasPath = Path.Combine(dir, "out", "scan.las"), Color = ColorPolicy.Off });
            foreach (var l in r.LogLines) _out.WriteLine(l);

            Assert.True(r.Success, r.Error);
            Assert.Equal(ImportQuality.Good, r.Quality);
            Assert.Equal(15, r.Frames);
            Assert.Equal(0, r.LostFrames);
            Assert.InRange(r.GravityTiltDeg, 7.5, 8.5);
            Assert.InRange(r.PathLengthM, 0.45, 0.65);

            var las = LasFile.Read(r.OutputLas);
            Assert.Equal(3, las.Format);
            Assert.Equal(r.Points, (long)las.Count);
            Assert.True(las.Count > 4000);
            // levelled and placed: the room's floor, ceiling and walls where they are
            Assert.InRange(las.MinZ, -1.6, -1.4);
            Assert.InRange(las.MaxZ, 1.4, 1.6);
            Assert.InRange(las.MinX, -5.15, -4.85);
            Assert.InRange(las.MaxX, 4.85, 5.15);
            Assert.InRange(las.MinY, -4.15, -3.85);
            int floor = las.Points.Count(p => p.Z < -1.3);
            Assert.True(las.Points.Where(p => p.Z < -1.3).All(p => Math.Abs(p.Z + 1.5) < 0.06), "floor not flat");
            Assert.True(floor > 1000);

            Assert.Equal(16, File.ReadAllLines(r.TrajectoryCsv).Length);
            Assert.Equal(16, File.ReadAllLines(r.DiagnosticsCsv).Length);
            Assert.StartsWith("Nuvola importata.", r.SummaryIt());
        }
    }
}
