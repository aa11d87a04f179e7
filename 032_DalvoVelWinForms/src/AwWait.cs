using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalvoVel.WinForms
{
    /// <summary>
    /// Small modeless box shown while a long search runs on the UI thread. It is shown with
    /// Show(owner) and closed when the work ends; a closed box is not shown again.
    /// </summary>
    public class AwWait : Form
    {
        private Label labelWait;

        public AwWait()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelWait = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelWait
            // 
            this.labelWait.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelWait.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.labelWait.Name = "labelWait";
            this.labelWait.Text = "Please wait...";
            this.labelWait.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // AwWait
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.ClientSize = new System.Drawing.Size(220, 60);
            this.ControlBox = false;
            this.Controls.Add(this.labelWait);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "AwWait";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// The same wait box under the name the infrared dialogs use.
    /// </summary>
    public class CAnpInfraWait : AwWait
    {
    }
}
