/*
 * Shows a dialog where the user picks a model and a contiguous range of the given sections, then
 * draws the projected border of those sections as points, polylines or both. The constructor
 * stores the profile and the section list. The Load handler fills the model combo from the
 * document database and fills both section combos with the same list, preselecting the first and
 * the last section. The OK handler checks the choices, collects the sections between the two
 * selected indices, shows a progress bar while AnpSurfacesMng draws them, and then closes the
 * dialog.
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
	/// Summary description for AnpProfileSelectModel.
	/// </summary>
	public class AnpProfileSelectModel : AnpBaseDlg
	{
		/// <summary>
		/// Profile handed unchanged to the border drawing call.
		/// </summary>
		private AnpProfile m_cProfile;
		/// <summary>
		/// Sections shown in both range combos in list order, so list position decides which
		/// sections fall inside a start–end range.
		/// </summary>
		private List<AnpSection> m_cSectionsList;
		
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ComboBox m_cmbModelli;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label m_lblTitolo;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox m_ckDrawPoints;
		private System.Windows.Forms.CheckBox m_ckDrawPoly;
		private System.Windows.Forms.ComboBox m_cmbSectionsEnd;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox m_cmbSectionsStart;
		private System.Windows.Forms.Label label5;
		
		public AnpProfileSelectModel( AnpProfile cProfile, List<AnpSection> cSectionsList )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_cProfile = cProfile;
			m_cSectionsList = cSectionsList;
		}

		private void m_btnOk_Click(object sender, System.EventArgs e)
		{
			// With neither output checked there is nothing to draw, so the click is ignored
			// without a message and the dialog stays open.
			if (!m_ckDrawPoints.Checked && !m_ckDrawPoly.Checked)
			{
				return;
			}

			AnpModel cModel = null;
			if (m_cmbModelli.SelectedItem != null)
			{
				cModel = (AnpModel)m_cmbModelli.SelectedItem;
			}
			else
			{
				AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorModelSel);
				return;
			}

			// Profilo di partenza
			if (m_cmbSectionsStart.SelectedIndex == -1)
			{
				AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrNoSectStartSel);
				return;
			}

			// Profilo di fine
			if (m_cmbSectionsEnd.SelectedIndex == -1)
			{
				AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrNoSectEndSel);
				return;
			}

			// Start must come strictly before end, so a single-section range with equal indices is
			// rejected as well.
			if (m_cmbSectionsStart.SelectedIndex >= m_cmbSectionsEnd.SelectedIndex)
			{
				AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrSelSectIncorrect);
				return;
			}

			// Seleziono le sezioni
			List<AnpSection> cSectionsSel = new List<AnpSection>();

			// Both combos hold the same items in the same order, so either combo's indices select
			// from the start combo's items; for example, start 1 and end 3 of five sections picks
			// items 1, 2 and 3.
			for (int i = 0; i < m_cmbSectionsStart.Items.Count; i++)
			{
				if (i >= m_cmbSectionsStart.SelectedIndex && i <= m_cmbSectionsEnd.SelectedIndex)
				{
					AnpSection cSection = (AnpSection)m_cmbSectionsStart.Items[i];

					cSectionsSel.Add(cSection);
				}
			}

			this.Cursor = Cursors.WaitCursor;

			// The progress bar is stored in the shared Program.AnpProgressBar so that code running
			// during the draw can reach it, and it is closed as soon as the draw call returns.
			Program.AnpProgressBar = new AnpProgressBar(ZenriTra.Properties.AnpCustomResource.msgCreaPolyBorderProj, ZenriTra.Properties.AnpCustomResource.msgCreaPolyBorderProj + " " + ZenriTra.Properties.AnpCustomResource.msgInCorso, true, 4, 10);

			Program.AnpProgressBar.Show(this);
			
			AnpSurfacesMng cSurfacesMng = new AnpSurfacesMng();
			cSurfacesMng.DrawBorderSectionsProj(cModel, m_cProfile, m_ckDrawPoly.Checked, m_ckDrawPoints.Checked, true, ZenriTra.Properties.AnpCustomResource.msgCreaPolyBorderProj + " " + ZenriTra.Properties.AnpCustomResource.msgInCorso, cSectionsSel);

			Program.AnpProgressBar.Close();

			this.Cursor = Cursors.Arrow;

			this.Close();
		}

		private void AnpProfileSelectModel_Load(object sender, System.EventArgs e)
		{
			List<AnpModel> lstModels;

			// Recupera dal database tutti i modelli presenti
			if (Program.AnpDocument.Database.LoadModelsFromDb(out lstModels))
			{
				// Items are AnpModel objects, and DisplayMember shows their Name property, which
				// lets the OK handler cast SelectedItem back to a model.
				m_cmbModelli.DisplayMember = "Name";
				m_cmbModelli.Items.Clear();

				foreach (AnpModel cModel in lstModels)
				{
					m_cmbModelli.Items.Add(cModel);
				}

				// If the database load fails, the combo stays empty and OK warns that no model is
				// selected.
				if (lstModels.Count > 0)
				{
					m_cmbModelli.SelectedIndex = 0;
				}
			}

			m_cmbSectionsStart.DisplayMember = "Name";
			m_cmbSectionsEnd.DisplayMember = "Name";

			foreach (AnpSection cSection in m_cSectionsList)
			{
				m_cmbSectionsStart.Items.Add(cSection);
				m_cmbSectionsEnd.Items.Add(cSection);
			}
			
			// The default range covers the whole list; with an empty list nothing is selected and
			// OK stops at the start-section warning.
			if (m_cSectionsList.Count > 0)
			{
				m_cmbSectionsStart.SelectedIndex = 0;
				m_cmbSectionsEnd.SelectedIndex = m_cSectionsList.Count - 1;
			}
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
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpProfileSelectModel));
            System.Windows.Forms.Button m_btnCancel;
            this.m_cmbModelli = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_ckDrawPoints = new System.Windows.Forms.CheckBox();
            this.m_ckDrawPoly = new System.Windows.Forms.CheckBox();
            this.m_cmbSectionsEnd = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_cmbSectionsStart = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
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
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_ckDrawPoints
            // 
            resources.ApplyResources(this.m_ckDrawPoints, "m_ckDrawPoints");
            this.m_ckDrawPoints.Checked = true;
            this.m_ckDrawPoints.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckDrawPoints.Name = "m_ckDrawPoints";
            this.m_ckDrawPoints.UseVisualStyleBackColor = true;
            // 
            // m_ckDrawPoly
            // 
            resources.ApplyResources(this.m_ckDrawPoly, "m_ckDrawPoly");
            this.m_ckDrawPoly.Checked = true;
            this.m_ckDrawPoly.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckDrawPoly.Name = "m_ckDrawPoly";
            this.m_ckDrawPoly.UseVisualStyleBackColor = true;
            // 
            // m_cmbSectionsEnd
            // 
            this.m_cmbSectionsEnd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbSectionsEnd.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbSectionsEnd, "m_cmbSectionsEnd");
            this.m_cmbSectionsEnd.Name = "m_cmbSectionsEnd";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_cmbSectionsStart
            // 
            this.m_cmbSectionsStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbSectionsStart.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbSectionsStart, "m_cmbSectionsStart");
            this.m_cmbSectionsStart.Name = "m_cmbSectionsStart";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // AnpProfileSelectModel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_cmbSectionsEnd);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_cmbSectionsStart);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_ckDrawPoly);
            this.Controls.Add(this.m_ckDrawPoints);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.m_cmbModelli);
            this.Controls.Add(this.label3);
            this.Name = "AnpProfileSelectModel";
            this.Load += new System.EventHandler(this.AnpProfileSelectModel_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
