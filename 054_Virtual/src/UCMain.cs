/*
 * A WinForms user control that shows five clickable label and picture pairs on a bordered panel,
 * with each click forwarded to a static Program command.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace Virtual
{
    public class UCMain : UserControl
    {
        private IContainer components;
        private PictureBox m_cPtcScenaMng;
        private PictureBox m_cPtcCamere;
        private PictureBox m_cPtcSurfaces;
        private PictureBox m_cPtcVirtual;
        private PictureBox m_cPtcConfig;
        private System.Windows.Forms.Panel panel1;
        private System.Diagnostics.EventLog eventLog1;
        private PelreTec.GradientPanel gradientPanel2;
        private System.Windows.Forms.PictureBox pictureBox1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each label and its picture box are wired to the same Click handler, so either one opens
        /// the same command; text, images and positions come from the resources stored under each
        /// control's name.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UCMain));
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.m_cPtcVirtual = new PictureBox();
            this.m_cPtcCamere = new PictureBox();
            this.m_cPtcScenaMng = new PictureBox();
            this.gradientPanel2 = new PelreTec.GradientPanel();
            this.m_cPtcSurfaces = new PictureBox();
            this.m_cPtcConfig = new PictureBox();
            this.eventLog1 = new System.Diagnostics.EventLog();
            Label label1 = new Label();
            Label label2 = new Label();
            Label label3 = new Label();
            Label label4 = new Label();
            Label label5 = new Label();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((ISupportInitialize)(this.m_cPtcVirtual)).BeginInit();
            ((ISupportInitialize)(this.m_cPtcCamere)).BeginInit();
            ((ISupportInitialize)(this.m_cPtcScenaMng)).BeginInit();
            this.gradientPanel2.SuspendLayout();
            ((ISupportInitialize)(this.m_cPtcSurfaces)).BeginInit();
            ((ISupportInitialize)(this.m_cPtcConfig)).BeginInit();
            ((ISupportInitialize)(this.eventLog1)).BeginInit();
            base.SuspendLayout();
            label1.BackColor = System.Drawing.Color.Transparent;
            label1.Cursor = Cursors.Hand;
            resources.ApplyResources(label1, "m_cLinkVirtualView");
            label1.ForeColor = System.Drawing.Color.FromArgb(85, 75, 65);
            label1.Name = "m_cLinkVirtualView";
            label1.Click += new EventHandler(this.m_cLinkVirtualView_Click);
            label2.BackColor = System.Drawing.Color.Transparent;
            label2.Cursor = Cursors.Hand;
            resources.ApplyResources(label2, "m_cLinkCamere");
            label2.ForeColor = System.Drawing.Color.FromArgb(85, 75, 65);
            label2.Name = "m_cLinkCamere";
            label2.Click += new EventHandler(this.m_cLinkCamere_Click);
            label3.BackColor = System.Drawing.Color.Transparent;
            label3.Cursor = Cursors.Hand;
            resources.ApplyResources(label3, "m_cLinkScena");
            label3.ForeColor = System.Drawing.Color.FromArgb(85, 75, 65);
            label3.Name = "m_cLinkScena";
            label3.Click += new EventHandler(this.m_cLinkScena_Click);
            label4.BackColor = System.Drawing.Color.Transparent;
            label4.Cursor = Cursors.Hand;
            resources.ApplyResources(label4, "m_cLinkCreaSurf");
            label4.ForeColor = System.Drawing.Color.FromArgb(85, 75, 65);
            label4.Name = "m_cLinkCreaSurf";
            label4.Click += new EventHandler(this.m_cLinkCreaSurf_Click);
            label5.BackColor = System.Drawing.Color.Transparent;
            label5.Cursor = Cursors.Hand;
            resources.ApplyResources(label5, "m_cLinkConfig");
            label5.ForeColor = System.Drawing.Color.FromArgb(85, 75, 65);
            label5.Name = "m_cLinkConfig";
            label5.Click += new EventHandler(this.m_cLinkConfig_Click);
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.gradientPanel2);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.m_cPtcVirtual.BackColor = System.Drawing.Color.Transparent;
            this.m_cPtcVirtual.Cursor = Cursors.Hand;
            resources.ApplyResources(this.m_cPtcVirtual, "m_cPtcVirtual");
            this.m_cPtcVirtual.Name = "m_cPtcVirtual";
            this.m_cPtcVirtual.TabStop = false;
            this.m_cPtcVirtual.Click += new EventHandler(this.m_cLinkVirtualView_Click);
            this.m_cPtcCamere.BackColor = System.Drawing.Color.Transparent;
            this.m_cPtcCamere.Cursor = Cursors.Hand;
            resources.ApplyResources(this.m_cPtcCamere, "m_cPtcCamere");
            this.m_cPtcCamere.Name = "m_cPtcCamere";
            this.m_cPtcCamere.TabStop = false;
            this.m_cPtcCamere.Click += new EventHandler(this.m_cLinkCamere_Click);
            this.m_cPtcScenaMng.BackColor = System.Drawing.Color.Transparent;
            this.m_cPtcScenaMng.Cursor = Cursors.Hand;
            resources.ApplyResources(this.m_cPtcScenaMng, "m_cPtcScenaMng");
            this.m_cPtcScenaMng.Name = "m_cPtcScenaMng";
            this.m_cPtcScenaMng.TabStop = false;
            this.m_cPtcScenaMng.Click += new EventHandler(this.m_cLinkScena_Click);
            this.gradientPanel2.BorderColor = System.Drawing.Color.FromArgb(127, 157, 185);
            this.gradientPanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gradientPanel2.BorderWidth = 1;
            this.gradientPanel2.ColorA = System.Drawing.Color.White;
            this.gradientPanel2.ColorB = System.Drawing.Color.White;
            this.gradientPanel2.Controls.Add(this.m_cPtcConfig);
            this.gradientPanel2.Controls.Add(label5);
            this.gradientPanel2.Controls.Add(this.m_cPtcVirtual);
            this.gradientPanel2.Controls.Add(label1);
            this.gradientPanel2.Controls.Add(this.m_cPtcCamere);
            this.gradientPanel2.Controls.Add(label2);
            this.gradientPanel2.Controls.Add(this.m_cPtcScenaMng);
            this.gradientPanel2.Controls.Add(label3);
            this.gradientPanel2.Controls.Add(this.m_cPtcSurfaces);
            this.gradientPanel2.Controls.Add(label4);
            resources.ApplyResources(this.gradientPanel2, "gradientPanel2");
            this.gradientPanel2.Name = "gradientPanel2";
            this.m_cPtcSurfaces.BackColor = System.Drawing.Color.Gray;
            this.m_cPtcSurfaces.Cursor = Cursors.Hand;
            resources.ApplyResources(this.m_cPtcSurfaces, "m_cPtcSurfaces");
            this.m_cPtcSurfaces.Name = "m_cPtcSurfaces";
            this.m_cPtcSurfaces.TabStop = false;
            this.m_cPtcSurfaces.Click += new EventHandler(this.m_cLinkCreaSurf_Click);
            this.m_cPtcConfig.BackColor = System.Drawing.Color.Transparent;
            this.m_cPtcConfig.Cursor = Cursors.Hand;
            resources.ApplyResources(this.m_cPtcConfig, "m_cPtcConfig");
            this.m_cPtcConfig.Name = "m_cPtcConfig";
            this.m_cPtcConfig.TabStop = false;
            this.m_cPtcConfig.Click += new EventHandler(this.m_cLinkConfig_Click);
            this.eventLog1.SynchronizingObject = this;
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.BackColor = System.Drawing.Color.Transparent;
            base.Controls.Add(this.panel1);
            base.Name = "UCMain";
            this.panel1.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            ((ISupportInitialize)(this.m_cPtcVirtual)).EndInit();
            ((ISupportInitialize)(this.m_cPtcCamere)).EndInit();
            ((ISupportInitialize)(this.m_cPtcScenaMng)).EndInit();
            this.gradientPanel2.ResumeLayout(false);
            ((ISupportInitialize)(this.m_cPtcSurfaces)).EndInit();
            ((ISupportInitialize)(this.m_cPtcConfig)).EndInit();
            ((ISupportInitialize)(this.eventLog1)).EndInit();
            this.ResumeLayout(false);
        }

        public UCMain()
        {
            this.InitializeComponent();
        }

        private void m_cLinkCreaSurf_Click(object sender, EventArgs e)
        {
            Program.CmdSurfaces();
        }

        private void m_cLinkCamere_Click(object sender, EventArgs e)
        {
        }

        private void m_cLinkScena_Click(object sender, EventArgs e)
        {
        }

        private void m_cLinkVirtualView_Click(object sender, EventArgs e)
        {
            // The wait cursor is shown only for the duration of the CmdNavigate call, then set to
            // the arrow rather than to whatever cursor was there before.
            base.Cursor = Cursors.WaitCursor;
            Program.CmdNavigate();
            base.Cursor = Cursors.Arrow;
        }

        private void m_cLinkConfig_Click(object sender, EventArgs e)
        {
            Program.CmdConfiguration();
        }

        private void label1_Click(object sender, EventArgs e)
        {
            Program.LandDocument.ActiveDatabase.DxfOut("c:\\prova.dxf", 1, DwgVersion.AC1021);
        }
    }
}
