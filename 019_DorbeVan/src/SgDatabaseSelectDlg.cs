using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DorbeVan
{
    /// <summary>
    /// Scelta del database: a SQLite (.db3) or Access (.mdb) file, linked and connected on OK. CsDbFilePath is the
    /// chosen file; CsErrorStatus says why nothing was chosen (empty after a good choice).
    /// </summary>
    public class SgDatabaseSelectDlg : SgBaseDlg
    {
        private Label m_cLblPath = new Label();
        private TextBox m_cTxtPath = new TextBox();
        private Button m_cBtnBrowse = new Button();
        private Button m_cBtnOK = new Button();
        private Button m_cBtnCancel = new Button();

        private string m_csErrorStatus = "Nessun database selezionato.";
        private string m_csDbFilePath = string.Empty;

        public string CsErrorStatus
        {
            get { return m_csErrorStatus; }
        }

        public string CsDbFilePath
        {
            get { return m_csDbFilePath; }
        }

        public SgDatabaseSelectDlg()
        {
            this.SuspendLayout();
            m_cLblPath.Text = "Database";
            m_cLblPath.Location = new Point(12, 15);
            m_cLblPath.AutoSize = true;
            m_cTxtPath.Name = "m_cTxtPath";
            m_cTxtPath.Location = new Point(80, 12);
            m_cTxtPath.Size = new Size(300, 20);
            m_cTxtPath.Text = SgDBUtility.CsGetDBSelected;
            m_cBtnBrowse.Name = "m_cBtnBrowse";
            m_cBtnBrowse.Text = "...";
            m_cBtnBrowse.Location = new Point(386, 10);
            m_cBtnBrowse.Size = new Size(30, 23);
            m_cBtnBrowse.Click += m_cBtnBrowse_Click;
            m_cBtnOK.Name = "m_cBtnOK";
            m_cBtnOK.Text = "OK";
            m_cBtnOK.Location = new Point(260, 46);
            m_cBtnOK.Click += m_cBtnOK_Click;
            m_cBtnCancel.Name = "m_cBtnCancel";
            m_cBtnCancel.Text = "Annulla";
            m_cBtnCancel.Location = new Point(341, 46);
            m_cBtnCancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { m_cLblPath, m_cTxtPath, m_cBtnBrowse, m_cBtnOK, m_cBtnCancel });
            this.AcceptButton = m_cBtnOK;
            this.CancelButton = m_cBtnCancel;
            this.ClientSize = new Size(428, 82);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Seleziona database";
            this.ResumeLayout(false);
        }

        private void m_cBtnBrowse_Click(object sender, EventArgs e)
        {
            var ofd = new OpenFileDialog();
            ofd.Filter = "Database SQLite (*.db3)|*.db3|Database Access (*.mdb)|*.mdb";
            if (ofd.ShowDialog() == DialogResult.OK)
                m_cTxtPath.Text = ofd.FileName;
        }

        /// <summary>The file must exist and its database open; otherwise the reason is shown and the dialog stays.</summary>
        private void m_cBtnOK_Click(object sender, EventArgs e)
        {
            string csPath = m_cTxtPath.Text.Trim();
            if (!File.Exists(csPath))
            {
                m_csErrorStatus = string.Format("{0} non esiste.", csPath);
            }
            else if (!Program.GetDBMng.LinkAndConnect(csPath))
            {
                m_csErrorStatus = Program.GetDBMng.GetDBLayer != null ? Program.GetDBMng.CsLastError : "Tipo di database non riconosciuto: " + csPath;
            }
            else
            {
                m_csErrorStatus = string.Empty;
                m_csDbFilePath = csPath;
                this.DialogResult = DialogResult.OK;
                this.Close();
                return;
            }
            MessageBox.Show(m_csErrorStatus);
        }
    }
}
