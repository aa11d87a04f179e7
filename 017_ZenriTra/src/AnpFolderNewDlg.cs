/*
 * Dialog that asks for a folder name. The caller may relabel it with SetTexts, shows it, then
 * reads m_csFolderName. OK refuses an empty name with a warning and keeps the dialog open, while
 * Cancel closes it through the form's CancelButton.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZenriTra
{
    public class AnpFolderNewDlg : AnpBaseDlg
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Set only by a successful OK, so it stays null after Cancel; a name of only spaces passes
        /// the empty check.
        /// </summary>
        public string m_csFolderName;

        public AnpFolderNewDlg()
        {
            InitializeComponent();
        }

        public void SetTexts(string csLabelTxt, string csTitle)
        {
            m_lblName.Text = csLabelTxt;
            this.Text = csTitle;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_txtName.Text))
            {
                AnpCommon.AnpMessageWarning(Properties.AnpCustomResource.msgNomeCartObbligatorio);
                return;
            }
            m_csFolderName = m_txtName.Text;
            // The OK button has no DialogResult of its own, so setting it here is what closes a
            // modal dialog, and only after the check passes.
            this.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpFolderNewDlg));
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_lblName = new System.Windows.Forms.Label();
            System.Windows.Forms.Button m_btnOk;
            System.Windows.Forms.Button m_btnCancel;
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_txtName
            // 
            this.m_txtName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtName, "m_txtName");
            this.m_txtName.Name = "m_txtName";
            // 
            // m_lblName
            // 
            resources.ApplyResources(this.m_lblName, "m_lblName");
            this.m_lblName.ForeColor = System.Drawing.Color.Black;
            this.m_lblName.Name = "m_lblName";
            // 
            // AnpFolderNewDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_lblName);
            this.Name = "AnpFolderNewDlg";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Label m_lblName;
        #endregion
    }
}
