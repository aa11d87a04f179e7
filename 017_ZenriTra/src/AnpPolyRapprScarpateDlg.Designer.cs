namespace ZenriTra
{
    partial class AnpPolyRapprScarpateDlg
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
            this.m_numPasso = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.m_numCorto = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.m_txtLayer = new System.Windows.Forms.TextBox();
            this.m_btnUndo = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numPasso)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCorto)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Passo dei tratti (m)";
            // 
            // m_numPasso
            // 
            this.m_numPasso.Location = new System.Drawing.Point(170, 12);
            this.m_numPasso.DecimalPlaces = 2;
            this.m_numPasso.Maximum = new decimal(new int[] { 1000000, 0, 0, 131072 });
            this.m_numPasso.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            this.m_numPasso.Name = "m_numPasso";
            this.m_numPasso.Size = new System.Drawing.Size(100, 20);
            this.m_numPasso.Value = new decimal(new int[] { 100, 0, 0, 131072 });
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "Tratto corto (% del lungo)";
            // 
            // m_numCorto
            // 
            this.m_numCorto.Location = new System.Drawing.Point(170, 42);
            this.m_numCorto.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.m_numCorto.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_numCorto.Name = "m_numCorto";
            this.m_numCorto.Size = new System.Drawing.Size(100, 20);
            this.m_numCorto.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 20);
            this.label3.Text = "Layer";
            // 
            // m_txtLayer
            // 
            this.m_txtLayer.Location = new System.Drawing.Point(170, 72);
            this.m_txtLayer.Name = "m_txtLayer";
            this.m_txtLayer.Size = new System.Drawing.Size(140, 20);
            this.m_txtLayer.Text = "ANP_SCARPATE_RAPPR";
            // 
            // m_btnUndo
            // 
            this.m_btnUndo.Location = new System.Drawing.Point(12, 138);
            this.m_btnUndo.Name = "m_btnUndo";
            this.m_btnUndo.Size = new System.Drawing.Size(110, 23);
            this.m_btnUndo.Text = "Annulla ultima";
            this.m_btnUndo.UseVisualStyleBackColor = true;
            this.m_btnUndo.Click += new System.EventHandler(this.m_btnUndo_Click);
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(154, 138);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(235, 138);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpPolyRapprScarpateDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(324, 173);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_numPasso);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_numCorto);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_txtLayer);
            this.Controls.Add(this.m_btnUndo);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpPolyRapprScarpateDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Rappresentazione scarpate";
            this.m_btnOk.Text = "Disegna";
            this.m_btnCancel.Text = "Chiudi";
            ((System.ComponentModel.ISupportInitialize)(this.m_numPasso)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCorto)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown m_numPasso;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown m_numCorto;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox m_txtLayer;
        private System.Windows.Forms.Button m_btnUndo;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
