/*
 * Wraps the KML export in a form: Load runs AnSaveFileKml.SaveFile, which shows its own dialogs,
 * and then closes the form, so a caller only has to show it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Melbelix
{
    public partial class AnSaveFileKmlDlg : System.Windows.Forms.Form
    {
        public AnSaveFileKmlDlg()
        {
            InitializeComponent();
        }

        private void AnSaveFileKmlDlg_Load(object sender, System.EventArgs e)
        {
            AnSaveFileKml anSaveFileKml = new AnSaveFileKml();
            anSaveFileKml.SaveFile();
            // Closing from Load ends the form right after the export, whether or not it succeeded.
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AnSaveFileKmlDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "AnSaveFileKmlDlg";
            this.Text = "AnSaveFileKmlDlg";
            this.Load += new System.EventHandler(this.AnSaveFileKmlDlg_Load);
            this.ResumeLayout(false);

        }
    }
}
