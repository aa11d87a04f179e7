namespace ZenriTra
{
    partial class AnpPointsImportDlg
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPointsImportDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cmbFormatFile = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.m_ckTestiQuote = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtGroupName = new System.Windows.Forms.TextBox();
            this.m_grProprieta = new System.Windows.Forms.GroupBox();
            this.m_ckTestiNomi = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_NumScale = new System.Windows.Forms.NumericUpDown();
            this.m_numFontSize = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.m_linkSelPoly = new System.Windows.Forms.LinkLabel();
            this.m_cBtnSelPoly = new System.Windows.Forms.Button();
            this.m_cmbSeparetor = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_rbDrawContourn = new System.Windows.Forms.RadioButton();
            this.m_rbImportPoint = new System.Windows.Forms.RadioButton();
            this.m_pnlModel = new System.Windows.Forms.Panel();
            this.m_lvFiles = new System.Windows.Forms.ListView();
            this.m_cColNomeEntita = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.m_pnlDetails = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_LblColorProj = new System.Windows.Forms.Label();
            this.m_btnColor = new System.Windows.Forms.PictureBox();
            this.m_LinkColorProj = new System.Windows.Forms.LinkLabel();
            this.m_btnVideo = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.m_numFiltro = new System.Windows.Forms.NumericUpDown();
            this.m_cCreateMesh = new System.Windows.Forms.CheckBox();
            this.m_cExportAsTxt = new System.Windows.Forms.CheckBox();
            m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.m_grProprieta.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.m_pnlModel.SuspendLayout();
            this.m_pnlDetails.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFiltro)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnOk.Name = "m_btnOk";
            m_btnOk.TabStop = false;
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_cmbFormatFile
            // 
            this.m_cmbFormatFile.DisplayMember = "PNEZ";
            this.m_cmbFormatFile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbFormatFile.FormattingEnabled = true;
            this.m_cmbFormatFile.Items.AddRange(new object[] {
            resources.GetString("m_cmbFormatFile.Items"),
            resources.GetString("m_cmbFormatFile.Items1"),
            resources.GetString("m_cmbFormatFile.Items2"),
            resources.GetString("m_cmbFormatFile.Items3"),
            resources.GetString("m_cmbFormatFile.Items4"),
            resources.GetString("m_cmbFormatFile.Items5"),
            resources.GetString("m_cmbFormatFile.Items6"),
            resources.GetString("m_cmbFormatFile.Items7"),
            resources.GetString("m_cmbFormatFile.Items8"),
            resources.GetString("m_cmbFormatFile.Items9"),
            resources.GetString("m_cmbFormatFile.Items10"),
            resources.GetString("m_cmbFormatFile.Items11"),
            resources.GetString("m_cmbFormatFile.Items12"),
            resources.GetString("m_cmbFormatFile.Items13"),
            resources.GetString("m_cmbFormatFile.Items14"),
            resources.GetString("m_cmbFormatFile.Items15")});
            resources.ApplyResources(this.m_cmbFormatFile, "m_cmbFormatFile");
            this.m_cmbFormatFile.Name = "m_cmbFormatFile";
            this.m_cmbFormatFile.SelectedIndexChanged += new System.EventHandler(this.m_cmbFormatFile_SelectedIndexChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // openFileDialog1
            // 
            resources.ApplyResources(this.openFileDialog1, "openFileDialog1");
            this.openFileDialog1.Multiselect = true;
            // 
            // m_ckTestiQuote
            // 
            resources.ApplyResources(this.m_ckTestiQuote, "m_ckTestiQuote");
            this.m_ckTestiQuote.Name = "m_ckTestiQuote";
            this.m_ckTestiQuote.UseVisualStyleBackColor = true;
            this.m_ckTestiQuote.CheckedChanged += new System.EventHandler(this.m_ckTesti_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_txtGroupName
            // 
            this.m_txtGroupName.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_txtGroupName, "m_txtGroupName");
            this.m_txtGroupName.Name = "m_txtGroupName";
            // 
            // m_grProprieta
            // 
            this.m_grProprieta.Controls.Add(this.m_ckTestiNomi);
            this.m_grProprieta.Controls.Add(this.label4);
            this.m_grProprieta.Controls.Add(this.m_ckTestiQuote);
            this.m_grProprieta.Controls.Add(this.m_NumScale);
            this.m_grProprieta.Controls.Add(this.m_numFontSize);
            this.m_grProprieta.Controls.Add(this.label6);
            this.m_grProprieta.Controls.Add(this.label7);
            this.m_grProprieta.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.m_grProprieta, "m_grProprieta");
            this.m_grProprieta.Name = "m_grProprieta";
            this.m_grProprieta.TabStop = false;
            // 
            // m_ckTestiNomi
            // 
            resources.ApplyResources(this.m_ckTestiNomi, "m_ckTestiNomi");
            this.m_ckTestiNomi.Name = "m_ckTestiNomi";
            this.m_ckTestiNomi.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_NumScale
            // 
            resources.ApplyResources(this.m_NumScale, "m_NumScale");
            this.m_NumScale.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.m_NumScale.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.m_NumScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_NumScale.Name = "m_NumScale";
            this.m_NumScale.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // m_numFontSize
            // 
            this.m_numFontSize.DecimalPlaces = 1;
            resources.ApplyResources(this.m_numFontSize, "m_numFontSize");
            this.m_numFontSize.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.m_numFontSize.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_numFontSize.Name = "m_numFontSize";
            this.m_numFontSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Name = "label9";
            // 
            // m_linkSelPoly
            // 
            resources.ApplyResources(this.m_linkSelPoly, "m_linkSelPoly");
            this.m_linkSelPoly.BackColor = System.Drawing.Color.Transparent;
            this.m_linkSelPoly.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkSelPoly.Name = "m_linkSelPoly";
            this.m_linkSelPoly.TabStop = true;
            this.m_linkSelPoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkNewBorder_LinkClicked);
            // 
            // m_cBtnSelPoly
            // 
            resources.ApplyResources(this.m_cBtnSelPoly, "m_cBtnSelPoly");
            this.m_cBtnSelPoly.Name = "m_cBtnSelPoly";
            this.m_cBtnSelPoly.UseVisualStyleBackColor = true;
            this.m_cBtnSelPoly.Click += new System.EventHandler(this.m_cBtnSelPoint_Click);
            // 
            // m_cmbSeparetor
            // 
            this.m_cmbSeparetor.FormattingEnabled = true;
            this.m_cmbSeparetor.Items.AddRange(new object[] {
            resources.GetString("m_cmbSeparetor.Items"),
            resources.GetString("m_cmbSeparetor.Items1"),
            resources.GetString("m_cmbSeparetor.Items2"),
            resources.GetString("m_cmbSeparetor.Items3"),
            resources.GetString("m_cmbSeparetor.Items4"),
            resources.GetString("m_cmbSeparetor.Items5"),
            resources.GetString("m_cmbSeparetor.Items6"),
            resources.GetString("m_cmbSeparetor.Items7"),
            resources.GetString("m_cmbSeparetor.Items8"),
            resources.GetString("m_cmbSeparetor.Items9"),
            resources.GetString("m_cmbSeparetor.Items10"),
            resources.GetString("m_cmbSeparetor.Items11"),
            resources.GetString("m_cmbSeparetor.Items12"),
            resources.GetString("m_cmbSeparetor.Items13"),
            resources.GetString("m_cmbSeparetor.Items14"),
            resources.GetString("m_cmbSeparetor.Items15"),
            resources.GetString("m_cmbSeparetor.Items16"),
            resources.GetString("m_cmbSeparetor.Items17")});
            resources.ApplyResources(this.m_cmbSeparetor, "m_cmbSeparetor");
            this.m_cmbSeparetor.Name = "m_cmbSeparetor";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_rbDrawContourn);
            this.groupBox1.Controls.Add(this.m_rbImportPoint);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.m_linkSelPoly);
            this.groupBox1.Controls.Add(this.m_cBtnSelPoly);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_rbDrawContourn
            // 
            resources.ApplyResources(this.m_rbDrawContourn, "m_rbDrawContourn");
            this.m_rbDrawContourn.Name = "m_rbDrawContourn";
            this.m_rbDrawContourn.UseVisualStyleBackColor = true;
            // 
            // m_rbImportPoint
            // 
            resources.ApplyResources(this.m_rbImportPoint, "m_rbImportPoint");
            this.m_rbImportPoint.Checked = true;
            this.m_rbImportPoint.Name = "m_rbImportPoint";
            this.m_rbImportPoint.TabStop = true;
            this.m_rbImportPoint.UseVisualStyleBackColor = true;
            this.m_rbImportPoint.CheckedChanged += new System.EventHandler(this.m_rbImportPoint_CheckedChanged);
            // 
            // m_pnlModel
            // 
            this.m_pnlModel.Controls.Add(this.m_txtGroupName);
            this.m_pnlModel.Controls.Add(this.label1);
            resources.ApplyResources(this.m_pnlModel, "m_pnlModel");
            this.m_pnlModel.Name = "m_pnlModel";
            // 
            // m_lvFiles
            // 
            this.m_lvFiles.BackColor = System.Drawing.Color.White;
            this.m_lvFiles.CheckBoxes = true;
            this.m_lvFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColNomeEntita,
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            resources.ApplyResources(this.m_lvFiles, "m_lvFiles");
            this.m_lvFiles.ForeColor = System.Drawing.Color.DimGray;
            this.m_lvFiles.FullRowSelect = true;
            this.m_lvFiles.GridLines = true;
            this.m_lvFiles.HideSelection = false;
            this.m_lvFiles.MultiSelect = false;
            this.m_lvFiles.Name = "m_lvFiles";
            this.m_lvFiles.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_lvFiles.UseCompatibleStateImageBehavior = false;
            this.m_lvFiles.View = System.Windows.Forms.View.Details;
            this.m_lvFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_lvFiles_KeyDown);
            // 
            // m_cColNomeEntita
            // 
            resources.ApplyResources(this.m_cColNomeEntita, "m_cColNomeEntita");
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Click += new System.EventHandler(this.button1_Click);
            // 
            // m_pnlDetails
            // 
            this.m_pnlDetails.Controls.Add(this.m_grProprieta);
            resources.ApplyResources(this.m_pnlDetails, "m_pnlDetails");
            this.m_pnlDetails.Name = "m_pnlDetails";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_LblColorProj);
            this.groupBox2.Controls.Add(this.m_btnColor);
            this.groupBox2.Controls.Add(this.m_LinkColorProj);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_LblColorProj
            // 
            resources.ApplyResources(this.m_LblColorProj, "m_LblColorProj");
            this.m_LblColorProj.BackColor = System.Drawing.Color.Transparent;
            this.m_LblColorProj.ForeColor = System.Drawing.Color.Black;
            this.m_LblColorProj.Name = "m_LblColorProj";
            // 
            // m_btnColor
            // 
            this.m_btnColor.BackColor = System.Drawing.Color.White;
            this.m_btnColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColor.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnColor, "m_btnColor");
            this.m_btnColor.Name = "m_btnColor";
            this.m_btnColor.TabStop = false;
            this.m_btnColor.Click += new System.EventHandler(this.m_btnColor_Click);
            // 
            // m_LinkColorProj
            // 
            this.m_LinkColorProj.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_LinkColorProj, "m_LinkColorProj");
            this.m_LinkColorProj.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColorProj.Name = "m_LinkColorProj";
            this.m_LinkColorProj.TabStop = true;
            this.m_LinkColorProj.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColorProj.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColorProj_LinkClicked);
            // 
            // m_btnVideo
            // 
            this.m_btnVideo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnVideo, "m_btnVideo");
            this.m_btnVideo.Name = "m_btnVideo";
            this.m_btnVideo.Tag = "";
            this.m_btnVideo.UseVisualStyleBackColor = true;
            this.m_btnVideo.Click += new System.EventHandler(this.m_btnVideo_Click);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // m_numFiltro
            // 
            resources.ApplyResources(this.m_numFiltro, "m_numFiltro");
            this.m_numFiltro.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.m_numFiltro.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.m_numFiltro.Name = "m_numFiltro";
            this.m_numFiltro.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // m_cCreateMesh
            // 
            resources.ApplyResources(this.m_cCreateMesh, "m_cCreateMesh");
            this.m_cCreateMesh.Name = "m_cCreateMesh";
            this.m_cCreateMesh.UseVisualStyleBackColor = true;
            this.m_cCreateMesh.CheckedChanged += new System.EventHandler(this.m_cCreateMesh_CheckedChanged);
            // 
            // m_cExportAsTxt
            // 
            resources.ApplyResources(this.m_cExportAsTxt, "m_cExportAsTxt");
            this.m_cExportAsTxt.Name = "m_cExportAsTxt";
            this.m_cExportAsTxt.UseVisualStyleBackColor = true;
            // 
            // AnpPointsImportDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_cExportAsTxt);
            this.Controls.Add(this.m_cCreateMesh);
            this.Controls.Add(this.m_numFiltro);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.m_btnVideo);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.m_lvFiles);
            this.Controls.Add(this.m_pnlModel);
            this.Controls.Add(this.m_pnlDetails);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_cmbSeparetor);
            this.Controls.Add(this.label5);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_cmbFormatFile);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_lblTitolo);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpPointsImportDlg";
            this.Load += new System.EventHandler(this.AnpPointsInportDlg_Load);
            this.m_grProprieta.ResumeLayout(false);
            this.m_grProprieta.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.m_pnlModel.ResumeLayout(false);
            this.m_pnlModel.PerformLayout();
            this.m_pnlDetails.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFiltro)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox m_cmbFormatFile;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.CheckBox m_ckTestiQuote;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtGroupName;
        private System.Windows.Forms.GroupBox m_grProprieta;
        private System.Windows.Forms.NumericUpDown m_NumScale;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown m_numFontSize;
        private System.Windows.Forms.ComboBox m_cmbSeparetor;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.LinkLabel m_linkSelPoly;
        private System.Windows.Forms.Button m_cBtnSelPoly;
        private System.Windows.Forms.Panel m_pnlModel;
        private System.Windows.Forms.ListView m_lvFiles;
        private System.Windows.Forms.ColumnHeader m_cColNomeEntita;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Panel m_pnlDetails;
        private System.Windows.Forms.RadioButton m_rbDrawContourn;
        private System.Windows.Forms.RadioButton m_rbImportPoint;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label m_LblColorProj;
        private System.Windows.Forms.PictureBox m_btnColor;
        private System.Windows.Forms.LinkLabel m_LinkColorProj;
        private System.Windows.Forms.CheckBox m_ckTestiNomi;
        private System.Windows.Forms.Button m_btnVideo;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown m_numFiltro;
        private System.Windows.Forms.CheckBox m_cCreateMesh;
        private System.Windows.Forms.CheckBox m_cExportAsTxt;
    }
}
