/*
 * Shows a borderless, centered window, kept out of the taskbar, with a bold title, a subtitle and
 * an hourglass picture. The constructor builds the controls and fills both labels, and SetTitle
 * and SetSubTitle replace their text later. On Load, the image read from resources is swapped for
 * an animated one.
 */
namespace Virtual
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class RensavikTreeProgressBar : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label m_lblSubTitle;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label m_lblTitle;
        private System.Windows.Forms.PictureBox m_cPtcHourglass;

        /// <summary>
        /// Frees the designer container only on explicit disposal, then lets the base form release
        /// its controls.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikTreeProgressBar));
            this.m_lblSubTitle = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_cPtcHourglass = new System.Windows.Forms.PictureBox();
            this.m_lblTitle = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cPtcHourglass)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblSubTitle
            // 
            this.m_lblSubTitle.Location = new System.Drawing.Point(36, 44);
            this.m_lblSubTitle.Name = "m_lblSubTitle";
            this.m_lblSubTitle.Size = new System.Drawing.Size(250, 13);
            this.m_lblSubTitle.TabIndex = 1;
            this.m_lblSubTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_cPtcHourglass);
            this.groupBox1.Controls.Add(this.m_lblTitle);
            this.groupBox1.Controls.Add(this.m_lblSubTitle);
            this.groupBox1.Location = new System.Drawing.Point(4, -1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(350, 70);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            // 
            // m_cPtcHourglass
            // 
            this.m_cPtcHourglass.Image = ((System.Drawing.Image)(resources.GetObject("m_cPtcHourglass.Image")));
            this.m_cPtcHourglass.Location = new System.Drawing.Point(24, 18);
            this.m_cPtcHourglass.Name = "m_cPtcHourglass";
            this.m_cPtcHourglass.Size = new System.Drawing.Size(32, 32);
            this.m_cPtcHourglass.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_cPtcHourglass.TabIndex = 3;
            this.m_cPtcHourglass.TabStop = false;
            // 
            // m_lblTitle
            // 
            this.m_lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.m_lblTitle.Location = new System.Drawing.Point(36, 24);
            this.m_lblTitle.Name = "m_lblTitle";
            this.m_lblTitle.Size = new System.Drawing.Size(250, 13);
            this.m_lblTitle.TabIndex = 2;
            this.m_lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // RensavikTreeProgressBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.ClientSize = new System.Drawing.Size(359, 75);
            this.Controls.Add(this.groupBox1);
            this.Cursor = System.Windows.Forms.Cursors.AppStarting;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RensavikTreeProgressBar";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RensavikProgressBar";
            this.Load += new System.EventHandler(this.RensavikTreeProgressBar_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cPtcHourglass)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="csTitleText">Title</param>
        /// <param name="csSubTitleText">Subtitle</param>
        public RensavikTreeProgressBar(string csTitleText, string csSubTitleText)
        {
            // Must run first, since the label fields stay null until it creates them.
            InitializeComponent();

            m_lblTitle.Text     = csTitleText;
            m_lblSubTitle.Text  = csSubTitleText;
        }

        /// <summary>
        /// Set the subtitle message
        /// </summary>
        /// <param name="csText">Subtitle to show</param>
        public void SetSubTitle(string csText)
        {
            m_lblSubTitle.Text = csText;
        }

        public void SetTitle(string csText)
        {
            m_lblTitle.Text = csText;
        }

        private void RensavikTreeProgressBar_Load(object sender, EventArgs e)
        {
            // Load fires before the form is first shown, so the animated image replaces the
            // resource image before it can appear.
            this.m_cPtcHourglass.Image = RensavikCustomResource.imgHourglassAnimated;
        }
    }
}
