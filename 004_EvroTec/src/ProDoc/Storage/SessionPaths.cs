/*
 * Maps a root directory to the on-disk layout of editing sessions. Each session gets a folder
 * named by its GUID, holding a session JSON file with temp and backup siblings, an items folder
 * and a thumbnails folder, plus a transfer folder beside it. The root comes either from a drawing
 * path, as a folder named after the drawing next to it, or from a per-user default. The
 * constructor normalizes the root once, so every derived path shares one form. Item paths are
 * stored relative with forward slashes and are resolved back only when they land inside their
 * session folder.
 */
using System;
using System.IO;

namespace EvroTec.ProDoc.Storage;

public sealed class SessionPaths
{
    public const string SessionFileName = "session.json";
    public const string TempSuffix = ".tmp";
    public const string BackupSuffix = ".bak";
    public const string ItemsFolderName = "items";
    public const string ThumbsFolderName = "thumbs";
    public const string ThumbnailExtension = ".png";
    public const string AssetFolderPrefix = " - asset";
    public const string TransferSuffix = ".transfer";

    public SessionPaths(string root)
    {
        Root = NormalizeRoot(root);
    }

    public string Root { get; }

    public static SessionPaths ForDrawing(string drawingPath)
    {
        return new SessionPaths(GetAssetRoot(drawingPath));
    }

    public static string GetAssetRoot(string drawingPath)
    {
        if (string.IsNullOrWhiteSpace(drawingPath))
            throw new ArgumentException("Drawing path is required.", nameof(drawingPath));
        string path = Path.GetFullPath(drawingPath);
        string directoryName = Path.GetDirectoryName(path);
        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(path);
        if (string.IsNullOrEmpty(directoryName) || string.IsNullOrWhiteSpace(fileNameWithoutExtension))
            throw new ArgumentException("'" + drawingPath + "' is not a drawing file path.", nameof(drawingPath));
        // Example: "C:\Jobs\Plan.dwg" gives "C:\Jobs\Plan - asset", normalized like any other
        // root.
        return NormalizeRoot(Path.Combine(directoryName, fileNameWithoutExtension + AssetFolderPrefix));
    }

    public static string NormalizeRoot(string root)
    {
        if (string.IsNullOrWhiteSpace(root))
            throw new ArgumentException("Root directory is required.", nameof(root));
        string text = Path.GetFullPath(root);
        string text2 = Path.GetPathRoot(text) ?? "";
        // A bare volume root such as "C:\" is returned untouched, because trimming its separator
        // would leave "C:", which means a drive-relative location.
        if (text.Length <= text2.Length)
            return text;
        return text.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
    }

    /// <summary>
    /// Ordinal and case-insensitive, the same comparison ResolveSessionFile uses for its
    /// containment test.
    /// </summary>
    public static StringComparer RootComparer => StringComparer.OrdinalIgnoreCase;

    public string GetSessionDirectory(Guid sessionId)
    {
        // The "D" form is the hyphenated 36-character GUID, and TryParseSessionDirectoryName
        // recognizes only folder names in this form.
        return Path.Combine(Root, sessionId.ToString("D"));
    }

    public string GetTransferDirectory(Guid sessionId)
    {
        // The suffix goes on the folder name itself, so the transfer folder sits beside the
        // session folder. Its name then fails the "D" parse in TryParseSessionDirectoryName.
        return GetSessionDirectory(sessionId) + TransferSuffix;
    }

    public string GetSessionFile(Guid sessionId)
    {
        return Path.Combine(GetSessionDirectory(sessionId), SessionFileName);
    }

    public string GetSessionTempFile(Guid sessionId)
    {
        return GetSessionFile(sessionId) + TempSuffix;
    }

    public string GetSessionBackupFile(Guid sessionId)
    {
        return GetSessionFile(sessionId) + BackupSuffix;
    }

    public string GetItemsDirectory(Guid sessionId)
    {
        return Path.Combine(GetSessionDirectory(sessionId), ItemsFolderName);
    }

    public string GetThumbsDirectory(Guid sessionId)
    {
        return Path.Combine(GetSessionDirectory(sessionId), ThumbsFolderName);
    }

    public string GetThumbnailPath(Guid sessionId, Guid itemId)
    {
        return Path.Combine(GetThumbsDirectory(sessionId), itemId.ToString("D") + ThumbnailExtension);
    }

    public static string GetRelativeItemFileName(Guid itemId, string extension)
    {
        // A forward slash is used on every platform, and ResolveSessionFile converts it to the
        // local separator.
        return ItemsFolderName + "/" + itemId.ToString("D") + extension;
    }

    public static string GetRelativeReplacementFileName(Guid itemId, string extension)
    {
        // Adds "-r" and the first 8 hex digits of a new GUID, so each call yields a different name
        // and a replacement never reuses the current item file name.
        return ItemsFolderName + "/" + itemId.ToString("D") + "-r" + Guid.NewGuid().ToString("N").Substring(0, 8) + extension;
    }

    public string ResolveSessionFile(Guid sessionId, string relativeFileName)
    {
        if (string.IsNullOrWhiteSpace(relativeFileName) || Path.IsPathRooted(relativeFileName))
            throw new InvalidDataException("Invalid item file name '" + relativeFileName + "'.");
        string sessionDirectory = GetSessionDirectory(sessionId);
        // GetFullPath collapses ".." segments, so a name like "../other/x" resolves outside the
        // session folder and fails the prefix test below.
        string text = Path.GetFullPath(Path.Combine(sessionDirectory, relativeFileName.Replace('/', Path.DirectorySeparatorChar)));
        // The trailing separator stops a sibling such as the ".transfer" folder, whose path starts
        // with the same text, from counting as inside.
        string prefix = (sessionDirectory.EndsWith(Path.DirectorySeparatorChar) ? sessionDirectory : sessionDirectory + Path.DirectorySeparatorChar);
        if (!text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            throw new InvalidDataException("Item file name '" + relativeFileName + "' is outside the session folder.");
        return text;
    }

    public static bool TryParseSessionDirectoryName(string directoryName, out Guid sessionId)
    {
        return Guid.TryParseExact(directoryName, "D", out sessionId);
    }

    private static string GetDefaultRoot()
    {
        string text = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        return Path.Combine(text, "Melbelix", "EvroTec", "ProDOC", "Sessions");
    }

    /// <summary>
    /// Built once, under the per-user local application data folder.
    /// </summary>
    public static SessionPaths Default { get; } = new SessionPaths(GetDefaultRoot());
}
