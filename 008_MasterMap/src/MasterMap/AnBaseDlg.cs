using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace MasterMap
{
    /// <summary>
    /// Base for the add-in dialogs: fixed tool window, white background, no taskbar entry.
    /// </summary>
    public class AnBaseDlg : System.Windows.Forms.Form
    {

        private IContainer components = null;

        public AnBaseDlg()
        {
            InitializeComponent();
            // Sets the UI language after the designer initialisation, so the dialog's text follows
            // the chosen language.
            Program.InitializeLanguage();
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnBaseDlg));
            this.SuspendLayout();
            // 
            // VelsabexBaseDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VelsabexBaseDlg";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
