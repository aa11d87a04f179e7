namespace ZenriTra.Dialogs.Matterport
{
    partial class AnMtClassifyDlg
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
        /// 
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnMtClassifyDlg));
            this.btnAddTag = new System.Windows.Forms.Button();
            this.cDataGridView = new System.Windows.Forms.DataGridView();
            this.btnMinusTag = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.HGeom = new System.Windows.Forms.NumericUpDown();
            this.HLabel = new System.Windows.Forms.Label();
            this.BtnGetH = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.cDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HGeom)).BeginInit();
            this.SuspendLayout();
            // 
            // btnAddTag
            // 
            resources.ApplyResources(this.btnAddTag, "btnAddTag");
            this.btnAddTag.BackColor = System.Drawing.Color.Purple;
            this.btnAddTag.ForeColor = System.Drawing.Color.White;
            this.btnAddTag.Name = "btnAddTag";
            this.btnAddTag.UseVisualStyleBackColor = false;
            this.btnAddTag.Click += new System.EventHandler(this.btnClassify_Click);
            // 
            // cDataGridView
            // 
            resources.ApplyResources(this.cDataGridView, "cDataGridView");
            this.cDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.cDataGridView.Name = "cDataGridView";
            // 
            // btnMinusTag
            // 
            resources.ApplyResources(this.btnMinusTag, "btnMinusTag");
            this.btnMinusTag.BackColor = System.Drawing.Color.Purple;
            this.btnMinusTag.ForeColor = System.Drawing.Color.White;
            this.btnMinusTag.Name = "btnMinusTag";
            this.btnMinusTag.UseVisualStyleBackColor = false;
            this.btnMinusTag.Click += new System.EventHandler(this.btnMinusTag_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // HGeom
            // 
            resources.ApplyResources(this.HGeom, "HGeom");
            this.HGeom.DecimalPlaces = 2;
            this.HGeom.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.HGeom.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.HGeom.Name = "HGeom";
            this.HGeom.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            // 
            // HLabel
            // 
            resources.ApplyResources(this.HLabel, "HLabel");
            this.HLabel.Name = "HLabel";
            // 
            // BtnGetH
            // 
            resources.ApplyResources(this.BtnGetH, "BtnGetH");
            this.BtnGetH.Name = "BtnGetH";
            this.BtnGetH.UseVisualStyleBackColor = true;
            this.BtnGetH.Click += new System.EventHandler(this.BtnGetH_Click);
            // 
            // AnMtClassifyDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.BtnGetH);
            this.Controls.Add(this.HGeom);
            this.Controls.Add(this.HLabel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnMinusTag);
            this.Controls.Add(this.cDataGridView);
            this.Controls.Add(this.btnAddTag);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnMtClassifyDlg";
            ((System.ComponentModel.ISupportInitialize)(this.cDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HGeom)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btnAddTag;
        private System.Windows.Forms.DataGridView cDataGridView;
        private System.Windows.Forms.Button btnMinusTag;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.NumericUpDown HGeom;
        private System.Windows.Forms.Label HLabel;
        private System.Windows.Forms.Button BtnGetH;
    }
}
