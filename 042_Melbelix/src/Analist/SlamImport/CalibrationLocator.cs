namespace Analist.SlamImport;

public static class CalibrationLocator
{
    // All folders to examine, in priority order: <d>/calibration, then <d>, for each base dir.
    // Folder order matters: run both fisheye calibration and calib.json resolution over this exact
    // list so the two pickers cannot disagree.
    public static IReadOnlyList<string> SearchFolders(IEnumerable<string> baseDirs)
    {
        var folders = new List<string>();
        foreach (var baseDir in baseDirs.Where(x => !string.IsNullOrEmpty(x)))
        {
            if (Directory.Exists(baseDir))
                foreach (var sub in Directory.GetDirectories(baseDir)
                    .Where(s => string.Equals(Path.GetFileName(s), "calibration", StringComparison.OrdinalIgnoreCase)))
                    folders.Add(sub);
            // The base folder itself comes after its calibration subfolders, so those take
            // priority.
            folders.Add(baseDir);
        }
        // Distinct keeps the first occurrence, so a folder listed twice keeps its earlier rank.
        return folders.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
    }

    // Returns the most likely intrinsics file among candidates (may be null)
    public static string? Find(IEnumerable<string> baseDirs)
    {
        foreach (var dir in SearchFolders(baseDirs))
        {
            // Base dirs that do not exist are still listed by SearchFolders, so they are skipped
            // here.
            if (!Directory.Exists(dir)) continue;
            var canonical = Path.Combine(dir, "calib.json");
            if (File.Exists(canonical)) return canonical;
            // Without an exact calib.json, only calib*.json files mentioning camera_info count;
            // the newest wins, ties broken by name, and unreadable files are ignored.
            var c = Directory.GetFiles(dir, "calib*.json")
                .Where(f => { try { return File.ReadAllText(f).Contains("\"camera_info\""); } catch { return false; } })
                .OrderByDescending(f => File.GetLastWriteTimeUtc(f))
                .ThenBy(f => f, StringComparer.OrdinalIgnoreCase)
                .FirstOrDefault();
            if (c != null) return c;
        }
        return null;
    }
}
