namespace ZenriTra
{
    partial class AnpSelSpianAngleDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.label1 = new System.Windows.Forms.Label();
            this.m_numProgStart = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.m_numProgEnd = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.m_numAngleSup = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.m_numAngleInf = new System.Windows.Forms.NumericUpDown();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numProgStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numProgEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleSup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleInf)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Progressiva iniziale";
            // 
            // m_numProgStart
            // 
            this.m_numProgStart.Location = new System.Drawing.Point(150, 12);
            this.m_numProgStart.DecimalPlaces = 2;
            this.m_numProgStart.Maximum = new decimal(new int[] { 1000000000, 0, 0, 131072 });
            this.m_numProgStart.Minimum = new decimal(new int[] { 0, 0, 0, 131072 });
            this.m_numProgStart.Name = "m_numProgStart";
            this.m_numProgStart.Size = new System.Drawing.Size(120, 20);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "Progressiva finale";
            // 
            // m_numProgEnd
            // 
            this.m_numProgEnd.Location = new System.Drawing.Point(150, 42);
            this.m_numProgEnd.DecimalPlaces = 2;
            this.m_numProgEnd.Maximum = new decimal(new int[] { 1000000000, 0, 0, 131072 });
            this.m_numProgEnd.Minimum = new decimal(new int[] { 0, 0, 0, 131072 });
            this.m_numProgEnd.Name = "m_numProgEnd";
            this.m_numProgEnd.Size = new System.Drawing.Size(120, 20);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 20);
            this.label3.Text = "Angolo superiore (°)";
            // 
            // m_numAngleSup
            // 
            this.m_numAngleSup.Location = new System.Drawing.Point(150, 72);
            this.m_numAngleSup.DecimalPlaces = 2;
            this.m_numAngleSup.Maximum = new decimal(new int[] { 9000, 0, 0, 131072 });
            this.m_numAngleSup.Minimum = new decimal(new int[] { 0, 0, 0, 131072 });
            this.m_numAngleSup.Name = "m_numAngleSup";
            this.m_numAngleSup.Size = new System.Drawing.Size(120, 20);
            this.m_numAngleSup.Value = new decimal(new int[] { 4500, 0, 0, 131072 });
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 105);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(120, 20);
            this.label4.Text = "Angolo inferiore (°)";
            // 
            // m_numAngleInf
            // 
            this.m_numAngleInf.Location = new System.Drawing.Point(150, 102);
            this.m_numAngleInf.DecimalPlaces = 2;
            this.m_numAngleInf.Maximum = new decimal(new int[] { 9000, 0, 0, 131072 });
            this.m_numAngleInf.Minimum = new decimal(new int[] { 0, 0, 0, 131072 });
            this.m_numAngleInf.Name = "m_numAngleInf";
            this.m_numAngleInf.Size = new System.Drawing.Size(120, 20);
            this.m_numAngleInf.Value = new decimal(new int[] { 4500, 0, 0, 131072 });
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(114, 138);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(195, 138);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpSelSpianAngleDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 173);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_numProgStart);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_numProgEnd);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_numAngleSup);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_numAngleInf);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpSelSpianAngleDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Angoli scarpata per progressive";
            ((System.ComponentModel.ISupportInitialize)(this.m_numProgStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numProgEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleSup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngleInf)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown m_numProgStart;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown m_numProgEnd;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown m_numAngleSup;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown m_numAngleInf;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
