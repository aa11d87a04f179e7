namespace Melbelix.SlamImport.UI
{
    partial class SlamImportUIDlg
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ture se le risorse gestite devono essere eliminate, false in caso contrario.</param>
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
            this.label1 = new System.Windows.Forms.Label();
            this._txtLidar = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._txtLas = new System.Windows.Forms.TextBox();
            this._btnBrowseLidar = new System.Windows.Forms.Button();
            this._btnBrowseLas = new System.Windows.Forms.Button();
            this._chkColor = new System.Windows.Forms.CheckBox();
            this._chkPhotos = new System.Windows.Forms.CheckBox();
            this._btnImport = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._bar = new System.Windows.Forms.ProgressBar();
            this._lblStatus = new System.Windows.Forms.Label();
            this._txtLog = new System.Windows.Forms.TextBox();
            this._lblFiles = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.CmbRes = new System.Windows.Forms.ComboBox();
            this.lblRes = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(34, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(85, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "Progetto Slam:";
            // 
            // _txtLidar
            // 
            this._txtLidar.Location = new System.Drawing.Point(125, 22);
            this._txtLidar.Name = "_txtLidar";
            this._txtLidar.Size = new System.Drawing.Size(372, 23);
            this._txtLidar.TabIndex = 1;
            this._txtLidar.Leave += new System.EventHandler(this._txtLidar_Leave);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(292, 69);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 15);
            this.label2.TabIndex = 2;
            this.label2.Text = "File Las:";
            this.label2.Visible = false;
            // 
            // _txtLas
            // 
            this._txtLas.Location = new System.Drawing.Point(346, 62);
            this._txtLas.Name = "_txtLas";
            this._txtLas.Size = new System.Drawing.Size(151, 23);
            this._txtLas.TabIndex = 3;
            this._txtLas.Visible = false;
            // 
            // _btnBrowseLidar
            // 
            this._btnBrowseLidar.Location = new System.Drawing.Point(519, 25);
            this._btnBrowseLidar.Name = "_btnBrowseLidar";
            this._btnBrowseLidar.Size = new System.Drawing.Size(80, 32);
            this._btnBrowseLidar.TabIndex = 4;
            this._btnBrowseLidar.Text = "Sfoglia";
            this._btnBrowseLidar.UseVisualStyleBackColor = true;
            this._btnBrowseLidar.Click += new System.EventHandler(this._btnBrowseLidar_Click);
            // 
            // _btnBrowseLas
            // 
            this._btnBrowseLas.Location = new System.Drawing.Point(503, 65);
            this._btnBrowseLas.Name = "_btnBrowseLas";
            this._btnBrowseLas.Size = new System.Drawing.Size(119, 23);
            this._btnBrowseLas.TabIndex = 5;
            this._btnBrowseLas.Text = "Sfoglia";
            this._btnBrowseLas.UseVisualStyleBackColor = true;
            this._btnBrowseLas.Visible = false;
            // 
            // _chkColor
            // 
            this._chkColor.AutoSize = true;
            this._chkColor.Location = new System.Drawing.Point(97, 122);
            this._chkColor.Name = "_chkColor";
            this._chkColor.Size = new System.Drawing.Size(112, 19);
            this._chkColor.TabIndex = 6;
            this._chkColor.Text = "Colora la nuvola";
            this._chkColor.UseVisualStyleBackColor = true;
            // 
            // _chkPhotos
            // 
            this._chkPhotos.AutoSize = true;
            this._chkPhotos.Location = new System.Drawing.Point(97, 147);
            this._chkPhotos.Name = "_chkPhotos";
            this._chkPhotos.Size = new System.Drawing.Size(183, 19);
            this._chkPhotos.TabIndex = 7;
            this._chkPhotos.Text = "Calcola la posizione delle foto";
            this._chkPhotos.UseVisualStyleBackColor = true;
            // 
            // _btnImport
            // 
            this._btnImport.Location = new System.Drawing.Point(444, 184);
            this._btnImport.Name = "_btnImport";
            this._btnImport.Size = new System.Drawing.Size(80, 32);
            this._btnImport.TabIndex = 8;
            this._btnImport.Text = "Importa";
            this._btnImport.UseVisualStyleBackColor = true;
            this._btnImport.Click += new System.EventHandler(this._btnImport_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.Enabled = false;
            this._btnCancel.Location = new System.Drawing.Point(541, 184);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(80, 32);
            this._btnCancel.TabIndex = 9;
            this._btnCancel.Text = "Annulla";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // _bar
            // 
            this._bar.Location = new System.Drawing.Point(89, 249);
            this._bar.Name = "_bar";
            this._bar.Size = new System.Drawing.Size(532, 23);
            this._bar.TabIndex = 10;
            // 
            // _lblStatus
            // 
            this._lblStatus.AutoSize = true;
            this._lblStatus.Location = new System.Drawing.Point(89, 302);
            this._lblStatus.Name = "_lblStatus";
            this._lblStatus.Size = new System.Drawing.Size(43, 15);
            this._lblStatus.TabIndex = 11;
            this._lblStatus.Text = "Pronto";
            // 
            // _txtLog
            // 
            this._txtLog.Location = new System.Drawing.Point(91, 335);
            this._txtLog.Multiline = true;
            this._txtLog.Name = "_txtLog";
            this._txtLog.Size = new System.Drawing.Size(530, 80);
            this._txtLog.TabIndex = 12;
            // 
            // _lblFiles
            // 
            this._lblFiles.AutoSize = true;
            this._lblFiles.Location = new System.Drawing.Point(89, 275);
            this._lblFiles.Name = "_lblFiles";
            this._lblFiles.Size = new System.Drawing.Size(16, 15);
            this._lblFiles.TabIndex = 13;
            this._lblFiles.Text = "...";
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Location = new System.Drawing.Point(541, 436);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(80, 32);
            this.button1.TabIndex = 14;
            this.button1.Text = "Chiudi";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // CmbRes
            // 
            this.CmbRes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CmbRes.FormattingEnabled = true;
            this.CmbRes.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5"});
            this.CmbRes.Location = new System.Drawing.Point(125, 65);
            this.CmbRes.Name = "CmbRes";
            this.CmbRes.Size = new System.Drawing.Size(68, 23);
            this.CmbRes.TabIndex = 15;
            // 
            // lblRes
            // 
            this.lblRes.AutoSize = true;
            this.lblRes.Location = new System.Drawing.Point(34, 69);
            this.lblRes.Name = "lblRes";
            this.lblRes.Size = new System.Drawing.Size(58, 15);
            this.lblRes.TabIndex = 16;
            this.lblRes.Text = "Dettaglio:";
            // 
            // SlamImportUIDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(657, 480);
            this.Controls.Add(this.lblRes);
            this.Controls.Add(this.CmbRes);
            this.Controls.Add(this.button1);
            this.Controls.Add(this._lblFiles);
            this.Controls.Add(this._txtLog);
            this.Controls.Add(this._lblStatus);
            this.Controls.Add(this._bar);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnImport);
            this.Controls.Add(this._chkPhotos);
            this.Controls.Add(this._chkColor);
            this.Controls.Add(this._btnBrowseLas);
            this.Controls.Add(this._btnBrowseLidar);
            this.Controls.Add(this._txtLas);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._txtLidar);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SlamImportUIDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Slam - Import";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form2_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Threading.CancellationTokenSource _cts;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _txtLidar;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox _txtLas;
        private System.Windows.Forms.Button _btnBrowseLidar;
        private System.Windows.Forms.Button _btnBrowseLas;
        private System.Windows.Forms.CheckBox _chkColor;
        private System.Windows.Forms.CheckBox _chkPhotos;
        private System.Windows.Forms.Button _btnImport;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.ProgressBar _bar;
        private System.Windows.Forms.Label _lblStatus;
        private System.Windows.Forms.TextBox _txtLog;
        private System.Windows.Forms.Label _lblFiles;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ComboBox CmbRes;
        private System.Windows.Forms.Label lblRes;
    }
}
