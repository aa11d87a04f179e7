namespace ZenriTra
{
    partial class AnpSurfaceDlg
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSurfaceDlg));
            System.Windows.Forms.Button m_btnCancel;
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_btnColor = new System.Windows.Forms.PictureBox();
            this.m_LinkColorProj = new System.Windows.Forms.LinkLabel();
            this.m_LblColorProj = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_numFiltro = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
            this.label2 = new System.Windows.Forms.Label();
            this.m_linkNewBorder = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.m_NumMaxLato = new System.Windows.Forms.NumericUpDown();
            this.m_cBtnSelPoint = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_ckPrintSurf = new System.Windows.Forms.CheckBox();
            this.m_ckPolyFaceMesh = new System.Windows.Forms.CheckBox();
            this.m_ckVerifyIntersects = new System.Windows.Forms.CheckBox();
            this.m_ckEsclTriangles = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_lkViewPolyBorder = new System.Windows.Forms.LinkLabel();
            this.m_lkDelPolyBorder = new System.Windows.Forms.LinkLabel();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_linkHides = new System.Windows.Forms.LinkLabel();
            this.m_btnHides = new System.Windows.Forms.Button();
            this.m_btnModelNew = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_btnVideo = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFiltro)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumMaxLato)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnOk.Name = "m_btnOk";
            this.toolTip1.SetToolTip(m_btnOk, resources.GetString("m_btnOk.ToolTip"));
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.Name = "m_btnCancel";
            this.toolTip1.SetToolTip(m_btnCancel, resources.GetString("m_btnCancel.ToolTip"));
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_cmbModelli
            // 
            resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            this.m_cmbModelli.Name = "m_cmbModelli";
            this.toolTip1.SetToolTip(this.m_cmbModelli, resources.GetString("m_cmbModelli.ToolTip"));
            this.m_cmbModelli.SelectedIndexChanged += new System.EventHandler(this.m_cmbModelli_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.toolTip1.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            // 
            // m_txtName
            // 
            resources.ApplyResources(this.m_txtName, "m_txtName");
            this.m_txtName.BackColor = System.Drawing.Color.White;
            this.m_txtName.Name = "m_txtName";
            this.toolTip1.SetToolTip(this.m_txtName, resources.GetString("m_txtName.ToolTip"));
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            this.toolTip1.SetToolTip(this.m_lblTitolo, resources.GetString("m_lblTitolo.ToolTip"));
            // 
            // m_btnColor
            // 
            resources.ApplyResources(this.m_btnColor, "m_btnColor");
            this.m_btnColor.BackColor = System.Drawing.Color.Red;
            this.m_btnColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_btnColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnColor.Name = "m_btnColor";
            this.m_btnColor.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnColor, resources.GetString("m_btnColor.ToolTip"));
            this.m_btnColor.Click += new System.EventHandler(this.m_btnColor_Click);
            // 
            // m_LinkColorProj
            // 
            resources.ApplyResources(this.m_LinkColorProj, "m_LinkColorProj");
            this.m_LinkColorProj.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColorProj.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkColorProj.Name = "m_LinkColorProj";
            this.m_LinkColorProj.TabStop = true;
            this.toolTip1.SetToolTip(this.m_LinkColorProj, resources.GetString("m_LinkColorProj.ToolTip"));
            this.m_LinkColorProj.VisitedLinkColor = System.Drawing.Color.Gray;
            this.m_LinkColorProj.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColorProj_LinkClicked);
            // 
            // m_LblColorProj
            // 
            resources.ApplyResources(this.m_LblColorProj, "m_LblColorProj");
            this.m_LblColorProj.BackColor = System.Drawing.Color.Transparent;
            this.m_LblColorProj.ForeColor = System.Drawing.Color.Black;
            this.m_LblColorProj.Name = "m_LblColorProj";
            this.toolTip1.SetToolTip(this.m_LblColorProj, resources.GetString("m_LblColorProj.ToolTip"));
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.m_numFiltro);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.m_LblColorProj);
            this.groupBox1.Controls.Add(this.m_btnColor);
            this.groupBox1.Controls.Add(this.m_LinkColorProj);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox1, resources.GetString("groupBox1.ToolTip"));
            // 
            // m_numFiltro
            // 
            resources.ApplyResources(this.m_numFiltro, "m_numFiltro");
            this.m_numFiltro.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_numFiltro.Name = "m_numFiltro";
            this.toolTip1.SetToolTip(this.m_numFiltro, resources.GetString("m_numFiltro.ToolTip"));
            this.m_numFiltro.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Name = "label6";
            this.toolTip1.SetToolTip(this.label6, resources.GetString("label6.ToolTip"));
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            this.toolTip1.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
            // 
            // m_linkNewBorder
            // 
            resources.ApplyResources(this.m_linkNewBorder, "m_linkNewBorder");
            this.m_linkNewBorder.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkNewBorder.Name = "m_linkNewBorder";
            this.m_linkNewBorder.TabStop = true;
            this.toolTip1.SetToolTip(this.m_linkNewBorder, resources.GetString("m_linkNewBorder.ToolTip"));
            this.m_linkNewBorder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkNewBorder_LinkClicked);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.toolTip1.SetToolTip(this.label3, resources.GetString("label3.ToolTip"));
            // 
            // m_NumMaxLato
            // 
            resources.ApplyResources(this.m_NumMaxLato, "m_NumMaxLato");
            this.m_NumMaxLato.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_NumMaxLato.Name = "m_NumMaxLato";
            this.toolTip1.SetToolTip(this.m_NumMaxLato, resources.GetString("m_NumMaxLato.ToolTip"));
            this.m_NumMaxLato.Value = new decimal(new int[] {
            80,
            0,
            0,
            0});
            this.m_NumMaxLato.ValueChanged += new System.EventHandler(this.m_NumMaxLato_ValueChanged);
            // 
            // m_cBtnSelPoint
            // 
            resources.ApplyResources(this.m_cBtnSelPoint, "m_cBtnSelPoint");
            this.m_cBtnSelPoint.Name = "m_cBtnSelPoint";
            this.toolTip1.SetToolTip(this.m_cBtnSelPoint, resources.GetString("m_cBtnSelPoint.ToolTip"));
            this.m_cBtnSelPoint.UseVisualStyleBackColor = true;
            this.m_cBtnSelPoint.Click += new System.EventHandler(this.m_cBtnSelPoint_Click);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.m_ckPrintSurf);
            this.groupBox2.Controls.Add(this.m_ckPolyFaceMesh);
            this.groupBox2.Controls.Add(this.m_ckVerifyIntersects);
            this.groupBox2.Controls.Add(this.m_ckEsclTriangles);
            this.groupBox2.Controls.Add(this.m_NumMaxLato);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox2, resources.GetString("groupBox2.ToolTip"));
            // 
            // m_ckPrintSurf
            // 
            resources.ApplyResources(this.m_ckPrintSurf, "m_ckPrintSurf");
            this.m_ckPrintSurf.Name = "m_ckPrintSurf";
            this.toolTip1.SetToolTip(this.m_ckPrintSurf, resources.GetString("m_ckPrintSurf.ToolTip"));
            this.m_ckPrintSurf.UseVisualStyleBackColor = true;
            // 
            // m_ckPolyFaceMesh
            // 
            resources.ApplyResources(this.m_ckPolyFaceMesh, "m_ckPolyFaceMesh");
            this.m_ckPolyFaceMesh.Name = "m_ckPolyFaceMesh";
            this.toolTip1.SetToolTip(this.m_ckPolyFaceMesh, resources.GetString("m_ckPolyFaceMesh.ToolTip"));
            this.m_ckPolyFaceMesh.UseVisualStyleBackColor = true;
            // 
            // m_ckVerifyIntersects
            // 
            resources.ApplyResources(this.m_ckVerifyIntersects, "m_ckVerifyIntersects");
            this.m_ckVerifyIntersects.Checked = true;
            this.m_ckVerifyIntersects.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckVerifyIntersects.Name = "m_ckVerifyIntersects";
            this.toolTip1.SetToolTip(this.m_ckVerifyIntersects, resources.GetString("m_ckVerifyIntersects.ToolTip"));
            this.m_ckVerifyIntersects.UseVisualStyleBackColor = true;
            // 
            // m_ckEsclTriangles
            // 
            resources.ApplyResources(this.m_ckEsclTriangles, "m_ckEsclTriangles");
            this.m_ckEsclTriangles.BackColor = System.Drawing.Color.Transparent;
            this.m_ckEsclTriangles.Name = "m_ckEsclTriangles";
            this.toolTip1.SetToolTip(this.m_ckEsclTriangles, resources.GetString("m_ckEsclTriangles.ToolTip"));
            this.m_ckEsclTriangles.UseVisualStyleBackColor = false;
            this.m_ckEsclTriangles.CheckedChanged += new System.EventHandler(this.m_ckEsclTriangles_CheckedChanged);
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.m_lkViewPolyBorder);
            this.groupBox3.Controls.Add(this.m_lkDelPolyBorder);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.m_linkNewBorder);
            this.groupBox3.Controls.Add(this.m_cBtnSelPoint);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox3, resources.GetString("groupBox3.ToolTip"));
            // 
            // m_lkViewPolyBorder
            // 
            resources.ApplyResources(this.m_lkViewPolyBorder, "m_lkViewPolyBorder");
            this.m_lkViewPolyBorder.LinkColor = System.Drawing.Color.Red;
            this.m_lkViewPolyBorder.Name = "m_lkViewPolyBorder";
            this.m_lkViewPolyBorder.TabStop = true;
            this.toolTip1.SetToolTip(this.m_lkViewPolyBorder, resources.GetString("m_lkViewPolyBorder.ToolTip"));
            this.m_lkViewPolyBorder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_lkViewPolyBorder_LinkClicked);
            // 
            // m_lkDelPolyBorder
            // 
            resources.ApplyResources(this.m_lkDelPolyBorder, "m_lkDelPolyBorder");
            this.m_lkDelPolyBorder.LinkColor = System.Drawing.Color.Red;
            this.m_lkDelPolyBorder.Name = "m_lkDelPolyBorder";
            this.m_lkDelPolyBorder.TabStop = true;
            this.toolTip1.SetToolTip(this.m_lkDelPolyBorder, resources.GetString("m_lkDelPolyBorder.ToolTip"));
            this.m_lkDelPolyBorder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_lkDelPolyBorder_LinkClicked);
            // 
            // groupBox4
            // 
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Controls.Add(this.m_linkHides);
            this.groupBox4.Controls.Add(this.m_btnHides);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            this.toolTip1.SetToolTip(this.groupBox4, resources.GetString("groupBox4.ToolTip"));
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Name = "label4";
            this.toolTip1.SetToolTip(this.label4, resources.GetString("label4.ToolTip"));
            // 
            // m_linkHides
            // 
            resources.ApplyResources(this.m_linkHides, "m_linkHides");
            this.m_linkHides.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkHides.Name = "m_linkHides";
            this.m_linkHides.TabStop = true;
            this.toolTip1.SetToolTip(this.m_linkHides, resources.GetString("m_linkHides.ToolTip"));
            this.m_linkHides.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkHides_LinkClicked);
            // 
            // m_btnHides
            // 
            resources.ApplyResources(this.m_btnHides, "m_btnHides");
            this.m_btnHides.Name = "m_btnHides";
            this.toolTip1.SetToolTip(this.m_btnHides, resources.GetString("m_btnHides.ToolTip"));
            this.m_btnHides.UseVisualStyleBackColor = true;
            this.m_btnHides.Click += new System.EventHandler(this.m_btnHides_Click);
            // 
            // m_btnModelNew
            // 
            resources.ApplyResources(this.m_btnModelNew, "m_btnModelNew");
            this.m_btnModelNew.Name = "m_btnModelNew";
            this.m_btnModelNew.Tag = "";
            this.toolTip1.SetToolTip(this.m_btnModelNew, resources.GetString("m_btnModelNew.ToolTip"));
            this.m_btnModelNew.UseVisualStyleBackColor = true;
            this.m_btnModelNew.Click += new System.EventHandler(this.m_btnModelNew_Click);
            // 
            // m_btnVideo
            // 
            resources.ApplyResources(this.m_btnVideo, "m_btnVideo");
            this.m_btnVideo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnVideo.Image = global::ZenriTra.Properties.AnpCustomResource.imgVideoHelp;
            this.m_btnVideo.Name = "m_btnVideo";
            this.m_btnVideo.Tag = "";
            this.toolTip1.SetToolTip(this.m_btnVideo, resources.GetString("m_btnVideo.ToolTip"));
            this.m_btnVideo.UseVisualStyleBackColor = true;
            this.m_btnVideo.Click += new System.EventHandler(this.m_btnVideo_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label5.Name = "label5";
            this.toolTip1.SetToolTip(this.label5, resources.GetString("label5.ToolTip"));
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox1, resources.GetString("pictureBox1.ToolTip"));
            // 
            // AnpSurfaceDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_btnVideo);
            this.Controls.Add(this.m_btnModelNew);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_lblTitolo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpSurfaceDlg";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.AnpSurfaceDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFiltro)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumMaxLato)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.PictureBox m_btnColor;
        private System.Windows.Forms.LinkLabel m_LinkColorProj;
        private System.Windows.Forms.Label m_LblColorProj;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ColorDialog m_ColorDlg;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.LinkLabel m_linkNewBorder;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown m_NumMaxLato;
        private System.Windows.Forms.Button m_cBtnSelPoint;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox m_ckEsclTriangles;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.LinkLabel m_linkHides;
        private System.Windows.Forms.Button m_btnHides;
        private System.Windows.Forms.CheckBox m_ckVerifyIntersects;
        private System.Windows.Forms.Button m_btnModelNew;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button m_btnVideo;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.LinkLabel m_lkViewPolyBorder;
        private System.Windows.Forms.LinkLabel m_lkDelPolyBorder;
        private System.Windows.Forms.CheckBox m_ckPolyFaceMesh;
        private System.Windows.Forms.NumericUpDown m_numFiltro;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox m_ckPrintSurf;
    }
}
