/*
 * Shows a grid of sections, lets the user set the drawing parameters, and redraws the chosen
 * sections. The constructor copies the profile's stored section settings into the controls. Load
 * binds the grid to the caller's section list, so grid edits and the select-all and
 * reference-elevation handlers change those AnpSection objects in place. OK writes the control
 * values back to m_cProfile.Sections, then places the new drawing to the right of the sections
 * already drawn and calls AnpSectionsMng.RebuildSections. It can also save the text lines that
 * call returns to a file.
 */
using ZenriTra.Properties;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace ZenriTra
{
	/// <summary>
	/// Riepilogo la selezione dei Rubordi
	/// </summary>
	public partial class AnpSectionsRbdDlg : AnpBaseDlg
	{
#region Variabili Membro

		/// <summary>
		/// The same list the caller passed in, not a copy, so Draw and QuotaRif changes made here
		/// are visible to the caller.
		/// </summary>
		List<AnpSection> m_cSections;
		AnpProfile m_cProfile;
#endregion
#region Costruttore
		/// <summary>
		///  Costruttore
		/// </summary>
		/// <param name="cSections">lista sezioni contorno selezionate da disegnare</param>
		public AnpSectionsRbdDlg(AnpProfile cProfile, List<AnpSection> cSections)
		{
			InitializeComponent();
			m_cSections = cSections;
			m_cProfile = cProfile;
			// Scales are stored as a ratio and shown multiplied by 1000; a stored 0.5 shows as
			// 500.
			m_NumScalaX.Value = (decimal)m_cProfile.Sections.ScaleX * 1000;
			m_NumScalaY.Value = (decimal)m_cProfile.Sections.ScaleY * 1000;
			decimal nVal = (decimal)m_cProfile.Sections.FontSize;
			// Values above the control's Maximum are ignored, and the default set in
			// InitializeComponent stays.
			if(nVal <= m_numFontSize.Maximum)
				m_numFontSize.Value = nVal;
			nVal = (decimal)m_cProfile.Sections.HeightFinche;
			if (nVal <= m_numHeightFinche.Maximum)
				m_numHeightFinche.Value = nVal;
			nVal = (decimal)m_cProfile.Sections.HeightPicchetti;
			if (nVal <= m_numHeightPicch.Maximum)
				m_numHeightPicch.Value = nVal;
			m_ckDrawPicchPlan.Checked = m_cProfile.Sections.DrawPicchettiPlan;
			m_ckDrawAree.Checked = m_cProfile.Sections.DrawAreeSterroRiporto;
		}
#endregion
#region Gestione controlli
		/// <summary>
		/// Carico il datagrid
		/// </summary>
		private void AnpSectionsRbdDlg_Load(object sender, EventArgs e)
		{
			//Creo le colonne della griglia
			m_dgSections.AutoGenerateColumns = false;
			//Nome sezione
			DataGridViewTextBoxColumn colSection = new DataGridViewTextBoxColumn();
			// Columns are bound by property name to AnpSection, because AutoGenerateColumns is
			// off.
			colSection.DataPropertyName = "Name";
			colSection.Width = 130;
			colSection.ReadOnly = true;
			colSection.HeaderText = AnpCustomResource.msgSecName;
			//Disegna
			DataGridViewCheckBoxColumn colDraw = new DataGridViewCheckBoxColumn();
			colDraw.Width = 80;
			colDraw.DataPropertyName ="Draw";
			colDraw.HeaderText=AnpCustomResource.m_mnuUtilDraw;
			//Inverti
			DataGridViewCheckBoxColumn colInvert = new DataGridViewCheckBoxColumn();
			colInvert.Width = 80;
			colInvert.DataPropertyName = "Invert";
			colInvert.HeaderText = AnpCustomResource.msgInvert;
			//Quota di riferimento
			DataGridViewTextBoxColumn colQuotaRif = new DataGridViewTextBoxColumn();
			colQuotaRif.DataPropertyName= "QuotaRifText";
			colQuotaRif.Width = 80;
			colQuotaRif.HeaderText=AnpCustomResource.msgRefElev;
			m_dgSections.Columns.Add(colSection);
			m_dgSections.Columns.Add(colDraw);
			m_dgSections.Columns.Add(colInvert);
			m_dgSections.Columns.Add(colQuotaRif);
			//Carico i dati
			m_dgSections.DataSource=m_cSections;
		}
		/// <summary>
		///Abilito o disabilito l'opzione disegno	
		/// </summary>
		private void m_ckSelAll_CheckedChanged(object sender, EventArgs e)
		{
			bool bDraw = false;
			if (m_ckSelAll.Checked)
				bDraw = true;
			foreach (AnpSection cSection in m_cSections)
			{
				cSection.Draw = bDraw;
			}
			// List<T> raises no change notifications, so the grid shows the new Draw values only
			// after this repaint.
			m_dgSections.Refresh();
		}
		/// <summary>
		/// Ok
		/// </summary>
		private void m_btnOk_Click(object sender, EventArgs e)
		{
			Focus();
			List<AnpSection> cDrawSection = new List<AnpSection>();
			foreach (AnpSection cSection in m_cSections)
			{
				if (cSection.Draw)
					cDrawSection.Add(cSection);
			}
			// With nothing to draw, the dialog warns and stays open, and the profile is not
			// changed.
			if (cDrawSection.Count == 0)
			{
				AnpCommon.AnpMessageWarning(AnpCustomResource.msgErrorNoSectSel);
				return;
			}
			Cursor = Cursors.WaitCursor;
			// Hides the dialog while the sections are rebuilt.
			Opacity = 0.0;
			//PROVO RIDISEGNARE LE SEZIONI
			//PARAMETRI
			double dTextHeight = (double)m_numFontSize.Value;
			double dHeightFinche = (double)m_numHeightFinche.Value;
			// Turns the displayed value back into a ratio: 500 becomes 0.5. The Minimum of 1 keeps
			// the divisor used below at 0.001 or more.
			double dScaX = (double)m_NumScalaX.Value/1000;
			double dScaY = (double)m_NumScalaY.Value/1000;
			bool bPicchTerra=m_ckDrawPicchPlan.Checked;
			double dHeightPicch= (double)m_numHeightPicch.Value;
			//Aggiorno le variabili profilo
			m_cProfile.Sections.FontSize=dTextHeight;
			// Drawn sizes follow the X scale: a font size of 1.4 at scale 0.5 is drawn at 0.7.
			m_cProfile.Sections.FontSizeDraw=dTextHeight*dScaX;
			m_cProfile.Sections.HeightFinche=dHeightFinche;
			m_cProfile.Sections.HeightFincheDraw=dHeightFinche*dScaX;
			m_cProfile.Sections.ScaleX=dScaX;
			m_cProfile.Sections.ScaleY=dScaY;
			// The Y scale relative to X: with Y at 1000 and X at 500 this gives 1.0 / 0.5 = 2.0.
			m_cProfile.Sections.ScaleYDraw=dScaY/dScaX;
			m_cProfile.Sections.DrawPicchettiPlan=bPicchTerra;
			m_cProfile.Sections.HeightPicchetti = dHeightPicch;
			m_cProfile.Sections.DrawAreeSterroRiporto = m_ckDrawAree.Checked;

			//Cerco la quota più a destra da utilizzare per disegnare le sezioni
			Point3d ptStart = Point3d.Origin;
			double dMaxR = -9.999999999e+09;
			double dMaxB = -9.999999999e+09;

			//Faccio lo scarto per la posizione delle sezioni nella tavola
			foreach (AnpSection cSection in m_cSections)
			{
				// A section whose PointRef is still the origin is treated as not yet placed and
				// does not affect the start point.
				if (cSection.PointRef == Point3d.Origin)
					continue;
				if(cSection.BordoRightBottom.Y > dMaxB)
					dMaxB = cSection.BordoRightBottom.Y;
				if (cSection.BordoLeftTop.X > dMaxR)
					dMaxR = cSection.BordoLeftTop.X;
			}
			// Both maxima are updated together, so both stay at the sentinel only when no placed
			// section was found. In that case drawing starts at the origin.
			if(dMaxR != -9.999999999e+09 && dMaxB != -9.999999999e+09)
			{
				// Adds one column width after the rightmost placed section, so the new sections do
				// not overlap it.
				dMaxR += m_cProfile.Sections.WidthCol;
				ptStart = new Point3d(dMaxR, dMaxB, 0);
			}
			List<string> lstStat = new List<string>();
			using (AnpSectionsMng cSecMng = new AnpSectionsMng())
				cSecMng.RebuildSections(cDrawSection,m_cProfile, false, true, ref ptStart, ref lstStat);
			if(m_ckPrintSection.Checked)
			{
				SaveFileDialog dlg=new System.Windows.Forms.SaveFileDialog();
				dlg.Filter="File TXT (*.txt)|*.txt";
				if(dlg.ShowDialog()==DialogResult.OK)
				{
					string sPathFileText=dlg.FileName;
					StreamWriter writer=new StreamWriter(sPathFileText);
					foreach(string strRow in lstStat)
					{
						writer.WriteLine(strRow);
					}
					writer.Close();
					// Opens the saved file with the program the shell associates with .txt files.
					Process.Start(new ProcessStartInfo(sPathFileText) { UseShellExecute = true });
				}
			}
			//AGGIORNO IL PALETTE
			Program.MainPalette.InitializeProfilesNode(0);
			Cursor = Cursors.Arrow;
			DialogResult = DialogResult.OK;
			Close();
		}
		/// <summary>
		/// Seleziono il colore 
		/// </summary>
		private void m_LinkColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			SelectColor();
		}
		/// <summary>
		/// Seleziono il colore 
		/// </summary>
		private void m_btnColor_Click(object sender, EventArgs e)
		{
			SelectColor();
		}
		/// <summary>
		/// Funzione per selezionare il colore
		/// </summary>
		private void SelectColor()
		{
			m_ColorDlg.ShowDialog();
		}

		/// <summary>
		/// Cambio la quota di riferimento
		/// </summary>
		private void m_numQuotaRif_ValueChanged(object sender, EventArgs e)
		{
			double dRef = (double)m_numQuotaRif.Value;
			foreach (AnpSection cSection in m_cSections)
			{
				// Writes the single value from the box into every section, replacing any value set
				// per section.
				cSection.QuotaRif = dRef;
			}
			
		}
#endregion


		#region Riproduci video
		/// <summary>
		/// Mostro il video con le istruzioni
		/// </summary>
		private void m_btnVideo_Click(object sender, EventArgs e)
		{
			// The key string selects which help video is shown.
			AnpDownloadVideoMng.ShowVideo("SECTIONSDRAW");
		}
		#endregion


	}
}
