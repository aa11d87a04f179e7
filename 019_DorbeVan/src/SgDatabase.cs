using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace DorbeVan
{
    /// <summary>
    /// I dati estesi del disegno attivo: values kept as XData of an application on the drawing's objects, one
    /// 1000 entry "key|value" per key after the 1001 application name (the layout of AnDatabase in the other
    /// parts, so the drawings are read alike), and the name of the linked database kept on the ANP_DBMODEL block.
    /// </summary>
    class SgDatabase
    {
        /// <summary>The text stored under csKey in the object's XData of csAppName; false when absent.</summary>
        public bool GetXData(ObjectId cObjId, string csAppName, string csKey, out string csValue)
        {
            csValue = string.Empty;
            if (Program.Document.DocumentDestroyed || !cObjId.IsValid || cObjId.IsErased)
                return false;
            Database db = Program.Document.ActiveDatabase;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                DBObject obj = tr.GetObject(cObjId, OpenMode.ForRead);
                ResultBuffer rb = obj.GetXDataForApplication(csAppName);
                tr.Commit();
                if (rb == null) return false;
                foreach (TypedValue tv in rb)
                {
                    string s = Convert.ToString(tv.Value);
                    int p = s.IndexOf('|');
                    if (tv.TypeCode == (short)DxfCode.ExtendedDataAsciiString && p >= 0 && s.Substring(0, p) == csKey)
                    {
                        csValue = s.Substring(p + 1);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Same, for an object given by its COM ObjectID.</summary>
        public bool GetXData(long nObjectID, string csAppName, string csKey, out string csValue)
        {
            return GetXData(new ObjectId(new IntPtr(nObjectID)), csAppName, csKey, out csValue);
        }

        /// <summary>Stores the value (as text) under csKey in the object's XData of csAppName, keeping the other keys.</summary>
        public bool SetXData(ObjectId cObjId, string csAppName, string csKey, object cValue)
        {
            if (Program.Document.DocumentDestroyed || !cObjId.IsValid || cObjId.IsErased)
                return false;
            Document doc = Program.Document.ActiveDocument;
            Database db = Program.Document.ActiveDatabase;
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var regTable = (RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead);
                if (!regTable.Has(csAppName))
                {
                    regTable.UpgradeOpen();
                    var app = new RegAppTableRecord { Name = csAppName };
                    regTable.Add(app);
                    tr.AddNewlyCreatedDBObject(app, true);
                }
                DBObject obj = tr.GetObject(cObjId, OpenMode.ForWrite);
                var values = new List<TypedValue> { new TypedValue((int)DxfCode.ExtendedDataRegAppName, csAppName) };
                ResultBuffer old = obj.GetXDataForApplication(csAppName);
                if (old != null)
                {
                    foreach (TypedValue tv in old)
                    {
                        if (tv.TypeCode == (short)DxfCode.ExtendedDataRegAppName) continue;
                        if (tv.TypeCode == (short)DxfCode.ExtendedDataAsciiString && Convert.ToString(tv.Value).Split('|')[0] == csKey) continue;
                        values.Add(tv);
                    }
                }
                values.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, csKey + "|" + Convert.ToString(cValue)));
                obj.XData = new ResultBuffer(values.ToArray());
                tr.Commit();
            }
            return true;
        }

        /// <summary>Same, for an object given by its COM ObjectID.</summary>
        public bool SetXData(long nObjectID, string csAppName, string csKey, object cValue)
        {
            return SetXData(new ObjectId(new IntPtr(nObjectID)), csAppName, csKey, cValue);
        }

        /// <summary>The database file named on the drawing's ANP_DBMODEL block; false when the drawing names none.</summary>
        public bool GetDbSqlName(out string csDbName)
        {
            csDbName = string.Empty;
            if (Program.Document.DocumentDestroyed)
                return false;
            Database db = Program.Document.ActiveDatabase;
            ObjectId id = ObjectId.Null;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                if (bt.Has("ANP_DBMODEL")) id = bt["ANP_DBMODEL"];
                tr.Commit();
            }
            if (id.IsNull) return false;
            return GetXData(id, SgCommon.AppXDataName, "ANP_DBMODEL_FILENAME", out csDbName) && !string.IsNullOrEmpty(csDbName);
        }
    }
}
