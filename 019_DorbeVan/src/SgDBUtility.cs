/*
 * Helpers around the database file bound to the drawing: they map file extensions to ETypeDBMS and
 * back, filter out system tables and columns, fill a ListView with user tables, and bind a
 * database file to the drawing. State is shared through two static fields. One holds the last
 * error message, written by the validation and load methods. The other holds the selected database
 * path, which SelectDB sets and IsBind reads. IsBind drives the binding: it tries the stored path,
 * then a name saved in the drawing, and falls back to SelectDB's dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;

namespace DorbeVan
{
    public static class SgDBUtility
    {
        #region ============= GET PROPERTIES ========================================================
        /// <summary>
        /// Holds the message of the most recent failure and is never reset on success, so read it
        /// only right after a method has returned false.
        /// </summary>
        public static string CsErrorStatus { get { return m_csErrorStatus; } }
        #endregion

        #region ============= MEMBERS ================================================================
        private static string m_csErrorStatus = string.Empty;
        #endregion

        #region ============= TOOLS FUNCTIONS ========================================================

        #region -------------- GET TYPE BY FILE EXTENSION -------------------------------------------
        /// <summary>
        /// Ritorna il tipo del database dato il suo percorso
        /// </summary>
        /// <param name="csFileName">Percorso del database</param>
        public static ETypeDBMS GetTypeByFileExtension(string csFileName)
        {
            // The comparison ignores case, so "DATA.MDB" gives ACCESS; any other ending, including
            // an empty name, gives NOTHING, while a null name throws at EndsWith.
            if (csFileName.EndsWith(".mdb", StringComparison.OrdinalIgnoreCase))
            {
                return ETypeDBMS.ACCESS;
            }

            if (csFileName.EndsWith(".db3", StringComparison.OrdinalIgnoreCase))
            {
                return ETypeDBMS.SQLITE;
            }

            return ETypeDBMS.NOTHING;
        }
        #endregion

        #region -------------- GET EXTENSION BY TYPE (string)----------------------------------------
        /// <summary>
        /// Ritorna l'estensione del database dato il suo tipo
        /// </summary>
        public static string GetExtensionByType(ETypeDBMS eType)
        {
            // Inverse of GetTypeByFileExtension for the two known types: ".db3" maps to SQLITE and
            // back to ".db3", while NOTHING or any other value gives an empty string.
            switch (eType)
            {
                case ETypeDBMS.NOTHING: return "";
                case ETypeDBMS.SQLITE: return ".db3";
                case ETypeDBMS.ACCESS: return ".mdb";
            }

            return "";
        }
        #endregion

        #region -------------- GET TYPE BY TXTEDI - LOAD DLG ADINFO - LOAD DLG DATA_MODIFY --------------

        /// <summary>
        /// Controlla se la colonna è una colonna di sistema della tabella
        /// </summary>
        /// <param name="csColumn"></param>
        /// <returns>true se è una colonna di sistema</returns>
        public static bool IsSystemColumn(string csColumn, string csTable)
        {
            // A column counts as system when it is the table name plus one of five fixed suffixes,
            // compared case-sensitively; for table "Tbl", "Tbl_nID" gives true and "Tbl_Nome"
            // gives false.
            if ((csColumn == csTable + "_nID") || (csColumn == csTable + "_nIdTipologia") || (csColumn == csTable + "_nIdLocalita") ||
                (csColumn == csTable + "_nObjectHandle") || (csColumn == csTable + "_IsDeleted"))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region -------------- VARIE E LOAD TABLE ------------------------------------------------------
        /// <summary>
        /// controlla se la tabella esiste e non è di sistema
        /// </summary>
        /// <param name="csTableSelected"></param>
        public static bool IsValidTable(string csTableSelected)
        {
            //è nothing
            if (string.IsNullOrEmpty(csTableSelected))
            {
                m_csErrorStatus = "Nessuna categoria selezionata";
                return false;
            }

            /*--ESISTE?--*/
            SgSQLSupport.eSqlSuppResult suppResult = SgSQLSupport.TableExist(csTableSelected);
            // Only ERROR and FALSE reject here; every other result of TableExist is taken as the
            // table being present and goes on to the system-table check.
            switch (suppResult)
            {
                case SgSQLSupport.eSqlSuppResult.ERROR:
                    {
                        m_csErrorStatus = SgSQLSupport.CsErrorStatus;
                        return false;
                    }
                case SgSQLSupport.eSqlSuppResult.FALSE:
                    {
                        m_csErrorStatus = csTableSelected + " non è stata trovata";
                        return false;
                    }
                default:
                    {
                        /*--CONTROLLO SE LA TABELLA SELEZIONATA è DI SISTEMA--*/
                        bool bSon = ((csTableSelected != "sqlite_sequence") && (csTableSelected != "TblLocalita") &&
                                    (csTableSelected != "TblMappa") && (csTableSelected != "TblTipologia") &&
                                    (csTableSelected != "TblUsers") && (csTableSelected != "TblValues"));
                        // bSon is true only when the name differs from all six reserved names; the
                        // checks are case-sensitive, so "TblUsers" is rejected while "tblusers"
                        // passes.
                        if (!(bSon))
                        {
                            m_csErrorStatus = csTableSelected + " è una tabella di sistema.";
                            return false;
                        }

                        break;
                    }
            }

            return true;
        }

        /// <summary>
        /// Carica tutte le tabelle valide della base dati
        /// </summary>
        /// <param name="cListView"></param>
        public static bool LoadTables(ListView cListView)
        {
            if (cListView == null)
            {
                m_csErrorStatus = "cListView is null";
                return false;
            }

            // The list is cleared before the query, so a failed GetTables leaves it empty rather
            // than showing earlier tables.
            cListView.Items.Clear();

            /*--CARICA LE TABELLE--*/
            List<string> cListTables = null;
            if (!Program.GetDBLayer.GetTables(out cListTables))
            {
                m_csErrorStatus = Program.GetDBMng.CsLastError;
                return false;
            }

            /*--INSERISCE SOLO LE TABELLE VALIDE, EVITA L'INSERIMENTO DI TABELLE PROHIBITE--*/
            foreach (string csTable in cListTables)
            {
                // IsValidTable queries each table's existence again and writes m_csErrorStatus for
                // every rejected one, so after a true return CsErrorStatus may still hold the
                // message of the last skipped table.
                if (IsValidTable(csTable))
                {
                    cListView.Items.Add(csTable);
                }
            }

            return true;
        }
        #endregion

        #region -------------- SELECT DB -------------------------------------------------
        /// <summary>
        /// Permette all'utente di selezionare il database da utilizzare, tramite l'apposita interfaccia,
        /// e assegna un nuovo block contenente il nome del db
        /// </summary>
        public static bool SelectDB()
        {
            SgDatabaseSelectDlg cDlg = new SgDatabaseSelectDlg();
            cDlg.ShowDialog();
            // The dialog is judged only by its error status and by the chosen path existing on
            // disk; both an empty error and an existing file are needed to continue.
            if (!(string.IsNullOrEmpty(cDlg.CsErrorStatus)) || !System.IO.File.Exists(cDlg.CsDbFilePath))
            {
                return false;
            }

            //assegna il path del database da utilizzare 
            CsGetDBSelected = cDlg.CsDbFilePath;
            
            /*--CREA IL BLOCK--*/
            ObjectId nMapID = ObjectId.Null;
            // The path is already stored at this point, so the method returns true even when
            // CreateBlock fails and no XData is written.
            if (SgBlockMng.CreateBlock("ANP_DBMODEL", out nMapID))
            {
                /*--ASSEGNA IL NOME DEL DATABASE--*/
                Program.Document.Database.SetXData(nMapID, SgCommon.AppXDataName, "ANP_DBMODEL_FILENAME", CsGetDBSelected);
            }

            return true;
        }


        #endregion
        
        #region -------------- IS VALID (X-DATA AP NAME) ----------------------------------------------
        public static bool IsBind()
        {
            // The stored path is tried first; only when it is empty or LinkAndConnect fails does
            // the method look for a database name saved in the drawing and, if none is found, ask
            // the user through SelectDB.
            if (string.IsNullOrEmpty(CsGetDBSelected) || !Program.GetDBMng.LinkAndConnect(CsGetDBSelected))
            {
                string csDbName = string.Empty;
                bool bResult = Program.Document.Database.GetDbSqlName(out csDbName);
                if (!bResult)
                {
                    if (!SelectDB())
                    {
                        return false;
                    }
                }
                else
                { //lo trova ma il file non esiste
                    // A name found in the drawing but missing on disk is reported and replaced by
                    // a new selection; when that file exists, the method returns true without
                    // changing CsGetDBSelected.
                    if(!File.Exists(csDbName))
                    {
                        MessageBox.Show("Attenzione, il file: " + csDbName + " non è stato trovato.\n\nE' necessario eseguire un nuovo Binding.");
                        if (!SelectDB())
                        {
                            return false;
                        }
                    }
                }
                
            }

            return true;
        }

        /// <summary>
        /// Same flow as IsBind(); bWasBinded is true only when the stored path connected straight
        /// away, and false whenever the fallback ran, even if a database was then selected.
        /// </summary>
        public static bool IsBind(out bool bWasBinded)
        {
            if (string.IsNullOrEmpty(CsGetDBSelected) || !Program.GetDBMng.LinkAndConnect(CsGetDBSelected))
            {
                bWasBinded = false;

                string csDbName = string.Empty;
                bool bResult = Program.Document.Database.GetDbSqlName(out csDbName);
                if (!bResult)
                {
                    if (!SelectDB())
                    {
                        return false;
                    }
                }
                else
                { //lo trova ma il file non esiste
                    if (!File.Exists(csDbName))
                    {
                        MessageBox.Show("Attenzione, il file: " + csDbName + " non è stato trovato.\n\nE' necessario eseguire un nuovo Binding.");
                        if (!SelectDB())
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                bWasBinded = true;
            }

            return true;
        }

        #endregion
        #endregion

        #region ============= GET PUBLIC PROPERTIES =================================================
        private static string m_csGetDBSelected = string.Empty;
        /// <summary>
        /// Path of the database file chosen in SelectDB; IsBind treats an empty value as not bound.
        /// </summary>
        public static string CsGetDBSelected
        {
            get
            {
                return m_csGetDBSelected;
            }

            set
            {
                m_csGetDBSelected = value;
            }
        }
        #endregion
    }//chiude la classe
}
