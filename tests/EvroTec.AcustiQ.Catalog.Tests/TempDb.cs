using Microsoft.Data.Sqlite;

namespace EvroTec.AcustiQ.Catalog.Tests;

/// <summary>Cartella temporanea per i database di prova, cancellata a fine test.</summary>
public sealed class TempDb : IDisposable
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "acustiq-" + Guid.NewGuid().ToString("N"));

    public TempDb() => Directory.CreateDirectory(_dir);

    public string PathOf(string nome) => Path.Combine(_dir, nome);

    /// <summary>Crea un database con lo schema fornito (file in schema/) o con il testo SQL dato.</summary>
    public string Create(string nome, string schemaSql)
    {
        var path = PathOf(nome);
        using var conn = new SqliteConnection($"Data Source={path}");
        conn.Open();
        using var cmd = conn.CreateCommand();
        cmd.CommandText = schemaSql;
        cmd.ExecuteNonQuery();
        return path;
    }

    public static string Schema(string nome) =>
        File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema", nome));

    /// <summary>Inserisce una riga; i valori passano come parametri $p0, $p1, ...</summary>
    public static void Insert(string path, string sql, params object[] valori)
    {
        using var conn = new SqliteConnection($"Data Source={path}");
        conn.Open();
        using var cmd = conn.CreateCommand();
        cmd.CommandText = sql;
        for (int i = 0; i < valori.Length; i++)
            cmd.Parameters.AddWithValue("$p" + i, valori[i] ?? DBNull.Value);
        cmd.ExecuteNonQuery();
    }

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        try { Directory.Delete(_dir, true); } catch (IOException) { }
    }
}
