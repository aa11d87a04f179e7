namespace EvroTec.Gui.Wizard
{
    partial class PBFloorAddModifyDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBFloorAddModifyDialog));
            this.CancelButton = new System.Windows.Forms.Button();
            this.OKbutton = new System.Windows.Forms.Button();
            this.PBGrpBxProperties = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.PBNmrThickness = new System.Windows.Forms.NumericUpDown();
            this.PBNmrUpperOffset = new System.Windows.Forms.NumericUpDown();
            this.lblOffset = new System.Windows.Forms.Label();
            this.lblThickness = new System.Windows.Forms.Label();
            this.PBGrpBxProperties.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PBNmrThickness)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBNmrUpperOffset)).BeginInit();
            this.SuspendLayout();
            // 
            // CancelButton
            // 
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.CancelButton, "CancelButton");
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // OKbutton
            // 
            this.OKbutton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.OKbutton, "OKbutton");
            this.OKbutton.Name = "OKbutton";
            this.OKbutton.UseVisualStyleBackColor = true;
            this.OKbutton.Click += new System.EventHandler(this.OKbutton_Click);
            // 
            // PBGrpBxProperties
            // 
            this.PBGrpBxProperties.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.PBGrpBxProperties, "PBGrpBxProperties");
            this.PBGrpBxProperties.Name = "PBGrpBxProperties";
            this.PBGrpBxProperties.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.PBNmrThickness, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.PBNmrUpperOffset, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblOffset, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblThickness, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // PBNmrThickness
            // 
            resources.ApplyResources(this.PBNmrThickness, "PBNmrThickness");
            this.PBNmrThickness.DecimalPlaces = 2;
            this.PBNmrThickness.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.PBNmrThickness.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.PBNmrThickness.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.PBNmrThickness.Name = "PBNmrThickness";
            this.PBNmrThickness.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.PBNmrThickness.Enter += new System.EventHandler(this.PBNmrThickness_Enter);
            // 
            // PBNmrUpperOffset
            // 
            resources.ApplyResources(this.PBNmrUpperOffset, "PBNmrUpperOffset");
            this.PBNmrUpperOffset.DecimalPlaces = 2;
            this.PBNmrUpperOffset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.PBNmrUpperOffset.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.PBNmrUpperOffset.Name = "PBNmrUpperOffset";
            this.PBNmrUpperOffset.Enter += new System.EventHandler(this.PBNmrUpperOffset_Enter);
            // 
            // lblOffset
            // 
            resources.ApplyResources(this.lblOffset, "lblOffset");
            this.lblOffset.Name = "lblOffset";
            // 
            // lblThickness
            // 
            resources.ApplyResources(this.lblThickness, "lblThickness");
            this.lblThickness.Name = "lblThickness";
            // 
            // PBFloorAddModifyDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PBGrpBxProperties);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OKbutton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PBFloorAddModifyDialog";
            this.PBGrpBxProperties.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PBNmrThickness)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PBNmrUpperOffset)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Button OKbutton;
        private System.Windows.Forms.GroupBox PBGrpBxProperties;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblOffset;
        private System.Windows.Forms.Label lblThickness;
        private System.Windows.Forms.NumericUpDown PBNmrThickness;
        private System.Windows.Forms.NumericUpDown PBNmrUpperOffset;
    }
}
