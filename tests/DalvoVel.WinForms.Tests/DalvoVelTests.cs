using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalvoVel.WinForms;
using Emgu.CV;
using Emgu.CV.Structure;
using Xunit;

namespace DalvoVel.WinForms.Tests
{
    public class AwAlignmentTests : IDisposable
    {
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "dalvovel_" + Guid.NewGuid().ToString("N"));
        public AwAlignmentTests() { Directory.CreateDirectory(m_dir); }
        public void Dispose() { try { Directory.Delete(m_dir, true); } catch { } }

        // A random grey texture; the visible frame sees it moved by (dx, dy), the NIR frame unmoved.
        internal Image<Bgr, byte> MakeFrame(string name, int dx, int dy)
        {
            var rnd = new Random(3);
            var cells = new int[40, 30];
            for (int i = 0; i < 40; i++) for (int j = 0; j < 30; j++) cells[i, j] = rnd.Next(256);
            string path = Path.Combine(m_dir, name);
            using (var bmp = new Bitmap(160, 120))
            {
                for (int y = 0; y < 120; y++)
                    for (int x = 0; x < 160; x++)
                    {
                        int sx = x - dx, sy = y - dy;
                        int v = (sx >= 0 && sy >= 0 && sx < 160 && sy < 120) ? cells[sx / 4, sy / 4] : 0;
                        bmp.SetPixel(x, y, Color.FromArgb(v, v, v));
                    }
                bmp.Save(path, ImageFormat.Png);
            }
            return new Image<Bgr, byte>(path);
        }

        [Fact]
        public void FindMatch_ScoresTheTrueOffsetHighest()
        {
            using (var dlg = new AwAlignment())
            {
                dlg.Nir_Image = MakeFrame("nir.png", 0, 0);
                dlg.Vis_Image = MakeFrame("vis.png", 8, 4);

                double atTruth = dlg.FindMatch(8, 4);
                Assert.Equal(100.0, atTruth, 6);
                Assert.True(dlg.FindMatch(0, 0) < 80);
                Assert.True(dlg.FindMatch(-8, -4) < 80);
                Assert.True(dlg.FindMatch(9, 4) < atTruth);
            }
        }

        [Fact]
        public void ManualStep_ClampsAndRedraws()
        {
            using (var dlg = new AwAlignment())
            {
                dlg.Nir_Image = MakeFrame("nir.png", 0, 0);
                dlg.Vis_Image = MakeFrame("vis.png", 8, 4);
                dlg.x = -70;
                var left = typeof(AwAlignment).GetMethod("buttonL_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                left.Invoke(dlg, new object[] { null, EventArgs.Empty });
                // Half the width is the limit.
                Assert.Equal(-80, dlg.x);
            }
        }
    }

    public class AwColorSettingTests : IDisposable
    {
        readonly string m_file = Path.Combine(Path.GetTempPath(), "ndvi_" + Guid.NewGuid().ToString("N") + ".ass");
        public void Dispose() { if (File.Exists(m_file)) File.Delete(m_file); }

        [Fact]
        public void Ok_SavesSchemes_AndAReopenedDialogLoadsTheChosenOne()
        {
            using (var dlg = new AwColorSetting(true) { ProfileSetting = m_file })
            {
                dlg.Show();
                var ok = dlg.Controls.Find("buttonOk", true).First() as Button;
                ok.PerformClick();
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
            }
            string xml = File.ReadAllText(m_file);
            Assert.Contains("Color [A=255, R=0, G=51, B=0]", xml);
            Assert.DoesNotContain("\"Bands\"", xml);

            using (var dlg = new AwColorSetting(true) { ProfileSetting = m_file })
            {
                dlg.Show();
                Assert.Equal(28, dlg.curent_color_list.Count);
                var first = dlg.curent_color_list[0];
                Assert.Equal(Color.FromArgb(0, 51, 0).ToArgb(), first.ItemColor.ToArgb());
                Assert.Equal(0.95, first.IndexFrom);
                Assert.Equal(1.0, first.IndexTo);
                dlg.Close();
            }
        }
    }
}
