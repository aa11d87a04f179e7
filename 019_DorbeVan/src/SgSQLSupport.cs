using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using System.Collections.Generic;

namespace DorbeVan
{
    /// <summary>
    /// Classe di supporto per query
    /// </summary>
    public static class SgSQLSupport
    {
        /// <summary>
        /// This is the last error shared by all methods of the class. Each failure overwrites it,
        /// and a success does not clear it.
        /// </summary>
        public static string CsErrorStatus
        {
            get { return m_csErrorStatus; }
        }
        /// <summary>
        /// The numeric values are fixed: TRUE 1, FALSE 0, ERROR -1.
        /// </summary>
        public enum eSqlSuppResult
        {
            TRUE    =  1,
            FALSE   =  0,
            ERROR   = -1
        };

        /// <summary>
        /// Aggiunge un nuovo record alla tabella
        /// </summary>
        /// <param name="csTableName">Il nome della tabella</param>
        /// <param name="cSgFieldsCollection">Il record</param>
        /// <returns>Vero se l'operazione ha avuto buon fine; Falso altrimenti</returns>
        public static bool AddNewRecordFrom(string csTableName, List<SgField> cSgFieldsCollection, bool bIsModify)
        {
            if (string.IsNullOrEmpty(csTableName))              { m_csErrorStatus = "csTblName is null"; return false; }
            if (cSgFieldsCollection == null)                    { m_csErrorStatus = "cSgFieldsCollection is null"; return false; }

            string      csQuery         = "";
            string      csHeader        = "";
            string      csValues        = "";
            string      csBody          = "";
            bool        bCanAddSeparator = false;

            if (!bIsModify)
            {
                csHeader        = " INSERT INTO " + csTableName;
                csValues        = " VALUES ( ";
                csBody          = " ( ";
            }
            else
            {
                csHeader        = " UPDATE " + csTableName + " SET ";
                csValues        = "";
                // In update mode the record ID is read from the first element, so
                // cSgFieldsCollection[0] must carry the nID value. An empty list throws
                // ArgumentOutOfRangeException here.
                csBody          = "WHERE " + csTableName + "_nID=" + cSgFieldsCollection[0].CsValue + "; ";
            }

            // Example with complete names F1 and F2 and values a and b. Insert gives INSERT INTO T
            // ( F1, F2 ) VALUES ( 'a' , 'b' ); and update gives UPDATE T SET F1='a' , F2='b' WHERE
            // T_nID=<id>;.
            foreach (SgField cSgField in cSgFieldsCollection)
            {
                // nID is never written as a column. On insert the autoincrement assigns it, and on
                // update it appears only in the WHERE clause.
                if (cSgField.CsField != "nID")
                {
                    if (!bCanAddSeparator)
                    {
                        if (!bIsModify)
                        {
                            csBody += cSgField.CsCompleteFieldName;
                            csValues += " '" + EscapeSqlValue(cSgField.CsValue) + "' ";
                        }
                        else
                        {
                            csValues += cSgField.CsCompleteFieldName + "='" + EscapeSqlValue(cSgField.CsValue) + "' ";
                        }
                        bCanAddSeparator = true;
                    }
                    else
                    {
                        if (!bIsModify)
                        {
                            csBody += ", " + cSgField.CsCompleteFieldName;
                            csValues += ", '" + EscapeSqlValue(cSgField.CsValue) + "' ";
                        }
                        else
                        {
                            csValues += ", " + cSgField.CsCompleteFieldName + "='" + EscapeSqlValue(cSgField.CsValue) + "' ";
                        }
                        bCanAddSeparator = true;
                    }
                }
            }
            if (!bIsModify)
            {
                csBody += " ) ";
                csValues += " ); ";
            }

            // The pieces join in a different order per mode. Insert is header, column list,
            // values; update is header, assignments, WHERE clause.
            if (!bIsModify)     { csQuery = csHeader + csBody + csValues; }
            else                { csQuery = csHeader + csValues + csBody; }

            if (!Program.GetDBLayer.ExecuteQuery(csQuery))
            {
                m_csErrorStatus = Program.GetDBLayer.CsErrorStatus;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Crea una tabella da una lista di campi
        /// </summary>
        /// <param name="csTblName">Il nome della tabella</param>
        /// <param name="cFldList">La lista dei campi</param>
        /// <returns>Vero se l'operazione ha avuto buon fine; Falso altrimenti</returns>
        public static bool CreateTableFromList(string csTblName, List<SgField> cFldList)
        {
            if (string.IsNullOrEmpty(csTblName))    { m_csErrorStatus = "csTblName is null"; return false; }
            if (cFldList == null)                   { m_csErrorStatus = "cFldList is null"; return false; }

            // Questa stringa formerà la query
            string csQuery = "";

            // NOTA:
            // Nl DBMS è utilizzata qui una tecnica poco apprezzata da me stesso: ho estrapolato per ogni proprietà
            // una stringa multipla comprendente il nome della tabella e il nome del campo; Nota, la formattazione
            // della stringa serve a distanziare TAG che nella query saranno formattati da ' '
            if (Program.GetDBLayer.EDbType == ETypeDBMS.SQLITE)
            {
                // The five fixed columns come first, in this order: ID, tipology, location, object
                // handle, deleted flag. Fields from cFldList follow them. SQLite skips creation
                // when the table exists.
                csQuery = " CREATE TABLE IF NOT EXISTS " + csTblName + " ( ";
                csQuery = csQuery + csTblName + "_nID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL "; //CATEGORIA_OGGETTO_nID 
                csQuery = csQuery + " , " + csTblName + "_nIdTipologia INTEGER NOT NULL "; //CATEGORIA_OGGETTO_nIdTipologia
                csQuery = csQuery + " , " + csTblName + "_nIdLocalita INTEGER NOT NULL "; //CATEGORIA_OGGETTO_nIdLocalita
                csQuery = csQuery + " , " + csTblName + "_nObjectHandle INTEGER NOT NULL "; //CATEGORIA_OGGETTO_nObjectHandle
                // The default of '0' lets inserts that omit the flag count as not deleted for the
                // "_IsDeleted=0" filters.
                csQuery = csQuery + " , " + csTblName + "_IsDeleted BOOLEAN NOT NULL DEFAULT '0' ";

            }
            else if (Program.GetDBLayer.EDbType == ETypeDBMS.ACCESS)
            {
                // Access has no IF NOT EXISTS, so here an existing table makes the query fail and
                // false is returned.
                csQuery = " CREATE TABLE " + csTblName + " ( ";
                csQuery = csQuery + csTblName + "_nID AUTOINCREMENT , PRIMARY KEY(" + csTblName + "_nID) "; //CATEGORIA_OGGETTO_nID 
                csQuery = csQuery + " , " + csTblName + "_nIdTipologia INTEGER NOT NULL "; //CATEGORIA_OGGETTO_nIdTipologia
                csQuery = csQuery + " , " + csTblName + "_nIdLocalita INTEGER NOT NULL "; //CATEGORIA_OGGETTO_nIdLocalita
                csQuery = csQuery + " , " + csTblName + "_nObjectHandle INTEGER NOT NULL "; //CATEGORIA_OGGETTO_nObjectHandle
                csQuery = csQuery + " , " + csTblName + "_IsDeleted BIT ";
            }

            foreach (SgField cField in cFldList)
            {
                // Fields marked m_bIsSpecial are NOT NULL; all others accept NULL.
                if (cField.m_bIsSpecial)        { csQuery += " , " + cField.CsCompleteFieldName + " " + cField.GetSQLType() + " NOT NULL "; }
                else                            { csQuery += " , " + cField.CsCompleteFieldName + " " + cField.GetSQLType() + " "; }
                // Default values go into TblValues during the loop, before the CREATE runs. The
                // result of AddDefaultValue is not checked.
                AddDefaultValue(csTblName, cField.CsCompleteFieldName, cField.CsValue);
            }
            csQuery += " ); ";

            if (!Program.GetDBLayer.ExecuteQuery(csQuery))
            {
                m_csErrorStatus = Program.GetDBLayer.CsErrorStatus;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Aggiunge delle colonne ad una tabella del DBMS
        /// </summary>
        /// <param name="csTblName">Il nome della tabella</param>
        /// <param name="cFldList">Un oggetto List con la lista dei campi</param>
        /// <returns>Vero se l'operazione ha avuto buon fine; Falso in caso contrario</returns>
        public static bool AddColumnsTo(string csTblName, List<SgField> cFldList)
        {
            if (string.IsNullOrEmpty(csTblName))    { m_csErrorStatus = "csTblName is null"; return false; }
            if (cFldList == null)                   { m_csErrorStatus = "cFldList is null"; return false; }
            if (!SgDBUtility.IsValidTable(csTblName)) 
            { 
                m_csErrorStatus = csTblName + " non è una tabella valida."; 
                return false; 
            }

            string csQuery = " ALTER TABLE " + csTblName + " ADD COLUMN ";
            string csColumns = "";
            foreach (SgField cField in cFldList)
            {
                // One ALTER TABLE statement is built per field and all are sent in a single
                // ExecuteQuery call. Example with F1 and F2: "ALTER TABLE T ADD COLUMN F1 <type> ;
                // ALTER TABLE T ADD COLUMN F2 <type> ; ".
                csColumns += csQuery + cField.CsCompleteFieldName + " " + cField.GetSQLType() + " ; ";
                AddDefaultValue(csTblName, cField.CsCompleteFieldName, cField.CsValue);
            }
            if (!Program.GetDBLayer.ExecuteQuery(csColumns))
            {
                m_csErrorStatus = Program.GetDBLayer.CsErrorStatus;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Verifica l'esistenza di un campo
        /// </summary>
        /// <param name="csTblName">Il nome della tabella dove effettuare la ricerca</param>
        /// <param name="csFieldName">Il nome del campo da ricercare</param>
        /// <returns>Vero se il campo è presente; Falso se non esiste; Error se nel mentre è avvenuto un errore</returns>
        public static eSqlSuppResult FieldExist(string csTblName, string csFieldName)
        {
            if (string.IsNullOrEmpty(csTblName))    { m_csErrorStatus = "csTblName is null"; return eSqlSuppResult.ERROR; }
            if (string.IsNullOrEmpty(csFieldName))  { m_csErrorStatus = "csFieldName is null"; return eSqlSuppResult.ERROR; }

            List<System.Data.DataColumn> cLstColumns;

            if (!Program.GetDBLayer.GetColumnsFromTable(csTblName, out cLstColumns))
            {
                m_csErrorStatus = Program.GetDBLayer.CsErrorStatus;
                return eSqlSuppResult.ERROR;
            }

            // A column matches on the segment after "<table>_" up to the next '_'. With table T,
            // both T_Name and T_Name_x match "Name". A csFieldName that itself contains '_' never
            // matches.
            foreach (System.Data.DataColumn cTable in cLstColumns)
            {
                // Il nome del campo segue il prefisso "<tabella>_" fino al prossimo '_'
                if (cTable.ColumnName.StartsWith(csTblName + "_") && cTable.ColumnName.Substring(csTblName.Length + 1).Split('_')[0] == csFieldName) { return eSqlSuppResult.TRUE; }
            }
            return eSqlSuppResult.FALSE;
        }
        /// <summary>
        /// Verifica l'esistenza di una tabella
        /// </summary>
        /// <param name="csTblName">Il nome della tabella da verificare</param>
        /// <returns>Restituisce eSqlSuppResult.TRUE se il nome della tabella è presente; eSqlSuppResult.FALSE se non lo è; 
        /// ERRORE se avviene un errore</returns>
        public static eSqlSuppResult TableExist(string csTblName)
        {
            if (string.IsNullOrEmpty(csTblName)) { m_csErrorStatus = "csTblName is null"; return eSqlSuppResult.ERROR; }

            List<string> lstTables;

            // The boolean result of GetTables is not checked here, so a null list is what signals
            // the error.
            Program.GetDBLayer.GetTables(out lstTables);
            if (lstTables == null) {
                m_csErrorStatus = Program.GetDBLayer.CsErrorStatus;
                return eSqlSuppResult.ERROR;
            }

            foreach (string csTableName in lstTables)
            {
                // The comparison is exact and case-sensitive.
                if (csTableName == csTblName) { return eSqlSuppResult.TRUE; }
            }
            return eSqlSuppResult.FALSE;
        }
        /// <summary>
        /// Ottiene le tipologie dalla tabella
        /// </summary>
        /// <param name="csTableName">Il nome della tabella da cui ottenere le Tipologie</param>
        /// <param name="cTipologiesList">Un oggetto List per ricevere l'informazione</param>
        /// <returns">"Vero se l'operazione è andata a buon fine; Falso altrimenti</returns>
        public static bool GetTipologiesFromTable(string csTableName, out List<SgTipology> cTipologiesList)
        {
            // The list is allocated before validation, so callers always receive a non-null list,
            // empty on failure.
            cTipologiesList = new List<SgTipology>();

            if (string.IsNullOrEmpty(csTableName)) { m_csErrorStatus = "csTableName is null"; return false; }

            // Ordering by ID returns the tipologies in creation order.
            if (!Program.GetDBLayer.LoadData("SELECT * FROM TblTipologia WHERE TblTipologia_csTblName='" + EscapeSqlValue(csTableName) + "' ORDER BY TblTipologia_nID ASC"))
            {
                m_csErrorStatus = Program.GetDBLayer.CsErrorStatus;
                return false;
            }

            foreach (DataRow cRow in Program.GetDBLayer.DT.Rows)
            {
                SgTipology cTemp = new SgTipology();
                if (cRow["TblTipologia_nID"] != null)           { cTemp.ID = Convert.ToUInt32(cRow["TblTipologia_nID"]); }
                if (cRow["TblTipologia_csName"] != null)        { cTemp.Name = cRow["TblTipologia_csName"].ToString(); }
                if (cRow["TblTipologia_csDescr"] != null)       { cTemp.m_csDescr = cRow["TblTipologia_csDescr"].ToString(); }
                if (cRow["TblTipologia_csTblName"] != null)     { cTemp.m_csTableName = cRow["TblTipologia_csTblName"].ToString(); }
                if (cRow["TblTipologia_csPathImg"] != null)     { cTemp.m_csPathImg = cRow["TblTipologia_csPathImg"].ToString(); }
                // A NULL column arrives as DBNull, and "as Byte[]" then yields null. ToString on
                // DBNull gives an empty string.
                if (cRow["TblTipologia_cDataImg"] != null)      { cTemp.ImageData = cRow["TblTipologia_cDataImg"] as Byte[]; }
                if (cRow["TblTipologia_csPathBlock"] != null)   { cTemp.m_csPathBlock = cRow["TblTipologia_csPathBlock"].ToString(); }
                if (cRow["TblTipologia_cDataBlock"] != null)    { cTemp.CBlockData = cRow["TblTipologia_cDataBlock"] as Byte[]; }

                cTipologiesList.Add(cTemp);
            }
            return true;
        }
        /// <summary>
        /// Rimuove una tabella dal DBMS
        /// </summary>
        /// <param name="csTableName">Il nome della tabella da rimuovere</param>
        /// <returns>True se la tabella è stata rimossa; False altrimenti, in caso di errore viene ritornato False e m_csErrorStatus 
        /// viene popolata con il motivo dell'errore</returns>
        public static bool RemoveTable(string csTableName)
        {
            if (csTableName == null) { m_csErrorStatus = "csTableName is null"; return false; }
            if (SgDBUtility.IsValidTable(csTableName))
            {
                string csQuery = "";

                // Access takes DROP TABLE without IF EXISTS; the other engines get the tolerant
                // form.
                if (Program.GetDBLayer.EDbType == ETypeDBMS.ACCESS)
                {
                    csQuery = "DROP TABLE " + csTableName + " ; ";
                }
                else
                {
                    csQuery = "DROP TABLE IF EXISTS " + csTableName + " ; ";
                }
                // In the same batch as the drop, the tipologies and default values tied to this
                // table are removed as well.
                csQuery += "DELETE FROM TblTipologia WHERE TblTipologia_csTblName='" + csTableName + "' ; ";
                csQuery += "DELETE FROM TblValues WHERE TblValues_csTableName='" + csTableName + "' ; ";

                if (!Program.GetDBLayer.ExecuteQuery(csQuery))
                {
                    m_csErrorStatus = Program.GetDBLayer.CsErrorStatus;
                    return false;
                }
                return true;
            }
            else
            {
                // When the name is not a valid table, the error text is taken from SgDBUtility
                // rather than from the DB layer.
                m_csErrorStatus = SgDBUtility.CsErrorStatus;
                return false;
            }
        }
        /// <summary>
        /// Ottiene tutti i campi delle tabelle indicata in una Lista
        /// </summary>
        /// <param name="csTableName">Il nome della tabella</param>
        /// <param name="csList">Un oggetto List</param>
        /// <returns>Vero se l'operazione è andata a buon fine; Falso in caso contrario</returns>
        public static bool GetListOfFieldsFrom(string csTableName, out List<string> csList)
        {
            // Unlike the other loaders, the out list stays null on every failure and is allocated
            // only once the columns are read.
            csList = null;
            if (string.IsNullOrEmpty(csTableName)) { m_csErrorStatus = "csTableName is null"; return false; }

            List<DataColumn> cCols = null;

            if (!Program.GetDBLayer.GetColumnsFromTable(csTableName, out cCols))
            {
                m_csErrorStatus = Program.GetDBLayer.CsErrorStatus;
                return false;
            }

            csList = new List<string>();
            foreach (DataColumn cDC in cCols)
            {
                csList.Add(cDC.ColumnName);
            }
            return true;
        }
        /// <summary>
        /// Ottiene i valori dei campi da un handle specificato
        /// </summary>
        /// <param name="csCategoryObj">La categoria dell'oggetto</param>
        /// <param name="nHandle">L'handle associato</param>
        /// <param name="cLstValues">Una lista dei SgFieldValue</param>
        /// <returns>Vero se l'operazione ha avuto buon fine; Falso altrimenti</returns>
        public static bool GetFieldLstFromHandle(string csCategoryObj, long nHandle, out List<SgFieldValue> cLstValues)
        {
            cLstValues = new List<SgFieldValue>();

            if (string.IsNullOrEmpty(csCategoryObj)) { m_csErrorStatus = "csCategoryObj is null"; return false; }
            // Handle 0 is rejected before any query is run.
            if (nHandle == 0)                        { m_csErrorStatus = "nHandle is 0"; return false; }

            List<string> cLst;

            if (!GetListOfFieldsFrom(csCategoryObj, out cLst)) { return false; }

            // DISTINCT is left out for Access and used for the other engines.
            string csDistinct   = (Program.GetDBLayer.EDbType == ETypeDBMS.ACCESS ? "" : "DISTINCT");
            string csQuery      = "SELECT " + csDistinct + " * FROM " + csCategoryObj + " WHERE " + csCategoryObj + "_nObjectHandle =" + nHandle + " AND " + csCategoryObj + "_IsDeleted=0";
            if (!Program.GetDBLayer.LoadData(csQuery))
            {
                m_csErrorStatus = "Impossibile ottenere i dati dell'oggetto selezionato.\n\nERRORE:\n\n" + Program.GetDBLayer.CsErrorStatus;
                return false;
            }

            DataRow cRow = null;

            // Only the first matching row is used. Having no rows is reported as having no data
            // for the object.
            try { cRow = Program.GetDBLayer.DT.Rows[0]; }
            catch
            {
                m_csErrorStatus = "Non esiste alcun dato associato a questo oggetto.";
                return false;
            }

            // The result holds one entry per column, in the order of cLst, so index i of the
            // values matches column i.
            foreach (string csFldName in cLst)
            {
                SgFieldValue cFldValue = new SgFieldValue();
                if(cRow[csFldName] != null)
                {
                    // Columns named "<category>_BB..." are treated as binary and stored in CBlob;
                    // all others are stored as strings.
                    if(csFldName.StartsWith(csCategoryObj + "_BB"))
                    {
                        cFldValue.IsBinary = true;
                        cFldValue.CBlob = cRow[csFldName] as Byte[];
                    }
                    else
                    {
                        cFldValue.CsValue = cRow[csFldName].ToString();
                    }
                }
                cLstValues.Add(cFldValue);
            }
            return true;
        }
        /// <summary>
        /// Ottiene una tipologia da un ID specificato
        /// </summary>
        /// <param name="nID">L'ID per riferimento</param>
        /// <param name="cTipology">L'oggetto che riceverà i dati della tipologia</param>
        /// <returns>Vero se l'operazione ha avuto buon fine; Falso altrimenti, in tal caso m_csErrorStatus verrà popolata con l'errore relativo</returns>
        public static bool GetTipologyById(int nID, out SgTipology cTipology)
        {
            cTipology = null;
            if (nID == 0) { m_csErrorStatus = "nID is 0"; return false; }
            // Once nID passes the check, cTipology is a new empty object even if loading fails
            // afterwards.
            cTipology = new SgTipology();

            if (!Program.GetDBLayer.LoadData("SELECT * FROM TblTipologia WHERE TblTipologia_nID=" + nID + " ; "))
            {
                m_csErrorStatus = Program.GetDBLayer.CsErrorStatus;
                return false;
            }

            DataRow cRow = Program.GetDBLayer.DT.Rows.Count > 0 ? Program.GetDBLayer.DT.Rows[0] : null;
            if (cRow == null) { m_csErrorStatus = "cRow is null"; return false; }

            if (cRow["TblTipologia_nID"] != null)           { cTipology.ID = Convert.ToUInt32(cRow["TblTipologia_nID"]); }
            if (cRow["TblTipologia_csName"] != null)        { cTipology.Name = cRow["TblTipologia_csName"].ToString(); }
            if (cRow["TblTipologia_csDescr"] != null)       { cTipology.m_csDescr = cRow["TblTipologia_csDescr"].ToString(); }
            if (cRow["TblTipologia_csTblName"] != null)     { cTipology.m_csTableName = cRow["TblTipologia_csTblName"].ToString(); }
            if (cRow["TblTipologia_csPathImg"] != null)     { cTipology.m_csPathImg = cRow["TblTipologia_csPathImg"].ToString(); }
            if (cRow["TblTipologia_cDataImg"] != null)      { cTipology.ImageData = cRow["TblTipologia_cDataImg"] as Byte[]; }
            if (cRow["TblTipologia_csPathBlock"] != null)   { cTipology.m_csPathBlock = cRow["TblTipologia_csPathBlock"].ToString(); }
            if (cRow["TblTipologia_cDataBlock"] != null)    { cTipology.CBlockData = cRow["TblTipologia_cDataBlock"] as Byte[]; }

            return true;
        }
        /// <summary>
        /// Elimina tutti i dati di una tabella
        /// </summary>
        /// <param name="csTblName">Il nome della tabella che riceverà la richiesta</param>
        /// <returns>Per True se la tabella è stata elimitata correttamente; False se avviene un errore, in tal caso la m_csErrorStatus viene 
        /// impostata adeguatamente</returns>
        private static bool TruncateTable(string csTblName)
        {
            bool bResult = false;
            // An empty name returns false without setting m_csErrorStatus.
            if(string.IsNullOrEmpty(csTblName)) { return false; }

            string csQuery = "";

            // Deleting the table's sqlite_sequence row makes SQLite AUTOINCREMENT restart from 1.
            // COUNTER(1,1) reseeds the Access counter at 1 with step 1.
            if (Program.GetDBLayer.EDbType == ETypeDBMS.SQLITE) { csQuery = "DELETE FROM " + csTblName + " ; DELETE FROM sqlite_sequence WHERE name='" + csTblName + "' ; "; }
            else if (Program.GetDBLayer.EDbType == ETypeDBMS.ACCESS) { csQuery = "DELETE FROM " + csTblName + " ; ALTER TABLE " + csTblName + " ALTER " + csTblName + "_nID COUNTER(1,1) ; "; }

            bResult = Program.GetDBLayer.ExecuteQuery(csQuery);
            if (!bResult) { m_csErrorStatus = Program.GetDBLayer.CsErrorStatus; }

            return bResult;
        }
        /// <summary>
        /// Resetta (TRUNCATE) l'ID della tabella sul DB corrente
        /// </summary>
        /// <param name="csTable">Il nome della tabella al quale resettare l'ID</param>
        /// <returns>Vero se l'operazione ha avuto buon fine; Falso altrimenti</returns>
        private static bool ResetTable(string csTable)
        {
            bool bResult = false;
            if (string.IsNullOrEmpty(csTable)) { m_csErrorStatus = "csTable is null"; return false; }

            string csQuery = "";

            // Setting seq to 0 instead of deleting the row also makes the next ID 1.
            if (Program.GetDBLayer.EDbType == ETypeDBMS.SQLITE) { csQuery = "DELETE FROM " + csTable + " ; UPDATE sqlite_sequence SET seq='0' WHERE name='" + csTable + "' ; "; }
            else if (Program.GetDBLayer.EDbType == ETypeDBMS.ACCESS) { csQuery = "DELETE FROM " + csTable + " ; ALTER TABLE " + csTable + " ALTER " + csTable + "_nID COUNTER(1,1) ; "; }

            bResult = Program.GetDBLayer.ExecuteQuery(csQuery);
            if (!bResult) { m_csErrorStatus = Program.GetDBLayer.CsErrorStatus; }

            return bResult;
        }
        /// <summary>
        /// Effettua il ripristino del DB
        /// </summary>
        /// <param name="csDbToRestore">Il percorso completo del DB da ripristinare</param>
        /// <returns>Vero se l'operazione è andata a buon fine; Falso altrimenti</returns>
        private static bool RestoreDBConnection(string csDbToRestore)
        {
            // The selected path is updated before connecting, so CsGetDBSelected holds
            // csDbToRestore even if ConnectTo fails.
            SgDBUtility.CsGetDBSelected = csDbToRestore;
            return Program.GetDBLayer.ConnectTo(SgDBUtility.CsGetDBSelected);            
        }
        /// <summary>
        /// Esporta il DBMS corrente
        /// </summary>
        /// <returns>Vero se l'operazione è andata a buon fine; Falso altrimenti</returns>
        public static bool ExportDB()
        {
            // Prima di tutto salviamo la lista dei nomi delle tabelle
            // Ottenendo la lista dei nomi delle tabelle abbiamo anche il "responso" sulla connessione al DB
            List<string> lstTableNames = null;
            // The table names are read from the connection that is active before the switch, then
            // applied to the copy made below.
            if(!Program.GetDBLayer.GetTables(out lstTableNames)) {
                m_csErrorStatus = Program.GetDBLayer.CsErrorStatus;
                return false;
            }

            // In secondo luogo creiamo un backup di sicurezza del DBMS di lavoro
            string csSafeDB;
            // Se il DB attuale esiste lo copiamo...
            if (System.IO.File.Exists(Program.GetDBMng.GetSystemDatabase))
            {
                // The copy uses overwrite true, so an existing backup with the same name is
                // replaced.
                csSafeDB = SgCommon.ExecutingAssemblyFolderPath + "\\Databases\\database_backup_" + SgUtil.GetToday() + Program.GetDBMng.CsExt;
                try { System.IO.File.Copy(Program.GetDBMng.GetSystemDatabase, csSafeDB, true); }
                catch
                {
                    m_csErrorStatus = csSafeDB + " non è stato creato.";
                    return false;
                }
            }

            // Facciamo ora una copia del DBMS di esportazione selezionato
            try { System.IO.File.Copy(SgDBUtility.CsGetDBSelected, Program.GetDBMng.GetSystemDatabase, true); }
            catch
            {
                m_csErrorStatus = "impossibile copiare il DB attuale.";
                return false;
            }
            // Dobbiamo creare una copia di SgDBUtility.CsGetDBSelected poichè questo potrebbe cambiare
            // durante le operazioni che seguono
            string csOriCsDB = SgDBUtility.CsGetDBSelected;
            if (!Program.GetDBLayer.ConnectTo(Program.GetDBMng.GetSystemDatabase)) 
            {
                if (!RestoreDBConnection(csOriCsDB)) { MessageBox.Show("Failed restore DB connection"); }
                m_csErrorStatus = Program.GetDBLayer.CsErrorStatus;
                return false; 
            }

            // Ripuliamo le tabelle del DBMS
            foreach (string csTblName in lstTableNames)
            {
                // Only tables accepted by IsValidTable are emptied. TblUsers and TblValues are
                // reset below either way.
                if (SgDBUtility.IsValidTable(csTblName))
                {
                    // Every failure path reconnects to the original database before returning, so
                    // the application is not left on the emptied copy.
                    if (!TruncateTable(csTblName))
                    {
                        if (!RestoreDBConnection(csOriCsDB)) { MessageBox.Show("Failed restore DB connection"); }
                        return false;
                    }
                }
            }
            // Sistemiamo il DB come nuovo
            // Dobbiamo azzerare in prima istanza il bilancio ID dell'utente
            if (!ResetTable("TblUsers"))
            {
                if (!RestoreDBConnection(csOriCsDB)) { MessageBox.Show("Failed restore DB connection"); }
                return false;
            }
            // Dobbiamo purificare la tabella dei valori aggiuntivi
            if (!ResetTable("TblValues"))
            {
                if (!RestoreDBConnection(csOriCsDB)) { MessageBox.Show("Failed restore DB connection"); }
                return false;
            }
            // Ripristiniamo la connessione al DB
            if (!RestoreDBConnection(csOriCsDB)) { MessageBox.Show("Failed restore DB connection"); }
            // A failed final reconnect only shows a message, and the method still returns true.
            return true;
        }
        /// <summary>
        /// Aggiunge o modifica un utente al DB corrente
        /// </summary>
        /// <param name="cUser">Le proprietà dell'utente condensate in una struttura</param>
        /// <param name="bIgnoreSmallNames">Vero per ignorare il controllo sulla lungezza dell'username e password; Falso altrimenti</param>
        /// <returns>eSqlSuppResult.TRUE se l'operazione è andata a buon fine; eSqlSuppResult.FALSE se nomi non adeguati per la modifica utente;
        /// eSqlSuppResult.ERROR se avviene un errore</returns>
        public static eSqlSuppResult SetUser(SgUserStructure cUser, bool bIgnoreSmallNames)
        {
            if(cUser == null) { m_csErrorStatus = "cUser is null"; return eSqlSuppResult.ERROR; }
            if(!bIgnoreSmallNames)
            {
                if(string.IsNullOrEmpty(cUser.csUserName) || string.IsNullOrEmpty(cUser.csPassword)) 
                { 
                    m_csErrorStatus = "csUsername or csPassword empty"; 
                    return eSqlSuppResult.FALSE; 
                }
                // The minimum lengths are 4 characters for the username and 6 for the password.
                // They are skipped when bIgnoreSmallNames is true.
                if(cUser.csUserName.Length < 4 || cUser.csPassword.Length < 6) 
                { 
                    m_csErrorStatus = "L'username deve avere almeno 4 caratteri e la password almeno 6 caratteri."; 
                    return eSqlSuppResult.FALSE; 
                }
            }
            string csQuery      = string.Empty;
            // Only the result of GetSHA1 is written to TblUsers, never cPassword as entered.
            string csPswd       = SgUtil.GetSHA1(cUser.csPassword);
            // nID above 0 updates that existing user. Otherwise a new row is inserted and the
            // autoincrement assigns its ID.
            if(cUser.nID > 0)
            {
                csQuery = "UPDATE TblUsers SET " + 
                    "TblUsers_csUsername='" + EscapeSqlValue(cUser.csUserName) + "', " +
                    "TblUsers_csPassword='" + csPswd + "', " + 
                    "TblUsers_nGrade=" + cUser.nGrade + " " +
                    "WHERE TblUsers_nID=" + cUser.nID + " ;";
            }
            else
            {
                csQuery = "INSERT INTO TblUsers(TblUsers_csUsername, TblUsers_csPassword, TblUsers_nGrade) VALUES(" +
                    "'" + EscapeSqlValue(cUser.csUserName) + "', " + 
                    "'" + csPswd + "', " + 
                    "'" + cUser.nGrade + "') ;";
            }
            if(!Program.GetDBLayer.ExecuteQuery(csQuery)) 
            { 
                m_csErrorStatus = Program.GetDBLayer.CsErrorStatus; 
                return eSqlSuppResult.ERROR; 
            }
            return eSqlSuppResult.TRUE;
        }
        /// <summary>
        /// Overload - Aggiunge o modifica un utente al DB corrente
        /// </summary>
        /// <param name="cUser">Le proprietà dell'utente condensate in una struttura</param>
        /// <returns>eSqlSuppResult.TRUE se l'operazione è andata a buon fine; eSqlSuppResult.FALSE se nomi non adeguati per la modifica utente;
        /// eSqlSuppResult.ERROR se avviene un errore</returns>
        public static eSqlSuppResult SetUser(SgUserStructure cUser)             { return SetUser(cUser, false); }
        /// <summary>
        /// Aggiunge un valore predefinito per l'utente
        /// </summary>
        /// <param name="csTableName">La tabella dove inserire il valore</param>
        /// <param name="csFieldName">Il campo dove inserire il valore</param>
        /// <param name="csValue">Il valore da inserire</param>
        /// <returns>Vero se l'operazione ha avuto buon fine; Falso altrimenti</returns>
        private static eSqlSuppResult AddDefaultValue(string csTableName, string csFieldName, string csValue)
        {
            if(string.IsNullOrEmpty(csTableName)) { m_csErrorStatus = "csTableName is null"; return eSqlSuppResult.ERROR; }
            if(string.IsNullOrEmpty(csFieldName)) { m_csErrorStatus = "csFieldName is null"; return eSqlSuppResult.ERROR; }

            if(!string.IsNullOrEmpty(csValue))
            {
                // Fatta l'INSERT di default popoliamo la stringa con i dati forniti
                string csQuery  = "INSERT INTO TblValues(TblValues_csTableName,TblValues_csFieldName,TblValues_csValue) ";
                    // Each call adds a new row, so calling it twice for the same field stores two
                    // default values.
                    csQuery     += "VALUES('" + csTableName + "','" + csFieldName + "','" + EscapeSqlValue(csValue) + "')";

                if(!Program.GetDBLayer.ExecuteQuery(csQuery)) 
                { 
                    m_csErrorStatus = Program.GetDBLayer.CsErrorStatus; 
                    return eSqlSuppResult.ERROR; 
                }
            }
            else
            {
                // Se il valore è nullo ritorniamo FALSE immediatamente senza impostare m_csErrorStatus
                return eSqlSuppResult.FALSE;
            }
            return eSqlSuppResult.TRUE;
        }
        /// <summary>
        /// Carica dal DB corrente la lista dei campi associati ai valori
        /// </summary>
        /// <param name="csTableName">Il nome della tabella</param>
        /// <param name="cListValue">La lista che riceverà i dati</param>
        /// <returns>Vero se l'operazione ha avuto buon fine; Falso altrimenti</returns>
        public static bool LoadValues(string csTableName, out List<SgFieldValue> cListValue)
        {
            cListValue = new List<SgFieldValue>();
            if(string.IsNullOrEmpty(csTableName)) { m_csErrorStatus = "csTableName is null"; return false; }
            if(!Program.GetDBLayer.LoadData("SELECT * FROM TblValues WHERE TblValues_csTableName='" + EscapeSqlValue(csTableName) + "' ; "))
            {
                m_csErrorStatus = Program.GetDBLayer.CsErrorStatus;
                return false;
            }
            try
            {   
                foreach (DataRow cRow in Program.GetDBLayer.DT.Rows)
                {
                    // Rows with a NULL value or NULL field name are skipped. cTag receives the
                    // field name that the value belongs to.
                    if(cRow["TblValues_csValue"] != null && cRow["TblValues_csFieldName"] != null)
                    {
                        SgFieldValue cFldVal = new SgFieldValue();
                        cFldVal.cTag = cRow["TblValues_csFieldName"].ToString();
                        cFldVal.CsValue = cRow["TblValues_csValue"].ToString();

                        cListValue.Add(cFldVal);
                    }
                }
            }
            catch (Exception cEx)   { m_csErrorStatus = cEx.Message; return false; }
            return true;
        }
        /// <summary>
        /// Esegue una query di ricerca per CAD
        /// </summary>
        /// <param name="csTable">La tabella dove effettuare la ricerca</param>
        /// <param name="cTipology">La tipologia per filtrare la ricerca</param>
        /// <param name="cControlsCollections">I controlli con i criteri di ricerca</param>
        /// <returns>Vero se l'operazione ha avuto buon fine; Falso altrimenti</returns>
        public static bool DoSearchQuery(string csTable, SgTipology cTipology, Control.ControlCollection cControlsCollections)
        {
            if(string.IsNullOrEmpty(csTable))           { m_csErrorStatus = "csTable is null"; return false; }
            if(cControlsCollections == null)            { m_csErrorStatus = "cControlsCollections is null"; return false; }
            if(cControlsCollections.Count == 0)         { m_csErrorStatus = "Il controllo non contiene elementi"; return false; }

            string csConstrain = string.Empty;
            try
            {
                // The tipology filter is applied only for a non-null tipology with ID above 0.
                // Otherwise rows of every tipology are searched.
                if (cTipology != null && cTipology.ID > 0) { csConstrain = string.Format("AND {0}_nIdTipologia={1} ", csTable, cTipology.ID); }
                else { csConstrain = string.Empty; }
            }
            catch { csConstrain = string.Empty; }

            // Rows flagged as deleted are always excluded, whatever criteria follow.
            string csQuery = string.Format("SELECT * FROM {0} WHERE {0}_IsDeleted=0 {1} ", csTable, csConstrain);
            string csOperazione     = string.Empty;
            string csCongiunzione   = string.Empty;
            string csValue          = string.Empty;

            bool bSepHasBeenSetted = false;
            // The foreach casts every control to SgTextBoxUcSQL, so the collection must hold only
            // that type. Any other control throws InvalidCastException.
            foreach(SgTextBoxUcSQL cTbUc in cControlsCollections)
            {
                // A control adds no criterion when its value is empty, its ignore box is checked
                // or it is special. If no control qualifies, no "AND (" group is opened.
                if(!string.IsNullOrEmpty(cTbUc.CsValue) && !cTbUc.m_cChkIgnore.Checked && !cTbUc.BIsSpecial)
                {
                    if (!bSepHasBeenSetted)
                    {
                        csQuery += " AND ( ";
                        bSepHasBeenSetted = true;
                    }

                    csOperazione    = cTbUc.m_cCmbOperazione.Text;
                    csValue         = cTbUc.CsValue;

                    csCongiunzione  = cTbUc.m_cCmbCongiunzione.Text;
                    csValue         = cTbUc.CsValue;

                    if (!cTbUc.BIsNumeric)
                    {
                        // Text values become a substring pattern, and "=" and "<>" turn into LIKE
                        // and NOT LIKE. Example: value ab with "=" gives F LIKE '%ab%'.
                        csValue = string.Format("'%{0}%'", EscapeSqlValue(csValue));
                        if (csOperazione == "=")            { csOperazione = "LIKE"; }
                        else if (csOperazione == "<>")      { csOperazione = "NOT LIKE"; }
                    }
                    else
                    {
                        double dNumValue;
                        // Parsing uses the invariant culture with no thousands separator, so "1.5"
                        // is accepted and "1,5" is rejected. "NaN" and "Infinity" parse but are
                        // refused explicitly. The trimmed original text goes into the query, not
                        // the parsed double.
                        if (!double.TryParse(csValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dNumValue) ||
                            double.IsNaN(dNumValue) || double.IsInfinity(dNumValue))
                        {
                            m_csErrorStatus = "Il valore '" + csValue + "' non è un numero valido.";
                            return false;
                        }
                        csValue = csValue.Trim();
                    }

                    // Each criterion is followed by its own conjunction. Example: A = 1 AND, then
                    // B > 2 OR, builds "A = 1 AND B > 2 OR".
                    csQuery += " " + cTbUc.CsTableFieldName + " " + csOperazione + " " + csValue + " " + csCongiunzione;
                }
            }
            // Only the last conjunction added can still be trailing, so it is stripped here. The
            // example above then ends in "B > 2" before the group is closed.
            if (!string.IsNullOrEmpty(csCongiunzione) && csQuery.EndsWith(csCongiunzione)) { csQuery = csQuery.Remove(csQuery.Length - csCongiunzione.Length); }
            if (bSepHasBeenSetted) { csQuery += " ) "; }

            if (!Program.GetDBLayer.LoadData(csQuery + ";"))
            {
                m_csErrorStatus = Program.GetDBLayer.CsErrorStatus;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Raddoppia gli apici di un valore da inserire tra apici in una query
        /// </summary>
        private static string EscapeSqlValue(string csValue)
        {
            // Example: O'Neil becomes O''Neil. Null is returned unchanged.
            return csValue == null ? csValue : csValue.Replace("'", "''");
        }
        // Campi di memoria
        private static string m_csErrorStatus = string.Empty;
    }
}
