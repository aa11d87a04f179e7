using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Melbelix.SlamImport.EvroTec;
using SkiaSharp;
using Xunit;

namespace Melbelix.SlamImport.Tests
{
    public class PhotoListTests
    {
        [Fact]
        public void Import_OnAnItalianSystem_PhotoListKeepsItsColumns()
        {
            string dir = Scene.TempDir();
            string bag = Scene.WriteLidarBag(dir, frames: 15, tiltDeg: 0);
            Scene.WriteCamera(dir, images: 14, new SKColor(200, 40, 30));
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
                using var svc = new EvroTecSlamService();
                var r = svc.Import(new ImportRequest
                {
                    LidarBagPath = bag, OutputLasPath = Path.Combine(dir, "scan.las"),
                    Color = ColorPolicy.Required, LocatePhotos = true, PhotosDirectory = Path.Combine(dir, "foto"),
                });
                Assert.True(r.Success, r.Error);

                var markers = EvroTecSlamService.ReadPhotos(r.PhotosCsv);
                Assert.Equal(14, markers.Count);
                Assert.All(markers, m => Assert.Equal("left", m.Camera));
                Assert.Equal("left_000006_0.650s.jpg", markers.Single(m => m.Seq == 6).File);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
