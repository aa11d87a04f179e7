namespace ZenriTra
{
    partial class AnpIntModelCurvePolylineDlg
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
            this.m_cmbModel = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_numPasso = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.m_txtLayer = new System.Windows.Forms.TextBox();
            this.m_btnSelPoly = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numPasso)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Modello";
            // 
            // m_cmbModel
            // 
            this.m_cmbModel.Location = new System.Drawing.Point(120, 12);
            this.m_cmbModel.Name = "m_cmbModel";
            this.m_cmbModel.Size = new System.Drawing.Size(190, 21);
            this.m_cmbModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModel.FormattingEnabled = true;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "Passo (m)";
            // 
            // m_numPasso
            // 
            this.m_numPasso.Location = new System.Drawing.Point(120, 42);
            this.m_numPasso.DecimalPlaces = 2;
            this.m_numPasso.Maximum = new decimal(new int[] { 1000000, 0, 0, 131072 });
            this.m_numPasso.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            this.m_numPasso.Name = "m_numPasso";
            this.m_numPasso.Size = new System.Drawing.Size(100, 20);
            this.m_numPasso.Value = new decimal(new int[] { 100, 0, 0, 131072 });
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
            this.m_txtLayer.Location = new System.Drawing.Point(120, 72);
            this.m_txtLayer.Name = "m_txtLayer";
            this.m_txtLayer.Size = new System.Drawing.Size(190, 20);
            this.m_txtLayer.Text = "ANP_INTERSEZIONI";
            // 
            // m_btnSelPoly
            // 
            this.m_btnSelPoly.Location = new System.Drawing.Point(12, 102);
            this.m_btnSelPoly.Name = "m_btnSelPoly";
            this.m_btnSelPoly.Size = new System.Drawing.Size(298, 23);
            this.m_btnSelPoly.Text = "Curva o polilinea...";
            this.m_btnSelPoly.UseVisualStyleBackColor = true;
            this.m_btnSelPoly.Click += new System.EventHandler(this.m_btnSelPoly_Click);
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
            // AnpIntModelCurvePolylineDlg
            // 
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(324, 173);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cmbModel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_numPasso);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_txtLayer);
            this.Controls.Add(this.m_btnSelPoly);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpIntModelCurvePolylineDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Polilinea sul modello";
            this.m_btnCancel.Text = "Chiudi";
            ((System.ComponentModel.ISupportInitialize)(this.m_numPasso)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_cmbModel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown m_numPasso;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox m_txtLayer;
        private System.Windows.Forms.Button m_btnSelPoly;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
