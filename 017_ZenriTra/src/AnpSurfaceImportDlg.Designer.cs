using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenriTra
{
	partial class AnpSurfaceImportDlg
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// Disposes resources used by the control.
		/// </summary>
		/// <param name="disposing">
		/// true if managed resources should be disposed; otherwise, false.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSurfaceImportDlg));
			this.m_lblTitolo = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.m_txtName = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_LblColorProj = new System.Windows.Forms.Label();
			this.m_btnColor = new System.Windows.Forms.PictureBox();
			this.m_LinkColorProj = new System.Windows.Forms.LinkLabel();
			this.m_ColorDlg = new System.Windows.Forms.ColorDialog();
			this.label2 = new System.Windows.Forms.Label();
			this.m_cmbModelli = new System.Windows.Forms.ComboBox();
			this.m_btnModelNew = new System.Windows.Forms.Button();
			System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
			System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).BeginInit();
			this.SuspendLayout();
			// 
			// m_btnOk
			// 
			resources.ApplyResources(m_btnOk, "m_btnOk");
			m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			m_btnOk.Name = "m_btnOk";
			m_btnOk.UseVisualStyleBackColor = true;
			m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(m_btnCancel, "m_btnCancel");
			m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
			m_btnCancel.Name = "m_btnCancel";
			m_btnCancel.UseVisualStyleBackColor = true;
			// 
			// m_lblTitolo
			// 
			resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
			this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
			this.m_lblTitolo.Name = "m_lblTitolo";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// m_txtName
			// 
			this.m_txtName.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.m_txtName, "m_txtName");
			this.m_txtName.Name = "m_txtName";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.m_LblColorProj);
			this.groupBox1.Controls.Add(this.m_btnColor);
			this.groupBox1.Controls.Add(this.m_LinkColorProj);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// m_LblColorProj
			// 
			resources.ApplyResources(this.m_LblColorProj, "m_LblColorProj");
			this.m_LblColorProj.BackColor = System.Drawing.Color.Transparent;
			this.m_LblColorProj.ForeColor = System.Drawing.Color.Black;
			this.m_LblColorProj.Name = "m_LblColorProj";
			// 
			// m_btnColor
			// 
			this.m_btnColor.BackColor = System.Drawing.Color.Red;
			this.m_btnColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_btnColor.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.m_btnColor, "m_btnColor");
			this.m_btnColor.Name = "m_btnColor";
			this.m_btnColor.TabStop = false;
			// 
			// m_LinkColorProj
			// 
			this.m_LinkColorProj.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
			resources.ApplyResources(this.m_LinkColorProj, "m_LinkColorProj");
			this.m_LinkColorProj.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
			this.m_LinkColorProj.Name = "m_LinkColorProj";
			this.m_LinkColorProj.TabStop = true;
			this.m_LinkColorProj.VisitedLinkColor = System.Drawing.Color.Gray;
			this.m_LinkColorProj.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkColorProj_LinkClicked);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// m_cmbModelli
			// 
			this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cmbModelli.FormattingEnabled = true;
			resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
			this.m_cmbModelli.Name = "m_cmbModelli";
			// 
			// m_btnModelNew
			// 
			resources.ApplyResources(this.m_btnModelNew, "m_btnModelNew");
			this.m_btnModelNew.Name = "m_btnModelNew";
			this.m_btnModelNew.Tag = "";
			this.m_btnModelNew.UseVisualStyleBackColor = true;
			this.m_btnModelNew.Click += new System.EventHandler(this.m_btnModelNew_Click);
			// 
			// AnpSurfaceImportDlg
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_btnModelNew);
			this.Controls.Add(this.m_cmbModelli);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_txtName);
			this.Controls.Add(m_btnOk);
			this.Controls.Add(m_btnCancel);
			this.Controls.Add(this.m_lblTitolo);
			this.Name = "AnpSurfaceImportDlg";
			this.Load += new System.EventHandler(this.AnpSurfaceInportDlg_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_btnColor)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private Label m_lblTitolo;
		private Label label1;
		private TextBox m_txtName;
		private GroupBox groupBox1;
		private PictureBox m_btnColor;
		private LinkLabel m_LinkColorProj;
		private ColorDialog m_ColorDlg;
		private Label m_LblColorProj;
		private Label label2;
		private ComboBox m_cmbModelli;
		private Button m_btnModelNew;
	}
}
