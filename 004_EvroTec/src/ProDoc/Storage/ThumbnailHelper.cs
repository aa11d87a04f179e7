using System.Drawing;
using System.Drawing.Drawing2D;

namespace EvroTec.ProDoc.Storage;

/// <summary>Miniature delle immagini delle sessioni.</summary>
public static class ThumbnailHelper
{
    /// <summary>Immagine ridotta (mai ingrandita) perché il lato maggiore non superi <paramref name="side"/>, proporzioni mantenute.</summary>
    public static Bitmap CreateThumbnailBitmap(string path, int side)
    {
        using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        using var image = Image.FromStream(stream);
        double scale = Math.Min(1.0, (double)side / Math.Max(image.Width, image.Height));
        int width = Math.Max(1, (int)Math.Round(image.Width * scale));
        int height = Math.Max(1, (int)Math.Round(image.Height * scale));
        var thumb = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        using (var graphics = Graphics.FromImage(thumb))
        {
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.DrawImage(image, 0, 0, width, height);
        }
        return thumb;
    }
}
