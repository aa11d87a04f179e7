/*
 * A borderless, top-most, slightly transparent dark window with one auto-sized white label, used
 * as a cursor tooltip; SetText replaces the label text and repaints.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenriTra.Class.Hover
{
    public class HoverToolTip : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label _label;

        /// <summary>
        /// InitializeComponent must run first because it creates _label; the settings after it
        /// override the designer's fixed border and client size.
        /// </summary>
        public HoverToolTip()
        {
            InitializeComponent();
            // Look & feel
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.FromArgb(30, 30, 30);
            ForeColor = Color.White;
            Padding = new Padding(8);
            Opacity = 0.92; // leggerissima trasparenza
            ShowInTaskbar = false;
            TopMost = true;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _label.AutoSize = true;
            _label.Font = new Font("Segoe UI", 9f);
            _label.ForeColor = Color.White;
            _label.BackColor = Color.Transparent;
 }

        public void SetText(string text)
        {
            _label.Text = text;
            Invalidate();
        }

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
            this._label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _label
            // 
            this._label.AutoSize = true;
            this._label.Location = new System.Drawing.Point(36, 45);
            this._label.Name = "_label";
            this._label.Size = new System.Drawing.Size(38, 15);
            this._label.TabIndex = 0;
            this._label.Text = "label1";
            // 
            // HoverToolTip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(191, 238);
            this.Controls.Add(this._label);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HoverToolTip";
            this.Text = "HoverToolTip";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
