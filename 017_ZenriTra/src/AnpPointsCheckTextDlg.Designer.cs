using System.ComponentModel;

namespace ZenriTra {
    // ReSharper disable InconsistentNaming
    partial class AnpPointsCheckTextDlg {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.NumericUpDown m_numFontSize;
		private System.Windows.Forms.NumericUpDown m_NumScale;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo richiesto per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ComplexConditionExpression")]
		private void InitializeComponent() {
			System.Windows.Forms.Button m_btnOk;
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AnpPointsCheckTextDlg));
			label7 = new System.Windows.Forms.Label();
			label6 = new System.Windows.Forms.Label();
			m_numFontSize = new System.Windows.Forms.NumericUpDown();
			m_NumScale = new System.Windows.Forms.NumericUpDown();
			m_btnOk = new System.Windows.Forms.Button();
			System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
			((ISupportInitialize)(m_numFontSize)).BeginInit();
			((ISupportInitialize)(m_NumScale)).BeginInit();
			SuspendLayout();
			// 
			// m_btnOk
			// 
			resources.ApplyResources(m_btnOk, "m_btnOk");
			m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			m_btnOk.Name = "m_btnOk";
			m_btnOk.UseVisualStyleBackColor = true;
			m_btnOk.Click += new System.EventHandler(m_btnOk_Click);
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(m_btnCancel, "m_btnCancel");
			m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			m_btnCancel.Name = "m_btnCancel";
			m_btnCancel.UseVisualStyleBackColor = true;
			// 
			// label7
			// 
			resources.ApplyResources(label7, "label7");
			label7.Name = "label7";
			// 
			// label6
			// 
			resources.ApplyResources(label6, "label6");
			label6.Name = "label6";
			// 
			// m_numFontSize
			// 
			m_numFontSize.DecimalPlaces = 1;
			m_numFontSize.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			resources.ApplyResources(m_numFontSize, "m_numFontSize");
			m_numFontSize.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			m_numFontSize.Name = "m_numFontSize";
			m_numFontSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
			// 
			// m_NumScale
			// 
			m_NumScale.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
			resources.ApplyResources(m_NumScale, "m_NumScale");
			m_NumScale.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			m_NumScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			m_NumScale.Name = "m_NumScale";
			m_NumScale.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			CancelButton = m_btnCancel;
			Controls.Add(label7);
			Controls.Add(m_btnOk);
			Controls.Add(m_btnCancel);
			Controls.Add(label6);
			Controls.Add(m_numFontSize);
			Controls.Add(m_NumScale);
			Name = "AnpPointsCheckTextDlg";
			Load += new System.EventHandler(AnpPointsCheckTextDlg_Load);
			((ISupportInitialize)(m_numFontSize)).EndInit();
			((ISupportInitialize)(m_NumScale)).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
    }
}
