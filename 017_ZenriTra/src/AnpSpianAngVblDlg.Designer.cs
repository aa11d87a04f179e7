namespace ZenriTra
{
	partial class AnpSpianAngVblDlg
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.Windows.Forms.Button m_btnCancel;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSpianAngVblDlg));
			this.m_btnOK = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.m_txtName = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.m_linkGetQuota = new System.Windows.Forms.LinkLabel();
			this.m_btnGetQuota = new System.Windows.Forms.Button();
			this.m_numQuotaBase = new System.Windows.Forms.NumericUpDown();
			this.m_ckSpianOrizz = new System.Windows.Forms.CheckBox();
			this.m_cmbModelli = new System.Windows.Forms.ComboBox();
			this.m_lblTitolo = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
			this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
			this.m_cLVProgrAngle = new System.Windows.Forms.ListView();
			this.m_cColProgressiva = new System.Windows.Forms.ColumnHeader();
			this.m_cColAngle1 = new System.Windows.Forms.ColumnHeader();
			this.m_cColAngle2 = new System.Windows.Forms.ColumnHeader();
			this.label1 = new System.Windows.Forms.Label();
			this.m_btnInsRow = new System.Windows.Forms.LinkLabel();
			this.m_btnDelRow = new System.Windows.Forms.LinkLabel();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.m_ckDrawSurfExt = new System.Windows.Forms.CheckBox();
			m_btnCancel = new System.Windows.Forms.Button();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numQuotaBase)).BeginInit();
			this.groupBox1.SuspendLayout();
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
			m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
			// 
			// m_btnOK
			// 
			resources.ApplyResources(this.m_btnOK, "m_btnOK");
			this.m_btnOK.Name = "m_btnOK";
			this.m_btnOK.UseVisualStyleBackColor = true;
			this.m_btnOK.Click += new System.EventHandler(this.m_btnOK_Click);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// m_txtName
			// 
			this.m_txtName.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.m_txtName, "m_txtName");
			this.m_txtName.Name = "m_txtName";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
			this.panel3.Controls.Add(this.m_linkGetQuota);
			this.panel3.Controls.Add(this.m_btnGetQuota);
			this.panel3.Controls.Add(this.m_numQuotaBase);
			this.panel3.Controls.Add(this.m_ckSpianOrizz);
			this.panel3.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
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
			// m_btnGetQuota
			// 
			resources.ApplyResources(this.m_btnGetQuota, "m_btnGetQuota");
			this.m_btnGetQuota.Name = "m_btnGetQuota";
			this.m_btnGetQuota.UseVisualStyleBackColor = true;
			this.m_btnGetQuota.Click += new System.EventHandler(this.m_btnGetQuota_Click);
			// 
			// m_numQuotaBase
			// 
			this.m_numQuotaBase.DecimalPlaces = 2;
			resources.ApplyResources(this.m_numQuotaBase, "m_numQuotaBase");
			this.m_numQuotaBase.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
			this.m_numQuotaBase.Minimum = new decimal(new int[] { 100000, 0, 0, -2147483648 });
			this.m_numQuotaBase.Name = "m_numQuotaBase";
			// 
			// m_ckSpianOrizz
			// 
			resources.ApplyResources(this.m_ckSpianOrizz, "m_ckSpianOrizz");
			this.m_ckSpianOrizz.Checked = true;
			this.m_ckSpianOrizz.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_ckSpianOrizz.Name = "m_ckSpianOrizz";
			this.m_ckSpianOrizz.UseVisualStyleBackColor = true;
			// 
			// m_cmbModelli
			// 
			this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbModelli.FormattingEnabled = true;
			resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
			this.m_cmbModelli.Name = "m_cmbModelli";
			// 
			// m_lblTitolo
			// 
			resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
			this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
			this.m_lblTitolo.Name = "m_lblTitolo";
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.Color.Transparent;
			this.groupBox1.Controls.Add(this.m_cLblSelPoly);
			this.groupBox1.Controls.Add(this.m_cBtnSelPolyLine);
			this.groupBox1.ForeColor = System.Drawing.Color.DimGray;
			resources.ApplyResources(this.groupBox1, "groupBox1");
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
			// m_cLVProgrAngle
			// 
			this.m_cLVProgrAngle.BackColor = System.Drawing.Color.White;
			this.m_cLVProgrAngle.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.m_cColProgressiva,
				this.m_cColAngle1,
				this.m_cColAngle2});
			resources.ApplyResources(this.m_cLVProgrAngle, "m_cLVProgrAngle");
			this.m_cLVProgrAngle.ForeColor = System.Drawing.Color.DimGray;
			this.m_cLVProgrAngle.FullRowSelect = true;
			this.m_cLVProgrAngle.GridLines = true;
			this.m_cLVProgrAngle.HideSelection = false;
			this.m_cLVProgrAngle.MultiSelect = false;
			this.m_cLVProgrAngle.Name = "m_cLVProgrAngle";
			this.m_cLVProgrAngle.UseCompatibleStateImageBehavior = false;
			this.m_cLVProgrAngle.View = System.Windows.Forms.View.Details;
			this.m_cLVProgrAngle.DoubleClick += new System.EventHandler(this.m_cLVProgrAngle_DoubleClick);
			// 
			// m_cColProgressiva
			// 
			resources.ApplyResources(this.m_cColProgressiva, "m_cColProgressiva");
			// 
			// m_cColAngle1
			// 
			resources.ApplyResources(this.m_cColAngle1, "m_cColAngle1");
			// 
			// m_cColAngle2
			// 
			resources.ApplyResources(this.m_cColAngle2, "m_cColAngle2");
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// m_btnInsRow
			// 
			resources.ApplyResources(this.m_btnInsRow, "m_btnInsRow");
			this.m_btnInsRow.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
			this.m_btnInsRow.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
			this.m_btnInsRow.Name = "m_btnInsRow";
			this.m_btnInsRow.TabStop = true;
			this.m_btnInsRow.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_btnInsRow_LinkClicked);
			// 
			// m_btnDelRow
			// 
			resources.ApplyResources(this.m_btnDelRow, "m_btnDelRow");
			this.m_btnDelRow.DisabledLinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
			this.m_btnDelRow.LinkColor = System.Drawing.Color.FromArgb(39, 91, 177);
			this.m_btnDelRow.Name = "m_btnDelRow";
			this.m_btnDelRow.TabStop = true;
			this.m_btnDelRow.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_btnDelRow_LinkClicked);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.m_ckDrawSurfExt);
			this.groupBox3.ForeColor = System.Drawing.Color.DimGray;
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// m_ckDrawSurfExt
			// 
			resources.ApplyResources(this.m_ckDrawSurfExt, "m_ckDrawSurfExt");
			this.m_ckDrawSurfExt.ForeColor = System.Drawing.Color.Black;
			this.m_ckDrawSurfExt.Name = "m_ckDrawSurfExt";
			this.m_ckDrawSurfExt.UseVisualStyleBackColor = true;
			// 
			// AnpSpianAngVblDlg
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.m_btnDelRow);
			this.Controls.Add(this.m_btnInsRow);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_cLVProgrAngle);
			this.Controls.Add(this.m_btnOK);
			this.Controls.Add(m_btnCancel);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.m_txtName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.m_cmbModelli);
			this.Controls.Add(this.m_lblTitolo);
			this.Controls.Add(this.groupBox1);
			this.Name = "AnpSpianAngVblDlg";
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numQuotaBase)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Button m_btnOK;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox m_txtName;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.LinkLabel m_linkGetQuota;
		private System.Windows.Forms.Button m_btnGetQuota;
		private System.Windows.Forms.NumericUpDown m_numQuotaBase;
		private System.Windows.Forms.CheckBox m_ckSpianOrizz;
		private System.Windows.Forms.ComboBox m_cmbModelli;
		private System.Windows.Forms.Label m_lblTitolo;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.LinkLabel m_cLblSelPoly;
		private System.Windows.Forms.Button m_cBtnSelPolyLine;
		private System.Windows.Forms.ListView m_cLVProgrAngle;
		private System.Windows.Forms.ColumnHeader m_cColProgressiva;
		private System.Windows.Forms.ColumnHeader m_cColAngle1;
		private System.Windows.Forms.ColumnHeader m_cColAngle2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel m_btnInsRow;
		private System.Windows.Forms.LinkLabel m_btnDelRow;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.CheckBox m_ckDrawSurfExt;
	}
}
