namespace ZenriTra.Dialogs.GeoMap {
	partial class AnpUTMZoneSelectedDlg {
		/// <summary>
		/// Variabile di progettazione necessaria.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Pulire le risorse in uso.
		/// </summary>
		/// <param name="disposing">true se le risorse gestite devono essere eliminate, altrimenti false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Codice generato da Progettazione Windows Form

		/// <summary>
		/// Metodo necessario per il supporto della finestra di progettazione. Non modificare
		/// il contenuto del metodo con l'editor di codice.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpUTMZoneSelectedDlg));
            m_btnCancel = new System.Windows.Forms.Button();
            m_btnOK = new System.Windows.Forms.Button();
            m_lblZone = new System.Windows.Forms.Label();
            m_numZome = new System.Windows.Forms.NumericUpDown();
            m_btnSearchZone = new System.Windows.Forms.Button();
            m_gpxUTM = new System.Windows.Forms.GroupBox();
            m_lblDescription = new System.Windows.Forms.Label();
            cLocalRef = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)m_numZome).BeginInit();
            m_gpxUTM.SuspendLayout();
            SuspendLayout();
            // 
            // m_btnCancel
            // 
            m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_btnCancel.Location = new System.Drawing.Point(446, 266);
            m_btnCancel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Size = new System.Drawing.Size(112, 35);
            m_btnCancel.TabIndex = 0;
            m_btnCancel.Text = "Annulla";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_btnOK
            // 
            m_btnOK.Location = new System.Drawing.Point(317, 266);
            m_btnOK.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            m_btnOK.Name = "m_btnOK";
            m_btnOK.Size = new System.Drawing.Size(112, 35);
            m_btnOK.TabIndex = 1;
            m_btnOK.Text = "OK";
            m_btnOK.UseVisualStyleBackColor = true;
            m_btnOK.Click += this.m_btnOK_Click;
            // 
            // m_lblZone
            // 
            m_lblZone.AutoSize = true;
            m_lblZone.Location = new System.Drawing.Point(8, 182);
            m_lblZone.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            m_lblZone.Name = "m_lblZone";
            m_lblZone.Size = new System.Drawing.Size(84, 20);
            m_lblZone.TabIndex = 2;
            m_lblZone.Text = "Zona UTM";
            // 
            // m_numZome
            // 
            m_numZome.Location = new System.Drawing.Point(100, 180);
            m_numZome.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            m_numZome.Maximum = new decimal(new int[] { 60, 0, 0, 0 });
            m_numZome.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            m_numZome.Name = "m_numZome";
            m_numZome.Size = new System.Drawing.Size(74, 26);
            m_numZome.TabIndex = 3;
            m_numZome.Value = new decimal(new int[] { 33, 0, 0, 0 });
            // 
            // m_btnSearchZone
            // 
            m_btnSearchZone.Location = new System.Drawing.Point(233, 164);
            m_btnSearchZone.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            m_btnSearchZone.Name = "m_btnSearchZone";
            m_btnSearchZone.Size = new System.Drawing.Size(273, 58);
            m_btnSearchZone.TabIndex = 4;
            m_btnSearchZone.Text = "Non sei sicuro?\r\nTrova la Zona e inserisci il valore";
            m_btnSearchZone.UseVisualStyleBackColor = true;
            m_btnSearchZone.Click += this.m_btnSearchZone_Click;
            // 
            // m_gpxUTM
            // 
            m_gpxUTM.Controls.Add(m_lblDescription);
            m_gpxUTM.Controls.Add(m_btnSearchZone);
            m_gpxUTM.Controls.Add(m_lblZone);
            m_gpxUTM.Controls.Add(m_numZome);
            m_gpxUTM.Location = new System.Drawing.Point(18, 18);
            m_gpxUTM.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            m_gpxUTM.Name = "m_gpxUTM";
            m_gpxUTM.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            m_gpxUTM.Size = new System.Drawing.Size(532, 238);
            m_gpxUTM.TabIndex = 5;
            m_gpxUTM.TabStop = false;
            m_gpxUTM.Text = "UTM";
            // 
            // m_lblDescription
            // 
            m_lblDescription.Location = new System.Drawing.Point(8, 24);
            m_lblDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            m_lblDescription.Name = "m_lblDescription";
            m_lblDescription.Size = new System.Drawing.Size(520, 135);
            m_lblDescription.TabIndex = 5;
            m_lblDescription.Text = resources.GetString("m_lblDescription.Text");
            // 
            // cLocalRef
            // 
            cLocalRef.AutoSize = true;
            cLocalRef.Location = new System.Drawing.Point(26, 266);
            cLocalRef.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            cLocalRef.Name = "cLocalRef";
            cLocalRef.RightToLeft = System.Windows.Forms.RightToLeft.No;
            cLocalRef.Size = new System.Drawing.Size(96, 24);
            cLocalRef.TabIndex = 184;
            cLocalRef.Text = "Local Ref";
            cLocalRef.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            cLocalRef.UseVisualStyleBackColor = true;
            // 
            // AnpUTMZoneSelectedDlg
            // 
            AcceptButton = m_btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = m_btnCancel;
            ClientSize = new System.Drawing.Size(572, 312);
            ControlBox = false;
            Controls.Add(cLocalRef);
            Controls.Add(m_gpxUTM);
            Controls.Add(m_btnOK);
            Controls.Add(m_btnCancel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            Name = "AnpUTMZoneSelectedDlg";
            ShowIcon = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Melbelix Project - Trova Zona";
            ((System.ComponentModel.ISupportInitialize)m_numZome).EndInit();
            m_gpxUTM.ResumeLayout(false);
            m_gpxUTM.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button m_btnCancel;
		private System.Windows.Forms.Button m_btnOK;
		private System.Windows.Forms.Label m_lblZone;
		private System.Windows.Forms.NumericUpDown m_numZome;
		private System.Windows.Forms.Button m_btnSearchZone;
		private System.Windows.Forms.GroupBox m_gpxUTM;
		private System.Windows.Forms.Label m_lblDescription;
        private System.Windows.Forms.CheckBox cLocalRef;
    }
}
