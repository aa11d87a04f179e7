using Melbelix.RTK.Models;
using Melbelix.RTK.Processing;
using Melbelix.RTK.UC;

namespace ZenteTix.Dialog;

/// <summary>Dialog for PPK elaboration.</summary>
public class AnpPpkElaborationDlg : Form
{
    private System.ComponentModel.IContainer? components;
    /// <summary>Gets the elaboration result.</summary>
    public GnssResult? Result { get; private set;  }
    /// <summary>Gets the path to the ANLS file.</summary>
    public string AnlsPath { get; private set;  }

    /// <summary>Initializes a new instance of the <see cref="AnpPpkElaborationDlg"/> class.</summary>
    public AnpPpkElaborationDlg()
    {
        // InitializeComponent runs first so the DPI scaling and auto-size settings below override
        // the Font scaling and fixed size it sets.
        InitializeComponent();

        // auto-size the form to the control size
        AutoScaleMode = AutoScaleMode.Dpi; // DPI-based sizing
        AutoSize = true;
        // GrowAndShrink lets the form shrink back to the panel's size; with the default GrowOnly
        // it keeps the 800x450 set in InitializeComponent.
        AutoSizeMode = AutoSizeMode.GrowAndShrink; // ✅ REQUIRED
        StartPosition = FormStartPosition.CenterScreen;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        Padding = new Padding(0);

        // Create a FlowLayoutPanel that will auto-size
        var panel = new FlowLayoutPanel
        {
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink,
            FlowDirection = FlowDirection.LeftToRight, 
            WrapContents = false
        };        

        panel.Padding = new Padding(0);
        panel.Margin = new Padding(0);

        // elaboration control        
        var ctx = new ContextModel(ContextModel.eContextType.Melbelix);
        // The control gets no margin so the auto-sized panel and form wrap it exactly.
        var ctrl = new MainUc(ctx) { Margin = new Padding(0) }; // no margins on control edges;
        ctrl.Completed += Ctrl_Completed;
        
        panel.Controls.Add(ctrl);

        Controls.Add(panel);
    }

    private void Ctrl_Completed(object? sender, GnssResult e)
    {
        Result = e;
        
        // Find the anls file path from the OutputFiles
        AnlsPath = e.OutputFiles.FirstOrDefault(p => p.DataType == GnssOutputFile.eDataType.ANLS)?.Path;

        // Setting DialogResult before Close lets ShowDialog return OK; closing any other way
        // leaves Result null.
        DialogResult = DialogResult.OK;
        Close();
    }

    /// <summary>Releases resources used by the form and its components.</summary>
    /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        SuspendLayout();
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(800, 450);
        MaximizeBox = false; // no maximize box
        MinimizeBox = false; // no minimize button
        Name = "AnpPpkElaborationDlg";
        ShowIcon = false; // no icon
        StartPosition = FormStartPosition.CenterScreen; // center on screen
        Text = "ZenteTix Elaboration";
        ResumeLayout(false);
    }
}
