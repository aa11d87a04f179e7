namespace ZenriTra
{
    partial class AnpSpVolumiHorizDlg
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
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_numQuota = new System.Windows.Forms.NumericUpDown();
            this.m_btnSelPoly = new System.Windows.Forms.Button();
            this.m_ckDrawAree = new System.Windows.Forms.CheckBox();
            this.m_ckNumTriangoli = new System.Windows.Forms.CheckBox();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuota)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Nome volume";
            // 
            // m_txtName
            // 
            this.m_txtName.Location = new System.Drawing.Point(140, 12);
            this.m_txtName.Name = "m_txtName";
            this.m_txtName.Size = new System.Drawing.Size(190, 20);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "Modello terreno";
            // 
            // m_cmbModelli
            // 
            this.m_cmbModelli.Location = new System.Drawing.Point(140, 42);
            this.m_cmbModelli.Name = "m_cmbModelli";
            this.m_cmbModelli.Size = new System.Drawing.Size(190, 21);
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 20);
            this.label3.Text = "Quota del piano (m)";
            // 
            // m_numQuota
            // 
            this.m_numQuota.Location = new System.Drawing.Point(140, 72);
            this.m_numQuota.DecimalPlaces = 3;
            this.m_numQuota.Maximum = new decimal(new int[] { 100000000, 0, 0, 196608 });
            this.m_numQuota.Minimum = new decimal(new int[] { 10000000, 0, 0, -2147287040 });
            this.m_numQuota.Name = "m_numQuota";
            this.m_numQuota.Size = new System.Drawing.Size(100, 20);
            // 
            // m_btnSelPoly
            // 
            this.m_btnSelPoly.Location = new System.Drawing.Point(12, 102);
            this.m_btnSelPoly.Name = "m_btnSelPoly";
            this.m_btnSelPoly.Size = new System.Drawing.Size(318, 23);
            this.m_btnSelPoly.Text = "Polilinea di contorno...";
            this.m_btnSelPoly.UseVisualStyleBackColor = true;
            this.m_btnSelPoly.Click += new System.EventHandler(this.m_btnSelPoly_Click);
            // 
            // m_ckDrawAree
            // 
            this.m_ckDrawAree.Location = new System.Drawing.Point(12, 135);
            this.m_ckDrawAree.Name = "m_ckDrawAree";
            this.m_ckDrawAree.Size = new System.Drawing.Size(200, 20);
            this.m_ckDrawAree.UseVisualStyleBackColor = true;
            this.m_ckDrawAree.Text = "Disegna le aree di scavo e riporto";
            // 
            // m_ckNumTriangoli
            // 
            this.m_ckNumTriangoli.Location = new System.Drawing.Point(12, 160);
            this.m_ckNumTriangoli.Name = "m_ckNumTriangoli";
            this.m_ckNumTriangoli.Size = new System.Drawing.Size(200, 20);
            this.m_ckNumTriangoli.UseVisualStyleBackColor = true;
            this.m_ckNumTriangoli.Text = "Numera i triangoli";
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(174, 198);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(255, 198);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpSpVolumiHorizDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(344, 233);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_numQuota);
            this.Controls.Add(this.m_btnSelPoly);
            this.Controls.Add(this.m_ckDrawAree);
            this.Controls.Add(this.m_ckNumTriangoli);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpSpVolumiHorizDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Volumi rispetto a un piano orizzontale";
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuota)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown m_numQuota;
        private System.Windows.Forms.Button m_btnSelPoly;
        private System.Windows.Forms.CheckBox m_ckDrawAree;
        private System.Windows.Forms.CheckBox m_ckNumTriangoli;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
