using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    // Dati estesi letti e scritti nella transazione comune (AnpTransactionMng.m_ta): GetXData/SetXData
    // aprono una transazione propria (TalroVio.AnpDatabase), le versioni *Transaction usano quella gia' aperta
    public partial class AnpDatabase
    {
        /// <summary>
        /// Elenco dei tracciati letti da LoadTracciatiFromDb.
        /// </summary>
        private List<AnpTracciato> m_cTracciatiList = new List<AnpTracciato>();
        private List<AnpGroupPoints> m_cGroupPointsList = new List<AnpGroupPoints>();

        public List<AnpTracciato> Tracciati
        {
            get { return m_cTracciatiList; }
            set { m_cTracciatiList = value; }
        }

        //=====================================================================
        public bool GetXDataTransaction(ObjectId cObj, string csApp, string csKey, out string csData)
        {
            csData = "";
            if (Program.AnpDocument.DocumentDestroyed) return false;
            if (!cObj.IsValid || cObj.IsErased) return false;

            DBObject cEntity = AnpTransactionMng.m_ta.GetObject(cObj, OpenMode.ForRead);
            return GetXDataTransaction(cEntity, csApp, csKey, out csData);
        }

        //=====================================================================
        public bool GetXDataTransaction(DBObject cEntity, string csApp, string csKey, out string csData)
        {
            csData = "";
            if (cEntity == null) return false;

            ResultBuffer rb = cEntity.XData;
            if (rb == null || !RB_ExistApp(rb, csApp)) return false;
            return RB_ExistData(rb, csKey, out csData);
        }

        //=====================================================================
        public bool SetXDataTransaction(ObjectId cObj, string csApp, string csKey, String csData)
        {
            if (Program.AnpDocument.DocumentDestroyed) return false;
            if (cObj.IsNull || !cObj.IsValid || cObj.IsErased) return false;

            Transaction ta = AnpTransactionMng.m_ta;
            Database db = AnpTransactionMng.m_cCurDB ?? cObj.Database;
            DBObject cEntity = ta.GetObject(cObj, OpenMode.ForWrite);

            //...Be sure APPID data is there
            RegAppTable regAppTbl = (RegAppTable)ta.GetObject(db.RegAppTableId, OpenMode.ForRead, false);
            if (!regAppTbl.Has(csApp))
            {
                regAppTbl.UpgradeOpen();
                RegAppTableRecord regAppTblRec = new RegAppTableRecord();
                regAppTblRec.Name = csApp;
                regAppTbl.Add(regAppTblRec);
                ta.AddNewlyCreatedDBObject(regAppTblRec, true);
            }

            ResultBuffer rb = cEntity.XData;
            if (rb == null || !RB_ExistApp(rb, csApp))
            {
                //...Nessun dato dell'applicazione: nuovo buffer con l'applicazione registrata
                cEntity.XData = new ResultBuffer(new TypedValue(1001, csApp), new TypedValue(1000, csKey + "|" + csData));
            }
            else if (RB_ExistData(rb, csKey, out string csValue))
            {
                RB_ReplaceData(cEntity, rb, csKey, csData);
            }
            else
            {
                RB_AddData(rb, csKey, csData);
                cEntity.XData = rb;
            }
            return true;
        }
    }
}
