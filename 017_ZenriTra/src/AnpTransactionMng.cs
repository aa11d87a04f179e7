using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    //Transazione corrente condivisa dai metodi "OneTr": documento, database, tabella dei blocchi e spazio modello
    public static class AnpTransactionMng
    {
        public static Document m_cDoc = null;
        public static Database m_cCurDB = null;
        public static Transaction m_ta = null;
        public static BlockTable m_cBlockTable = null;
        public static BlockTableRecord m_btr = null;
        public static readonly OpenMode m_aOpenMode_Read = OpenMode.ForRead;
        public static readonly OpenMode m_aOpenMode_Write = OpenMode.ForWrite;

        private static DocumentLock m_cLock = null;

        //Apre la transazione sul documento attivo (documento bloccato fino a Stop/Rollback)
        public static void StartTransaction()
        {
            m_cDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            m_cCurDB = m_cDoc.Database;
            m_cLock = m_cDoc.LockDocument();
            m_ta = m_cCurDB.TransactionManager.StartTransaction();
            m_cBlockTable = (BlockTable)m_ta.GetObject(m_cCurDB.BlockTableId, OpenMode.ForRead);
            m_btr = (BlockTableRecord)m_ta.GetObject(m_cBlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
        }

        //Conferma e chiude la transazione corrente
        public static void StopTransaction()
        {
            if (m_ta != null)
            {
                m_ta.Commit();
            }
            Close();
        }

        //Annulla e chiude la transazione corrente
        public static void RollbackTransaction()
        {
            if (m_ta != null)
            {
                m_ta.Abort();
            }
            Close();
        }

        //Aggiunge allo spazio modello, in una sola transazione, le entita' create fuori dal database
        public static void PublishTransaction(List<Entity> cEntities)
        {
            StartTransaction();
            try
            {
                foreach (Entity cEntity in cEntities)
                {
                    m_btr.AppendEntity(cEntity);
                    m_ta.AddNewlyCreatedDBObject(cEntity, true);
                }
                StopTransaction();
            }
            catch
            {
                RollbackTransaction();
                throw;
            }
        }

        private static void Close()
        {
            if (m_ta != null)
            {
                m_ta.Dispose();
            }
            if (m_cLock != null)
            {
                m_cLock.Dispose();
            }
            m_ta = null;
            m_cLock = null;
            m_btr = null;
            m_cBlockTable = null;
        }
    }
}
