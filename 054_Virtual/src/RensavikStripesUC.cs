/*
 * A WinForms user control that lists two kinds of stripe definitions read from the land document's
 * database, lets the user create, edit or delete them, and builds a 3D polyline draped over
 * surfaces at a chosen height. The first list shows a name and a type column; the second list
 * shows names only. LoadFrame must run before any handler, because it stores the parent form that
 * the create, edit and polyline handlers hide through Opacity. Create and edit open modeless
 * dialogs and return at once, and FormChildClosed reloads both lists through LoadParameter. Delete
 * clears the drawing's layer and xdata markers and removes the list row without reloading.
 */
namespace Virtual
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
    using System.Collections.Generic;
	
	using Autodesk.AutoCAD;
	using Autodesk.AutoCAD.ApplicationServices;
	using Autodesk.AutoCAD.DatabaseServices;
	using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;

	using AcadComApp = Autodesk.AutoCAD.Interop.AcadApplication;
	using AecbuildingsCom = Autodesk.AECC.Interop.Land;
	using AecuiLandLib = Autodesk.AECC.Interop.UiLand;
	using AecRoadway = Autodesk.AECC.Interop.Roadway;
	
	// ==========================================================================================================================================
	/// <summary>
	/// Pagina delle Fasce autostradali
	/// </summary>
	public class	RensavikStripesUC : UserControl
	{
		/// <summary>
		/// Owns the two context menus created in InitializeComponent, so disposing it in Dispose
		/// releases them.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.ListView m_cLVStripes;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.Label m_lblPercorsi;
		private System.Windows.Forms.LinkLabel m_LinkNuovoStrip;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ContextMenuStrip m_MenuStrip;
		private System.Windows.Forms.ToolStripMenuItem m_MnuItemElimina;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.ListView m_cLVPedStripes;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel m_cLinkPedStrip;
		private System.Windows.Forms.ContextMenuStrip m_MenuPedStrip;
		private System.Windows.Forms.ToolStripMenuItem m_MnuPedItemElimina;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.LinkLabel m_linkCreatePoly;
		private System.Windows.Forms.NumericUpDown m_cNumHeight;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox groupBox1;
        private Label m_lblDesc;
		private Label m_lblNoStripes;
		private Label m_lblNostripesPed;
        /// <summary>
        /// Set only by LoadFrame and null until then; the create, edit and polyline handlers
        /// dereference it without a check.
        /// </summary>
        Form m_cParent;
		//---------------------------------------------------------------------------------------------------------
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikStripesUC));
			this.panel5 = new System.Windows.Forms.Panel();
			this.label4 = new System.Windows.Forms.Label();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.m_cLVStripes = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.m_MenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_MnuItemElimina = new System.Windows.Forms.ToolStripMenuItem();
			this.m_lblPercorsi = new System.Windows.Forms.Label();
			this.m_LinkNuovoStrip = new System.Windows.Forms.LinkLabel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.m_cLVPedStripes = new System.Windows.Forms.ListView();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.m_MenuPedStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_MnuPedItemElimina = new System.Windows.Forms.ToolStripMenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.m_cLinkPedStrip = new System.Windows.Forms.LinkLabel();
			this.label2 = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.m_linkCreatePoly = new System.Windows.Forms.LinkLabel();
			this.m_cNumHeight = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_lblDesc = new System.Windows.Forms.Label();
			this.m_lblNoStripes = new System.Windows.Forms.Label();
			this.m_lblNostripesPed = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			this.m_MenuStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.m_MenuPedStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_cNumHeight)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel5
			// 
			this.panel5.BackColor = System.Drawing.Color.Gainsboro;
			resources.ApplyResources(this.panel5, "panel5");
			this.panel5.Name = "panel5";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.ForeColor = System.Drawing.Color.DimGray;
			this.label4.Name = "label4";
			// 
			// pictureBox3
			// 
			this.pictureBox3.Cursor = System.Windows.Forms.Cursors.Arrow;
			resources.ApplyResources(this.pictureBox3, "pictureBox3");
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.TabStop = false;
			// 
			// m_cLVStripes
			// 
			this.m_cLVStripes.BackColor = System.Drawing.Color.White;
			this.m_cLVStripes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader3});
			this.m_cLVStripes.ContextMenuStrip = this.m_MenuStrip;
			resources.ApplyResources(this.m_cLVStripes, "m_cLVStripes");
			this.m_cLVStripes.FullRowSelect = true;
			this.m_cLVStripes.GridLines = true;
			this.m_cLVStripes.MultiSelect = false;
			this.m_cLVStripes.Name = "m_cLVStripes";
			this.m_cLVStripes.UseCompatibleStateImageBehavior = false;
			this.m_cLVStripes.View = System.Windows.Forms.View.Details;
			this.m_cLVStripes.DoubleClick += new System.EventHandler(this.m_cLVStripes_DoubleClick);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader3
			// 
			resources.ApplyResources(this.columnHeader3, "columnHeader3");
			// 
			// m_MenuStrip
			// 
			this.m_MenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuItemElimina});
			this.m_MenuStrip.Name = "m_MenuForest";
			resources.ApplyResources(this.m_MenuStrip, "m_MenuStrip");
			// 
			// m_MnuItemElimina
			// 
			this.m_MnuItemElimina.Name = "m_MnuItemElimina";
			resources.ApplyResources(this.m_MnuItemElimina, "m_MnuItemElimina");
			this.m_MnuItemElimina.Click += new System.EventHandler(this.m_MnuItemElimina_Click);
			// 
			// m_lblPercorsi
			// 
			resources.ApplyResources(this.m_lblPercorsi, "m_lblPercorsi");
			this.m_lblPercorsi.ForeColor = System.Drawing.Color.DimGray;
			this.m_lblPercorsi.Name = "m_lblPercorsi";
			// 
			// m_LinkNuovoStrip
			// 
			this.m_LinkNuovoStrip.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
			resources.ApplyResources(this.m_LinkNuovoStrip, "m_LinkNuovoStrip");
			this.m_LinkNuovoStrip.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
			this.m_LinkNuovoStrip.Name = "m_LinkNuovoStrip";
			this.m_LinkNuovoStrip.TabStop = true;
			this.m_LinkNuovoStrip.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkNuovoStrip_LinkClicked);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Arrow;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// m_cLVPedStripes
			// 
			this.m_cLVPedStripes.BackColor = System.Drawing.Color.White;
			this.m_cLVPedStripes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
			this.m_cLVPedStripes.ContextMenuStrip = this.m_MenuPedStrip;
			resources.ApplyResources(this.m_cLVPedStripes, "m_cLVPedStripes");
			this.m_cLVPedStripes.FullRowSelect = true;
			this.m_cLVPedStripes.GridLines = true;
			this.m_cLVPedStripes.MultiSelect = false;
			this.m_cLVPedStripes.Name = "m_cLVPedStripes";
			this.m_cLVPedStripes.UseCompatibleStateImageBehavior = false;
			this.m_cLVPedStripes.View = System.Windows.Forms.View.Details;
			this.m_cLVPedStripes.DoubleClick += new System.EventHandler(this.m_cLVPedStripes_DoubleClick);
			// 
			// columnHeader2
			// 
			resources.ApplyResources(this.columnHeader2, "columnHeader2");
			// 
			// m_MenuPedStrip
			// 
			this.m_MenuPedStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuPedItemElimina});
			this.m_MenuPedStrip.Name = "m_MenuForest";
			resources.ApplyResources(this.m_MenuPedStrip, "m_MenuPedStrip");
			// 
			// m_MnuPedItemElimina
			// 
			this.m_MnuPedItemElimina.Name = "m_MnuPedItemElimina";
			resources.ApplyResources(this.m_MnuPedItemElimina, "m_MnuPedItemElimina");
			this.m_MnuPedItemElimina.Click += new System.EventHandler(this.m_MnuPedItemElimina_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.ForeColor = System.Drawing.Color.DimGray;
			this.label1.Name = "label1";
			// 
			// m_cLinkPedStrip
			// 
			this.m_cLinkPedStrip.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
			resources.ApplyResources(this.m_cLinkPedStrip, "m_cLinkPedStrip");
			this.m_cLinkPedStrip.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
			this.m_cLinkPedStrip.Name = "m_cLinkPedStrip";
			this.m_cLinkPedStrip.TabStop = true;
			this.m_cLinkPedStrip.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLinkPedStrip_LinkClicked);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.ForeColor = System.Drawing.Color.DimGray;
			this.label2.Name = "label2";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Cursor = System.Windows.Forms.Cursors.Arrow;
			resources.ApplyResources(this.pictureBox2, "pictureBox2");
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.TabStop = false;
			// 
			// m_linkCreatePoly
			// 
			this.m_linkCreatePoly.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
			resources.ApplyResources(this.m_linkCreatePoly, "m_linkCreatePoly");
			this.m_linkCreatePoly.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
			this.m_linkCreatePoly.Name = "m_linkCreatePoly";
			this.m_linkCreatePoly.TabStop = true;
			this.m_linkCreatePoly.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkCreatePoly_LinkClicked);
			// 
			// m_cNumHeight
			// 
			this.m_cNumHeight.DecimalPlaces = 2;
			this.m_cNumHeight.ForeColor = System.Drawing.Color.DimGray;
			resources.ApplyResources(this.m_cNumHeight, "m_cNumHeight");
			this.m_cNumHeight.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.m_cNumHeight.Name = "m_cNumHeight";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.ForeColor = System.Drawing.Color.Black;
			this.label3.Name = "label3";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.m_cNumHeight);
			this.groupBox1.Controls.Add(this.m_linkCreatePoly);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.pictureBox2);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// m_lblDesc
			// 
			resources.ApplyResources(this.m_lblDesc, "m_lblDesc");
			this.m_lblDesc.Name = "m_lblDesc";
			// 
			// m_lblNoStripes
			// 
			resources.ApplyResources(this.m_lblNoStripes, "m_lblNoStripes");
			this.m_lblNoStripes.Name = "m_lblNoStripes";
			// 
			// m_lblNostripesPed
			// 
			resources.ApplyResources(this.m_lblNostripesPed, "m_lblNostripesPed");
			this.m_lblNostripesPed.Name = "m_lblNostripesPed";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.m_lblNostripesPed);
			this.Controls.Add(this.m_lblNoStripes);
			this.Controls.Add(this.m_lblDesc);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.m_cLVPedStripes);
			this.Controls.Add(this.m_cLVStripes);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox3);
			this.Controls.Add(this.m_lblPercorsi);
			this.Controls.Add(this.panel5);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.m_LinkNuovoStrip);
			this.Controls.Add(this.m_cLinkPedStrip);
			this.Name = "RensavikStripesUC";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			this.m_MenuStrip.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.m_MenuPedStrip.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_cNumHeight)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		//---------------------------------------------------------------------
		protected override void	Dispose( bool disposing )
        {
			// The component container is released only on an explicit dispose, not from the
			// finalizer path, before the base control cleans up its child controls.
			if (disposing)
				if (( components != null ))
					components.Dispose();
			base.Dispose( disposing );
		}
		//---------------------------------------------------------------------
		public RensavikStripesUC()
		{
			InitializeComponent();
		}
		//---------------------------------------------------------------------
		public	void	LoadFrame( Form cParent)
		{
            m_cParent = cParent;	

			// Fills both lists straight away, so the page shows current database content as soon
			// as it is framed.
			LoadParameter();
		}
		//---------------------------------------------------------------------
		private	void	LoadParameter()
		{
			// Clearing first keeps a reload triggered by FormChildClosed from duplicating rows.
			m_cLVStripes.Items.Clear();

            List<RensavikStrip> cStripes;
            // A false result is handled like an empty list: the list switches to List view and the
            // "no stripes" label is shown.
            bool bResult = Program.LandDocument.Database.LoadStripesFromDb(out cStripes);

            ListViewItem cItem;
            if (bResult)
            {
                foreach (RensavikStrip item in cStripes)
                {
                    cItem = m_cLVStripes.Items.Add(item.Name);

                    // Maps the strip type to a label for the second column; a type other than
                    // these three adds no subitem, so that cell stays blank.
                    if (item.Type == RensavikEnumStripType.Continue)
                        cItem.SubItems.Add(RensavikCustomResource.lblContinue);
                    
                    else if (item.Type == RensavikEnumStripType.Dashed)
                        cItem.SubItems.Add(RensavikCustomResource.lblDashed);

                    else if (item.Type == RensavikEnumStripType.Double)
                        cItem.SubItems.Add(RensavikCustomResource.lblDouble);

                    // Tag keeps the strip object itself, which the double-click and delete
                    // handlers read back with an as-cast.
                    cItem.Tag = item;
                }

                // An empty list uses List view, which hides the column headers, and shows the
                // empty-state label in their place; a non-empty list returns to Details.
                if (cStripes.Count == 0)
                {
                    m_cLVStripes.View = System.Windows.Forms.View.List;
                    m_lblNoStripes.Visible = true;
                }
                else
                {
                    m_cLVStripes.View = System.Windows.Forms.View.Details;
                    m_lblNoStripes.Visible = false;
                }
            }
            else
            {
                m_cLVStripes.View = System.Windows.Forms.View.List;
                m_lblNoStripes.Visible = true;
            }

            // The pedestrian list follows the same load pattern but has no type column, so only
            // the name and Tag are set.
            m_cLVPedStripes.Items.Clear();

            List<RensavikStrip> cPedStripes;
            bResult = Program.LandDocument.Database.LoadPedStripesFromDb(out cPedStripes);
            if (bResult)
            {
                foreach (RensavikStrip item in cPedStripes)
                {
                    cItem = m_cLVPedStripes.Items.Add(item.Name);
                    cItem.Tag = item;
                }

                if (cPedStripes.Count == 0)
                {
                    m_cLVPedStripes.View = System.Windows.Forms.View.List;
                    m_lblNostripesPed.Visible = true;
                }
                else
                {
                    m_cLVPedStripes.View = System.Windows.Forms.View.Details;
                    m_lblNostripesPed.Visible = false;
                }
            }
            else
            {
                m_cLVPedStripes.View = System.Windows.Forms.View.List;
                m_lblNostripesPed.Visible = true;
            }
		}
		//---------------------------------------------------------------------
		private void m_LinkNuovoStrip_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
            // Hides the parent form while the stripe dialog is open.
            m_cParent.Opacity = 0;
			ArrayList cNames = new ArrayList();
			foreach(ListViewItem item in m_cLVStripes.Items)
			{
				cNames.Add(item.Text);
			}
			// The prefix and the texts of the rows already listed are both handed to the helper
			// that produces the new strip's name.
			string strName = RensavikCommon.GetNewName("Strip", cNames);

			RensavikStrip cTemp = new RensavikStrip();
			cTemp.Name = strName;

			// The dialog is modeless and owned by this control, so the method returns before the
			// user finishes; the list is refreshed only when FormChildClosed is called.
			RensavikStripDlg cStripDlg = new RensavikStripDlg(ref cTemp);
            cStripDlg.Show(this);
            return;
		}
		//---------------------------------------------------------------------
		public	void	FormChildClosed()
		{
			LoadParameter();	
		}
		//------------------------------------------------------------
		private void m_cLVStripes_DoubleClick(object sender, System.EventArgs e)
		{
			// With MultiSelect off, at most one row can be selected, and index 0 is that row.
			if (m_cLVStripes.SelectedItems.Count == 0) 
				return;

			ListViewItem item = m_cLVStripes.SelectedItems[0];

			RensavikStrip cStrip = item.Tag as RensavikStrip;
            if (cStrip == null)
                return;

            // Unlike the create handler, the edit dialog is owned by the parent form rather than
            // by this control.
            m_cParent.Opacity = 0;       

            RensavikStripDlg cStripDlg = new RensavikStripDlg(ref cStrip);
            cStripDlg.Show(m_cParent);
            return;
		}
		//------------------------------------------------------------------------------------
		private void m_MnuItemElimina_Click(object sender, System.EventArgs e)
		{
            if (m_cLVStripes.SelectedItems.Count == 0)
                return;

            // Answering No leaves the drawing and the list untouched; Yes continues with the
            // deletion.
            if (MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return;

            ListViewItem item = m_cLVStripes.SelectedItems[0];
            // Tag is set to a RensavikStrip for every item LoadParameter adds, so cStrip is
            // expected to be non-null here.
            RensavikStrip cStrip = item.Tag as RensavikStrip;
            // Tag is set to a RensavikStrip for every item LoadParameter adds, so cStrip is expected to
            // be non-null here.
            string  strLayer = cStrip.LayerName;

            // Layer cleanup runs only for a layer id that still exists: the layer's contents are
            // cleared, then the STRIPES xdata under VIRTUAL on the layer is set to an empty
            // string.
            if (cStrip.LayerId.IsValid && !cStrip.LayerId.IsErased)
            {
                RensavikLayerMngr cLayerMgr = new RensavikLayerMngr();
                cLayerMgr.Clear(strLayer);

                Program.LandDocument.Database.SetXData(cStrip.LayerId, "VIRTUAL", "STRIPES", "");
            }
            
            // Every polyline linked through STRIPESPID whose id is still valid and not erased has
            // that xdata blanked in the same way.
            foreach(ObjectId id in cStrip.GetPolylinesId("STRIPESPID"))
            {
                if (id.IsValid && !id.IsErased)
                    Program.LandDocument.Database.SetXData(id, "VIRTUAL", "STRIPESPID", "");
            }
            
            // The row is removed locally instead of reloading from the database, so the
            // empty-state switch below is repeated here by hand.
            m_cLVStripes.Items.Remove(item);

            if (m_cLVStripes.Items.Count == 0 )
            {
                m_cLVStripes.View = System.Windows.Forms.View.List;
                m_lblNoStripes.Visible = true;
            }

            // Returns keyboard focus to the drawing window once the deletion is done.
            RensavikUtil.AcSetFocus();
		}
		//----------------------------------------------------------------------
		private void m_cLinkPedStrip_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			m_cParent.Opacity = 0;

			ArrayList cNames = new ArrayList();
			foreach(ListViewItem item in m_cLVPedStripes.Items)
			{
				cNames.Add(item.Text);
			}
			// Pedestrian strips use their own prefix and are checked only against the names
			// already in the pedestrian list.
			string strName = RensavikCommon.GetNewName("Ped_Strip", cNames);

			RensavikStrip cTemp = new RensavikStrip();
			cTemp.Name = strName;
			// New pedestrian strips start with a dash length of 0.60 and a width of 3 before the
			// dialog opens.
			cTemp.LenghtDash = 0.60m;
			cTemp.Width = 3;

			RensavikStripesPedDlg cStripDlg = new RensavikStripesPedDlg( ref cTemp);
            cStripDlg.Show(this);
            return;
		}
		//------------------------------------------------------------
		private void m_cLVPedStripes_DoubleClick(object sender, System.EventArgs e)
		{
			if ( m_cLVPedStripes.SelectedItems.Count == 0) 
				return;

			ListViewItem item = m_cLVPedStripes.SelectedItems[0];

			RensavikStrip cStrip = item.Tag as RensavikStrip;
            if (cStrip == null)
                return;

            m_cParent.Opacity = 0;
        
            // Edits the same strip object that sits in the row's Tag, passed by reference to the
            // pedestrian dialog.
            RensavikStripesPedDlg cStripDlg = new RensavikStripesPedDlg(ref cStrip);
            cStripDlg.Show(m_cParent);
            return;
		}
		//------------------------------------------------------------------------------------
		private void m_MnuPedItemElimina_Click(object sender, System.EventArgs e)
		{
            if (m_cLVPedStripes.SelectedItems.Count == 0)
                return;

            if (MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return;

            ListViewItem item = m_cLVPedStripes.SelectedItems[0];

            RensavikStrip cStrip = item.Tag as RensavikStrip;
            // Mirrors the highway delete but uses the STRIPESPED and STRIPESPEDPID xdata names.
            string  strLayer = cStrip.LayerName;

            if (cStrip.LayerId.IsValid && !cStrip.LayerId.IsErased)
            {
                RensavikLayerMngr cLayerMgr = new RensavikLayerMngr();
                cLayerMgr.Clear(strLayer);

                Program.LandDocument.Database.SetXData(cStrip.LayerId, "VIRTUAL", "STRIPESPED", "");
            }
            
            foreach(ObjectId id in cStrip.GetPolylinesId("STRIPESPEDPID"))
            {
                if (id.IsValid && !id.IsErased)
                    Program.LandDocument.Database.SetXData(id, "VIRTUAL", "STRIPESPEDPID", "");
            }
            
            // As in the highway delete, the row is removed locally and the empty-state view is
            // restored when none remain.
            m_cLVPedStripes.Items.Remove(item);

            if (m_cLVPedStripes.Items.Count == 0 )
            {
                m_cLVPedStripes.View = System.Windows.Forms.View.List;
                m_lblNostripesPed.Visible = true;
            }

            RensavikUtil.AcSetFocus();
		}
		//----------------------------------------------------------------------
		private void m_linkCreatePoly_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// se la superficie obiettivo non è stata settata impedisco la creazione
			if (Program.LandDocument.Database.IsTargetSurfaceDefine == false)
			{
				// The polyline can't be projected without a target surface, so the handler stops
				// before hiding the parent form.
				MessageBox.Show(RensavikCustomResource.msgErrorScenaNotDefine);
				return;
			}

            m_cParent.Opacity = 0;
            
            ObjectId[] cSelectedEnts;
            // The selection filter accepts POLYLINE and LWPOLYLINE; a return of 1 reports a wrong
            // selection, 2 ends quietly, and any other value goes on to projection.
            int nRet = RensavikPromptMng.SelectEntities(out cSelectedEnts, "POLYLINE,LWPOLYLINE", "\n" + RensavikCustomResource.msgSelPoly);
            if (nRet == 1)
            {
                MessageBox.Show(RensavikCustomResource.msgPoly2DSelNotCorrect);
                // Both early exits restore the parent form that was hidden above.
                m_cParent.Opacity = 100;
                return;
            }

            else if (nRet == 2)
            {
                m_cParent.Opacity = 100;
                return;
            }
            
            ArrayList cPointsList = new ArrayList();
            double dPolyLength = 0;
            // Each selected entity is projected on its own; a 2D Polyline and a Polyline3d give
            // their length and points through different helpers.
            foreach(ObjectId id in cSelectedEnts)
            {
                DBObject cDbObj;
                RensavikPromptMng.GetEntityById(id, out cDbObj);

                Polyline cPolyline = cDbObj as Polyline;
                if (cPolyline != null)
                {
                    dPolyLength = cPolyline.Length;
                    cPointsList = RensavikPromptMng.GetPointsFromPolyline(cPolyline);
                }

                Polyline3d cPolyline3d = cDbObj as Polyline3d;
                if (cPolyline3d != null)
                {
                    dPolyLength = cPolyline3d.Length;
                    RensavikPromptMng.GetPoints3DFromPolyline3D(cPolyline3d, out cPointsList);
                }

                // One new 3D polyline is created for each selected entity.
                this.CreateProjectionPoly(dPolyLength, cPointsList);
            }

            // Shows the parent form again after all selected entities are processed.
            m_cParent.Opacity = 100;
		}
        //--------------------------------------------------------------------
        private void CreateProjectionPoly(double nPolyLength, ArrayList cPoints3DList)
        {
            ArrayList cSplitPoints;
            // The step passed is one fifteenth of the total length; for a 300-unit polyline the
            // split step is 20.
            RensavikPromptMng.SplitPolyArray(nPolyLength / 15, cPoints3DList, true, out cSplitPoints);
            
			for (int i = 0; i < cSplitPoints.Count; i++)
            {
				Point3d p3DPoint = (Point3d)cSplitPoints[i];
				double dElevation = RensavikPromptMng.FindElevationFromSurfaces(p3DPoint);

                // Points whose surface elevation is not above RensavikCommon.MinElevation keep
                // their original Z; the others are lifted to the surface.
                if (dElevation > RensavikCommon.MinElevation)
				{
					// The offset comes from m_cNumHeight, with two decimals and a maximum of 1000;
					// a surface elevation of 102.50 with a height of 1.20 gives Z = 103.70.
					dElevation = dElevation + (double)m_cNumHeight.Value;

					cSplitPoints[i] = new Point3d(p3DPoint.X, p3DPoint.Y, dElevation);
				}
			}
			
			ArrayList Positions;
			// The adjusted points are converted to the helper's coordinate format, then a single
			// 3D polyline is created from them.
			RensavikPromptMng.ConvertPoints3DinXYZ(cSplitPoints, out Positions);
			RensavikPromptMng.Create3DPolyLine(Positions, "", false);
        }
	}
}
