/*
 * Redraws the section trace lines of a profile with a chosen plan scale and label font height. The
 * constructor loads the profile's sections from the database. The load handler binds that list to
 * a grid with four explicitly built columns, so ticking Draw, Invert or Inv. Nome edits the
 * AnpSection objects directly. The two bulk checkboxes set Draw or Invert on every section. OK
 * deletes the profile's anonymous sections and stores the new scale and font height on the
 * profile. It then redraws only sections with Draw set, saves both values as XData on the profile
 * object and refreshes the main palette.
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
	public class AnpSectionsRedrawDlg : AnpBaseDlg //Form
	{
		private AnpProfile m_cProfile = null;
		/// <summary>
		/// Filled by the constructor and used as the grid's DataSource, so it is ready before the
		/// Load event binds it.
		/// </summary>
		private List<AnpSection> m_cSectionsList = null;
		
		private System.ComponentModel.IContainer components;
		private NumericUpDown m_NumScale;
		private Label label9;
		private NumericUpDown m_numFontSize;
		private Label label1;
		private CheckBox m_ckSelAll;
		private Label m_lblTitolo;
		private DataGridView m_dgSections;
        private GroupBox groupBox1;
        private CheckBox m_ckInvert;

        public AnpSectionsRedrawDlg(AnpProfile cProfile)
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
            //
            m_cProfile = cProfile;

            Program.AnpDocument.Database.LoadSectionsProfileFromDb(m_cProfile, out m_cSectionsList);
        }
		
		#region Gestione comandi
		void m_btnOk_Click(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;

			List<string> lstLayerNotImported = new List<string>();
		
            using (AnpSectionsMng cSectMng = new AnpSectionsMng())
			{
                List<AnpSection> cSectionsList;
                Program.AnpDocument.Database.LoadSectionsProfileAnonymousFromDb(m_cProfile, out cSectionsList);
                cSectMng.DeleteSections(m_cProfile, cSectionsList, true);
                
				// The control shows the scale multiplied by 1000, so dividing restores the stored
				// value. For example, 500 becomes 0.5. The load handler applies the inverse.
				m_cProfile.Sections.ScalePlanimetria = (double)m_NumScale.Value / 1000.0;
				m_cProfile.Sections.FontHeightTracce = (double)m_numFontSize.Value;

                List<AnpSection> lstSectSelect = new List<AnpSection>();
                foreach (AnpSection cSect in m_cSectionsList)
                {
					// Only sections with Draw ticked, either in the grid or through select-all,
					// are passed to ReDrawSectionsLine.
					if (cSect.Draw)
						lstSectSelect.Add(cSect);
                }
				cSectMng.ReDrawSectionsLine(m_cProfile, lstSectSelect, ref lstLayerNotImported);
				
				// Both values are saved as text XData on the profile object, so they are kept in
				// the drawing database.
				Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTSCALETEXT", m_cProfile.Sections.ScalePlanimetria.ToString());
				Program.AnpDocument.Database.SetXData(m_cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTFONTHTRACCE", m_cProfile.Sections.FontHeightTracce.ToString());
				
				Program.MainPalette.InitializeControl();
			}

			this.Cursor = Cursors.Arrow;
			
			this.Close();
		}
		private void AnpSectionsRedrawDlg_Load(object sender, EventArgs e)
		{
			// NumericUpDown rejects values outside its range. ScalePlanimetria must therefore lie
			// between 0.001 and 100 to fit the 1 to 100000 range set in InitializeComponent. For
			// example, 1.0 shows as 1000.
			m_NumScale.Value = (decimal)m_cProfile.Sections.ScalePlanimetria * 1000;
			m_numFontSize.Value = (decimal)m_cProfile.Sections.FontHeightTracce;
			
			// Without this, the grid would add a column for every public property of AnpSection
			// instead of only the four defined below.
			this.m_dgSections.AutoGenerateColumns = false;

            DataGridViewTextBoxColumn tbCol = new DataGridViewTextBoxColumn();
            tbCol.DataPropertyName = "Name";
            tbCol.Width = 90;
            tbCol.ReadOnly = true;
            tbCol.HeaderText = "Nome Sezione";

			DataGridViewCheckBoxColumn cbColDraw = new DataGridViewCheckBoxColumn();
            cbColDraw.Width = 60;
            cbColDraw.DataPropertyName = "Draw";
            cbColDraw.HeaderText = "Disegna";
			
			DataGridViewCheckBoxColumn cbColInvSect = new DataGridViewCheckBoxColumn();
            cbColInvSect.Width = 60;
            cbColInvSect.DataPropertyName = "Invert";
            cbColInvSect.HeaderText = "Inverti";

			DataGridViewCheckBoxColumn cbColInvName = new DataGridViewCheckBoxColumn();
            cbColInvName.Width = 70;
            cbColInvName.DataPropertyName = "InvertName";
            cbColInvName.HeaderText = "Inv. Nome";

            this.m_dgSections.Columns.Add(tbCol);
			this.m_dgSections.Columns.Add(cbColDraw);
			this.m_dgSections.Columns.Add(cbColInvSect);
			this.m_dgSections.Columns.Add(cbColInvName);

			this.m_dgSections.DataSource = m_cSectionsList;
		}
		void m_ckSelAll_CheckedChanged(object sender, EventArgs e)
		{
			bool bSel = false;
			if (m_ckSelAll.Checked == true)
			{
				bSel = true;
			}
			foreach (AnpSection cSez in m_cSectionsList)
			{
                cSez.Draw = bSel;
			}
            // List<T> raises no change notifications, so the grid is refreshed by hand to show the
            // new Draw values.
            m_dgSections.Refresh();
		}
		void m_ckInvert_CheckedChanged(object sender, EventArgs e)
		{
			bool bDo = false;
			if (m_ckInvert.Checked == true)
			{
				bDo = true;
			}
			foreach (AnpSection cSez in m_cSectionsList)
			{
				cSez.Invert = bDo;
			}
			// The grid is refreshed by hand for the same reason as in the select-all handler, here
			// to show the Invert column.
			m_dgSections.Refresh();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpSectionsRedrawDlg));
            System.Windows.Forms.Button m_btnOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Button m_btnCancel = new System.Windows.Forms.Button();
            this.m_NumScale = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.m_numFontSize = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.m_ckSelAll = new System.Windows.Forms.CheckBox();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_dgSections = new System.Windows.Forms.DataGridView();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_ckInvert = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgSections)).BeginInit();
            this.groupBox1.SuspendLayout();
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
            // m_NumScale
            // 
            this.m_NumScale.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
            resources.ApplyResources(this.m_NumScale, "m_NumScale");
            this.m_NumScale.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.m_NumScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_NumScale.Name = "m_NumScale";
            this.m_NumScale.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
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
            2,
            0,
            0,
            0});
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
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
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_dgSections
            // 
            this.m_dgSections.BackgroundColor = System.Drawing.Color.White;
            this.m_dgSections.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_dgSections.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Sunken;
            this.m_dgSections.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.m_dgSections, "m_dgSections");
            this.m_dgSections.Name = "m_dgSections";
            this.m_dgSections.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.m_dgSections.RowHeadersVisible = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.m_NumScale);
            this.groupBox1.Controls.Add(this.m_numFontSize);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_ckInvert
            // 
            resources.ApplyResources(this.m_ckInvert, "m_ckInvert");
            this.m_ckInvert.Name = "m_ckInvert";
            this.m_ckInvert.UseVisualStyleBackColor = true;
            this.m_ckInvert.CheckedChanged += new System.EventHandler(this.m_ckInvert_CheckedChanged);
            // 
            // AnpSectionsRedrawDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_ckInvert);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_dgSections);
            this.Controls.Add(this.m_ckSelAll);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Name = "AnpSectionsRedrawDlg";
            this.Load += new System.EventHandler(this.AnpSectionsRedrawDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_NumScale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgSections)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		#endregion
		
	}
}
