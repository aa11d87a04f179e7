/*
 * Keeps the current user's id, grade, name and password in static fields shared by the whole
 * application, and decides whether that grade allows an action. GetUserFrom and GetAdministrator
 * run queries on TblUsers through Program.GetDBLayer and read the result from its DT table after
 * LoadData succeeds. CheckAccess calls GetAdministrator first, so an admin row exists before
 * grades are compared. It then opens the password dialog when the grade is too low. Disconnect
 * asks for confirmation and then puts the fields back to their starting values.
 */
using System;
using System.Data;
using Microsoft.Data.Sqlite;
using System.Windows.Forms;

namespace DorbeVan
{
    /// <summary>
    /// This Class is used to maintain some session informations.
    /// </summary>
    public static class SgSessionMng
    {
        /// <summary>
        /// Values are ordered by rights, because CheckAccess compares them as integers: with
        /// CAN_EDIT (1) set, a request for CAN_MODIFY (2) fails the check.
        /// </summary>
        public enum eGrade 
        { 
            ONLY_VIEW = 0, 
            CAN_EDIT = 1,
            CAN_MODIFY = 2,
            CAN_ADMIN = 3
        }
       
        /// <summary>
        /// Return the grade
        /// </summary>
        public static eGrade EDefGrade { get { return SgSessionMng.m_eDefGrade; } }


        /// <summary>
        /// Return the current user
        /// </summary>
        public static uint nIDCurrentUser { get { return SgSessionMng.m_nIDCurrUser; } }

        /// <summary>
        /// Return current user name
        /// </summary>
        public static string CsUsername { get { return SgSessionMng.m_csUsername; } set { SgSessionMng.m_csUsername = value; } }

        /// <summary>
        /// Return current user passowrd
        /// </summary>
        public static string CsPassword { get { return SgSessionMng.m_csPassword; } set { SgSessionMng.m_csPassword = value; } }

        private static bool m_bQuestion = false;
        /// <summary>
        /// The grade in effect before any login and after Disconnect, so requests for ONLY_VIEW or
        /// CAN_EDIT pass without a password.
        /// </summary>
        private static eGrade m_eDefGrade = eGrade.CAN_EDIT;
        /// <summary>
        /// Zero means no user is logged in; Disconnect and GetUserFrom treat it that way.
        /// </summary>
        private static uint m_nIDCurrUser = 0;
        private static string m_csUsername = string.Empty;
        private static string m_csPassword = string.Empty;
        
        public static uint GetUserFrom(string csUserName, string csPass)
        {
            // The stored column is compared with the SHA1 of the typed password, and single quotes
            // are doubled so each value stays inside its SQL string literal.
            string csSHAPass = SgUtil.GetSHA1(csPass);
            string csSafeUserName = (csUserName ?? string.Empty).Replace("'", "''");
            string csSafePass = (csSHAPass ?? string.Empty).Replace("'", "''");

            if (Program.GetDBLayer.LoadData("SELECT DISTINCT * FROM TblUsers WHERE TblUsers_csUsername='" + csSafeUserName + "' AND TblUsers_csPassword='" + csSafePass + "' ; "))
            {
                // Only the first matching row fills the session; break ends the loop.
                foreach (DataRow cRow in Program.GetDBLayer.DT.Rows)
                {
                    if (cRow["TblUsers_nID"] != null)
                    {
                        m_nIDCurrUser = Convert.ToUInt32(cRow["TblUsers_nID"]);
                    }
                    if (cRow["TblUsers_nGrade"] != null)
                    {
                        m_eDefGrade = (eGrade)Convert.ToInt32(cRow["TblUsers_nGrade"]);
                    }

                    m_csUsername = csUserName;
                    // The session keeps the password as typed, not its hash.
                    m_csPassword = csPass;

                    break;
                }

                // Returns 0 when nothing matched, leaving the earlier session fields unchanged.
                return Program.GetDBLayer.DT.Rows.Count > 0 ? m_nIDCurrUser : 0;
            }
            else
            {
                return 0;
            }
        }

        public static bool GetAdministrator(bool bAssignSession)
        {
            bool bRead = false;

            // Every admin row is loaded, but only the first one is read below.
            if (Program.GetDBLayer.LoadData("SELECT * FROM TblUsers WHERE TblUsers_nGrade=" + (uint)eGrade.CAN_ADMIN))
            {
                string csUserName = string.Empty;
                string csPassword = string.Empty;
                uint nIdUtente = 0;

                if (Program.GetDBLayer.DT.Rows.Count > 0)
                {
                    foreach (DataRow cRow in Program.GetDBLayer.DT.Rows)
                    {
                        if (cRow["TblUsers_csUserName"] != null) { csUserName = cRow["TblUsers_csUserName"].ToString(); }
                        if (cRow["TblUsers_csPassword"] != null) { csPassword = cRow["TblUsers_csPassword"].ToString(); }
                        if (cRow["TblUsers_nID"] != null) { nIdUtente = Convert.ToUInt32(cRow["TblUsers_nID"]); }
                        // With false, the row only proves an admin exists and the session is left
                        // alone.
                        if (bAssignSession)
                        {
                            m_csUsername = csUserName;
                            m_csPassword = csPassword;
                            m_nIDCurrUser = nIdUtente;
                            m_eDefGrade = SgSessionMng.eGrade.CAN_ADMIN;
                        }
                        bRead = true;
                        break;
                    }
                }
                else
                {
                   // When no admin exists, SetUser is asked to store an "admin" user with an empty
                   // password. bRead stays false, so this call still returns false.
                   SgUserStructure user = new SgUserStructure(0, "admin", "", (uint) SgSessionMng.eGrade.CAN_ADMIN);
                   SgSQLSupport.eSqlSuppResult eRes =  SgSQLSupport.SetUser(user, true);
                   if ( eRes != SgSQLSupport.eSqlSuppResult.TRUE)
                   {
                       System.Windows.Forms.MessageBox.Show(SgSQLSupport.CsErrorStatus);
                   }
                }
            }
            else
            {
                // LoadData failed, so the status text kept by SgSQLSupport is shown.
                System.Windows.Forms.MessageBox.Show(SgSQLSupport.CsErrorStatus);
            }

            return bRead;
        }

        public static bool CheckAccess(SgSessionMng.eGrade eGrade)
        {
            bool bResult = false;

            // If the system return false I assing the user (access only if he could be read)
            if (!SgSessionMng.GetAdministrator(false))
            {
                // The first call returned false when no admin row existed and it created one. This
                // second call reads that row and makes the session admin, so access is granted
                // whatever grade was asked for.
                bResult = SgSessionMng.GetAdministrator(true);
            }
            else
            {
                if ((int)SgSessionMng.EDefGrade < (int)eGrade)
                {
                    SgPasswdDlg cDlg = new SgPasswdDlg();
                    cDlg.ShowDialog();

                    // The grade is read again after the dialog closes, so access depends on what
                    // the session holds at that point.
                    if (cDlg.BLogged && (int)SgSessionMng.EDefGrade >= (int)eGrade)
                    {
                        bResult = true;
                    }
                }
                else
                {
                    bResult = true;
                }
            }

            return bResult;
        }

        public static void Disconnect()
        {
            // Only an active session (id above 0) can be closed. Answering No leaves every field
            // as it was.
            if (m_nIDCurrUser > 0)
            {
                DialogResult csResult = MessageBox.Show("Chiudere la sessione per l'utente: " + CsUsername, "Domanda",
                                                            MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (csResult == DialogResult.Yes)
                {
                    m_csUsername = string.Empty;
                    m_csPassword = string.Empty;
                    m_eDefGrade = SgSessionMng.eGrade.CAN_EDIT;
                    m_nIDCurrUser = 0;

                    return;
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Nessuna sessione attiva.");
            }
        }
    }

    /// <summary>
    /// Plain data holder for one TblUsers row. nGrade carries an eGrade value as a uint, as built
    /// in GetAdministrator.
    /// </summary>
    public class SgUserStructure
    {
        public uint nID;
        public string csUserName;
        public string csPassword;
        public uint nGrade;

        public SgUserStructure()
        {
            ;
        }

        public SgUserStructure(uint nid, string csusername, string cspassword, uint ngrade)
        {
            this.nID = nid;
            this.csUserName = csusername;
            this.csPassword = cspassword;
            this.nGrade = ngrade;
        }
    }
}
