/*
 * Shows a dialog that draws one cross-section, where the user sets its name, reference elevation,
 * X and Y scales, text height and finche height, and chooses a model and a projection model. On
 * Load, LoadModels fills both model combos from the document database and preselects the models
 * whose handles match the section's profile; the numeric fields are then filled from the profile's
 * Sections settings. OK saves the numeric values to the application settings, writes scales and
 * sizes into the profile, and passes the section, profile and models to
 * AnpSectionsMng.DrawSectionSingle. The new-model button creates a model through the main palette
 * and reloads both combos.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Xml.Serialization;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;

namespace ZenriTra
{
	/// <summary>
	/// Summary description for AnpSectionSingleDraw.
	/// </summary>
	public class AnpSectionSingleDraw : AnpBaseDlg
	{
		/// <summary>
		/// Filled as the out argument of the database load, and both combos hold these same model
		/// objects.
		/// </summary>
		private List<AnpModel> m_cModelsList;
		/// <summary>
		/// Section being drawn: its Name and QuotaRif are overwritten before drawing, and its
		/// Profile's Sections receive the scale and size settings.
		/// </summary>
		private AnpSection m_cSection;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.NumericUpDown m_numQuotaRif;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.NumericUpDown m_numHeightFinche;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.NumericUpDown m_NumScalaY;
		private System.Windows.Forms.NumericUpDown m_numFontSize;
		private System.Windows.Forms.NumericUpDown m_NumScalaX;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox m_txtName;
		private System.Windows.Forms.Label m_lblTitolo;
		private System.Windows.Forms.ComboBox m_cmbModelliProj;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox m_cmbModelli;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button m_btnModelNew;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button m_btnVideo;
		
		public AnpSectionSingleDraw( AnpSection cSection )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_cSection = cSection;

			// A null or empty name leaves the text box as the designer set it, but Load assigns
			// m_cSection.Name again without this check.
			if (!string.IsNullOrEmpty(cSection.Name))
			{
				m_txtName.Text = cSection.Name;
			}

			m_numQuotaRif.Value = (decimal)cSection.QuotaRif;
		}

		private void m_btnOk_Click(object sender, System.EventArgs e)
		{
			// The settings are saved before any validation, so they persist even when drawing is
			// refused for a missing name or model.
			Settings.Default.g_dScalaX = m_NumScalaX.Value;
			Settings.Default.g_dScalaY = m_NumScalaY.Value;
			Settings.Default.g_dAltezzaTesto = m_numFontSize.Value;
			Settings.Default.g_dAltezzaFinche = m_numHeightFinche.Value;
			Settings.Default.Save();

			DrawSectionSingle();
		}

		private void DrawSectionSingle()
		{
			// Nome della sezione
			if (m_txtName.Text == "")
			{
				AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgNameRequired);
				return;
			}


			if (m_cmbModelli.SelectedItem == null)
			{
				AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorModelSel);
				return;
			}

			AnpModel cModel = (AnpModel)m_cmbModelli.SelectedItem;

			AnpModel cModelProj = null;
			if (m_cmbModelli.SelectedItem != null)
			{
				cModelProj = (AnpModel)m_cmbModelliProj.SelectedItem;
			}

			double dFontSize = (double)m_numFontSize.Value;
			double dHeightFinche = (double)m_numHeightFinche.Value;
			// This is the vertical exaggeration relative to X: with X 500 and Y 100 it is 0.2, and
			// the X spinner's minimum of 1 keeps the divisor above zero.
			double dScaleYDraw = (double)(m_NumScalaY.Value / m_NumScalaX.Value);

			//
			// Importa le sezioni del profilo
			AnpProfile cProfile = m_cSection.Profile;

			// The spinners show the profile scales multiplied by 1000, so a spinner value of 500
			// is stored as 0.5; Load converts back the other way.
			cProfile.Sections.ScaleX = (double)(m_NumScalaX.Value / 1000);
			cProfile.Sections.ScaleY = (double)(m_NumScalaY.Value / 1000);

			// Draw factors are expressed relative to X, which is therefore fixed at 1.
			cProfile.Sections.ScaleXDraw = 1;
			cProfile.Sections.ScaleYDraw = dScaleYDraw;

			cProfile.Sections.HeightFinche = dHeightFinche;
			// Heights are drawn scaled by ScaleX: with ScaleX 0.5, a finche height of 12.5 is
			// drawn at 6.25 and a font size of 1.4 at 0.7.
			cProfile.Sections.HeightFincheDraw = dHeightFinche * cProfile.Sections.ScaleX;
			cProfile.Sections.FontSize = dFontSize;
			cProfile.Sections.FontSizeDraw = dFontSize * cProfile.Sections.ScaleX;

			m_cSection.Name = m_txtName.Text;

			// Quota riferimento per il disegno delle sezioni
			double dQuotaRif = (double)m_numQuotaRif.Value;

			m_cSection.QuotaRif = dQuotaRif;

			// Opacity 0 hides the dialog during the draw without closing it.
			this.Opacity = 0;

			List<string> cLayers = new List<string>();

			// Disegna la sezione singola
			AnpSectionsMng cSectionsMng = new AnpSectionsMng();

			// Non inserisco l'asse picchettato nel disegno
			m_cSection.ProcessAssepointLine = false;

			// A false result is reported on the command line, and the dialog closes without the
			// palette refresh that follows a successful draw.
			if (!cSectionsMng.DrawSectionSingle(m_cSection, cProfile, cModel, cModelProj, ref cLayers))
			{
				AnpPromptMng.WriteMessage("No entities for the section.");
				
				this.Opacity = 100;
				this.Close();
				return;
			}

			this.Close();

			// Per aggiornare i layer
			Program.MainPalette.InitializeControl();
		}

		private void AnpSectionSingleDraw_Load(object sender, System.EventArgs e)
		{
			// Recupera dal database tutti i modelli presenti
			LoadModels();

			m_txtName.Text = m_cSection.Name;
			// Scale 0.5 becomes 500 here; NumericUpDown throws if a stored value falls outside the
			// spinner's 1–100000 range.
			m_NumScalaX.Value = (decimal)m_cSection.Profile.Sections.ScaleX * 1000;
			m_NumScalaY.Value = (decimal)m_cSection.Profile.Sections.ScaleY * 1000;

			decimal decFontSize = (decimal)m_cSection.Profile.Sections.FontSize;
			m_numFontSize.Value = decFontSize;

			decimal decHeightFinche = (decimal)m_cSection.Profile.Sections.HeightFinche;
			m_numHeightFinche.Value = decHeightFinche;

			m_numQuotaRif.Value = (decimal)m_cSection.QuotaRif;
		}

		private void m_btnModelNew_Click(object sender, System.EventArgs e)
		{
			string strCodModel = null;

			// Crea un nuovo modello
			if (!Program.MainPalette.CreateModel(ref strCodModel))
			{
				return;
			}

			LoadModels();
		}

		private void LoadModels()
		{
			// Recupera dal database tutti i modelli presenti
			if (!Program.AnpDocument.Database.LoadModelsFromDb(out m_cModelsList))
			{
				return;
			}

			m_cmbModelli.DisplayMember = "Name";
			m_cmbModelli.Items.Clear();

			m_cmbModelliProj.DisplayMember = "Name";
			m_cmbModelliProj.Items.Clear();

			foreach (AnpModel cModel in m_cModelsList)
			{
				m_cmbModelli.Items.Add(cModel);
				m_cmbModelliProj.Items.Add(cModel);

				// Matching by handle preselects the profile's model and projection model; if
				// several models match, the last one in the list stays selected.
				if (m_cSection.Profile.ModelHandle == cModel.Handle)
				{
					m_cmbModelli.SelectedItem = cModel;
				}

				if (m_cSection.Profile.ModelProjHandle == cModel.Handle)
				{
					m_cmbModelliProj.SelectedItem = cModel;
				}
			}

			// Only the main model falls back to the first entry, so the projection combo can stay
			// unselected and DrawSectionSingle then passes a null projection model.
			if (m_cModelsList.Count > 0 && m_cmbModelli.SelectedIndex == -1)
			{
				m_cmbModelli.SelectedIndex = 0;
			}
		}

		private void m_btnVideo_Click(object sender, EventArgs e)
		{
			// The string key chooses which help video AnpDownloadVideoMng shows.
			AnpDownloadVideoMng.ShowVideo("SECTION");
		}

		#region Codice generato da Progettazione Windows Form
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionSingleDraw));
            System.Windows.Forms.Button m_btnCancel;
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
            this.m_cmbModelliProj = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_btnModelNew = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_btnVideo = new System.Windows.Forms.Button();
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).BeginInit();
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
            100,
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
            100,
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
            // m_cmbModelliProj
            // 
            this.m_cmbModelliProj.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelliProj.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbModelliProj, "m_cmbModelliProj");
            this.m_cmbModelliProj.Name = "m_cmbModelliProj";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_cmbModelli
            // 
            this.m_cmbModelli.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbModelli.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbModelli, "m_cmbModelli");
            this.m_cmbModelli.Name = "m_cmbModelli";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_btnModelNew
            // 
            resources.ApplyResources(this.m_btnModelNew, "m_btnModelNew");
            this.m_btnModelNew.Name = "m_btnModelNew";
            this.m_btnModelNew.Tag = "";
            this.toolTip1.SetToolTip(this.m_btnModelNew, resources.GetString("m_btnModelNew.ToolTip"));
            this.m_btnModelNew.UseVisualStyleBackColor = true;
            this.m_btnModelNew.Click += new System.EventHandler(this.m_btnModelNew_Click);
            // 
            // m_btnVideo
            // 
            this.m_btnVideo.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.m_btnVideo, "m_btnVideo");
            this.m_btnVideo.Image = global::ZenriTra.Properties.AnpCustomResource.imgVideoHelp;
            this.m_btnVideo.Name = "m_btnVideo";
            this.m_btnVideo.Tag = "";
            this.m_btnVideo.UseVisualStyleBackColor = true;
            this.m_btnVideo.Click += new System.EventHandler(this.m_btnVideo_Click);
            // 
            // AnpSectionSingleDraw
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_btnVideo);
            this.Controls.Add(this.m_btnModelNew);
            this.Controls.Add(this.m_cmbModelliProj);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_txtName);
            this.Controls.Add(this.m_lblTitolo);
            this.Name = "AnpSectionSingleDraw";
            this.Load += new System.EventHandler(this.AnpSectionSingleDraw_Load);
            this.groupBox2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_numQuotaRif)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numHeightFinche)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScalaX)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
