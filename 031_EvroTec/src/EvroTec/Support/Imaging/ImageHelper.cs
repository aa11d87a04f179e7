using System;
using System.IO;

namespace EvroTec.Support.Imaging
{
    /// <summary>PNG file to Base64 and back (ImageBase64Converter underneath).</summary>
    public static class ImageHelper
    {
        public static ImageBase64Result ConvertPngImageToBase64(string pngPath) =>
            ImageBase64Converter.FromBytes(File.ReadAllBytes(pngPath), ".png");

        /// <summary>Writes the image the Base64 result holds to the file (its folder is made if missing).</summary>
        public static void DecodeBase64ToImage(ImageBase64Result image, string outputFilePath)
        {
            string? dir = Path.GetDirectoryName(outputFilePath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(outputFilePath, Convert.FromBase64String(image.Base64Data));
        }
    }

    /// <summary>Downloads an image from a URL into the temporary folder (ImageBase64Converter.SaveFromUrlAsync).</summary>
    public static class ImageDownloader
    {
        public static System.Threading.Tasks.Task<UrlDownloadResult> DownloadAndConvertImageAsync(string url) =>
            ImageBase64Converter.SaveFromUrlAsync(url, Path.Combine(Path.GetTempPath(), "EvroTec", "Creator"), new UrlDownloadOptions { Overwrite = true });
    }

    /// <summary>
    /// The picture prepared for the image-editing service: scaled to fit 1024 px (aspect kept) and saved as PNG
    /// in the temporary folder. Dimension is the result size "WxH"; ErrorMessage is set when the picture cannot
    /// be read.
    /// </summary>
    public sealed class ReSizeAndGetPNG
    {
        private const int MaxSide = 1024;

        public string OutputPath { get; } = "";
        public string Dimension { get; } = "";
        public string ErrorMessage { get; } = "";

        public ReSizeAndGetPNG(string imagePath)
        {
            try
            {
                using var src = System.Drawing.Image.FromFile(imagePath);
                double k = Math.Min(1.0, (double)MaxSide / Math.Max(src.Width, src.Height));
                int w = Math.Max(1, (int)Math.Round(src.Width * k)), h = Math.Max(1, (int)Math.Round(src.Height * k));
                using var bmp = new System.Drawing.Bitmap(w, h);
                using (var g = System.Drawing.Graphics.FromImage(bmp))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.DrawImage(src, 0, 0, w, h);
                }
                OutputPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(imagePath) + "_resized.png");
                bmp.Save(OutputPath, System.Drawing.Imaging.ImageFormat.Png);
                Dimension = w + "x" + h;
            }
            catch (Exception ex) when (ex is IOException or OutOfMemoryException or ArgumentException or UnauthorizedAccessException)
            {
                ErrorMessage = ex.Message;
            }
        }
    }
}
