namespace ZenriTra.Dialogs.Superfici
{
    partial class AnpSurfaceDsmDlg
    {
        private System.ComponentModel.IContainer components = null;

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
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSurfaceDsmDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_lblModelli = new System.Windows.Forms.Label();
            this.m_btnModelNew = new System.Windows.Forms.Button();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.m_txtBorderNumber = new System.Windows.Forms.Label();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.m_chdCutDsm = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_ckRegen = new System.Windows.Forms.CheckBox();
            this.m_bAddSurface = new System.Windows.Forms.CheckBox();
            this.BtnHelp = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_chkScatteredPattern = new System.Windows.Forms.CheckBox();
            this.lblGridStep = new System.Windows.Forms.Label();
            this.m_NumGridStep = new System.Windows.Forms.NumericUpDown();
            this.m_txtGifName = new System.Windows.Forms.TextBox();
            this.m_SelectCloud = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_lblGeoTiffNumber = new System.Windows.Forms.Label();
            m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumGridStep)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_lblModelli);
            this.groupBox2.Controls.Add(this.m_btnModelNew);
            this.groupBox2.Controls.Add(this.m_cmbModelli);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_lblModelli
            // 
            resources.ApplyResources(this.m_lblModelli, "m_lblModelli");
            this.m_lblModelli.Name = "m_lblModelli";
            // 
            // m_btnModelNew
            // 
            resources.ApplyResources(this.m_btnModelNew, "m_btnModelNew");
            this.m_btnModelNew.Name = "m_btnModelNew";
            this.m_btnModelNew.Tag = "";
            this.m_btnModelNew.UseVisualStyleBackColor = true;
            // 
            // m_cmbModelli
            // 
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
            this.m_cmbModelli.Name = "m_cmbModelli";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.m_txtBorderNumber);
            this.groupBox4.Controls.Add(this.m_cBtnSelPolyLine);
            this.groupBox4.Controls.Add(this.m_chdCutDsm);
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Controls.Add(this.m_cLblSelPoly);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // m_txtBorderNumber
            // 
            resources.ApplyResources(this.m_txtBorderNumber, "m_txtBorderNumber");
            this.m_txtBorderNumber.Name = "m_txtBorderNumber";
            // 
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // m_chdCutDsm
            // 
            resources.ApplyResources(this.m_chdCutDsm, "m_chdCutDsm");
            this.m_chdCutDsm.Name = "m_chdCutDsm";
            this.m_chdCutDsm.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            // 
            // m_cLblSelPoly
            // 
            resources.ApplyResources(this.m_cLblSelPoly, "m_cLblSelPoly");
            this.m_cLblSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelPoly.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_cLblSelPoly.Name = "m_cLblSelPoly";
            this.m_cLblSelPoly.TabStop = true;
            this.m_cLblSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLblSelPoly_LinkClicked);
            // 
            // m_ckRegen
            // 
            resources.ApplyResources(this.m_ckRegen, "m_ckRegen");
            this.m_ckRegen.Name = "m_ckRegen";
            this.m_ckRegen.UseVisualStyleBackColor = true;
            // 
            // m_bAddSurface
            // 
            resources.ApplyResources(this.m_bAddSurface, "m_bAddSurface");
            this.m_bAddSurface.Name = "m_bAddSurface";
            this.m_bAddSurface.UseVisualStyleBackColor = true;
            // 
            // BtnHelp
            // 
            resources.ApplyResources(this.BtnHelp, "BtnHelp");
            this.BtnHelp.Name = "BtnHelp";
            this.BtnHelp.UseVisualStyleBackColor = true;
            this.BtnHelp.Click += new System.EventHandler(this.BtnHelp_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_chkScatteredPattern);
            this.groupBox1.Controls.Add(this.lblGridStep);
            this.groupBox1.Controls.Add(this.m_NumGridStep);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_chkScatteredPattern
            // 
            resources.ApplyResources(this.m_chkScatteredPattern, "m_chkScatteredPattern");
            this.m_chkScatteredPattern.Checked = true;
            this.m_chkScatteredPattern.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_chkScatteredPattern.Name = "m_chkScatteredPattern";
            this.m_chkScatteredPattern.UseVisualStyleBackColor = true;
            // 
            // lblGridStep
            // 
            resources.ApplyResources(this.lblGridStep, "lblGridStep");
            this.lblGridStep.Name = "lblGridStep";
            // 
            // m_NumGridStep
            // 
            this.m_NumGridStep.DecimalPlaces = 2;
            this.m_NumGridStep.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.m_NumGridStep, "m_NumGridStep");
            this.m_NumGridStep.Maximum = new decimal(new int[] {
            1215752191,
            23,
            0,
            0});
            this.m_NumGridStep.Name = "m_NumGridStep";
            this.m_NumGridStep.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // m_txtGifName
            // 
            this.m_txtGifName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtGifName, "m_txtGifName");
            this.m_txtGifName.Name = "m_txtGifName";
            // 
            // m_SelectCloud
            // 
            resources.ApplyResources(this.m_SelectCloud, "m_SelectCloud");
            this.m_SelectCloud.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_SelectCloud.Name = "m_SelectCloud";
            this.m_SelectCloud.TabStop = true;
            this.m_SelectCloud.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_SelectDsm_LinkClicked);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_txtName
            // 
            this.m_txtName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtName, "m_txtName");
            this.m_txtName.Name = "m_txtName";
            // 
            // m_lblGeoTiffNumber
            // 
            resources.ApplyResources(this.m_lblGeoTiffNumber, "m_lblGeoTiffNumber");
            this.m_lblGeoTiffNumber.Name = "m_lblGeoTiffNumber";
            // 
            // AnpSurfaceDsmDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_lblGeoTiffNumber);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.m_ckRegen);
            this.Controls.Add(this.m_bAddSurface);
            this.Controls.Add(this.BtnHelp);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_txtGifName);
            this.Controls.Add(this.m_SelectCloud);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_txtName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "AnpSurfaceDsmDlg";
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumGridStep)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label m_lblModelli;
        private System.Windows.Forms.Button m_btnModelNew;
        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.LinkLabel m_cLblSelPoly;
        private System.Windows.Forms.CheckBox m_ckRegen;
        private System.Windows.Forms.CheckBox m_bAddSurface;
        private System.Windows.Forms.Button BtnHelp;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox m_chkScatteredPattern;
        private System.Windows.Forms.Label lblGridStep;
        private System.Windows.Forms.NumericUpDown m_NumGridStep;
        private System.Windows.Forms.TextBox m_txtGifName;
        private System.Windows.Forms.LinkLabel m_SelectCloud;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.CheckBox m_chdCutDsm;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.Label m_lblGeoTiffNumber;
        private System.Windows.Forms.Label m_txtBorderNumber;
    }
}
