using System;
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace DorbeVan
{
    /// <summary>Riempie un DataSet con il risultato di una SELECT su SQLite (the provider has no data adapter of its own).</summary>
    public class SQLiteDataAdapter
    {
        private readonly string m_csCommand;
        private readonly SqliteConnection m_cConnection;

        public SQLiteDataAdapter(string csCommand, SqliteConnection cConnection)
        {
            m_csCommand = csCommand;
            m_cConnection = cConnection;
        }

        /// <summary>Adds the rows of the query as a new table of the DataSet; returns the number of rows.</summary>
        public int Fill(DataSet cDS)
        {
            using (SqliteCommand cmd = m_cConnection.CreateCommand())
            {
                cmd.CommandText = m_csCommand;
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    var table = new DataTable(cDS.Tables.Count == 0 ? "Table" : "Table" + cDS.Tables.Count);
                    for (int i = 0; i < reader.FieldCount; i++)
                        table.Columns.Add(reader.GetName(i), ColumnType(reader, i));
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            object v = reader.GetValue(i);
                            Type t = table.Columns[i].DataType;
                            row[i] = v == null || v is DBNull || t.IsInstanceOfType(v) ? v : ConvertValue(v, t);
                        }
                        table.Rows.Add(row);
                    }
                    cDS.Tables.Add(table);
                    return table.Rows.Count;
                }
            }
        }

        /// <summary>A stored value as the column's type; a value of another kind (text in a number column) reads as NULL.</summary>
        private static object ConvertValue(object v, Type t)
        {
            try
            {
                return Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException) { return DBNull.Value; }
            catch (InvalidCastException) { return DBNull.Value; }
            catch (OverflowException) { return DBNull.Value; }
        }

        /// <summary>
        /// The .NET type of a column from its declared SQL type, as the code reads them: INT is Int32,
        /// INTEGER and BIT/BOOL Int64 (SQLite keeps a flag as the integer 0 or 1, which the code compares
        /// and writes back as such), DOUBLE/REAL/FLOAT Double, BLOB/IMAGE byte[], the rest text;
        /// a column without a declared type (an expression) takes the type of its value.
        /// </summary>
        private static Type ColumnType(SqliteDataReader reader, int i)
        {
            string t = (reader.GetDataTypeName(i) ?? "").ToUpperInvariant();
            int p = t.IndexOf('(');
            if (p >= 0) t = t.Substring(0, p).Trim();
            switch (t)
            {
                case "INTEGER": case "BIT": case "BOOL": case "BOOLEAN": return typeof(long);
                case "INT": case "SMALLINT": case "MEDIUMINT": case "TINYINT": return typeof(int);
                case "DOUBLE": case "REAL": case "FLOAT": case "NUMERIC": case "DECIMAL": return typeof(double);
                case "BLOB": case "IMAGE": return typeof(byte[]);
                case "":
                    try { return reader.GetFieldType(i); }
                    catch (InvalidOperationException) { return typeof(object); }
                default: return typeof(string);
            }
        }
    }
}

namespace DorbeVan
{
    /// <summary>
    /// Parametri tipizzati con DbType, as the code adds them, on the SQLite provider's collection; a null value
    /// is stored as NULL (the provider wants DBNull for it).
    /// </summary>
    public static class SgSqliteParameterExtensions
    {
        private class SgSqliteParameter : SqliteParameter
        {
            public override object Value
            {
                get { return base.Value; }
                set { base.Value = value ?? DBNull.Value; }
            }
        }

        public static SqliteParameter Add(this SqliteParameterCollection cParams, string csName, DbType eType)
        {
            return cParams.Add(new SgSqliteParameter { ParameterName = csName, DbType = eType });
        }

        /// <summary>The size is not applied: SQLite stores text and blobs whole (a size here would cut them, 0 to nothing).</summary>
        public static SqliteParameter Add(this SqliteParameterCollection cParams, string csName, DbType eType, int nSize)
        {
            return cParams.Add(new SgSqliteParameter { ParameterName = csName, DbType = eType });
        }
    }
}
