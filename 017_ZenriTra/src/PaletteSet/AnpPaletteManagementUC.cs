/*
 * A WinForms control for an AutoCAD palette: a row of picture-box buttons above a tree view. The
 * constructor builds the designer controls and then fills the tree. Filling loads the language,
 * adds one root node labelled from a localized resource, calls LoadMapProject and expands every
 * node. Four buttons send command strings to AutoCAD through AnpPromptMng, and the info button
 * calls Program.CmdInfo. A double-click on the tree clears its tooltips and stops when no node is
 * selected, and any exception is shown in a message box.
 */
using System;
using System.Windows.Forms;

namespace ZenriTra.PaletteSet
{
    /// <summary>
    /// Controllo per la gestione delle legende grafiche
    /// </summary>
    public class AnpPaletteManagementUC : UserControl
    {
        private System.ComponentModel.IContainer components;
        private ImageList imageList1;
        private System.Windows.Forms.TreeView m_TreeViewMenu;

        /// <summary>
        /// Radice dell'albero dei menù
        /// </summary>
        private TreeNode m_cNodeRoot;

        private PictureBox m_btnTracker;
        private ToolTip toolTip1;
        private PictureBox m_btnMasterMap;
        private PictureBox m_btnReMap;
        private PictureBox m_btnAnalistFor;
        private PictureBox m_btnInfo;

        /// <summary>
        /// Costruttore
        /// </summary>
        public AnpPaletteManagementUC()
        {
            InitializeComponent();
            
            // This must come after InitializeComponent, because m_TreeViewMenu and imageList1 are
            // created there.
            InitializeTreeView();
        }

        private void InitializeTreeView()
        {
            Program.InitializeLanguage();

            string slang = ZenriTra.Properties.Settings.Default.g_csCurrentCulture;

            // Clearing first means a repeated call still leaves exactly one root node.
            m_TreeViewMenu.Nodes.Clear();
            // Image index 0 is used for both the normal and the selected state; imageList1 holds
            // the icon registered at key index 0.
            m_cNodeRoot = m_TreeViewMenu.Nodes.Add("Node_Analist_Mng", ZenriTra.Properties.AnpCustomResource.lblProjects, 0, 0);

            LoadMapProject();

            m_TreeViewMenu.ExpandAll();
        }

        private AnpCommon.Status LoadMapProject()
        {
            try
            {

                return AnpCommon.Status.Ok;
            }
            catch (System.Exception)
            {
                return AnpCommon.Status.Error;
            }
        }

        private void m_TreeViewMenu_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                // The tree's tooltip text is removed before the selected node is read, so no stale
                // hint stays on screen after the double-click.
                toolTip1.SetToolTip(m_TreeViewMenu, string.Empty);
                toolTip1.RemoveAll();

                TreeNode pSelNode = m_TreeViewMenu.SelectedNode;

                if (pSelNode == null)
                {
                    // Empty command
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void m_btnAnalistFor_Click(object sender, EventArgs e)
        {
            // The trailing space ends the input at the AutoCAD command line, so the command runs
            // instead of waiting for more input.
            AnpPromptMng.SendToAcadCommand("_norrimex ");
        }

        private void m_btnReMap_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_remap ");
        }

        private void m_btnTracker_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_tracker ");
        }

        private void m_btnMasterMap_Click(object sender, EventArgs e)
        {
            AnpPromptMng.SendToAcadCommand("_mastermap ");
        }

        private void m_btnInfo_Click(object sender, EventArgs e)
        {
            Program.CmdInfo();
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // imageList1 and toolTip1 were created with components as their container, so
            // disposing components also disposes them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpPaletteManagementUC));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.m_TreeViewMenu = new System.Windows.Forms.TreeView();
            this.m_btnTracker = new System.Windows.Forms.PictureBox();
            this.m_btnMasterMap = new System.Windows.Forms.PictureBox();
            this.m_btnReMap = new System.Windows.Forms.PictureBox();
            this.m_btnAnalistFor = new System.Windows.Forms.PictureBox();
            this.m_btnInfo = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_btnTracker)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnMasterMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnReMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnAnalistFor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "AutoCAD.png");
            // 
            // m_TreeViewMenu
            // 
            this.m_TreeViewMenu.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TreeViewMenu.ImageIndex = 0;
            this.m_TreeViewMenu.ImageList = this.imageList1;
            this.m_TreeViewMenu.Location = new System.Drawing.Point(3, 53);
            this.m_TreeViewMenu.Name = "m_TreeViewMenu";
            this.m_TreeViewMenu.SelectedImageIndex = 0;
            this.m_TreeViewMenu.ShowRootLines = false;
            this.m_TreeViewMenu.Size = new System.Drawing.Size(221, 484);
            this.m_TreeViewMenu.TabIndex = 0;
            this.m_TreeViewMenu.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.m_TreeViewMenu_MouseDoubleClick);
            // 
            // m_btnTracker
            // 
            this.m_btnTracker.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnTracker.Image = ((System.Drawing.Image)(resources.GetObject("m_btnTracker.Image")));
            this.m_btnTracker.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_btnTracker.Location = new System.Drawing.Point(92, 3);
            this.m_btnTracker.Name = "m_btnTracker";
            this.m_btnTracker.Size = new System.Drawing.Size(44, 44);
            this.m_btnTracker.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_btnTracker.TabIndex = 40;
            this.m_btnTracker.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnTracker, "Tracker - Connect with Garmin");
            this.m_btnTracker.Click += new System.EventHandler(this.m_btnTracker_Click);
            // 
            // m_btnMasterMap
            // 
            this.m_btnMasterMap.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnMasterMap.Image = ((System.Drawing.Image)(resources.GetObject("m_btnMasterMap.Image")));
            this.m_btnMasterMap.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_btnMasterMap.Location = new System.Drawing.Point(136, 3);
            this.m_btnMasterMap.Name = "m_btnMasterMap";
            this.m_btnMasterMap.Size = new System.Drawing.Size(44, 44);
            this.m_btnMasterMap.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_btnMasterMap.TabIndex = 37;
            this.m_btnMasterMap.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnMasterMap, "MasterMap - Georeference  maps");
            this.m_btnMasterMap.Click += new System.EventHandler(this.m_btnMasterMap_Click);
            // 
            // m_btnReMap
            // 
            this.m_btnReMap.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnReMap.Image = ((System.Drawing.Image)(resources.GetObject("m_btnReMap.Image")));
            this.m_btnReMap.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_btnReMap.Location = new System.Drawing.Point(48, 3);
            this.m_btnReMap.Name = "m_btnReMap";
            this.m_btnReMap.Size = new System.Drawing.Size(44, 44);
            this.m_btnReMap.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_btnReMap.TabIndex = 36;
            this.m_btnReMap.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnReMap, "ReMap - Export to Google Earth");
            this.m_btnReMap.Click += new System.EventHandler(this.m_btnReMap_Click);
            // 
            // m_btnAnalistFor
            // 
            this.m_btnAnalistFor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnAnalistFor.Image = ((System.Drawing.Image)(resources.GetObject("m_btnAnalistFor.Image")));
            this.m_btnAnalistFor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_btnAnalistFor.Location = new System.Drawing.Point(3, 3);
            this.m_btnAnalistFor.Name = "m_btnAnalistFor";
            this.m_btnAnalistFor.Size = new System.Drawing.Size(44, 44);
            this.m_btnAnalistFor.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_btnAnalistFor.TabIndex = 39;
            this.m_btnAnalistFor.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnAnalistFor, "Analist - Celerimetric and Gps Booklet Management");
            this.m_btnAnalistFor.Click += new System.EventHandler(this.m_btnAnalistFor_Click);
            // 
            // m_btnInfo
            // 
            this.m_btnInfo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_btnInfo.Image = ((System.Drawing.Image)(resources.GetObject("m_btnInfo.Image")));
            this.m_btnInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_btnInfo.Location = new System.Drawing.Point(180, 3);
            this.m_btnInfo.Name = "m_btnInfo";
            this.m_btnInfo.Size = new System.Drawing.Size(44, 44);
            this.m_btnInfo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_btnInfo.TabIndex = 38;
            this.m_btnInfo.TabStop = false;
            this.toolTip1.SetToolTip(this.m_btnInfo, "Information");
            this.m_btnInfo.Click += new System.EventHandler(this.m_btnInfo_Click);
            // 
            // AnpPaletteManagementUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_btnTracker);
            this.Controls.Add(this.m_btnMasterMap);
            this.Controls.Add(this.m_btnReMap);
            this.Controls.Add(this.m_btnAnalistFor);
            this.Controls.Add(this.m_btnInfo);
            this.Controls.Add(this.m_TreeViewMenu);
            this.Name = "AnpPaletteManagementUC";
            this.Size = new System.Drawing.Size(248, 540);
            ((System.ComponentModel.ISupportInitialize)(this.m_btnTracker)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnMasterMap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnReMap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnAnalistFor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_btnInfo)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
