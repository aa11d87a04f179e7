using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public partial class AnpPromptMng
    {
        /// <summary>
        /// Valori di sessione (non salvati nel disegno) letti e scritti da GetDic*/SetDic*.
        /// </summary>
        public static Dictionary<string, object> MainDic = new Dictionary<string, object>();

        public static bool GetDicInt(string str, out int nVal)
        {
            nVal = 0;
            if (MainDic.TryGetValue(str, out object val) && val is int)
            {
                nVal = (int)val;
                return true;
            }
            return false;
        }

        public static void SetDicInt(string str, int nVal)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }
            MainDic[str] = nVal;
        }

        /// <summary>
        /// Salva csVarValue come Xrecord (testo, codice 1) sotto csVarName nel dizionario degli oggetti
        /// con nome del disegno attivo, sostituendo il valore precedente. Apre e conferma la propria transazione.
        /// </summary>
        public static void WriteToDbDictionary(string csVarName, string csVarValue)
        {
            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;
                using (doc.LockDocument())
                {
                    Database dataBase = doc.Database;
                    using (Transaction ta = dataBase.TransactionManager.StartTransaction())
                    {
                        DBDictionary namedObjDict = (DBDictionary)ta.GetObject(dataBase.NamedObjectsDictionaryId, OpenMode.ForWrite);
                        if (namedObjDict.Contains(csVarName))
                        {
                            namedObjDict.Remove(namedObjDict.GetAt(csVarName));
                        }
                        Xrecord xrec = new Xrecord();
                        xrec.Data = new ResultBuffer(new TypedValue(1, csVarValue ?? string.Empty));
                        namedObjDict.SetAt(csVarName, xrec);
                        ta.AddNewlyCreatedDBObject(xrec, true);
                        ta.Commit();
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception exc)
            {
                EditorWriteMessage(exc.ToString());
            }
        }

        /// <summary>
        /// Toglie la chiave csVarName dal dizionario degli oggetti con nome; false se non c'era.
        /// </summary>
        public static bool DeleteFromDbDictionary(string csVarName)
        {
            try
            {
                Document doc = Program.AnpDocument.ActiveDocument;
                using (doc.LockDocument())
                {
                    Database dataBase = doc.Database;
                    using (Transaction ta = dataBase.TransactionManager.StartTransaction())
                    {
                        DBDictionary namedObjDict = (DBDictionary)ta.GetObject(dataBase.NamedObjectsDictionaryId, OpenMode.ForWrite);
                        if (!namedObjDict.Contains(csVarName))
                            return false;
                        ObjectId cObjId = namedObjDict.GetAt(csVarName);
                        namedObjDict.Remove(cObjId);
                        DBObject cObj = ta.GetObject(cObjId, OpenMode.ForWrite);
                        if (!cObj.IsErased)
                            cObj.Erase();
                        ta.Commit();
                        return true;
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception exc)
            {
                EditorWriteMessage(exc.ToString());
                return false;
            }
        }

        /// <summary>
        /// Lettore del dizionario del disegno: reader[chiave, valore se manca].
        /// </summary>
        public class AnpDbDictionaryReader
        {
            public string this[string csVarName, string csDefault]
            {
                get
                {
                    string csValue = string.Empty;
                    return ReadFromDbDictionary(csVarName, ref csValue) ? csValue : csDefault;
                }
            }
        }

        public static AnpDbDictionaryReader GetReadToDbDictionary()
        {
            return new AnpDbDictionaryReader();
        }

        /// <summary>
        /// Scrive nel dizionario, sotto "CURRENT_SRS_INFO" + codice, il WKT del sistema di riferimento del codice EPSG.
        /// </summary>
        public static bool WriteSRSToDbDictionaryByUtm(string csEPSGCode)
        {
            if (!GetSRSInfoByUtm(csEPSGCode, out string csPrj, false))
                return false;
            WriteToDbDictionary("CURRENT_SRS_INFO" + csEPSGCode, csPrj);
            return true;
        }
    }
}

namespace ZenriTra.Layers
{
    /// <summary>
    /// Layer dei rilievi termografici (InfraPRO): il nome del layer è il nome del valore (nameof).
    /// </summary>
    public enum Layers
    {
        ANP_IR_GRID,
        ANP_IR_ZONE,
        ANP_IR_TEMP,
        ANP_IR_TEMP_MID,
        ANP_IR_TEMP_MEASURE,
        ANP_IR_HOTSPOT,
        ANP_IR_MEASURE
    }
}
