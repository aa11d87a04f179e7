namespace ZenriTra
{
    partial class AnpPointsUserFormatDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox m_cmbExtension;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button m_btnRemove;
        private System.Windows.Forms.Button m_btnAdd;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListView m_lvColumns;
        private System.Windows.Forms.ComboBox m_cmbColumnType;

        private System.Windows.Forms.ComboBox m_cmbSeparator;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.CheckBox m_ckArrot;
        private System.Windows.Forms.NumericUpDown m_numCifre;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPointsUserFormatDlg));
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.m_cmbExtension = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_btnRemove = new System.Windows.Forms.Button();
            this.m_btnAdd = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.m_lvColumns = new System.Windows.Forms.ListView();
            this.m_cmbColumnType = new System.Windows.Forms.ComboBox();
            this.m_cmbSeparator = new System.Windows.Forms.ComboBox();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_ckArrot = new System.Windows.Forms.CheckBox();
            this.m_numCifre = new System.Windows.Forms.NumericUpDown();
            System.Windows.Forms.Label label;
            label = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCifre)).BeginInit();
            this.SuspendLayout();
            // 
            // label
            // 
            resources.ApplyResources(label, "m_lblTitolo");
            label.ForeColor = System.Drawing.Color.DimGray;
            label.Name = "m_lblTitolo";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Name = "label5";
            // 
            // m_cmbExtension
            // 
            resources.ApplyResources(this.m_cmbExtension, "m_cmbExtension");
            this.m_cmbExtension.FormattingEnabled = true;
            this.m_cmbExtension.Items.AddRange(new object[] {
            resources.GetString("m_cmbExtension.Items"),
            resources.GetString("m_cmbExtension.Items1"),
            resources.GetString("m_cmbExtension.Items2")});
            this.m_cmbExtension.Name = "m_cmbExtension";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.m_btnRemove);
            this.groupBox1.Controls.Add(this.m_btnAdd);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.m_lvColumns);
            this.groupBox1.Controls.Add(this.m_cmbColumnType);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_btnRemove
            // 
            resources.ApplyResources(this.m_btnRemove, "m_btnRemove");
            this.m_btnRemove.Name = "m_btnRemove";
            this.m_btnRemove.UseVisualStyleBackColor = true;
            this.m_btnRemove.Click += new System.EventHandler(this.m_btnRemove_Click);
            // 
            // m_btnAdd
            // 
            resources.ApplyResources(this.m_btnAdd, "m_btnAdd");
            this.m_btnAdd.Name = "m_btnAdd";
            this.m_btnAdd.UseVisualStyleBackColor = true;
            this.m_btnAdd.Click += new System.EventHandler(this.m_btnAdd_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // m_lvColumns
            // 
            resources.ApplyResources(this.m_lvColumns, "m_lvColumns");
            this.m_lvColumns.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.m_lvColumns.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(75)))), ((int)(((byte)(75)))));
            this.m_lvColumns.FullRowSelect = true;
            this.m_lvColumns.GridLines = true;
            this.m_lvColumns.HideSelection = false;
            this.m_lvColumns.MultiSelect = false;
            this.m_lvColumns.Name = "m_lvColumns";
            this.m_lvColumns.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_lvColumns.UseCompatibleStateImageBehavior = false;
            this.m_lvColumns.View = System.Windows.Forms.View.Details;
            // 
            // m_cmbColumnType
            // 
            resources.ApplyResources(this.m_cmbColumnType, "m_cmbColumnType");
            this.m_cmbColumnType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbColumnType.FormattingEnabled = true;
            this.m_cmbColumnType.Items.AddRange(new object[] {
            resources.GetString("m_cmbColumnType.Items"),
            resources.GetString("m_cmbColumnType.Items1"),
            resources.GetString("m_cmbColumnType.Items2"),
            resources.GetString("m_cmbColumnType.Items3"),
            resources.GetString("m_cmbColumnType.Items4"),
            resources.GetString("m_cmbColumnType.Items5"),
            resources.GetString("m_cmbColumnType.Items6"),
            resources.GetString("m_cmbColumnType.Items7"),
            resources.GetString("m_cmbColumnType.Items8"),
            resources.GetString("m_cmbColumnType.Items9")});
            this.m_cmbColumnType.Name = "m_cmbColumnType";
            // 
            // m_cmbSeparator
            // 
            resources.ApplyResources(this.m_cmbSeparator, "m_cmbSeparator");
            this.m_cmbSeparator.FormattingEnabled = true;
            this.m_cmbSeparator.Items.AddRange(new object[] {
            resources.GetString("m_cmbSeparator.Items"),
            resources.GetString("m_cmbSeparator.Items1"),
            resources.GetString("m_cmbSeparator.Items2"),
            resources.GetString("m_cmbSeparator.Items3"),
            resources.GetString("m_cmbSeparator.Items4"),
            resources.GetString("m_cmbSeparator.Items5"),
            resources.GetString("m_cmbSeparator.Items6"),
            resources.GetString("m_cmbSeparator.Items7"),
            resources.GetString("m_cmbSeparator.Items8"),
            resources.GetString("m_cmbSeparator.Items9"),
            resources.GetString("m_cmbSeparator.Items10"),
            resources.GetString("m_cmbSeparator.Items11"),
            resources.GetString("m_cmbSeparator.Items12"),
            resources.GetString("m_cmbSeparator.Items13"),
            resources.GetString("m_cmbSeparator.Items14"),
            resources.GetString("m_cmbSeparator.Items15"),
            resources.GetString("m_cmbSeparator.Items16"),
            resources.GetString("m_cmbSeparator.Items17")});
            this.m_cmbSeparator.Name = "m_cmbSeparator";
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_ckArrot
            // 
            resources.ApplyResources(this.m_ckArrot, "m_ckArrot");
            this.m_ckArrot.Name = "m_ckArrot";
            this.m_ckArrot.UseVisualStyleBackColor = true;
            this.m_ckArrot.CheckedChanged += new System.EventHandler(this.m_ckArrot_CheckedChanged);
            // 
            // m_numCifre
            // 
            resources.ApplyResources(this.m_numCifre, "m_numCifre");
            this.m_numCifre.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.m_numCifre.Name = "m_numCifre";
            this.m_numCifre.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            // 
            // AnpPointsUserFormatDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_numCifre);
            this.Controls.Add(this.m_ckArrot);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label5);
            this.Controls.Add(label);
            this.Controls.Add(this.m_cmbExtension);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_cmbSeparator);
            this.Controls.Add(this.m_btnCancel);
            this.Name = "AnpPointsUserFormatDlg";
            this.Load += new System.EventHandler(this.AnpPointsUserFormatDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCifre)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
