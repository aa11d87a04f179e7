using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZenriTra
{
	partial class AnpQuotaTracDlg
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.Windows.Forms.Button m_btnCancel;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpQuotaTracDlg));
			this.label1 = new System.Windows.Forms.Label();
			this.m_btnOk = new System.Windows.Forms.Button();
			this.m_NumQuota = new System.Windows.Forms.NumericUpDown();
			m_btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.m_NumQuota)).BeginInit();
			this.SuspendLayout();
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(m_btnCancel, "m_btnCancel");
			m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
			m_btnCancel.Name = "m_btnCancel";
			m_btnCancel.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// m_btnOk
			// 
			resources.ApplyResources(this.m_btnOk, "m_btnOk");
			this.m_btnOk.Name = "m_btnOk";
			this.m_btnOk.UseVisualStyleBackColor = true;
			this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
			// 
			// m_NumQuota
			// 
			this.m_NumQuota.DecimalPlaces = 2;
			this.m_NumQuota.Increment = new decimal(500);
			resources.ApplyResources(this.m_NumQuota, "m_NumQuota");
			this.m_NumQuota.Maximum = new decimal(100000);
			this.m_NumQuota.Minimum = new decimal(-10000);
			this.m_NumQuota.Name = "m_NumQuota";
			this.m_NumQuota.Value = new decimal(10);
			// 
			// AnpQuotaTracDlg
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = m_btnCancel;
			this.Controls.Add(m_btnCancel);
			this.Controls.Add(this.m_NumQuota);
			this.Controls.Add(this.m_btnOk);
			this.Controls.Add(this.label1);
			this.Name = "AnpQuotaTracDlg";
			((System.ComponentModel.ISupportInitialize)(this.m_NumQuota)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button m_btnOk;
		private System.Windows.Forms.NumericUpDown m_NumQuota;
	}
}
