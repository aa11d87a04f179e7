/*
 * Provides two interchangeable database managers behind IDBWrapper: one for SQLite files through
 * Microsoft.Data.Sqlite, and one for Access files through OleDb. Each holds a single connection,
 * the last command and adapter, a DataSet, a DataTable and the latest error text. Callers first
 * point a manager at an existing file with ConnectTo or the path constructor, which only builds
 * the connection object; later calls open it if it is closed and most close it again when done.
 * Reads go through LoadData, which refills the shared DataSet and makes its first table the
 * current DataTable that CountRows, GetColumnsFromLastQuery and DT expose. Writes build INSERT or
 * UPDATE text from SgTipology or SgField data, bind values as parameters, and report most failures
 * as false with the reason left in CsErrorStatus.
 */
using System;
using System.IO;
using System.Collections.Generic;
using SQLiteConnection = Microsoft.Data.Sqlite.SqliteConnection;
using SQLiteCommand = Microsoft.Data.Sqlite.SqliteCommand;
using System.Data.OleDb;
using System.Data;

namespace DorbeVan
{

    #region func to manage SQLite database

    /// <summary>
    /// SQLite manager. All reads funnel through LoadData, and every read or write first requires a
    /// connection object created by ConnectTo.
    /// </summary>
    public class SgSQLiteMngr : IDBWrapper
    {
        /// <summary>
        /// Null until ConnectTo succeeds and again after DisconnectIfOpened; every public query
        /// method tests it before doing anything else.
        /// </summary>
        private SQLiteConnection m_cSql_con;
        /// <summary>
        /// Recreated for each command, so only the command of the latest call is kept.
        /// </summary>
        private SQLiteCommand m_cSql_cmd;
        /// <summary>
        /// Replaced by each LoadData call and holds the adapter of the most recent read.
        /// </summary>
        private SQLiteDataAdapter m_cDB;

        /// <summary>
        /// Only failures write here, and successful calls leave it untouched, so it describes the
        /// last error rather than the last call; only DisconnectIfOpened empties it.
        /// </summary>
        private string m_csErrorStatus = string.Empty;
        /// <summary>
        /// Explicit interface implementation: CsErrorStatus, DS, DT and EDbType are reachable only
        /// through an IDBWrapper reference, not through an SgSQLiteMngr variable.
        /// </summary>
        string IDBWrapper.CsErrorStatus
        {
            get { return m_csErrorStatus; }
        }

        /// <summary>
        /// Shared with LoadData, which resets and refills this same object on every read, so code
        /// holding it through DS sees its contents change.
        /// </summary>
        DataSet m_cDS = new DataSet();
        DataSet IDBWrapper.DS
        {
            get { return m_cDS; }
            set { m_cDS = value; }
        }

        /// <summary>
        /// Current result table; LoadData points it at the first table of m_cDS, and CountRows and
        /// the column getters read whatever it holds.
        /// </summary>
        DataTable m_cDT = new DataTable();
        DataTable IDBWrapper.DT
        {
            get { return m_cDT; }
            set { m_cDT = value; }
        }

        /// <summary>
        /// Fixed value that lets callers holding an IDBWrapper tell which engine they have.
        /// </summary>
        ETypeDBMS IDBWrapper.EDbType
        {
            get { return ETypeDBMS.SQLITE; }
        }

        public SgSQLiteMngr() { }

        /// <summary>
        /// The bool from Create is discarded, so after this constructor a caller learns of failure
        /// only through CsErrorStatus or a later "Nessuna connessione attiva." error.
        /// </summary>
        public SgSQLiteMngr(string csDBPath)
        {
            Create(csDBPath);
        }

        /// <summary>
        /// Thin guard over ConnectTo that repeats its empty-path check; returns true only when a
        /// connection object was built.
        /// </summary>
        private bool Create(string csParam)
        {
            bool bRet = false;
            if (string.IsNullOrEmpty(csParam))
            {
                m_csErrorStatus = "csDBPath is null";
                return bRet;
            }

            if (ConnectTo(csParam)) // create object SQLiteConnection (m_cSql_con) in ConnectTo()
            {
                bRet = true;
            }

            return bRet;
        }

        // How many rows are in DataTable
        public uint CountRows() 
        {
            // Row count of the current DataTable; it is 0 after DisconnectIfOpened because m_cDT
            // is then a fresh empty table.
            return (uint)m_cDT.Rows.Count;
        }

        // Disconnetti stesso database aperto
        public void DisconnectIfOpened()
        {
            // Resets all shared state to a freshly constructed manager: empty DataSet and
            // DataTable, no error text and no command or connection. Every later query then fails
            // the null-connection check until ConnectTo runs again.
            m_cDS = new DataSet();
            m_cDT = new DataTable();
            this.m_csErrorStatus = "";
            m_cSql_cmd = null;
            m_cSql_con = null;
        }

        // Connetti a database path passato come parametro
        public bool ConnectTo(string csDBPath)
        {
            if (string.IsNullOrEmpty(csDBPath))
            {
                m_csErrorStatus = "csDBPath is null";
                return false;
            }

            // The file must already exist; a missing path is reported as "<path> not exist." and
            // leaves any earlier connection field unchanged.
            if (!File.Exists(csDBPath))
            {
                m_csErrorStatus = string.Format("{0} not exist.", csDBPath);
                return false;
            }

            // Mode=ReadWrite opens an existing file for reading and writing without creating it.
            // The connection is only constructed here and is opened later by the query methods.
            m_cSql_con = new SQLiteConnection("Data Source=" + csDBPath + ";Mode=ReadWrite;");
            if (null == m_cSql_con)
            {
                m_csErrorStatus = "Failed create new Connection in ConnectTo()";
                return false;
            }
            
            return true;
        }

        //------------

        public bool ExecuteQuery(string csQuery)
        {
            if (null == m_cSql_con)
            {
                m_csErrorStatus = "Nessuna connessione attiva.";
                return false;
            }

            if (string.IsNullOrEmpty(csQuery))
            {
                m_csErrorStatus = "csQuery is null";
                return false;
            }

            
            try
            {
                // Opens lazily, only when closed, so calls can follow each other without the
                // caller managing the connection state.
                if (ConnectionState.Closed == m_cSql_con.State)
                    m_cSql_con.Open();

                // Create new context
                m_cSql_cmd = m_cSql_con.CreateCommand();
               
                // Command to exec!
                m_cSql_cmd.CommandText = csQuery;
               
                // Exec! no resultset returned
                m_cSql_cmd.ExecuteNonQuery();
                // Reached only when ExecuteNonQuery returned without throwing; the whole query
                // text is passed in one command.
                m_cSql_con.Close();
            }
            catch (Exception exc)
            {
                // The exception text is appended after a newline, e.g. "ExecuteQuery() failed\n"
                // followed by the provider's message.
                m_csErrorStatus = "ExecuteQuery() failed\n" + exc.Message;
                return false;
            }

            return true;
        }


        // Insert/Update into table TblTipologia row with info from SgTipology param
        public bool ExecuteTipologyQuery(SgTipology cTipology)
        {
            // 0) Check connection
            if (null == m_cSql_con)
            {
                m_csErrorStatus = "Nessuna connessione attiva.";
                return false;
            }

            // 1) check
            if (null == cTipology)
            {
                m_csErrorStatus = "cTipology is null";
                return false;
            }


            // 2) Exec
            try
            {
                if (ConnectionState.Closed == m_cSql_con.State)
                    m_cSql_con.Open();

                //
                // 2.1) Check if TblTipologia already exist
                string csQuery = "";
                // A non-zero ID selects UPDATE of that row and 0 selects INSERT. For example, ID 7
                // ends the statement with "WHERE TblTipologia_nID=7", while ID 0 inserts a new row
                // with all seven columns.
                if (cTipology.ID != 0)
                    csQuery = " UPDATE TblTipologia SET TblTipologia_csName=@csName, TblTipologia_csDescr=@csDescr, TblTipologia_csTblName=@csTblName, TblTipologia_csPathImg=@csPathImg,TblTipologia_cDataImg=@cDataImg,TblTipologia_csPathBlock=@csPathBlock,TblTipologia_cDataBlock=@cDataBlock WHERE TblTipologia_nID=" + cTipology.ID + " ; ";
                else // INSERT
                    csQuery = " INSERT INTO TblTipologia ( TblTipologia_csName,TblTipologia_csDescr,TblTipologia_csTblName,TblTipologia_csPathImg,TblTipologia_cDataImg,TblTipologia_csPathBlock,TblTipologia_cDataBlock)  VALUES(@csName,@csDescr,@csTblName,@csPathImg,@cDataImg,@csPathBlock,@cDataBlock)";

                // 2.3) Preparo per inserimento
                m_cSql_cmd = m_cSql_con.CreateCommand();
                m_cSql_cmd.CommandText = csQuery;

                // Parameter names must match the @ placeholders in both statement texts; the same
                // seven parameters serve UPDATE and INSERT.
                m_cSql_cmd.Parameters.Add("@csName", DbType.String, 500).Value = cTipology.Name;
                m_cSql_cmd.Parameters.Add("@csDescr", DbType.String, 500).Value = cTipology.m_csDescr;
                m_cSql_cmd.Parameters.Add("@csTblName", DbType.String, 5000).Value = cTipology.m_csTableName;
                m_cSql_cmd.Parameters.Add("@csPathImg", DbType.String, 500).Value = cTipology.m_csPathImg;

                // A null image is bound without a size; otherwise the size is the byte length of
                // the array.
                if (null == cTipology.ImageData)
                    m_cSql_cmd.Parameters.Add("@cDataImg", DbType.Binary).Value = null;
                else
                    m_cSql_cmd.Parameters.Add("@cDataImg", DbType.Binary, cTipology.ImageData.Length).Value = cTipology.ImageData;

                m_cSql_cmd.Parameters.Add("@csPathBlock", DbType.String, 500).Value = cTipology.m_csPathBlock;

                if (null == cTipology.CBlockData)
                    m_cSql_cmd.Parameters.Add("@cDataBlock", DbType.Binary).Value = null;
                else
                    m_cSql_cmd.Parameters.Add("@cDataBlock", DbType.Binary, cTipology.CBlockData.Length).Value = cTipology.CBlockData;
                
                // The statement and its bound values are sent together; the connection is closed
                // only after success.
                m_cSql_cmd.ExecuteNonQuery();
                m_cSql_con.Close();
            }
            catch (Exception exc)
            {
                m_csErrorStatus = "ExecuteTipologyQuery() failed\n" + exc.Message;
                return false;
            }

            return true;
        }

        // Modifica campi ( INSERT o UPDATE)
        public bool ExecuteFieldQuery(string csTableName, List<SgField> cFldList, bool bModify)
        {
            // 0) Check connection
            if (null == m_cSql_con)
            {
                m_csErrorStatus = "Nessuna connessione attiva.";
                return false;
            }

            // 1) Check
            if (cFldList == null)
            {
                m_csErrorStatus = "cFieldLst is null";
                return false;
            }

            // 2) Open conn
            try
            {
                // Opening is checked in its own try so that an open failure returns before any SQL
                // text is built.
                if (ConnectionState.Closed == m_cSql_con.State)
                    m_cSql_con.Open();
            }
            catch (Exception exc)
            {
                m_csErrorStatus = "ExecuteFieldQuery() failed\n" + exc.Message;
                return false;
            }

            // 3) Prepare string to exec (INSERT INTO ... or UPDATE ... )
            string csQuery = String.Empty;
            // bModify picks the statement form: true starts "UPDATE <table> SET ", false starts
            // "INSERT INTO <table> ( ".
            if (bModify)
                csQuery = "UPDATE " + csTableName + " SET ";
            else
                csQuery = "INSERT INTO " + csTableName + " ( ";

            string csComplQuery = string.Empty;
            string csParams = string.Empty;

            // For INSERT the placeholder list is built alongside the column list; for UPDATE
            // csParams stays empty until the WHERE clause is appended.
            if (!bModify) // INSERT
                csParams = " VALUES ( ";

            // bFirstTurn puts commas only between items, so no leading or trailing comma appears.
            bool bFirstTurn = true;
            foreach (SgField cFld in cFldList)
            {
                // The nID entry is left out of the column list because it is the row key and only
                // appears in the UPDATE WHERE clause.
                if (cFld.CsField == "nID") // Skip nID field
                    continue;

                if (bModify) // UPDATE
                {
                    if (bFirstTurn)
                    {
                        // UPDATE pairs the full column name with a placeholder named after the
                        // short field name, e.g. "X_a=@a".
                        csComplQuery += cFld.CsCompleteFieldName + "=@" + cFld.CsField;
                        bFirstTurn = false;
                    }
                    else
                        csComplQuery = csComplQuery + "," + cFld.CsCompleteFieldName + "=@" + cFld.CsField;
                }
                else           // INSERT
                {
                    if (bFirstTurn)
                    {
                        csComplQuery = csComplQuery + cFld.CsCompleteFieldName;
                        csParams = csParams + "@" + cFld.CsField;
                        bFirstTurn = false;
                    }
                    else
                    {
                        csComplQuery = csComplQuery + "," + cFld.CsCompleteFieldName;
                        csParams = csParams + ",@" + cFld.CsField;
                    }
                }
            }

            // Closes both lists. With fields A (short a) and B (short b) on table T, INSERT gives
            // "INSERT INTO T ( A,B )  VALUES ( @a,@b ); ". UPDATE gives "UPDATE T SET A=@a,B=@b
            // WHERE T_nID=@nID ; ". An empty list, or one holding only nID, yields empty lists.
            if (!bModify)
            {
                csComplQuery += " ) ";
                csParams += " ); ";
            }
            else
                csParams = csParams + " WHERE " + csTableName + "_nID=@nID ; ";
          
            // 4) Exec all
            try
            {
                // Concat complete query (without parameters assigned now)
                m_cSql_cmd = m_cSql_con.CreateCommand();
                // The pieces are concatenated in a fixed order: statement start, column or
                // assignment list, then VALUES or WHERE text.
                m_cSql_cmd.CommandText = csQuery + csComplQuery + csParams;

                // Concat parameters for query
                foreach (SgField cFld in cFldList)
                {
                    if (cFld.CsField == "nID") // Skip nID field
                        continue;

                    // DbType selects how CsValue is converted. Double and Int32 go through
                    // Convert, so text that is not numeric throws, is caught below, and the method
                    // returns false. Any unlisted type is bound as a string.
                    if (cFld.EDbType == System.Data.DbType.String)
                        m_cSql_cmd.Parameters.Add("@" + cFld.CsField, cFld.EDbType, cFld.NMaxLength).Value = cFld.CsValue;
                    else if (cFld.EDbType == System.Data.DbType.Double)
                        m_cSql_cmd.Parameters.Add("@" + cFld.CsField, cFld.EDbType).Value = Convert.ToDouble(cFld.CsValue);
                    else if (cFld.EDbType == System.Data.DbType.Int32)
                        m_cSql_cmd.Parameters.Add("@" + cFld.CsField, cFld.EDbType).Value = Convert.ToInt32(cFld.CsValue);
                    else if (cFld.EDbType == System.Data.DbType.Binary)
                    {
                        // Binary fields take their bytes from ImageData rather than CsValue, sized
                        // by the array length when one is present.
                        if (null == cFld.ImageData)
                            m_cSql_cmd.Parameters.Add("@" + cFld.CsField, cFld.EDbType).Value = cFld.ImageData;
                        else
                            m_cSql_cmd.Parameters.Add("@" + cFld.CsField, cFld.EDbType, cFld.ImageData.Length).Value = cFld.ImageData;
                    }
                    else
                        m_cSql_cmd.Parameters.Add("@" + cFld.CsField, DbType.String).Value = cFld.CsValue;
                }

                // The row key is read from the first list entry, not from the entry named nID, so
                // for an update cFldList[0] must carry the row id.
                if (bModify)
                    m_cSql_cmd.Parameters.Add("@nID", DbType.Int32).Value = Convert.ToInt32(cFldList[0].CsValue);

                // Exec all!
                m_cSql_cmd.ExecuteNonQuery();
                m_cSql_con.Close();
            }
            catch (Exception exc)
            {
                m_csErrorStatus = "ExecuteFieldQuery() failed\n" + exc.Message;
                return false;
            }

            return true;
        }

        //------------

        public bool GetTables(out List<string> cTables)
        {
            // Callers always receive a list, which stays empty when loading fails.
            cTables = new List<string>(); // no null!

            // Goes through LoadData, so the schema rows replace the current DataTable; each row's
            // "name" column holds one table name.
            if (!LoadData("SELECT * FROM sqlite_master WHERE type='table'"))
                return false;

            foreach (DataRow row in m_cDT.Rows)
                cTables.Add(row["name"].ToString());

            return true;
        }

        public bool GetColumnsFromTable(string csTableName, out List<DataColumn> cColumns)
        {
            // Stays null when the load fails; on success the list holds the DataColumn objects of
            // the freshly loaded DataTable.
            cColumns = null;

            // Call sql adapter
            if (!LoadData(string.Format("SELECT * FROM {0}", csTableName)))
                return false;

            // Alloc output list
            cColumns = new List<DataColumn>();
            // Every row of the table is loaded just to read its column set; only m_cDT.Columns is
            // used afterwards.
            for (int i = 0; i < m_cDT.Columns.Count; i++)
                cColumns.Add(m_cDT.Columns[i]);

            return true;
        }

        public bool GetColumnsFromLastQuery(out List<DataColumn> cColumns)
        {
            cColumns = null;

            // Alloc output list
            try
            {
                // Reports on whatever m_cDT currently holds, so an empty table after
                // DisconnectIfOpened gives an empty list and true; this method sets no error text.
                if (null == m_cDT || null == m_cDT.Columns)
                {
                    return false;
                }

                cColumns = new List<DataColumn>();
                
                for (int i = 0; i < m_cDT.Columns.Count; i++)
                    cColumns.Add(m_cDT.Columns[i]);
            }
            catch
            {
                return false;
            }

            return true;
        }

        // Get datatable -->  call query SqlAdapter (command) and fill dataset and datatable
        public bool LoadData(string csCommand)
        {
            // Read path shared by GetTables and GetColumnsFromTable and open to callers for
            // arbitrary SELECT text.
            if (null == m_cSql_con)
            {
                m_csErrorStatus = "Nessuna connessione attiva.";
                return false;
            }

            if (string.IsNullOrEmpty(csCommand))
            {
                m_csErrorStatus = "csCommand is null";
                return false;
            }

            bool bErr = false;
            try
            {
                if (ConnectionState.Closed == m_cSql_con.State)
                    m_cSql_con.Open();

                // Create new context
                m_cSql_cmd = m_cSql_con.CreateCommand();
                
                // Creates SqlAdapter
                m_cDB = new SQLiteDataAdapter(csCommand, m_cSql_con); 
                
                // Fill dataset and dataTable
                m_cDS.Reset();
                // Reset just before this call empties the set, so Tables[0] below is the result of
                // this query and not a table left from an earlier one.
                m_cDB.Fill(m_cDS);
                
                if (null == m_cDS || m_cDS.Tables.Count == 0)
                {
                    m_csErrorStatus = "LoadData() failed fill DS";
                    throw new Exception();
                }

                // Only the first result table becomes current; any further tables stay reachable
                // only through DS.
                m_cDT = m_cDS.Tables[0];
            }
            catch (Exception exc)
            {
                m_csErrorStatus = "LoadData() failed\n" + exc.Message;
                bErr = true;
            }
            finally
            {
                // The finally block closes the connection on success and failure alike once the
                // try block was entered.
                m_cSql_con.Close();
            }

            if (bErr)
                return false;
            
            return true;
        }
    }

    #endregion // class SgSQLiteMngr

    #region func to manage MS Access database


    /// <summary>
    /// Access manager with the same members as SgSQLiteMngr. Here every query method goes through
    /// CheckConnection, which also opens the connection, instead of testing for null and opening
    /// inline.
    /// </summary>
    public class SgAccessMngr : IDBWrapper
    {
        private OleDbConnection m_cSql_con;
        private OleDbCommand m_cSql_cmd;
        private OleDbDataAdapter m_cDB;

        private string m_csErrorStatus = string.Empty;
        string IDBWrapper.CsErrorStatus
        {
            get { return m_csErrorStatus; }
        }

        DataSet m_cDS = new DataSet();
        DataSet IDBWrapper.DS
        {
            get { return m_cDS; }
            set { m_cDS = value; }
        }

        DataTable m_cDT = new DataTable();
        DataTable IDBWrapper.DT
        {
            get { return m_cDT; }
            set { m_cDT = value; }
        }

        ETypeDBMS IDBWrapper.EDbType
        {
            get { return ETypeDBMS.ACCESS; }
        }

        public SgAccessMngr() { }

        public SgAccessMngr(string csDBPath)
        {
            Create(csDBPath);
        }

        private bool Create(string csParam) // csDBPath
        {
            bool bRet = false;
            if (string.IsNullOrEmpty(csParam))
            {
                m_csErrorStatus = "csDBPath is null";
                return bRet;
            }

            if(ConnectTo(csParam)) // create object DbConnection (m_cSql_con)
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Returns false for a missing connection object or when Open throws; on true the
        /// connection is open and left open for the caller to close.
        /// </summary>
        private bool CheckConnection()
        {
            if (null == m_cSql_con)
                return false;

            try
            {
                if (ConnectionState.Closed == m_cSql_con.State)
                    m_cSql_con.Open();
            }
            catch
            {
                return false;
            }

            return true;
        }

        // How many rows are in DataTable
        public uint CountRows()
        {
            return (uint)m_cDT.Rows.Count;
        }

        // Disconnetti stesso database aperto
        public void DisconnectIfOpened()
        {
            // Same reset as the SQLite manager: later calls fail in CheckConnection until
            // ConnectTo builds a new connection.
            m_cDS = new DataSet();
            m_cDT = new DataTable();
            this.m_csErrorStatus = "";
            m_cSql_cmd = null;
            m_cSql_con = null;
        }

        // Connetti a database path passato come parametro
        public bool ConnectTo(string csDBPath)
        {
            if (string.IsNullOrEmpty(csDBPath))
            {
                m_csErrorStatus = "csDBPath is null";
                return false;
            }

            if (!File.Exists(csDBPath))
            {
                m_csErrorStatus = string.Format("{0} not exist.", csDBPath);
                return false;
            }

            // Connects through the Jet OLE DB 4.0 provider with the file path as the data source;
            // nothing is opened until CheckConnection.
            m_cSql_con = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;" + "data source=" + csDBPath);
            if (null == m_cSql_con)
            {
                m_csErrorStatus = "Failed create new Connection in ConnectTo()";
                return false;
            }

            return true;
        }

        public bool ExecuteQuery(string csQuery)
        {
            if (!CheckConnection())
            {
                m_csErrorStatus = "CheckConnection() failed";
                return false;
            }

            if (string.IsNullOrEmpty(csQuery))
            {
                m_csErrorStatus = "csQuery is null";
                return false;
            }

            try
            {
                // Access runs one statement per command, so the text is split at every ';' and
                // each piece runs separately, in order.
                string[] csSplit = csQuery.Split(';');
                foreach (string s in csSplit)
                {
                    // Pieces shorter than 10 characters are skipped. For "CREATE TABLE A (x INT);
                    // " the split gives the statement and " ", and only the statement runs; a
                    // short statement such as "DROP T" would be skipped too.
                    if (s.Length >= 10)
                    {
                        m_cSql_cmd = m_cSql_con.CreateCommand();
                        m_cSql_cmd.CommandText = s;
                        m_cSql_cmd.ExecuteNonQuery();
                    }
                }
                // If a piece throws, the pieces before it have already run and the rest do not.
                m_cSql_con.Close();
            }
            catch (Exception exc)
            {
                m_csErrorStatus = "ExecuteQuery() failed\n" + exc.Message;
                return false;
            }

            return true;
        }


        // Insert/Update into table TblTipologia row with info from SgTipology param
        public bool ExecuteTipologyQuery(SgTipology cTipology)
        {
            if (!CheckConnection())
            {
                m_csErrorStatus = "CheckConnection() failed";
                return false;
            }

            if (null == cTipology)
            {
                m_csErrorStatus = "cTipology is null";
                return false;
            }

            // 2) non piů necessario aprire la connessione poiché riaperto all'inizio della funzione
            try
            {
                // 2.1) Check if TblTipologia already exist
                string csQuery = "";
                if (cTipology.ID != 0)
                    csQuery = " UPDATE TblTipologia SET TblTipologia_csName=@csName, TblTipologia_csDescr=@csDescr, TblTipologia_csTblName=@csTblName, TblTipologia_csPathImg=@csPathImg,TblTipologia_cDataImg=@cDataImg,TblTipologia_csPathBlock=@csPathBlock,TblTipologia_cDataBlock=@cDataBlock WHERE TblTipologia_nID=" + cTipology.ID + " ; ";
                else // INSERT
                    csQuery = " INSERT INTO TblTipologia ( TblTipologia_csName,TblTipologia_csDescr,TblTipologia_csTblName,TblTipologia_csPathImg,TblTipologia_cDataImg,TblTipologia_csPathBlock,TblTipologia_cDataBlock)  VALUES(@csName,@csDescr,@csTblName,@csPathImg,@cDataImg,@csPathBlock,@cDataBlock)";

                // 2.3) Preparo per inserimento
                m_cSql_cmd = m_cSql_con.CreateCommand();
                m_cSql_cmd.CommandText = csQuery;

                // OleDb binds parameters by position, not by name, so these Add calls must follow
                // the order of the placeholders in the statement text, which they do for both
                // forms.
                m_cSql_cmd.Parameters.Add("@csName", OleDbType.VarChar, 500).Value = cTipology.Name;
                m_cSql_cmd.Parameters.Add("@csDescr", OleDbType.VarChar, 500).Value = cTipology.m_csDescr;
                m_cSql_cmd.Parameters.Add("@csTblName", OleDbType.VarChar, 5000).Value = cTipology.m_csTableName;

                // Writes the empty string back into the caller's SgTipology, so the caller's
                // object also changes when this path was null.
                if (null == cTipology.m_csPathImg)
                    cTipology.m_csPathImg = string.Empty;

                m_cSql_cmd.Parameters.Add("@csPathImg", OleDbType.VarChar, 500).Value = cTipology.m_csPathImg;
                
                // A missing image is bound as DBNull, which stores a database NULL in that column.
                if (null == cTipology.ImageData)
                    m_cSql_cmd.Parameters.AddWithValue("@cDataImg", System.DBNull.Value);
                else
                    m_cSql_cmd.Parameters.Add("@cDataImg", OleDbType.Binary, cTipology.ImageData.Length).Value = cTipology.ImageData;

                m_cSql_cmd.Parameters.Add("@csPathBlock", OleDbType.VarChar, 500).Value = cTipology.m_csPathBlock;

                if (null == cTipology.CBlockData)
                    m_cSql_cmd.Parameters.AddWithValue("@cDataBlock", System.DBNull.Value);
                else
                    m_cSql_cmd.Parameters.Add("@cDataBlock", OleDbType.Binary, cTipology.CBlockData.Length).Value = cTipology.CBlockData;
             
                // 2.4) Esegui 
                m_cSql_cmd.ExecuteNonQuery();
                m_cSql_con.Close();
            }
            catch (Exception exc)
            {
                m_csErrorStatus = "ExecuteTipologyQuery() failed\n" + exc.Message;
                return false;
            }

            return true;
        }

        // Modifica campi ( INSERT o UPDATE)
        public bool ExecuteFieldQuery(string csTableName, List<SgField> cFldList, bool bModify)
        {
            if (!CheckConnection())
            {
                m_csErrorStatus = "CheckConnection() failed";
                return false;
            }

            // An empty table name is rejected here, before any SQL text is built.
            if (string.IsNullOrEmpty(csTableName))
            {
                m_csErrorStatus = "csTableName is null";
                return false;
            }

            if (cFldList == null)
            {
                m_csErrorStatus = "cFieldLst is null";
                return false;
            }

            // INSERT e UPDATE
            string csQuery = String.Empty;
            if (bModify)
                csQuery = "UPDATE " + csTableName + " SET ";
            else
                csQuery = "INSERT INTO " + csTableName + " ( ";

            string csComplQuery = string.Empty;
            string csParams = string.Empty;

            if(!bModify) // INSERT
                csParams = " VALUES ( ";

            bool bFirstTurn = true;
            foreach (SgField cFld in cFldList)
            {
                if (cFld.CsField == "nID") // skip nID field
                    continue;

                if (bModify) // UPDATE
                {
                    if (bFirstTurn)
                    {
                        csComplQuery = csComplQuery + cFld.CsCompleteFieldName + "=@" + cFld.CsField;
                        bFirstTurn = false;
                    }
                    else
                        csComplQuery = csComplQuery  + "," + cFld.CsCompleteFieldName + "=@" + cFld.CsField;                    
                }
                else           // INSERT
                {
                    if (bFirstTurn)
                    {
                        csComplQuery = csComplQuery + cFld.CsCompleteFieldName;
                        csParams = csParams + "@" + cFld.CsField;
                        bFirstTurn = false;
                    }
                    else
                    {
                        csComplQuery = csComplQuery + "," + cFld.CsCompleteFieldName;
                        csParams = csParams + ",@" + cFld.CsField;
                    }                    
                }
            }

            if (!bModify)
            {
                csComplQuery += " ) "; 
                csParams += " ); ";
            }
            else
                csParams = csParams + " WHERE " + csTableName + "_nID=@nID ; ";

            try
            {
                // 1) Concat complete query (without parameters assigned now)
                m_cSql_cmd = m_cSql_con.CreateCommand();
                m_cSql_cmd.CommandText = csQuery + csComplQuery + csParams;

                // 2) Concat parameters for query
                foreach (SgField cFld in cFldList)
                {
                    if (cFld.CsField == "nID") // skip nID field
                        continue;

                    // Same dispatch as the SQLite manager but keyed on EOleDbType. VarChar uses
                    // NMaxLength as the size, and Double and Integer go through Convert, so text
                    // that is not numeric makes the method return false.
                    if (cFld.EOleDbType == OleDbType.VarChar)
                        m_cSql_cmd.Parameters.Add("@" + cFld.CsField, cFld.EOleDbType, cFld.NMaxLength).Value = cFld.CsValue;
                    else if (cFld.EOleDbType == OleDbType.Double)
                        m_cSql_cmd.Parameters.Add("@" + cFld.CsField, cFld.EOleDbType).Value = Convert.ToDouble(cFld.CsValue);
                    else if (cFld.EOleDbType == OleDbType.Integer)
                        m_cSql_cmd.Parameters.Add("@" + cFld.CsField, cFld.EOleDbType).Value = Convert.ToInt32(cFld.CsValue);
                    else if (cFld.EOleDbType == OleDbType.Binary)
                    {
                        if (null == cFld.ImageData)
                            m_cSql_cmd.Parameters.AddWithValue("@" + cFld.CsField, System.DBNull.Value);
                        else
                            m_cSql_cmd.Parameters.Add("@" + cFld.CsField, cFld.EOleDbType, cFld.ImageData.Length).Value = cFld.ImageData;
                    }
                    else if (cFld.EOleDbType == OleDbType.Boolean)
                    {
                        bool bVal = false;
                        // Only the text "true", in any letter case, binds true; anything else,
                        // including "1" or "yes", binds false.
                        if (cFld.CsValue.Equals("true", StringComparison.OrdinalIgnoreCase))
                            bVal = true;

                        m_cSql_cmd.Parameters.Add("@" + cFld.CsField, cFld.EOleDbType).Value = bVal;
                    }
                    else
                        m_cSql_cmd.Parameters.AddWithValue("@" + cFld.CsField, OleDbType.VarChar).Value = cFld.CsValue;
                }

                // @nID is added last, matching its position at the end of the UPDATE text, which
                // positional binding requires.
                if (bModify)
                    m_cSql_cmd.Parameters.Add("@nID", OleDbType.Integer).Value = Convert.ToInt32(cFldList[0].CsValue);

                // 3) Exec all!
                m_cSql_cmd.ExecuteNonQuery();
                m_cSql_con.Close();
            }
            catch (Exception exc)
            {
                m_csErrorStatus = "ExecuteFieldQuery() failed\n" + exc.Message;
                return false;
            }

            return true;
        }

        //------------

        public bool GetTables(out List<string> cTables)
        {
            // Null when the connection check fails; becomes a list once inside the try.
            cTables = null;
            if (!CheckConnection())
            {
                m_csErrorStatus = "CheckConnection() fails";
                return false;
            }

            try
            {
                cTables = new List<string>(); // no null!
                // The fourth restriction filters on table type, so only tables of type "Table" are
                // listed. The schema table replaces the current DataTable, so CountRows and
                // GetColumnsFromLastQuery then describe it.
                m_cDT = m_cSql_con.GetSchema("Tables", new string[] { null, null, null, "Table" });

                // Column index 2 of the OleDb Tables schema is TABLE_NAME.
                for (int i = 0; i < m_cDT.Rows.Count; i++)
                    cTables.Add(m_cDT.Rows[i][2].ToString());
            }
            catch (Exception exc)
            {
                m_csErrorStatus = exc.Message;
                return false;
            }
            
            return true;
        }

        public bool GetColumnsFromTable(string csTableName, out List<DataColumn> cColumns)
        {
            cColumns = null;

            // Call sql adapter
            if (!LoadData(string.Format("SELECT * FROM {0}", csTableName)))
                return false;

            // Alloc output list
            cColumns = new List<DataColumn>();
            // Same as in SgSQLiteMngr: the columns belong to the DataTable just loaded by
            // LoadData.
            for (int i = 0; i < m_cDT.Columns.Count; i++)
                cColumns.Add(m_cDT.Columns[i]);

            return true;
        }

        public bool GetColumnsFromLastQuery(out List<DataColumn> cColumns)
        {
            cColumns = null;

            // Alloc output list
            try
            {
                if (null == m_cDT || null == m_cDT.Columns)
                {
                    return false;
                }

                cColumns = new List<DataColumn>();

                for (int i = 0; i < m_cDT.Columns.Count; i++)
                    cColumns.Add(m_cDT.Columns[i]);
            }
            catch
            {
                return false;
            }

            return true;
        }

        // Get datatable -->  call query SqlAdapter (command) and fill dataset and datatable
        public bool LoadData(string csCommand)
        {
            // Unlike the SQLite manager, the connection is opened here by CheckConnection, so the
            // try block below does not open it.
            if (!CheckConnection())
            {
                m_csErrorStatus = "CheckConnection() fails";
                return false;
            }

            if (string.IsNullOrEmpty(csCommand))
            {
                m_csErrorStatus = "csCommand is null";
                return false;
            }

            bool bErr = false;
            try
            {                
                // Create new context
                m_cSql_cmd = m_cSql_con.CreateCommand();
                
                // Creates SqlAdapter
                m_cDB = new OleDbDataAdapter(csCommand, m_cSql_con);
                
                // Fill dataset and dataTable
                m_cDS.Reset();
                // The adapter runs csCommand on the already open connection and adds its result
                // tables to the emptied DataSet.
                m_cDB.Fill(m_cDS);
                
                if (null == m_cDS || m_cDS.Tables.Count == 0)
                {
                    m_csErrorStatus = "LoadData() failed fill DS";
                    throw new Exception();
                }
                
                m_cDT = m_cDS.Tables[0];
            }
            catch (Exception exc)
            {
                m_csErrorStatus = "LoadData() failed\n" + exc.Message;
                bErr = true;
            }
            finally
            {
                // The connection is closed on every path past the argument checks, including when
                // the fill throws.
                m_cSql_con.Close();
            }

            if (bErr)
                return false;

            return true;
        }
    }

    #endregion // class SgAccessMngr
}
