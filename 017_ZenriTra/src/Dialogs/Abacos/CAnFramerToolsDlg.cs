using ZenriTra.Class.Utility;
using Autodesk.AutoCAD.ApplicationServices;
#if BRICSCAD
    using Bricscad.ApplicationServices;
#elif ARES
using Ares.ApplicationServices;
#elif GSTARCAD
using GSTARCAD.ApplicationServices;
#endif 
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace ZenriTra.Dialogs.Abacos
{
    public class CAnFramerToolsDlg : Form
    {
        IContainer components;
        Button BtnFrame;
        Button BtnCancel;
        Button BtnFrame2;
        Button BtnPanel;
        Panel panel1;
        Button BtnInsetL;
        Button BtnInsetR;
        Button BtnInsetDown;
        Button BtnInsetUp;
        Button BtnInset;
        Button BtnLabel;
        Button BtnRender;
        Button BtnReport;
        Button BtnSingle;
        Button BtnBlkSing;
        Button BtnBlkDbl;
        Button BtnBlkL;
        Button BtnBlkR;
        Button BtnBlkLd;
        Button BtnBlkRd;
        Button BtnSettings;
        Label LblFrame;

        public CAnFramerToolsDlg()
        {
            InitializeComponent();
        }

        private void CAnFramerToolsDlg_Load(object sender, EventArgs e)
        {

        }

        void BtnCancel_Click(System.Object sender, System.EventArgs e)
        {
            base.DialogResult = DialogResult.Cancel;
            base.Hide();
        }

        void BtnFrame2_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoCreateFrame(0.6, 0.4);
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        void BtnPanel_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoCreatePanel();
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        void BtnFrame_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            double panelWidth = (double)Settings.Default.g_dFramerPanelWidth;
            double subpanelWidth = (double)Settings.Default.g_dFramerSubPanelWidth;
            ObjProj.DoCreateFrame(panelWidth, subpanelWidth);
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        private void BtnInset_Click_1(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoInsetFrame(AnpProject.FrameInset.center, 0.05);
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        private void BtnInsetR_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoInsetFrame(AnpProject.FrameInset.right, 0.05);
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        private void BtnInsetL_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoInsetFrame(AnpProject.FrameInset.left, 0.05);
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        private void BtnInsetDown_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoInsetFrame(AnpProject.FrameInset.down, 0.05);
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        private void BtnInsetUp_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoInsetFrame(AnpProject.FrameInset.up, 0.05);
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        private void BtnLabel_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoLabel();
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        private void BtnRender_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoRender();
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        private void BtnReport_Click(object sender, EventArgs e)
        {
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoReport();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        void BtnSingle_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoCreateFrame(0.00, 0.0);
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        void BtnBlkSing_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoInsertBlk(1);
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        void BtnBlkDbl_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoInsertBlk(2);
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        private void BtnBlkL_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoInsertBlk(3);
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        private void BtnBlkR_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoInsertBlk(4);
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        private void BtnBlkLd_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoInsertBlk(5);
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        private void BtnBlkRd_Click(object sender, EventArgs e)
        {
            base.Hide();
            AnpProject ObjProj = new AnpProject();
            ObjProj.DoInsertBlk(6);
            base.Show();
            AnpPromptMng.SetFocusToActiveDocument();
        }

        private void BtnSettings_Click(object sender, EventArgs e)
        {
            AcApp.ShowModalDialog(new AnpConfigDlg(1));
            BtnFrame.Text = Settings.Default.g_dFramerPanelWidth.ToString("N3");
            LblFrame.Text = Settings.Default.g_dFramerSubPanelWidth.ToString("N3");
        }

        private void CAnFramerToolsDlg_Shown(object sender, EventArgs e)
        {
            BtnFrame.Text = Settings.Default.g_dFramerPanelWidth.ToString("N3");
            LblFrame.Text = Settings.Default.g_dFramerSubPanelWidth.ToString("N3");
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CAnFramerToolsDlg));
            this.BtnFrame = new System.Windows.Forms.Button();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.BtnFrame2 = new System.Windows.Forms.Button();
            this.BtnPanel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.BtnInsetL = new System.Windows.Forms.Button();
            this.BtnInsetR = new System.Windows.Forms.Button();
            this.BtnInsetDown = new System.Windows.Forms.Button();
            this.BtnInsetUp = new System.Windows.Forms.Button();
            this.BtnInset = new System.Windows.Forms.Button();
            this.BtnLabel = new System.Windows.Forms.Button();
            this.BtnRender = new System.Windows.Forms.Button();
            this.BtnReport = new System.Windows.Forms.Button();
            this.BtnSingle = new System.Windows.Forms.Button();
            this.BtnBlkSing = new System.Windows.Forms.Button();
            this.BtnBlkDbl = new System.Windows.Forms.Button();
            this.BtnBlkL = new System.Windows.Forms.Button();
            this.BtnBlkR = new System.Windows.Forms.Button();
            this.BtnBlkLd = new System.Windows.Forms.Button();
            this.BtnBlkRd = new System.Windows.Forms.Button();
            this.BtnSettings = new System.Windows.Forms.Button();
            this.LblFrame = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // BtnFrame
            // 
            this.BtnFrame.AutoSize = true;
            this.BtnFrame.BackColor = System.Drawing.Color.Orange;
            this.BtnFrame.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnFrame.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnFrame.ForeColor = System.Drawing.Color.White;
            this.BtnFrame.Image = ((System.Drawing.Image)(resources.GetObject("BtnFrame.Image")));
            this.BtnFrame.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnFrame.Location = new System.Drawing.Point(12, 12);
            this.BtnFrame.Name = "BtnFrame";
            this.BtnFrame.Size = new System.Drawing.Size(71, 44);
            this.BtnFrame.TabIndex = 18;
            this.BtnFrame.Text = "120";
            this.BtnFrame.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.BtnFrame.UseVisualStyleBackColor = false;
            this.BtnFrame.Click += new System.EventHandler(this.BtnFrame_Click);
            // 
            // BtnCancel
            // 
            this.BtnCancel.AutoSize = true;
            this.BtnCancel.BackColor = System.Drawing.Color.DimGray;
            this.BtnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnCancel.ForeColor = System.Drawing.Color.White;
            this.BtnCancel.Image = ((System.Drawing.Image)(resources.GetObject("BtnCancel.Image")));
            this.BtnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnCancel.Location = new System.Drawing.Point(112, 426);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(92, 44);
            this.BtnCancel.TabIndex = 19;
            this.BtnCancel.Text = "Close";
            this.BtnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.BtnCancel.UseVisualStyleBackColor = false;
            this.BtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // BtnFrame2
            // 
            this.BtnFrame2.AutoSize = true;
            this.BtnFrame2.BackColor = System.Drawing.Color.Orange;
            this.BtnFrame2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnFrame2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnFrame2.ForeColor = System.Drawing.Color.White;
            this.BtnFrame2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnFrame2.Location = new System.Drawing.Point(89, 12);
            this.BtnFrame2.Name = "BtnFrame2";
            this.BtnFrame2.Size = new System.Drawing.Size(41, 44);
            this.BtnFrame2.TabIndex = 20;
            this.BtnFrame2.Text = "60";
            this.BtnFrame2.UseVisualStyleBackColor = false;
            this.BtnFrame2.Click += new System.EventHandler(this.BtnFrame2_Click);
            // 
            // BtnPanel
            // 
            this.BtnPanel.AutoSize = true;
            this.BtnPanel.BackColor = System.Drawing.Color.Orange;
            this.BtnPanel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnPanel.ForeColor = System.Drawing.Color.White;
            this.BtnPanel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnPanel.Location = new System.Drawing.Point(141, 62);
            this.BtnPanel.Name = "BtnPanel";
            this.BtnPanel.Size = new System.Drawing.Size(61, 44);
            this.BtnPanel.TabIndex = 22;
            this.BtnPanel.Text = "Panel";
            this.BtnPanel.UseVisualStyleBackColor = false;
            this.BtnPanel.Click += new System.EventHandler(this.BtnPanel_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.BtnInsetL);
            this.panel1.Controls.Add(this.BtnInsetR);
            this.panel1.Controls.Add(this.BtnInsetDown);
            this.panel1.Controls.Add(this.BtnInsetUp);
            this.panel1.Controls.Add(this.BtnInset);
            this.panel1.Location = new System.Drawing.Point(-4, 86);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(126, 135);
            this.panel1.TabIndex = 24;
            // 
            // BtnInsetL
            // 
            this.BtnInsetL.AutoSize = true;
            this.BtnInsetL.BackColor = System.Drawing.Color.Orange;
            this.BtnInsetL.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnInsetL.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnInsetL.ForeColor = System.Drawing.Color.White;
            this.BtnInsetL.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnInsetL.Location = new System.Drawing.Point(16, 17);
            this.BtnInsetL.Name = "BtnInsetL";
            this.BtnInsetL.Size = new System.Drawing.Size(18, 96);
            this.BtnInsetL.TabIndex = 28;
            this.BtnInsetL.UseVisualStyleBackColor = false;
            this.BtnInsetL.Click += new System.EventHandler(this.BtnInsetL_Click);
            // 
            // BtnInsetR
            // 
            this.BtnInsetR.AutoSize = true;
            this.BtnInsetR.BackColor = System.Drawing.Color.Orange;
            this.BtnInsetR.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnInsetR.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnInsetR.ForeColor = System.Drawing.Color.White;
            this.BtnInsetR.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnInsetR.Location = new System.Drawing.Point(93, 17);
            this.BtnInsetR.Name = "BtnInsetR";
            this.BtnInsetR.Size = new System.Drawing.Size(18, 96);
            this.BtnInsetR.TabIndex = 27;
            this.BtnInsetR.UseVisualStyleBackColor = false;
            this.BtnInsetR.Click += new System.EventHandler(this.BtnInsetR_Click);
            // 
            // BtnInsetDown
            // 
            this.BtnInsetDown.AutoSize = true;
            this.BtnInsetDown.BackColor = System.Drawing.Color.Orange;
            this.BtnInsetDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnInsetDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnInsetDown.ForeColor = System.Drawing.Color.White;
            this.BtnInsetDown.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnInsetDown.Location = new System.Drawing.Point(40, 85);
            this.BtnInsetDown.Name = "BtnInsetDown";
            this.BtnInsetDown.Size = new System.Drawing.Size(47, 28);
            this.BtnInsetDown.TabIndex = 26;
            this.BtnInsetDown.UseVisualStyleBackColor = false;
            this.BtnInsetDown.Click += new System.EventHandler(this.BtnInsetDown_Click);
            // 
            // BtnInsetUp
            // 
            this.BtnInsetUp.AutoSize = true;
            this.BtnInsetUp.BackColor = System.Drawing.Color.Orange;
            this.BtnInsetUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnInsetUp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnInsetUp.ForeColor = System.Drawing.Color.White;
            this.BtnInsetUp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnInsetUp.Location = new System.Drawing.Point(40, 17);
            this.BtnInsetUp.Name = "BtnInsetUp";
            this.BtnInsetUp.Size = new System.Drawing.Size(47, 28);
            this.BtnInsetUp.TabIndex = 25;
            this.BtnInsetUp.UseVisualStyleBackColor = false;
            this.BtnInsetUp.Click += new System.EventHandler(this.BtnInsetUp_Click);
            // 
            // BtnInset
            // 
            this.BtnInset.AutoSize = true;
            this.BtnInset.BackColor = System.Drawing.Color.Orange;
            this.BtnInset.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnInset.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnInset.ForeColor = System.Drawing.Color.White;
            this.BtnInset.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnInset.Location = new System.Drawing.Point(40, 51);
            this.BtnInset.Name = "BtnInset";
            this.BtnInset.Size = new System.Drawing.Size(47, 28);
            this.BtnInset.TabIndex = 24;
            this.BtnInset.Text = "Inset";
            this.BtnInset.UseVisualStyleBackColor = false;
            this.BtnInset.Click += new System.EventHandler(this.BtnInset_Click_1);
            // 
            // BtnLabel
            // 
            this.BtnLabel.AutoSize = true;
            this.BtnLabel.BackColor = System.Drawing.Color.Orange;
            this.BtnLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnLabel.ForeColor = System.Drawing.Color.White;
            this.BtnLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnLabel.Location = new System.Drawing.Point(12, 227);
            this.BtnLabel.Name = "BtnLabel";
            this.BtnLabel.Size = new System.Drawing.Size(95, 25);
            this.BtnLabel.TabIndex = 25;
            this.BtnLabel.Text = "Label";
            this.BtnLabel.UseVisualStyleBackColor = false;
            this.BtnLabel.Click += new System.EventHandler(this.BtnLabel_Click);
            // 
            // BtnRender
            // 
            this.BtnRender.AutoSize = true;
            this.BtnRender.BackColor = System.Drawing.Color.Orange;
            this.BtnRender.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnRender.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnRender.ForeColor = System.Drawing.Color.White;
            this.BtnRender.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnRender.Location = new System.Drawing.Point(12, 364);
            this.BtnRender.Name = "BtnRender";
            this.BtnRender.Size = new System.Drawing.Size(61, 44);
            this.BtnRender.TabIndex = 26;
            this.BtnRender.Text = "Render";
            this.BtnRender.UseVisualStyleBackColor = false;
            this.BtnRender.Click += new System.EventHandler(this.BtnRender_Click);
            // 
            // BtnReport
            // 
            this.BtnReport.AutoSize = true;
            this.BtnReport.BackColor = System.Drawing.Color.Green;
            this.BtnReport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnReport.ForeColor = System.Drawing.Color.White;
            this.BtnReport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnReport.Location = new System.Drawing.Point(12, 426);
            this.BtnReport.Name = "BtnReport";
            this.BtnReport.Size = new System.Drawing.Size(61, 44);
            this.BtnReport.TabIndex = 27;
            this.BtnReport.Text = "Report";
            this.BtnReport.UseVisualStyleBackColor = false;
            this.BtnReport.Click += new System.EventHandler(this.BtnReport_Click);
            // 
            // BtnSingle
            // 
            this.BtnSingle.AutoSize = true;
            this.BtnSingle.BackColor = System.Drawing.Color.Orange;
            this.BtnSingle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnSingle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnSingle.ForeColor = System.Drawing.Color.White;
            this.BtnSingle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnSingle.Location = new System.Drawing.Point(138, 12);
            this.BtnSingle.Name = "BtnSingle";
            this.BtnSingle.Size = new System.Drawing.Size(64, 44);
            this.BtnSingle.TabIndex = 28;
            this.BtnSingle.Text = "Single";
            this.BtnSingle.UseVisualStyleBackColor = false;
            this.BtnSingle.Click += new System.EventHandler(this.BtnSingle_Click);
            // 
            // BtnBlkSing
            // 
            this.BtnBlkSing.AutoSize = true;
            this.BtnBlkSing.BackColor = System.Drawing.Color.Orange;
            this.BtnBlkSing.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnBlkSing.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnBlkSing.ForeColor = System.Drawing.Color.White;
            this.BtnBlkSing.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnBlkSing.Location = new System.Drawing.Point(141, 132);
            this.BtnBlkSing.Name = "BtnBlkSing";
            this.BtnBlkSing.Size = new System.Drawing.Size(61, 28);
            this.BtnBlkSing.TabIndex = 29;
            this.BtnBlkSing.Text = "Blk-1";
            this.BtnBlkSing.UseVisualStyleBackColor = false;
            this.BtnBlkSing.Click += new System.EventHandler(this.BtnBlkSing_Click);
            // 
            // BtnBlkDbl
            // 
            this.BtnBlkDbl.AutoSize = true;
            this.BtnBlkDbl.BackColor = System.Drawing.Color.Orange;
            this.BtnBlkDbl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnBlkDbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnBlkDbl.ForeColor = System.Drawing.Color.White;
            this.BtnBlkDbl.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnBlkDbl.Location = new System.Drawing.Point(141, 166);
            this.BtnBlkDbl.Name = "BtnBlkDbl";
            this.BtnBlkDbl.Size = new System.Drawing.Size(61, 28);
            this.BtnBlkDbl.TabIndex = 30;
            this.BtnBlkDbl.Text = "Blk-2";
            this.BtnBlkDbl.UseVisualStyleBackColor = false;
            this.BtnBlkDbl.Click += new System.EventHandler(this.BtnBlkDbl_Click);
            // 
            // BtnBlkL
            // 
            this.BtnBlkL.AutoSize = true;
            this.BtnBlkL.BackColor = System.Drawing.Color.Orange;
            this.BtnBlkL.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnBlkL.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnBlkL.ForeColor = System.Drawing.Color.White;
            this.BtnBlkL.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnBlkL.Location = new System.Drawing.Point(141, 199);
            this.BtnBlkL.Name = "BtnBlkL";
            this.BtnBlkL.Size = new System.Drawing.Size(26, 28);
            this.BtnBlkL.TabIndex = 31;
            this.BtnBlkL.Text = "L";
            this.BtnBlkL.UseVisualStyleBackColor = false;
            this.BtnBlkL.Click += new System.EventHandler(this.BtnBlkL_Click);
            // 
            // BtnBlkR
            // 
            this.BtnBlkR.AutoSize = true;
            this.BtnBlkR.BackColor = System.Drawing.Color.Orange;
            this.BtnBlkR.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnBlkR.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnBlkR.ForeColor = System.Drawing.Color.White;
            this.BtnBlkR.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnBlkR.Location = new System.Drawing.Point(174, 199);
            this.BtnBlkR.Name = "BtnBlkR";
            this.BtnBlkR.Size = new System.Drawing.Size(28, 28);
            this.BtnBlkR.TabIndex = 32;
            this.BtnBlkR.Text = "R";
            this.BtnBlkR.UseVisualStyleBackColor = false;
            this.BtnBlkR.Click += new System.EventHandler(this.BtnBlkR_Click);
            // 
            // BtnBlkLd
            // 
            this.BtnBlkLd.AutoSize = true;
            this.BtnBlkLd.BackColor = System.Drawing.Color.Orange;
            this.BtnBlkLd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnBlkLd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnBlkLd.ForeColor = System.Drawing.Color.White;
            this.BtnBlkLd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnBlkLd.Location = new System.Drawing.Point(141, 242);
            this.BtnBlkLd.Name = "BtnBlkLd";
            this.BtnBlkLd.Size = new System.Drawing.Size(26, 28);
            this.BtnBlkLd.TabIndex = 33;
            this.BtnBlkLd.Text = "L";
            this.BtnBlkLd.UseVisualStyleBackColor = false;
            this.BtnBlkLd.Click += new System.EventHandler(this.BtnBlkLd_Click);
            // 
            // BtnBlkRd
            // 
            this.BtnBlkRd.AutoSize = true;
            this.BtnBlkRd.BackColor = System.Drawing.Color.Orange;
            this.BtnBlkRd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnBlkRd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnBlkRd.ForeColor = System.Drawing.Color.White;
            this.BtnBlkRd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnBlkRd.Location = new System.Drawing.Point(174, 242);
            this.BtnBlkRd.Name = "BtnBlkRd";
            this.BtnBlkRd.Size = new System.Drawing.Size(28, 28);
            this.BtnBlkRd.TabIndex = 34;
            this.BtnBlkRd.Text = "R";
            this.BtnBlkRd.UseVisualStyleBackColor = false;
            this.BtnBlkRd.Click += new System.EventHandler(this.BtnBlkRd_Click);
            // 
            // BtnSettings
            // 
            this.BtnSettings.BackColor = System.Drawing.Color.DimGray;
            this.BtnSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BtnSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BtnSettings.ForeColor = System.Drawing.Color.White;
            this.BtnSettings.Image = ((System.Drawing.Image)(resources.GetObject("BtnSettings.Image")));
            this.BtnSettings.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BtnSettings.Location = new System.Drawing.Point(159, 364);
            this.BtnSettings.Name = "BtnSettings";
            this.BtnSettings.Size = new System.Drawing.Size(45, 44);
            this.BtnSettings.TabIndex = 35;
            this.BtnSettings.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.BtnSettings.UseVisualStyleBackColor = false;
            this.BtnSettings.Click += new System.EventHandler(this.BtnSettings_Click);
            // 
            // LblFrame
            // 
            this.LblFrame.AutoSize = true;
            this.LblFrame.Location = new System.Drawing.Point(27, 59);
            this.LblFrame.Name = "LblFrame";
            this.LblFrame.Size = new System.Drawing.Size(47, 13);
            this.LblFrame.TabIndex = 36;
            this.LblFrame.Text = "Frame-w";
            this.LblFrame.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CAnFramerToolsDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(214, 482);
            this.ControlBox = false;
            this.Controls.Add(this.LblFrame);
            this.Controls.Add(this.BtnSettings);
            this.Controls.Add(this.BtnBlkRd);
            this.Controls.Add(this.BtnBlkLd);
            this.Controls.Add(this.BtnBlkR);
            this.Controls.Add(this.BtnBlkL);
            this.Controls.Add(this.BtnBlkDbl);
            this.Controls.Add(this.BtnBlkSing);
            this.Controls.Add(this.BtnSingle);
            this.Controls.Add(this.BtnReport);
            this.Controls.Add(this.BtnRender);
            this.Controls.Add(this.BtnLabel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.BtnPanel);
            this.Controls.Add(this.BtnFrame2);
            this.Controls.Add(this.BtnCancel);
            this.Controls.Add(this.BtnFrame);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CAnFramerToolsDlg";
            this.Text = "Analist - Framer";
            this.Load += new System.EventHandler(this.CAnFramerToolsDlg_Load);
            this.Shown += new System.EventHandler(this.CAnFramerToolsDlg_Shown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
