namespace ZenriTra
{
    partial class AnOneRenderExportDlg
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
            this.m_cmbBackground = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_txtImageDetail = new System.Windows.Forms.TextBox();
            this.m_btnImageDetail = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.m_cmbTextureLayer = new System.Windows.Forms.ComboBox();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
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
            this.m_cmbModel.Location = new System.Drawing.Point(130, 12);
            this.m_cmbModel.Name = "m_cmbModel";
            this.m_cmbModel.Size = new System.Drawing.Size(260, 21);
            this.m_cmbModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModel.FormattingEnabled = true;
            this.m_cmbModel.SelectedIndexChanged += new System.EventHandler(this.m_cmbModel_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.Text = "Immagine di sfondo";
            // 
            // m_cmbBackground
            // 
            this.m_cmbBackground.Location = new System.Drawing.Point(130, 42);
            this.m_cmbBackground.Name = "m_cmbBackground";
            this.m_cmbBackground.Size = new System.Drawing.Size(260, 21);
            this.m_cmbBackground.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbBackground.FormattingEnabled = true;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 20);
            this.label3.Text = "Immagine di dettaglio";
            // 
            // m_txtImageDetail
            // 
            this.m_txtImageDetail.Location = new System.Drawing.Point(130, 72);
            this.m_txtImageDetail.Name = "m_txtImageDetail";
            this.m_txtImageDetail.Size = new System.Drawing.Size(225, 20);
            // 
            // m_btnImageDetail
            // 
            this.m_btnImageDetail.Location = new System.Drawing.Point(360, 71);
            this.m_btnImageDetail.Name = "m_btnImageDetail";
            this.m_btnImageDetail.Size = new System.Drawing.Size(30, 22);
            this.m_btnImageDetail.Text = "...";
            this.m_btnImageDetail.UseVisualStyleBackColor = true;
            this.m_btnImageDetail.Click += new System.EventHandler(this.m_btnImageDetail_Click);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 105);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(120, 20);
            this.label4.Text = "Layer della texture";
            // 
            // m_cmbTextureLayer
            // 
            this.m_cmbTextureLayer.Location = new System.Drawing.Point(130, 102);
            this.m_cmbTextureLayer.Name = "m_cmbTextureLayer";
            this.m_cmbTextureLayer.Size = new System.Drawing.Size(260, 21);
            this.m_cmbTextureLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbTextureLayer.FormattingEnabled = true;
            // 
            // m_btnOk
            // 
            this.m_btnOk.Location = new System.Drawing.Point(234, 138);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.Text = "OK";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(315, 138);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnOneRenderExportDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(404, 173);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cmbModel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_cmbBackground);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_txtImageDetail);
            this.Controls.Add(this.m_btnImageDetail);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_cmbTextureLayer);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnOneRenderExportDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Esportazione render";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_cmbModel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox m_cmbBackground;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox m_txtImageDetail;
        private System.Windows.Forms.Button m_btnImageDetail;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox m_cmbTextureLayer;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;
    }
}
