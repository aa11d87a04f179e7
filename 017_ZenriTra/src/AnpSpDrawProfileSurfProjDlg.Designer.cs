namespace ZenriTra
{
    partial class AnpSpDrawProfileSurfProjDlg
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
            this.m_cmbProfile = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_txtModel = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_numCampionamento = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.m_numAngle = new System.Windows.Forms.NumericUpDown();
            this.m_chkModProj = new System.Windows.Forms.CheckBox();
            this.m_btnSelPoly = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numCampionamento)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngle)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.Text = "Profilo";
            // 
            // m_cmbProfile
            // 
            this.m_cmbProfile.Location = new System.Drawing.Point(140, 12);
            this.m_cmbProfile.Name = "m_cmbProfile";
            this.m_cmbProfile.Size = new System.Drawing.Size(190, 21);
            this.m_cmbProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbProfile.FormattingEnabled = true;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "Nome modello";
            // 
            // m_txtModel
            // 
            this.m_txtModel.Location = new System.Drawing.Point(140, 42);
            this.m_txtModel.Name = "m_txtModel";
            this.m_txtModel.Size = new System.Drawing.Size(190, 20);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 20);
            this.label3.Text = "Campionamento (m)";
            // 
            // m_numCampionamento
            // 
            this.m_numCampionamento.Location = new System.Drawing.Point(140, 72);
            this.m_numCampionamento.DecimalPlaces = 2;
            this.m_numCampionamento.Maximum = new decimal(new int[] { 1000000, 0, 0, 131072 });
            this.m_numCampionamento.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            this.m_numCampionamento.Name = "m_numCampionamento";
            this.m_numCampionamento.Size = new System.Drawing.Size(100, 20);
            this.m_numCampionamento.Value = new decimal(new int[] { 500, 0, 0, 131072 });
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 105);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(120, 20);
            this.label4.Text = "Angolo scarpate (°)";
            // 
            // m_numAngle
            // 
            this.m_numAngle.Location = new System.Drawing.Point(140, 102);
            this.m_numAngle.DecimalPlaces = 2;
            this.m_numAngle.Maximum = new decimal(new int[] { 9000, 0, 0, 131072 });
            this.m_numAngle.Minimum = new decimal(new int[] { 0, 0, 0, 131072 });
            this.m_numAngle.Name = "m_numAngle";
            this.m_numAngle.Size = new System.Drawing.Size(100, 20);
            this.m_numAngle.Value = new decimal(new int[] { 4500, 0, 0, 131072 });
            // 
            // m_chkModProj
            // 
            this.m_chkModProj.Location = new System.Drawing.Point(12, 132);
            this.m_chkModProj.Name = "m_chkModProj";
            this.m_chkModProj.Size = new System.Drawing.Size(318, 20);
            this.m_chkModProj.UseVisualStyleBackColor = true;
            this.m_chkModProj.Text = "Il profilo è sul modello di progetto";
            // 
            // m_btnSelPoly
            // 
            this.m_btnSelPoly.Location = new System.Drawing.Point(12, 160);
            this.m_btnSelPoly.Name = "m_btnSelPoly";
            this.m_btnSelPoly.Size = new System.Drawing.Size(318, 23);
            this.m_btnSelPoly.Text = "Polilinea di contorno...";
            this.m_btnSelPoly.UseVisualStyleBackColor = true;
            this.m_btnSelPoly.Click += new System.EventHandler(this.m_btnSelPoly_Click);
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
            // AnpSpDrawProfileSurfProjDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(344, 233);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cmbProfile);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_txtModel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_numCampionamento);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_numAngle);
            this.Controls.Add(this.m_chkModProj);
            this.Controls.Add(this.m_btnSelPoly);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpSpDrawProfileSurfProjDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Superficie di progetto dal profilo";
            ((System.ComponentModel.ISupportInitialize)(this.m_numCampionamento)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numAngle)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_cmbProfile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_txtModel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown m_numCampionamento;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown m_numAngle;
        private System.Windows.Forms.CheckBox m_chkModProj;
        private System.Windows.Forms.Button m_btnSelPoly;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
