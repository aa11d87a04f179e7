#region using directives

using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
#endregion

namespace DorbeVan
{
  /// <summary>
  /// Shared base for the add-in's dialogs; every dialog deriving from it gets the fixed tool-window
  /// look and the language setup.
  /// </summary>
  public class SgBaseDlg : System.Windows.Forms.Form
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing && components != null )
        components.Dispose();
      base.Dispose( disposing );
    }
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SgBaseDlg));
      this.SuspendLayout();
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "AnpBaseDlg";
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);

    }
    #endregion
    public SgBaseDlg()
    {
      InitializeComponent();
      // Runs after InitializeComponent, so the language is set up once the designer values are
      // applied.
      Program.InitializeLanguage();
    }
  }
}
