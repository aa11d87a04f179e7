/*
 * Builds a .prodoc ZIP from a survey extracted out of an .anlz source. It runs SurveyExtractor,
 * copies each photo that is present in the archive into images/ under its observation label, then
 * writes survey.md from the same document. Photos are copied before the Markdown is rendered
 * because copying sets Sha256 and BundleImagePath on each observation. The ZIP is built under a
 * ".partial" name and moved to the final name only after it is closed. On any failure the partial
 * file is deleted and the exception rethrown.
 */
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using EvroTec.Mobile.Anlz;
using EvroTec.Mobile.Anls;

namespace EvroTec.Mobile.Survey;

// Esportazione verso Prodoc: una busta .prodoc (ZIP) con survey.md e la cartella images/ al suo fianco.
// Le immagini sono rinominate OBS-NNN.<ext>, come la label concordata con Prodoc.
public static class ProDocBundleExporter
{
    public const string MarkdownEntryName = "survey.md";
    public const string ImagesFolder = "images/";

    public static ProDocBundleResult Export(MobileContent content, string? outputDirectory = null, SurveyOptions? options = null)
    {
        // A source without an archive has no image bytes to copy, so it is rejected before any
        // extraction or file-system work.
        if (content.Archive is null)
        {
            throw new AnlsFormatException("L'esportazione per ProDoc richiede un file .anlz: un .anls non contiene le immagini.");
        }

        var document = SurveyExtractor.Extract(content, options);

        // When no folder is given, the output goes next to the source file. A source path with no
        // directory part gives an empty string and is refused.
        var directory = outputDirectory ?? Path.GetDirectoryName(content.SourcePath) ?? "";
        if (directory.Length == 0)
        {
            throw new AnlsFormatException("Cartella di destinazione non determinabile.");
        }

        Directory.CreateDirectory(directory);
        // The target name is the source name plus ".prodoc" then ".zip": "site.anlz" gives
        // "site.prodoc.zip", or "site.prodoc (2).zip" if that name is already taken.
        var target = UniquePath(directory, Path.GetFileNameWithoutExtension(content.SourcePath) + ".prodoc", ".zip");

        // Si scrive su file ".partial" pubblicandolo rinominandolo: un'uscita (utente o spegnimento)
        // non lascia mai un bundle tronco al posto del risultato valido precedente (R5).
        var partial = target + ".partial";
        var imageCount = 0;
        try
        {
            // CreateNew throws if the partial file already exists. UniquePath also skips names
            // whose ".partial" twin exists.
            using (var stream = new FileStream(partial, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, false))
            {
                foreach (var observation in document.Observations)
                {
                    // Photos not in the archive, or whose entry name could not be resolved, are
                    // skipped. The image count can therefore be lower than the observation count.
                    if (observation.PhotoState != AnlzResourceState.InArchive || observation.PhotoEntry is null)
                    {
                        continue; // segnalazione già emessa dall'estrazione
                    }

                    // For example, label OBS-003 with photo "IMG.JPG" is stored as
                    // "images/OBS-003.jpg".
                    var targetName = ProDocBundleExporter.ImagesFolder + observation.Label + ImageExtension(observation.Photo!);
                    observation.Sha256 = CopyEntry(content.Archive, observation.PhotoEntry!, zip, targetName);
                    observation.BundleImagePath = targetName;
                    imageCount++;
                }

                // Rendered after the copy loop so each copied observation already carries its hash
                // and bundle path.
                var markdown = SurveyMarkdownWriter.Write(document);
                using (var entry = zip.CreateEntry(ProDocBundleExporter.MarkdownEntryName, CompressionLevel.Optimal).Open())
                {
                    var bytes = new UTF8Encoding(false).GetBytes(markdown);
                    entry.Write(bytes, 0, bytes.Length);
                }
            }
            // The move runs after both using blocks have closed, so the ZIP's central directory is
            // already on disk. If the move throws, the catch below removes the partial file.
            File.Move(partial, target);
        }
        catch
        {
            try
            {
                if (File.Exists(partial)) File.Delete(partial);
            }
            catch
            {
                // L'eccezione originale è la significativa.
            }
            throw;
        }

        // Counts only texts with content, across every text that AllTexts yields for each
        // observation.
        var textCount = 0;
        foreach (var observation in document.Observations)
        {
            foreach (var text in observation.AllTexts)
            {
                if (text.HasContent)
                {
                    textCount++;
                }
            }
        }

        return new ProDocBundleResult(target, document.Observations.Count, imageCount, textCount, document.Warnings);
    }

    // Copia in streaming la voce dell'ANLZ nello ZIP di destinazione, calcolando nella stessa
    // passata l'SHA-256 dei byte effettivamente trasferiti.
    private static string CopyEntry(AnlzArchive source, string sourceEntry, ZipArchive target, string targetName)
    {
        // Le immagini sono già compresse: nessuna seconda compressione né doppio transito (R trasversale P6.B).
        var entry = target.CreateEntry(targetName, CompressionLevel.NoCompression);
        using var input = source.OpenEntry(sourceEntry);
        using var output = entry.Open();
        using var hash = SHA256.Create();
        // Each 80 KB chunk is hashed and written with the same byte count. The digest therefore
        // describes exactly the bytes stored in the bundle.
        var buffer = new byte[80 * 1024];
        int read;
        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
        {
            hash.TransformBlock(buffer, 0, read, null, 0);
            output.Write(buffer, 0, read);
        }
        // An empty final block closes the hash. The 32-byte digest becomes a 64-character
        // lowercase hex string.
        hash.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
        var bytes = hash.Hash!;
        var hex = new StringBuilder(bytes.Length * 2);
        foreach (var b in bytes)
        {
            hex.Append(b.ToString("x2", System.Globalization.CultureInfo.InvariantCulture));
        }
        return hex.ToString();
    }

    private static string ImageExtension(AnlsAttachment photo)
    {
        // The extension comes from FileName, falling back to the HyperLink when FileName has none.
        var extension = Path.GetExtension(photo.FileName);
        if (string.IsNullOrEmpty(extension))
        {
            extension = Path.GetExtension(photo.HyperLink);
        }
        extension = extension.TrimStart('.').ToLowerInvariant();
        // Accepts 1 to 5 lowercase ASCII letters or digits after lowering, else ".bin". For
        // example, ".JPEG" becomes ".jpeg", while "photo" with no extension and no link extension
        // becomes ".bin".
        return extension.Length is > 0 and <= 5 && extension.All(c => char.IsAsciiLetterLower(c) || char.IsAsciiDigit(c)) ? "." + extension : ".bin";
    }

    private static string UniquePath(string directory, string baseName, string extension)
    {
        var path = Path.Combine(directory, baseName + extension);
        var counter = 2;
        // The counter starts at 2, so the first clash on "x.prodoc.zip" tries "x.prodoc (2).zip",
        // then "(3)", and so on.
        while (File.Exists(path) || File.Exists(path + ".partial"))
        {
            path = Path.Combine(directory, baseName + " (" + counter.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")" + extension);
            counter++;
        }
        return path;
    }
}
