using System.Windows.Forms;
namespace EvroTec.Gui.Wizard.PBFloorAddAndEditDialog
{
    partial class PBFloorAddAndEditDialog
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolTip toolTipFloorAdd;
        private System.Windows.Forms.GroupBox grpAddAndEdit;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Button OKbutton;
        private System.Windows.Forms.Label lblUpperOffset;
        private System.Windows.Forms.Label lblThickness;
        private System.Windows.Forms.NumericUpDown nmrUpperOffset;
        private System.Windows.Forms.ComboBox cmbFamilies;
        private System.Windows.Forms.Label lblFamilies;
        private System.Windows.Forms.Button btnDuplicate;
        private System.Windows.Forms.Label lblThicknessValue;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PBFloorAddAndEditDialog));
            toolTipFloorAdd = new ToolTip(components);
            grpAddAndEdit = new GroupBox();
            lblThicknessValue = new Label();
            lblFamilies = new Label();
            cmbFamilies = new ComboBox();
            nmrUpperOffset = new NumericUpDown();
            lblThickness = new Label();
            lblUpperOffset = new Label();
            CancelButton = new Button();
            OKbutton = new Button();
            btnDuplicate = new Button();
            grpAddAndEdit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nmrUpperOffset).BeginInit();
            SuspendLayout();
            // 
            // grpAddAndEdit
            // 
            grpAddAndEdit.Controls.Add(lblThicknessValue);
            grpAddAndEdit.Controls.Add(lblFamilies);
            grpAddAndEdit.Controls.Add(cmbFamilies);
            grpAddAndEdit.Controls.Add(nmrUpperOffset);
            grpAddAndEdit.Controls.Add(lblThickness);
            grpAddAndEdit.Controls.Add(lblUpperOffset);
            resources.ApplyResources(grpAddAndEdit, "grpAddAndEdit");
            grpAddAndEdit.Name = "grpAddAndEdit";
            grpAddAndEdit.TabStop = false;
            // 
            // lblThicknessValue
            // 
            resources.ApplyResources(lblThicknessValue, "lblThicknessValue");
            lblThicknessValue.Name = "lblThicknessValue";
            // 
            // lblFamilies
            // 
            resources.ApplyResources(lblFamilies, "lblFamilies");
            lblFamilies.Name = "lblFamilies";
            // 
            // cmbFamilies
            // 
            resources.ApplyResources(cmbFamilies, "cmbFamilies");
            cmbFamilies.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbFamilies.Name = "cmbFamilies";
            cmbFamilies.SelectedIndexChanged += cmbFamilies_SelectedIndexChanged;
            // 
            // nmrUpperOffset
            // 
            resources.ApplyResources(nmrUpperOffset, "nmrUpperOffset");
            nmrUpperOffset.DecimalPlaces = 2;
            nmrUpperOffset.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
            nmrUpperOffset.Minimum = new decimal(new int[] { 1, 0, 0, int.MinValue });
            nmrUpperOffset.Name = "nmrUpperOffset";
            nmrUpperOffset.Enter += nmrUpperOffset_Enter;
            // 
            // lblThickness
            // 
            resources.ApplyResources(lblThickness, "lblThickness");
            lblThickness.Name = "lblThickness";
            // 
            // lblUpperOffset
            // 
            resources.ApplyResources(lblUpperOffset, "lblUpperOffset");
            lblUpperOffset.Name = "lblUpperOffset";
            // 
            // CancelButton
            // 
            resources.ApplyResources(CancelButton, "CancelButton");
            CancelButton.DialogResult = DialogResult.Cancel;
            CancelButton.Name = "CancelButton";
            CancelButton.UseVisualStyleBackColor = true;
            // 
            // OKbutton
            // 
            resources.ApplyResources(OKbutton, "OKbutton");
            OKbutton.DialogResult = DialogResult.OK;
            OKbutton.Name = "OKbutton";
            OKbutton.UseVisualStyleBackColor = true;
            OKbutton.Click += OKbutton_Click;
            // 
            // btnDuplicate
            // 
            resources.ApplyResources(btnDuplicate, "btnDuplicate");
            btnDuplicate.Name = "btnDuplicate";
            btnDuplicate.UseVisualStyleBackColor = true;
            btnDuplicate.Click += PBDuplicateButton_Click;
            // 
            // PBFloorAddAndEditDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnDuplicate);
            Controls.Add(OKbutton);
            Controls.Add(CancelButton);
            Controls.Add(grpAddAndEdit);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PBFloorAddAndEditDialog";
            grpAddAndEdit.ResumeLayout(false);
            grpAddAndEdit.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)nmrUpperOffset).EndInit();
            ResumeLayout(false);
        }
    }
}
