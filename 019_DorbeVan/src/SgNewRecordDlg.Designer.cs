using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DorbeVan
{
	/// <summary>
	/// Dialog box per creare un nuovo record.
	/// </summary>
	public partial class SgNewRecordDlg : SgBaseDlg
	{
		private IContainer components;

		private FlowLayoutPanel m_cFlowPanel;

		private Button m_cBtnAnnulla;

		private Button m_cBtnSave;

		private Label label1;

		private ComboBox m_cCmbTipologies;

		private PictureBox pictureBox1;

		private CheckBox m_cChkToPoly;

		private Panel m_cPnlColor;

		private Button m_cBtnColorPicker;

		private Label m_cLblColor;

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_cFlowPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.m_cBtnAnnulla = new System.Windows.Forms.Button();
			this.m_cBtnSave = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.m_cCmbTipologies = new System.Windows.Forms.ComboBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.m_cChkToPoly = new System.Windows.Forms.CheckBox();
			this.m_cPnlColor = new System.Windows.Forms.Panel();
			this.m_cLblColor = new System.Windows.Forms.Label();
			this.m_cBtnColorPicker = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.m_cPnlColor.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_cFlowPanel
			// 
			this.m_cFlowPanel.AutoScroll = true;
			this.m_cFlowPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_cFlowPanel.Location = new System.Drawing.Point(6, 112);
			this.m_cFlowPanel.Name = "m_cFlowPanel";
			this.m_cFlowPanel.Size = new System.Drawing.Size(412, 475);
			this.m_cFlowPanel.TabIndex = 3;
			// 
			// m_cBtnAnnulla
			// 
			this.m_cBtnAnnulla.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_cBtnAnnulla.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cBtnAnnulla.Location = new System.Drawing.Point(330, 595);
			this.m_cBtnAnnulla.Name = "m_cBtnAnnulla";
			this.m_cBtnAnnulla.Size = new System.Drawing.Size(88, 31);
			this.m_cBtnAnnulla.TabIndex = 101;
			this.m_cBtnAnnulla.Text = "Annulla";
			this.m_cBtnAnnulla.UseVisualStyleBackColor = true;
			// 
			// m_cBtnSave
			// 
			this.m_cBtnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_cBtnSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_cBtnSave.Location = new System.Drawing.Point(236, 595);
			this.m_cBtnSave.Name = "m_cBtnSave";
			this.m_cBtnSave.Size = new System.Drawing.Size(88, 31);
			this.m_cBtnSave.TabIndex = 100;
			this.m_cBtnSave.Text = "Inserisci";
			this.m_cBtnSave.UseVisualStyleBackColor = true;
			this.m_cBtnSave.Click += new System.EventHandler(this.m_cBtnSave_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(3, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(132, 13);
			this.label1.TabIndex = 9;
			this.label1.Text = "Associa una Tipologia";
			// 
			// m_cCmbTipologies
			// 
			this.m_cCmbTipologies.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cCmbTipologies.FormattingEnabled = true;
			this.m_cCmbTipologies.Location = new System.Drawing.Point(6, 28);
			this.m_cCmbTipologies.Name = "m_cCmbTipologies";
			this.m_cCmbTipologies.Size = new System.Drawing.Size(207, 21);
			this.m_cCmbTipologies.TabIndex = 0;
			this.m_cCmbTipologies.SelectedIndexChanged += new System.EventHandler(this.m_cCmbTipologies_SelectedIndexChanged);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(317, 12);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(101, 94);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 11;
			this.pictureBox1.TabStop = false;
			// 
			// m_cChkToPoly
			// 
			this.m_cChkToPoly.AutoSize = true;
			this.m_cChkToPoly.BackColor = System.Drawing.Color.Transparent;
			this.m_cChkToPoly.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_cChkToPoly.Location = new System.Drawing.Point(6, 60);
			this.m_cChkToPoly.Name = "m_cChkToPoly";
			this.m_cChkToPoly.Size = new System.Drawing.Size(135, 17);
			this.m_cChkToPoly.TabIndex = 1;
			this.m_cChkToPoly.Text = "Associa a polylinea";
			this.m_cChkToPoly.UseVisualStyleBackColor = false;
			this.m_cChkToPoly.CheckedChanged += new System.EventHandler(this.m_cChkToPoly_CheckedChanged);
			// 
			// m_cPnlColor
			// 
			this.m_cPnlColor.BackColor = System.Drawing.Color.Transparent;
			this.m_cPnlColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_cPnlColor.Controls.Add(this.m_cLblColor);
			this.m_cPnlColor.Controls.Add(this.m_cBtnColorPicker);
			this.m_cPnlColor.Location = new System.Drawing.Point(6, 77);
			this.m_cPnlColor.Name = "m_cPnlColor";
			this.m_cPnlColor.Size = new System.Drawing.Size(207, 33);
			this.m_cPnlColor.TabIndex = 2;
			this.m_cPnlColor.Visible = false;
			// 
			// m_cLblColor
			// 
			this.m_cLblColor.AutoSize = true;
			this.m_cLblColor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_cLblColor.Location = new System.Drawing.Point(5, 9);
			this.m_cLblColor.Name = "m_cLblColor";
			this.m_cLblColor.Size = new System.Drawing.Size(153, 13);
			this.m_cLblColor.TabIndex = 103;
			this.m_cLblColor.Text = "seleziona colore polylinea";
			// 
			// m_cBtnColorPicker
			// 
			this.m_cBtnColorPicker.BackColor = System.Drawing.Color.Transparent;
			this.m_cBtnColorPicker.ForeColor = System.Drawing.SystemColors.Control;
			this.m_cBtnColorPicker.Image = global::DorbeVan.Properties.Resources.color1;
			this.m_cBtnColorPicker.Location = new System.Drawing.Point(174, 1);
			this.m_cBtnColorPicker.Name = "m_cBtnColorPicker";
			this.m_cBtnColorPicker.Size = new System.Drawing.Size(29, 29);
			this.m_cBtnColorPicker.TabIndex = 102;
			this.m_cBtnColorPicker.UseVisualStyleBackColor = false;
			this.m_cBtnColorPicker.Click += new System.EventHandler(this.m_cBtnColorPicker_Click);
			// 
			// SgNewRecordDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_cBtnAnnulla;
			this.ClientSize = new System.Drawing.Size(424, 638);
			this.Controls.Add(this.m_cPnlColor);
			this.Controls.Add(this.m_cChkToPoly);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.m_cCmbTipologies);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_cFlowPanel);
			this.Controls.Add(this.m_cBtnAnnulla);
			this.Controls.Add(this.m_cBtnSave);
			this.Name = "SgNewRecordDlg";
			this.Text = "Inserimento Nuovo Record - ";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.m_cPnlColor.ResumeLayout(false);
			this.m_cPnlColor.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
