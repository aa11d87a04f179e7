namespace EvroTec.Gui.Wizard
{
    partial class PBAddCurveRoofAndPillarLoft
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBAddCurveRoofAndPillarLoft));
            this.grpBxSections = new System.Windows.Forms.GroupBox();
            this.pbLblOffset = new System.Windows.Forms.Label();
            this.pbNmrOffset = new System.Windows.Forms.NumericUpDown();
            this.pbSetSectionOffsetOK = new System.Windows.Forms.Button();
            this.pbSetSectionOffsetCancel = new System.Windows.Forms.Button();
            this.grpBxSections.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbNmrOffset)).BeginInit();
            this.SuspendLayout();
            // 
            // grpBxSections
            // 
            this.grpBxSections.Controls.Add(this.pbLblOffset);
            this.grpBxSections.Controls.Add(this.pbNmrOffset);
            resources.ApplyResources(this.grpBxSections, "grpBxSections");
            this.grpBxSections.Name = "grpBxSections";
            this.grpBxSections.TabStop = false;
            // 
            // pbLblOffset
            // 
            resources.ApplyResources(this.pbLblOffset, "pbLblOffset");
            this.pbLblOffset.Name = "pbLblOffset";
            // 
            // pbNmrOffset
            // 
            this.pbNmrOffset.DecimalPlaces = 2;
            resources.ApplyResources(this.pbNmrOffset, "pbNmrOffset");
            this.pbNmrOffset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.pbNmrOffset.Name = "pbNmrOffset";
            this.pbNmrOffset.Enter += new System.EventHandler(this.pbNmrOffset_Enter);
            // 
            // pbSetSectionOffsetOK
            // 
            this.pbSetSectionOffsetOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.pbSetSectionOffsetOK, "pbSetSectionOffsetOK");
            this.pbSetSectionOffsetOK.Name = "pbSetSectionOffsetOK";
            this.pbSetSectionOffsetOK.UseVisualStyleBackColor = true;
            // 
            // pbSetSectionOffsetCancel
            // 
            this.pbSetSectionOffsetCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.pbSetSectionOffsetCancel, "pbSetSectionOffsetCancel");
            this.pbSetSectionOffsetCancel.Name = "pbSetSectionOffsetCancel";
            this.pbSetSectionOffsetCancel.UseVisualStyleBackColor = true;
            // 
            // PBAddCurveRoofAndPillarLoft
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pbSetSectionOffsetCancel);
            this.Controls.Add(this.pbSetSectionOffsetOK);
            this.Controls.Add(this.grpBxSections);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PBAddCurveRoofAndPillarLoft";
            this.grpBxSections.ResumeLayout(false);
            this.grpBxSections.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbNmrOffset)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox grpBxSections;
        private System.Windows.Forms.Label pbLblOffset;
        private System.Windows.Forms.NumericUpDown pbNmrOffset;
        private System.Windows.Forms.Button pbSetSectionOffsetOK;
        private System.Windows.Forms.Button pbSetSectionOffsetCancel;
    }
}
