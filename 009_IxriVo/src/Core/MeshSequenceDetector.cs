using System.IO;
using System.Text.RegularExpressions;

namespace IxriVo.Core;

/// <summary>
/// Detects numbered sequence files from a selected file path.
/// E.g. "SAT_07.dae" → ["SAT_01.dae", ..., "SAT_07.dae", ...] in order.
/// Returns null if the file doesn't match the sequence pattern.
/// </summary>
public static class MeshSequenceDetector
{
    // Pattern: any filename ending with _NNN (2+ digits) before extension
    private static readonly Regex SequencePattern = new(@"^(.+)_(\d{2,})$", RegexOptions.Compiled);

    /// <summary>
    /// Try to detect a numbered sequence from a file path.
    /// Returns all matching files in the same directory, sorted by number.
    /// Returns null if no sequence is detected (single file).
    /// </summary>
    public static string[]? TryDetect(string filePath)
    {
        if (!File.Exists(filePath)) return null;

        var dir = Path.GetDirectoryName(filePath);
        if (dir is null) return null;

        var ext = Path.GetExtension(filePath);
        var bareName = Path.GetFileNameWithoutExtension(filePath);

        // Check if filename matches pattern: name_0007
        var match = SequencePattern.Match(bareName);
        // Names without a numeric suffix are treated as a single file, not a sequence.
        if (!match.Success) return null;

        var prefix = match.Groups[1].Value; // "SAT"
        // Only files with the same digit count belong to the sequence, so "SAT_07" does not pick
        // up "SAT_007".
        var digitLength = match.Groups[2].Value.Length; // 2 for "07"

        // Collect all files matching same prefix + extension
        var sorted = new SortedList<int, string>();
        // The wildcard search is a first pass only. Every hit is checked again against the regex,
        // the prefix and the digit count.
        var searchPattern = prefix + "_*" + ext;

        foreach (var f in Directory.GetFiles(dir, searchPattern))
        {
            var fName = Path.GetFileNameWithoutExtension(f);
            var fMatch = SequencePattern.Match(fName);

            if (fMatch.Success &&
                fMatch.Groups[1].Value.Equals(prefix, StringComparison.OrdinalIgnoreCase) &&
                fMatch.Groups[2].Value.Length == digitLength &&
                int.TryParse(fMatch.Groups[2].Value, out var num))
            {
                // Keys are parsed numbers, so the order is numeric. If two names give the same
                // number, only the first one found is kept.
                sorted.TryAdd(num, f);
            }
        }

        // Need at least 2 files to be a sequence
        if (sorted.Count <= 1) return null;

        var result = new string[sorted.Count];
        sorted.Values.CopyTo(result, 0);
        return result;
    }

    /// <summary>
    /// Get the sequence base name (without number) for title display.
    /// E.g. "SAT_07.dae" → "SAT"
    /// </summary>
    public static string? GetBaseName(string filePath)
    {
        var bareName = Path.GetFileNameWithoutExtension(filePath);
        var match = SequencePattern.Match(bareName);
        return match.Success ? match.Groups[1].Value : null;
    }
}
