using System;
using System.Reflection;
using System.Windows.Forms;

namespace Melbelix.Dialogs
{
    /// <summary>
    /// Informazioni sul programma: nome e versione dell'assembly.
    /// </summary>
    public class AnAboutDlg : Form
    {
        private Label m_lblProduct;
        private Label m_lblVersion;
        private Button m_btnOk;

        public AnAboutDlg()
        {
            InitializeComponent();
            AssemblyName cName = typeof(AnAboutDlg).Assembly.GetName();
            m_lblProduct.Text = cName.Name;
            m_lblVersion.Text = "Versione " + cName.Version;
        }

        private void InitializeComponent()
        {
            this.m_lblProduct = new Label();
            this.m_lblVersion = new Label();
            this.m_btnOk = new Button();
            this.SuspendLayout();
            this.m_lblProduct.AutoSize = true;
            this.m_lblProduct.Location = new System.Drawing.Point(12, 12);
            this.m_lblProduct.Name = "m_lblProduct";
            this.m_lblVersion.AutoSize = true;
            this.m_lblVersion.Location = new System.Drawing.Point(12, 36);
            this.m_lblVersion.Name = "m_lblVersion";
            this.m_btnOk.DialogResult = DialogResult.OK;
            this.m_btnOk.Location = new System.Drawing.Point(147, 64);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnOk;
            this.ClientSize = new System.Drawing.Size(234, 98);
            this.Controls.Add(this.m_lblProduct);
            this.Controls.Add(this.m_lblVersion);
            this.Controls.Add(this.m_btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnAboutDlg";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Informazioni";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
