using System.Drawing;
using System.Drawing.Imaging;

namespace EvroTec.ProDoc.Domain;

/// <summary>Formati di immagine accettati dal ProDoc: PNG e JPG, riconosciuti dal contenuto del file.</summary>
public static class SupportedImageFormats
{
    public static SupportedImageFormat Png { get; } = new("PNG", "image/png", ".png", new[] { ".png" });
    public static SupportedImageFormat Jpeg { get; } = new("JPEG", "image/jpeg", ".jpg", new[] { ".jpg", ".jpeg" });

    public static IReadOnlyList<SupportedImageFormat> All { get; } = new[] { Png, Jpeg };

    /// <summary>Formato e dimensioni di un'immagine leggibile; null se il file manca, è illeggibile o di altro formato.</summary>
    public static ImageFileInfo? TryReadInfo(string? path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
            return null;
        try
        {
            using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            using var image = Image.FromStream(stream, useEmbeddedColorManagement: false, validateImageData: false);
            SupportedImageFormat? format = image.RawFormat.Guid == ImageFormat.Png.Guid ? Png
                : image.RawFormat.Guid == ImageFormat.Jpeg.Guid ? Jpeg
                : null;
            return format == null ? null : new ImageFileInfo(format, image.Width, image.Height);
        }
        catch (Exception ex) when (ex is IOException || ex is ArgumentException || ex is UnauthorizedAccessException || ex is OutOfMemoryException)
        {
            return null;
        }
    }

    /// <summary>Filtro per OpenFileDialog, es. "Images (*.png;*.jpg;*.jpeg)|*.png;*.jpg;*.jpeg".</summary>
    public static string BuildFileDialogFilter(string label)
    {
        var patterns = string.Join(";", All.SelectMany(f => f.FileExtensions).Select(e => "*" + e));
        return $"{label} ({patterns})|{patterns}";
    }
}
