namespace ZenriTra
{
	partial class AnpSectionsRbdDlg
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

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.Windows.Forms.Button m_btnOk;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsRbdDlg));
			this.m_lblTitolo = new System.Windows.Forms.Label();
			this.m_dgSections = new System.Windows.Forms.DataGridView();
			this.m_ckSelAll = new System.Windows.Forms.CheckBox();
			this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.m_ckDrawAree = new System.Windows.Forms.CheckBox();
			this.m_ckPrintSection = new System.Windows.Forms.CheckBox();
			this.label16 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.m_ckDrawPicchPlan = new System.Windows.Forms.CheckBox();
			this.m_numHeightPicch = new System.Windows.Forms.NumericUpDown();
			this.m_numQuotaRif = new System.Windows.Forms.NumericUpDown();
			this.label8 = new System.Windows.Forms.Label();
			this.m_numHeightFinche = new System.Windows.Forms.NumericUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.m_NumScalaY = new System.Windows.Forms.NumericUpDown();
			this.m_numFontSize = new System.Windows.Forms.NumericUpDown();
			this.m_NumScalaX = new System.Windows.Forms.NumericUpDown();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.m_btnVideo = new System.Windows.Forms.Button();
			m_btnOk = new System.Windows.Forms.Button();
			System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.m_dgSections)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numHeightPicch)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).BeginInit();
			this.SuspendLayout();
			// 
			// m_btnOk
			// 
			resources.ApplyResources(m_btnOk, "m_btnOk");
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
			// m_dgSections
			// 
			this.m_dgSections.BackgroundColor = System.Drawing.Color.White;
			this.m_dgSections.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_dgSections.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Sunken;
			this.m_dgSections.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			resources.ApplyResources(this.m_dgSections, "m_dgSections");
			this.m_dgSections.Name = "m_dgSections";
			this.m_dgSections.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
			this.m_dgSections.RowHeadersVisible = false;
			// 
			// m_ckSelAll
			// 
			resources.ApplyResources(this.m_ckSelAll, "m_ckSelAll");
			this.m_ckSelAll.Checked = true;
			this.m_ckSelAll.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_ckSelAll.Name = "m_ckSelAll";
			this.m_ckSelAll.UseVisualStyleBackColor = true;
			this.m_ckSelAll.CheckedChanged += new System.EventHandler(this.m_ckSelAll_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.panel2);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.FromArgb(235, 235, 235);
			this.panel2.Controls.Add(this.m_ckDrawAree);
			this.panel2.Controls.Add(this.label16);
			this.panel2.Controls.Add(this.label11);
			this.panel2.Controls.Add(this.m_ckDrawPicchPlan);
			this.panel2.Controls.Add(this.m_numHeightPicch);
			this.panel2.Controls.Add(this.m_numQuotaRif);
			this.panel2.Controls.Add(this.label8);
			this.panel2.Controls.Add(this.m_numHeightFinche);
			this.panel2.Controls.Add(this.label5);
			this.panel2.Controls.Add(this.m_NumScalaY);
			this.panel2.Controls.Add(this.m_numFontSize);
			this.panel2.Controls.Add(this.m_NumScalaX);
			this.panel2.Controls.Add(this.label6);
			this.panel2.Controls.Add(this.label7);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// m_ckDrawAree
			// 
			resources.ApplyResources(this.m_ckDrawAree, "m_ckDrawAree");
			this.m_ckDrawAree.Checked = true;
			this.m_ckDrawAree.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_ckDrawAree.Name = "m_ckDrawAree";
			this.m_ckDrawAree.UseVisualStyleBackColor = true;
			// 
			// m_ckPrintSection
			// 
			resources.ApplyResources(this.m_ckPrintSection, "m_ckPrintSection");
			this.m_ckPrintSection.Checked = true;
			this.m_ckPrintSection.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_ckPrintSection.Name = "m_ckPrintSection";
			this.m_ckPrintSection.UseVisualStyleBackColor = true;
			this.m_ckPrintSection.Text = "Stampa sezioni";
			this.m_ckPrintSection.Location = new System.Drawing.Point(130, 42);
			this.m_ckPrintSection.Checked = false;
			// 
			// label16
			// 
			resources.ApplyResources(this.label16, "label16");
			this.label16.BackColor = System.Drawing.Color.Transparent;
			this.label16.ForeColor = System.Drawing.Color.Black;
			this.label16.Name = "label16";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.BackColor = System.Drawing.Color.Transparent;
			this.label11.ForeColor = System.Drawing.Color.Black;
			this.label11.Name = "label11";
			// 
			// m_ckDrawPicchPlan
			// 
			resources.ApplyResources(this.m_ckDrawPicchPlan, "m_ckDrawPicchPlan");
			this.m_ckDrawPicchPlan.Name = "m_ckDrawPicchPlan";
			this.m_ckDrawPicchPlan.UseVisualStyleBackColor = true;
			// 
			// m_numHeightPicch
			// 
			this.m_numHeightPicch.DecimalPlaces = 1;
			this.m_numHeightPicch.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
			resources.ApplyResources(this.m_numHeightPicch, "m_numHeightPicch");
			this.m_numHeightPicch.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
			this.m_numHeightPicch.Name = "m_numHeightPicch";
			this.m_numHeightPicch.Value = new decimal(new int[] { 7, 0, 0, 65536 });
			// 
			// m_numQuotaRif
			// 
			this.m_numQuotaRif.DecimalPlaces = 2;
			resources.ApplyResources(this.m_numQuotaRif, "m_numQuotaRif");
			this.m_numQuotaRif.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
			this.m_numQuotaRif.Minimum = new decimal(new int[] { 10000, 0, 0, -2147483648 });
			this.m_numQuotaRif.Name = "m_numQuotaRif";
			this.m_numQuotaRif.ValueChanged += new System.EventHandler(this.m_numQuotaRif_ValueChanged);
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.BackColor = System.Drawing.Color.Transparent;
			this.label8.ForeColor = System.Drawing.Color.Black;
			this.label8.Name = "label8";
			// 
			// m_numHeightFinche
			// 
			this.m_numHeightFinche.DecimalPlaces = 2;
			this.m_numHeightFinche.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
			resources.ApplyResources(this.m_numHeightFinche, "m_numHeightFinche");
			this.m_numHeightFinche.Maximum = new decimal(new int[] { 40, 0, 0, 0 });
			this.m_numHeightFinche.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
			this.m_numHeightFinche.Name = "m_numHeightFinche";
			this.m_numHeightFinche.Value = new decimal(new int[] { 125, 0, 0, 65536 });
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.ForeColor = System.Drawing.Color.Black;
			this.label5.Name = "label5";
			// 
			// m_NumScalaY
			// 
			this.m_NumScalaY.Increment = new decimal(new int[] { 500, 0, 0, 0 });
			resources.ApplyResources(this.m_NumScalaY, "m_NumScalaY");
			this.m_NumScalaY.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
			this.m_NumScalaY.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.m_NumScalaY.Name = "m_NumScalaY";
			this.m_NumScalaY.Value = new decimal(new int[] { 500, 0, 0, 0 });
			// 
			// m_numFontSize
			// 
			this.m_numFontSize.DecimalPlaces = 1;
			this.m_numFontSize.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
			resources.ApplyResources(this.m_numFontSize, "m_numFontSize");
			this.m_numFontSize.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
			this.m_numFontSize.Name = "m_numFontSize";
			this.m_numFontSize.Value = new decimal(new int[] { 14, 0, 0, 65536 });
			// 
			// m_NumScalaX
			// 
			this.m_NumScalaX.Increment = new decimal(new int[] { 500, 0, 0, 0 });
			resources.ApplyResources(this.m_NumScalaX, "m_NumScalaX");
			this.m_NumScalaX.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
			this.m_NumScalaX.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.m_NumScalaX.Name = "m_NumScalaX";
			this.m_NumScalaX.Value = new decimal(new int[] { 500, 0, 0, 0 });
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
			// m_btnVideo
			// 
			this.m_btnVideo.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.m_btnVideo, "m_btnVideo");
			this.m_btnVideo.Image = global::ZenriTra.Properties.AnpCustomResource.imgVideoHelp;
			this.m_btnVideo.Name = "m_btnVideo";
			this.m_btnVideo.Tag = "";
			this.m_btnVideo.UseVisualStyleBackColor = true;
			this.m_btnVideo.Click += new System.EventHandler(this.m_btnVideo_Click);
			// 
			// AnpSectionsRbdDlg
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_btnVideo);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.m_ckSelAll);
			this.Controls.Add(this.m_ckPrintSection);
			this.Controls.Add(this.m_dgSections);
			this.Controls.Add(this.m_lblTitolo);
			this.Controls.Add(m_btnOk);
			this.Controls.Add(m_btnCancel);
			this.Name = "AnpSectionsRbdDlg";
			this.Load += new System.EventHandler(this.AnpSectionsRbdDlg_Load);
			((System.ComponentModel.ISupportInitialize)(this.m_dgSections)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numHeightPicch)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label m_lblTitolo;
		private System.Windows.Forms.DataGridView m_dgSections;
		private System.Windows.Forms.CheckBox m_ckSelAll;
		private System.Windows.Forms.ColorDialog m_ColorDlg;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.NumericUpDown m_NumScalaY;
		private System.Windows.Forms.NumericUpDown m_numFontSize;
		private System.Windows.Forms.NumericUpDown m_NumScalaX;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.NumericUpDown m_numQuotaRif;
		public System.Windows.Forms.NumericUpDown m_numHeightFinche;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.CheckBox m_ckDrawPicchPlan;
		private System.Windows.Forms.NumericUpDown m_numHeightPicch;
		private System.Windows.Forms.CheckBox m_ckDrawAree;
		private System.Windows.Forms.CheckBox m_ckPrintSection;
		private System.Windows.Forms.Button m_btnVideo;
	}
}
