using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace DorsaNia.Tests
{
    public class EmWrapTests : IDisposable
    {
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "dorsania_" + Guid.NewGuid().ToString("N"));

        public EmWrapTests() { Directory.CreateDirectory(m_dir); }
        public void Dispose() { try { Directory.Delete(m_dir, true); } catch { } }

        // A textured field of random shapes; the scene is the same field moved by (dx, dy).
        string MakeImage(string name, int dx, int dy)
        {
            var rnd = new Random(7);
            string path = Path.Combine(m_dir, name);
            using (var bmp = new Bitmap(320, 240))
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.FromArgb(90, 110, 70));
                for (int i = 0; i < 160; i++)
                {
                    var c = Color.FromArgb(rnd.Next(256), rnd.Next(256), rnd.Next(256));
                    int x = rnd.Next(-20, 330) + dx, y = rnd.Next(-20, 250) + dy, w = rnd.Next(6, 40), h = rnd.Next(6, 40);
                    using (var b = new SolidBrush(c))
                    {
                        if (i % 2 == 0) g.FillRectangle(b, x, y, w, h);
                        else g.FillEllipse(b, x, y, w, h);
                    }
                }
                bmp.Save(path, ImageFormat.Png);
            }
            return path;
        }

        [Fact]
        public void Align_ShiftedScene_GivesNearlyBlankDifference()
        {
            string model = MakeImage("model.png", 0, 0);
            string scene = MakeImage("scene.png", 12, 7);

            int res = EmWrap.Align(model, scene, out string outFile, out Bitmap diff);

            Assert.True(res == 0, EmWrap.LastError);
            Assert.True(File.Exists(outFile));
            Assert.Equal(new Size(320, 240), diff.Size);
            int white = 0;
            for (int y = 0; y < diff.Height; y += 2)
                for (int x = 0; x < diff.Width; x += 2)
                    if (diff.GetPixel(x, y).R > 0) white++;
            // Only the uncovered border strips (12 and 7 pixels wide) and edge pixels may differ.
            Assert.InRange(white, 0, 320 * 240 / 4 / 10);
        }

        [Fact]
        public void Align_BadInput_ReturnsErrorCodes()
        {
            Assert.Equal(2, EmWrap.Align("", Path.Combine(m_dir, "s.png"), out string outFile, out Bitmap bmp));
            Assert.EndsWith("s-out.png", outFile);
            Assert.Null(bmp);

            Assert.Equal(1, EmWrap.Align(Path.Combine(m_dir, "none.png"), Path.Combine(m_dir, "none2.png"), out _, out bmp));
            Assert.False(string.IsNullOrEmpty(EmWrap.LastError));

            // A featureless pair has no homography: the warp fails and Align reports 1.
            string flat = Path.Combine(m_dir, "flat.png");
            using (var b = new Bitmap(64, 64)) { using (var g = Graphics.FromImage(b)) g.Clear(Color.Gray); b.Save(flat, ImageFormat.Png); }
            Assert.Equal(1, EmWrap.Align(flat, flat, out _, out bmp));
        }

        [Fact]
        public void EmContext_Clone_TakesTheFirstFreeNumber()
        {
            string file = Path.Combine(m_dir, "photo.jpg");
            File.WriteAllText(file, "x");
            EmContext.FileName = file;
            string expectedBase = Path.GetDirectoryName(file) + "\\photo";
            try
            {
                Assert.True(EmContext.Clone(out string first));
                Assert.Equal(expectedBase + "_1.jpg", first);
                Assert.True(EmContext.Clone(out string second));
                Assert.Equal(expectedBase + "_2.jpg", second);
                Assert.Equal("x", File.ReadAllText(second));

                EmContext.FileName = Path.Combine(m_dir, "missing.jpg");
                Assert.False(EmContext.Clone(out _));
                Assert.False(string.IsNullOrEmpty(EmContext.LastError));
            }
            finally
            {
                foreach (var f in new[] { expectedBase + "_1.jpg", expectedBase + "_2.jpg" })
                    if (File.Exists(f)) File.Delete(f);
            }
        }
    }
}
