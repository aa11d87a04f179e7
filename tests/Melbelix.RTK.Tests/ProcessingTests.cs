using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using MapMobData.Net;
using Melbelix.RTK.Models;
using Melbelix.RTK.Processing;
using Melbelix.RTK.UC;
using Xunit;
using Xunit.Abstractions;

namespace Melbelix.RTK.Tests
{
    public class ProcessingTests
    {
        readonly ITestOutputHelper _out;
        public ProcessingTests(ITestOutputHelper output) => _out = output;

        static readonly double[] BasePos = GnssFixture.Ecef(45.0, 9.0, 200);
        // rover: 500 m north of the base, driving east at 1 m/s
        static double[] RoverAt(int i) => GnssFixture.Ecef(45.0 + 500 / 111132.0, 9.0 + i / 78847.0, 210);

        static GnssInputFile Input(string path, string type) => new GnssInputFile { Name = Path.GetFileName(path), FileType = type, FullPath = path };

        GnssProcessing Run(PPKModeDropDownItem.PPKMode mode, List<GnssInputFile> rover, List<GnssInputFile> bas)
        {
            var p = new GnssProcessing { ProcessingMode = mode, RoverFiles = rover, BaseFiles = bas, Result = new GnssResult() };
            p.ReportProgress += (s, m) => _out.WriteLine(m);
            return p;
        }

        [Fact]
        public void Kinematic_RoverArchiveAgainstBase_DifferentialTrackAndProject()
        {
            string dir = GnssFixture.TempDir();
            var fx = new GnssFixture(BasePos);
            fx.WriteNav(Path.Combine(dir, "base.24n"));
            fx.WriteObs(Path.Combine(dir, "base.24o"), 30, i => BasePos, 1e-4, BasePos);
            // the rover comes as a Melbelix Mobile archive holding its RINEX observations and navigation data
            string pack = Path.Combine(dir, "pack");
            Directory.CreateDirectory(pack);
            fx.WriteObs(Path.Combine(pack, "rover.24o"), 30, RoverAt, 2.5e-4, null);
            fx.WriteNav(Path.Combine(pack, "rover.24n"));
            string anlr = Path.Combine(dir, "rover.anlr");
            ZipFile.CreateFromDirectory(pack, anlr);

            var p = Run(PPKModeDropDownItem.PPKMode.Kinematic, new List<GnssInputFile> { Input(anlr, "ANLR") },
                new List<GnssInputFile> { Input(Path.Combine(dir, "base.24o"), "RINEX OBS"), Input(Path.Combine(dir, "base.24n"), "RINEX NAV") });
            var result = p.Result;
            Assert.True(p.ProcessAsync().Result);

            var sol = Assert.Single(p.SolutionFiles);
            Assert.Equal(30, sol.Points.Count);
            int i = 0;
            foreach (var pt in sol.Points.OrderBy(k => k.Key).Select(k => k.Value))
            {
                Assert.Equal(FixQuality.DGPS, pt.FixQuality);
                Assert.Equal(8, pt.Satellites);
                Assert.InRange(pt.Latitude - (45.0 + 500 / 111132.0), -1e-6, 1e-6);     // ~10 cm
                Assert.InRange(pt.Longitude - (9.0 + i / 78847.0), -1.3e-6, 1.3e-6);
                Assert.InRange(pt.Height - 210, -0.2, 0.2);
                i++;
            }
            // solution times are UTC: GPS time less the 18 leap seconds
            Assert.Equal(GnssFixture.T0.AddSeconds(-18), sol.Points.Values.Min(x => x.Time));

            var anls = result.OutputFiles.Single(o => o.DataType == GnssOutputFile.eDataType.ANLS).Path;
            var project = MapMobDataMngr.LoadData(anls);
            var points = project.Project.Entities.Single().Entities;
            Assert.Equal(30, points.Count);
            var first = (MapMobData.Net.Entities.Point)points[0];
            Assert.InRange(first.X, 9.0 - 1e-6, 9.0 + 1e-6);
            Assert.InRange(first.Y, 45.0 + 500 / 111132.0 - 1e-6, 45.0 + 500 / 111132.0 + 1e-6);
        }

        [Fact]
        public void Convert_CopiesRinexAndSolvesSinglePoint()
        {
            string dir = GnssFixture.TempDir();
            var fx = new GnssFixture(BasePos);
            fx.WriteNav(Path.Combine(dir, "rover.24n"));
            fx.WriteObs(Path.Combine(dir, "rover.24o"), 5, RoverAt, 2.5e-4, null);
            var p = Run(PPKModeDropDownItem.PPKMode.Convert, new List<GnssInputFile> { Input(Path.Combine(dir, "rover.24o"), "RINEX OBS"), Input(Path.Combine(dir, "rover.24n"), "RINEX NAV") }, new List<GnssInputFile>());

            Assert.True(p.Process());
            Assert.Contains(p.Result.OutputFiles, o => o.DataType == GnssOutputFile.eDataType.ROVER_OBS && File.Exists(o.Path));
            Assert.Contains(p.Result.OutputFiles, o => o.DataType == GnssOutputFile.eDataType.ROVER_NAV && File.Exists(o.Path));
            var pts = p.SolutionFiles.Single().Points.Values;
            Assert.Equal(5, pts.Count);
            // single point with a troposphere model on data without atmosphere: metres, mostly in height
            Assert.All(pts, pt => Assert.Equal(FixQuality.Single, pt.FixQuality));
            Assert.All(pts, pt => Assert.InRange(Math.Abs(pt.Latitude - (45.0 + 500 / 111132.0)) * 111132, 0, 3));
            Assert.All(pts, pt => Assert.InRange(pt.Height, 200, 225));
        }

        [Fact]
        public void SlamBase_WritesTheAveragedPositionIntoTheBaseRinex()
        {
            string dir = GnssFixture.TempDir();
            var fx = new GnssFixture(BasePos);
            fx.WriteNav(Path.Combine(dir, "base.24n"));
            fx.WriteObs(Path.Combine(dir, "base.24o"), 10, i => BasePos, 1e-4, null);
            var p = Run(PPKModeDropDownItem.PPKMode.SlamBase, new List<GnssInputFile> { Input(Path.Combine(dir, "base.24o"), "RINEX OBS"), Input(Path.Combine(dir, "base.24n"), "RINEX NAV") }, new List<GnssInputFile>());

            Assert.True(p.Process());
            var slam = p.Result.OutputFiles.Where(o => o.DataType == GnssOutputFile.eDataType.SLAM).ToList();
            Assert.Equal(2, slam.Count);
            var written = RinexObsFile.Load(slam.First(o => RinexObsFile.IsRinexObs(o.Path)).Path);
            Assert.Equal(10, written.Epochs.Count);
            double d = Math.Sqrt(Enumerable.Range(0, 3).Sum(k => (written.ApproxPosition[k] - BasePos[k]) * (written.ApproxPosition[k] - BasePos[k])));
            Assert.InRange(d, 0, 20);
            Assert.Equal(10, p.SolutionFiles.Single().Points.Count);
        }

        [Fact]
        public void Process_FailsWithAReasonOnUnusableInput()
        {
            string dir = GnssFixture.TempDir();
            var fx = new GnssFixture(BasePos);
            fx.WriteObs(Path.Combine(dir, "rover.24o"), 2, RoverAt, 0, null);
            var messages = new List<string>();
            bool Try(PPKModeDropDownItem.PPKMode mode, params GnssInputFile[] rover)
            {
                var p = new GnssProcessing { ProcessingMode = mode, RoverFiles = rover.ToList(), BaseFiles = new List<GnssInputFile>() };
                p.ReportProgress += (s, m) => messages.Add(m);
                return p.Process();
            }

            Assert.False(Try(PPKModeDropDownItem.PPKMode.Convert, Input(Path.Combine(dir, "rover.24o"), "RINEX OBS")));
            Assert.Contains(messages, m => m.StartsWith("ERROR: No navigation data"));

            fx.WriteNav(Path.Combine(dir, "rover.24n"));
            Assert.False(Try(PPKModeDropDownItem.PPKMode.Kinematic, Input(Path.Combine(dir, "rover.24o"), "RINEX OBS"), Input(Path.Combine(dir, "rover.24n"), "RINEX NAV")));
            Assert.Contains(messages, m => m == "ERROR: Differential processing needs the base station observations.");

            File.WriteAllBytes(Path.Combine(dir, "raw.ubx"), new byte[] { 0xB5, 0x62, 1, 2 });
            Assert.False(Try(PPKModeDropDownItem.PPKMode.Convert, Input(Path.Combine(dir, "raw.ubx"), "UBX")));
            Assert.Contains(messages, m => m.Contains("needs RTKLIB's convbin"));

            File.WriteAllText(Path.Combine(dir, "old.24o"), "     2.11           OBSERVATION DATA    G (GPS)             RINEX VERSION / TYPE\n                                                            END OF HEADER\n");
            Assert.False(Try(PPKModeDropDownItem.PPKMode.Convert, Input(Path.Combine(dir, "old.24o"), "RINEX OBS"), Input(Path.Combine(dir, "rover.24n"), "RINEX NAV")));
            Assert.Contains(messages, m => m.Contains("RINEX 2.11 observation files are not supported"));
        }
    }
}
