namespace ZenriTra
{
    partial class AnpPointsModifyPntDlg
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
            this.m_txtX = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_txtY = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_txtZ = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_txtCodice = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.m_txtCommento = new System.Windows.Forms.TextBox();
            this.m_chkAutoRepeat = new System.Windows.Forms.CheckBox();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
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
            this.m_txtName.Location = new System.Drawing.Point(110, 12);
            this.m_txtName.Name = "m_txtName";
            this.m_txtName.Size = new System.Drawing.Size(180, 20);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "X";
            // 
            // m_txtX
            // 
            this.m_txtX.Location = new System.Drawing.Point(110, 42);
            this.m_txtX.Name = "m_txtX";
            this.m_txtX.Size = new System.Drawing.Size(180, 20);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 20);
            this.label3.Text = "Y";
            // 
            // m_txtY
            // 
            this.m_txtY.Location = new System.Drawing.Point(110, 72);
            this.m_txtY.Name = "m_txtY";
            this.m_txtY.Size = new System.Drawing.Size(180, 20);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 105);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(120, 20);
            this.label4.Text = "Z";
            // 
            // m_txtZ
            // 
            this.m_txtZ.Location = new System.Drawing.Point(110, 102);
            this.m_txtZ.Name = "m_txtZ";
            this.m_txtZ.Size = new System.Drawing.Size(180, 20);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(12, 135);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(120, 20);
            this.label5.Text = "Codice";
            // 
            // m_txtCodice
            // 
            this.m_txtCodice.Location = new System.Drawing.Point(110, 132);
            this.m_txtCodice.Name = "m_txtCodice";
            this.m_txtCodice.Size = new System.Drawing.Size(180, 20);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(12, 165);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(120, 20);
            this.label6.Text = "Commento";
            // 
            // m_txtCommento
            // 
            this.m_txtCommento.Location = new System.Drawing.Point(110, 162);
            this.m_txtCommento.Name = "m_txtCommento";
            this.m_txtCommento.Size = new System.Drawing.Size(180, 20);
            // 
            // m_chkAutoRepeat
            // 
            this.m_chkAutoRepeat.Location = new System.Drawing.Point(12, 198);
            this.m_chkAutoRepeat.Name = "m_chkAutoRepeat";
            this.m_chkAutoRepeat.Size = new System.Drawing.Size(120, 20);
            this.m_chkAutoRepeat.UseVisualStyleBackColor = true;
            this.m_chkAutoRepeat.Text = "Ripeti inserimento";
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(134, 197);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(215, 197);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnpPointsModifyPntDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(304, 233);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_txtX);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_txtY);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_txtZ);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_txtCodice);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.m_txtCommento);
            this.Controls.Add(this.m_chkAutoRepeat);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpPointsModifyPntDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Modifica punto";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_txtX;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox m_txtY;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox m_txtZ;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox m_txtCodice;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox m_txtCommento;
        private System.Windows.Forms.CheckBox m_chkAutoRepeat;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
