namespace RealBimInterface
{
    partial class RBWizardBForm
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_cPrjList = new System.Windows.Forms.ListBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_cPrjList
            // 
            this.m_cPrjList.DisplayMember = "Title";
            this.m_cPrjList.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cPrjList.FormattingEnabled = true;
            this.m_cPrjList.ItemHeight = 24;
            this.m_cPrjList.Location = new System.Drawing.Point(63, 71);
            this.m_cPrjList.Name = "m_cPrjList";
            this.m_cPrjList.Size = new System.Drawing.Size(577, 196);
            this.m_cPrjList.TabIndex = 0;
            this.m_cPrjList.ValueMember = "Oid";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(611, 314);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(89, 44);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_btnOk
            // 
            this.m_btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOk.Location = new System.Drawing.Point(511, 314);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(89, 44);
            this.m_btnOk.TabIndex = 6;
            this.m_btnOk.Text = "Next >>";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // RBWizardBForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(712, 370);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_cPrjList);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RBWizardBForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RBWizardBForm";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListBox m_cPrjList;
        private System.Collections.Generic.List<RealBimInterface.Object.RBProject> m_cProjects = new System.Collections.Generic.List<RealBimInterface.Object.RBProject>();


        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button m_btnOk;
    }
}
