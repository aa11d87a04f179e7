/*
 * Persists a list of section definitions as text in a named-object sub-dictionary and rebuilds
 * them on load. Save replaces the whole sub-dictionary with a schema version, a count and one
 * Xrecord per section keyed by index. Load reads the count and walks those keys in order. Each
 * section becomes one pipe-separated line built by SerializeSection and split back by SplitFields
 * and DeserializeSection, so the field order of the two must stay identical. Numbers use the
 * invariant culture, so their text does not depend on the system locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text;
using IxriVo.Section;
using Autodesk.AutoCAD.DatabaseServices;

namespace IxriVo.Persistence;

/// <summary>
/// Serializes and deserializes section definitions to AutoCAD NOD.
/// </summary>
public static class NodStorage
{
    private const string DictName = "IXRIVO_DATA";
    private const string KeySchemaVersion = "SCHEMA_VERSION";
    private const string KeySectionCount = "SECTION_COUNT";
    private const string KeySectionPrefix = "SECTION_";
    /// <summary>
    /// Save writes this value to the dictionary, and Load hands the stored value to every
    /// SectionDefinition in place of the one serialized in its line.
    /// </summary>
    private const int CurrentSchemaVersion = 1;

    public static void Save(Database db, List<SectionDefinition> sections)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);

        // Erasing the old sub-dictionary drops every previous SECTION_n record, so a shorter list
        // leaves no stale entries behind.
        if (nod.Contains(DictName))
        {
            var oldDictId = nod.GetAt(DictName);
            var oldDict = (DBDictionary)tr.GetObject(oldDictId, OpenMode.ForWrite);
            oldDict.Erase();
        }

        var dict = new DBDictionary();
        nod.SetAt(DictName, dict);
        tr.AddNewlyCreatedDBObject(dict, true);

        WriteXrecord(tr, dict, KeySchemaVersion, CurrentSchemaVersion.ToString(CultureInfo.InvariantCulture));
        // Load trusts this count, so it must equal the number of SECTION_n records written below.
        WriteXrecord(tr, dict, KeySectionCount, sections.Count.ToString(CultureInfo.InvariantCulture));

        for (int i = 0; i < sections.Count; i++)
        {
            string data = SerializeSection(sections[i]);
            WriteXrecord(tr, dict, $"{KeySectionPrefix}{i}", data);
        }

        tr.Commit();
    }

    public static List<SectionDefinition> Load(Database db)
    {
        var sections = new List<SectionDefinition>();

        using var tr = db.TransactionManager.StartTransaction();
        var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
        if (!nod.Contains(DictName)) return sections;

        var dictId = nod.GetAt(DictName);
        var dict = (DBDictionary)tr.GetObject(dictId, OpenMode.ForRead);

        // If the stored version text does not parse, TryParse leaves version at 0; a missing key
        // keeps 1.
        int version = 1;
        if (dict.Contains(KeySchemaVersion))
            int.TryParse(ReadXrecord(tr, dict, KeySchemaVersion), CultureInfo.InvariantCulture, out version);

        if (!dict.Contains(KeySectionCount)) return sections;

        if (!int.TryParse(ReadXrecord(tr, dict, KeySectionCount), CultureInfo.InvariantCulture, out int count))
            return sections;

        // An index with no matching key, or whose text fails to deserialize, is skipped, so the
        // result can be shorter than count.
        for (int i = 0; i < count; i++)
        {
            string key = $"{KeySectionPrefix}{i}";
            if (dict.Contains(key))
            {
                string data = ReadXrecord(tr, dict, key);
                var def = DeserializeSection(data, version);
                if (def != null) sections.Add(def);
            }
        }

        tr.Commit();
        return sections;
    }

    /// <summary>
    /// Produces 22 fields; for example, handles 255 and 4096 become FF,1000.
    /// </summary>
    private static string SerializeSection(SectionDefinition s)
    {
        // Fields are joined with '|' and vectors with ','; '|' and '\' inside text fields are
        // escaped with '\'. Order must match DeserializeSection.
        var parts = new List<string>
        {
            s.Id.ToString(),
            Escape(s.Name),
            ((int)s.Mode).ToString(CultureInfo.InvariantCulture),
            FormatV3(s.Origin),
            FormatV3(s.Normal),
            FormatV3(s.Center),
            FormatV3(s.AxisU),
            FormatV3(s.AxisV),
            FormatV3(s.AxisW),
            s.ExtentX.ToString(CultureInfo.InvariantCulture),
            s.ExtentY.ToString(CultureInfo.InvariantCulture),
            s.ExtentZ.ToString(CultureInfo.InvariantCulture),
            s.IsActive ? "1" : "0",
            s.IsVisible ? "1" : "0",
            s.IsLocked ? "1" : "0",
            Escape(s.Layer),
            Escape(s.HatchPattern),
            s.HatchScale.ToString(CultureInfo.InvariantCulture),
            Escape(s.BlockPrefix),
            Escape(s.BlockName),
            string.Join(",", s.GeneratedHandles.Select(h => h.ToString("X", CultureInfo.InvariantCulture))),
            s.SchemaVersion.ToString(CultureInfo.InvariantCulture),
        };
        return string.Join("|", parts);
    }

    private static SectionDefinition? DeserializeSection(string data, int schemaVersion)
    {
        try
        {
            var parts = SplitFields(data);
            // Only the first 20 fields are required: the handle list is optional and the trailing
            // schema field is not read back.
            if (parts.Length < 20) return null;

            // Text fields saved from null come back as empty strings, except BlockName, which is
            // mapped back to null.
            var def = new SectionDefinition
            {
                Id = Guid.Parse(parts[0]),
                Name = parts[1],
                Mode = (SectionMode)int.Parse(parts[2], CultureInfo.InvariantCulture),
                Origin = ParseV3(parts[3]),
                Normal = ParseV3(parts[4]),
                Center = ParseV3(parts[5]),
                AxisU = ParseV3(parts[6]),
                AxisV = ParseV3(parts[7]),
                AxisW = ParseV3(parts[8]),
                ExtentX = float.Parse(parts[9], CultureInfo.InvariantCulture),
                ExtentY = float.Parse(parts[10], CultureInfo.InvariantCulture),
                ExtentZ = float.Parse(parts[11], CultureInfo.InvariantCulture),
                IsActive = parts[12] == "1",
                IsVisible = parts[13] == "1",
                IsLocked = parts[14] == "1",
                Layer = parts[15],
                HatchPattern = parts[16],
                HatchScale = double.Parse(parts[17], CultureInfo.InvariantCulture),
                BlockPrefix = parts[18],
                BlockName = string.IsNullOrEmpty(parts[19]) ? null : parts[19],
                SchemaVersion = schemaVersion,
            };

            if (parts.Length > 20 && !string.IsNullOrEmpty(parts[20]))
            {
                // Handles were written as hexadecimal without a prefix, so HexNumber turns FF back
                // into 255.
                def.GeneratedHandles = parts[20].Split(',', StringSplitOptions.RemoveEmptyEntries)
                    .Select(h => long.Parse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture))
                    .ToList();
            }
            return def;
        }
        catch
        {
            // Any parse failure, such as a bad GUID or a vector with fewer than three parts, makes
            // Load skip this section.
            return null;
        }
    }

    /// <summary>
    /// Backslashes are escaped before pipes so that the backslash added in front of each pipe is
    /// not escaped again; a|b becomes a\|b.
    /// </summary>
    private static string Escape(string? s) => (s ?? "").Replace("\\", "\\\\").Replace("|", "\\|");

    /// <summary>
    /// Splits on unescaped pipes and removes the escape backslashes: a\|b|c gives a|b and c. A
    /// backslash not followed by a pipe or another backslash is kept as is, and an empty string
    /// yields one empty field.
    /// </summary>
    private static string[] SplitFields(string data)
    {
        var fields = new List<string>();
        var sb = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            char c = data[i];
            if (c == '\\' && i + 1 < data.Length && (data[i + 1] == '|' || data[i + 1] == '\\'))
            {
                // The pre-increment consumes the escaped character, so it is appended once and is
                // not treated as a separator.
                sb.Append(data[++i]);
            }
            else if (c == '|')
            {
                fields.Add(sb.ToString());
                sb.Clear();
            }
            else
            {
                sb.Append(c);
            }
        }
        fields.Add(sb.ToString());
        return fields.ToArray();
    }

    private static void WriteXrecord(Transaction tr, DBDictionary dict, string key, string value)
    {
        var xr = new Xrecord();
        xr.Data = new ResultBuffer(new TypedValue((int)DxfCode.Text, value));
        dict.SetAt(key, xr);
        tr.AddNewlyCreatedDBObject(xr, true);
    }

    /// <summary>
    /// An Xrecord with no data gives an empty string, which fails the count parse in Load and
    /// yields a single field in SplitFields, too few for a section.
    /// </summary>
    private static string ReadXrecord(Transaction tr, DBDictionary dict, string key)
    {
        var id = dict.GetAt(key);
        var xr = (Xrecord)tr.GetObject(id, OpenMode.ForRead);
        if (xr.Data == null) return "";
        var arr = xr.Data.AsArray();
        return arr.Length > 0 ? arr[0].Value?.ToString() ?? "" : "";
    }

    /// <summary>
    /// For example, (1, 2.5, -3) becomes 1,2.5,-3; the invariant culture keeps the decimal point
    /// from clashing with the comma separator.
    /// </summary>
    private static string FormatV3(Vector3 v) =>
        $"{v.X.ToString(CultureInfo.InvariantCulture)},{v.Y.ToString(CultureInfo.InvariantCulture)},{v.Z.ToString(CultureInfo.InvariantCulture)}";

    private static Vector3 ParseV3(string s)
    {
        var parts = s.Split(',');
        return new Vector3(
            float.Parse(parts[0], CultureInfo.InvariantCulture),
            float.Parse(parts[1], CultureInfo.InvariantCulture),
            float.Parse(parts[2], CultureInfo.InvariantCulture));
    }
}
