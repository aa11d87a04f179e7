/*
 * Shows two lists read from the land document's database, blocks groups and block paths, both held
 * as RensavikBlocksGroup objects stored in each row's Tag. LoadFrame keeps the hosting form and
 * fills both lists through LoadParameter. A link opens a dialog for a new item with a generated
 * unique name, a double-click opens a dialog for the selected item, and the context menu's delete
 * clears the item's linked layer and XData before removing its row. Before any dialog opens, the
 * host form is made fully transparent. When a list is empty, it switches to List view and shows
 * its "no items" label.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


using acAp = Autodesk.AutoCAD.ApplicationServices.Application;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using acBlMgd = Autodesk.AutoCAD.BoundaryRepresentation;
using acCol = Autodesk.AutoCAD.Colors;
using acDb = Autodesk.AutoCAD.DatabaseServices;
using acDbMgd = Autodesk.AutoCAD.DatabaseServices;
using acrx = Autodesk.AutoCAD.Runtime;
using acGeo = Autodesk.AutoCAD.Geometry;
using acColor = Autodesk.AutoCAD.Colors.Color;
using acEd = Autodesk.AutoCAD.EditorInput;

using acBrMgd = Autodesk.AutoCAD.BoundaryRepresentation;
using acGiMgd = Autodesk.AutoCAD.GraphicsInterface;
using acGrMgd = Autodesk.AutoCAD.GraphicsSystem;
using acIntAp = Autodesk.AutoCAD.Interop;

using acGeomAp = Autodesk.AutoCAD.Geometry;

namespace Virtual
{
    public class RensavikBlocksUC : System.Windows.Forms.UserControl
    {
        #region Variabili Globali
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Label m_lblPercorsi;
        private System.Windows.Forms.LinkLabel m_LinkNewGroup;
        private System.Windows.Forms.ListView m_cLVBlocksPath;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Label m_lblDesc;
        private System.Windows.Forms.Label m_lblNoPaths;
        /// <summary>
        /// Host form passed to LoadFrame and set to Opacity 0 before each dialog opens; it stays
        /// null until LoadFrame runs.
        /// </summary>
        private Form m_cFormParent;
        private ContextMenuStrip m_MenuPath;
        private ToolStripMenuItem m_MenuPathElimina;
        private System.Windows.Forms.Label m_lblNoGroups;
        private System.Windows.Forms.ListView m_LVBlocksGroup;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.LinkLabel m_linkBlGroupNew;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private ContextMenuStrip m_MenuGroup;
        private ToolStripMenuItem m_MenuGroupElimina;

        #endregion

        #region Inizializzazione
        /// <summary>
        /// components owns the two context menus, so disposing it releases them along with the
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, sizes and positions come from the resource file through ApplyResources; the code
        /// itself sets colours, the Details view with single, full-row selection, and the event
        /// wiring.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikBlocksUC));
            this.panel5 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.m_lblPercorsi = new System.Windows.Forms.Label();
            this.m_LinkNewGroup = new System.Windows.Forms.LinkLabel();
            this.m_cLVBlocksPath = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.m_MenuPath = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_MenuPathElimina = new System.Windows.Forms.ToolStripMenuItem();
            this.m_lblDesc = new System.Windows.Forms.Label();
            this.m_lblNoPaths = new System.Windows.Forms.Label();
            this.m_lblNoGroups = new System.Windows.Forms.Label();
            this.m_LVBlocksGroup = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.m_MenuGroup = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_MenuGroupElimina = new System.Windows.Forms.ToolStripMenuItem();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_linkBlGroupNew = new System.Windows.Forms.LinkLabel();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.m_MenuPath.SuspendLayout();
            this.m_MenuGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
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
            // m_lblPercorsi
            // 
            resources.ApplyResources(this.m_lblPercorsi, "m_lblPercorsi");
            this.m_lblPercorsi.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblPercorsi.Name = "m_lblPercorsi";
            // 
            // m_LinkNewGroup
            // 
            this.m_LinkNewGroup.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_LinkNewGroup, "m_LinkNewGroup");
            this.m_LinkNewGroup.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_LinkNewGroup.Name = "m_LinkNewGroup";
            this.m_LinkNewGroup.TabStop = true;
            this.m_LinkNewGroup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_LinkNewGroup_LinkClicked);

            // 
            // m_cLVBlocksPath
            // 
            this.m_cLVBlocksPath.BackColor = System.Drawing.Color.White;
            this.m_cLVBlocksPath.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader4});
            this.m_cLVBlocksPath.ContextMenuStrip = this.m_MenuPath;
            resources.ApplyResources(this.m_cLVBlocksPath, "m_cLVBlocksPath");
            this.m_cLVBlocksPath.FullRowSelect = true;
            this.m_cLVBlocksPath.GridLines = true;
            this.m_cLVBlocksPath.MultiSelect = false;
            this.m_cLVBlocksPath.Name = "m_cLVBlocksPath";
            this.m_cLVBlocksPath.UseCompatibleStateImageBehavior = false;
            this.m_cLVBlocksPath.View = System.Windows.Forms.View.Details;
            this.m_cLVBlocksPath.DoubleClick += new System.EventHandler(this.m_cLVBlocks_DoubleClick);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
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
            // m_lblDesc
            // 
            resources.ApplyResources(this.m_lblDesc, "m_lblDesc");
            this.m_lblDesc.Name = "m_lblDesc";
            // 
            // m_lblNoPaths
            // 
            resources.ApplyResources(this.m_lblNoPaths, "m_lblNoPaths");
            this.m_lblNoPaths.Name = "m_lblNoPaths";
            // 
            // m_lblNoGroups
            // 
            resources.ApplyResources(this.m_lblNoGroups, "m_lblNoGroups");
            this.m_lblNoGroups.Name = "m_lblNoGroups";
            // 
            // m_LVBlocksGroup
            // 
            this.m_LVBlocksGroup.BackColor = System.Drawing.Color.White;
            this.m_LVBlocksGroup.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2,
            this.columnHeader3});
            this.m_LVBlocksGroup.ContextMenuStrip = this.m_MenuGroup;
            resources.ApplyResources(this.m_LVBlocksGroup, "m_LVBlocksGroup");
            this.m_LVBlocksGroup.FullRowSelect = true;
            this.m_LVBlocksGroup.GridLines = true;
            this.m_LVBlocksGroup.MultiSelect = false;
            this.m_LVBlocksGroup.Name = "m_LVBlocksGroup";
            this.m_LVBlocksGroup.UseCompatibleStateImageBehavior = false;
            this.m_LVBlocksGroup.View = System.Windows.Forms.View.Details;
            this.m_LVBlocksGroup.DoubleClick += new System.EventHandler(this.m_LVBlocksGroup_DoubleClick);
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // m_MenuGroup
            // 
            this.m_MenuGroup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MenuGroupElimina});
            this.m_MenuGroup.Name = "m_MenuForest";
            resources.ApplyResources(this.m_MenuGroup, "m_MenuGroup");
            // 
            // m_MenuGroupElimina
            // 
            this.m_MenuGroupElimina.Name = "m_MenuGroupElimina";
            resources.ApplyResources(this.m_MenuGroupElimina, "m_MenuGroupElimina");
            this.m_MenuGroupElimina.Click += new System.EventHandler(this.m_MenuGroupElimina_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            //  m_linkBlGroupNew
            // 
            this.m_linkBlGroupNew.ActiveLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.m_linkBlGroupNew, "m_linkBlGroupNew");
            this.m_linkBlGroupNew.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(91)))), ((int)(((byte)(177)))));
            this.m_linkBlGroupNew.Name = "m_linkBlGroupNew";
            this.m_linkBlGroupNew.TabStop = true;
            this.m_linkBlGroupNew.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkBlGroupNew_LinkClicked);

            // 
            // RensavikBlocksUC
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_lblNoGroups);
            this.Controls.Add(this.m_LVBlocksGroup);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_linkBlGroupNew);
            this.Controls.Add(this.m_lblNoPaths);
            this.Controls.Add(this.m_lblDesc);
            this.Controls.Add(this.m_cLVBlocksPath);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.m_lblPercorsi);
            this.Controls.Add(this.m_LinkNewGroup);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.label4);
            this.Name = "RensavikBlocksUC";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.m_MenuPath.ResumeLayout(false);
            this.m_MenuGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Costruttore/Distruttore 

        public RensavikBlocksUC()
        {
            InitializeComponent();
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Must run before any double-click on a list, because ModifyPath and ModifyGroup use
        /// m_cFormParent without a null check.
        /// </summary>
        public void LoadFrame(Form cParent)
        {
            m_cFormParent = cParent;
            LoadParameter();
        }

        /// <summary>
        /// Rebuilds both lists from scratch with the same pattern: clear the list, read from the
        /// database, add one row per record, then choose between the Details view and the
        /// empty-state label.
        /// </summary>
        private void LoadParameter()
        {
            #region Gruppi Blocchi

            // Carico i gruppi di blocchi da db
            m_LVBlocksGroup.Items.Clear();
            List<RensavikBlocksGroup> bpCollection;
            bool retRead = Program.LandDocument.Database.LoadBlocksGroupFromDb(out bpCollection);
            if (retRead == true)
            {
                foreach (RensavikBlocksGroup oPath in bpCollection)
                {
                    ListViewItem objItem;
                    objItem = m_LVBlocksGroup.Items.Add(oPath.Name);
                    // The second column is added only when BlockName has text, so a row can have a
                    // single column.
                    if (true != string.IsNullOrEmpty(oPath.BlockName))
                        objItem.SubItems.Add(oPath.BlockName);
                    // The edit and delete handlers read the record back from this Tag.
                    objItem.Tag = oPath;
                }
                // A successful read that returns no records still shows the empty-state label.
                if (bpCollection.Count == 0)
                {
                    m_LVBlocksGroup.View = View.List;
                    m_lblNoGroups.Visible = true;
                }
                else
                {
                    m_LVBlocksGroup.View = View.Details;
                    m_lblNoGroups.Visible = false;

                }
            }
            else
            {
                // A failed read is shown the same way as an empty one.
                m_LVBlocksGroup.View = View.List;
                m_lblNoGroups.Visible = true;
            }
            #endregion

            #region Percorsi

            // Carico i percorsi da db
            m_cLVBlocksPath.Items.Clear();
            List<RensavikBlocksGroup> objBlocksPath;
            // Paths are loaded into the same RensavikBlocksGroup type as the groups.
            retRead = Program.LandDocument.Database.LoadBlocksPathFromDb(out objBlocksPath);
            if (retRead == true)
            {
                foreach (RensavikBlocksGroup oPath in objBlocksPath)
                {
                    ListViewItem objItem;
                    objItem = m_cLVBlocksPath.Items.Add(oPath.Name);
                    if (true != string.IsNullOrEmpty(oPath.BlockName))
                        objItem.SubItems.Add(oPath.BlockName);
                    objItem.Tag = oPath;
                }
                if (objBlocksPath.Count == 0)
                {
                    m_cLVBlocksPath.View = View.List;
                    m_lblNoPaths.Visible = true;
                }
                else
                {
                    m_cLVBlocksPath.View = View.Details;
                    m_lblNoPaths.Visible = false;
                }
            }
            else
            {
                m_cLVBlocksPath.View = View.List;
                m_lblNoPaths.Visible = true;
            }
            #endregion
        }
        #endregion


        /// <summary>
        /// Picks the first free name above the current row count. Example: with rows "Path Blocks
        /// 1" and "Path Blocks 3", the count is 2, so the loop tries 3, finds it taken, and settles
        /// on "Path Blocks 4". The new record is not added to the list here.
        /// </summary>
        private void m_LinkNewGroup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            int nPaths = m_cLVBlocksPath.Items.Count;
            do
                nPaths++;
            while (ExistPaths("Path Blocks " + nPaths.ToString()) == true);

            string csName = "Path Blocks " + nPaths.ToString();
            RensavikBlocksGroup pPath = new RensavikBlocksGroup();
            pPath.Name = csName;
            // This handler checks for a null host form, unlike ModifyPath.
            if (m_cFormParent != null)
                m_cFormParent.Opacity = 0;
            // The dialog is modeless and owned by this control, so the method returns at once
            // without refreshing the list.
            RensavikBlocksPathDlg objFormPath = new RensavikBlocksPathDlg(ref pPath);
            objFormPath.Show(this);
        }

        /// <summary>
        /// Matches the exact, case-sensitive text of the first column, and only among rows now in
        /// the list, not in the database.
        /// </summary>
        private bool ExistPaths(string csName)
        {
            int nPaths = m_cLVBlocksPath.Items.Count;
            foreach (ListViewItem objItem in m_cLVBlocksPath.Items)
                if (objItem.Text == csName)
                    return true;

            return false;
        }

        private void m_cLVBlocks_DoubleClick(object sender, EventArgs e)
        {
            ModifyPath();
        }

        /// <summary>
        /// Returns silently when nothing is selected; otherwise it opens the dialog on the same
        /// object stored in the selected row's Tag.
        /// </summary>
        private void ModifyPath()
        {
            if (m_cLVBlocksPath.SelectedItems.Count == 0)
                return;

            // Il percorso selezionato lo apro
            ListViewItem objItem = m_cLVBlocksPath.SelectedItems[0];
            RensavikBlocksGroup pPath = (RensavikBlocksGroup)objItem.Tag;

            // Nascondo maschera parent
            m_cFormParent.Opacity = 0;

            RensavikBlocksPathDlg objFormPath = new RensavikBlocksPathDlg(ref pPath);
            objFormPath.Show(this);

        }

        /// <summary>
        /// Runs only when a row is selected and the user confirms. The row's layer and polyline are
        /// each handled only if their id is still valid and not erased, so a record whose geometry
        /// is already gone can still be removed from the list.
        /// </summary>
        private void m_MenuPathElimina_Click(object sender, EventArgs e)
        {
            if (m_cLVBlocksPath.SelectedItems.Count == 0)
                return;

            if (MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, "",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return;

            ListViewItem objItem = m_cLVBlocksPath.SelectedItems[0];
            RensavikBlocksGroup pPath = objItem.Tag as RensavikBlocksGroup;

            // Elimino la geometria collegata 
            if (pPath.LayerId.IsValid && pPath.LayerId.IsErased == false)
            {
                // The layer name is read from the record and passed to RensavikLayerMngr.Clear
                // before that layer's BLOCKPATH XData is blanked.
                string csLayerName = pPath.LayerName;
                // Rimuovo LAYER e gli oggetti in esso contenuti
                RensavikLayerMngr objLayerMngr = new RensavikLayerMngr();
                objLayerMngr.Clear(csLayerName);

                Program.LandDocument.Database.SetXData(pPath.LayerId,
                   "VIRTUAL",
                   "BLOCKPATH",
                   "");
            }
            // The polyline is checked on its own, so its BLOCKPATHPID XData is blanked even when
            // the layer was skipped.
            if (pPath.PolyId.IsValid && pPath.PolyId.IsErased == false)
            {
                Program.LandDocument.Database.SetXData(pPath.PolyId,
                "VIRTUAL",
                "BLOCKPATHPID",
                "");
            }

            // Rimuovo dal componente menu e lo aggiorno
            m_cLVBlocksPath.Items.Remove(objItem);

            // Aggiorno visualizzazione 
            if (m_cLVBlocksPath.Items.Count == 0)
            {
                // Removing the last row brings back the same empty state that LoadParameter sets.
                m_cLVBlocksPath.View = View.List;
                m_lblNoPaths.Visible = true;
            }

            RensavikUtil.AcSetFocus();
        }

        /// <summary>
        /// Uses the same naming scheme as the path link, with "Blocks Group " and the group list's
        /// row count.
        /// </summary>
        private void m_linkBlGroupNew_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            int nGroup = m_LVBlocksGroup.Items.Count;
            do
                nGroup++;
            while (ExistGroups("Blocks Group " + nGroup.ToString()) == true);

            string csName = "Blocks Group " + nGroup.ToString();
            RensavikBlocksGroup pGroup = new RensavikBlocksGroup();
            pGroup.Name = csName;
            if (m_cFormParent != null)
                m_cFormParent.Opacity = 0;

            RensavikBlocksGroupDlg objFormBlocksGroup = new RensavikBlocksGroupDlg(ref pGroup);
            objFormBlocksGroup.Show(this);
        }
        /// <summary>
        /// Same check as ExistPaths, made against the group list.
        /// </summary>
        private bool ExistGroups(string csName)
        {
            int nPaths = m_LVBlocksGroup.Items.Count;
            foreach (ListViewItem objItem in m_LVBlocksGroup.Items)
                if (objItem.Text == csName)
                    return true;

            return false;
        }

        private void m_LVBlocksGroup_DoubleClick(object sender, EventArgs e)
        {
            ModifyGroup();
        }
        /// <summary>
        /// Unlike ModifyPath, any exception here, such as a null host form, is shown in a message
        /// box instead of being thrown to the caller.
        /// </summary>
        private void ModifyGroup()
        {
            try
            {
                if (m_LVBlocksGroup.SelectedItems.Count == 0)
                    return;

                // Il gruppo selezionato lo apro
                ListViewItem objItem = m_LVBlocksGroup.SelectedItems[0];
                RensavikBlocksGroup pGroup = (RensavikBlocksGroup)objItem.Tag;

                // Nascondo maschera parent
                m_cFormParent.Opacity = 0;

                RensavikBlocksGroupDlg objFormGroup = new RensavikBlocksGroupDlg(ref pGroup);
                objFormGroup.Show(this);
            }
            catch (Exception e)
            {
                MessageBox.Show( e.Message);
            }
        }

        /// <summary>
        /// Works like the path delete, but handles only the layer and blanks its BLOCKGROUP XData;
        /// no polyline is involved.
        /// </summary>
        private void m_MenuGroupElimina_Click(object sender, EventArgs e)
        {
            if (m_LVBlocksGroup.SelectedItems.Count == 0)
                return;

            if (MessageBox.Show(RensavikCustomResource.msgSureDelObjectSel, "",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                return;

            ListViewItem objItem = m_LVBlocksGroup.SelectedItems[0];
            RensavikBlocksGroup pPath = objItem.Tag as RensavikBlocksGroup;

            // Elimino la geometria collegata 
            if (pPath.LayerId.IsValid && pPath.LayerId.IsErased == false)
            {
                string csLayerName = pPath.LayerName;
                // Rimuovo LAYER e gli oggetti in esso contenuti
                RensavikLayerMngr objLayerMngr = new RensavikLayerMngr();
                objLayerMngr.Clear(csLayerName);

                Program.LandDocument.Database.SetXData(pPath.LayerId,
                   "VIRTUAL",
                   "BLOCKGROUP",
                   "");
            }

            // Rimuovo dal componente menu e lo aggiorno
            m_LVBlocksGroup.Items.Remove(objItem);

            // Aggiorno visualizzazione 
            if (m_LVBlocksGroup.Items.Count == 0)
            {
                m_LVBlocksGroup.View = View.List;
                m_lblNoGroups.Visible = true;
            }

            RensavikUtil.AcSetFocus();
        }
    }
}
