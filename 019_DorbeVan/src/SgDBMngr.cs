/*
 * Keeps the current database path and engine type, and routes calls to one of two wrappers it
 * owns, SQLite or Access. LinkToDB takes the type from the file extension and stores the path.
 * TestConnection then asks the wrapper chosen by GetDBLayer to connect, so LinkToDB must run
 * first. The name helpers add the extension of the current or a given type to shared base names.
 * RestoreMngr puts the manager back in its starting Access state with new wrappers.
 */
using System;

namespace DorbeVan
{
    public class SgDBMngr
    {
        //Implementazioni IDB,IDBDataReader,....
        private String m_csPathToDb = String.Empty;
        /// <summary>
        /// Starts as ACCESS, so before any link GetDBLayer returns the Access wrapper and the name
        /// helpers use the Access extension.
        /// </summary>
        private ETypeDBMS m_eTypeDBMS = ETypeDBMS.ACCESS;

        private SgSQLiteMngr m_cSqliteMngr = null;
        private SgAccessMngr m_cAccessMngr = null;

        public String CsPathToDb
        {
            get { return m_csPathToDb; }
        }

        public String CsExt
        {
            get { return SgDBUtility.GetExtensionByType(m_eTypeDBMS); }
        }

        public ETypeDBMS ETypeDBMS
        {
            get { return m_eTypeDBMS; }
        }


        public String CsLastError       //Recuperimao l'errore della classe generando un certo tipo di database
        {
            get { return GetDBLayer.CsErrorStatus; }
        }

        /// <summary>
        /// The wrapper is chosen by the current type; NOTHING and any value not listed give null.
        /// </summary>
        public IDBWrapper GetDBLayer
        {
            get
            {
                switch (ETypeDBMS)
                {
                    case ETypeDBMS.NOTHING:
                        return null; //Non implementato
                    case ETypeDBMS.SQLITE:
                        return m_cSqliteMngr;
                    case ETypeDBMS.ACCESS:
                        return m_cAccessMngr;
                    default:
                        return null;
                }
            }
        }

        public string GetSystemDatabase
        {
            get { return SgCommon.SystemDatabase + SgDBUtility.GetExtensionByType(m_eTypeDBMS); }
        }

        public string GetDemoDatabase
        {
            get { return SgCommon.DbDemo + SgDBUtility.GetExtensionByType(m_eTypeDBMS); }
        }

        public SgDBMngr()
        {
            m_cSqliteMngr = new SgSQLiteMngr();
            m_cAccessMngr = new SgAccessMngr();
        }

        public string GetSystemDatabaseByType(ETypeDBMS eType)
        {
            return SgCommon.SystemDatabase + SgDBUtility.GetExtensionByType(eType);
        }


        public string GetDemoDatabaseByType(ETypeDBMS eType)
        {
            return SgCommon.DbDemo + SgDBUtility.GetExtensionByType(eType);
        }

        /// <summary>
        /// Permette di avviare il link al DB
        /// </summary>
        /// <param name="csPathToDb">Path al DB</param>
        /// <returns>True se il tipo di database è riconosciuto, false altrimenti</returns>
        public bool LinkToDB(String csPathToDb)
        {
            // The type is stored before the check, so a rejected path leaves the type at NOTHING
            // while the path from an earlier successful link is kept.
            m_eTypeDBMS = SgDBUtility.GetTypeByFileExtension(csPathToDb);

            if (m_eTypeDBMS == ETypeDBMS.NOTHING)
                return false;

            m_csPathToDb = csPathToDb;

            return true;
        }


        public bool LinkAndConnect(String csPathToDb)
        {
            // The && stops early, so no connection is tried when the extension is not recognised.
            if (LinkToDB(csPathToDb) == true && TestConnection() == true)
                return true;

            return false;
        }

        public bool TestConnection()
        {
            // An empty path means no LinkToDB has succeeded since construction or RestoreMngr, so
            // this returns false without touching a wrapper.
            if (String.IsNullOrEmpty(m_csPathToDb))
                return false;

            return GetDBLayer.ConnectTo(m_csPathToDb);
        }

        public void RestoreMngr()
        {
            m_eTypeDBMS = ETypeDBMS.ACCESS;
            m_csPathToDb = String.Empty;
                 
            m_cAccessMngr = null;
            m_cSqliteMngr = null;

            // Both references are cleared before the collection runs, so the old wrappers can be
            // collected before their replacements are created.
            GC.Collect();

            m_cAccessMngr = new SgAccessMngr();
            m_cSqliteMngr = new SgSQLiteMngr();
        }

    }
}
