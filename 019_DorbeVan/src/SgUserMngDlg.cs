/*
 * Dialog for creating a user or editing one, where the constructor arguments decide which fields
 * are editable and what is preloaded. An ID of zero means a new registration; otherwise the access
 * mode chooses between the session's data and a passed user record. Saving runs Validate to build
 * an SgUserStructure from the fields and hands it to SgSQLSupport.SetUser, closing only when that
 * reports TRUE.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Data.Sqlite;

namespace DorbeVan
{
    public partial class SgUserMngDlg : SgBaseDlg
    {
        #region ENUMERAZIONI
        /// <summary>
        /// NORMAL_USER loads the session's data with only the password boxes editable; ADMIN_USER
        /// loads the session's data with the grade locked but the username editable; ADMIN_MODE
        /// loads the record passed to the constructor with every field editable.
        /// </summary>
        public enum eAccess
        {
            NORMAL_USER = 0,
            ADMIN_USER,
            ADMIN_MODE
        }
        #endregion

        #region MEMBRI
        /// <summary>
        /// Copied into the saved record as nID, where zero marks a new user.
        /// </summary>
        private uint m_nID;
        private eAccess m_eState;
        #endregion

        #region COSTRUTTORI
        public SgUserMngDlg(uint nID, eAccess eSTATE, SgUserStructure cUserToModify)
        {
            m_nID = nID;
            m_eState = eSTATE;

            InitializeComponent();

            /*--NUOVO USER REGISTRAZIONE--*/
            if (m_nID == 0)
            {
                // The first privilege entry is the default for a new user, and eSTATE is not
                // consulted in this case.
                m_cCmbPrivilegi.SelectedIndex = 0;
                m_cTxtUsername.Focus();
                return;
            }

            /*--MODIFICA DI UN ALTRO UTENTE--*/
            m_cLbPassword.Text = "NUOVA password";
            m_cLblConfirmPass.Text = "Conferma NUOVA password";

            switch (eSTATE)
            {
                case eAccess.NORMAL_USER:
                    {
                        /*--MODIFICA PASSWORD--*/
                        m_cCmbPrivilegi.Enabled = false;
                        m_cTxtUsername.ReadOnly = true;

                        LoadSessionData();

                        break;
                    }
                case eAccess.ADMIN_USER:
                    {
                        m_cCmbPrivilegi.Enabled = false;
                        LoadSessionData();
                        break;
                    }
                case eAccess.ADMIN_MODE:
                    {
                        if (!LoadStructureData(cUserToModify))
                        {
                            // Disabling the whole form prevents saving when no record could be
                            // loaded.
                            System.Windows.Forms.MessageBox.Show("cUserToModify is null");
                            Enabled = false;
                            return;
                        }
                        break;
                    }
                default:
                    {
                        // Reached only by a value cast outside the three defined members.
                        System.Windows.Forms.MessageBox.Show("Error eSTATE not defined.");
                        Enabled = false;
                        return;
                    }
            }//switch
        }
        #endregion

        #region INIZIALIZZAZIONE DATI
        private void LoadSessionData()
        {
            m_cTxtUsername.Text = SgSessionMng.CsUsername;
            // The grade is used directly as a combo index, so it must lie between 0 and 3 to match
            // the four privilege entries; a value outside that range throws.
            m_cCmbPrivilegi.SelectedIndex = (int)SgSessionMng.EDefGrade;
        }
        private bool LoadStructureData(SgUserStructure cUser)
        {
            if(cUser == null)
            {
                return false;
            }

            m_cTxtUsername.Text = cUser.csUserName;
            m_cCmbPrivilegi.SelectedIndex = (int)cUser.nGrade;
            return true;
        }
        #endregion

        #region VALIDAZIONE
        /// <summary>
        /// Checks run in order and stop at the first failure: username at least 4 characters,
        /// password at least 6 (the boxes cap it at 20), then both password boxes equal. For
        /// example, "abc" fails on the username before the password is checked, and a password is
        /// required in every mode, edits included.
        /// </summary>
        private bool Validate(out string csError, out SgUserStructure cUser)
        {
            csError = string.Empty;
            cUser = null;

            string csUsername = m_cTxtUsername.Text;
            string csPassword = m_cTxtPassword.Text;
            string csConfirmPassword = m_cTxtConfirmPass.Text;

            /*--USERNAME VALIDATION--*/
            if (csUsername.Length < 4)
            {
                csError = "L'Username deve avere almeno 4 caratteri.";
                return false;
            }

            /*--PASSWORD E CONFERMA PASSWORD VALIDATION--*/
            if (csPassword.Length < 6)
            {
                csError = "La password devee avere almeno 6 caratteri.";
                return false;
            }
            if (csPassword != csConfirmPassword)
            {
                csError = "Le password non corrispondono";
                return false;
            }

            /*--PERMESSI E PRIVILEGI--*/
            uint nGrade = (uint)m_cCmbPrivilegi.SelectedIndex;


            /*--ASSEGNAZIONE STRUTTURA CON I RELATIVI DATI DELL'UTENTE*/
            cUser = new SgUserStructure();
            cUser.csUserName = csUsername;
            cUser.csPassword = csPassword;
            cUser.nID = m_nID;
            // The grade is the combo position, from 0 for read-only up to 3 for full
            // administration.
            cUser.nGrade = nGrade;

            return true;
        }
        #endregion

        #region EVENTI CONTROLLO O DIALOG

        private void SgUserMngDlg_Load(object sender, EventArgs e)
        {
            
        }

        private void m_cBtnSave_Click(object sender, EventArgs e)
        {
            string csError = string.Empty;
            SgUserStructure cUser;

            /*--IMMISSIONI DI DATI CORRETTE?*/
            if (!Validate(out csError, out cUser))
            {
                MessageBox.Show(csError);
                return;
            }

            /*--INSERISCE O MODIFICA I DATI ALL'INTERNO DELLA BASE DATI*/
            SgSQLSupport.eSqlSuppResult eResult =  SgSQLSupport.SetUser(cUser);
            // Any result other than TRUE keeps the dialog open and shows SgSQLSupport's message.
            if (eResult != SgSQLSupport.eSqlSuppResult.TRUE)
            {
                MessageBox.Show(SgSQLSupport.CsErrorStatus);
                return;
            }

            Close();
        }
        #endregion
    }
}
