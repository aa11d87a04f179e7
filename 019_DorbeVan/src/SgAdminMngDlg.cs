/*
 * Administration dialog whose buttons open the category list, switch the database, create a user
 * or edit the logged-in user's profile. Most handlers check the session grade through
 * SgSessionMng.CheckAccess and show the DisplayErrorLogin warning on refusal. They then call
 * GetCurrentUser so the group box matches the session state. After the category dialog closes, or
 * after a new database is linked, the main palette reloads its tables so it reflects the current
 * database.
 */
using System;
using System.Windows.Forms;

namespace DorbeVan
{
    public class SgAdminMngDlg : SgBaseDlg
    {
        /// <summary>
        /// Builds the layout. The Close button carries DialogResult.Cancel, so it ends a modal
        /// ShowDialog without needing a click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_cTxtCategoryCaption = new System.Windows.Forms.Label();
            this.m_cBtnNewUser = new System.Windows.Forms.Button();
            this.m_cBtnModifyUser = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.m_btnDbSelect = new System.Windows.Forms.Button();
            this.m_cBtnCategories = new System.Windows.Forms.Button();
            this.m_cBtnDisconnect = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_cBtnGestUtenti = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_cTxtCategoryCaption
            // 
            this.m_cTxtCategoryCaption.AutoSize = true;
            this.m_cTxtCategoryCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cTxtCategoryCaption.Location = new System.Drawing.Point(12, 9);
            this.m_cTxtCategoryCaption.Name = "m_cTxtCategoryCaption";
            this.m_cTxtCategoryCaption.Size = new System.Drawing.Size(190, 24);
            this.m_cTxtCategoryCaption.TabIndex = 1;
            this.m_cTxtCategoryCaption.Text = "Gestione di DorbeVan";
            // 
            // m_cBtnNewUser
            // 
            this.m_cBtnNewUser.Location = new System.Drawing.Point(177, 125);
            this.m_cBtnNewUser.Name = "m_cBtnNewUser";
            this.m_cBtnNewUser.Size = new System.Drawing.Size(190, 27);
            this.m_cBtnNewUser.TabIndex = 1;
            this.m_cBtnNewUser.Text = "Nuovo utente";
            this.m_cBtnNewUser.UseVisualStyleBackColor = true;
            this.m_cBtnNewUser.Click += new System.EventHandler(this.m_cBtnNewUser_Click);
            // 
            // m_cBtnModifyUser
            // 
            this.m_cBtnModifyUser.Location = new System.Drawing.Point(6, 30);
            this.m_cBtnModifyUser.Name = "m_cBtnModifyUser";
            this.m_cBtnModifyUser.Size = new System.Drawing.Size(147, 27);
            this.m_cBtnModifyUser.TabIndex = 2;
            this.m_cBtnModifyUser.Text = "Modifica profilo";
            this.m_cBtnModifyUser.UseVisualStyleBackColor = true;
            this.m_cBtnModifyUser.Click += new System.EventHandler(this.m_cBtnModifyUser_Click);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(280, 226);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(87, 27);
            this.button2.TabIndex = 4;
            this.button2.Text = "Chiudi";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // m_btnDbSelect
            // 
            this.m_btnDbSelect.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_btnDbSelect.Location = new System.Drawing.Point(177, 92);
            this.m_btnDbSelect.Name = "m_btnDbSelect";
            this.m_btnDbSelect.Size = new System.Drawing.Size(190, 27);
            this.m_btnDbSelect.TabIndex = 5;
            this.m_btnDbSelect.Text = "Seleziona Database";
            this.m_btnDbSelect.UseVisualStyleBackColor = true;
            this.m_btnDbSelect.Click += new System.EventHandler(this.m_btnDbSelect_Click);
            // 
            // m_cBtnCategories
            // 
            this.m_cBtnCategories.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_cBtnCategories.Location = new System.Drawing.Point(177, 58);
            this.m_cBtnCategories.Name = "m_cBtnCategories";
            this.m_cBtnCategories.Size = new System.Drawing.Size(190, 27);
            this.m_cBtnCategories.TabIndex = 6;
            this.m_cBtnCategories.Text = "Gestione categorie";
            this.m_cBtnCategories.UseVisualStyleBackColor = true;
            this.m_cBtnCategories.Click += new System.EventHandler(this.m_cBtnCategories_Click);
            // 
            // m_cBtnDisconnect
            // 
            this.m_cBtnDisconnect.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_cBtnDisconnect.Location = new System.Drawing.Point(6, 63);
            this.m_cBtnDisconnect.Name = "m_cBtnDisconnect";
            this.m_cBtnDisconnect.Size = new System.Drawing.Size(147, 27);
            this.m_cBtnDisconnect.TabIndex = 7;
            this.m_cBtnDisconnect.Text = "Disconnetti";
            this.m_cBtnDisconnect.UseVisualStyleBackColor = true;
            this.m_cBtnDisconnect.Click += new System.EventHandler(this.m_cBtnDisconnect_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_cBtnDisconnect);
            this.groupBox1.Controls.Add(this.m_cBtnModifyUser);
            this.groupBox1.Location = new System.Drawing.Point(12, 60);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(159, 112);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "...";
            // 
            // m_cBtnGestUtenti
            // 
            this.m_cBtnGestUtenti.Location = new System.Drawing.Point(177, 158);
            this.m_cBtnGestUtenti.Name = "m_cBtnGestUtenti";
            this.m_cBtnGestUtenti.Size = new System.Drawing.Size(190, 27);
            this.m_cBtnGestUtenti.TabIndex = 9;
            this.m_cBtnGestUtenti.Text = "Gestione utenti";
            this.m_cBtnGestUtenti.UseVisualStyleBackColor = true;
            this.m_cBtnGestUtenti.Visible = false;
            // 
            // SgAdminMngDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(379, 265);
            this.Controls.Add(this.m_cBtnGestUtenti);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_btnDbSelect);
            this.Controls.Add(this.m_cBtnCategories);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.m_cBtnNewUser);
            this.Controls.Add(this.m_cTxtCategoryCaption);
            this.Name = "SgAdminMngDlg";
            this.Text = "Gestione di DorbeVan";
            this.Load += new System.EventHandler(this.SgAdminMngDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected override void Dispose(bool disposing)
        {
            // The container is released only on explicit disposal; when disposing is false,
            // managed objects are left alone.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public SgAdminMngDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A user ID above zero counts as a live session: the username becomes the group box
        /// caption and the Modify and Disconnect buttons inside it are enabled. An ID of zero or
        /// below clears the caption and disables both buttons.
        /// </summary>
        private void GetCurrentUser()
        {
            // UTENTE CONNESSO
            if (SgSessionMng.nIDCurrentUser > 0)
            {
                this.groupBox1.Text = SgSessionMng.CsUsername;
                this.groupBox1.Enabled = true;
            }
            // UTENTE DISCONNESSO
            else
            {
                this.groupBox1.Text = "";
                this.groupBox1.Enabled = false;
            }

        }

        private void DisplayErrorLogin()
        {
            System.Windows.Forms.MessageBox.Show("Diritti insufficienti per accedere a quest'area",
                                                 "Accesso negato",
                                                 System.Windows.Forms.MessageBoxButtons.OK,
                                                 System.Windows.Forms.MessageBoxIcon.Warning);
        }

        #region Events

        private void m_cBtnCategories_Click(object sender, EventArgs e)
        {
            // Managing categories needs the CAN_MODIFY grade.
            if (SgSessionMng.CheckAccess(SgSessionMng.eGrade.CAN_MODIFY))
            {
                // Errors from building or showing the dialog, or from reloading the palette, are
                // shown as a message rather than passed up to the form.
                try
                {
                    SgCategorieMngDlg vDlg = new SgCategorieMngDlg();
                    // The palette reload runs after the modal dialog closes, whatever the user did
                    // inside it.
                    vDlg.ShowDialog();

                    // ricarica di nuovo il palette principale
                    Program.m_cMainPalette.LoadTables();
                }
                catch (System.Exception e1)
                {
                    MessageBox.Show(e1.Message);
                }
            }
            else
            {
                DisplayErrorLogin();
            }
            // Runs on every path, including refusal, so the group box always reflects the current
            // session.
            GetCurrentUser();
        }

        private void m_btnDbSelect_Click(object sender, EventArgs e)
        {
            // Switching database needs the CAN_ADMIN grade.
            if (SgSessionMng.CheckAccess(SgSessionMng.eGrade.CAN_ADMIN))
            {
                // If no database is chosen, the handler does nothing further and shows no message.
                if (SgDBUtility.SelectDB() == true)
                {
                    // On a failed link, the manager's last error is shown and the palette is not
                    // reloaded.
                    if (Program.GetDBMng.LinkAndConnect(SgDBUtility.CsGetDBSelected) == false)
                    {
                        MessageBox.Show((string)Program.GetDBMng.CsLastError);
                    }
                    else
                    {
                        // ricarica tutto da capo il palette
                        Program.m_cMainPalette.LoadTables();
                    }
                }
            }
            else
            {
                DisplayErrorLogin();
            }
            GetCurrentUser();
        }

        private void m_cBtnModifyUser_Click(object sender, EventArgs e)
        {
            // This handler reads the session ID directly instead of calling CheckAccess, so any
            // connected user can edit their own profile. The dialog opens in admin mode only when
            // the default grade equals CAN_ADMIN.
            if (SgSessionMng.nIDCurrentUser > 0)
            {
                if (SgSessionMng.EDefGrade == SgSessionMng.eGrade.CAN_ADMIN)
                {
                    SgUserMngDlg vDlg = new SgUserMngDlg(SgSessionMng.nIDCurrentUser, SgUserMngDlg.eAccess.ADMIN_USER, null);
                    vDlg.ShowDialog();
                }
                else
                {
                    SgUserMngDlg vDlg = new SgUserMngDlg(SgSessionMng.nIDCurrentUser, SgUserMngDlg.eAccess.NORMAL_USER, null);
                    vDlg.ShowDialog();
                }
            }
            else
            {
                MessageBox.Show("Nessuna sessione valida.");
            }

        }

        private void m_cBtnNewUser_Click(object sender, EventArgs e)
        {
            if (SgSessionMng.CheckAccess(SgSessionMng.eGrade.CAN_ADMIN) == true)
            {
                // Unlike profile editing, this passes 0 instead of the current user's ID.
                SgUserMngDlg vDlg = new SgUserMngDlg(0, SgUserMngDlg.eAccess.ADMIN_USER, null);
                vDlg.ShowDialog();
            }
            else
            {
                DisplayErrorLogin();
            }
            GetCurrentUser();
        }

        /// <summary>
        /// Sets the group box state when the dialog first appears.
        /// </summary>
        private void SgAdminMngDlg_Load(object sender, EventArgs e)
        {
            GetCurrentUser();
        }

        private void m_cBtnDisconnect_Click(object sender, EventArgs e)
        {
            // Refreshes right after disconnecting, so the group box shows the resulting session
            // state.
            SgSessionMng.Disconnect();
            GetCurrentUser();
        }

        #endregion

        #region Variabili di classe

        Label m_cTxtCategoryCaption;
        private Button m_cBtnNewUser;
        private Button m_cBtnModifyUser;
        private Button button2;
        /// <summary>
        /// Public, so code outside the dialog can reach this button.
        /// </summary>
        public Button m_btnDbSelect;
        private Button m_cBtnCategories;
        public Button m_cBtnDisconnect;
        private GroupBox groupBox1;
        private Button m_cBtnGestUtenti;
        private System.ComponentModel.IContainer components;

        #endregion
    }
}
