namespace ZenriTra
{
    partial class AnpSectionsDrawOrderDlg
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing"> истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Button m_btnOk;
            System.Windows.Forms.Button m_btnCancel;
            System.Windows.Forms.Button m_btnApply;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsDrawOrderDlg));
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_numHeigRow = new System.Windows.Forms.NumericUpDown();
            this.m_numNWidCol = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.m_numNCol = new System.Windows.Forms.NumericUpDown();
            this.m_numNRow = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.m_numMax = new System.Windows.Forms.NumericUpDown();
            this.m_ckCreaGroups = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.m_numNColPage = new System.Windows.Forms.NumericUpDown();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_numHFoglioU = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.m_numWFoglioU = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cmbBox = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.m_ckBox = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.m_cmbSectionsEnd = new System.Windows.Forms.ComboBox();
            this.m_cmbSectionsStart = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            m_btnApply = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHeigRow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numNWidCol)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numNCol)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numNRow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numMax)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numNColPage)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHFoglioU)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWFoglioU)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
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
            m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_btnApply
            // 
            resources.ApplyResources(m_btnApply, "m_btnApply");
            m_btnApply.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnApply.Name = "m_btnApply";
            m_btnApply.UseVisualStyleBackColor = true;
            m_btnApply.Click += new System.EventHandler(this.m_btnApply_Click);
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_numHeigRow);
            this.groupBox1.Controls.Add(this.m_numNWidCol);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.m_numNCol);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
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
            // m_numHeigRow
            // 
            resources.ApplyResources(this.m_numHeigRow, "m_numHeigRow");
            this.m_numHeigRow.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.m_numHeigRow.Name = "m_numHeigRow";
            this.m_numHeigRow.Value = new decimal(new int[] {
            80,
            0,
            0,
            0});
            // 
            // m_numNWidCol
            // 
            resources.ApplyResources(this.m_numNWidCol, "m_numNWidCol");
            this.m_numNWidCol.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.m_numNWidCol.Name = "m_numNWidCol";
            this.m_numNWidCol.Value = new decimal(new int[] {
            80,
            0,
            0,
            0});
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_numNCol
            // 
            resources.ApplyResources(this.m_numNCol, "m_numNCol");
            this.m_numNCol.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.m_numNCol.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_numNCol.Name = "m_numNCol";
            this.m_numNCol.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.m_numNCol.ValueChanged += new System.EventHandler(this.m_numNCol_ValueChanged);
            // 
            // m_numNRow
            // 
            resources.ApplyResources(this.m_numNRow, "m_numNRow");
            this.m_numNRow.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.m_numNRow.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_numNRow.Name = "m_numNRow";
            this.m_numNRow.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.m_numNRow.ValueChanged += new System.EventHandler(this.m_numNRow_ValueChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Name = "label5";
            // 
            // m_numMax
            // 
            resources.ApplyResources(this.m_numMax, "m_numMax");
            this.m_numMax.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.m_numMax.Name = "m_numMax";
            this.m_numMax.Value = new decimal(new int[] {
            9,
            0,
            0,
            0});
            // 
            // m_ckCreaGroups
            // 
            resources.ApplyResources(this.m_ckCreaGroups, "m_ckCreaGroups");
            this.m_ckCreaGroups.Name = "m_ckCreaGroups";
            this.m_ckCreaGroups.UseVisualStyleBackColor = true;
            this.m_ckCreaGroups.CheckedChanged += new System.EventHandler(this.m_ckCreaGroups_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.m_numNRow);
            this.groupBox2.Controls.Add(this.m_numMax);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.m_ckCreaGroups);
            this.groupBox2.Controls.Add(this.m_numNColPage);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // m_numNColPage
            // 
            resources.ApplyResources(this.m_numNColPage, "m_numNColPage");
            this.m_numNColPage.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.m_numNColPage.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_numNColPage.Name = "m_numNColPage";
            this.m_numNColPage.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.m_numNColPage.ValueChanged += new System.EventHandler(this.m_numNColPage_ValueChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.m_numHFoglioU);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.m_numWFoglioU);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.m_cmbBox);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.m_ckBox);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // m_numHFoglioU
            // 
            this.m_numHFoglioU.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numHFoglioU, "m_numHFoglioU");
            this.m_numHFoglioU.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.m_numHFoglioU.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_numHFoglioU.Name = "m_numHFoglioU";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // m_numWFoglioU
            // 
            this.m_numWFoglioU.DecimalPlaces = 2;
            resources.ApplyResources(this.m_numWFoglioU, "m_numWFoglioU");
            this.m_numWFoglioU.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.m_numWFoglioU.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_numWFoglioU.Name = "m_numWFoglioU";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_cmbBox
            // 
            this.m_cmbBox.DisplayMember = "0";
            this.m_cmbBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbBox.FormattingEnabled = true;
            this.m_cmbBox.Items.AddRange(new object[] {
            resources.GetString("m_cmbBox.Items"),
            resources.GetString("m_cmbBox.Items1"),
            resources.GetString("m_cmbBox.Items2"),
            resources.GetString("m_cmbBox.Items3"),
            resources.GetString("m_cmbBox.Items4"),
            resources.GetString("m_cmbBox.Items5")});
            resources.ApplyResources(this.m_cmbBox, "m_cmbBox");
            this.m_cmbBox.Name = "m_cmbBox";
            this.m_cmbBox.SelectedIndexChanged += new System.EventHandler(this.m_cmbBox_SelectedIndexChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Name = "label6";
            // 
            // m_ckBox
            // 
            resources.ApplyResources(this.m_ckBox, "m_ckBox");
            this.m_ckBox.Name = "m_ckBox";
            this.m_ckBox.UseVisualStyleBackColor = true;
            this.m_ckBox.CheckedChanged += new System.EventHandler(this.m_ckBox_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.m_cmbSectionsEnd);
            this.groupBox4.Controls.Add(this.m_cmbSectionsStart);
            this.groupBox4.Controls.Add(this.label10);
            this.groupBox4.Controls.Add(this.label11);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // m_cmbSectionsEnd
            // 
            this.m_cmbSectionsEnd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbSectionsEnd.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbSectionsEnd, "m_cmbSectionsEnd");
            this.m_cmbSectionsEnd.Name = "m_cmbSectionsEnd";
            this.m_cmbSectionsEnd.SelectedIndexChanged += new System.EventHandler(this.m_cmbSectionsEnd_SelectedIndexChanged);
            // 
            // m_cmbSectionsStart
            // 
            this.m_cmbSectionsStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbSectionsStart.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbSectionsStart, "m_cmbSectionsStart");
            this.m_cmbSectionsStart.Name = "m_cmbSectionsStart";
            this.m_cmbSectionsStart.SelectedIndexChanged += new System.EventHandler(this.m_cmbSectionsStart_SelectedIndexChanged);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // AnpSectionsDrawOrderDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(m_btnApply);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Name = "AnpSectionsDrawOrderDlg";
            this.ShowInTaskbar = true;
            this.Load += new System.EventHandler(this.AnpSectionsDrawOrderDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHeigRow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numNWidCol)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numNCol)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numNRow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numMax)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numNColPage)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHFoglioU)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWFoglioU)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown m_numNCol;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown m_numHeigRow;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown m_numNWidCol;
        private System.Windows.Forms.CheckBox m_ckCreaGroups;
        private System.Windows.Forms.NumericUpDown m_numNRow;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown m_numMax;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ComboBox m_cmbBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox m_ckBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown m_numNColPage;
        private System.Windows.Forms.NumericUpDown m_numHFoglioU;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown m_numWFoglioU;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.ComboBox m_cmbSectionsEnd;
        private System.Windows.Forms.ComboBox m_cmbSectionsStart;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
    }
}
