using System;
using System.Collections.Generic;
using System.Data;

namespace DorbeVan
{
    /// <summary>Tipo di database: SQLite (.db3) or Access (.mdb).</summary>
    public enum ETypeDBMS { NOTHING, SQLITE, ACCESS }

    /// <summary>Lo strato comune dei gestori di database (SgSQLiteMngr, SgAccessMngr).</summary>
    public interface IDBWrapper
    {
        string CsErrorStatus { get; }
        DataSet DS { get; set; }
        DataTable DT { get; set; }
        ETypeDBMS EDbType { get; }

        uint CountRows();
        void DisconnectIfOpened();
        bool ConnectTo(string csDBPath);
        bool ExecuteQuery(string csQuery);
        bool ExecuteTipologyQuery(SgTipology cTipology);
        bool ExecuteFieldQuery(string csTableName, List<SgField> cFldList, bool bModify);
        bool GetTables(out List<string> cTables);
        bool GetColumnsFromTable(string csTableName, out List<DataColumn> cColumns);
        bool GetColumnsFromLastQuery(out List<DataColumn> cColumns);
        bool LoadData(string csCommand);
    }

    /// <summary>Un'entità che si scrive come KML.</summary>
    public interface IKMLEntEquiv
    {
        string GetKmlEquivString();
    }
}
