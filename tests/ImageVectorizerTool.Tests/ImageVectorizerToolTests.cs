using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ImageVectorizerTool;
using IxriVo.Core.License;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImageVectorizerTool.Tests
{
    public class ImageVectorizerToolTests : IDisposable
    {
        private readonly string m_csDir = Path.Combine(Path.GetTempPath(), "ivt-" + Guid.NewGuid().ToString("N"));

        public ImageVectorizerToolTests()
        {
            Directory.CreateDirectory(m_csDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_csDir, true);
        }

        /// <summary>A black disc on white, the kind of raster the tool traces.</summary>
        private string MakeImage()
        {
            string csImage = Path.Combine(m_csDir, "disc.png");
            using (Bitmap cBmp = new Bitmap(80, 60))
            using (Graphics g = Graphics.FromImage(cBmp))
            {
                g.Clear(Color.White);
                g.FillEllipse(Brushes.Black, 20, 10, 40, 40);
                cBmp.Save(csImage, ImageFormat.Png);
            }
            return csImage;
        }

        /// <summary>Lays out the converter folder with the Debian potrace and ImageMagick programs.</summary>
        private string MakeConverterFolder()
        {
            string csFolder = Path.Combine(m_csDir, "Converter");
            Link("/usr/bin/mkbitmap", Path.Combine(csFolder, "potrace", "mkbitmap.exe"));
            Link("/usr/bin/potrace", Path.Combine(csFolder, "potrace", "potrace.exe"));
            Assert.True(File.Exists("/usr/bin/magick") || File.Exists("/usr/bin/convert"), "ImageMagick is missing (Debian package imagemagick)");
            Link(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "magick.sh"), Path.Combine(csFolder, "ImageMagick", "magick.exe"));
            return csFolder;
        }

        private static void Link(string csTarget, string csLink)
        {
            Assert.True(File.Exists(csTarget), csTarget + " is missing (Debian package potrace)");
            Directory.CreateDirectory(Path.GetDirectoryName(csLink));
            using (Process p = Process.Start(new ProcessStartInfo("ln", "-s \"" + csTarget + "\" \"" + csLink + "\"") { UseShellExecute = false }))
                p.WaitForExit();
        }

        [Fact]
        public void ProgramStopsAtTheLicenceCheck()
        {
            string csDxf = Path.Combine(m_csDir, "out.dxf");
            typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new[] { MakeImage(), csDxf } });
            Assert.False(File.Exists(csDxf));
            Assert.Empty(Application.OpenForms.OfType<MainForm>());
        }

        [Fact]
        public void LicenceIsRefused()
        {
            Assert.False(PVLicenseMngr.PVVerifyLicenseAsync().Result);
        }

        [Fact]
        public void VectorizesAnImageToDxf()
        {
            MainForm.ConverterFolder = MakeConverterFolder();
            string csDxf = Path.Combine(m_csDir, "disc.dxf");
            using (MainForm cForm = new MainForm(MakeImage(), csDxf))
            {
                cForm.Show();
                Assert.NotNull(((PictureBox)cForm.Controls.Find("picPreview", true).Single()).Image);
                ((Button)cForm.Controls.Find("btnPreview", true).Single()).PerformClick();
                Assert.True(File.Exists(Path.Combine(m_csDir, "disc_border_preview.bmp")));
                ((Button)cForm.Controls.Find("btnDxf", true).Single()).PerformClick();
                Assert.Equal(DialogResult.OK, cForm.DialogResult);
            }

            string csText = File.ReadAllText(csDxf);
            Assert.Contains("SECTION", csText);
            Assert.Contains("POLYLINE", csText);
            Assert.Empty(Directory.GetFiles(m_csDir, "disc_border*"));
        }

        [Fact]
        public void DialogIsNotShownWithoutLicence()
        {
            MainForm.ConverterFolder = MakeConverterFolder();
            using (MainForm cForm = new MainForm(MakeImage(), Path.Combine(m_csDir, "x.dxf")))
            {
                Assert.False(cForm.ShowDialogAsync().Result);
                Assert.False(cForm.Visible);
            }
        }
    }
}
