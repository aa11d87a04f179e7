namespace EvroTec.Support.Manager;

/// <summary>
/// Helper per i file temporanei di cattura.
/// </summary>
public static class TempImageHelper
{
    private const string Prefix = "prodoc_capture_";

    /// <summary>
    /// "N" gives 32 hex digits without dashes, so names stay unique. The shared prefix is what
    /// CleanupOrphans matches on.
    /// </summary>
    public static string NewPath()
        => Path.Combine(Path.GetTempPath(), $"{Prefix}{Guid.NewGuid():N}.png");

    /// <summary>
    /// Null, empty or missing paths are a no-op. IO and permission errors are swallowed, so cleanup
    /// never interrupts the caller.
    /// </summary>
    public static void TryDelete(string? path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        try
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        catch (IOException)
        {
        }
        catch (UnauthorizedAccessException)
        {
        }
    }

    /// <summary>
    /// Elimina i file di cattura più vecchi della soglia indicata, per gli
    /// orfani lasciati da una sessione precedente terminata in modo anomalo.
    /// </summary>
    public static void CleanupOrphans(TimeSpan olderThan)
    {
        try
        {
            // With olderThan of one hour, only files last written more than an hour ago are
            // deleted. Newer files may still be in use by a running capture.
            var cutoff = DateTime.UtcNow - olderThan;

            foreach (var path in Directory.EnumerateFiles(Path.GetTempPath(), $"{Prefix}*.png"))
            {
                // Both sides of the comparison are UTC, so time zone changes do not shift the
                // cutoff.
                if (File.GetLastWriteTimeUtc(path) < cutoff)
                {
                    TryDelete(path);
                }
            }
        }
        catch
        {
            // errore di accesso alla cartella temporanea: nessun impatto funzionale.
        }
    }
}
