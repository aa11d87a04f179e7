namespace ZenriTra.Dialogs.Modelli
{
    public partial class AnpSolidifyModelDlg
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
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.m_numElevation = new System.Windows.Forms.NumericUpDown();
            this.m_lblDiffQuota = new System.Windows.Forms.Label();
            this.m_numWidth = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.m_cmbLayers = new System.Windows.Forms.ComboBox();
            this.m_linkSelLayers = new System.Windows.Forms.LinkLabel();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_numElevation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWidth)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            m_btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            m_btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            m_btnOk.Location = new System.Drawing.Point(234, 182);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.Size = new System.Drawing.Size(75, 32);
            m_btnOk.TabIndex = 172;
            m_btnOk.Text = "Ok";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            m_btnCancel.Location = new System.Drawing.Point(315, 182);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Size = new System.Drawing.Size(75, 32);
            m_btnCancel.TabIndex = 173;
            m_btnCancel.Text = "Annulla";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_cmbModelli
            // 
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_cmbModelli.FormattingEnabled = true;
            this.m_cmbModelli.Location = new System.Drawing.Point(105, 46);
            this.m_cmbModelli.Name = "m_cmbModelli";
            this.m_cmbModelli.Size = new System.Drawing.Size(251, 28);
            this.m_cmbModelli.TabIndex = 153;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(13, 49);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 20);
            this.label3.TabIndex = 152;
            this.label3.Text = "Modello";
            // 
            // m_lblTitolo
            // 
            this.m_lblTitolo.AutoSize = true;
            this.m_lblTitolo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F);
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_lblTitolo.Location = new System.Drawing.Point(12, 9);
            this.m_lblTitolo.Name = "m_lblTitolo";
            this.m_lblTitolo.Size = new System.Drawing.Size(140, 20);
            this.m_lblTitolo.TabIndex = 151;
            this.m_lblTitolo.Text = "Solidifica Modello";
            // 
            // m_numElevation
            // 
            this.m_numElevation.DecimalPlaces = 3;
            this.m_numElevation.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_numElevation.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.m_numElevation.Location = new System.Drawing.Point(284, 80);
            this.m_numElevation.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_numElevation.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.m_numElevation.Name = "m_numElevation";
            this.m_numElevation.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_numElevation.Size = new System.Drawing.Size(72, 26);
            this.m_numElevation.TabIndex = 175;
            this.m_numElevation.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            // 
            // m_lblDiffQuota
            // 
            this.m_lblDiffQuota.AutoSize = true;
            this.m_lblDiffQuota.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_lblDiffQuota.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_lblDiffQuota.Location = new System.Drawing.Point(192, 82);
            this.m_lblDiffQuota.Name = "m_lblDiffQuota";
            this.m_lblDiffQuota.Size = new System.Drawing.Size(86, 20);
            this.m_lblDiffQuota.TabIndex = 174;
            this.m_lblDiffQuota.Text = "Elevazione";
            // 
            // m_numWidth
            // 
            this.m_numWidth.DecimalPlaces = 3;
            this.m_numWidth.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_numWidth.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.m_numWidth.Location = new System.Drawing.Point(105, 80);
            this.m_numWidth.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_numWidth.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.m_numWidth.Name = "m_numWidth";
            this.m_numWidth.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_numWidth.Size = new System.Drawing.Size(73, 26);
            this.m_numWidth.TabIndex = 177;
            this.m_numWidth.Value = new decimal(new int[] {
            2,
            0,
            0,
            65536});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(12, 82);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 20);
            this.label1.TabIndex = 176;
            this.label1.Text = "Larghezza";
            // 
            // m_cmbLayers
            // 
            this.m_cmbLayers.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cmbLayers.FormattingEnabled = true;
            this.m_cmbLayers.Location = new System.Drawing.Point(105, 114);
            this.m_cmbLayers.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_cmbLayers.Name = "m_cmbLayers";
            this.m_cmbLayers.Size = new System.Drawing.Size(251, 28);
            this.m_cmbLayers.TabIndex = 213;
            // 
            // m_linkSelLayers
            // 
            this.m_linkSelLayers.AutoSize = true;
            this.m_linkSelLayers.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_linkSelLayers.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_linkSelLayers.Location = new System.Drawing.Point(102, 147);
            this.m_linkSelLayers.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.m_linkSelLayers.Name = "m_linkSelLayers";
            this.m_linkSelLayers.Size = new System.Drawing.Size(164, 18);
            this.m_linkSelLayers.TabIndex = 212;
            this.m_linkSelLayers.TabStop = true;
            this.m_linkSelLayers.Text = "Select Layer from Entity";
            this.m_linkSelLayers.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkSelLayers_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(13, 117);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 20);
            this.label2.TabIndex = 211;
            this.label2.Text = "Layer";
            // 
            // AnpSolidifyModelDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(402, 226);
            this.Controls.Add(this.m_cmbLayers);
            this.Controls.Add(this.m_linkSelLayers);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_numWidth);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_numElevation);
            this.Controls.Add(this.m_lblDiffQuota);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_lblTitolo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnpSolidifyModelDlg";
            this.Text = "Analist Project";
            this.Load += new System.EventHandler(this.AnpSolidifyModelDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_numElevation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numWidth)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label m_lblTitolo;
        private System.Windows.Forms.NumericUpDown m_numElevation;
        private System.Windows.Forms.Label m_lblDiffQuota;
        private System.Windows.Forms.NumericUpDown m_numWidth;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_cmbLayers;
        private System.Windows.Forms.LinkLabel m_linkSelLayers;
        private System.Windows.Forms.Label label2;
    }
}
