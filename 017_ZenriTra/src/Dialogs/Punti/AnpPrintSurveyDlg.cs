/*
 * Creates an empty dialog, centred on its parent with maximize and minimize disabled, that has no
 * controls and no behaviour beyond standard disposal of its components.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenriTra.Dialogs.Punti
{
    public class AnpPrintSurveyDlg : Form
    {
        private IContainer components;

        public AnpPrintSurveyDlg()
        {
            InitializeComponent();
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
            SuspendLayout();
            AutoScaleDimensions = new SizeF(7f, 15f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(572, 360);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AnpPrintSurveyDlg";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Form1";
            ResumeLayout(false);
        }
    }
}
