/*
 * Lets the user pick one comune from the list passed to the constructor; Ok stores the pick in
 * ComuneSel and closes with OK, while Cancel leaves ComuneSel as it was.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZenriTra
{
	public class AnpLidarSelComuneDlg : AnpBaseDlg
	{
		AnpComune m_cComuneSel;

		public AnpComune ComuneSel
		{
			get { return m_cComuneSel; }
			set { m_cComuneSel = value; }
		}

		public AnpLidarSelComuneDlg(List<AnpComune> cComuniList)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// DisplayMember is set before DataSource so items show their Nome from the first bind.
			m_cmbComuni.DisplayMember = "Nome";
			m_cmbComuni.DataSource = cComuniList;
		}

		private void m_btnOk_Click(System.Object sender, System.EventArgs e)
		{
			// The combo is a DropDownList, so -1 means no item is chosen, for example when the
			// passed list is empty; the dialog then stays open after the message.
			if (m_cmbComuni.SelectedIndex == -1)
			{
				MessageBox.Show(ZenriTra.Properties.AnpCustomResource.msgComuneNotSel);
				return;
			}
			// The as cast gives null if the selected item is not an AnpComune.
			m_cComuneSel = m_cmbComuni.SelectedItem as AnpComune;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		#region Codice generato da Progettazione
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Metodo necessario per il supporto della finestra di progettazione. Non modificare
		/// il contenuto del metodo con l'editor di codice.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.Button m_btnOk;
			System.Windows.Forms.Button m_btnCancel;
			this.label1 = new System.Windows.Forms.Label();
			this.m_cmbComuni = new System.Windows.Forms.ComboBox();
			m_btnOk = new System.Windows.Forms.Button();
			m_btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			m_btnOk.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
			m_btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			m_btnOk.Location = new System.Drawing.Point(197, 54);
			m_btnOk.Name = "m_btnOk";
			m_btnOk.Size = new System.Drawing.Size(75, 23);
			m_btnOk.TabIndex = 147;
			m_btnOk.Text = "Ok";
			m_btnOk.UseVisualStyleBackColor = true;
			m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);

			m_btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
			m_btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			m_btnCancel.DialogResult = DialogResult.Cancel;
			m_btnCancel.Location = new System.Drawing.Point(278, 54);
			m_btnCancel.Name = "m_btnCancel";
			m_btnCancel.Size = new System.Drawing.Size(75, 23);
			m_btnCancel.TabIndex = 148;
			m_btnCancel.Text = "Annulla";
			m_btnCancel.UseVisualStyleBackColor = true;

			// Label1
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3+9, 17);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(77, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Nome Comune";
			// 
			// m_cmbComuni
			// 
			this.m_cmbComuni.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbComuni.FormattingEnabled = true;
			this.m_cmbComuni.Location = new System.Drawing.Point(95, 14);
			this.m_cmbComuni.Name = "m_cmbComuni";
			this.m_cmbComuni.Size = new System.Drawing.Size(258, 21);
			this.m_cmbComuni.TabIndex = 146;
			// 
			// AnpLidarSelComuneDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(368, 89);
			this.CancelButton = m_btnCancel;
			this.Controls.Add(m_btnOk);
			this.Controls.Add(m_btnCancel);
			this.Controls.Add(this.m_cmbComuni);
			this.Controls.Add(this.label1);
			this.Name = "AnpLidarSelComuneDlg";
			this.Text = "ZenriTra - Seleziona Comune";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox m_cmbComuni;
	}
}
