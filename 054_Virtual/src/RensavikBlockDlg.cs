/*
 * Lets the user browse a library of blocks stored on disk under RensavikCommon.BlocksFolderPath,
 * pick one, and manage the library. Subdirectories whose names start with "$3DS$_" are blocks; all
 * other subdirectories are folders, shown in m_TreeViewFolder. Selecting a folder fills
 * m_TVObjects with that folder's blocks, and selecting a block shows its preview image. Each
 * node's Name holds its path relative to the library root, joined with backslashes, and every
 * action rebuilds a disk path from it. Buttons and context menus create folders, import zip
 * archives into a folder, and delete folders or blocks, then reload the trees.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;


namespace Virtual
{
    public class RensavikBlockDlg : Form
    {

        /// <summary>
        /// Relative path of the block. The caller sets it before showing the dialog to preselect
        /// the matching folder and block. On OK it is overwritten with the chosen block's node
        /// Name.
        /// </summary>
        private string m_csBlockPath;
        /// <summary>
        /// Display name of the chosen block, written on OK. It is the directory name without its
        /// "$3DS$_" prefix.
        /// </summary>
        private string m_csBlockName;

        private System.ComponentModel.IContainer components;
        private GroupBox groupBox4;
        private TreeView m_TreeViewFolder;
        private GroupBox groupBox3;
        private PictureBox m_ptcPreview;
        private GroupBox groupBox1;
        private TreeView m_TVObjects;
        private Panel panel5;
        private Label m_lblTitolo;
        private Button m_btnFolderNew;
        private Button m_btnFileImport;
        private OpenFileDialog m_cOpenFileDialog;
        private ToolTip toolTip1;
        private ContextMenuStrip m_MenuFolder;
        private ToolStripMenuItem m_MenuFolderElimina;
        private ContextMenuStrip m_MenuFile;
        private ToolStripMenuItem m_MenuFileDelete;
        private ToolStripMenuItem m_MenuFolderImport;
        private ImageList m_ImageList;
        private ToolStripMenuItem nuovaCartellaToolStripMenuItem;

        public string BlockName
        {
            get { return m_csBlockName; }
            set { m_csBlockName = value; }
        }

        public string BlockPath
        {
            get { return m_csBlockPath; }
            set { m_csBlockPath = value; }
        }

        public RensavikBlockDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Building the folder tree here also selects a folder, and that selection in turn fills
        /// the block list.
        /// </summary>
        private void RensavikBlockDlg2_Load(object sender, EventArgs e)
        {
            LoadFolders();
        }

        /// <summary>
        /// Rebuilds the folder tree from disk with a single root node whose empty Name stands for
        /// the library root. If the root directory is missing, the method returns before clearing,
        /// so the tree keeps what it showed. A folder is selected by RecursiveLoadFolders from
        /// m_csBlockPath, or the root is selected if none matched.
        /// </summary>
        private void LoadFolders()
        {
            String csPath = RensavikCommon.BlocksFolderPath;
            if (!Directory.Exists(csPath)) { 
                return;
            }

            m_TreeViewFolder.Nodes.Clear();

            string csFolderName = Path.GetFileName(csPath);
            TreeNode cNodeRoot = new TreeNode();
            // An empty Name marks the root, and the handlers test for it to use BlocksFolderPath
            // with no extra segment.
            cNodeRoot.Name = "";
            cNodeRoot.Text = csFolderName;
            cNodeRoot.ImageIndex = 0;
            m_TreeViewFolder.Nodes.Add(cNodeRoot);
            RecursiveLoadFolders(csPath, cNodeRoot);
            if (m_TreeViewFolder.SelectedNode == null && m_TreeViewFolder.Nodes.Count > 0)
            {
                m_TreeViewFolder.SelectedNode = m_TreeViewFolder.Nodes[0];
            }
            m_TreeViewFolder.ExpandAll();
        }

        /// <summary>
        /// Adds a node under cNodeParent for each non-block subdirectory of csPathParent and
        /// descends into it depth-first. Block directories (with the "$3DS$_" prefix) are skipped
        /// here and listed by LoadObjects instead.
        /// </summary>
        private void RecursiveLoadFolders(String csPathParent, TreeNode cNodeParent)
        {
            string[] csArrayFolder = Directory.GetDirectories(csPathParent);
            foreach (string csFolder in csArrayFolder)
            {
                string csFolderName = Path.GetFileName(csFolder);
                if (!csFolderName.StartsWith("$3DS$_"))
                {
                    TreeNode cNodeItem = new TreeNode();
                    // Children of the root get only their folder name, while deeper nodes get the
                    // parent's relative path plus a backslash. For example, root > "Trees" >
                    // "Tall" gives the Name "Trees\Tall".
                    if (string.IsNullOrEmpty(cNodeParent.Name))
                    {
                        cNodeItem.Name = csFolderName;
                    }
                    else
                    {
                        cNodeItem.Name = cNodeParent.Name + "\\" + csFolderName;
                    }
                    cNodeItem.Text = csFolderName;
                    cNodeItem.ImageIndex = 0;
                    cNodeParent.Nodes.Add(cNodeItem);
                    if (!string.IsNullOrEmpty(m_csBlockPath))
                    {
                        // Tests the folder's own name, not its relative path, as a prefix of
                        // m_csBlockPath. Each match replaces the previous selection, so the last
                        // match in traversal order stays selected. For m_csBlockPath
                        // "Trees\$3DS$_Oak", the folder "Trees" matches.
                        if (m_csBlockPath.StartsWith(csFolderName))
                        {
                            this.m_TreeViewFolder.SelectedNode = cNodeItem;
                        }
                    }
                    this.RecursiveLoadFolders(csFolder, cNodeItem);
                }
            }
        }

        /// <summary>
        /// Requires a selected block. If one is selected, copies the node's relative path and
        /// display name into the public properties and closes with DialogResult.OK. Otherwise it
        /// warns and leaves the dialog open.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            TreeNode cNodeSelected = this.m_TVObjects.SelectedNode;
            if (cNodeSelected == null)
            {
                MessageBox.Show(RensavikCustomResource.msgBlockNoSelected, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            m_csBlockPath = cNodeSelected.Name;
            m_csBlockName = cNodeSelected.Text;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }



        /// <summary>
        /// Clears the old preview before listing the new folder's blocks, because the preview is
        /// reloaded only when a block becomes selected.
        /// </summary>
        private void m_TreeViewFolder_AfterSelect(object sender, TreeViewEventArgs e)
        {
            
            if (e.Node == null) return;

            string csFolderSelected = e.Node.Name;
            m_ptcPreview.Image = null;
            LoadObjects(csFolderSelected);
        }


        /// <summary>
        /// Lists the block directories directly inside the given folder, where "" means the library
        /// root. A block matching m_csBlockPath case-insensitively is selected, or else the first
        /// one, so a non-empty list always ends with a block selected. A missing directory leaves
        /// the list empty.
        /// </summary>
        private void LoadObjects(String csFolderSelected)
        {
            m_TVObjects.Nodes.Clear();

            string csPath = RensavikCommon.BlocksFolderPath + "\\" + csFolderSelected;
            if (!Directory.Exists(csPath))
            {
                return;
            }
            string[] csArrayObj = Directory.GetDirectories(csPath);
            foreach (string csObj in csArrayObj)
            {
                string csObjName = Path.GetFileName(csObj);
                if (csObjName.StartsWith("$3DS$_"))
                {
                    TreeNode cNodeItem = new TreeNode();
                    if (string.IsNullOrEmpty(csFolderSelected))
                    {
                        cNodeItem.Name = csObjName;
                    }
                    else
                    {
                        cNodeItem.Name = csFolderSelected + "\\" + csObjName;
                    }
                    // Drops the six-character "$3DS$_" prefix, so "$3DS$_Oak" is shown as "Oak".
                    cNodeItem.Text = csObjName.Substring(6, csObjName.Length - 6) ;
                    m_TVObjects.Nodes.Add(cNodeItem);
                    if (m_csBlockPath != null && cNodeItem.Name != null
                         && cNodeItem.Name.ToUpper().Equals(m_csBlockPath.ToUpper()))
                    {
                        this.m_TVObjects.SelectedNode = cNodeItem;
                    }
                }
            }
            if (m_TVObjects.SelectedNode == null && m_TVObjects.Nodes.Count > 0)
            {
                m_TVObjects.SelectedNode = m_TVObjects.Nodes[0];
            }
        }


        /// <summary>
        /// The preview file lives inside the block directory and is named after the display text.
        /// For Name "Trees\$3DS$_Oak" it is BlocksFolderPath\Trees\$3DS$_Oak\Oak.preview.jpg.
        /// Without that file the picture is cleared.
        /// </summary>
        private void m_TVObjects_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode cNodeSelected = this.m_TVObjects.SelectedNode;
            if (cNodeSelected == null)
            {
                return;
            }
            
            String csPreview = cNodeSelected.Text + ".preview.jpg";
            String csPathPreview = RensavikCommon.BlocksFolderPath + "\\" + cNodeSelected.Name + "\\" + csPreview;
            if (System.IO.File.Exists(csPathPreview))
            {
                m_ptcPreview.Load(csPathPreview);
            }
            else
            {
                m_ptcPreview.Image = null;
            }
        }

       

        /// <summary>
        /// Opens RensavikNewFolderDlg on the absolute path of the selected folder. The folder tree
        /// is rebuilt only if that dialog returns OK.
        /// </summary>
        private void m_btnFolderNew_Click(object sender, EventArgs e)
        {
            TreeNode cSelectedFolder = m_TreeViewFolder.SelectedNode;
            if (cSelectedFolder == null)
            {
                return;
            }
            string csCurrentFolder;
            if (string.IsNullOrEmpty(cSelectedFolder.Name))
            {
                csCurrentFolder = RensavikCommon.BlocksFolderPath;
            }
            else
            {
                csCurrentFolder = RensavikCommon.BlocksFolderPath + "\\" + cSelectedFolder.Name;
            }
            RensavikNewFolderDlg cRensavikNewFolderDlg = new RensavikNewFolderDlg(csCurrentFolder);
            if (cRensavikNewFolderDlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                LoadFolders();
            }
        }

        private void m_btnFileImport_Click(object sender, EventArgs e)
        {
            FilesImport();
        }

        private void m_MenuFolderImport_Click(object sender, EventArgs e)
        {
            FilesImport();
        }

        /// <summary>
        /// Asks for a zip file, extracts it into the selected folder with
        /// RensavikUtil.DecompressZip2, then rebuilds the folder tree. Returns false when no folder
        /// is selected, on cancel, or on any exception, whose full text is shown. Returns true
        /// after an import completes.
        /// </summary>
        private Boolean FilesImport()
        {

            if (this.m_TreeViewFolder.SelectedNode == null)
            {
                MessageBox.Show(RensavikCustomResource.msgFolderNoSelected, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            string csFileZip;
            string csCurrentFolder;
            string csFolderSelected = this.m_TreeViewFolder.SelectedNode.Name;
            if (string.IsNullOrEmpty(csFolderSelected))
            {
                csCurrentFolder = RensavikCommon.BlocksFolderPath;
            }
            else
            {
                csCurrentFolder = RensavikCommon.BlocksFolderPath + "\\" + csFolderSelected;
            }
            
            try
            {
                m_cOpenFileDialog.CheckFileExists = true;
                m_cOpenFileDialog.Filter = "Assembly files (*.zip)|*.zip";
                
                if (m_cOpenFileDialog.ShowDialog() == DialogResult.OK)
                {
                    csFileZip = m_cOpenFileDialog.FileName;
                }
                else
                {
                    return false;
                }
                Cursor = Cursors.WaitCursor;
                // Lets the wait cursor appear before extraction holds up the UI thread.
                Application.DoEvents();
                RensavikUtil.DecompressZip2(csFileZip, csCurrentFolder);
                LoadFolders();
                Cursor = Cursors.Arrow;
                MessageBox.Show(RensavikCustomResource.msgImportOk);
                return true;
            }
            catch (Exception ex)
            {
                // Restores the cursor here, since the reset on the success path was skipped.
                Cursor = Cursors.Arrow;
                MessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// After a Yes/No confirmation, deletes the selected folder recursively, including any
        /// blocks and subfolders in it, then rebuilds the tree. The root (empty Name) cannot be
        /// deleted: a warning is shown and the method returns whatever the answer. Errors from
        /// Directory.Delete are shown and the tree is left as it was.
        /// </summary>
        private void m_MenuFolderElimina_Click(object sender, EventArgs e)
        {
            TreeNode cSelectedFolder = m_TreeViewFolder.SelectedNode;
            if (cSelectedFolder == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(cSelectedFolder.Name))
            {
                MessageBox.Show(RensavikCustomResource.msgErrorDelFolder, "",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                return;
            }
            string csCurrentFolder = cSelectedFolder.Name;
            
            if (MessageBox.Show(RensavikCustomResource.msgSureDelFolderSel+ "'"+csCurrentFolder+"'" + RensavikCustomResource.msgSureDelFolderSel2, 
                "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                return;
            }
            String csFolderDel = RensavikCommon.BlocksFolderPath + "\\" + csCurrentFolder;
            try
            {
                Directory.Delete(csFolderDel, true);
                LoadFolders();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// After confirmation, deletes the selected block's whole directory and relists the blocks
        /// of the current folder. The relisting reselects a block, which refreshes the preview.
        /// </summary>
        private void m_MenuFileDelete_Click(object sender, EventArgs e)
        {
            TreeNode cItemSelected = m_TVObjects.SelectedNode;
            if (cItemSelected == null)
            {
                return;
            }

            if (MessageBox.Show(RensavikCustomResource.msgSureDelFileSel + "'" + cItemSelected.Text + "'",
                "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                return;
            }

            string csCurrentFolder = cItemSelected.Name;
            if (string.IsNullOrEmpty(csCurrentFolder))
            {
                csCurrentFolder = RensavikCommon.BlocksFolderPath;
            }
            else
            {
                csCurrentFolder = RensavikCommon.BlocksFolderPath + "\\" + csCurrentFolder;
            }
            try
            {
                Directory.Delete(csCurrentFolder, true);
                TreeNode cNodeSelected = this.m_TreeViewFolder.SelectedNode;
                if (cNodeSelected != null)
                {
                    this.LoadObjects(cNodeSelected.Name);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Right-click selects the clicked node first, so the folder context menu's actions, which
        /// all read SelectedNode, apply to that folder.
        /// </summary>
        private void m_TreeViewFolder_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                m_TreeViewFolder.SelectedNode = e.Node;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls; layout, text and images come from the form's resources. The Ok and
        /// Cancel buttons are locals. Cancel, as the form's CancelButton, closes with
        /// DialogResult.Cancel, while Ok goes through m_btnOk_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikBlockDlg));
            this.groupBox4 = new GroupBox();
            this.m_TreeViewFolder = new TreeView();
            this.m_MenuFolder = new ContextMenuStrip(this.components);
            this.m_MenuFolderElimina = new ToolStripMenuItem();
            this.nuovaCartellaToolStripMenuItem = new ToolStripMenuItem();
            this.m_MenuFolderImport = new ToolStripMenuItem();
            this.m_ImageList = new ImageList(this.components);
            this.groupBox3 = new GroupBox();
            this.m_ptcPreview = new PictureBox();
            this.groupBox1 = new GroupBox();
            this.m_TVObjects = new TreeView();
            this.m_MenuFile = new ContextMenuStrip(this.components);
            this.m_MenuFileDelete = new ToolStripMenuItem();
            this.panel5 = new Panel();
            this.m_lblTitolo = new Label();
            this.m_btnFolderNew = new Button();
            this.m_btnFileImport = new Button();
            this.m_cOpenFileDialog = new OpenFileDialog();
            this.toolTip1 = new ToolTip(this.components);
            Button m_btnOk = new Button();
            Button m_btnCancel = new Button();
            this.groupBox4.SuspendLayout();
            this.m_MenuFolder.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ptcPreview)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.m_MenuFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            m_btnOk.ForeColor = Color.FromArgb(77, 77, 77);
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.ForeColor = Color.FromArgb(77, 77, 77);
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.m_TreeViewFolder);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // m_TreeViewFolder
            // 
            resources.ApplyResources(this.m_TreeViewFolder, "m_TreeViewFolder");
            this.m_TreeViewFolder.BorderStyle = BorderStyle.None;
            this.m_TreeViewFolder.ContextMenuStrip = this.m_MenuFolder;
            this.m_TreeViewFolder.HideSelection = false;
            this.m_TreeViewFolder.ImageList = this.m_ImageList;
            this.m_TreeViewFolder.Name = "m_TreeViewFolder";
            this.m_TreeViewFolder.AfterSelect += new TreeViewEventHandler(this.m_TreeViewFolder_AfterSelect);
            this.m_TreeViewFolder.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.m_TreeViewFolder_NodeMouseClick);
            // 
            // m_MenuFolder
            // 
            this.m_MenuFolder.Items.AddRange(new ToolStripItem[] {
                this.m_MenuFolderElimina,
                this.nuovaCartellaToolStripMenuItem,
                this.m_MenuFolderImport});
            this.m_MenuFolder.Name = "m_MenuForest";
            resources.ApplyResources(this.m_MenuFolder, "m_MenuFolder");
            // 
            // m_MenuFolderElimina
            // 
            this.m_MenuFolderElimina.Name = "m_MenuFolderElimina";
            resources.ApplyResources(this.m_MenuFolderElimina, "m_MenuFolderElimina");
            this.m_MenuFolderElimina.Click += new EventHandler(this.m_MenuFolderElimina_Click);
            // 
            // nuovaCartellaToolStripMenuItem
            // 
            this.nuovaCartellaToolStripMenuItem.Name = "nuovaCartellaToolStripMenuItem";
            resources.ApplyResources(this.nuovaCartellaToolStripMenuItem, "nuovaCartellaToolStripMenuItem");
            // 
            // m_MenuFolderImport
            // 
            this.m_MenuFolderImport.Name = "m_MenuFolderImport";
            resources.ApplyResources(this.m_MenuFolderImport, "m_MenuFolderImport");
            this.m_MenuFolderImport.Click += new EventHandler(this.m_MenuFolderImport_Click);
            // 
            // m_ImageList
            // 
            this.m_ImageList.ImageStream = ((ImageListStreamer)(resources.GetObject("m_ImageList.ImageStream")));
            this.m_ImageList.TransparentColor = Color.Transparent;
            this.m_ImageList.Images.SetKeyName(0, "folder_open.png");
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.m_ptcPreview);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // m_ptcPreview
            // 
            this.m_ptcPreview.BackColor = Color.WhiteSmoke;
            resources.ApplyResources(this.m_ptcPreview, "m_ptcPreview");
            this.m_ptcPreview.Name = "m_ptcPreview";
            this.m_ptcPreview.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_TVObjects);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_TVObjects
            // 
            resources.ApplyResources(this.m_TVObjects, "m_TVObjects");
            this.m_TVObjects.BorderStyle = BorderStyle.None;
            this.m_TVObjects.ContextMenuStrip = this.m_MenuFile;
            this.m_TVObjects.HideSelection = false;
            this.m_TVObjects.Name = "m_TVObjects";
            this.m_TVObjects.AfterSelect += new TreeViewEventHandler(this.m_TVObjects_AfterSelect);
            // 
            // m_MenuFile
            // 
            this.m_MenuFile.Items.AddRange(new ToolStripItem[] {
                this.m_MenuFileDelete});
            this.m_MenuFile.Name = "m_MenuForest";
            resources.ApplyResources(this.m_MenuFile, "m_MenuFile");
            // 
            // m_MenuFileDelete
            // 
            this.m_MenuFileDelete.Name = "m_MenuFileDelete";
            resources.ApplyResources(this.m_MenuFileDelete, "m_MenuFileDelete");
            this.m_MenuFileDelete.Click += new EventHandler(this.m_MenuFileDelete_Click);
            // 
            // panel5
            // 
            this.panel5.BackColor = Color.Gainsboro;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_btnFolderNew
            // 
            resources.ApplyResources(this.m_btnFolderNew, "m_btnFolderNew");
            this.m_btnFolderNew.Name = "m_btnFolderNew";
            this.m_btnFolderNew.Tag = "";
            this.toolTip1.SetToolTip(this.m_btnFolderNew, resources.GetString("m_btnFolderNew.ToolTip"));
            this.m_btnFolderNew.UseVisualStyleBackColor = true;
            this.m_btnFolderNew.Click += new EventHandler(this.m_btnFolderNew_Click);
            // 
            // m_btnFileImport
            // 
            resources.ApplyResources(this.m_btnFileImport, "m_btnFileImport");
            this.m_btnFileImport.Name = "m_btnFileImport";
            this.m_btnFileImport.Tag = "";
            this.toolTip1.SetToolTip(this.m_btnFileImport, resources.GetString("m_btnFileImport.ToolTip"));
            this.m_btnFileImport.UseVisualStyleBackColor = true;
            this.m_btnFileImport.Click += new EventHandler(this.m_btnFileImport_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ShowAlways = true;
            // 
            // RensavikBlockDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.CancelButton = m_btnCancel;
            this.Controls.Add(this.m_btnFolderNew);
            this.Controls.Add(this.m_btnFileImport);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.m_lblTitolo);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RensavikBlockDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.RensavikBlockDlg2_Load);
            this.groupBox4.ResumeLayout(false);
            this.m_MenuFolder.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_ptcPreview)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.m_MenuFile.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}
