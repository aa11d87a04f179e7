namespace ZenriTra.Dialogs.AnalistPlus
{
    partial class AnpChooseSweepsDlg
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.DataGridView m_cGrid;
        private System.Windows.Forms.Button m_btnActiveFormPolygon;
        private System.Windows.Forms.Button m_btnImport;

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
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_cGrid = new System.Windows.Forms.DataGridView();
            this.m_btnImport = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_cGrid)).BeginInit();
            this.SuspendLayout();
            // m_btnCancel
            this.m_btnCancel.Location = new System.Drawing.Point(371, 273);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(91, 32);
            this.m_btnCancel.TabIndex = 1;
            this.m_btnCancel.Text = "Close";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // m_cGrid
            this.m_cGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_cGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_cGrid.Location = new System.Drawing.Point(12, 12);
            this.m_cGrid.Name = "m_cGrid";
            this.m_cGrid.Size = new System.Drawing.Size(450, 245);
            this.m_cGrid.TabIndex = 4;
            // m_btnImport
            this.m_btnImport.Location = new System.Drawing.Point(201, 273);
            this.m_btnImport.Name = "m_btnImport";
            this.m_btnImport.Size = new System.Drawing.Size(164, 32);
            this.m_btnImport.TabIndex = 5;
            this.m_btnImport.Text = "Import selected Sweep";
            this.m_btnImport.UseVisualStyleBackColor = true;
            this.m_btnImport.Click += new System.EventHandler(this.m_btnImport_Click);
            // AnpChooseSweepsDlg
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(475, 315);
            this.ControlBox = false;
            this.Controls.Add(this.m_btnImport);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_cGrid);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "AnpChooseSweepsDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Analist Project - Choose sweeps";
            ((System.ComponentModel.ISupportInitialize)(this.m_cGrid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
