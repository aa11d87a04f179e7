using System;
using System.IO;
using System.Linq;
using Melbelix.SlamImport.EvroTec;
using SkiaSharp;
using Xunit;
using Xunit.Abstractions;

namespace Melbelix.SlamImport.Tests
{
    public class ColourTests
    {
        readonly ITestOutputHelper _out;
        public ColourTests(ITestOutputHelper output) => _out = output;

        [Fact]
        public void Import_WithImageBagAndCalibration_ColoursFromPhotosAndLocatesThem()
        {
            string dir = Scene.TempDir();
            string bag = Scene.WriteLidarBag(dir, frames: 15, tiltDeg: 8);
            Scene.WriteCamera(dir, images: 14, new SKColor(200, 40, 30));
            var found = EvroTecSlamService.Discover(bag);
            Assert.EndsWith("IMAGE_scan.bag", found.ImageBag);
            Assert.EndsWith("calib.json", found.Calibration);

            using var svc = new EvroTecSlamService();
            string photos = Path.Combine(dir, "foto");
            var r = svc.Import(new ImportRequest
            {
                LidarBagPath = bag, OutputLasPath = Path.Combine(dir, "scan.las"),
                Color = ColorPolicy.Required, LocatePhotos = true, PhotosDirectory = photos,
            });
            foreach (var l in r.LogLines) _out.WriteLine(l);

            Assert.True(r.Success, r.Error);
            Assert.True(r.ImagesUsed > 0);
            Assert.InRange(r.ColoredFraction, 0.2, 1.0);
            var las = LasFile.Read(r.OutputLas);
            // the camera looks along +x: the far wall ahead takes the photo's red, the wall behind stays grey
            var ahead = las.Points.Where(p => p.X > 4.9).ToList();
            Assert.True(ahead.Count > 100);
            Assert.True(ahead.Count(p => p.R > p.G + 5000 && p.R > p.B + 5000) > 0.9 * ahead.Count, "wall ahead not red");
            var behind = las.Points.Where(p => p.X < -4.9).ToList();
            Assert.True(behind.Count(p => p.R == p.G && p.G == p.B) > 0.9 * behind.Count, "wall behind coloured");

            var markers = EvroTecSlamService.ReadPhotos(r.PhotosCsv);
            Assert.Equal(14, markers.Count);
            Assert.All(markers, m => Assert.Equal("left", m.Camera));
            Assert.All(markers, m => Assert.True(m.AxisX > 0.95, "optical axis not along +x"));
            // the photo taken 0.65 s after the start is where the sensor was then
            var mid = markers.Single(m => m.Seq == 6);
            Assert.InRange(mid.X, Scene.Speed * 0.65 - 0.08, Scene.Speed * 0.65 + 0.08);
            Assert.Equal(14, Directory.GetFiles(photos, "*.jpg").Length);
        }
    }
}
