namespace EvroTec.UI.UserControlsUI
{
    partial class PBUCWallProperties
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label PBLblUpperConstraint;
        private System.Windows.Forms.Label PBLblUpperOffset;
        private System.Windows.Forms.NumericUpDown PBNmrUpperOffset;
        private System.Windows.Forms.ComboBox PBCmbUpperConstraint;
        private System.Windows.Forms.GroupBox groupBox1;

        #region Component Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBUCWallProperties));
            this.PBCmbUpperConstraint = new System.Windows.Forms.ComboBox();
            this.PBNmrUpperOffset = new System.Windows.Forms.NumericUpDown();
            this.PBLblUpperConstraint = new System.Windows.Forms.Label();
            this.PBLblUpperOffset = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.PBNmrUpperOffset)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // PBCmbUpperConstraint
            // 
            this.PBCmbUpperConstraint.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.PBCmbUpperConstraint, "PBCmbUpperConstraint");
            this.PBCmbUpperConstraint.FormattingEnabled = true;
            this.PBCmbUpperConstraint.Name = "PBCmbUpperConstraint";
            this.PBCmbUpperConstraint.SelectionChangeCommitted += new System.EventHandler(this.PBCmbUpperConstraint_SelectionChangeCommitted);
            // 
            // PBNmrUpperOffset
            // 
            this.PBNmrUpperOffset.DecimalPlaces = 2;
            resources.ApplyResources(this.PBNmrUpperOffset, "PBNmrUpperOffset");
            this.PBNmrUpperOffset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.PBNmrUpperOffset.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.PBNmrUpperOffset.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.PBNmrUpperOffset.Name = "PBNmrUpperOffset";
            this.PBNmrUpperOffset.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.PBNmrUpperOffset.Enter += new System.EventHandler(this.PBNmrUpperOffset_Enter);
            // 
            // PBLblUpperConstraint
            // 
            resources.ApplyResources(this.PBLblUpperConstraint, "PBLblUpperConstraint");
            this.PBLblUpperConstraint.Name = "PBLblUpperConstraint";
            // 
            // PBLblUpperOffset
            // 
            resources.ApplyResources(this.PBLblUpperOffset, "PBLblUpperOffset");
            this.PBLblUpperOffset.Name = "PBLblUpperOffset";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.PBLblUpperConstraint);
            this.groupBox1.Controls.Add(this.PBNmrUpperOffset);
            this.groupBox1.Controls.Add(this.PBCmbUpperConstraint);
            this.groupBox1.Controls.Add(this.PBLblUpperOffset);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // PBUCWallProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.groupBox1);
            resources.ApplyResources(this, "$this");
            this.Name = "PBUCWallProperties";
            ((System.ComponentModel.ISupportInitialize)(this.PBNmrUpperOffset)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
