namespace EvroTec.Gui.Wizard.PBWallEditDialog
{
    partial class PBWallEditDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBWallEditDialog));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkBxFlipWallNormal = new System.Windows.Forms.CheckBox();
            this.nmrWallHeight = new System.Windows.Forms.NumericUpDown();
            this.lblWallHeight = new System.Windows.Forms.Label();
            this.lblWallStyle = new System.Windows.Forms.Label();
            this.cmbWallStyle = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmrWallHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkBxFlipWallNormal);
            this.groupBox1.Controls.Add(this.nmrWallHeight);
            this.groupBox1.Controls.Add(this.lblWallHeight);
            this.groupBox1.Controls.Add(this.lblWallStyle);
            this.groupBox1.Controls.Add(this.cmbWallStyle);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // chkBxFlipWallNormal
            // 
            resources.ApplyResources(this.chkBxFlipWallNormal, "chkBxFlipWallNormal");
            this.chkBxFlipWallNormal.Name = "chkBxFlipWallNormal";
            this.chkBxFlipWallNormal.UseVisualStyleBackColor = true;
            // 
            // nmrWallHeight
            // 
            this.nmrWallHeight.DecimalPlaces = 2;
            this.nmrWallHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.nmrWallHeight.InterceptArrowKeys = false;
            resources.ApplyResources(this.nmrWallHeight, "nmrWallHeight");
            this.nmrWallHeight.Name = "nmrWallHeight";
            this.nmrWallHeight.Enter += new System.EventHandler(this.nmrWallHeight_Enter);
            // 
            // lblWallHeight
            // 
            resources.ApplyResources(this.lblWallHeight, "lblWallHeight");
            this.lblWallHeight.Name = "lblWallHeight";
            // 
            // lblWallStyle
            // 
            resources.ApplyResources(this.lblWallStyle, "lblWallStyle");
            this.lblWallStyle.Name = "lblWallStyle";
            // 
            // cmbWallStyle
            // 
            this.cmbWallStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbWallStyle, "cmbWallStyle");
            this.cmbWallStyle.FormattingEnabled = true;
            this.cmbWallStyle.Name = "cmbWallStyle";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // PBWallEditDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PBWallEditDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nmrWallHeight)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown nmrWallHeight;
        private System.Windows.Forms.Label lblWallHeight;
        private System.Windows.Forms.Label lblWallStyle;
        private System.Windows.Forms.ComboBox cmbWallStyle;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox chkBxFlipWallNormal;
    }
}
