namespace ZenriTra
{
    partial class AnpProgressBar2
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.m_lblMessage = new System.Windows.Forms.Label();
            this.m_pbWait = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // m_lblMessage
            // 
            this.m_lblMessage.Location = new System.Drawing.Point(12, 12);
            this.m_lblMessage.Name = "m_lblMessage";
            this.m_lblMessage.Size = new System.Drawing.Size(360, 20);
            // 
            // m_pbWait
            // 
            this.m_pbWait.Location = new System.Drawing.Point(12, 40);
            this.m_pbWait.MarqueeAnimationSpeed = 30;
            this.m_pbWait.Name = "m_pbWait";
            this.m_pbWait.Size = new System.Drawing.Size(360, 20);
            this.m_pbWait.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // AnpProgressBar2
            // 
            this.ClientSize = new System.Drawing.Size(384, 74);
            this.ControlBox = false;
            this.Controls.Add(this.m_lblMessage);
            this.Controls.Add(this.m_pbWait);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpProgressBar2";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Shown += new System.EventHandler(this.AnpProgressBar2_Shown);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label m_lblMessage;
        private System.Windows.Forms.ProgressBar m_pbWait;
    }
}
