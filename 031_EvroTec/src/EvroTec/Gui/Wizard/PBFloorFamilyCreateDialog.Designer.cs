namespace EvroTec.Gui.Wizard
{
    partial class PBFloorFamilyCreateDialog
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBFloorFamilyCreateDialog));
            this.lblThickness = new System.Windows.Forms.Label();
            this.nmrThickness = new System.Windows.Forms.NumericUpDown();
            this.lblNewFamilyName = new System.Windows.Forms.Label();
            this.txtBxFamilyName = new System.Windows.Forms.TextBox();
            this.grpNewFamily = new System.Windows.Forms.GroupBox();
            this.OKbutton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.toolTipNewFloorFamily = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.nmrThickness)).BeginInit();
            this.grpNewFamily.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblThickness
            // 
            resources.ApplyResources(this.lblThickness, "lblThickness");
            this.lblThickness.Name = "lblThickness";
            // 
            // nmrThickness
            // 
            this.nmrThickness.DecimalPlaces = 2;
            resources.ApplyResources(this.nmrThickness, "nmrThickness");
            this.nmrThickness.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.nmrThickness.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nmrThickness.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.nmrThickness.Name = "nmrThickness";
            this.nmrThickness.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nmrThickness.Enter += new System.EventHandler(this.nmrThickness_Enter);
            // 
            // lblNewFamilyName
            // 
            resources.ApplyResources(this.lblNewFamilyName, "lblNewFamilyName");
            this.lblNewFamilyName.Name = "lblNewFamilyName";
            // 
            // txtBxFamilyName
            // 
            resources.ApplyResources(this.txtBxFamilyName, "txtBxFamilyName");
            this.txtBxFamilyName.Name = "txtBxFamilyName";
            this.txtBxFamilyName.Enter += new System.EventHandler(this.txtBxFamilyName_Enter);
            // 
            // grpNewFamily
            // 
            this.grpNewFamily.Controls.Add(this.txtBxFamilyName);
            this.grpNewFamily.Controls.Add(this.lblNewFamilyName);
            this.grpNewFamily.Controls.Add(this.nmrThickness);
            this.grpNewFamily.Controls.Add(this.lblThickness);
            resources.ApplyResources(this.grpNewFamily, "grpNewFamily");
            this.grpNewFamily.Name = "grpNewFamily";
            this.grpNewFamily.TabStop = false;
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
            // 
            // PBFloorFamilyCreateDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OKbutton);
            this.Controls.Add(this.grpNewFamily);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PBFloorFamilyCreateDialog";
            ((System.ComponentModel.ISupportInitialize)(this.nmrThickness)).EndInit();
            this.grpNewFamily.ResumeLayout(false);
            this.grpNewFamily.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblThickness;
        private System.Windows.Forms.NumericUpDown nmrThickness;
        private System.Windows.Forms.Label lblNewFamilyName;
        private System.Windows.Forms.TextBox txtBxFamilyName;
        private System.Windows.Forms.GroupBox grpNewFamily;
        private System.Windows.Forms.Button OKbutton;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.ToolTip toolTipNewFloorFamily;
    }
}
