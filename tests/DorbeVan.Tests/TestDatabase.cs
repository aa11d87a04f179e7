using System;
using System.IO;
using Microsoft.Data.Sqlite;

namespace DorbeVan.Tests
{
    /// <summary>A fresh SQLite database with the system tables the plug-in reads, linked as the current database.</summary>
    internal sealed class TestDatabase : IDisposable
    {
        public string Path { get; }

        public TestDatabase()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dorbevan_" + Guid.NewGuid().ToString("N") + ".db3");
            using (var con = new SqliteConnection("Data Source=" + Path))
            {
                con.Open();
                var cmd = con.CreateCommand();
                cmd.CommandText =
                    "CREATE TABLE TblUsers (TblUsers_nID INTEGER PRIMARY KEY AUTOINCREMENT, TblUsers_csUsername VARCHAR(50), TblUsers_csPassword VARCHAR(100), TblUsers_nGrade INT);" +
                    "CREATE TABLE TblTipologia (TblTipologia_nID INTEGER PRIMARY KEY AUTOINCREMENT, TblTipologia_csName VARCHAR(500), TblTipologia_csDescr VARCHAR(500), TblTipologia_csTblName VARCHAR(5000), TblTipologia_csPathImg VARCHAR(500), TblTipologia_cDataImg BLOB, TblTipologia_csPathBlock VARCHAR(500), TblTipologia_cDataBlock BLOB);" +
                    "CREATE TABLE TblValues (TblValues_csTableName VARCHAR(100), TblValues_csFieldName VARCHAR(200), TblValues_csValue VARCHAR(500));";
                cmd.ExecuteNonQuery();
            }
            SqliteConnection.ClearAllPools();
            Program.GetDBMng.RestoreMngr();
            if (!Program.GetDBMng.LinkAndConnect(Path)) throw new InvalidOperationException("link failed");
            SgDBUtility.CsGetDBSelected = Path;
        }

        public void Dispose()
        {
            Program.GetDBLayer.DisconnectIfOpened();
            Program.GetDBMng.RestoreMngr();
            SgDBUtility.CsGetDBSelected = string.Empty;
            SqliteConnection.ClearAllPools();
            try { File.Delete(Path); } catch (IOException) { }
        }
    }
}
