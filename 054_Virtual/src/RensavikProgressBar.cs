namespace Virtual
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Finestra di avanzamento: titolo, sottotitolo, barra da 0 a nMax e, se richiesto, il
    /// pulsante Annulla che alza CancelExecute.
    /// </summary>
    public class RensavikProgressBar : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label m_lblTitle;
        private System.Windows.Forms.Label m_lblSubTitle;
        private System.Windows.Forms.ProgressBar m_cProgressBar;
        private System.Windows.Forms.Button m_btnCancel;

        private bool m_bCancelExecute = false;

        public RensavikProgressBar(string csTitle, string csSubTitle, bool bCancel, int nMax)
        {
            InitializeComponent();

            m_lblTitle.Text = csTitle;
            m_lblSubTitle.Text = csSubTitle;
            m_cProgressBar.Minimum = 0;
            m_cProgressBar.Maximum = nMax;
            m_btnCancel.Visible = bCancel;
        }

        /// <summary>True dopo che l'utente ha premuto Annulla.</summary>
        public bool CancelExecute
        {
            get { return m_bCancelExecute; }
        }

        public void SetSubTitle(string csSubTitle)
        {
            m_lblSubTitle.Text = csSubTitle;
            Application.DoEvents();
        }

        /// <summary>Porta la barra al valore (limitato tra minimo e massimo) e ridisegna.</summary>
        public void SetProgressBarValue(int nValue)
        {
            m_cProgressBar.Value = Math.Max(m_cProgressBar.Minimum, Math.Min(m_cProgressBar.Maximum, nValue));
            Application.DoEvents();
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            m_bCancelExecute = true;
            m_btnCancel.Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_lblTitle = new System.Windows.Forms.Label();
            this.m_lblSubTitle = new System.Windows.Forms.Label();
            this.m_cProgressBar = new System.Windows.Forms.ProgressBar();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_lblTitle
            // 
            this.m_lblTitle.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.m_lblTitle.Location = new System.Drawing.Point(12, 9);
            this.m_lblTitle.Name = "m_lblTitle";
            this.m_lblTitle.Size = new System.Drawing.Size(330, 16);
            this.m_lblTitle.TabIndex = 0;
            this.m_lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // m_lblSubTitle
            // 
            this.m_lblSubTitle.Location = new System.Drawing.Point(12, 30);
            this.m_lblSubTitle.Name = "m_lblSubTitle";
            this.m_lblSubTitle.Size = new System.Drawing.Size(330, 16);
            this.m_lblSubTitle.TabIndex = 1;
            this.m_lblSubTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // m_cProgressBar
            // 
            this.m_cProgressBar.Location = new System.Drawing.Point(12, 52);
            this.m_cProgressBar.Name = "m_cProgressBar";
            this.m_cProgressBar.Size = new System.Drawing.Size(330, 18);
            this.m_cProgressBar.TabIndex = 2;
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Location = new System.Drawing.Point(267, 78);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 3;
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // RensavikProgressBar
            // 
            this.ClientSize = new System.Drawing.Size(354, 110);
            this.ControlBox = false;
            this.Controls.Add(this.m_lblTitle);
            this.Controls.Add(this.m_lblSubTitle);
            this.Controls.Add(this.m_cProgressBar);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "RensavikProgressBar";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Real3D";
            this.ResumeLayout(false);
        }
    }
}
