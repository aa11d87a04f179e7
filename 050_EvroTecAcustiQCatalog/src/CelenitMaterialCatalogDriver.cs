/*
 * Reads wall assemblies from a read-only SQLite database and maps them onto catalog records.
 * GetAssembly strips the CELENIT_ prefix and parses the rest as a number. It then reads one header
 * row from pareti through MapHeader and attaches the distinct layer rows from paretiMat. GetAll
 * lists every distinct ID and rebuilds each one through GetAssembly, so each assembly opens its
 * own connection.
 */
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace EvroTec.AcustiQ.Catalog;

/// <summary>
/// READ-ONLY adapter over CELENIT's own `celenitdbacu.db` (tables `pareti`/`paretiMat`).
/// Exposes each Id AS-IS — never merged/averaged/derived, no invented fields.
/// Opened with Mode=ReadOnly.
/// </summary>
public sealed class CelenitMaterialCatalogDriver : IMaterialCatalogDriver
{
    /// <summary>
    /// Ids without this prefix return null from GetAssembly without querying the database.
    /// </summary>
    private const string ID_PREFIX = "CELENIT_";

    /// <summary>
    /// Captures the token before the closing parenthesis that follows Certificato n, ignoring case;
    /// for a description containing (Certificato n. 1234), group 1 is 1234.
    /// </summary>
    private static readonly Regex CertPattern = new(
        @"Certificato\s*n[.\s]*\s*(\S+)\)",
        RegexOptions.Compiled | RegexOptions.IgnoreCase);

    private readonly string _connectionString;

    public CelenitMaterialCatalogDriver(string celenitDbPath)
    {
        if (string.IsNullOrWhiteSpace(celenitDbPath))
        {
            throw new ArgumentException("Percorso di celenitdbacu.db non valido.", nameof(celenitDbPath));
        }
        _connectionString = $"Data Source={celenitDbPath};Mode=ReadOnly";
    }

    public CatalogAssembly? GetAssembly(string assemblyId)
    {
        if (assemblyId is null || !assemblyId.StartsWith(ID_PREFIX))
        {
            return null;
        }

        // CELENIT_12 parses to 12, while CELENIT_abc returns null before any connection is opened.
        if (!double.TryParse(assemblyId[ID_PREFIX.Length..], out var numericId))
        {
            return null;
        }

        using var conn = new SqliteConnection(_connectionString);
        conn.Open();

        CatalogAssembly? header;
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = "SELECT ID, descr, Rw FROM pareti WHERE ID = $id";
            cmd.Parameters.AddWithValue("$id", numericId);

            using var reader = cmd.ExecuteReader();
            // An unknown ID returns null; if several rows share the ID, only the first is mapped.
            if (!reader.Read())
            {
                return null;
            }

            header = MapHeader(reader);
        }

        var layers = LoadDistinctLayers(conn, numericId);
        // MapHeader leaves Layers empty, so the record is copied with the loaded layers on the
        // same still-open connection.
        return header with { Layers = layers };
    }

    public IReadOnlyList<CatalogAssembly> GetAll()
    {
        using var conn = new SqliteConnection(_connectionString);
        conn.Open();

        var ids = new List<double>();
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = "SELECT DISTINCT ID FROM pareti";
            using var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                ids.Add(reader.GetDouble(0));
            }
        }

        var list = new List<CatalogAssembly>();
        foreach (var id in ids)
        {
            // The numeric id goes back through string form and is parsed again by GetAssembly; a
            // null result just skips the entry.
            var assembly = GetAssembly($"{ID_PREFIX}{id}");
            if (assembly is not null)
            {
                list.Add(assembly);
            }
        }
        return list;
    }

    private static List<CatalogMaterialLayer> LoadDistinctLayers(SqliteConnection conn, double id)
    {
        using var cmd = conn.CreateCommand();
        // DISTINCT collapses repeated layer rows for the same ID, and ORDER BY nr keeps the layers
        // in their stored sequence.
        cmd.CommandText = """
            SELECT DISTINCT nr, descr, spess, rho
            FROM paretiMat
            WHERE ID = $id
            ORDER BY nr
            """;
        cmd.Parameters.AddWithValue("$id", id);

        var layers = new List<CatalogMaterialLayer>();
        using var reader = cmd.ExecuteReader();
        while (reader.Read())
        {
            // Null columns become a placeholder name or 0.0 rather than throwing; dynamic
            // stiffness is not read from this source.
            layers.Add(new CatalogMaterialLayer(
                Name: reader.IsDBNull(1) ? "(senza nome)" : reader.GetString(1),
                ThicknessM: reader.IsDBNull(2) ? 0.0 : reader.GetDouble(2),
                DensityKgM3: reader.IsDBNull(3) ? 0.0 : reader.GetDouble(3),
                DynamicStiffnessMNm3: null));
        }
        return layers;
    }

    private static CatalogAssembly MapHeader(SqliteDataReader reader)
    {
        var id = reader.GetDouble(0);
        var descr = reader.IsDBNull(1) ? "(senza descrizione)" : reader.GetString(1);
        // A missing Rw is reported as null.
        double? rw = reader.IsDBNull(2) ? null : reader.GetDouble(2);

        var match = CertPattern.Match(descr ?? string.Empty);
        var certNumber = match.Success ? match.Groups[1].Value : null;

        var refLabel = certNumber is not null
            ? $"CELENIT — certificato n. {certNumber} — indice a numero singolo, senza dati in frequenza"
            : "CELENIT — riferimento certificato non identificato nella descrizione";

        return new CatalogAssembly(
            Id: $"{ID_PREFIX}{id}",
            Name: TruncateForName(descr),
            Layers: Array.Empty<CatalogMaterialLayer>(), // overwritten by caller
            RwLab: rw,
            RwSourceLabel: refLabel,
            Rigor: CatalogDataRigor.DescrizioneSintetica,
            TestReportReference: certNumber);
    }

    private static string TruncateForName(string? descr)
    {
        if (string.IsNullOrEmpty(descr))
        {
            return "(senza descrizione)";
        }

        // A period at index 11 to 119 cuts the name there, so a period at index 13 keeps the first
        // 13 characters; otherwise text over 120 characters is cut to 120 plus an ellipsis.
        var cutPoint = descr.IndexOf('.');
        if (cutPoint is > 10 and < 120)
        {
            return descr[..cutPoint];
        }

        return descr.Length <= 120 ? descr : string.Concat(descr.Substring(0, 120), "…");
    }
}
