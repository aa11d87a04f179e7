using System;
using System.Drawing;
using System.Windows.Forms;

namespace BeldaLio
{
    /// <summary>
    /// Progress window shown while a document is built: a main bar (documents) and a bar for the
    /// rows of the current one. With bCancel the user can stop; CancelExecute then turns true.
    /// </summary>
    public class ItfProgressBar : Form
    {
        private Label m_lblMessage;
        private ProgressBar m_pbPrinc;
        private ProgressBar m_pbRows;
        private Button m_btnCancel;
        private bool m_bCancel;

        public ItfProgressBar(string csTitle, string csMessage, bool bCancel, int nMax)
        {
            InitializeComponent();
            this.Text = csTitle;
            this.m_lblMessage.Text = csMessage;
            this.m_btnCancel.Visible = bCancel;
            this.m_pbPrinc.Maximum = Math.Max(1, nMax);
            this.m_pbRows.Maximum = Math.Max(1, nMax);
        }

        public bool CancelExecute
        {
            get { return m_bCancel; }
        }

        public void SetMaxValue(int nMax)
        {
            m_pbRows.Value = 0;
            m_pbRows.Maximum = Math.Max(1, nMax);
        }

        public void SetProgressBarValue(int nValue)
        {
            m_pbRows.Value = Math.Max(0, Math.Min(m_pbRows.Maximum, nValue));
            Application.DoEvents();
        }

        public void SetMaxValuePrinc(int nMax)
        {
            m_pbPrinc.Value = 0;
            m_pbPrinc.Maximum = Math.Max(1, nMax);
        }

        public void SetProgressBarValuePrinc(int nValue)
        {
            m_pbPrinc.Value = Math.Max(0, Math.Min(m_pbPrinc.Maximum, nValue));
            Application.DoEvents();
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            m_bCancel = true;
            m_btnCancel.Enabled = false;
        }

        private void InitializeComponent()
        {
            this.m_lblMessage = new Label();
            this.m_pbPrinc = new ProgressBar();
            this.m_pbRows = new ProgressBar();
            this.m_btnCancel = new Button();
            this.SuspendLayout();
            this.m_lblMessage.Location = new Point(12, 9);
            this.m_lblMessage.Size = new Size(360, 20);
            this.m_pbPrinc.Location = new Point(12, 34);
            this.m_pbPrinc.Size = new Size(360, 18);
            this.m_pbRows.Location = new Point(12, 58);
            this.m_pbRows.Size = new Size(360, 18);
            this.m_btnCancel.Location = new Point(297, 84);
            this.m_btnCancel.Size = new Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.Click += new EventHandler(this.m_btnCancel_Click);
            this.ClientSize = new Size(384, 115);
            this.Controls.Add(this.m_lblMessage);
            this.Controls.Add(this.m_pbPrinc);
            this.Controls.Add(this.m_pbRows);
            this.Controls.Add(this.m_btnCancel);
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
