namespace EvroTec.Gui.Wizard
{
    partial class PBRailAddModifyDialog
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBRailAddModifyDialog));
            this.grpBoxHandrail = new System.Windows.Forms.GroupBox();
            this.pbLblUnitHandrail = new System.Windows.Forms.Label();
            this.cmbHandrailStyle = new System.Windows.Forms.ComboBox();
            this.lblHandrailHeight = new System.Windows.Forms.Label();
            this.nmrHandrailHeight = new System.Windows.Forms.NumericUpDown();
            this.lblHandrailStyle = new System.Windows.Forms.Label();
            this.grpBoxPost = new System.Windows.Forms.GroupBox();
            this.lblUnitPostSpacing = new System.Windows.Forms.Label();
            this.nmrPostSpacing = new System.Windows.Forms.NumericUpDown();
            this.lblPostSpacing = new System.Windows.Forms.Label();
            this.pbLblUnitPost = new System.Windows.Forms.Label();
            this.lblPostHeight = new System.Windows.Forms.Label();
            this.nmrPostHeight = new System.Windows.Forms.NumericUpDown();
            this.cmbPostStyle = new System.Windows.Forms.ComboBox();
            this.lblPostStyle = new System.Windows.Forms.Label();
            this.OKbutton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.pbBtnLoadStyle = new System.Windows.Forms.Button();
            this.pbBtnAddStyle = new System.Windows.Forms.Button();
            this.grpBoxHandrail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmrHandrailHeight)).BeginInit();
            this.grpBoxPost.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmrPostSpacing)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmrPostHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // grpBoxHandrail
            // 
            this.grpBoxHandrail.Controls.Add(this.pbLblUnitHandrail);
            this.grpBoxHandrail.Controls.Add(this.cmbHandrailStyle);
            this.grpBoxHandrail.Controls.Add(this.lblHandrailHeight);
            this.grpBoxHandrail.Controls.Add(this.nmrHandrailHeight);
            this.grpBoxHandrail.Controls.Add(this.lblHandrailStyle);
            resources.ApplyResources(this.grpBoxHandrail, "grpBoxHandrail");
            this.grpBoxHandrail.Name = "grpBoxHandrail";
            this.grpBoxHandrail.TabStop = false;
            // 
            // pbLblUnitHandrail
            // 
            resources.ApplyResources(this.pbLblUnitHandrail, "pbLblUnitHandrail");
            this.pbLblUnitHandrail.Name = "pbLblUnitHandrail";
            // 
            // cmbHandrailStyle
            // 
            this.cmbHandrailStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbHandrailStyle, "cmbHandrailStyle");
            this.cmbHandrailStyle.FormattingEnabled = true;
            this.cmbHandrailStyle.Name = "cmbHandrailStyle";
            // 
            // lblHandrailHeight
            // 
            resources.ApplyResources(this.lblHandrailHeight, "lblHandrailHeight");
            this.lblHandrailHeight.Name = "lblHandrailHeight";
            // 
            // nmrHandrailHeight
            // 
            resources.ApplyResources(this.nmrHandrailHeight, "nmrHandrailHeight");
            this.nmrHandrailHeight.DecimalPlaces = 2;
            this.nmrHandrailHeight.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.nmrHandrailHeight.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nmrHandrailHeight.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.nmrHandrailHeight.Name = "nmrHandrailHeight";
            this.nmrHandrailHeight.Value = new decimal(new int[] { 10, 0, 0, 65536 });
            this.nmrHandrailHeight.Enter += new System.EventHandler(this.nmrHandrailHeight_Enter);
            // 
            // lblHandrailStyle
            // 
            resources.ApplyResources(this.lblHandrailStyle, "lblHandrailStyle");
            this.lblHandrailStyle.Name = "lblHandrailStyle";
            // 
            // grpBoxPost
            // 
            this.grpBoxPost.Controls.Add(this.lblUnitPostSpacing);
            this.grpBoxPost.Controls.Add(this.nmrPostSpacing);
            this.grpBoxPost.Controls.Add(this.lblPostSpacing);
            this.grpBoxPost.Controls.Add(this.pbLblUnitPost);
            this.grpBoxPost.Controls.Add(this.lblPostHeight);
            this.grpBoxPost.Controls.Add(this.nmrPostHeight);
            this.grpBoxPost.Controls.Add(this.cmbPostStyle);
            this.grpBoxPost.Controls.Add(this.lblPostStyle);
            resources.ApplyResources(this.grpBoxPost, "grpBoxPost");
            this.grpBoxPost.Name = "grpBoxPost";
            this.grpBoxPost.TabStop = false;
            // 
            // lblUnitPostSpacing
            // 
            resources.ApplyResources(this.lblUnitPostSpacing, "lblUnitPostSpacing");
            this.lblUnitPostSpacing.Name = "lblUnitPostSpacing";
            // 
            // nmrPostSpacing
            // 
            resources.ApplyResources(this.nmrPostSpacing, "nmrPostSpacing");
            this.nmrPostSpacing.DecimalPlaces = 2;
            this.nmrPostSpacing.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.nmrPostSpacing.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nmrPostSpacing.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.nmrPostSpacing.Name = "nmrPostSpacing";
            this.nmrPostSpacing.Value = new decimal(new int[] { 10, 0, 0, 65536 });
            this.nmrPostSpacing.Enter += new System.EventHandler(this.nmrPostSpacing_Enter);
            // 
            // lblPostSpacing
            // 
            resources.ApplyResources(this.lblPostSpacing, "lblPostSpacing");
            this.lblPostSpacing.Name = "lblPostSpacing";
            // 
            // pbLblUnitPost
            // 
            resources.ApplyResources(this.pbLblUnitPost, "pbLblUnitPost");
            this.pbLblUnitPost.Name = "pbLblUnitPost";
            // 
            // lblPostHeight
            // 
            resources.ApplyResources(this.lblPostHeight, "lblPostHeight");
            this.lblPostHeight.Name = "lblPostHeight";
            // 
            // nmrPostHeight
            // 
            resources.ApplyResources(this.nmrPostHeight, "nmrPostHeight");
            this.nmrPostHeight.DecimalPlaces = 2;
            this.nmrPostHeight.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            this.nmrPostHeight.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nmrPostHeight.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            this.nmrPostHeight.Name = "nmrPostHeight";
            this.nmrPostHeight.Value = new decimal(new int[] { 10, 0, 0, 65536 });
            this.nmrPostHeight.Enter += new System.EventHandler(this.nmrPostHeight_Enter);
            // 
            // cmbPostStyle
            // 
            this.cmbPostStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbPostStyle, "cmbPostStyle");
            this.cmbPostStyle.FormattingEnabled = true;
            this.cmbPostStyle.Name = "cmbPostStyle";
            // 
            // lblPostStyle
            // 
            resources.ApplyResources(this.lblPostStyle, "lblPostStyle");
            this.lblPostStyle.Name = "lblPostStyle";
            // 
            // OKbutton
            // 
            this.OKbutton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.OKbutton, "OKbutton");
            this.OKbutton.Name = "OKbutton";
            this.OKbutton.UseVisualStyleBackColor = true;
            this.OKbutton.Click += new System.EventHandler(this.OKbutton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.CancelButton, "CancelButton");
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // pbBtnLoadStyle
            // 
            resources.ApplyResources(this.pbBtnLoadStyle, "pbBtnLoadStyle");
            this.pbBtnLoadStyle.Name = "pbBtnLoadStyle";
            this.pbBtnLoadStyle.UseVisualStyleBackColor = true;
            this.pbBtnLoadStyle.Click += new System.EventHandler(this.pbBtnLoadStyle_Click);
            // 
            // pbBtnAddStyle
            // 
            resources.ApplyResources(this.pbBtnAddStyle, "pbBtnAddStyle");
            this.pbBtnAddStyle.Name = "pbBtnAddStyle";
            this.pbBtnAddStyle.UseVisualStyleBackColor = true;
            this.pbBtnAddStyle.Click += new System.EventHandler(this.pbBtnAddStyle_Click);
            // 
            // PBRailAddModifyDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pbBtnAddStyle);
            this.Controls.Add(this.pbBtnLoadStyle);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OKbutton);
            this.Controls.Add(this.grpBoxPost);
            this.Controls.Add(this.grpBoxHandrail);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PBRailAddModifyDialog";
            this.Load += new System.EventHandler(this.PBRailAddModifyDialog_Load);
            this.grpBoxHandrail.ResumeLayout(false);
            this.grpBoxHandrail.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmrHandrailHeight)).EndInit();
            this.grpBoxPost.ResumeLayout(false);
            this.grpBoxPost.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmrPostSpacing)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nmrPostHeight)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox grpBoxHandrail;
        private System.Windows.Forms.Label lblHandrailStyle;
        private System.Windows.Forms.Label lblHandrailHeight;
        private System.Windows.Forms.GroupBox grpBoxPost;
        private System.Windows.Forms.ComboBox cmbPostStyle;
        private System.Windows.Forms.Label lblPostStyle;
        private System.Windows.Forms.NumericUpDown nmrHandrailHeight;
        private System.Windows.Forms.Label lblPostHeight;
        private System.Windows.Forms.NumericUpDown nmrPostHeight;
        private System.Windows.Forms.Button OKbutton;
        private new System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.ComboBox cmbHandrailStyle;
        private System.Windows.Forms.Button pbBtnLoadStyle;
        private System.Windows.Forms.Button pbBtnAddStyle;
        private System.Windows.Forms.Label pbLblUnitHandrail;
        private System.Windows.Forms.Label pbLblUnitPost;
        private System.Windows.Forms.Label lblUnitPostSpacing;
        private System.Windows.Forms.NumericUpDown nmrPostSpacing;
        private System.Windows.Forms.Label lblPostSpacing;
    }
}
