using System;
using System.Windows.Forms;

namespace DalvoVel.WinForms
{
    /// <summary>
    /// Asks how many bands the "Bands" NDVI scheme uses.
    /// </summary>
    public class AwBandNumber : Form
    {
        private NumericUpDown numericUpDownBands;
        private Label label1;
        private Button buttonOk;
        private Button buttonCancel;

        public AwBandNumber()
        {
            InitializeComponent();
        }

        public int BandsNumber
        {
            get { return decimal.ToInt32(this.numericUpDownBands.Value); }
        }

        private void InitializeComponent()
        {
            this.numericUpDownBands = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBands)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 14);
            this.label1.Size = new System.Drawing.Size(110, 16);
            this.label1.Text = "Number of bands";
            // 
            // numericUpDownBands
            // 
            this.numericUpDownBands.Location = new System.Drawing.Point(128, 12);
            this.numericUpDownBands.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            this.numericUpDownBands.Maximum = new decimal(new int[] { 20, 0, 0, 0 });
            this.numericUpDownBands.Value = new decimal(new int[] { 5, 0, 0, 0 });
            this.numericUpDownBands.Name = "numericUpDownBands";
            this.numericUpDownBands.Size = new System.Drawing.Size(60, 20);
            this.numericUpDownBands.TabIndex = 0;
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(32, 46);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(113, 46);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // AwBandNumber
            // 
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(200, 81);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numericUpDownBands);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AwBandNumber";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Bands";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBands)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
