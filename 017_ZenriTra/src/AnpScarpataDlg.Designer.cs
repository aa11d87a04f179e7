namespace ZenriTra
{
    partial class AnpScarpataDlg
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
            this.m_btnSelPoly = new System.Windows.Forms.Button();
            this.m_btnSelLimit = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.m_numDist = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.m_numAngle = new System.Windows.Forms.NumericUpDown();
            this.m_rbSin = new System.Windows.Forms.RadioButton();
            this.m_rbDes = new System.Windows.Forms.RadioButton();
            this.m_chkBaseSup = new System.Windows.Forms.CheckBox();
            this.m_lblPoly = new System.Windows.Forms.Label();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numDist)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngle)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Nome";
            // 
            // m_txtName
            // 
            this.m_txtName.Location = new System.Drawing.Point(140, 12);
            this.m_txtName.Name = "m_txtName";
            this.m_txtName.Size = new System.Drawing.Size(190, 20);
            // 
            // m_btnSelPoly
            // 
            this.m_btnSelPoly.Location = new System.Drawing.Point(12, 42);
            this.m_btnSelPoly.Name = "m_btnSelPoly";
            this.m_btnSelPoly.Size = new System.Drawing.Size(318, 23);
            this.m_btnSelPoly.Text = "Polilinea di base...";
            this.m_btnSelPoly.UseVisualStyleBackColor = true;
            this.m_btnSelPoly.Click += new System.EventHandler(this.m_btnSelPoly_Click);
            // 
            // m_btnSelLimit
            // 
            this.m_btnSelLimit.Location = new System.Drawing.Point(12, 71);
            this.m_btnSelLimit.Name = "m_btnSelLimit";
            this.m_btnSelLimit.Size = new System.Drawing.Size(318, 23);
            this.m_btnSelLimit.Text = "Polilinea limite (facoltativa)...";
            this.m_btnSelLimit.UseVisualStyleBackColor = true;
            this.m_btnSelLimit.Click += new System.EventHandler(this.m_btnSelLimit_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 105);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "Distanza orizzontale (m)";
            // 
            // m_numDist
            // 
            this.m_numDist.Location = new System.Drawing.Point(170, 102);
            this.m_numDist.DecimalPlaces = 3;
            this.m_numDist.Maximum = new decimal(new int[] { 100000000, 0, 0, 196608 });
            this.m_numDist.Minimum = new decimal(new int[] { 0, 0, 0, 196608 });
            this.m_numDist.Name = "m_numDist";
            this.m_numDist.Size = new System.Drawing.Size(100, 20);
            this.m_numDist.Value = new decimal(new int[] { 5000, 0, 0, 196608 });
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 135);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 20);
            this.label3.Text = "Angolo (°)";
            // 
            // m_numAngle
            // 
            this.m_numAngle.Location = new System.Drawing.Point(170, 132);
            this.m_numAngle.DecimalPlaces = 2;
            this.m_numAngle.Maximum = new decimal(new int[] { 8999, 0, 0, 131072 });
            this.m_numAngle.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            this.m_numAngle.Name = "m_numAngle";
            this.m_numAngle.Size = new System.Drawing.Size(100, 20);
            this.m_numAngle.Value = new decimal(new int[] { 4500, 0, 0, 131072 });
            // 
            // m_rbSin
            // 
            this.m_rbSin.Location = new System.Drawing.Point(12, 165);
            this.m_rbSin.Name = "m_rbSin";
            this.m_rbSin.Size = new System.Drawing.Size(150, 20);
            this.m_rbSin.Checked = true;
            this.m_rbSin.UseVisualStyleBackColor = true;
            this.m_rbSin.Text = "Lato sinistro";
            // 
            // m_rbDes
            // 
            this.m_rbDes.Location = new System.Drawing.Point(170, 165);
            this.m_rbDes.Name = "m_rbDes";
            this.m_rbDes.Size = new System.Drawing.Size(150, 20);
            this.m_rbDes.UseVisualStyleBackColor = true;
            this.m_rbDes.Text = "Lato destro";
            // 
            // m_chkBaseSup
            // 
            this.m_chkBaseSup.Location = new System.Drawing.Point(12, 195);
            this.m_chkBaseSup.Name = "m_chkBaseSup";
            this.m_chkBaseSup.Size = new System.Drawing.Size(318, 20);
            this.m_chkBaseSup.UseVisualStyleBackColor = true;
            this.m_chkBaseSup.Text = "La base è il ciglio superiore (scarpata in discesa)";
            // 
            // m_lblPoly
            // 
            this.m_lblPoly.Location = new System.Drawing.Point(12, 222);
            this.m_lblPoly.Name = "m_lblPoly";
            this.m_lblPoly.Size = new System.Drawing.Size(318, 20);
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(174, 258);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(255, 258);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpScarpataDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(344, 293);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_btnSelPoly);
            this.Controls.Add(this.m_btnSelLimit);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_numDist);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_numAngle);
            this.Controls.Add(this.m_rbSin);
            this.Controls.Add(this.m_rbDes);
            this.Controls.Add(this.m_chkBaseSup);
            this.Controls.Add(this.m_lblPoly);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpScarpataDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Scarpata 3D";
            this.m_lblPoly.ForeColor = System.Drawing.Color.DimGray;
            ((System.ComponentModel.ISupportInitialize)(this.m_numDist)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngle)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Button m_btnSelPoly;
        private System.Windows.Forms.Button m_btnSelLimit;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown m_numDist;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown m_numAngle;
        private System.Windows.Forms.RadioButton m_rbSin;
        private System.Windows.Forms.RadioButton m_rbDes;
        private System.Windows.Forms.CheckBox m_chkBaseSup;
        private System.Windows.Forms.Label m_lblPoly;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
