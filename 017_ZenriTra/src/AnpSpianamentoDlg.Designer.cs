namespace ZenriTra
{
    partial class AnpSpianamentoDlg
    {
        /// <summary> 
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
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
            System.Windows.Forms.Button m_btnCancel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSpianamentoDlg));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
            this.m_ckcreateModelProj = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.m_numVolume = new System.Windows.Forms.NumericUpDown();
            this.m_likGetQuotaByVolume = new System.Windows.Forms.LinkLabel();
            this.m_linkGetQuota = new System.Windows.Forms.LinkLabel();
            this.m_ckSpInverso = new System.Windows.Forms.CheckBox();
            this.m_btnGetQuota = new System.Windows.Forms.Button();
            this.m_numQuotaBase = new System.Windows.Forms.NumericUpDown();
            this.m_ckSpianOrizz = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_btnColorProj = new System.Windows.Forms.PictureBox();
            this.m_LinkColorProj = new System.Windows.Forms.LinkLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.m_cmbRappAngleInf = new System.Windows.Forms.ComboBox();
            this.m_cmbRappAngleSup = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_numCampionamento = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.m_numAngleEnd = new System.Windows.Forms.NumericUpDown();
            this.m_numAngleStart = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.m_btnFolderNew = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_ckCalcVolume = new System.Windows.Forms.CheckBox();
            this.m_btnVideo = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numVolume)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaBase)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorProj)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCampionamento)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleStart)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.m_cLblSelPoly);
            this.groupBox1.Controls.Add(this.m_cBtnSelPolyLine);
            this.groupBox1.ForeColor = System.Drawing.Color.DimGray;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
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
            // m_cBtnSelPolyLine
            // 
            resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
            this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
            this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
            this.m_cBtnSelPolyLine.Click += new System.EventHandler(this.m_cBtnSelPolyLine_Click);
            // 
            // m_ckcreateModelProj
            // 
            resources.ApplyResources(this.m_ckcreateModelProj, "m_ckcreateModelProj");
            this.m_ckcreateModelProj.Checked = true;
            this.m_ckcreateModelProj.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckcreateModelProj.Name = "m_ckcreateModelProj";
            this.m_ckcreateModelProj.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.panel3);
            this.groupBox2.Controls.Add(this.panel1);
            this.groupBox2.Controls.Add(this.panel2);
            this.groupBox2.ForeColor = System.Drawing.Color.DimGray;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.panel3.Controls.Add(this.m_numVolume);
            this.panel3.Controls.Add(this.m_likGetQuotaByVolume);
            this.panel3.Controls.Add(this.m_linkGetQuota);
            this.panel3.Controls.Add(this.m_ckSpInverso);
            this.panel3.Controls.Add(this.m_btnGetQuota);
            this.panel3.Controls.Add(this.m_numQuotaBase);
            this.panel3.Controls.Add(this.m_ckSpianOrizz);
            this.panel3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panel3.Name = "panel3";
            // 
            // m_numVolume
            // 
            resources.ApplyResources(this.m_numVolume, "m_numVolume");
            this.m_numVolume.DecimalPlaces = 2;
            this.m_numVolume.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_numVolume.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.m_numVolume.Name = "m_numVolume";
            // 
            // m_likGetQuotaByVolume
            // 
            resources.ApplyResources(this.m_likGetQuotaByVolume, "m_likGetQuotaByVolume");
            this.m_likGetQuotaByVolume.ActiveLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_likGetQuotaByVolume.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_likGetQuotaByVolume.Name = "m_likGetQuotaByVolume";
            this.m_likGetQuotaByVolume.TabStop = true;
            this.m_likGetQuotaByVolume.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_likGetQuotaByVolume.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_likGetQuotaByVolume_LinkClicked);
            // 
            // m_linkGetQuota
            // 
            resources.ApplyResources(this.m_linkGetQuota, "m_linkGetQuota");
            this.m_linkGetQuota.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_linkGetQuota.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_linkGetQuota.Name = "m_linkGetQuota";
            this.m_linkGetQuota.TabStop = true;
            this.m_linkGetQuota.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkGetQuota_LinkClicked);
            // 
            // m_ckSpInverso
            // 
            resources.ApplyResources(this.m_ckSpInverso, "m_ckSpInverso");
            this.m_ckSpInverso.Name = "m_ckSpInverso";
            this.m_ckSpInverso.UseVisualStyleBackColor = true;
            this.m_ckSpInverso.CheckedChanged += new System.EventHandler(this.m_ckSpInverso_CheckedChanged);
            // 
            // m_btnGetQuota
            // 
            resources.ApplyResources(this.m_btnGetQuota, "m_btnGetQuota");
            this.m_btnGetQuota.Name = "m_btnGetQuota";
            this.m_btnGetQuota.UseVisualStyleBackColor = true;
            this.m_btnGetQuota.Click += new System.EventHandler(this.m_btnGetQuota_Click);
            // 
            // m_numQuotaBase
            // 
            resources.ApplyResources(this.m_numQuotaBase, "m_numQuotaBase");
            this.m_numQuotaBase.DecimalPlaces = 2;
            this.m_numQuotaBase.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_numQuotaBase.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.m_numQuotaBase.Name = "m_numQuotaBase";
            // 
            // m_ckSpianOrizz
            // 
            resources.ApplyResources(this.m_ckSpianOrizz, "m_ckSpianOrizz");
            this.m_ckSpianOrizz.Checked = true;
            this.m_ckSpianOrizz.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckSpianOrizz.Name = "m_ckSpianOrizz";
            this.m_ckSpianOrizz.UseVisualStyleBackColor = true;
            this.m_ckSpianOrizz.CheckedChanged += new System.EventHandler(this.m_ckSpianOrizz_CheckedChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.panel1.Controls.Add(this.m_btnColorProj);
            this.panel1.Controls.Add(this.m_ckcreateModelProj);
            this.panel1.Controls.Add(this.m_LinkColorProj);
            this.panel1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panel1.Name = "panel1";
            // 
            // m_btnColorProj
            // 
            resources.ApplyResources(this.m_btnColorProj, "m_btnColorProj");
            this.m_btnColorProj.BackColor = System.Drawing.Color.Red;
            this.m_btnColorProj.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColorProj.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnColorProj.Name = "m_btnColorProj";
            this.m_btnColorProj.TabStop = false;
            // 
            // m_LinkColorProj
            // 
            resources.ApplyResources(this.m_LinkColorProj, "m_LinkColorProj");
            this.m_LinkColorProj.ActiveLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_LinkColorProj.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
            this.m_LinkColorProj.Name = "m_LinkColorProj";
            this.m_LinkColorProj.TabStop = true;
            this.m_LinkColorProj.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColorProj.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColorProj_LinkClicked);
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
            this.panel2.Controls.Add(this.m_cmbRappAngleInf);
            this.panel2.Controls.Add(this.m_cmbRappAngleSup);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.m_numCampionamento);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.m_numAngleEnd);
            this.panel2.Controls.Add(this.m_numAngleStart);
            this.panel2.Controls.Add(this.label4);
            this.panel2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panel2.Name = "panel2";
            // 
            // m_cmbRappAngleInf
            // 
            resources.ApplyResources(this.m_cmbRappAngleInf, "m_cmbRappAngleInf");
            this.m_cmbRappAngleInf.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbRappAngleInf.FormattingEnabled = true;
            this.m_cmbRappAngleInf.Items.AddRange(new object[] {
            resources.GetString("m_cmbRappAngleInf.Items"),
            resources.GetString("m_cmbRappAngleInf.Items1"),
            resources.GetString("m_cmbRappAngleInf.Items2"),
            resources.GetString("m_cmbRappAngleInf.Items3"),
            resources.GetString("m_cmbRappAngleInf.Items4"),
            resources.GetString("m_cmbRappAngleInf.Items5"),
            resources.GetString("m_cmbRappAngleInf.Items6"),
            resources.GetString("m_cmbRappAngleInf.Items7"),
            resources.GetString("m_cmbRappAngleInf.Items8"),
            resources.GetString("m_cmbRappAngleInf.Items9"),
            resources.GetString("m_cmbRappAngleInf.Items10"),
            resources.GetString("m_cmbRappAngleInf.Items11"),
            resources.GetString("m_cmbRappAngleInf.Items12"),
            resources.GetString("m_cmbRappAngleInf.Items13"),
            resources.GetString("m_cmbRappAngleInf.Items14"),
            resources.GetString("m_cmbRappAngleInf.Items15"),
            resources.GetString("m_cmbRappAngleInf.Items16")});
            this.m_cmbRappAngleInf.Name = "m_cmbRappAngleInf";
            this.m_cmbRappAngleInf.SelectedIndexChanged += new System.EventHandler(this.m_cmbRappAngleInf_SelectedIndexChanged);
            // 
            // m_cmbRappAngleSup
            // 
            resources.ApplyResources(this.m_cmbRappAngleSup, "m_cmbRappAngleSup");
            this.m_cmbRappAngleSup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbRappAngleSup.FormattingEnabled = true;
            this.m_cmbRappAngleSup.Items.AddRange(new object[] {
            resources.GetString("m_cmbRappAngleSup.Items"),
            resources.GetString("m_cmbRappAngleSup.Items1"),
            resources.GetString("m_cmbRappAngleSup.Items2"),
            resources.GetString("m_cmbRappAngleSup.Items3"),
            resources.GetString("m_cmbRappAngleSup.Items4"),
            resources.GetString("m_cmbRappAngleSup.Items5"),
            resources.GetString("m_cmbRappAngleSup.Items6"),
            resources.GetString("m_cmbRappAngleSup.Items7"),
            resources.GetString("m_cmbRappAngleSup.Items8"),
            resources.GetString("m_cmbRappAngleSup.Items9"),
            resources.GetString("m_cmbRappAngleSup.Items10"),
            resources.GetString("m_cmbRappAngleSup.Items11"),
            resources.GetString("m_cmbRappAngleSup.Items12"),
            resources.GetString("m_cmbRappAngleSup.Items13"),
            resources.GetString("m_cmbRappAngleSup.Items14"),
            resources.GetString("m_cmbRappAngleSup.Items15"),
            resources.GetString("m_cmbRappAngleSup.Items16")});
            this.m_cmbRappAngleSup.Name = "m_cmbRappAngleSup";
            this.m_cmbRappAngleSup.SelectedIndexChanged += new System.EventHandler(this.m_cmbRappAngleSup_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_numCampionamento
            // 
            resources.ApplyResources(this.m_numCampionamento, "m_numCampionamento");
            this.m_numCampionamento.Name = "m_numCampionamento";
            this.m_numCampionamento.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // m_numAngleEnd
            // 
            resources.ApplyResources(this.m_numAngleEnd, "m_numAngleEnd");
            this.m_numAngleEnd.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.m_numAngleEnd.Name = "m_numAngleEnd";
            this.m_numAngleEnd.Value = new decimal(new int[] {
            45,
            0,
            0,
            0});
            // 
            // m_numAngleStart
            // 
            resources.ApplyResources(this.m_numAngleStart, "m_numAngleStart");
            this.m_numAngleStart.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.m_numAngleStart.Name = "m_numAngleStart";
            this.m_numAngleStart.Value = new decimal(new int[] {
            45,
            0,
            0,
            0});
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_cmbModelli
            // 
            resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            this.m_cmbModelli.Name = "m_cmbModelli";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_txtName
            // 
            resources.ApplyResources(this.m_txtName, "m_txtName");
            this.m_txtName.BackColor = System.Drawing.Color.White;
            this.m_txtName.Name = "m_txtName";
            // 
            // m_btnOK
            // 
            resources.ApplyResources(this.m_btnOK, "m_btnOK");
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.UseVisualStyleBackColor = true;
            this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
            // 
            // m_btnFolderNew
            // 
            resources.ApplyResources(this.m_btnFolderNew, "m_btnFolderNew");
            this.m_btnFolderNew.Name = "m_btnFolderNew";
            this.m_btnFolderNew.Tag = "";
            this.m_btnFolderNew.UseVisualStyleBackColor = true;
            this.m_btnFolderNew.Click += new System.EventHandler(this.m_btnFolderNew_Click);
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.m_ckCalcVolume);
            this.groupBox3.ForeColor = System.Drawing.Color.DimGray;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // m_ckCalcVolume
            // 
            resources.ApplyResources(this.m_ckCalcVolume, "m_ckCalcVolume");
            this.m_ckCalcVolume.ForeColor = System.Drawing.Color.Black;
            this.m_ckCalcVolume.Name = "m_ckCalcVolume";
            this.m_ckCalcVolume.UseVisualStyleBackColor = true;
            // 
            // m_btnVideo
            // 
            resources.ApplyResources(this.m_btnVideo, "m_btnVideo");
            this.m_btnVideo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnVideo.Image = global::ZenriTra.Properties.AnpCustomResource.imgVideoHelp;
            this.m_btnVideo.Name = "m_btnVideo";
            this.m_btnVideo.Tag = "";
            this.m_btnVideo.UseVisualStyleBackColor = true;
            this.m_btnVideo.Click += new System.EventHandler(this.m_btnVideo_Click);
            // 
            // AnpSpianamentoDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_btnVideo);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.m_btnFolderNew);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "AnpSpianamentoDlg";
            this.Load += new System.EventHandler(this.AnpTerrSbancamentoDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numVolume)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaBase)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColorProj)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCampionamento)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleStart)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.LinkLabel m_cLblSelPoly;
        private System.Windows.Forms.Button m_cBtnSelPolyLine;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown m_numCampionamento;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_numAngleEnd;
        private System.Windows.Forms.NumericUpDown m_numAngleStart;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.CheckBox m_ckcreateModelProj;
        private System.Windows.Forms.PictureBox m_btnColorProj;
        private System.Windows.Forms.LinkLabel m_LinkColorProj;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ColorDialog m_ColorDlg;
        private System.Windows.Forms.Button m_btnOK;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.CheckBox m_ckSpianOrizz;
        private System.Windows.Forms.NumericUpDown m_numQuotaBase;
        private System.Windows.Forms.Button m_btnFolderNew;
        private System.Windows.Forms.CheckBox m_ckSpInverso;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox m_ckCalcVolume;
        private System.Windows.Forms.LinkLabel m_linkGetQuota;
        private System.Windows.Forms.Button m_btnGetQuota;
        private System.Windows.Forms.ComboBox m_cmbRappAngleSup;
        private System.Windows.Forms.ComboBox m_cmbRappAngleInf;
        private System.Windows.Forms.NumericUpDown m_numVolume;
        private System.Windows.Forms.LinkLabel m_likGetQuotaByVolume;
        private System.Windows.Forms.Button m_btnVideo;
    }
}
