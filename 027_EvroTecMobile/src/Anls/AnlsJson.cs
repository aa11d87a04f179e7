/*
 * Reads typed values from a JsonElement object by property name and returns the caller's fallback
 * instead of throwing when a property is missing or of an unusable kind. Numbers and numeric
 * strings are both accepted and parsed with the invariant culture. GetInt32 builds on GetInt64 and
 * clamps the result to the int range. CollectExtra keeps the properties outside a known-key set,
 * cloned so they stay usable after the source JsonDocument is disposed. Every method expects an
 * object-kind element, because TryGetProperty and EnumerateObject throw InvalidOperationException
 * on other kinds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace EvroTec.Mobile.Anls;

internal static class AnlsJson
{
    public static string GetString(JsonElement obj, string name, string fallback = "")
    {
        if (!obj.TryGetProperty(name, out var value)) return fallback;
        // Numbers come back as their raw JSON text, so 1.50 stays "1.50" and is not reformatted.
        // Null, arrays and objects give the fallback.
        return value.ValueKind switch
        {
            JsonValueKind.String => value.GetString() ?? fallback,
            JsonValueKind.Number => value.GetRawText(),
            JsonValueKind.True => "true",
            JsonValueKind.False => "false",
            JsonValueKind.Null => fallback,
            _ => fallback,
        };
    }

    public static long GetInt64(JsonElement obj, string name, long fallback = 0)
    {
        if (!obj.TryGetProperty(name, out var value)) return fallback;

        // Accept both JSON numbers and numeric strings; anything else
        // silently falls back rather than throwing.
        switch (value.ValueKind)
        {
            case JsonValueKind.Number:
                if (value.TryGetInt64(out var n)) return n;
                // A non-integral or exponent number fails TryGetInt64 and is truncated toward
                // zero, so 3.9 gives 3, -2.7 gives -2 and 1e3 gives 1000.
                if (value.TryGetDouble(out var d)) return (long)d;
                return fallback;
            case JsonValueKind.String:
                var s = value.GetString();
                // "42" parses here. "3.9" fails the Integer style, then the double parse on the
                // next line truncates it to 3.
                if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var ln)) return ln;
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var dd)) return (long)dd;
                return fallback;
            default:
                return fallback;
        }
    }

    public static int GetInt32(JsonElement obj, string name, int fallback = 0)
    {
        // The int fallback widens to long, so a missing property still returns it unchanged.
        var l = GetInt64(obj, name, fallback);
        // Values are clamped rather than wrapped, so 3000000000 becomes int.MaxValue instead of a
        // negative number.
        if (l > int.MaxValue) return int.MaxValue;
        return l >= int.MinValue ? (int)l : int.MinValue;
    }

    public static double GetDouble(JsonElement obj, string name, double fallback = 0)
    {
        if (!obj.TryGetProperty(name, out var value)) return fallback;
        switch (value.ValueKind)
        {
            case JsonValueKind.Number:
                return value.TryGetDouble(out var d) ? d : fallback;
            case JsonValueKind.String:
                return double.TryParse(value.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : fallback;
            default:
                return fallback;
        }
    }

    public static bool GetBool(JsonElement obj, string name, bool fallback = false)
    {
        if (!obj.TryGetProperty(name, out var value)) return fallback;
        switch (value.ValueKind)
        {
            case JsonValueKind.True:  return true;
            case JsonValueKind.False: return false;
            case JsonValueKind.Number:
                // Any nonzero number counts as true, so 2 and 0.5 are true and 0 and 0.0 are
                // false.
                return value.TryGetDouble(out var d) && d != 0;
            case JsonValueKind.String:
                var s = value.GetString();
                // The text match ignores case, so "TRUE" is true, but "1" and "0" must match
                // exactly. " 1" and "yes" both give the fallback.
                if (string.Equals(s, "true", StringComparison.OrdinalIgnoreCase) || s == "1") return true;
                if (string.Equals(s, "false", StringComparison.OrdinalIgnoreCase) || s == "0") return false;
                return fallback;
            default:
                return fallback;
        }
    }

    /// <summary>
    /// Properties that are not in the known set, copied so callers can
    /// keep them rather than silently discarding them.
    /// </summary>
    public static IReadOnlyDictionary<string, JsonElement> CollectExtra(JsonElement obj, HashSet<string> known)
    {
        // The comparer is ordinal to match the key sets, so "name" is treated as extra even when
        // "Name" is known.
        var dict = new Dictionary<string, JsonElement>(StringComparer.Ordinal);
        foreach (var p in obj.EnumerateObject())
        {
            // If the object repeats a property name, the later value overwrites the earlier one.
            if (!known.Contains(p.Name)) dict[p.Name] = p.Value.Clone();
        }
        return dict;
    }
}
