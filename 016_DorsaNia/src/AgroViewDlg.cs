/*
 * Shows one image, zoomed to fit, in a dialog with no control box, so its only way out is one
 * button. That button opens the folder of the associated file in the system shell and closes the
 * dialog. The second constructor supplies both the image and that file path.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Emgu.CV;

namespace DorsaNia
{
    public class AgroViewDlg : Form
    {
        public Bitmap Bitmap = null;
        public string FileName;
        public PictureBox MasterView;
        private Button button1;
        private System.ComponentModel.IContainer components = null;

        public AgroViewDlg()
        {
            InitializeComponent();
            if (Bitmap != null)
                MasterView.Image = Bitmap;
        }
        public AgroViewDlg(ref Bitmap cBitmap, string csFileName)
        {
            InitializeComponent();
            FileName = csFileName;
            MasterView.Image = cBitmap;
        }
        private void button1_Click(object sender, EventArgs e)
        {
            // The folder comes from FileName, so FileName must hold a path with a directory part.
            // UseShellExecute lets the shell open the folder in its default viewer instead of
            // trying to run it as a program.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Path.GetDirectoryName(FileName)) { UseShellExecute = true });
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            MasterView = new PictureBox();
            button1 = new Button();
            ((System.ComponentModel.ISupportInitialize)MasterView).BeginInit();
            SuspendLayout();
            // 
            // MasterView
            // 
            MasterView.Location = new Point(13, 13);
            MasterView.Name = "MasterView";
            MasterView.Size = new Size(377, 448);
            MasterView.SizeMode = PictureBoxSizeMode.Zoom;
            MasterView.TabIndex = 0;
            MasterView.TabStop = false;
            // 
            // button1
            // 
            button1.DialogResult = DialogResult.OK;
            button1.Location = new Point(247, 467);
            button1.Name = "button1";
            button1.Size = new Size(143, 23);
            button1.TabIndex = 1;
            button1.Text = "Open Folder and Close";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);
            // 
            // AgroViewDlg
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(404, 502);
            ControlBox = false;
            Controls.Add(button1);
            Controls.Add(MasterView);
            Name = "AgroViewDlg";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "AgroViewDlg";
            ((System.ComponentModel.ISupportInitialize)MasterView).EndInit();
            ResumeLayout(false);
        }
    }
}
