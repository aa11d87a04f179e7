using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Melbelix.SlamImport.EvroTec;
using Melbelix.SlamImport.UI;
using Xunit;

namespace Melbelix.SlamImport.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void Inspect_ThenSlice_KeepsOnlyTheWindow()
        {
            string dir = Scene.TempDir();
            string bag = Scene.WriteLidarBag(dir, frames: 10, tiltDeg: 0, lz4: false);
            using var svc = new EvroTecSlamService();
            var info = svc.Inspect(bag);
            Assert.Equal(CloudFormat.PointCloud2, info.Format);
            Assert.Equal("/hesai/pandar", info.PointCloudTopic);
            Assert.Equal(10, info.PointCloudFrames);
            Assert.True(info.HasImu);
            Assert.False(info.HasImages);
            Assert.InRange(info.DurationSec, 1.29, 1.31);   // IMU from 0.2 s before the first frame to 0.2 s after the last

            // window relative to the first message (the IMU at T0 - 0.2): frames at T0+0.3 .. T0+0.6
            string cut = Path.Combine(dir, "cut.bag");
            var slice = svc.SliceBag(bag, cut, 0.45, 0.85);
            Assert.True(slice.Messages > 0);
            var part = svc.Inspect(cut);
            Assert.Equal(4, part.PointCloudFrames);
            Assert.InRange(part.DurationSec, 0.39, 0.41);
        }

        [Fact]
        public void Retone_BrightensTheColoursOfAnImportedLas()
        {
            string dir = Scene.TempDir();
            string bag = Scene.WriteLidarBag(dir, frames: 3, tiltDeg: 0, speed: 0);
            using var svc = new EvroTecSlamService();
            var r = svc.Import(new ImportRequest { LidarBagPath = bag, OutputLasPath = Path.Combine(dir, "a.las"), Color = ColorPolicy.Off, WriteDiagnostics = false, WriteTrajectory = false });
            Assert.True(r.Success, r.Error);
            string toned = Path.Combine(dir, "b.las");
            string msg = svc.Retone(r.OutputLas, toned, new ToneRequest { Gamma = 0.5, Saturation = 1, Levels = false });
            Assert.StartsWith("Retone " + r.Points + " points", msg);
            var a = LasFile.Read(r.OutputLas);
            var b = LasFile.Read(toned);
            Assert.Equal(a.Count, b.Count);
            Assert.Equal(a.Points.Select(p => (p.X, p.Y, p.Z)), b.Points.Select(p => (p.X, p.Y, p.Z)));
            Assert.True(b.Points.Average(p => (double)p.R) > a.Points.Average(p => (double)p.R) + 5000);
        }

        [Fact]
        public void Convert_LivoxCustomMsgBag_StaticSensor()
        {
            string dir = Scene.TempDir();
            var fx = new BagFixture();
            int c = fx.Connection("/livox/lidar", "livox_ros_driver/CustomMsg");
            var room = Scene.Room();
            for (int k = 0; k < 4; k++)
                fx.Add(c, Scene.T0 + 0.1 * k, BagFixture.LivoxCustom((uint)k, Scene.T0 + 0.1 * k,
                    room.Select((p, i) => ((float)p.X, (float)p.Y, (float)p.Z, (byte)p.I, (uint)(100_000_000L * i / room.Count))).ToList()));
            string bag = Path.Combine(dir, "LIDAR_livox.bag");
            fx.Write(bag, lz4: true);
            string las = Path.Combine(dir, "livox.las");

            var result = SlamBagToLas.Convert(bag, las, new ConversionOptions { MaxRange = 6.0 });

            Assert.Equal("/livox/lidar", result.Topic);
            Assert.Equal(4, result.Frames);
            Assert.Equal(0, result.TrackingFailures);
            var f = LasFile.Read(las);
            Assert.Equal(result.PointsWritten, (long)f.Count);
            // the range limit drops the room's far corners (farther than 6 m)
            Assert.True(f.Points.All(p => Math.Sqrt(p.X * p.X + p.Y * p.Y + p.Z * p.Z) <= 6.05));
            Assert.True(result.PointsRead > f.Count);
        }

        [Fact]
        public void Import_FailsCleanlyOnBadInput()
        {
            string dir = Scene.TempDir();
            using var svc = new EvroTecSlamService();
            ImportResult Run(string bag, ColorPolicy color = ColorPolicy.Off) =>
                svc.Import(new ImportRequest { LidarBagPath = bag, OutputLasPath = Path.Combine(dir, "x.las"), Color = color });

            var missing = Run(Path.Combine(dir, "none.bag"));
            Assert.False(missing.Success);
            Assert.StartsWith("Importazione non riuscita: File LiDAR (.bag) non trovato", missing.SummaryIt());

            string text = Path.Combine(dir, "LIDAR_text.bag");
            File.WriteAllText(text, "not a bag at all");
            var notBag = Run(text);
            Assert.False(notBag.Success);
            Assert.Contains("Not a ROS bag", notBag.Error);

            var fx = new BagFixture();
            int imu = fx.Connection("/imu", "sensor_msgs/Imu");
            fx.Add(imu, Scene.T0, BagFixture.Imu(0, Scene.T0, 0, 0, 0, 0, 0, 9.81));
            string onlyImu = Path.Combine(dir, "LIDAR_imu.bag");
            fx.Write(onlyImu, lz4: false);
            var noCloud = Run(onlyImu);
            Assert.False(noCloud.Success);
            Assert.StartsWith("Il file non contiene una nuvola di punti leggibile", noCloud.Error);

            // colour required, but neither image bag nor calibration beside the scan
            string bag = Scene.WriteLidarBag(dir, frames: 2, tiltDeg: 0);
            var noCamera = Run(bag, ColorPolicy.Required);
            Assert.False(noCamera.Success);
            Assert.Contains("il bag delle immagini (IMAGE_*.bag) e il file di calibrazione", noCamera.Error);
            Assert.False(File.Exists(Path.Combine(dir, "x.las")));
        }

        [Fact]
        public void Import_Cancelled_RemovesPartialOutputs()
        {
            string dir = Scene.TempDir();
            string bag = Scene.WriteLidarBag(dir, frames: 6, tiltDeg: 0);
            using var svc = new EvroTecSlamService();
            using var cts = new CancellationTokenSource();
            var stages = new List<ImportStage>();
            var progress = new SyncProgress(p => { stages.Add(p.Stage); if (p.Stage == ImportStage.Slam && p.Fraction > 0.3) cts.Cancel(); });
            Assert.ThrowsAny<OperationCanceledException>(() =>
                svc.Import(new ImportRequest { LidarBagPath = bag, OutputLasPath = Path.Combine(dir, "c.las"), Color = ColorPolicy.Off }, progress, cts.Token));
            Assert.Equal(ImportStage.Preparing, stages[0]);
            Assert.Empty(Directory.GetFiles(dir, "c*"));
            Assert.False(svc.IsBusy);
        }

        [Fact]
        public void ImportDialog_Constructs()
        {
            using var dlg = new SlamImportUIDlg();
            Assert.Equal("", dlg.OutputLasPath);
            Assert.Equal("Slam - Import", dlg.Text);
        }

        sealed class SyncProgress : IProgress<ImportProgress>
        {
            readonly Action<ImportProgress> _a;
            public SyncProgress(Action<ImportProgress> a) => _a = a;
            public void Report(ImportProgress value) => _a(value);
        }
    }
}
