namespace ANTarTreeCtrl
{
    partial class AtkReportEntDlg
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Liberare le risorse in uso.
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
            this.MainPictureBox = new System.Windows.Forms.PictureBox();
            this.MisGridControl = new DevExpress.XtraGrid.GridControl();
            this.MisGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.BtnPrint = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.MainPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MisGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MisGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // MainPictureBox
            // 
            this.MainPictureBox.Location = new System.Drawing.Point(12, 12);
            this.MainPictureBox.Name = "MainPictureBox";
            this.MainPictureBox.Size = new System.Drawing.Size(560, 345);
            this.MainPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.MainPictureBox.TabIndex = 0;
            this.MainPictureBox.TabStop = false;
            // 
            // MisGridControl
            // 
            this.MisGridControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MisGridControl.Location = new System.Drawing.Point(12, 395);
            this.MisGridControl.MainView = this.MisGridView;
            this.MisGridControl.Name = "MisGridControl";
            this.MisGridControl.Size = new System.Drawing.Size(560, 270);
            this.MisGridControl.TabIndex = 2;
            this.MisGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.MisGridView});
            // 
            // MisGridView
            // 
            this.MisGridView.GridControl = this.MisGridControl;
            this.MisGridView.Name = "MisGridView";
            this.MisGridView.OptionsBehavior.Editable = false;
            this.MisGridView.OptionsView.ShowGroupPanel = false;
            // 
            // BtnPrint
            // 
            this.BtnPrint.Location = new System.Drawing.Point(13, 364);
            this.BtnPrint.Name = "BtnPrint";
            this.BtnPrint.Size = new System.Drawing.Size(75, 23);
            this.BtnPrint.TabIndex = 3;
            this.BtnPrint.Text = "Print";
            this.BtnPrint.UseVisualStyleBackColor = true;
            this.BtnPrint.Click += new System.EventHandler(this.BtnPrint_Click);
            // 
            // AtkReportEntDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 677);
            this.Controls.Add(this.BtnPrint);
            this.Controls.Add(this.MisGridControl);
            this.Controls.Add(this.MainPictureBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AtkReportEntDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Analist - Report";
            ((System.ComponentModel.ISupportInitialize)(this.MainPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MisGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MisGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox MainPictureBox;
        private DevExpress.XtraGrid.GridControl MisGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView MisGridView;
        private System.Windows.Forms.Button BtnPrint;


    }
}
