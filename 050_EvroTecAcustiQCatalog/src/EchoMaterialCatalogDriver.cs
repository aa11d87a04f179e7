using System;
using System.Collections.Generic;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace EvroTec.AcustiQ.Catalog
{
    /// <summary>
    /// Driver read-only per il database ANIT ("echo.db"): una tabella "pareti"
    /// con i relativi indici a numero singolo in una tabella gemella "paretiAcu",
    /// collegate per rowid.
    /// Il driver non scrive mai nel DB: viene aperto in sola lettura.
    /// </summary>
    public sealed class EchoMaterialCatalogDriver : IMaterialCatalogDriver
    {
        /// <summary>
        /// Ids from this driver are this prefix followed by the rowid; GetAssembly rejects any id
        /// without it, so ids from other drivers are never looked up here.
        /// </summary>
        private const string ID_PREFIX = "ECHO_";

        private readonly string _connectionString;

        public EchoMaterialCatalogDriver(string echoDbPath)
        {
            if (string.IsNullOrWhiteSpace(echoDbPath))
                throw new ArgumentException("Percorso di echo.db non valido.", nameof(echoDbPath));
            _connectionString = $"Data Source={echoDbPath};Mode=ReadOnly";
        }

        public CatalogAssembly? GetAssembly(string assemblyId)
        {
            if (assemblyId == null || !assemblyId.StartsWith(ID_PREFIX))
                return null;
            // A non-numeric suffix such as "ECHO_x" yields null rather than an exception.
            if (!long.TryParse(assemblyId.Substring(ID_PREFIX.Length), out long rowid))
                return null;

            using var conn = new SqliteConnection(_connectionString);
            conn.Open();
            using var cmd = conn.CreateCommand();
            // Inner join: a "pareti" row with no matching "paretiAcu" rowid is not returned, by
            // either lookup or listing.
            cmd.CommandText = @"
                SELECT p.rowid, p.descr, p.spess, p.massaSup, p.ditta, p.cert, a.Rw, a.Lnw
                FROM pareti p
                JOIN paretiAcu a ON p.rowid = a.rowid
                WHERE p.rowid = $rowid";
            cmd.Parameters.AddWithValue("$rowid", rowid);
            using var reader = cmd.ExecuteReader();
            if (!reader.Read()) return null;
            // Only the first row is mapped; rowid is unique, so at most one row matches.
            return MapRow(reader);
        }

        public IReadOnlyList<CatalogAssembly> GetAll()
        {
            using var conn = new SqliteConnection(_connectionString);
            conn.Open();
            using var cmd = conn.CreateCommand();
            cmd.CommandText = @"
                SELECT p.rowid, p.descr, p.spess, p.massaSup, p.ditta, p.cert, a.Rw, a.Lnw
                FROM pareti p
                JOIN paretiAcu a ON p.rowid = a.rowid";
            var result = new List<CatalogAssembly>();
            using var reader = cmd.ExecuteReader();
            while (reader.Read())
                result.Add(MapRow(reader));
            return result;
        }

        /// <summary>
        /// Mappatura di una riga "pareti" in un <see cref="CatalogAssembly"/>.
        /// La struttura viene rappresentata con un solo <see cref="CatalogMaterialLayer"/>
        /// aggregato, con lo spessore della riga e la densità ricavata dalla massa
        /// superficiale. Le voci vengono marcate come DescrizioneSintetica.
        /// </summary>
        private static CatalogAssembly MapRow(SqliteDataReader reader)
        {
            long rowid = reader.GetInt64(0);
            string name = reader.IsDBNull(1) ? "(senza descrizione)" : reader.GetString(1);
            double spessCm = reader.IsDBNull(2) ? 0.0 : reader.GetDouble(2);
            double massaSupKgM2 = reader.IsDBNull(3) ? 0.0 : reader.GetDouble(3);
            string? ditta = reader.IsDBNull(4) ? null : reader.GetString(4);
            string? cert = reader.IsDBNull(5) ? null : reader.GetString(5);
            // The Lnw column (index 7) is selected but not read; a NULL Rw is reported as null.
            double? rwEcho = reader.IsDBNull(6) ? null : reader.GetDouble(6);

            // Rows whose "ditta" equals this label (any letter case) are treated as tabular values
            // rather than a manufacturer test, so "cert" becomes a table reference and is not kept
            // as a test report.
            bool sourceIsUniTrB4 = string.Equals(ditta, "UNI TR 11175", StringComparison.OrdinalIgnoreCase);
            string sourceLabel = sourceIsUniTrB4
                ? $"UNI TR 11175 prospetto B.4 (rif. {cert}) — indice a numero singolo, senza dati in frequenza"
                : ditta != null
                    ? $"ANIT ECHO — {ditta}, certificato {cert} — indice a numero singolo, senza dati in frequenza"
                    : "ANIT ECHO — fonte non specificata, indice a numero singolo";

            // Thickness is read as "spessCm" and converted to metres for ThicknessM. Density is
            // surface mass divided by that thickness in metres, e.g. 300 kg/m² over 25 cm gives 1200. A zero or
            // missing thickness gives density 0 instead of a division by zero.
            var layers = new[]
            {
                new CatalogMaterialLayer(
                    Name: "[Aggregato] " + name,
                    ThicknessM: spessCm / 100.0,
                    DensityKgM3: spessCm > 0.0 ? massaSupKgM2 / (spessCm / 100.0) : 0.0)
            };

            return new CatalogAssembly(
                Id: ID_PREFIX + rowid,
                Name: name,
                Layers: layers,
                RwLab: rwEcho,
                RwSourceLabel: sourceLabel,
                Rigor: CatalogDataRigor.DescrizioneSintetica,
                TestReportReference: sourceIsUniTrB4 ? null : cert,
                Structural: CatalogStructuralType.Unknown);
        }
    }
}
