/*
 * Base form for the app's dialogs: its designer setup gives a white, fixed tool-window look with
 * no minimize or maximize button and no taskbar entry, and its constructor then calls
 * Program.InitializeLanguage.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

namespace Melbelix
{
    public class AnBaseDlg : Form
    {
        private System.ComponentModel.IContainer components;

        public AnBaseDlg()
        {
            InitializeComponent();
            // Runs after the designer setup and before the body of any derived dialog's
            // constructor.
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

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnBaseDlg));
            this.SuspendLayout();
            // 
            // AnBaseDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnBaseDlg";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
