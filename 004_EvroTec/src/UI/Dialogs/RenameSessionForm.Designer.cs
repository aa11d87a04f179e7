namespace EvroTec.UI.Dialogs;
using System.Windows.Forms;

partial class RenameSessionForm
{
    private System.ComponentModel.IContainer? components;
    private System.Windows.Forms.TableLayoutPanel mainLayoutPanel;
    private System.Windows.Forms.Label lblName;
    private System.Windows.Forms.TextBox txtName;
    private System.Windows.Forms.TableLayoutPanel pnlButtons;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.Button btnCancel;

    /// <inheritdoc/>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            components?.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenameSessionForm));
        mainLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        lblName = new System.Windows.Forms.Label();
        txtName = new System.Windows.Forms.TextBox();
        pnlButtons = new System.Windows.Forms.TableLayoutPanel();
        btnOk = new System.Windows.Forms.Button();
        btnCancel = new System.Windows.Forms.Button();
        mainLayoutPanel.SuspendLayout();
        pnlButtons.SuspendLayout();
        SuspendLayout();
        // mainLayoutPanel
        resources.ApplyResources(mainLayoutPanel, "mainLayoutPanel");
        mainLayoutPanel.Controls.Add(lblName, 0, 0);
        mainLayoutPanel.Controls.Add(txtName, 0, 1);
        mainLayoutPanel.Controls.Add(pnlButtons, 0, 2);
        mainLayoutPanel.Name = "mainLayoutPanel";
        // lblName
        resources.ApplyResources(lblName, "lblName");
        lblName.Name = "lblName";
        // txtName
        resources.ApplyResources(txtName, "txtName");
        txtName.Name = "txtName";
        txtName.TextChanged += new System.EventHandler(txtName_TextChanged);
        // pnlButtons
        resources.ApplyResources(pnlButtons, "pnlButtons");
        pnlButtons.Controls.Add(btnOk, 1, 0);
        pnlButtons.Controls.Add(btnCancel, 2, 0);
        pnlButtons.Name = "pnlButtons";
        // btnOk
        resources.ApplyResources(btnOk, "btnOk");
        btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
        btnOk.Name = "btnOk";
        btnOk.UseVisualStyleBackColor = true;
        // btnCancel
        resources.ApplyResources(btnCancel, "btnCancel");
        btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        btnCancel.Name = "btnCancel";
        btnCancel.UseVisualStyleBackColor = true;
        // RenameSessionForm
        AcceptButton = btnOk;
        resources.ApplyResources(this, "$this");
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        CancelButton = btnCancel;
        Controls.Add(mainLayoutPanel);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "RenameSessionForm";
        ShowInTaskbar = false;
        mainLayoutPanel.ResumeLayout(false);
        mainLayoutPanel.PerformLayout();
        pnlButtons.ResumeLayout(false);
        pnlButtons.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
