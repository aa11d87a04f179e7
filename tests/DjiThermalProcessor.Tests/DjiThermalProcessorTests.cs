using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using OSGeo.GDAL;
using Xunit;

namespace DjiThermalProcessor.Tests
{
    public class DjiThermalProcessorTests : IDisposable
    {
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "djitest_" + Guid.NewGuid().ToString("N"));
        static readonly Type s_program = typeof(RadiometricEnhancementProcessor).Assembly.GetType("Program");

        public DjiThermalProcessorTests() { Directory.CreateDirectory(m_dir); }
        public void Dispose() { try { Directory.Delete(m_dir, true); } catch { } }

        static void RunMain(params string[] args)
        {
            var main = s_program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            ((Task)main.Invoke(null, new object[] { args })).GetAwaiter().GetResult();
        }

        [Fact]
        public void FolderJob_WithoutDjiIrp_ReportsEachFileAndWritesEmptyCsv()
        {
            string inDir = Path.Combine(m_dir, "in"), outDir = Path.Combine(m_dir, "out");
            Directory.CreateDirectory(inDir);
            File.WriteAllBytes(Path.Combine(inDir, "DJI_0001.JPG"), MakeJpegWithGps(45.5, 'N', 9.25, 'E', 120, 0));
            File.WriteAllText(Path.Combine(inDir, "notes.txt"), "not an image");

            var sw = new StringWriter();
            var old = Console.Out;
            Console.SetOut(sw);
            try { RunMain(inDir, outDir); }
            finally { Console.SetOut(old); }

            string log = sw.ToString();
            Assert.Contains("Trovati 1 file", log);
            // dji_irp.exe (DJI Thermal SDK) is not beside the program: the file reaches the per-file error path.
            Assert.Contains("[Errore] Fallita elaborazione di DJI_0001.JPG", log);
            Assert.Equal(new string[0], File.ReadAllLines(Path.Combine(outDir, "coord.csv")));
            Assert.False(File.Exists(Path.Combine(outDir, "DJI_0001.raw")));
        }

        [Fact]
        public void ReadGpsLocation_SignsFollowReferences()
        {
            string jpg = Path.Combine(m_dir, "s.jpg");
            File.WriteAllBytes(jpg, MakeJpegWithGps(33.25, 'S', 70.5, 'W', 12.5, 1));
            var read = s_program.GetMethod("ReadGpsLocation", BindingFlags.NonPublic | BindingFlags.Static);
            var gps = ((double Latitude, double Longitude, double Altitude)?)read.Invoke(null, new object[] { jpg });
            Assert.NotNull(gps);
            Assert.Equal(-33.25, gps.Value.Latitude, 6);
            Assert.Equal(-70.5, gps.Value.Longitude, 6);
            Assert.Equal(-12.5, gps.Value.Altitude, 6);

            string plain = Path.Combine(m_dir, "p.jpg");
            File.WriteAllBytes(plain, MakeJpeg());
            Assert.Null(read.Invoke(null, new object[] { plain }));
        }

        [Fact]
        public void Radio1_GammaOne_KeepsValuesNoDataAndGeoreference()
        {
            string src = MakeThermalTiff(out float[] data);
            string dst = Path.Combine(m_dir, "g.tif");
            RunMain(src, dst, "--radio1");
            float[] res = ReadBand(dst, out double noData, out double[] gt);
            Assert.Equal(-9999.0, noData);
            Assert.Equal(data, res);
            Assert.Equal(500000.0, gt[0]);
        }

        [Fact]
        public void Radio2_LinearStretch_ClipsTailsToTheOriginalRange()
        {
            string src = MakeThermalTiff(out float[] data);
            string dst = Path.Combine(m_dir, "l.tif");
            RunMain(src, dst, "--radio2");
            float[] res = ReadBand(dst, out _, out _);
            // 15 valid values 20..34: the 2% cut on 14 gaps rounds to index 0 and 14, so the stretch is the identity.
            Assert.Equal(-9999f, res[0]);
            for (int i = 1; i < 16; i++)
                Assert.Equal(data[i], res[i], 3);
        }

        [Fact]
        public void Radio3_Proxy_QuantisesToBytesWithZeroNoData()
        {
            string src = MakeThermalTiff(out _);
            string dst = Path.Combine(m_dir, "p.tif");
            RunMain(src, dst, "--radio3");
            float[] res = ReadBand(dst, out double noData, out _);
            Assert.Equal(0.0, noData);
            Assert.Equal(0f, res[0]);
            Assert.Equal(1f, res[1]);
            Assert.Equal(255f, res[15]);
            Assert.Equal((float)Math.Round(7 / 14.0 * 255), res[8]);
        }

        [Fact]
        public void Radio1_MissingRaster_FailsWithoutOutput()
        {
            string dst = Path.Combine(m_dir, "none.tif");
            Assert.ThrowsAny<Exception>(() => RunMain(Path.Combine(m_dir, "missing.tif"), dst, "--radio1"));
            Assert.False(File.Exists(dst));
        }

        // 4x4 Float32 GeoTIFF: first pixel NoData, the others 20..34.
        string MakeThermalTiff(out float[] data)
        {
            Gdal.AllRegister();
            string path = Path.Combine(m_dir, "t.tif");
            data = Enumerable.Range(0, 16).Select(i => i == 0 ? -9999f : 19f + i).ToArray();
            using (var drv = Gdal.GetDriverByName("GTiff"))
            using (var ds = drv.Create(path, 4, 4, 1, DataType.GDT_Float32, null))
            {
                ds.SetGeoTransform(new double[] { 500000, 1, 0, 5000000, 0, -1 });
                using (var b = ds.GetRasterBand(1))
                {
                    b.WriteRaster(0, 0, 4, 4, data, 4, 4, 0, 0);
                    b.SetNoDataValue(-9999);
                }
            }
            return path;
        }

        static float[] ReadBand(string path, out double noData, out double[] gt)
        {
            using (var ds = Gdal.Open(path, Access.GA_ReadOnly))
            using (var b = ds.GetRasterBand(1))
            {
                var buf = new float[ds.RasterXSize * ds.RasterYSize];
                b.ReadRaster(0, 0, ds.RasterXSize, ds.RasterYSize, buf, ds.RasterXSize, ds.RasterYSize, 0, 0);
                b.GetNoDataValue(out noData, out _);
                gt = new double[6];
                ds.GetGeoTransform(gt);
                return buf;
            }
        }

        static byte[] MakeJpeg()
        {
            using (var bmp = new Bitmap(32, 24))
            using (var ms = new MemoryStream())
            {
                using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Gray);
                bmp.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }

        // A JPEG with an APP1 Exif segment holding only a GPS IFD (little-endian TIFF).
        static byte[] MakeJpegWithGps(double lat, char latRef, double lon, char lonRef, double alt, byte altRef)
        {
            var t = new MemoryStream();
            var w = new BinaryWriter(t);
            w.Write((byte)'I'); w.Write((byte)'I'); w.Write((ushort)42); w.Write(8u);
            w.Write((ushort)1); Entry(w, 0x8825, 4, 1, 26); w.Write(0u);
            w.Write((ushort)6);
            Entry(w, 1, 2, 2, (uint)latRef);
            Entry(w, 2, 5, 3, 104);
            Entry(w, 3, 2, 2, (uint)lonRef);
            Entry(w, 4, 5, 3, 128);
            Entry(w, 5, 1, 1, altRef);
            Entry(w, 6, 5, 1, 152);
            w.Write(0u);
            Dms(w, lat); Dms(w, lon);
            w.Write((uint)Math.Round(alt * 100)); w.Write(100u);

            byte[] tiff = t.ToArray();
            byte[] jpeg = MakeJpeg();
            var o = new MemoryStream();
            o.Write(jpeg, 0, 2);
            int len = 2 + 6 + tiff.Length;
            o.WriteByte(0xFF); o.WriteByte(0xE1); o.WriteByte((byte)(len >> 8)); o.WriteByte((byte)len);
            o.Write(new byte[] { (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0 }, 0, 6);
            o.Write(tiff, 0, tiff.Length);
            o.Write(jpeg, 2, jpeg.Length - 2);
            return o.ToArray();
        }

        static void Entry(BinaryWriter w, ushort tag, ushort type, uint count, uint value)
        {
            w.Write(tag); w.Write(type); w.Write(count); w.Write(value);
        }

        static void Dms(BinaryWriter w, double v)
        {
            int d = (int)v; double m = (v - d) * 60; int mi = (int)m; double s = (m - mi) * 60;
            w.Write((uint)d); w.Write(1u); w.Write((uint)mi); w.Write(1u); w.Write((uint)Math.Round(s * 1000)); w.Write(1000u);
        }
    }
}
