using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorbeVan
{
    /// <summary>
    /// Accesso utente: user name and password checked against the users of the linked database
    /// (SgSessionMng.GetUserFrom). BLogged is true once a user has logged in; a wrong pair keeps the dialog open.
    /// </summary>
    public class SgPasswdDlg : SgBaseDlg
    {
        private Label m_cLblUser = new Label();
        private Label m_cLblPasswd = new Label();
        private TextBox m_cTxtUser = new TextBox();
        private TextBox m_cTxtPasswd = new TextBox();
        private Button m_cBtnOK = new Button();
        private Button m_cBtnCancel = new Button();

        private bool m_bLogged = false;
        public bool BLogged
        {
            get { return m_bLogged; }
        }

        public SgPasswdDlg()
        {
            this.SuspendLayout();
            m_cLblUser.Text = "Utente";
            m_cLblUser.Location = new Point(12, 15);
            m_cLblUser.AutoSize = true;
            m_cTxtUser.Name = "m_cTxtUser";
            m_cTxtUser.Location = new Point(90, 12);
            m_cTxtUser.Size = new Size(160, 20);
            m_cTxtUser.Text = SgSessionMng.CsUsername;
            m_cLblPasswd.Text = "Password";
            m_cLblPasswd.Location = new Point(12, 43);
            m_cLblPasswd.AutoSize = true;
            m_cTxtPasswd.Name = "m_cTxtPasswd";
            m_cTxtPasswd.Location = new Point(90, 40);
            m_cTxtPasswd.Size = new Size(160, 20);
            m_cTxtPasswd.UseSystemPasswordChar = true;
            m_cBtnOK.Name = "m_cBtnOK";
            m_cBtnOK.Text = "OK";
            m_cBtnOK.Location = new Point(94, 74);
            m_cBtnOK.Click += m_cBtnOK_Click;
            m_cBtnCancel.Name = "m_cBtnCancel";
            m_cBtnCancel.Text = "Annulla";
            m_cBtnCancel.Location = new Point(175, 74);
            m_cBtnCancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { m_cLblUser, m_cTxtUser, m_cLblPasswd, m_cTxtPasswd, m_cBtnOK, m_cBtnCancel });
            this.AcceptButton = m_cBtnOK;
            this.CancelButton = m_cBtnCancel;
            this.ClientSize = new Size(264, 110);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Login";
            this.ResumeLayout(false);
        }

        private void m_cBtnOK_Click(object sender, EventArgs e)
        {
            // GetUserFrom returns the session's user when no row matches: only a match takes the typed pair into the session.
            if (SgSessionMng.GetUserFrom(m_cTxtUser.Text, m_cTxtPasswd.Text) == 0 || SgSessionMng.CsUsername != m_cTxtUser.Text || SgSessionMng.CsPassword != m_cTxtPasswd.Text)
            {
                m_bLogged = false;
                MessageBox.Show("Utente o password non validi.");
                m_cTxtPasswd.Clear();
                return;
            }
            m_bLogged = true;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
