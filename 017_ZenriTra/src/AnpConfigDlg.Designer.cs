namespace ZenriTra
{
	partial class AnpConfigDlg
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
			System.Windows.Forms.Label m_lblTitolo;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpConfigDlg));
			this.label8 = new System.Windows.Forms.Label();
			this.panel5 = new System.Windows.Forms.Panel();
			this.m_cPtcCamere = new System.Windows.Forms.PictureBox();
			this.m_cBtnOk = new System.Windows.Forms.Button();
			this.m_cmbLanguage = new System.Windows.Forms.ComboBox();
			this.PnlCloud = new System.Windows.Forms.TabControl();
			this.PnlAnalist = new System.Windows.Forms.TabPage();
			this.btnMatterSales = new System.Windows.Forms.Button();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.m_ckPolyFaceMesh = new System.Windows.Forms.CheckBox();
			this.m_cmHatch = new System.Windows.Forms.ComboBox();
			this.m_ckReportError = new System.Windows.Forms.CheckBox();
			this.m_numTrattScale = new System.Windows.Forms.NumericUpDown();
			this.m_cmbCifreDecimal = new System.Windows.Forms.ComboBox();
			this.label9 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.m_numOffsetAree = new System.Windows.Forms.NumericUpDown();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.m_btnTrattAree = new System.Windows.Forms.Button();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.m_ckGooglePlugin = new System.Windows.Forms.CheckBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.m_numDistMinPicchetti = new System.Windows.Forms.NumericUpDown();
			this.label12 = new System.Windows.Forms.Label();
			this.m_numDistQuoteProj = new System.Windows.Forms.NumericUpDown();
			this.label11 = new System.Windows.Forms.Label();
			this.m_linkModTesti = new System.Windows.Forms.LinkLabel();
			this.m_numDiffQuoteProj = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.m_numDistPend = new System.Windows.Forms.NumericUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_cmbArrotIng = new System.Windows.Forms.ComboBox();
			this.label13 = new System.Windows.Forms.Label();
			this.m_NumQuoteProj = new System.Windows.Forms.NumericUpDown();
			this.m_NumProj = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.groupBox8 = new System.Windows.Forms.GroupBox();
			this.label25 = new System.Windows.Forms.Label();
			this.m_cmbPointCacheSize = new System.Windows.Forms.ComboBox();
			this.ckUpY = new System.Windows.Forms.CheckBox();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.label17 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.label19 = new System.Windows.Forms.Label();
			this.CtrMinPanelWidth = new System.Windows.Forms.NumericUpDown();
			this.label20 = new System.Windows.Forms.Label();
			this.CtrlSubPanelWidth = new System.Windows.Forms.NumericUpDown();
			this.label21 = new System.Windows.Forms.Label();
			this.label22 = new System.Windows.Forms.Label();
			this.CtrlMaxPanelWidth = new System.Windows.Forms.NumericUpDown();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label23 = new System.Windows.Forms.Label();
			this.PrjPointSample = new System.Windows.Forms.NumericUpDown();
			this.label24 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.lblTransparencyDescr = new System.Windows.Forms.Label();
			this.PrjTransparency = new System.Windows.Forms.NumericUpDown();
			this.label14 = new System.Windows.Forms.Label();
			this.PrjTextSize = new System.Windows.Forms.NumericUpDown();
			this.lblTextSize = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.CtrlMaxDistPrj = new System.Windows.Forms.NumericUpDown();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.groupBoxParam = new System.Windows.Forms.GroupBox();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.m_ckDebug = new System.Windows.Forms.CheckBox();
			m_lblTitolo = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.m_cPtcCamere)).BeginInit();
			this.PnlCloud.SuspendLayout();
			this.PnlAnalist.SuspendLayout();
			this.groupBox6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numTrattScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numOffsetAree)).BeginInit();
			this.groupBox5.SuspendLayout();
			this.groupBox4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numDistMinPicchetti)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numDistQuoteProj)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numDiffQuoteProj)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numDistPend)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_NumQuoteProj)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumProj)).BeginInit();
			this.tabPage2.SuspendLayout();
			this.groupBox8.SuspendLayout();
			this.groupBox7.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.CtrMinPanelWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.CtrlSubPanelWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.CtrlMaxPanelWidth)).BeginInit();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PrjPointSample)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PrjTransparency)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PrjTextSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.CtrlMaxDistPrj)).BeginInit();
			this.tabPage1.SuspendLayout();
			this.groupBoxParam.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_lblTitolo
			// 
			resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
			m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
			m_lblTitolo.Name = "m_lblTitolo";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.ForeColor = System.Drawing.Color.DimGray;
			this.label8.Name = "label8";
			// 
			// panel5
			// 
			resources.ApplyResources(this.panel5, "panel5");
			this.panel5.BackColor = System.Drawing.Color.Gainsboro;
			this.panel5.Name = "panel5";
			// 
			// m_cPtcCamere
			// 
			resources.ApplyResources(this.m_cPtcCamere, "m_cPtcCamere");
			this.m_cPtcCamere.BackColor = System.Drawing.Color.Transparent;
			this.m_cPtcCamere.Name = "m_cPtcCamere";
			this.m_cPtcCamere.TabStop = false;
			// 
			// m_cBtnOk
			// 
			resources.ApplyResources(this.m_cBtnOk, "m_cBtnOk");
			this.m_cBtnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			this.m_cBtnOk.Name = "m_cBtnOk";
			this.m_cBtnOk.UseVisualStyleBackColor = true;
			this.m_cBtnOk.Click += new System.EventHandler(this.m_cBtnOk_Click);
			// 
			// m_cmbLanguage
			// 
			resources.ApplyResources(this.m_cmbLanguage, "m_cmbLanguage");
			this.m_cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbLanguage.FormattingEnabled = true;
			this.m_cmbLanguage.Items.AddRange(new object[] {
			resources.GetString("m_cmbLanguage.Items"),
			resources.GetString("m_cmbLanguage.Items1")});
			this.m_cmbLanguage.Name = "m_cmbLanguage";
			// 
			// PnlCloud
			// 
			resources.ApplyResources(this.PnlCloud, "PnlCloud");
			this.PnlCloud.Controls.Add(this.PnlAnalist);
			this.PnlCloud.Controls.Add(this.tabPage2);
			this.PnlCloud.Controls.Add(this.tabPage1);
			this.PnlCloud.Name = "PnlCloud";
			this.PnlCloud.SelectedIndex = 0;
			// 
			// PnlAnalist
			// 
			resources.ApplyResources(this.PnlAnalist, "PnlAnalist");
			this.PnlAnalist.Controls.Add(this.btnMatterSales);
			this.PnlAnalist.Controls.Add(this.groupBox6);
			this.PnlAnalist.Controls.Add(this.groupBox5);
			this.PnlAnalist.Controls.Add(this.groupBox4);
			this.PnlAnalist.Controls.Add(this.groupBox2);
			this.PnlAnalist.Controls.Add(this.groupBox1);
			this.PnlAnalist.Name = "PnlAnalist";
			this.PnlAnalist.UseVisualStyleBackColor = true;
			// 
			// btnMatterSales
			// 
			resources.ApplyResources(this.btnMatterSales, "btnMatterSales");
			this.btnMatterSales.Name = "btnMatterSales";
			this.btnMatterSales.UseVisualStyleBackColor = true;
			this.btnMatterSales.Click += new System.EventHandler(this.btnMatterSales_Click);
			// 
			// groupBox6
			// 
			resources.ApplyResources(this.groupBox6, "groupBox6");
			this.groupBox6.Controls.Add(this.m_ckPolyFaceMesh);
			this.groupBox6.Controls.Add(this.m_cmHatch);
			this.groupBox6.Controls.Add(this.m_ckReportError);
			this.groupBox6.Controls.Add(this.m_numTrattScale);
			this.groupBox6.Controls.Add(this.m_cmbCifreDecimal);
			this.groupBox6.Controls.Add(this.label9);
			this.groupBox6.Controls.Add(this.label10);
			this.groupBox6.Controls.Add(this.m_numOffsetAree);
			this.groupBox6.Controls.Add(this.label6);
			this.groupBox6.Controls.Add(this.label7);
			this.groupBox6.Controls.Add(this.m_btnTrattAree);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.TabStop = false;
			// 
			// m_ckPolyFaceMesh
			// 
			resources.ApplyResources(this.m_ckPolyFaceMesh, "m_ckPolyFaceMesh");
			this.m_ckPolyFaceMesh.Name = "m_ckPolyFaceMesh";
			this.m_ckPolyFaceMesh.TabStop = false;
			this.m_ckPolyFaceMesh.UseVisualStyleBackColor = true;
			// 
			// m_cmHatch
			// 
			resources.ApplyResources(this.m_cmHatch, "m_cmHatch");
			this.m_cmHatch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmHatch.FormattingEnabled = true;
			this.m_cmHatch.Items.AddRange(new object[] {
			resources.GetString("m_cmHatch.Items"),
			resources.GetString("m_cmHatch.Items1"),
			resources.GetString("m_cmHatch.Items2"),
			resources.GetString("m_cmHatch.Items3"),
			resources.GetString("m_cmHatch.Items4"),
			resources.GetString("m_cmHatch.Items5"),
			resources.GetString("m_cmHatch.Items6"),
			resources.GetString("m_cmHatch.Items7"),
			resources.GetString("m_cmHatch.Items8"),
			resources.GetString("m_cmHatch.Items9"),
			resources.GetString("m_cmHatch.Items10"),
			resources.GetString("m_cmHatch.Items11"),
			resources.GetString("m_cmHatch.Items12"),
			resources.GetString("m_cmHatch.Items13"),
			resources.GetString("m_cmHatch.Items14"),
			resources.GetString("m_cmHatch.Items15"),
			resources.GetString("m_cmHatch.Items16"),
			resources.GetString("m_cmHatch.Items17"),
			resources.GetString("m_cmHatch.Items18"),
			resources.GetString("m_cmHatch.Items19"),
			resources.GetString("m_cmHatch.Items20"),
			resources.GetString("m_cmHatch.Items21"),
			resources.GetString("m_cmHatch.Items22"),
			resources.GetString("m_cmHatch.Items23")});
			this.m_cmHatch.Name = "m_cmHatch";
			// 
			// m_ckReportError
			// 
			resources.ApplyResources(this.m_ckReportError, "m_ckReportError");
			this.m_ckReportError.Name = "m_ckReportError";
			this.m_ckReportError.UseVisualStyleBackColor = true;
			// 
			// m_numTrattScale
			// 
			resources.ApplyResources(this.m_numTrattScale, "m_numTrattScale");
			this.m_numTrattScale.DecimalPlaces = 5;
			this.m_numTrattScale.Increment = new decimal(new int[] {
			1,
			0,
			0,
			458752});
			this.m_numTrattScale.Name = "m_numTrattScale";
			this.m_numTrattScale.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			// 
			// m_cmbCifreDecimal
			// 
			resources.ApplyResources(this.m_cmbCifreDecimal, "m_cmbCifreDecimal");
			this.m_cmbCifreDecimal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbCifreDecimal.FormattingEnabled = true;
			this.m_cmbCifreDecimal.Items.AddRange(new object[] {
			resources.GetString("m_cmbCifreDecimal.Items"),
			resources.GetString("m_cmbCifreDecimal.Items1"),
			resources.GetString("m_cmbCifreDecimal.Items2"),
			resources.GetString("m_cmbCifreDecimal.Items3"),
			resources.GetString("m_cmbCifreDecimal.Items4")});
			this.m_cmbCifreDecimal.Name = "m_cmbCifreDecimal";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// m_numOffsetAree
			// 
			resources.ApplyResources(this.m_numOffsetAree, "m_numOffsetAree");
			this.m_numOffsetAree.DecimalPlaces = 2;
			this.m_numOffsetAree.Increment = new decimal(new int[] {
			1,
			0,
			0,
			131072});
			this.m_numOffsetAree.Maximum = new decimal(new int[] {
			3,
			0,
			0,
			65536});
			this.m_numOffsetAree.Name = "m_numOffsetAree";
			this.m_numOffsetAree.Value = new decimal(new int[] {
			1,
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
			// m_btnTrattAree
			// 
			resources.ApplyResources(this.m_btnTrattAree, "m_btnTrattAree");
			this.m_btnTrattAree.Name = "m_btnTrattAree";
			this.m_btnTrattAree.UseVisualStyleBackColor = true;
			// 
			// groupBox5
			// 
			resources.ApplyResources(this.groupBox5, "groupBox5");
			this.groupBox5.Controls.Add(this.m_ckGooglePlugin);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.TabStop = false;
			// 
			// m_ckGooglePlugin
			// 
			resources.ApplyResources(this.m_ckGooglePlugin, "m_ckGooglePlugin");
			this.m_ckGooglePlugin.Name = "m_ckGooglePlugin";
			this.m_ckGooglePlugin.UseVisualStyleBackColor = true;
			// 
			// groupBox4
			// 
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.Controls.Add(this.m_numDistMinPicchetti);
			this.groupBox4.Controls.Add(this.label12);
			this.groupBox4.Controls.Add(this.m_numDistQuoteProj);
			this.groupBox4.Controls.Add(this.label11);
			this.groupBox4.Controls.Add(this.m_linkModTesti);
			this.groupBox4.Controls.Add(this.m_numDiffQuoteProj);
			this.groupBox4.Controls.Add(this.label4);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
			// 
			// m_numDistMinPicchetti
			// 
			resources.ApplyResources(this.m_numDistMinPicchetti, "m_numDistMinPicchetti");
			this.m_numDistMinPicchetti.DecimalPlaces = 2;
			this.m_numDistMinPicchetti.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.m_numDistMinPicchetti.Name = "m_numDistMinPicchetti";
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// m_numDistQuoteProj
			// 
			resources.ApplyResources(this.m_numDistQuoteProj, "m_numDistQuoteProj");
			this.m_numDistQuoteProj.DecimalPlaces = 2;
			this.m_numDistQuoteProj.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.m_numDistQuoteProj.Name = "m_numDistQuoteProj";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// m_linkModTesti
			// 
			resources.ApplyResources(this.m_linkModTesti, "m_linkModTesti");
			this.m_linkModTesti.Name = "m_linkModTesti";
			this.m_linkModTesti.TabStop = true;
			// 
			// m_numDiffQuoteProj
			// 
			resources.ApplyResources(this.m_numDiffQuoteProj, "m_numDiffQuoteProj");
			this.m_numDiffQuoteProj.DecimalPlaces = 2;
			this.m_numDiffQuoteProj.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.m_numDiffQuoteProj.Maximum = new decimal(new int[] {
			10,
			0,
			0,
			0});
			this.m_numDiffQuoteProj.Name = "m_numDiffQuoteProj";
			this.m_numDiffQuoteProj.Value = new decimal(new int[] {
			2,
			0,
			0,
			65536});
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this.m_numDistPend);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// m_numDistPend
			// 
			resources.ApplyResources(this.m_numDistPend, "m_numDistPend");
			this.m_numDistPend.Maximum = new decimal(new int[] {
			200,
			0,
			0,
			0});
			this.m_numDistPend.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.m_numDistPend.Name = "m_numDistPend";
			this.m_numDistPend.Value = new decimal(new int[] {
			50,
			0,
			0,
			0});
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.m_cmbArrotIng);
			this.groupBox1.Controls.Add(this.label13);
			this.groupBox1.Controls.Add(this.m_NumQuoteProj);
			this.groupBox1.Controls.Add(this.m_NumProj);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// m_cmbArrotIng
			// 
			resources.ApplyResources(this.m_cmbArrotIng, "m_cmbArrotIng");
			this.m_cmbArrotIng.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbArrotIng.FormattingEnabled = true;
			this.m_cmbArrotIng.Items.AddRange(new object[] {
			resources.GetString("m_cmbArrotIng.Items"),
			resources.GetString("m_cmbArrotIng.Items1"),
			resources.GetString("m_cmbArrotIng.Items2"),
			resources.GetString("m_cmbArrotIng.Items3")});
			this.m_cmbArrotIng.Name = "m_cmbArrotIng";
			// 
			// label13
			// 
			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// m_NumQuoteProj
			// 
			resources.ApplyResources(this.m_NumQuoteProj, "m_NumQuoteProj");
			this.m_NumQuoteProj.DecimalPlaces = 2;
			this.m_NumQuoteProj.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.m_NumQuoteProj.Maximum = new decimal(new int[] {
			5,
			0,
			0,
			65536});
			this.m_NumQuoteProj.Name = "m_NumQuoteProj";
			this.m_NumQuoteProj.Value = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			// 
			// m_NumProj
			// 
			resources.ApplyResources(this.m_NumProj, "m_NumProj");
			this.m_NumProj.DecimalPlaces = 2;
			this.m_NumProj.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.m_NumProj.Maximum = new decimal(new int[] {
			2,
			0,
			0,
			65536});
			this.m_NumProj.Name = "m_NumProj";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// tabPage2
			// 
			resources.ApplyResources(this.tabPage2, "tabPage2");
			this.tabPage2.Controls.Add(this.groupBox8);
			this.tabPage2.Controls.Add(this.groupBox7);
			this.tabPage2.Controls.Add(this.groupBox3);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// groupBox8
			// 
			resources.ApplyResources(this.groupBox8, "groupBox8");
			this.groupBox8.Controls.Add(this.label25);
			this.groupBox8.Controls.Add(this.m_cmbPointCacheSize);
			this.groupBox8.Controls.Add(this.ckUpY);
			this.groupBox8.Name = "groupBox8";
			this.groupBox8.TabStop = false;
			// 
			// label25
			// 
			resources.ApplyResources(this.label25, "label25");
			this.label25.Name = "label25";
			// 
			// m_cmbPointCacheSize
			// 
			resources.ApplyResources(this.m_cmbPointCacheSize, "m_cmbPointCacheSize");
			this.m_cmbPointCacheSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbPointCacheSize.FormattingEnabled = true;
			this.m_cmbPointCacheSize.Items.AddRange(new object[] {
			resources.GetString("m_cmbPointCacheSize.Items"),
			resources.GetString("m_cmbPointCacheSize.Items1"),
			resources.GetString("m_cmbPointCacheSize.Items2")});
			this.m_cmbPointCacheSize.Name = "m_cmbPointCacheSize";
			// 
			// ckUpY
			// 
			resources.ApplyResources(this.ckUpY, "ckUpY");
			this.ckUpY.Name = "ckUpY";
			this.ckUpY.UseVisualStyleBackColor = true;
			// 
			// groupBox7
			// 
			resources.ApplyResources(this.groupBox7, "groupBox7");
			this.groupBox7.Controls.Add(this.label17);
			this.groupBox7.Controls.Add(this.label18);
			this.groupBox7.Controls.Add(this.label19);
			this.groupBox7.Controls.Add(this.CtrMinPanelWidth);
			this.groupBox7.Controls.Add(this.label20);
			this.groupBox7.Controls.Add(this.CtrlSubPanelWidth);
			this.groupBox7.Controls.Add(this.label21);
			this.groupBox7.Controls.Add(this.label22);
			this.groupBox7.Controls.Add(this.CtrlMaxPanelWidth);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.TabStop = false;
			// 
			// label17
			// 
			resources.ApplyResources(this.label17, "label17");
			this.label17.Name = "label17";
			// 
			// label18
			// 
			resources.ApplyResources(this.label18, "label18");
			this.label18.Name = "label18";
			// 
			// label19
			// 
			resources.ApplyResources(this.label19, "label19");
			this.label19.Name = "label19";
			// 
			// CtrMinPanelWidth
			// 
			resources.ApplyResources(this.CtrMinPanelWidth, "CtrMinPanelWidth");
			this.CtrMinPanelWidth.DecimalPlaces = 3;
			this.CtrMinPanelWidth.Maximum = new decimal(new int[] {
			35,
			0,
			0,
			131072});
			this.CtrMinPanelWidth.Minimum = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this.CtrMinPanelWidth.Name = "CtrMinPanelWidth";
			this.CtrMinPanelWidth.Value = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			// 
			// label20
			// 
			resources.ApplyResources(this.label20, "label20");
			this.label20.Name = "label20";
			// 
			// CtrlSubPanelWidth
			// 
			resources.ApplyResources(this.CtrlSubPanelWidth, "CtrlSubPanelWidth");
			this.CtrlSubPanelWidth.DecimalPlaces = 3;
			this.CtrlSubPanelWidth.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.CtrlSubPanelWidth.Maximum = new decimal(new int[] {
			8,
			0,
			0,
			65536});
			this.CtrlSubPanelWidth.Minimum = new decimal(new int[] {
			25,
			0,
			0,
			131072});
			this.CtrlSubPanelWidth.Name = "CtrlSubPanelWidth";
			this.CtrlSubPanelWidth.Value = new decimal(new int[] {
			6,
			0,
			0,
			65536});
			// 
			// label21
			// 
			resources.ApplyResources(this.label21, "label21");
			this.label21.Name = "label21";
			// 
			// label22
			// 
			resources.ApplyResources(this.label22, "label22");
			this.label22.Name = "label22";
			// 
			// CtrlMaxPanelWidth
			// 
			resources.ApplyResources(this.CtrlMaxPanelWidth, "CtrlMaxPanelWidth");
			this.CtrlMaxPanelWidth.DecimalPlaces = 3;
			this.CtrlMaxPanelWidth.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.CtrlMaxPanelWidth.Maximum = new decimal(new int[] {
			15,
			0,
			0,
			65536});
			this.CtrlMaxPanelWidth.Minimum = new decimal(new int[] {
			9,
			0,
			0,
			65536});
			this.CtrlMaxPanelWidth.Name = "CtrlMaxPanelWidth";
			this.CtrlMaxPanelWidth.Value = new decimal(new int[] {
			12,
			0,
			0,
			65536});
			// 
			// groupBox3
			// 
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Controls.Add(this.label23);
			this.groupBox3.Controls.Add(this.PrjPointSample);
			this.groupBox3.Controls.Add(this.label24);
			this.groupBox3.Controls.Add(this.label16);
			this.groupBox3.Controls.Add(this.label15);
			this.groupBox3.Controls.Add(this.lblTransparencyDescr);
			this.groupBox3.Controls.Add(this.PrjTransparency);
			this.groupBox3.Controls.Add(this.label14);
			this.groupBox3.Controls.Add(this.PrjTextSize);
			this.groupBox3.Controls.Add(this.lblTextSize);
			this.groupBox3.Controls.Add(this.label3);
			this.groupBox3.Controls.Add(this.CtrlMaxDistPrj);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// label23
			// 
			resources.ApplyResources(this.label23, "label23");
			this.label23.Name = "label23";
			// 
			// PrjPointSample
			// 
			resources.ApplyResources(this.PrjPointSample, "PrjPointSample");
			this.PrjPointSample.Maximum = new decimal(new int[] {
			100000000,
			0,
			0,
			0});
			this.PrjPointSample.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.PrjPointSample.Name = "PrjPointSample";
			this.PrjPointSample.Value = new decimal(new int[] {
			10,
			0,
			0,
			0});
			// 
			// label24
			// 
			resources.ApplyResources(this.label24, "label24");
			this.label24.Name = "label24";
			// 
			// label16
			// 
			resources.ApplyResources(this.label16, "label16");
			this.label16.Name = "label16";
			// 
			// label15
			// 
			resources.ApplyResources(this.label15, "label15");
			this.label15.Name = "label15";
			// 
			// lblTransparencyDescr
			// 
			resources.ApplyResources(this.lblTransparencyDescr, "lblTransparencyDescr");
			this.lblTransparencyDescr.Name = "lblTransparencyDescr";
			// 
			// PrjTransparency
			// 
			resources.ApplyResources(this.PrjTransparency, "PrjTransparency");
			this.PrjTransparency.Name = "PrjTransparency";
			this.PrjTransparency.Value = new decimal(new int[] {
			70,
			0,
			0,
			0});
			// 
			// label14
			// 
			resources.ApplyResources(this.label14, "label14");
			this.label14.Name = "label14";
			// 
			// PrjTextSize
			// 
			resources.ApplyResources(this.PrjTextSize, "PrjTextSize");
			this.PrjTextSize.DecimalPlaces = 2;
			this.PrjTextSize.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.PrjTextSize.Maximum = new decimal(new int[] {
			10,
			0,
			0,
			0});
			this.PrjTextSize.Name = "PrjTextSize";
			this.PrjTextSize.Value = new decimal(new int[] {
			2,
			0,
			0,
			65536});
			// 
			// lblTextSize
			// 
			resources.ApplyResources(this.lblTextSize, "lblTextSize");
			this.lblTextSize.Name = "lblTextSize";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// CtrlMaxDistPrj
			// 
			resources.ApplyResources(this.CtrlMaxDistPrj, "CtrlMaxDistPrj");
			this.CtrlMaxDistPrj.DecimalPlaces = 2;
			this.CtrlMaxDistPrj.Increment = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.CtrlMaxDistPrj.Maximum = new decimal(new int[] {
			1000,
			0,
			0,
			0});
			this.CtrlMaxDistPrj.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			196608});
			this.CtrlMaxDistPrj.Name = "CtrlMaxDistPrj";
			this.CtrlMaxDistPrj.Value = new decimal(new int[] {
			5,
			0,
			0,
			65536});
			// 
			// tabPage1
			// 
			resources.ApplyResources(this.tabPage1, "tabPage1");
			this.tabPage1.Controls.Add(this.groupBoxParam);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// groupBoxParam
			// 
			resources.ApplyResources(this.groupBoxParam, "groupBoxParam");
			this.groupBoxParam.Controls.Add(this.checkBox1);
			this.groupBoxParam.Controls.Add(this.m_ckDebug);
			this.groupBoxParam.Name = "groupBoxParam";
			this.groupBoxParam.TabStop = false;
			// 
			// checkBox1
			// 
			resources.ApplyResources(this.checkBox1, "checkBox1");
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// m_ckDebug
			// 
			resources.ApplyResources(this.m_ckDebug, "m_ckDebug");
			this.m_ckDebug.Name = "m_ckDebug";
			this.m_ckDebug.UseVisualStyleBackColor = true;
			// 
			// AnpConfigDlg
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.PnlCloud);
			this.Controls.Add(this.m_cmbLanguage);
			this.Controls.Add(this.m_cBtnOk);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.panel5);
			this.Controls.Add(this.m_cPtcCamere);
			this.Controls.Add(m_lblTitolo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AnpConfigDlg";
			this.Load += new System.EventHandler(this.AnpConfigDlg_Load);
			((System.ComponentModel.ISupportInitialize)(this.m_cPtcCamere)).EndInit();
			this.PnlCloud.ResumeLayout(false);
			this.PnlAnalist.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numTrattScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numOffsetAree)).EndInit();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numDistMinPicchetti)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numDistQuoteProj)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numDiffQuoteProj)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numDistPend)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_NumQuoteProj)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumProj)).EndInit();
			this.tabPage2.ResumeLayout(false);
			this.groupBox8.ResumeLayout(false);
			this.groupBox8.PerformLayout();
			this.groupBox7.ResumeLayout(false);
			this.groupBox7.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.CtrMinPanelWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.CtrlSubPanelWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.CtrlMaxPanelWidth)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.PrjPointSample)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PrjTransparency)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PrjTextSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.CtrlMaxDistPrj)).EndInit();
			this.tabPage1.ResumeLayout(false);
			this.groupBoxParam.ResumeLayout(false);
			this.groupBoxParam.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.PictureBox m_cPtcCamere;
		private System.Windows.Forms.Button m_cBtnOk;
		private System.Windows.Forms.ComboBox m_cmbLanguage;
		private System.Windows.Forms.TabControl PnlCloud;
		private System.Windows.Forms.TabPage PnlAnalist;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.CheckBox m_ckPolyFaceMesh;
		private System.Windows.Forms.ComboBox m_cmHatch;
		private System.Windows.Forms.CheckBox m_ckReportError;
		private System.Windows.Forms.NumericUpDown m_numTrattScale;
		private System.Windows.Forms.ComboBox m_cmbCifreDecimal;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.NumericUpDown m_numOffsetAree;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button m_btnTrattAree;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.CheckBox m_ckGooglePlugin;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.NumericUpDown m_numDistMinPicchetti;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.NumericUpDown m_numDistQuoteProj;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.LinkLabel m_linkModTesti;
		private System.Windows.Forms.NumericUpDown m_numDiffQuoteProj;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.NumericUpDown m_numDistPend;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ComboBox m_cmbArrotIng;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.NumericUpDown m_NumQuoteProj;
		private System.Windows.Forms.NumericUpDown m_NumProj;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown CtrlMaxDistPrj;
		private System.Windows.Forms.NumericUpDown PrjTextSize;
		private System.Windows.Forms.Label lblTextSize;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label lblTransparencyDescr;
		private System.Windows.Forms.NumericUpDown PrjTransparency;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.NumericUpDown CtrMinPanelWidth;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.NumericUpDown CtrlSubPanelWidth;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.NumericUpDown CtrlMaxPanelWidth;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.GroupBox groupBoxParam;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.CheckBox m_ckDebug;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.NumericUpDown PrjPointSample;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.GroupBox groupBox8;
		private System.Windows.Forms.CheckBox ckUpY;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.ComboBox m_cmbPointCacheSize;
		private System.Windows.Forms.Button btnMatterSales;
	}
}
