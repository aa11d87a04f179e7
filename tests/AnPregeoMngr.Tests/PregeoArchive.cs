using System;
using System.IO;
using Microsoft.Data.Sqlite;

namespace AnPregeoMngr.Tests
{
    /// <summary>A small Pregeo archive (tables arch2 and Punti) in a temporary folder.</summary>
    public sealed class PregeoArchive : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "anpregeo_" + Guid.NewGuid().ToString("N"));
        public readonly string DbPath;

        public PregeoArchive()
        {
            Directory.CreateDirectory(Dir);
            DbPath = Path.Combine(Dir, "Pregeo.db");
            Exec(@"CREATE TABLE arch2 (Anno TEXT, Protocollo TEXT, Stato TEXT, Natura TEXT, TipoLibretto INTEGER,
                     EstrattoAssociato TEXT, dat TEXT, NomeFileEstrattoEMP TEXT, NomeFileEstrattoPNG TEXT, EstMedia INTEGER,
                     emp TEXT, sur TEXT, agg TEXT, Diagnostici TEXT, Poligonali TEXT, Versw TEXT, Datae TEXT,
                     QuotaMedia INTEGER, ClassOut BLOB, Nomedat TEXT, IDLibretto INTEGER, NatCalc INTEGER);
                   CREATE TABLE Punti (IDLibretto INTEGER, Punto TEXT, x REAL, y REAL, q REAL, sqmx REAL, sqmy REAL,
                     sqmz REAL, anomalia INTEGER);");
        }

        public void AddLibretto(int nId, string csAnno, string csProt, string csStato, string csNatura, string csDat)
        {
            Exec("INSERT INTO arch2 (IDLibretto, Anno, Protocollo, Stato, Natura, dat, agg, Diagnostici) VALUES ($p0, $p1, $p2, $p3, $p4, $p5, 'N', 'nessun errore')",
                nId, csAnno, csProt, csStato, csNatura, csDat);
        }

        public void Exec(string csSql, params object[] values)
        {
            using (SqliteConnection cConn = new SqliteConnection("Data Source=" + DbPath))
            {
                cConn.Open();
                SqliteCommand cCmd = cConn.CreateCommand();
                cCmd.CommandText = csSql;
                for (int i = 0; i < values.Length; i++)
                    cCmd.Parameters.AddWithValue("$p" + i, values[i]);
                cCmd.ExecuteNonQuery();
            }
        }

        public object Scalar(string csSql)
        {
            using (SqliteConnection cConn = new SqliteConnection("Data Source=" + DbPath))
            {
                cConn.Open();
                SqliteCommand cCmd = cConn.CreateCommand();
                cCmd.CommandText = csSql;
                return cCmd.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
