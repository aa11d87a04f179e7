using System.Drawing;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Superfici
{
    partial class AnpSurfaceDiffAnalisysDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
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
            m_txtCloudNameA = new System.Windows.Forms.TextBox();
            m_SelectCloud = new System.Windows.Forms.LinkLabel();
            m_txtCloudNameB = new System.Windows.Forms.TextBox();
            linkLabel1 = new System.Windows.Forms.LinkLabel();
            panel1 = new System.Windows.Forms.Panel();
            m_DX = new System.Windows.Forms.NumericUpDown();
            label5 = new System.Windows.Forms.Label();
            m_DY = new System.Windows.Forms.NumericUpDown();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            TextLayerOut = new System.Windows.Forms.TextBox();
            BtnInvert = new System.Windows.Forms.Button();
            Button m_btnOk = new Button();
            Button m_btnCancel = new Button();
            Button BtnHelp = new Button();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_DX).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_DY).BeginInit();
            SuspendLayout();
            // 
            // m_btnOk
            // 
            m_btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_btnOk.DialogResult = DialogResult.OK;
            m_btnOk.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnOk.ImeMode = ImeMode.NoControl;
            m_btnOk.Location = new Point(348, 255);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.Size = new Size(75, 23);
            m_btnOk.TabIndex = 6;
            m_btnOk.Text = "Create";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            m_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.ForeColor = Color.FromArgb(77, 77, 77);
            m_btnCancel.ImeMode = ImeMode.NoControl;
            m_btnCancel.Location = new Point(429, 255);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Size = new Size(75, 23);
            m_btnCancel.TabIndex = 7;
            m_btnCancel.Text = "Cancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_txtCloudNameA
            // 
            m_txtCloudNameA.BackColor = Color.White;
            m_txtCloudNameA.Location = new Point(182, 55);
            m_txtCloudNameA.Name = "m_txtCloudNameA";
            m_txtCloudNameA.Size = new Size(259, 20);
            m_txtCloudNameA.TabIndex = 1;
            // 
            // m_SelectCloud
            // 
            m_SelectCloud.AutoSize = true;
            m_SelectCloud.ImeMode = ImeMode.NoControl;
            m_SelectCloud.LinkColor = Color.FromArgb(39, 91, 177);
            m_SelectCloud.Location = new Point(76, 58);
            m_SelectCloud.Name = "m_SelectCloud";
            m_SelectCloud.Size = new Size(77, 13);
            m_SelectCloud.TabIndex = 166;
            m_SelectCloud.TabStop = true;
            m_SelectCloud.Text = "Select Cloud A";
            m_SelectCloud.LinkClicked += new LinkLabelLinkClickedEventHandler(m_SelectCloud_LinkClicked);
            // 
            // m_txtCloudNameB
            // 
            m_txtCloudNameB.BackColor = Color.White;
            m_txtCloudNameB.Location = new Point(182, 110);
            m_txtCloudNameB.Name = "m_txtCloudNameB";
            m_txtCloudNameB.Size = new Size(259, 20);
            m_txtCloudNameB.TabIndex = 2;
            // 
            // linkLabel1
            // 
            linkLabel1.AutoSize = true;
            linkLabel1.ImeMode = ImeMode.NoControl;
            linkLabel1.LinkColor = Color.FromArgb(39, 91, 177);
            linkLabel1.Location = new Point(76, 113);
            linkLabel1.Name = "linkLabel1";
            linkLabel1.Size = new Size(77, 13);
            linkLabel1.TabIndex = 168;
            linkLabel1.TabStop = true;
            linkLabel1.Text = "Select Cloud B";
            linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
            // 
            // panel1
            // 
            panel1.Controls.Add(TextLayerOut);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(m_DY);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(m_DX);
            panel1.Controls.Add(label5);
            panel1.Location = new Point(79, 158);
            panel1.Name = "panel1";
            panel1.Size = new Size(362, 78);
            panel1.TabIndex = 172;
            // 
            // m_DX
            // 
            m_DX.DecimalPlaces = 1;
            m_DX.Location = new Point(70, 20);
            m_DX.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            m_DX.Name = "m_DX";
            m_DX.RightToLeft = RightToLeft.No;
            m_DX.Size = new Size(49, 20);
            m_DX.TabIndex = 3;
            m_DX.ThousandsSeparator = true;
            m_DX.Value = new decimal(new int[] { 5, 0, 0, 0 });
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.ImeMode = ImeMode.NoControl;
            label5.Location = new Point(25, 22);
            label5.Name = "label5";
            label5.Size = new Size(39, 13);
            label5.TabIndex = 149;
            label5.Text = "Step X";
            // 
            // m_DY
            // 
            m_DY.DecimalPlaces = 1;
            m_DY.Location = new Point(70, 46);
            m_DY.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            m_DY.Name = "m_DY";
            m_DY.RightToLeft = RightToLeft.No;
            m_DY.Size = new Size(49, 20);
            m_DY.TabIndex = 4;
            m_DY.ThousandsSeparator = true;
            m_DY.Value = new decimal(new int[] { 5, 0, 0, 0 });
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.ImeMode = ImeMode.NoControl;
            label1.Location = new Point(25, 48);
            label1.Name = "label1";
            label1.Size = new Size(39, 13);
            label1.TabIndex = 151;
            label1.Text = "Step Y";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.ImeMode = ImeMode.NoControl;
            label2.Location = new Point(149, 35);
            label2.Name = "label2";
            label2.Size = new Size(59, 13);
            label2.TabIndex = 153;
            label2.Text = "Layer OUT";
            // 
            // TextLayerOut
            // 
            TextLayerOut.BackColor = Color.White;
            TextLayerOut.Enabled = false;
            TextLayerOut.Location = new Point(214, 32);
            TextLayerOut.Name = "TextLayerOut";
            TextLayerOut.Size = new Size(130, 20);
            TextLayerOut.TabIndex = 5;
            TextLayerOut.Text = "ANL_LAYER_DIFF";
            // 
            // BtnHelp
            // 
            BtnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            BtnHelp.ForeColor = Color.FromArgb(77, 77, 77);
            BtnHelp.ImeMode = ImeMode.NoControl;
            BtnHelp.Location = new Point(12, 255);
            BtnHelp.Name = "BtnHelp";
            BtnHelp.Size = new Size(75, 23);
            BtnHelp.TabIndex = 173;
            BtnHelp.Text = "Help";
            BtnHelp.UseVisualStyleBackColor = true;
            BtnHelp.Click += BtnHelp_Click;
            // 
            // BtnInvert
            // 
            BtnInvert.Location = new Point(274, 81);
            BtnInvert.Name = "BtnInvert";
            BtnInvert.Size = new Size(75, 23);
            BtnInvert.TabIndex = 174;
            BtnInvert.Text = "<>";
            BtnInvert.UseVisualStyleBackColor = true;
            BtnInvert.Click += BtnInvert_Click;
            // 
            // AnpSurfaceDiffAnalisysDlg
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(516, 290);
            Controls.Add(BtnInvert);
            Controls.Add(BtnHelp);
            Controls.Add(panel1);
            Controls.Add(m_btnOk);
            Controls.Add(m_btnCancel);
            Controls.Add(m_txtCloudNameB);
            Controls.Add(linkLabel1);
            Controls.Add(m_txtCloudNameA);
            Controls.Add(m_SelectCloud);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AnpSurfaceDiffAnalisysDlg";
            Text = "Melbelix - Surface Differential Analisys";
            Load += new System.EventHandler(AnpSurfaceDiffAnalisysDlg_Load);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)m_DX).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_DY).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox m_txtCloudNameA;
        private System.Windows.Forms.LinkLabel m_SelectCloud;
        private System.Windows.Forms.TextBox m_txtCloudNameB;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox TextLayerOut;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown m_DY;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown m_DX;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button BtnInvert;
    }
}
