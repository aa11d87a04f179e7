namespace ZenriTra.Class.Mapping
{
    partial class AnMappingMngr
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
            this.m_cmbFuso = new System.Windows.Forms.ComboBox();
            this.DataGridCtrl = new System.Windows.Forms.DataGridView();
            this.cmbFunctions = new System.Windows.Forms.ComboBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.TextSearch = new System.Windows.Forms.TextBox();
            this.lblCalib = new System.Windows.Forms.Label();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            System.Windows.Forms.Button btnProcess = new System.Windows.Forms.Button();
            System.Windows.Forms.Button btnConvertFromGauss = new System.Windows.Forms.Button();
            System.Windows.Forms.Button btnImportCXF = new System.Windows.Forms.Button();
            System.Windows.Forms.Button btnImportCXFFolder = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridCtrl)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            m_btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            m_btnCancel.Location = new System.Drawing.Point(512, 463);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Size = new System.Drawing.Size(75, 32);
            m_btnCancel.TabIndex = 175;
            m_btnCancel.Text = "Close";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += new System.EventHandler(m_btnCancel_Click);
            // 
            // btnProcess
            // 
            btnProcess.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            btnProcess.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnProcess.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            btnProcess.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            btnProcess.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            btnProcess.Location = new System.Drawing.Point(435, 44);
            btnProcess.Name = "btnProcess";
            btnProcess.Size = new System.Drawing.Size(97, 30);
            btnProcess.TabIndex = 176;
            btnProcess.Text = "Process";
            btnProcess.UseVisualStyleBackColor = true;
            btnProcess.Click += new System.EventHandler(this.btnProcess_Click);
            // 
            // btnConvertFromGauss
            // 
            btnConvertFromGauss.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            btnConvertFromGauss.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            btnConvertFromGauss.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            btnConvertFromGauss.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            btnConvertFromGauss.Location = new System.Drawing.Point(10, 463);
            btnConvertFromGauss.Name = "btnConvertFromGauss";
            btnConvertFromGauss.Size = new System.Drawing.Size(219, 32);
            btnConvertFromGauss.TabIndex = 177;
            btnConvertFromGauss.Text = "Convert from Gauss";
            btnConvertFromGauss.UseVisualStyleBackColor = true;
            btnConvertFromGauss.Click += new System.EventHandler(this.btnConvertFromGauss_Click);
            // 
            // btnImportCXF
            // 
            btnImportCXF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            btnImportCXF.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            btnImportCXF.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            btnImportCXF.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            btnImportCXF.Location = new System.Drawing.Point(143, 108);
            btnImportCXF.Name = "btnImportCXF";
            btnImportCXF.Size = new System.Drawing.Size(219, 32);
            btnImportCXF.TabIndex = 179;
            btnImportCXF.Text = "Import CXF";
            btnImportCXF.UseVisualStyleBackColor = true;
            btnImportCXF.Click += new System.EventHandler(this.btnImportCXF_Click);
            // 
            // btnImportCXFFolder
            // 
            btnImportCXFFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            btnImportCXFFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            btnImportCXFFolder.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            btnImportCXFFolder.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            btnImportCXFFolder.Location = new System.Drawing.Point(368, 108);
            btnImportCXFFolder.Name = "btnImportCXFFolder";
            btnImportCXFFolder.Size = new System.Drawing.Size(219, 32);
            btnImportCXFFolder.TabIndex = 182;
            btnImportCXFFolder.Text = "Import CXF Folder";
            btnImportCXFFolder.UseVisualStyleBackColor = true;
            btnImportCXFFolder.Click += new System.EventHandler(this.btnImportCXFFolder_Click);
            // 
            // m_cmbModelli
            // 
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_cmbModelli.FormattingEnabled = true;
            this.m_cmbModelli.Location = new System.Drawing.Point(70, 45);
            this.m_cmbModelli.Name = "m_cmbModelli";
            this.m_cmbModelli.Size = new System.Drawing.Size(175, 28);
            this.m_cmbModelli.TabIndex = 155;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(12, 47);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 20);
            this.label3.TabIndex = 154;
            this.label3.Text = "Model";
            // 
            // m_cmbFuso
            // 
            this.m_cmbFuso.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbFuso.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular,
              System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_cmbFuso.FormattingEnabled = true;
            this.m_cmbFuso.Items.AddRange(new object[] {
            "EST",
            "OVEST"});
            this.m_cmbFuso.Location = new System.Drawing.Point(235, 465);
            this.m_cmbFuso.Name = "m_cmbFuso";
            this.m_cmbFuso.Size = new System.Drawing.Size(95, 28);
            this.m_cmbFuso.TabIndex = 178;
            // 
            // DataGridCtrl
            //   
            this.DataGridCtrl.AllowUserToAddRows = false;
            this.DataGridCtrl.AllowUserToDeleteRows = false;
            this.DataGridCtrl.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridCtrl.Location = new System.Drawing.Point(12, 146);
            this.DataGridCtrl.Name = "DataGridCtrl";
            this.DataGridCtrl.ReadOnly = true;
            this.DataGridCtrl.Size = new System.Drawing.Size(575, 204);
            this.DataGridCtrl.TabIndex = 180;
            this.DataGridCtrl.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridCtrl_CellContentDoubleClick);
            // 
            // cmbFunctions
            // 
            this.cmbFunctions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFunctions.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular,
              System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmbFunctions.FormattingEnabled = true;
            this.cmbFunctions.Items.AddRange(new object[] {
            "CADASTRAL",
            "HATCH",
            "CALIB",
            "CASSINI",
            "CLEAR LAYER CC",
            "MERGE BORDO_TESTO",
            "LOAD EMP",
            "RESET",
            "HELP"});
            this.cmbFunctions.Location = new System.Drawing.Point(251, 45);
            this.cmbFunctions.Name = "cmbFunctions";
            this.cmbFunctions.Size = new System.Drawing.Size(178, 28);
            this.cmbFunctions.TabIndex = 184;

            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(70, 80);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(19, 13);
            this.lblStatus.TabIndex = 185;
            this.lblStatus.Text = "....";
            this.lblStatus.Visible = false;
            //
            // TextSearch
            //  
            this.TextSearch.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.TextSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular,
              System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TextSearch.Location = new System.Drawing.Point(16, 111);
            this.TextSearch.Name = "TextSearch";
            this.TextSearch.Size = new System.Drawing.Size(100, 26);
            this.TextSearch.TabIndex = 186;
            this.TextSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextSearch_KeyDown);
            // 
            // lblCalib
            // 
            this.lblCalib.AutoSize = true;
            this.lblCalib.Location = new System.Drawing.Point(432, 80);
            this.lblCalib.Name = "lblCalib";
            this.lblCalib.Size = new System.Drawing.Size(74, 13);
            this.lblCalib.TabIndex = 188;
            this.lblCalib.Text = "Georef. active";
            this.lblCalib.Visible = false;
            // 
            // AnMappingMngr
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(599, 507);
            this.Controls.Add(this.lblCalib);
            this.Controls.Add(this.TextSearch);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.cmbFunctions);
            this.Controls.Add(btnImportCXFFolder);
            this.Controls.Add(this.DataGridCtrl);
            this.Controls.Add(btnImportCXF);
            this.Controls.Add(this.m_cmbFuso);
            this.Controls.Add(btnConvertFromGauss);
            this.Controls.Add(btnProcess);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.label3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnMappingMngr";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Melbelix - Mapping";
            this.Activated += new System.EventHandler(this.AnMappingMngr_Activated);
            this.Shown += new System.EventHandler(this.AnMappingMngr_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.DataGridCtrl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox m_cmbModelli;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox m_cmbFuso;
        private System.Windows.Forms.DataGridView DataGridCtrl;
        private System.Windows.Forms.ComboBox cmbFunctions;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.TextBox TextSearch;
        private System.Windows.Forms.Label lblCalib;
    }
}
