/*
 * Stores catalog assemblies in a local SQLite file and reads them back, with one parent row per
 * assembly and ordered child rows for its layers. The constructor creates any missing tables and
 * adds any missing columns, so older files gain Structural, LnEq0WLab and LnSourceLabel before any
 * read or write. Each public method opens its own connection. GetAll collects the ids and then
 * loads each one through GetAssembly. UpsertAssembly replaces the parent row and rewrites every
 * layer inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace EvroTec.AcustiQ.Catalog
{
    /// <summary>
    /// Driver per il database locale del catalogo.
    /// Schema: tabella <c>Assemblies</c> + tabella figlia <c>AssemblyLayers</c>;
    /// le tabelle e le colonne mancanti vengono create all'apertura.
    /// </summary>
    public sealed class LocalDbMaterialCatalogDriver : IMaterialCatalogDriver
    {
        /// <summary>
        /// The connection string sets no Mode, so Microsoft.Data.Sqlite uses its default of
        /// read-write-create and creates the file if it is absent.
        /// </summary>
        private readonly string _connectionString;

        public LocalDbMaterialCatalogDriver(string dbPath)
        {
            if (string.IsNullOrWhiteSpace(dbPath))
                throw new ArgumentException("Percorso del DB locale non valido.", nameof(dbPath));
            _connectionString = $"Data Source={dbPath}";
            // The schema check runs once per instance, before any other method can run, and an
            // error from it surfaces as an exception from the constructor.
            EnsureSchema();
        }

        private void EnsureSchema()
        {
            using var conn = new SqliteConnection(_connectionString);
            conn.Open();
            using var cmd = conn.CreateCommand();
            // CREATE TABLE IF NOT EXISTS leaves an existing table untouched, so an older table
            // keeps its old columns; the EnsureColumnExists calls below add the ones it lacks.
            cmd.CommandText = @"
                    CREATE TABLE IF NOT EXISTS Assemblies (
                        Id                   TEXT PRIMARY KEY,
                        Name                 TEXT NOT NULL,
                        RwLab                REAL NULL,
                        RwSourceLabel        TEXT NOT NULL,
                        Rigor                TEXT NOT NULL DEFAULT 'Segnaposto',
                        TestReportReference  TEXT NULL,
                        Structural           TEXT NOT NULL DEFAULT 'Unknown',
                        LnEq0WLab            REAL NULL,
                        LnSourceLabel        TEXT NULL
                    );
                    CREATE TABLE IF NOT EXISTS AssemblyLayers (
                        AssemblyId            TEXT NOT NULL,
                        OrderIndex            INTEGER NOT NULL,
                        Name                  TEXT NOT NULL,
                        ThicknessM            REAL NOT NULL,
                        DensityKgM3           REAL NOT NULL,
                        DynamicStiffnessMNm3  REAL NULL,
                        FOREIGN KEY(AssemblyId) REFERENCES Assemblies(Id)
                    );";
            cmd.ExecuteNonQuery();
            // SQLite only accepts a NOT NULL column in ADD COLUMN when it has a non-null default,
            // so existing rows receive 'Unknown'.
            EnsureColumnExists(conn, "Assemblies", "Structural", "TEXT NOT NULL DEFAULT 'Unknown'");
            EnsureColumnExists(conn, "Assemblies", "LnEq0WLab", "REAL NULL");
            EnsureColumnExists(conn, "Assemblies", "LnSourceLabel", "TEXT NULL");
        }

        private static void EnsureColumnExists(SqliteConnection conn, string table, string column, string columnDefinition)
        {
            bool exists = false;
            using (var check = conn.CreateCommand())
            {
                check.CommandText = $"PRAGMA table_info({table})";
                using var r = check.ExecuteReader();
                // Each row of table_info describes one column and holds its name at index 1. The
                // comparison ignores case, matching how SQLite resolves column names.
                while (r.Read())
                    if (string.Equals(r.GetString(1), column, StringComparison.OrdinalIgnoreCase)) { exists = true; break; }
            }
            if (!exists)
            {
                using var alter = conn.CreateCommand();
                alter.CommandText = $"ALTER TABLE {table} ADD COLUMN {column} {columnDefinition}";
                alter.ExecuteNonQuery();
            }
        }

        public CatalogAssembly? GetAssembly(string assemblyId)
        {
            using var conn = new SqliteConnection(_connectionString);
            conn.Open();

            CatalogAssembly? assembly = null;

            using (var cmd = conn.CreateCommand())
            {
                // Id is the primary key, so the query returns at most one row.
                cmd.CommandText = "SELECT Id, Name, RwLab, RwSourceLabel, Rigor, TestReportReference, Structural, LnEq0WLab, LnSourceLabel FROM Assemblies WHERE Id = $id";
                cmd.Parameters.AddWithValue("$id", assemblyId);
                using var reader = cmd.ExecuteReader();
                if (!reader.Read()) return null;

                string id = reader.GetString(0);
                string name = reader.GetString(1);
                double? rwLab = reader.IsDBNull(2) ? null : reader.GetDouble(2);
                string rwSourceLabel = reader.GetString(3);
                // Rigor and Structural are stored as enum names by UpsertAssembly and parsed back
                // here, so a stored name that is not a member of the enum throws. A NULL
                // Structural falls back to Unknown.
                CatalogDataRigor rigor = Enum.Parse<CatalogDataRigor>(reader.GetString(4));
                string? tr = reader.IsDBNull(5) ? null : reader.GetString(5);
                CatalogStructuralType structural = reader.IsDBNull(6)
                    ? CatalogStructuralType.Unknown
                    : Enum.Parse<CatalogStructuralType>(reader.GetString(6));
                double? lnEq0 = reader.IsDBNull(7) ? null : reader.GetDouble(7);
                string? lnSrc = reader.IsDBNull(8) ? null : reader.GetString(8);

                // The record starts with an empty layer list. The block then closes the reader
                // before the layer query runs on the same connection.
                assembly = new CatalogAssembly(id, name, Array.Empty<CatalogMaterialLayer>(), rwLab, rwSourceLabel, rigor, tr, structural, lnEq0, lnSrc);
            }

            var layers = LoadLayers(conn, assemblyId);
            // The with expression copies the record and replaces only Layers.
            return assembly with { Layers = layers };
        }

        public IReadOnlyList<CatalogAssembly> GetAll()
        {
            using var conn = new SqliteConnection(_connectionString);
            conn.Open();

            var ids = new List<string>();
            using (var cmd = conn.CreateCommand())
            {
                // There is no ORDER BY, so the order of the returned assemblies is not defined.
                cmd.CommandText = "SELECT Id FROM Assemblies";
                using var reader = cmd.ExecuteReader();
                while (reader.Read())
                    ids.Add(reader.GetString(0));
            }

            // Each id goes through GetAssembly, which opens another connection and runs two
            // queries. The null filter drops ids whose row disappears between the id query and the
            // per-id read.
            return ids
                .Select(GetAssembly)
                .Where(a => a != null)
                .ToList();
        }

        private static List<CatalogMaterialLayer> LoadLayers(SqliteConnection conn, string assemblyId)
        {
            var layers = new List<CatalogMaterialLayer>();
            using var cmd = conn.CreateCommand();
            // Ordering by OrderIndex restores the list order written by UpsertAssembly, where the
            // index is the position in Layers.
            cmd.CommandText = "SELECT Name, ThicknessM, DensityKgM3, DynamicStiffnessMNm3 FROM AssemblyLayers WHERE AssemblyId = $id ORDER BY OrderIndex";
            cmd.Parameters.AddWithValue("$id", assemblyId);
            using var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // Only the stiffness column is nullable; the other columns are declared NOT NULL
                // and are read directly.
                double? stiffness = reader.IsDBNull(3) ? (double?)null : reader.GetDouble(3);
                layers.Add(new CatalogMaterialLayer(
                    reader.GetString(0),
                    reader.GetDouble(1),
                    reader.GetDouble(2),
                    stiffness));
            }
            return layers;
        }

        public void UpsertAssembly(CatalogAssembly assembly)
        {
            using var conn = new SqliteConnection(_connectionString);
            conn.Open();
            using var tx = conn.BeginTransaction();

            using (var cmd = conn.CreateCommand())
            {
                cmd.Transaction = tx;
                // INSERT OR REPLACE on the primary key removes an existing row with the same Id
                // and inserts the new one. Nullable values are passed as DBNull.Value so they are
                // stored as SQL NULL.
                cmd.CommandText = @"
                    INSERT OR REPLACE INTO Assemblies
                        (Id, Name, RwLab, RwSourceLabel, Rigor, TestReportReference, Structural, LnEq0WLab, LnSourceLabel)
                    VALUES ($id, $name, $rw, $src, $rigor, $testref, $structural, $ln, $lnsrc)";
                cmd.Parameters.AddWithValue("$id", assembly.Id);
                cmd.Parameters.AddWithValue("$name", assembly.Name);
                cmd.Parameters.AddWithValue("$rw", (object?)assembly.RwLab ?? DBNull.Value);
                cmd.Parameters.AddWithValue("$src", assembly.RwSourceLabel);
                cmd.Parameters.AddWithValue("$rigor", assembly.Rigor.ToString());
                cmd.Parameters.AddWithValue("$testref", (object?)assembly.TestReportReference ?? DBNull.Value);
                cmd.Parameters.AddWithValue("$structural", assembly.Structural.ToString());
                cmd.Parameters.AddWithValue("$ln", (object?)assembly.LnEq0WLab ?? DBNull.Value);
                cmd.Parameters.AddWithValue("$lnsrc", (object?)assembly.LnSourceLabel ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }

            // Old layers are removed before the new ones are inserted. Without this step,
            // replacing three layers with two would leave the stale row at OrderIndex 2 attached
            // to the assembly.
            using (var del = conn.CreateCommand())
            {
                del.Transaction = tx;
                del.CommandText = "DELETE FROM AssemblyLayers WHERE AssemblyId = $id";
                del.Parameters.AddWithValue("$id", assembly.Id);
                del.ExecuteNonQuery();
            }

            for (int i = 0; i < assembly.Layers.Count; i++)
            {
                var l = assembly.Layers[i];
                using var cmd = conn.CreateCommand();
                cmd.Transaction = tx;
                cmd.CommandText = @"
                    INSERT INTO AssemblyLayers
                        (AssemblyId, OrderIndex, Name, ThicknessM, DensityKgM3, DynamicStiffnessMNm3)
                    VALUES ($aid, $idx, $name, $th, $dens, $stiff)";
                cmd.Parameters.AddWithValue("$aid", assembly.Id);
                // The loop counter becomes OrderIndex 0, 1, 2 and so on, which keeps the read
                // order equal to the list order.
                cmd.Parameters.AddWithValue("$idx", i);
                cmd.Parameters.AddWithValue("$name", l.Name);
                cmd.Parameters.AddWithValue("$th", l.ThicknessM);
                cmd.Parameters.AddWithValue("$dens", l.DensityKgM3);
                cmd.Parameters.AddWithValue("$stiff", (object?)l.DynamicStiffnessMNm3 ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }

            // If an exception prevents Commit from running, disposing the transaction rolls back
            // the parent replace, the delete and the inserts together.
            tx.Commit();
        }
    }
}
