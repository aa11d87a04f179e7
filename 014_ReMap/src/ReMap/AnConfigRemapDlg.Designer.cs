namespace ReMap
{
  partial class AnConfigRemapDlg
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnConfigRemapDlg));
      System.Windows.Forms.Label m_lblTitolo;
      System.Windows.Forms.Button m_btnOk;
      System.Windows.Forms.Button m_btnCancel;
      this.panel5 = new System.Windows.Forms.Panel();
      this.m_cPtcCamere = new System.Windows.Forms.PictureBox();
      this.m_cmbAltitudeType = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.m_ckPolyClose = new System.Windows.Forms.CheckBox();
      this.m_rbSelectLayers = new System.Windows.Forms.RadioButton();
      this.label8 = new System.Windows.Forms.Label();
      this.m_rbExportAll = new System.Windows.Forms.RadioButton();
      this.m_numWidthLine = new System.Windows.Forms.NumericUpDown();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.m_numScaleSolid3D = new System.Windows.Forms.NumericUpDown();
      this.m_ckExtrudePolylines = new System.Windows.Forms.CheckBox();
      this.m_numScTesti = new System.Windows.Forms.NumericUpDown();
      this.label7 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.m_cmbCoorType = new System.Windows.Forms.ComboBox();
      this.m_pnOrigine = new System.Windows.Forms.Panel();
      this.m_linkGestPuntiNoti = new System.Windows.Forms.LinkLabel();
      this.label6 = new System.Windows.Forms.Label();
      this.m_cmbOrigini = new System.Windows.Forms.ComboBox();
      this.m_pnlFuso = new System.Windows.Forms.Panel();
      this.label3 = new System.Windows.Forms.Label();
      this.m_cmbFuso = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.m_cmbLanguage = new System.Windows.Forms.ComboBox();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.groupBox4 = new System.Windows.Forms.GroupBox();
      this.m_txtGoogleApiKey = new System.Windows.Forms.TextBox();
      m_lblTitolo = new System.Windows.Forms.Label();
      m_btnOk = new System.Windows.Forms.Button();
      m_btnCancel = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.m_cPtcCamere)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numWidthLine)).BeginInit();
      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_numScaleSolid3D)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numScTesti)).BeginInit();
      this.groupBox2.SuspendLayout();
      this.m_pnOrigine.SuspendLayout();
      this.m_pnlFuso.SuspendLayout();
      this.groupBox3.SuspendLayout();
      this.groupBox4.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_lblTitolo
      // 
      resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
      m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
      m_lblTitolo.Name = "m_lblTitolo";
      // 
      // m_btnOk
      // 
      resources.ApplyResources(m_btnOk, "m_btnOk");
      m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      m_btnOk.Name = "m_btnOk";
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
      // 
      // panel5
      // 
      this.panel5.BackColor = System.Drawing.Color.Gainsboro;
      resources.ApplyResources(this.panel5, "panel5");
      this.panel5.Name = "panel5";
      // 
      // m_cPtcCamere
      // 
      this.m_cPtcCamere.BackColor = System.Drawing.Color.Transparent;
      this.m_cPtcCamere.Cursor = System.Windows.Forms.Cursors.Arrow;
      resources.ApplyResources(this.m_cPtcCamere, "m_cPtcCamere");
      this.m_cPtcCamere.Name = "m_cPtcCamere";
      this.m_cPtcCamere.TabStop = false;
      // 
      // m_cmbAltitudeType
      // 
      this.m_cmbAltitudeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_cmbAltitudeType.FormattingEnabled = true;
      this.m_cmbAltitudeType.Items.AddRange(new object[] {
            resources.GetString("m_cmbAltitudeType.Items"),
            resources.GetString("m_cmbAltitudeType.Items1"),
            resources.GetString("m_cmbAltitudeType.Items2")});
      resources.ApplyResources(this.m_cmbAltitudeType, "m_cmbAltitudeType");
      this.m_cmbAltitudeType.Name = "m_cmbAltitudeType";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.BackColor = System.Drawing.Color.White;
      this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.label1.Name = "label1";
      // 
      // m_ckPolyClose
      // 
      resources.ApplyResources(this.m_ckPolyClose, "m_ckPolyClose");
      this.m_ckPolyClose.Checked = true;
      this.m_ckPolyClose.CheckState = System.Windows.Forms.CheckState.Checked;
      this.m_ckPolyClose.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.m_ckPolyClose.Name = "m_ckPolyClose";
      this.m_ckPolyClose.UseVisualStyleBackColor = true;
      // 
      // m_rbSelectLayers
      // 
      resources.ApplyResources(this.m_rbSelectLayers, "m_rbSelectLayers");
      this.m_rbSelectLayers.BackColor = System.Drawing.Color.White;
      this.m_rbSelectLayers.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.m_rbSelectLayers.Name = "m_rbSelectLayers";
      this.m_rbSelectLayers.UseVisualStyleBackColor = false;
      // 
      // label8
      // 
      resources.ApplyResources(this.label8, "label8");
      this.label8.BackColor = System.Drawing.Color.White;
      this.label8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.label8.Name = "label8";
      // 
      // m_rbExportAll
      // 
      resources.ApplyResources(this.m_rbExportAll, "m_rbExportAll");
      this.m_rbExportAll.BackColor = System.Drawing.Color.White;
      this.m_rbExportAll.Checked = true;
      this.m_rbExportAll.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.m_rbExportAll.Name = "m_rbExportAll";
      this.m_rbExportAll.TabStop = true;
      this.m_rbExportAll.UseVisualStyleBackColor = false;
      // 
      // m_numWidthLine
      // 
      this.m_numWidthLine.BackColor = System.Drawing.Color.White;
      this.m_numWidthLine.DecimalPlaces = 2;
      resources.ApplyResources(this.m_numWidthLine, "m_numWidthLine");
      this.m_numWidthLine.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.m_numWidthLine.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      this.m_numWidthLine.Maximum = new decimal(new int[] {
            40,
            0,
            0,
            0});
      this.m_numWidthLine.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      this.m_numWidthLine.Name = "m_numWidthLine";
      this.m_numWidthLine.Value = new decimal(new int[] {
            15,
            0,
            0,
            65536});
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.m_numScaleSolid3D);
      this.groupBox1.Controls.Add(this.m_ckExtrudePolylines);
      this.groupBox1.Controls.Add(this.m_numScTesti);
      this.groupBox1.Controls.Add(this.label7);
      this.groupBox1.Controls.Add(this.label4);
      this.groupBox1.Controls.Add(this.label1);
      this.groupBox1.Controls.Add(this.m_cmbAltitudeType);
      this.groupBox1.Controls.Add(this.m_numWidthLine);
      this.groupBox1.Controls.Add(this.m_ckPolyClose);
      this.groupBox1.Controls.Add(this.label8);
      this.groupBox1.ForeColor = System.Drawing.Color.SlateGray;
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // m_numScaleSolid3D
      // 
      this.m_numScaleSolid3D.BackColor = System.Drawing.Color.White;
      this.m_numScaleSolid3D.DecimalPlaces = 3;
      resources.ApplyResources(this.m_numScaleSolid3D, "m_numScaleSolid3D");
      this.m_numScaleSolid3D.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.m_numScaleSolid3D.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      this.m_numScaleSolid3D.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
      this.m_numScaleSolid3D.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            196608});
      this.m_numScaleSolid3D.Name = "m_numScaleSolid3D";
      this.m_numScaleSolid3D.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // m_ckExtrudePolylines
      // 
      resources.ApplyResources(this.m_ckExtrudePolylines, "m_ckExtrudePolylines");
      this.m_ckExtrudePolylines.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.m_ckExtrudePolylines.Name = "m_ckExtrudePolylines";
      this.m_ckExtrudePolylines.UseVisualStyleBackColor = true;
      // 
      // m_numScTesti
      // 
      this.m_numScTesti.BackColor = System.Drawing.Color.White;
      this.m_numScTesti.DecimalPlaces = 2;
      resources.ApplyResources(this.m_numScTesti, "m_numScTesti");
      this.m_numScTesti.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.m_numScTesti.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      this.m_numScTesti.Maximum = new decimal(new int[] {
            40,
            0,
            0,
            0});
      this.m_numScTesti.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      this.m_numScTesti.Name = "m_numScTesti";
      this.m_numScTesti.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // label7
      // 
      resources.ApplyResources(this.label7, "label7");
      this.label7.BackColor = System.Drawing.Color.White;
      this.label7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.label7.Name = "label7";
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.BackColor = System.Drawing.Color.White;
      this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.label4.Name = "label4";
      // 
      // label5
      // 
      resources.ApplyResources(this.label5, "label5");
      this.label5.BackColor = System.Drawing.Color.White;
      this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.label5.Name = "label5";
      // 
      // groupBox2
      // 
      this.groupBox2.Controls.Add(this.m_cmbCoorType);
      this.groupBox2.Controls.Add(this.m_pnOrigine);
      this.groupBox2.Controls.Add(this.m_pnlFuso);
      this.groupBox2.Controls.Add(this.label2);
      this.groupBox2.ForeColor = System.Drawing.Color.SlateGray;
      resources.ApplyResources(this.groupBox2, "groupBox2");
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.TabStop = false;
      // 
      // m_cmbCoorType
      // 
      this.m_cmbCoorType.DisplayMember = "Descrizione";
      this.m_cmbCoorType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_cmbCoorType.FormattingEnabled = true;
      this.m_cmbCoorType.Items.AddRange(new object[] {
            resources.GetString("m_cmbCoorType.Items"),
            resources.GetString("m_cmbCoorType.Items1"),
            resources.GetString("m_cmbCoorType.Items2"),
            resources.GetString("m_cmbCoorType.Items3"),
            resources.GetString("m_cmbCoorType.Items4")});
      resources.ApplyResources(this.m_cmbCoorType, "m_cmbCoorType");
      this.m_cmbCoorType.Name = "m_cmbCoorType";
      this.m_cmbCoorType.SelectedIndexChanged += new System.EventHandler(this.m_cmbCoorType_SelectedIndexChanged);
      // 
      // m_pnOrigine
      // 
      this.m_pnOrigine.Controls.Add(this.m_linkGestPuntiNoti);
      this.m_pnOrigine.Controls.Add(this.label6);
      this.m_pnOrigine.Controls.Add(this.m_cmbOrigini);
      resources.ApplyResources(this.m_pnOrigine, "m_pnOrigine");
      this.m_pnOrigine.Name = "m_pnOrigine";
      // 
      // m_linkGestPuntiNoti
      // 
      resources.ApplyResources(this.m_linkGestPuntiNoti, "m_linkGestPuntiNoti");
      this.m_linkGestPuntiNoti.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
      this.m_linkGestPuntiNoti.LinkColor = System.Drawing.Color.CornflowerBlue;
      this.m_linkGestPuntiNoti.Name = "m_linkGestPuntiNoti";
      this.m_linkGestPuntiNoti.TabStop = true;
      this.m_linkGestPuntiNoti.Click += new System.EventHandler(this.m_linkGestPuntiNoti_Click);
      // 
      // label6
      // 
      resources.ApplyResources(this.label6, "label6");
      this.label6.BackColor = System.Drawing.Color.White;
      this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.label6.Name = "label6";
      // 
      // m_cmbOrigini
      // 
      this.m_cmbOrigini.DisplayMember = "Descrizione";
      this.m_cmbOrigini.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_cmbOrigini.FormattingEnabled = true;
      resources.ApplyResources(this.m_cmbOrigini, "m_cmbOrigini");
      this.m_cmbOrigini.Name = "m_cmbOrigini";
      // 
      // m_pnlFuso
      // 
      this.m_pnlFuso.Controls.Add(this.label3);
      this.m_pnlFuso.Controls.Add(this.m_cmbFuso);
      resources.ApplyResources(this.m_pnlFuso, "m_pnlFuso");
      this.m_pnlFuso.Name = "m_pnlFuso";
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.BackColor = System.Drawing.Color.White;
      this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.label3.Name = "label3";
      // 
      // m_cmbFuso
      // 
      this.m_cmbFuso.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_cmbFuso.FormattingEnabled = true;
      this.m_cmbFuso.Items.AddRange(new object[] {
            resources.GetString("m_cmbFuso.Items"),
            resources.GetString("m_cmbFuso.Items1")});
      resources.ApplyResources(this.m_cmbFuso, "m_cmbFuso");
      this.m_cmbFuso.Name = "m_cmbFuso";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.BackColor = System.Drawing.Color.White;
      this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
      this.label2.Name = "label2";
      // 
      // m_cmbLanguage
      // 
      this.m_cmbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_cmbLanguage.FormattingEnabled = true;
      this.m_cmbLanguage.Items.AddRange(new object[] {
            resources.GetString("m_cmbLanguage.Items"),
            resources.GetString("m_cmbLanguage.Items1")});
      resources.ApplyResources(this.m_cmbLanguage, "m_cmbLanguage");
      this.m_cmbLanguage.Name = "m_cmbLanguage";
      // 
      // groupBox3
      // 
      this.groupBox3.Controls.Add(this.label5);
      this.groupBox3.Controls.Add(this.m_rbSelectLayers);
      this.groupBox3.Controls.Add(this.m_rbExportAll);
      resources.ApplyResources(this.groupBox3, "groupBox3");
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.TabStop = false;
      // 
      // groupBox4
      // 
      this.groupBox4.Controls.Add(this.m_txtGoogleApiKey);
      this.groupBox4.ForeColor = System.Drawing.Color.SlateGray;
      resources.ApplyResources(this.groupBox4, "groupBox4");
      this.groupBox4.Name = "groupBox4";
      this.groupBox4.TabStop = false;
      // 
      // m_txtGoogleApiKey
      // 
      resources.ApplyResources(this.m_txtGoogleApiKey, "m_txtGoogleApiKey");
      this.m_txtGoogleApiKey.Name = "m_txtGoogleApiKey";
      // 
      // AnConfigRemapDlg
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = m_btnCancel;
      this.Controls.Add(this.groupBox4);
      this.Controls.Add(this.groupBox3);
      this.Controls.Add(this.m_cmbLanguage);
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(m_btnOk);
      this.Controls.Add(m_btnCancel);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.panel5);
      this.Controls.Add(this.m_cPtcCamere);
      this.Controls.Add(m_lblTitolo);
      this.Name = "AnConfigRemapDlg";
      this.Load += new System.EventHandler(this.AnConfigRemapDlg_Load);
      ((System.ComponentModel.ISupportInitialize)(this.m_cPtcCamere)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numWidthLine)).EndInit();
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_numScaleSolid3D)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_numScTesti)).EndInit();
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      this.m_pnOrigine.ResumeLayout(false);
      this.m_pnOrigine.PerformLayout();
      this.m_pnlFuso.ResumeLayout(false);
      this.m_pnlFuso.PerformLayout();
      this.groupBox3.ResumeLayout(false);
      this.groupBox3.PerformLayout();
      this.groupBox4.ResumeLayout(false);
      this.groupBox4.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Panel panel5;
    private System.Windows.Forms.PictureBox m_cPtcCamere;
    private System.Windows.Forms.ComboBox m_cmbAltitudeType;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.CheckBox m_ckPolyClose;
    private System.Windows.Forms.RadioButton m_rbSelectLayers;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.RadioButton m_rbExportAll;
    private System.Windows.Forms.NumericUpDown m_numWidthLine;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ComboBox m_cmbFuso;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.NumericUpDown m_numScTesti;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Panel m_pnlFuso;
    private System.Windows.Forms.Panel m_pnOrigine;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.ComboBox m_cmbOrigini;
    private System.Windows.Forms.LinkLabel m_linkGestPuntiNoti;
    private System.Windows.Forms.ComboBox m_cmbCoorType;
    private System.Windows.Forms.ComboBox m_cmbLanguage;
    private System.Windows.Forms.CheckBox m_ckExtrudePolylines;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.NumericUpDown m_numScaleSolid3D;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.GroupBox groupBox4;
    private System.Windows.Forms.TextBox m_txtGoogleApiKey;
  }
}
