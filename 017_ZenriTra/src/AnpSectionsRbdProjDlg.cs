/*
 * Lets the user pick which sections of a profile to rebuild. On load, the list view gets one
 * checked item for each section whose reference point is not the origin, and each item holds its
 * AnpSection in Tag. In project mode, sections whose projection polyline id is invalid or erased
 * are left out. The select-all box sets every item's check. OK collects the checked sections,
 * copies the area-drawing option onto the profile and passes both to
 * AnpSectionsMng.RebuildSections, then refreshes the main palette and closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;

namespace ZenriTra
{
	public class AnpSectionsRbdProjDlg :AnpBaseDlg //Form
	{
		private AnpProfile m_cProfile = null;
		private List<AnpSection> m_cSectionsList = null;
		/// <summary>
		/// When true, the load handler lists a section only if its projection polyline is still
		/// valid and not erased.
		/// </summary>
		private bool m_bIsProject = false;
		
		private System.ComponentModel.IContainer components;
        private ListView m_cLVSections;
        private ColumnHeader m_cColNomeEntita;
        private Label m_lblTitolo;
        private CheckBox m_ckSelAll;
        private GroupBox m_gbProj;
		private System.Windows.Forms.CheckBox m_ckDrawAree;
		

        public AnpSectionsRbdProjDlg(AnpProfile cProfile, List<AnpSection> cSectionsList, bool bIsProject)
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			//
            m_cProfile =cProfile;
			m_cSectionsList = cSectionsList;
			m_bIsProject = bIsProject;
		}
		
		#region Gestione comandi

		private void AnpSectionsRbdDlg_Load(object sender, EventArgs e)
		{
			foreach (AnpSection cSez in m_cSectionsList)
			{
				// Sections whose reference point is still the origin are never listed, so this
				// dialog cannot rebuild them.
				if (cSez.PointRef != Point3d.Origin)
				{
					if (m_bIsProject == true)
					{
						if (cSez.PolylineProjId.IsValid == false || cSez.PolylineProjId.IsErased == true)
							continue;
					}
                    ListViewItem cVoce = null;
                    cVoce = m_cLVSections.Items.Add(cSez.Name);
                    cVoce.Checked = true;
                    cVoce.Tag = cSez;
				}
			}
		}

		private void m_btnOk_Click(object sender, EventArgs e)
		{
			List<AnpSection> cSectionsList = new List<AnpSection>();

			foreach (ListViewItem cItem in m_cLVSections.Items)
			{
				if (cItem.Checked == true)
				{
					AnpSection cSect = cItem.Tag as AnpSection;
					cSectionsList.Add(cSect);
				}
			}
			// With nothing checked, a warning is shown and the dialog stays open, so no rebuild
			// runs.
			if(cSectionsList.Count == 0)
			{
				AnpCommon.AnpMessageWarning(ZenriTra.Properties.AnpCustomResource.msgErrorNoSectSel);
				return;
			}

			this.Cursor = Cursors.WaitCursor;
			
			// Opacity 0 hides the form while the rebuild runs. It is never restored because the
			// dialog closes right after.
			this.Opacity = 0;
			
			// This is written to the profile before the rebuild call, which receives the same
			// profile object.
			m_cProfile.Sections.DrawAreeSterroRiporto = m_ckDrawAree.Checked;
			
			List<string> lstLayerNotImported = new List<string>();

			Point3d ptRef = Point3d.Origin;

		
            using (AnpSectionsMng cSectMng = new AnpSectionsMng())
            {
                cSectMng.RebuildSections(cSectionsList, m_cProfile, false, false, ref ptRef, ref lstLayerNotImported);
            }
				
			Program.MainPalette.InitializeControl();

			this.Cursor = Cursors.Arrow;
			
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		void m_ckSelAll_CheckedChanged(object sender, EventArgs e)
		{
			bool bSel = false;
			if (m_ckSelAll.Checked == true)
			{
				bSel = true;
			}
            foreach (ListViewItem cItem in m_cLVSections.Items)
			{
				cItem.Checked = bSel;
			}
		}
		#endregion

		#region Inizializza
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void  Dispose(bool disposing)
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsRbdProjDlg));
            System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.m_cLVSections = new System.Windows.Forms.ListView();
            this.m_cColNomeEntita = new System.Windows.Forms.ColumnHeader();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_ckSelAll = new System.Windows.Forms.CheckBox();
            this.m_gbProj = new System.Windows.Forms.GroupBox();
            this.m_ckDrawAree = new System.Windows.Forms.CheckBox();
            this.m_gbProj.SuspendLayout();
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
            // m_cLVSections
            // 
            this.m_cLVSections.BackColor = System.Drawing.Color.White;
            this.m_cLVSections.CheckBoxes = true;
            this.m_cLVSections.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColNomeEntita});
            resources.ApplyResources(this.m_cLVSections, "m_cLVSections");
            this.m_cLVSections.ForeColor = System.Drawing.Color.DimGray;
            this.m_cLVSections.FullRowSelect = true;
            this.m_cLVSections.GridLines = true;
            this.m_cLVSections.HideSelection = false;
            this.m_cLVSections.MultiSelect = false;
            this.m_cLVSections.Name = "m_cLVSections";
            this.m_cLVSections.UseCompatibleStateImageBehavior = false;
            this.m_cLVSections.View = System.Windows.Forms.View.Details;
            // 
            // m_cColNomeEntita
            // 
            resources.ApplyResources(this.m_cColNomeEntita, "m_cColNomeEntita");
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_ckSelAll
            // 
            resources.ApplyResources(this.m_ckSelAll, "m_ckSelAll");
            this.m_ckSelAll.Checked = true;
            this.m_ckSelAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckSelAll.Name = "m_ckSelAll";
            this.m_ckSelAll.UseVisualStyleBackColor = true;
            this.m_ckSelAll.CheckedChanged += new System.EventHandler(this.m_ckSelAll_CheckedChanged);
            // 
            // m_gbProj
            // 
            this.m_gbProj.Controls.Add(this.m_ckDrawAree);
            resources.ApplyResources(this.m_gbProj, "m_gbProj");
            this.m_gbProj.Name = "m_gbProj";
            this.m_gbProj.TabStop = false;
            // 
            // m_ckDrawAree
            // 
            resources.ApplyResources(this.m_ckDrawAree, "m_ckDrawAree");
            this.m_ckDrawAree.Checked = true;
            this.m_ckDrawAree.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ckDrawAree.Name = "m_ckDrawAree";
            this.m_ckDrawAree.UseVisualStyleBackColor = true;
            // 
            // AnpSectionsRbdProjDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_gbProj);
            this.Controls.Add(this.m_ckSelAll);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.m_cLVSections);
            this.Name = "AnpSectionsRbdProjDlg";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.AnpSectionsRbdDlg_Load);
            this.m_gbProj.ResumeLayout(false);
            this.m_gbProj.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion
		#endregion
		
	}
}
