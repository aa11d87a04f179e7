/*
 * Edits one section through a dialog and draws it from a polyline picked in the drawing. The
 * constructor fills the controls from the section and loads scales and text sizes from the saved
 * settings. OK saves those settings, then calls DrawSection. The link label picks a polyline and
 * then draws, while the plain button only picks. DrawSection is the only path that builds the
 * profile and closes the dialog with OK.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using ZenriTra.Properties;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ZenriTra
{
	public class AnpSectionFromPolyDlg : AnpBaseDlg 
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label11;
		private NumericUpDown m_numQuotaRif;
		private Label label8;
		private NumericUpDown m_numHeightFinche;
		private Label label5;
		private NumericUpDown m_NumScalaY;
		private NumericUpDown m_numFontSize;
		private NumericUpDown m_NumScalaX;
		private Label label6;
		private Label label7;
		private TextBox m_txtName;
		private Label m_lblTitolo;
		private Label label2;
		private NumericUpDown m_numQuotaFirst;
		private AnpSection m_cSection;

		private GroupBox groupBox1;
		private LinkLabel m_cLblSelPoly;
		private Button m_cBtnSelPolyLine;
		private Label label1;
		/// <summary>
		/// Stays ObjectId.Null until a polyline comes from the section or a pick; DrawSection
		/// refuses to draw while it is null.
		/// </summary>
		private ObjectId m_cPolyId = ObjectId.Null;

		public AnpSectionFromPolyDlg(AnpSection cSection)
		{
			InitializeComponent();

			m_cSection = cSection;
			m_cPolyId = cSection.PolylineSectionId;

			if (!String.IsNullOrEmpty(cSection.Name))
				m_txtName.Text = cSection.Name;
			// NumericUpDown throws if a value falls outside its Minimum and Maximum. The start
			// elevation must therefore lie in -20000..200000, the reference elevation in
			// -10000..100000, and each saved setting in its control's range.
			m_numQuotaFirst.Value = (decimal)cSection.QuotaStart;

			m_numQuotaRif.Value = (decimal)cSection.QuotaRif;
	
			m_NumScalaX.Value = Settings.Default.g_dScalaX;
			m_NumScalaY.Value = Settings.Default.g_dScalaY;
			m_numFontSize.Value = Settings.Default.g_dAltezzaTesto;
			m_numHeightFinche.Value = Settings.Default.g_dAltezzaFinche;
		}

		private void m_btnOk_Click(object sender, EventArgs e)
		{
			Settings.Default.g_dScalaX = m_NumScalaX.Value;
			Settings.Default.g_dScalaY = m_NumScalaY.Value;
			Settings.Default.g_dAltezzaTesto = m_numFontSize.Value;
			Settings.Default.g_dAltezzaFinche = m_numHeightFinche.Value;
			// Settings are saved before drawing, so they persist even when DrawSection stops on a
			// missing name or polyline and the dialog stays open.
			Settings.Default.Save();
			
			DrawSection();
		}

		private void m_btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void m_cBtnSelPolyLine_Click(object sender, EventArgs e)
		{
			SelectPolyline();
		}

		private void m_cLblSelPoly_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Unlike the button, a successful pick here draws at once; a cancelled pick keeps the
			// previous polyline.
			if(SelectPolyline())
				DrawSection();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Funzioni globali
		private bool SelectPolyline()
		{
			Entity cGetEnt;
			if (!AnpPromptMng.SelectPolyline(out cGetEnt,""))
				return false;

			m_cPolyId = cGetEnt.ObjectId;
			return true;
		}

		private void DrawSection()
		{
			if (m_txtName.Text == "")
			{
				AnpCommon.AnpMessageWarning(AnpCustomResource.msgNameRequired);
				return;
			}

			if (m_cPolyId == ObjectId.Null)
			{
				MessageBox.Show(AnpCustomResource.msgErrNoPolySel);
				return;
			}

			double dAltezzaTesto = (double)m_numFontSize.Value;
			double dAltezzaFinche = (double)m_numHeightFinche.Value;
			// Vertical exaggeration relative to X; ScalaX has a minimum of 1, so this never
			// divides by zero. X 500 and Y 1000 give 2.
			double dScalaY = (double)(m_NumScalaY.Value / m_NumScalaX.Value);

			double dQuotaPartenza = (double)m_numQuotaFirst.Value;

			AnpProfile cNewProfile = new AnpProfile("");
			// Scales are stored divided by 1000, and drawn heights are multiplied by ScaleX: with
			// ScaleX 500, text of 1.4 becomes 0.5 * 1.4 = 0.7.
			cNewProfile.Sections.ScaleX = (double)(m_NumScalaX.Value / 1000);
			cNewProfile.Sections.ScaleY = (double)(m_NumScalaY.Value / 1000);
			cNewProfile.Sections.ScaleXDraw = 1;
			cNewProfile.Sections.ScaleYDraw = dScalaY;
			cNewProfile.Sections.HeightFinche = dAltezzaFinche;
			cNewProfile.Sections.HeightFincheDraw = dAltezzaFinche * cNewProfile.Sections.ScaleX;
			cNewProfile.Sections.FontSize = dAltezzaTesto;
			cNewProfile.Sections.FontSizeDraw = dAltezzaTesto * cNewProfile.Sections.ScaleX;

			// Name and reference elevation are written before drawing, so they stay changed even
			// if drawing fails. The start elevation is only passed as an argument.
			m_cSection.Name = m_txtName.Text;

			double dQuotaRif = (double)m_numQuotaRif.Value; 
			m_cSection.QuotaRif = dQuotaRif;

			List<string> cRemovedLayers = new List<string>();
			AnpSectionsMng cUtil = new AnpSectionsMng();

			AnpUtil.CurveRevertToRightSide(m_cPolyId);

			// On failure the dialog stays open with DialogResult unchanged.
			if (!cUtil.DrawSectionFromPolyline(m_cPolyId, dQuotaPartenza, cNewProfile, m_cSection, ref cRemovedLayers))
				return;

			DialogResult = DialogResult.OK;
			Close();
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.Button m_btnOk;
			System.Windows.Forms.Button m_btnCancel;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionFromPolyDlg));
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label11 = new System.Windows.Forms.Label();
			this.m_numQuotaRif = new System.Windows.Forms.NumericUpDown();
			this.label8 = new System.Windows.Forms.Label();
			this.m_numHeightFinche = new System.Windows.Forms.NumericUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.m_NumScalaY = new System.Windows.Forms.NumericUpDown();
			this.m_numFontSize = new System.Windows.Forms.NumericUpDown();
			this.m_NumScalaX = new System.Windows.Forms.NumericUpDown();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.m_txtName = new System.Windows.Forms.TextBox();
			this.m_lblTitolo = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.m_numQuotaFirst = new System.Windows.Forms.NumericUpDown();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_cLblSelPoly = new System.Windows.Forms.LinkLabel();
			this.m_cBtnSelPolyLine = new System.Windows.Forms.Button();
			m_btnOk = new System.Windows.Forms.Button();
			m_btnCancel = new System.Windows.Forms.Button();
			this.groupBox2.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numQuotaFirst)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_btnOk
			// 
			resources.ApplyResources(m_btnOk, "m_btnOk");
			m_btnOk.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
			m_btnOk.Name = "m_btnOk";
			m_btnOk.UseVisualStyleBackColor = true;
			m_btnOk.Click += m_btnOk_Click;
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(m_btnCancel, "m_btnCancel");
			m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(77, 77, 77);
			m_btnCancel.Name = "m_btnCancel";
			m_btnCancel.UseVisualStyleBackColor = true;
			m_btnCancel.Click += m_btnCancel_Click;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.panel2);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
			this.panel2.Controls.Add(this.label11);
			this.panel2.Controls.Add(this.m_numQuotaRif);
			this.panel2.Controls.Add(this.label8);
			this.panel2.Controls.Add(this.m_numHeightFinche);
			this.panel2.Controls.Add(this.label5);
			this.panel2.Controls.Add(this.m_NumScalaY);
			this.panel2.Controls.Add(this.m_numFontSize);
			this.panel2.Controls.Add(this.m_NumScalaX);
			this.panel2.Controls.Add(this.label6);
			this.panel2.Controls.Add(this.label7);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.BackColor = System.Drawing.Color.Transparent;
			this.label11.ForeColor = System.Drawing.Color.Black;
			this.label11.Name = "label11";
			// 
			// m_numQuotaRif
			// 
			this.m_numQuotaRif.DecimalPlaces = 2;
			resources.ApplyResources(this.m_numQuotaRif, "m_numQuotaRif");
			this.m_numQuotaRif.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.m_numQuotaRif.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            -2147483648});
			this.m_numQuotaRif.Name = "m_numQuotaRif";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.BackColor = System.Drawing.Color.Transparent;
			this.label8.ForeColor = System.Drawing.Color.Black;
			this.label8.Name = "label8";
			// 
			// m_numHeightFinche
			// 
			this.m_numHeightFinche.DecimalPlaces = 2;
			this.m_numHeightFinche.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			resources.ApplyResources(this.m_numHeightFinche, "m_numHeightFinche");
			this.m_numHeightFinche.Maximum = new decimal(new int[] {
            40,
            0,
            0,
            0});
			this.m_numHeightFinche.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
			this.m_numHeightFinche.Name = "m_numHeightFinche";
			this.m_numHeightFinche.Value = new decimal(new int[] {
            125,
            0,
            0,
            65536});
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.BackColor = System.Drawing.Color.Transparent;
			this.label5.ForeColor = System.Drawing.Color.Black;
			this.label5.Name = "label5";
			// 
			// m_NumScalaY
			// 
			this.m_NumScalaY.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
			resources.ApplyResources(this.m_NumScalaY, "m_NumScalaY");
			this.m_NumScalaY.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.m_NumScalaY.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.m_NumScalaY.Name = "m_NumScalaY";
			this.m_NumScalaY.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
			// 
			// m_numFontSize
			// 
			this.m_numFontSize.DecimalPlaces = 1;
			this.m_numFontSize.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			resources.ApplyResources(this.m_numFontSize, "m_numFontSize");
			this.m_numFontSize.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.m_numFontSize.Name = "m_numFontSize";
			this.m_numFontSize.Value = new decimal(new int[] {
            14,
            0,
            0,
            65536});
			// 
			// m_NumScalaX
			// 
			this.m_NumScalaX.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
			resources.ApplyResources(this.m_NumScalaX, "m_NumScalaX");
			this.m_NumScalaX.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.m_NumScalaX.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.m_NumScalaX.Name = "m_NumScalaX";
			this.m_NumScalaX.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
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
			// m_lblTitolo
			// 
			resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
			this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
			this.m_lblTitolo.Name = "m_lblTitolo";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// m_numQuotaFirst
			// 
			this.m_numQuotaFirst.DecimalPlaces = 2;
			resources.ApplyResources(this.m_numQuotaFirst, "m_numQuotaFirst");
			this.m_numQuotaFirst.Maximum = new decimal(new int[] {
            200000,
            0,
            0,
            0});
			this.m_numQuotaFirst.Minimum = new decimal(new int[] {
            20000,
            0,
            0,
            -2147483648});
			this.m_numQuotaFirst.Name = "m_numQuotaFirst";
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.Color.Transparent;
			this.groupBox1.Controls.Add(this.m_cLblSelPoly);
			this.groupBox1.Controls.Add(this.m_cBtnSelPolyLine);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// m_cLblSelPoly
			// 
			resources.ApplyResources(this.m_cLblSelPoly, "m_cLblSelPoly");
			this.m_cLblSelPoly.DisabledLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
			this.m_cLblSelPoly.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
			this.m_cLblSelPoly.Name = "m_cLblSelPoly";
			this.m_cLblSelPoly.TabStop = true;
			this.m_cLblSelPoly.LinkClicked += m_cLblSelPoly_LinkClicked;
			// 
			// m_cBtnSelPolyLine
			// 
			resources.ApplyResources(this.m_cBtnSelPolyLine, "m_cBtnSelPolyLine");
			this.m_cBtnSelPolyLine.Name = "m_cBtnSelPolyLine";
			this.m_cBtnSelPolyLine.UseVisualStyleBackColor = true;
			this.m_cBtnSelPolyLine.Click += m_cBtnSelPolyLine_Click;
			// 
			// AnpSectionFromPolyDlg
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.m_numQuotaFirst);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(m_btnOk);
			this.Controls.Add(m_btnCancel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_txtName);
			this.Controls.Add(this.m_lblTitolo);
			this.Name = "AnpSectionFromPolyDlg";
			this.groupBox2.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_numQuotaFirst)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}
}
