/*
 * Maps an attachment's HyperLink to a readable local file path. AnlzArchive.TryGetEntryName
 * classifies the link, and only a relative entry name goes on; each refusal comes back as text in
 * problem rather than as an exception. For an .anlz the entry is extracted into a per-source
 * temporary work folder and reused while its size matches. For an .anls the name is resolved
 * beside the source file. Contained keeps both branches inside their root, and DeleteWorkFolder
 * removes the work folder, which it computes the same way.
 */
using System.Security.Cryptography;
using System.Text;
using EvroTec.Mobile.Anls;

namespace EvroTec.Mobile.Anlz;

/// <summary>
/// Risolve un `AnlsAttachment` in un file locale: per un `.anlz` estrae la voce in una
/// cartella di lavoro temporanea, per un `.anls` risolve il collegamento rispetto alla
/// cartella del file.
/// </summary>
public static class MobileResourceLocator
{
    /// <summary>Percorso del file dell'allegato; `problem` se non risolvibile.</summary>
    public static bool TryGetResourcePath(this MobileContent content, AnlsAttachment attachment,
        out string path, out string? problem)
    {
        path = "";
        problem = null;
        AnlzResourceState state = AnlzArchive.TryGetEntryName(attachment.HyperLink, out string? relative);
        if (state == AnlzResourceState.NotApplicable)
        {
            problem = "l'allegato non ha un collegamento";
            return false;
        }

        if (state == AnlzResourceState.Remote)
        {
            problem = "collegamento remoto: la risorsa non è un file locale";
            return false;
        }

        if (state == AnlzResourceState.Unresolvable)
        {
            problem = "collegamento non risolvibile (percorso assoluto o con '..')";
            return false;
        }

        // Entry names use '/'. They are converted for the file system, while the original relative
        // name is kept for ordinal matching against ZIP entries.
        string resource = relative!.Replace('/', Path.DirectorySeparatorChar);
        if (content.Archive is { } archive)
        {
            AnlzEntryInfo entry = archive.Entries.FirstOrDefault(e => string.Equals(e.Name, relative, StringComparison.Ordinal));
            // A null Name on the FirstOrDefault result means no entry matched.
            if (entry.Name == null)
            {
                problem = "risorsa assente dallo ZIP: " + relative;
                return false;
            }

            string workFolder = WorkFolder(content);
            string? destination = Contained(workFolder, resource);
            if (destination == null)
            {
                problem = "percorso fuori dalla cartella di lavoro";
                return false;
            }

            // An existing file with the entry's length is reused. Otherwise the entry is copied to
            // a .partial file and then moved into place, so a broken copy never stays under the
            // final name.
            if (!File.Exists(destination) || new FileInfo(destination).Length != entry.Length)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
                string partial = destination + ".partial";
                try
                {
                    using (Stream zip = archive.OpenEntry(relative!))
                    using (FileStream output = new(partial, FileMode.Create, FileAccess.Write, FileShare.None))
                        zip.CopyTo(output);
                    File.Move(partial, destination, overwrite: true);
                }
                catch
                {
                    // Cleanup failures are swallowed so that the original exception is the one
                    // rethrown.
                    try
                    {
                        if (File.Exists(partial))
                            File.Delete(partial);
                    }
                    catch
                    {
                        /* ripulitura best effort */
                    }

                    throw;
                }
            }

            path = destination;
            return true;
        }

        string folderAnls = Path.GetDirectoryName(Path.GetFullPath(content.SourcePath)) ?? "";
        string? resolved = Contained(folderAnls, resource);
        if (resolved == null)
        {
            problem = "percorso fuori dalla cartella dell'.anls";
            return false;
        }

        if (!File.Exists(resolved))
        {
            problem = "file non trovato accanto all'.anls: " + resolved;
            return false;
        }

        path = resolved;
        return true;
    }

    /// <summary>Rimuove la cartella di lavoro usata da `TryGetResourcePath` per uno ZIP.</summary>
    public static void DeleteWorkFolder(this MobileContent content)
    {
        // WorkFolder hashes the source's current size and write time, so this reaches the
        // extraction folder only while the source file is unchanged.
        string folder = WorkFolder(content);
        if (Directory.Exists(folder))
            Directory.Delete(folder, recursive: true);
    }

    private static string WorkFolder(MobileContent content)
    {
        FileInfo info = new(content.SourcePath);
        // The identity joins full path, length and last-write ticks. The first 8 SHA-256 bytes
        // give a 16-character hex folder name, so a modified source gets a fresh folder.
        string identity = $"{info.FullName}|{info.Length}|{info.LastWriteTimeUtc.Ticks}";
        using SHA256 sha = SHA256.Create();
        string hash = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(identity)).Take(8).Select(b => b.ToString("x2")));
        return Path.Combine(Path.GetTempPath(), "EvroTec.Mobile", hash);
    }

    private static string? Contained(string root, string relative)
    {
        string rootFull = Path.GetFullPath(root);
        string candidate = Path.GetFullPath(Path.Combine(rootFull, relative));
        // The trailing separator blocks sibling matches. With root /tmp/w, the candidate /tmp/w2/a
        // lacks the prefix /tmp/w/ and is rejected, and so is ../x, which normalizes to /tmp/x.
        string prefix = rootFull.EndsWith(Path.DirectorySeparatorChar) ? rootFull : rootFull + Path.DirectorySeparatorChar;
        StringComparison comparison = OperatingSystem.IsWindows()
            ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        return candidate.StartsWith(prefix, comparison) ? candidate : null;
    }
}
