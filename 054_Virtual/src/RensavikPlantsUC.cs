/*
 * A WinForms panel for an AutoCAD add-in that lists three kinds of plant objects read from the
 * drawing's database: forest regions, tree paths and free plant groups. LoadFrame stores the host
 * form and fills all three lists through LoadParameter. A link label creates an object with a
 * unique numbered name and opens a modeless dialog for it, a double-click opens the same dialog on
 * the row's own object, and a context-menu item deletes the selected row. While a region or path
 * dialog is open, the host form is made fully transparent and a flag blocks a second dialog of
 * that kind. The dialog is expected to call FormChildClosed, which restores the host, rebuilds
 * every list from the database and clears the flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;

namespace Virtual
{
    public class RensavikPlantsUC : UserControl
    {
        /// <summary>
        /// True from the moment a forest dialog is shown until FormChildClosed receives "REGION";
        /// while it is set, the new-region link and the region double-click do nothing.
        /// </summary>
        private bool            m_bFormRegionState;
        /// <summary>
        /// Blocks a second path dialog in the same way; FormChildClosed clears it for both "PATH"
        /// and "REGIONFREE".
        /// </summary>
        private bool            m_bFormPathState; 

        /// <summary>
        /// Kept so that FormChildClosed can dispose the dialog once it reports "REGION".
        /// </summary>
        private RensavikPlantsForestDlg  m_cForestDlg;
        /// <summary>
        /// Kept so that FormChildClosed can dispose the dialog once it reports "PATH".
        /// </summary>
        private RensavikPlantsPathDlg    m_cPathDlg;
        
        /// <summary>
        /// The row whose tagged object was last handed to an edit dialog; it is set by
        /// ModifyRegion, ModifyPath and the plants double-click.
        /// </summary>
        private ListViewItem        m_cSelItem; 

        #region PlantsGroup

        /// <summary>
        /// Filled by SelectTree and read by InsertTree, so SelectTree has to succeed before
        /// InsertTree runs.
        /// </summary>
        RensavikTreeItem                 m_cTreeObj;

        #endregion
         
        /// <summary>
        /// The components container owns the three context menus created in InitializeComponent, so
        /// disposing it releases them along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Control texts, positions and images come from the resource file through ApplyResources.
        /// Each list gets its own context menu for deletion and a DoubleClick handler for editing,
        /// and MultiSelect is off, so SelectedItems[0] is the only selected row.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikPlantsUC));
            this.m_cLVRegions = new System.Windows.Forms.ListView();
            this.m_cColName = new System.Windows.Forms.ColumnHeader();
            this.colArea = new System.Windows.Forms.ColumnHeader();
            this.m_MenuForest = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_MnuItemElimina = new System.Windows.Forms.ToolStripMenuItem();
            this.label2 = new System.Windows.Forms.Label();
            this.m_cLinkInsertRegion = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.m_cLVPaths = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.m_MenuPath = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_MenuPathElimina = new System.Windows.Forms.ToolStripMenuItem();
            this.m_lblPercorsi = new System.Windows.Forms.Label();
            this.m_LinkNuovoPerc = new System.Windows.Forms.LinkLabel();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.m_lblDesc = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_lblNoPathCreate = new System.Windows.Forms.Label();
            this.m_lblNoForest = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.m_linkNewPlantsGroup = new System.Windows.Forms.LinkLabel();
            this.m_MenuPlants = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_cMnuItemDelPlants = new System.Windows.Forms.ToolStripMenuItem();
            this.m_cLVPlants = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.m_lblNoPlants = new System.Windows.Forms.Label();
            this.m_MenuForest.SuspendLayout();
            this.m_MenuPath.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.m_MenuPlants.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_cLVRegions
            // 
            this.m_cLVRegions.BackColor = System.Drawing.Color.White;
            this.m_cLVRegions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_cColName,
            this.colArea});
            this.m_cLVRegions.ContextMenuStrip = this.m_MenuForest;
            resources.ApplyResources(this.m_cLVRegions, "m_cLVRegions");
            this.m_cLVRegions.FullRowSelect = true;
            this.m_cLVRegions.GridLines = true;
            this.m_cLVRegions.MultiSelect = false;
            this.m_cLVRegions.Name = "m_cLVRegions";
            this.m_cLVRegions.ShowGroups = false;
            this.m_cLVRegions.UseCompatibleStateImageBehavior = false;
            this.m_cLVRegions.View = System.Windows.Forms.View.Details;
            this.m_cLVRegions.DoubleClick += new System.EventHandler(this.m_cLVRegions_DoubleClick);
            // 
            // m_cColName
            // 
            resources.ApplyResources(this.m_cColName, "m_cColName");
            // 
            // colArea
            // 
            resources.ApplyResources(this.colArea, "colArea");
            // 
            // m_MenuForest
            // 
            this.m_MenuForest.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MnuItemElimina});
            this.m_MenuForest.Name = "m_MenuForest";
            resources.ApplyResources(this.m_MenuForest, "m_MenuForest");
            // 
            // m_MnuItemElimina
            // 
            this.m_MnuItemElimina.Name = "m_MnuItemElimina";
            resources.ApplyResources(this.m_MnuItemElimina, "m_MnuItemElimina");
            this.m_MnuItemElimina.Click += new System.EventHandler(this.m_MnuItemElimina_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // m_cLinkInsertRegion
            // 
            this.m_cLinkInsertRegion.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_cLinkInsertRegion, "m_cLinkInsertRegion");
            this.m_cLinkInsertRegion.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_cLinkInsertRegion.Name = "m_cLinkInsertRegion";
            this.m_cLinkInsertRegion.TabStop = true;
            this.m_cLinkInsertRegion.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_cLinkInsertRegion_LinkClicked);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // m_cLVPaths
            // 
            this.m_cLVPaths.BackColor = System.Drawing.Color.White;
            this.m_cLVPaths.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.m_cLVPaths.ContextMenuStrip = this.m_MenuPath;
            resources.ApplyResources(this.m_cLVPaths, "m_cLVPaths");
            this.m_cLVPaths.FullRowSelect = true;
            this.m_cLVPaths.GridLines = true;
            this.m_cLVPaths.MultiSelect = false;
            this.m_cLVPaths.Name = "m_cLVPaths";
            this.m_cLVPaths.ShowGroups = false;
            this.m_cLVPaths.UseCompatibleStateImageBehavior = false;
            this.m_cLVPaths.View = System.Windows.Forms.View.Details;
            this.m_cLVPaths.DoubleClick += new System.EventHandler(this.m_cLVPaths_DoubleClick);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // m_MenuPath
            // 
            this.m_MenuPath.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MenuPathElimina});
            this.m_MenuPath.Name = "m_MenuForest";
            resources.ApplyResources(this.m_MenuPath, "m_MenuPath");
            // 
            // m_MenuPathElimina
            // 
            this.m_MenuPathElimina.Name = "m_MenuPathElimina";
            resources.ApplyResources(this.m_MenuPathElimina, "m_MenuPathElimina");
            this.m_MenuPathElimina.Click += new System.EventHandler(this.m_MenuPathElimina_Click);
            // 
            // m_lblPercorsi
            // 
            resources.ApplyResources(this.m_lblPercorsi, "m_lblPercorsi");
            this.m_lblPercorsi.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblPercorsi.Name = "m_lblPercorsi";
            // 
            // m_LinkNuovoPerc
            // 
            this.m_LinkNuovoPerc.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_LinkNuovoPerc, "m_LinkNuovoPerc");
            this.m_LinkNuovoPerc.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkNuovoPerc.Name = "m_LinkNuovoPerc";
            this.m_LinkNuovoPerc.TabStop = true;
            this.m_LinkNuovoPerc.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkNuovoPerc_LinkClicked);
            // 
            // pictureBox3
            // 
            this.pictureBox3.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox5
            // 
            this.pictureBox5.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            // 
            // m_lblDesc
            // 
            resources.ApplyResources(this.m_lblDesc, "m_lblDesc");
            this.m_lblDesc.Name = "m_lblDesc";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // m_lblNoPathCreate
            // 
            resources.ApplyResources(this.m_lblNoPathCreate, "m_lblNoPathCreate");
            this.m_lblNoPathCreate.Name = "m_lblNoPathCreate";
            // 
            // m_lblNoForest
            // 
            resources.ApplyResources(this.m_lblNoForest, "m_lblNoForest");
            this.m_lblNoForest.Name = "m_lblNoForest";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.DimGray;
            this.label6.Name = "label6";
            // 
            // m_linkNewPlantsGroup
            // 
            this.m_linkNewPlantsGroup.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_linkNewPlantsGroup, "m_linkNewPlantsGroup");
            this.m_linkNewPlantsGroup.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkNewPlantsGroup.Name = "m_linkNewPlantsGroup";
            this.m_linkNewPlantsGroup.TabStop = true;
            this.m_linkNewPlantsGroup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkNewPlantsGroup_LinkClicked);
            // 
            // m_MenuPlants
            // 
            this.m_MenuPlants.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_cMnuItemDelPlants});
            this.m_MenuPlants.Name = "m_MenuForest";
            resources.ApplyResources(this.m_MenuPlants, "m_MenuPlants");
            // 
            // m_cMnuItemDelPlants
            // 
            this.m_cMnuItemDelPlants.Name = "m_cMnuItemDelPlants";
            resources.ApplyResources(this.m_cMnuItemDelPlants, "m_cMnuItemDelPlants");
            this.m_cMnuItemDelPlants.Click += new System.EventHandler(this.m_cMnuItemDelPlants_Click);
            // 
            // m_cLVPlants
            // 
            this.m_cLVPlants.BackColor = System.Drawing.Color.White;
            this.m_cLVPlants.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4});
            this.m_cLVPlants.ContextMenuStrip = this.m_MenuPlants;
            resources.ApplyResources(this.m_cLVPlants, "m_cLVPlants");
            this.m_cLVPlants.FullRowSelect = true;
            this.m_cLVPlants.GridLines = true;
            this.m_cLVPlants.MultiSelect = false;
            this.m_cLVPlants.Name = "m_cLVPlants";
            this.m_cLVPlants.ShowGroups = false;
            this.m_cLVPlants.UseCompatibleStateImageBehavior = false;
            this.m_cLVPlants.View = System.Windows.Forms.View.Details;
            this.m_cLVPlants.DoubleClick += new System.EventHandler(this.m_cLVPlants_DoubleClick);
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // m_lblNoPlants
            // 
            resources.ApplyResources(this.m_lblNoPlants, "m_lblNoPlants");
            this.m_lblNoPlants.Name = "m_lblNoPlants";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_lblNoPlants);
            this.Controls.Add(this.m_cLVPlants);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.m_linkNewPlantsGroup);
            this.Controls.Add(this.m_lblNoForest);
            this.Controls.Add(this.m_lblDesc);
            this.Controls.Add(this.pictureBox5);
            this.Controls.Add(this.m_lblNoPathCreate);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.m_cLVPaths);
            this.Controls.Add(this.m_cLVRegions);
            this.Controls.Add(this.m_lblPercorsi);
            this.Controls.Add(this.m_LinkNuovoPerc);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_cLinkInsertRegion);
            this.Controls.Add(this.label1);
            this.Name = "RensavikPlantsUC";
            this.m_MenuForest.ResumeLayout(false);
            this.m_MenuPath.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.m_MenuPlants.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The host form, set by LoadFrame. It is hidden with Opacity 0 while a child dialog is
        /// open and shown again in FormChildClosed; several methods dereference it without a null
        /// check.
        /// </summary>
        private Form        m_cFormParent;

        private System.ComponentModel.IContainer components;
        private Label label1;
        private LinkLabel m_cLinkInsertRegion;
        private ListView m_cLVRegions;
        private ColumnHeader m_cColName;
        private ColumnHeader colArea;
        private Label label2;
        private ContextMenuStrip m_MenuForest;
        private ToolStripMenuItem m_MnuItemElimina;
        private ListView m_cLVPaths;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private Label m_lblPercorsi;
        private LinkLabel m_LinkNuovoPerc;
        private ContextMenuStrip m_MenuPath;
        private ToolStripMenuItem m_MenuPathElimina;
        private PictureBox pictureBox3;
        private PictureBox pictureBox5;
        private Label m_lblDesc;
        private Panel panel1;
        private Label m_lblNoPathCreate;
        private Label m_lblNoForest;
        private PictureBox pictureBox1;
        private Label label6;
        private LinkLabel m_linkNewPlantsGroup;
        private ContextMenuStrip m_MenuPlants;
        private ToolStripMenuItem m_cMnuItemDelPlants;
        private ListView m_cLVPlants;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private Label m_lblNoPlants;

        /// <summary>
        /// The lists stay empty until LoadFrame is called.
        /// </summary>
        public RensavikPlantsUC()
        {
            InitializeComponent();
        }

        #region Public method

        /// <summary>
        /// The parent has to be stored first, because the handlers reached from the lists use it to
        /// hide and restore the host.
        /// </summary>
        public void LoadFrame(Form cFormParent)
        {
            m_cFormParent = cFormParent;

            LoadParameter(true);
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Every row's Tag is a RensavikRegion set in LoadParameter, and the cast relies on that. The
        /// match is exact and case-sensitive.
        /// </summary>
        private bool ExistRegion(string csName)
        {
            int iCnt = m_cLVRegions.Items.Count;

            foreach (ListViewItem cLiem in m_cLVRegions.Items)
            {
                RensavikRegion cRegion = cLiem.Tag as RensavikRegion;
                if (cRegion.Name == csName)
                {
                    return (true);
                }
            }
            return (false);
        }

        /// <summary>
        /// Same rule as ExistRegion, for RensavikPathTree rows of the path list.
        /// </summary>
        private bool ExistPath(string csName)
        {
            int iCnt = m_cLVPaths.Items.Count;

            foreach (ListViewItem cLiem in m_cLVPaths.Items)
            {
                RensavikPathTree cPath = cLiem.Tag as RensavikPathTree;
                if (cPath.Name == csName)
                {
                    return (true);
                }
            }
            return (false);
        }

        /// <summary>
        /// The three regions of this method follow one pattern: clear the list, load from the
        /// database, add one row per object with the object in Tag, then choose the view. A failed
        /// load is treated like an empty result: List view with the matching "none" label shown;
        /// otherwise Details view with the label hidden. The bFirst argument does not change what
        /// runs.
        /// </summary>
        private void LoadParameter(bool bFirst)
        {
            #region Coniferous Forest

            m_cLVRegions.Items.Clear();

            List<RensavikRegion> clsRegionList;
            // LoadRegionsFromDb returning false skips the whole fill, so the list stays cleared.
            bool bLoad = Program.LandDocument.Database.LoadRegionsFromDb(out clsRegionList);
            if (bLoad)
            {
                foreach (RensavikRegion cRensavikRegion in clsRegionList)
                {
                    ListViewItem cLvItem;

                    cLvItem = m_cLVRegions.Items.Add(cRensavikRegion.Name);
                    
                    DBObject clsObj;
                    // The row is already added before this lookup, so a region whose entity is not
                    // a Polyline still gets a row, but without an area cell.
                    RensavikPromptMng.GetEntityById(cRensavikRegion.GetEntityId(), out clsObj);
                    Polyline cPolyline = clsObj as Polyline;
                    
                    if (cPolyline != null)
                    {
                        // The area is rounded to whole units, so an area of 1234.6 shows as
                        // "1235".
                        cLvItem.SubItems.Add(Math.Round(cPolyline.Area, 0).ToString()); 
                    }
                    
                    cLvItem.Tag = cRensavikRegion;
                }

                if (clsRegionList.Count == 0)
                {
                    m_cLVRegions.View       = View.List;
                    m_lblNoForest.Visible   = true;
                }
                else
                {
                    m_cLVRegions.View       = View.Details;
                    m_lblNoForest.Visible   = false;
                }
            }
            else
            {
                m_cLVRegions.View           = View.List;
                m_lblNoForest.Visible       = true;
            }
            #endregion

            #region Plants Path

            m_cLVPaths.Items.Clear();

            List<RensavikPathTree> clsPathList;
            // bLoad is reused here and again inside the loop; the reassignment at the polyline
            // lookup cannot change this if/else, which has already been chosen.
            bLoad = Program.LandDocument.Database.LoadPlantsPathsFromDb(out clsPathList);
            if (bLoad)
            {
                foreach (RensavikPathTree cRensavikPath in clsPathList)
                {
                    ListViewItem cLvItem;

                    cLvItem = m_cLVPaths.Items.Add(cRensavikPath.Name);

                    cLvItem.Tag = cRensavikPath;

                    Polyline cPolyline;
                    // Only when the polyline is found does the row get its length cell; otherwise
                    // it shows the name only.
                    bLoad = RensavikPromptMng.GetPolylineFromId(cRensavikPath.GetEntityId(), out cPolyline);
                    if (bLoad)
                    {
                        // The length is rounded to two decimals, so 12.3456 shows as "12.35" in
                        // the current culture's format.
                        cLvItem.SubItems.Add(Math.Round(cPolyline.Length, 2).ToString());
                    }
                }

                if (clsPathList.Count == 0)
                {
                    m_cLVPaths.View                 = View.List;
                    m_lblNoPathCreate.Visible       = true;
                }
                else
                {
                    m_cLVPaths.View                 = View.Details;
                    m_lblNoPathCreate.Visible       = false;
                }
            }
            else
            {
                m_cLVPaths.View                     = View.List;
                m_lblNoPathCreate.Visible           = true;
            }
            #endregion

            #region Plants Object Free

            m_cLVPlants.Items.Clear();

            List<RensavikTreeItem> clsPlantsList;
            // Free plant groups keep their file name in the second column; no drawing entity is
            // looked up for them.
            bLoad = Program.LandDocument.Database.LoadRegionsFreeFromDb(out clsPlantsList);
            if (bLoad)
            {
                foreach (RensavikTreeItem cRensavikTreeFree in clsPlantsList)
                {
                    ListViewItem cLvItem;

                    cLvItem = m_cLVPlants.Items.Add(cRensavikTreeFree.Name);

                    cLvItem.Tag = cRensavikTreeFree;

                    cLvItem.SubItems.Add(cRensavikTreeFree.FileName);
                }

                if (clsPlantsList.Count == 0)
                {
                    m_cLVPlants.View                = View.List;
                    m_lblNoPlants.Visible           = true;
                }
                else
                {
                    m_cLVPlants.View                = View.Details;
                    m_lblNoPlants.Visible           = false;
                }
            }
            else
            {
                m_cLVPlants.View                    = View.List;
                m_lblNoPlants.Visible               = true;
            }
            #endregion
        }

        private void m_cLinkInsertRegion_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The flag stays set until FormChildClosed("REGION"), which keeps a single forest
            // dialog and a single m_cForestDlg reference.
            if (m_bFormRegionState)
            {
                return;
            }

            RensavikRegion     cRensavikRegion = new RensavikRegion();

            // The counter starts at the row count and moves up until the name is unused. For
            // example, with three rows named L 1, L 2 and L 4, it tries L 4, finds it taken, and
            // settles on L 5.
            int iRegionCnt = m_cLVRegions.Items.Count;
            do
            {
                ++iRegionCnt;
            } while (ExistRegion(RensavikCustomResource.lblForest + " " + iRegionCnt.ToString()));

            cRensavikRegion.Name = RensavikCustomResource.lblForest + " " + iRegionCnt.ToString();

            if (m_cFormParent != null)
            {
                m_cFormParent.Opacity = 0;
            }
             
            // The flag is set before Show so that any click arriving while the dialog opens is
            // rejected by the guard above.
            m_bFormRegionState = true;

            // The new region is not added to the list here; it only appears after the dialog
            // closes and FormChildClosed reloads the lists from the database.
            m_cForestDlg = new RensavikPlantsForestDlg(ref cRensavikRegion);
            m_cForestDlg.Show(this);

            RensavikUtil.AcSetFocus();
        }

        private void m_cLVRegions_DoubleClick(object sender, EventArgs e)
        {
            ModifyRegion();
        }

        /// <summary>
        /// Opens the forest dialog on the selected row's own RensavikRegion, so edits act on the listed
        /// object. This method uses m_cFormParent without a null check, so LoadFrame must have run.
        /// </summary>
        private void ModifyRegion()
        {
            if (m_bFormRegionState)
            {
                return;
            }

            if (m_cLVRegions.SelectedItems.Count == 0)
            {
                return;
            }

            // The wait cursor is set on the host form, not on this control.
            m_cFormParent.Cursor        = Cursors.WaitCursor;
            m_cSelItem                  = m_cLVRegions.SelectedItems[0];
            // A direct cast, so a row whose Tag is not a RensavikRegion throws here instead of
            // passing null on.
            RensavikRegion     cRensavikRegion      = (RensavikRegion)m_cSelItem.Tag;
            
            m_bFormRegionState          = true;
            m_cFormParent.Opacity       = 0;
            m_cForestDlg                = new RensavikPlantsForestDlg(ref cRensavikRegion);
            m_cForestDlg.Show(this);
        }

        /// <summary>
        /// The dialogs opened here call this method, passing "REGION", "PATH" or "REGIONFREE". The
        /// match is exact and case-sensitive, so any other string only restores the host form and
        /// reloads the lists.
        /// </summary>
        public void FormChildClosed(string csFormName)
        {
            m_cFormParent.Opacity       = 100;

            // All three lists are rebuilt, whichever dialog closed, so edits and new objects saved
            // to the database appear before the flags are released.
            LoadParameter(false);
            
            if (csFormName == "REGION")
            {
                m_bFormRegionState      = false;
                m_cForestDlg.Dispose();
                m_cForestDlg            = null;
            }
            else if(csFormName == "PATH")
            {
                m_bFormPathState        = false;
                m_cPathDlg.Dispose();
                m_cPathDlg              = null;
            }
            else if (csFormName == "REGIONFREE")
            {
                // Group dialogs are not stored in a field, so for this name there is nothing to
                // dispose and only the flag is changed.
                m_bFormPathState        = false;
            }
        }

        /// <summary>
        /// Deletion runs only after the user answers Yes. It detaches the region in the drawing in
        /// two guarded steps and then removes the row directly, without reloading from the
        /// database.
        /// </summary>
        private void m_MnuItemElimina_Click(object sender, EventArgs e)
        {
            if (m_cLVRegions.SelectedItems.Count == 0)
            {
                return;
            }

            DialogResult cRes = MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, "", 
                                MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (cRes == DialogResult.No)
            {
                return;
            }
            
            ListViewItem cLstItem  = m_cLVRegions.SelectedItems[0];

            RensavikRegion cRensavikRegion = cLstItem.Tag as RensavikRegion;

            // The layer step is skipped when the layer id is null or already erased. Otherwise the
            // layer name goes to RensavikLayerMngr.Clear and the layer's "REGION" XData under the
            // "VIRTUAL" application is set to an empty string.
            if (cRensavikRegion.LayerId.IsValid && !cRensavikRegion.LayerId.IsErased)
            {
                string                   csLayerName;
                RensavikLayerMngr             cRensavikLayerMngr;

                csLayerName = cRensavikRegion.LayerName;
                cRensavikLayerMngr = new RensavikLayerMngr();

                cRensavikLayerMngr.Clear(csLayerName);
                Program.LandDocument.Database.SetXData(cRensavikRegion.LayerId, "VIRTUAL", "REGION", "");
            }

            ObjectId LossId = cRensavikRegion.GetEntityId();
            // The region's own entity gets its "REGIONPID" XData blanked only if its id is valid
            // and not erased.
            if (LossId.IsValid)
            {
                if (!cRensavikRegion.GetEntityId().IsErased)
                {
                    Program.LandDocument.Database.SetXData(cRensavikRegion.GetEntityId(), "VIRTUAL", "REGIONPID", "");
                }
            }

            // If this was the last row, the list switches to the same empty state that
            // LoadParameter uses.
            m_cLVRegions.Items.Remove(cLstItem);
            if (m_cLVRegions.Items.Count == 0)
            {
                m_cLVRegions.View = View.List;
                m_lblNoForest.Visible = true;
            }

            RensavikUtil.AcSetFocus();

        }

        /// <summary>
        /// Mirrors the new-region link for paths: a unique numbered name is built from lblPath, the
        /// path flag is set, and a modeless path dialog opens on a new RensavikPathTree.
        /// </summary>
        private void m_LinkNuovoPerc_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (m_bFormPathState)
            {
                return;
            }

            RensavikPathTree     cRensavikPath = new RensavikPathTree();

            int iPathCnt = m_cLVPaths.Items.Count;
            do
            {
                // Same search as for regions; for example, two rows named P 1 and P 3 give P 3 on
                // the first try, which is taken, so the result is P 4.
                ++iPathCnt;
            } while (ExistPath(RensavikCustomResource.lblPath + " " + iPathCnt.ToString()));

            cRensavikPath.Name = RensavikCustomResource.lblPath + " " + iPathCnt.ToString();

            if (m_cFormParent != null)
            {
                m_cFormParent.Opacity = 0;
            }
            
            m_bFormPathState = true;
            
            // As with regions, the path reaches the list only through the reload in
            // FormChildClosed("PATH").
            m_cPathDlg = new RensavikPlantsPathDlg(ref cRensavikPath);
            m_cPathDlg.Show(this);

            RensavikUtil.AcSetFocus();
        }

        private void m_cLVPaths_DoubleClick(object sender, EventArgs e)
        {
            ModifyPath();
        }

        /// <summary>
        /// Opens the path dialog on the selected row's RensavikPathTree. It is guarded by the path flag,
        /// like ModifyRegion.
        /// </summary>
        private void ModifyPath()
        {
            if (m_bFormPathState)
            {
                return;
            }

            if (m_cLVPaths.SelectedItems.Count == 0)
            {
                return;
            }

            m_cSelItem                      = m_cLVPaths.SelectedItems[0];
            RensavikPathTree     cRensavikPath          = (RensavikPathTree)m_cSelItem.Tag;

            m_bFormPathState                = true;
            // Unlike the new-path link, this line has no null check on the host form.
            m_cFormParent.Opacity           = 0;
            m_cPathDlg                      = new RensavikPlantsPathDlg(ref cRensavikPath);
            m_cPathDlg.Show(this);
        }

        /// <summary>
        /// A modal tree dialog fills a fresh RensavikTreeItem. Cancel returns false and leaves
        /// m_cTreeObj as it was; any other result stores the item for InsertTree.
        /// </summary>
        private bool SelectTree()
        {
            RensavikTreeItem     cRensavikTreeFree      = new RensavikTreeItem();
            RensavikTreeDlg      cRensavikTreeForm      = new RensavikTreeDlg(cRensavikTreeFree, false);

            DialogResult cRes = cRensavikTreeForm.ShowDialog(this);
            if (cRes == DialogResult.Cancel)
            {
                return (false);
            }

            m_cTreeObj = cRensavikTreeFree;

            return true;
        }

        /// <summary>
        /// Asks for an insertion point, makes sure the target layer exists, inserts the tree block
        /// from the file at RensavikCommon.TreePathName, and tags the new block with XData from
        /// m_cTreeObj. It returns false at the first step that fails and true once the insertion
        /// step has run.
        /// </summary>
        private bool InsertTree()
        {
            //Starting point for placing the selected tree
            Point3d     ptMiddle;
            int iRes;
            // SelectPoint signals failure or cancel with a positive result; zero or below goes on
            // to insertion.
            iRes = RensavikPromptMng.SelectPoint(out ptMiddle, "\n" + RensavikCustomResource.msgSelectPoint);
            if (iRes > 0)
            {
                return false;
            }

            ObjectId        LidFree;            
            string          csLayerName;
            RensavikLayerMngr    cRensavikLayerMngr;

            csLayerName     = "RENSAVIK-FRT-REGIONFREE";
            cRensavikLayerMngr   = new RensavikLayerMngr();

            // The layer is requested with RGB colour 0, 128, 0; if Create returns false, the user
            // sees a message naming the layer and nothing is inserted.
            if (cRensavikLayerMngr.Create(csLayerName, true, Color.FromRgb(0, 128, 0), false, out LidFree) == false)
            {
                System.Windows.Forms.MessageBox.Show(RensavikCustomResource.msgLayerNotCreate + csLayerName);
                return false;
            }

            string      csBlkFileName;
            csBlkFileName = RensavikCommon.TreePathName;
            // A missing block file is reported twice, in a message box and on the AutoCAD command
            // line, before returning false.
            if (!System.IO.File.Exists(csBlkFileName) == true)
            {
                MessageBox.Show(string.Format(RensavikCustomResource.msgFileNotExist, csBlkFileName));

                Editor cEdit = Program.LandDocument.ActiveEditor;
                cEdit.WriteMessage(string.Format(RensavikCustomResource.msgFileNotExist, csBlkFileName));
                return false;
            }

            ObjectId        PidTreeFree;
            RensavikBlocksMng    cRensavikBlkMngr = new RensavikBlocksMng();
            cRensavikBlkMngr.InsertBlk(ptMiddle, RensavikCommon.TreesBlockName, csBlkFileName, csLayerName, out PidTreeFree);

            // The XData is written only when InsertBlk returned a real id; a null id still makes
            // the method return true.
            if (PidTreeFree != ObjectId.Null)
            {
                string      csValueXdata;
                csValueXdata = m_cTreeObj.m_csPathName;
                // Three "VIRTUAL" XData entries on the block carry the tree's path name, folder
                // name and file name.
                Program.LandDocument.Database.SetXData(PidTreeFree, "VIRTUAL", "BLOCKTREE", csValueXdata);
                Program.LandDocument.Database.SetXData(PidTreeFree, "VIRTUAL", "BLOCKTREEF", m_cTreeObj.FolderName);
                Program.LandDocument.Database.SetXData(PidTreeFree, "VIRTUAL", "BLOCKTREEFN", m_cTreeObj.FileName);
            }

            return true;
        }

        /// <summary>
        /// The same confirm-then-detach flow as region deletion, using the "TREEPATH" XData on the
        /// layer and "TREEPATHPID" on the path entity.
        /// </summary>
        private void m_MenuPathElimina_Click(object sender, EventArgs e)
        {
            if (m_cLVPaths.SelectedItems.Count == 0)
            {
                return;
            }

            DialogResult cRes = MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, "",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (cRes == DialogResult.No)
            {
                return;
            }

            ListViewItem cLstItem = m_cLVPaths.SelectedItems[0];

            RensavikPathTree cRensavikPath = cLstItem.Tag as RensavikPathTree;

            // Skipped for a null or erased layer id, like the region case.
            if (cRensavikPath.LayerId.IsValid && !cRensavikPath.LayerId.IsErased)
            {
                string                   csLayerName;
                RensavikLayerMngr             cRensavikLayerMngr;

                csLayerName = cRensavikPath.LayerName;
                cRensavikLayerMngr = new RensavikLayerMngr();

                cRensavikLayerMngr.Clear(csLayerName);
                Program.LandDocument.Database.SetXData(cRensavikPath.LayerId, "VIRTUAL", "TREEPATH", "");
            }

            ObjectId LossId = cRensavikPath.GetEntityId();
            if (LossId.IsValid)
            {
                if (!cRensavikPath.GetEntityId().IsErased)
                {
                    Program.LandDocument.Database.SetXData(cRensavikPath.GetEntityId(), "VIRTUAL", "TREEPATHPID", "");
                }
            }

            // The row is removed locally; the list becomes empty-state if no paths remain.
            m_cLVPaths.Items.Remove(cLstItem);
            if (m_cLVPaths.Items.Count == 0)
            {
                m_cLVPaths.View = View.List;
                m_lblNoPathCreate.Visible = true;
            }

            RensavikUtil.AcSetFocus();
        }

        /// <summary>
        /// Unlike the region and path links, there is no open-dialog flag here, so each click opens
        /// another group dialog.
        /// </summary>
        private void m_linkNewPlantsGroup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            RensavikTreeItem     cRensavikPlantsGroup     = new RensavikTreeItem();

            int iCntGroup = m_cLVPlants.Items.Count;
            do
            {
                // The base name is the literal "Plants Group" rather than a resource string. For
                // example, with one row named "Plants Group 2", the search tries 2, which is
                // taken, and uses "Plants Group 3".
                ++iCntGroup;
            } while (ExistPlantsGroup("Plants Group " + iCntGroup.ToString()));

            cRensavikPlantsGroup.Name = "Plants Group " + iCntGroup.ToString();

            if (m_cFormParent != null)
            {
                m_cFormParent.Opacity       = 0;
            }

            // The dialog is held only in this local, so FormChildClosed("REGIONFREE") has no
            // reference to dispose.
            RensavikPlantsGroupDlg       cRensavikPlantsDlg = new RensavikPlantsGroupDlg(ref cRensavikPlantsGroup);
            cRensavikPlantsDlg.Show(this);

            RensavikUtil.AcSetFocus();
        }

        /// <summary>
        /// Each row's Tag is a RensavikTreeItem set in LoadParameter.
        /// </summary>
        private bool ExistPlantsGroup(string csName)
        {
            foreach (ListViewItem cLiem in m_cLVPlants.Items)
            {
                RensavikTreeItem cPath = cLiem.Tag as RensavikTreeItem;
                if (cPath.Name == csName)
                {
                    return (true);
                }
            }
            return (false);
        }

        /// <summary>
        /// Opens the group dialog on the selected row's RensavikTreeItem. There is no open-dialog check,
        /// so several group dialogs can be shown.
        /// </summary>
        private void m_cLVPlants_DoubleClick(object sender, EventArgs e)
        {
            if (m_cLVPlants.SelectedItems.Count == 0)
            {
                return;
            }

            m_cSelItem = m_cLVPlants.SelectedItems[0];
            RensavikTreeItem cRensavikTreeFree = (RensavikTreeItem)m_cSelItem.Tag;
            
            // The host form is dereferenced without a null check here, unlike the new-group link.
            m_cFormParent.Opacity = 0;

            RensavikPlantsGroupDlg       cRensavikPlantsDlg = new RensavikPlantsGroupDlg(ref cRensavikTreeFree);
            cRensavikPlantsDlg.Show(this);
        }

        /// <summary>
        /// Deleting a plant group touches only its layer: the layer goes to Clear and its
        /// "REGIONFREE" XData is blanked. There is no entity id step as in region and path
        /// deletion.
        /// </summary>
        private void m_cMnuItemDelPlants_Click(object sender, EventArgs e)
        {
            if (m_cLVPlants.SelectedItems.Count == 0)
            {
                return;
            }

            DialogResult cRes = MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, "",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (cRes == DialogResult.No)
            {
                return;
            }

            ListViewItem cLstItem = m_cLVPlants.SelectedItems[0];

            RensavikTreeItem cRensavikPlantsGroup = cLstItem.Tag as RensavikTreeItem;

            // A null or erased layer id skips the drawing changes, but the row is still removed
            // below.
            if (cRensavikPlantsGroup.LayerId.IsValid && !cRensavikPlantsGroup.LayerId.IsErased)
            {
                string                   csLayerName;
                RensavikLayerMngr             cRensavikLayerMngr;

                csLayerName = cRensavikPlantsGroup.LayerName;
                cRensavikLayerMngr = new RensavikLayerMngr();

                cRensavikLayerMngr.Clear(csLayerName);
                Program.LandDocument.Database.SetXData(cRensavikPlantsGroup.LayerId, "VIRTUAL", "REGIONFREE", "");
            }

            // Removing the last row switches the list to List view and shows the no-plants label.
            m_cLVPlants.Items.Remove(cLstItem);
            if (m_cLVPlants.Items.Count == 0)
            {
                m_cLVPlants.View        = View.List;
                m_lblNoPlants.Visible   = true;
            }

            RensavikUtil.AcSetFocus();
        }

        #endregion
    }
}
