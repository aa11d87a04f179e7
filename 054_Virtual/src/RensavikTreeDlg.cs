/*
 * Implements a modal dialog for choosing a .spt tree file from the subfolders of the trees folder,
 * previewing it in the m_SpeedTree ActiveX control and editing a percentage. The constructor keeps
 * the caller's RensavikTreeItem. Load checks shader support, then fills the folder tree and the
 * file list. Picking a folder reloads the list, and picking a file previews it. OK writes the
 * path, percentage, file name and folder name into that same item and disposes the form. Creating
 * a folder or importing a zip rebuilds the folder tree.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;

namespace Virtual
{
	/// <summary>
	/// RensavikTreeDlg
	/// </summary>
	public class RensavikTreeDlg : Form
	{
        #region Private Members
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView m_List;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.FolderBrowserDialog m_cOpenFolderDialog;
        private System.Windows.Forms.GroupBox m_GBPerc;
        private System.Windows.Forms.NumericUpDown m_NumPerc;
        private System.Windows.Forms.Label m_lblPerc;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Preview control; every selection handler passes it a full file path through ShowTree.
        /// </summary>
        private AxGL3DOCXLib.AxGL3dOcx m_SpeedTree;
        private Label m_lblTitolo;
        private TreeView m_TreeViewFolder;
        private ImageList m_ImageList;
        private GroupBox groupBox1;
        private Panel panel5;
        private Button m_btnFileImport;
        private Button m_btnFolderNew;
        private OpenFileDialog m_OpenFileDlg;
        private ToolTip toolTip1;

		/// <summary>
		/// Caller-owned item, edited in place only by OK and returned by GetTree.
		/// </summary>
		private RensavikTreeItem m_cTreeItem;
        /// <summary>
        /// When false, Load forces the percentage to 100 and disables its group box.
        /// </summary>
        private bool m_bPerc = false;
        #endregion

	   /// <summary>
        /// Dispose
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
		/// InitializeComponent
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Button m_btnOk;
            System.Windows.Forms.Button m_btnCancel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RensavikTreeDlg));
            this.m_List = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.m_cOpenFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.m_GBPerc = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_NumPerc = new System.Windows.Forms.NumericUpDown();
            this.m_lblPerc = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_SpeedTree = new AxGL3DOCXLib.AxGL3dOcx();
            this.m_lblTitolo = new System.Windows.Forms.Label();
            this.m_TreeViewFolder = new System.Windows.Forms.TreeView();
            this.m_ImageList = new System.Windows.Forms.ImageList(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel5 = new System.Windows.Forms.Panel();
            this.m_btnFileImport = new System.Windows.Forms.Button();
            this.m_btnFolderNew = new System.Windows.Forms.Button();
            this.m_OpenFileDlg = new System.Windows.Forms.OpenFileDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            m_btnOk = new System.Windows.Forms.Button();
            m_btnCancel = new System.Windows.Forms.Button();
            this.m_GBPerc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumPerc)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_SpeedTree)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(m_btnOk, "m_btnOk");
            m_btnOk.Name = "m_btnOk";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click_1);
            // 
            // m_btnCancel
            // 
            m_btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(77)))), ((int)(((byte)(77)))));
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.UseVisualStyleBackColor = true;
            m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_List
            // 
            resources.ApplyResources(this.m_List, "m_List");
            this.m_List.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_List.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.m_List.HideSelection = false;
            this.m_List.MultiSelect = false;
            this.m_List.Name = "m_List";
            this.m_List.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_List.UseCompatibleStateImageBehavior = false;
            this.m_List.View = System.Windows.Forms.View.Details;
            this.m_List.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.m_List_ItemSelectionChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // m_GBPerc
            // 
            this.m_GBPerc.Controls.Add(this.label1);
            this.m_GBPerc.Controls.Add(this.m_NumPerc);
            this.m_GBPerc.Controls.Add(this.m_lblPerc);
            resources.ApplyResources(this.m_GBPerc, "m_GBPerc");
            this.m_GBPerc.Name = "m_GBPerc";
            this.m_GBPerc.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // m_NumPerc
            // 
            this.m_NumPerc.ForeColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.m_NumPerc, "m_NumPerc");
            this.m_NumPerc.Name = "m_NumPerc";
            this.m_NumPerc.Value = new decimal(new int[] {
            250,
            0,
            0,
            65536});
            // 
            // m_lblPerc
            // 
            resources.ApplyResources(this.m_lblPerc, "m_lblPerc");
            this.m_lblPerc.ForeColor = System.Drawing.Color.Black;
            this.m_lblPerc.Name = "m_lblPerc";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_List);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_SpeedTree
            // 
            resources.ApplyResources(this.m_SpeedTree, "m_SpeedTree");
            this.m_SpeedTree.Name = "m_SpeedTree";
            this.m_SpeedTree.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("m_SpeedTree.OcxState")));
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(this.m_lblTitolo, "m_lblTitolo");
            this.m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_TreeViewFolder
            // 
            resources.ApplyResources(this.m_TreeViewFolder, "m_TreeViewFolder");
            this.m_TreeViewFolder.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_TreeViewFolder.HideSelection = false;
            this.m_TreeViewFolder.ImageList = this.m_ImageList;
            this.m_TreeViewFolder.Name = "m_TreeViewFolder";
            this.m_TreeViewFolder.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_TreeViewFolder_AfterSelect);
            // 
            // m_ImageList
            // 
            this.m_ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ImageList.ImageStream")));
            this.m_ImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ImageList.Images.SetKeyName(0, "folder_open.png");
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_TreeViewFolder);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // m_btnFileImport
            // 
            resources.ApplyResources(this.m_btnFileImport, "m_btnFileImport");
            this.m_btnFileImport.Name = "m_btnFileImport";
            this.m_btnFileImport.Tag = "";
            this.toolTip1.SetToolTip(this.m_btnFileImport, resources.GetString("m_btnFileImport.ToolTip"));
            this.m_btnFileImport.UseVisualStyleBackColor = true;
            this.m_btnFileImport.Click += new System.EventHandler(this.m_btnFileImport_Click);
            // 
            // m_btnFolderNew
            // 
            resources.ApplyResources(this.m_btnFolderNew, "m_btnFolderNew");
            this.m_btnFolderNew.Name = "m_btnFolderNew";
            this.m_btnFolderNew.Tag = "";
            this.toolTip1.SetToolTip(this.m_btnFolderNew, resources.GetString("m_btnFolderNew.ToolTip"));
            this.m_btnFolderNew.UseVisualStyleBackColor = true;
            this.m_btnFolderNew.Click += new System.EventHandler(this.m_btnFolderNew_Click);
            // 
            // m_OpenFileDlg
            // 
            resources.ApplyResources(this.m_OpenFileDlg, "m_OpenFileDlg");
            this.m_OpenFileDlg.Multiselect = true;
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ShowAlways = true;
            // 
            // RensavikTreeDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_btnFolderNew);
            this.Controls.Add(this.m_btnFileImport);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_lblTitolo);
            this.Controls.Add(this.m_SpeedTree);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.m_GBPerc);
            this.Controls.Add(m_btnOk);
            this.Controls.Add(m_btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RensavikTreeDlg";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.RensavikTreeDlg_Load);
            this.m_GBPerc.ResumeLayout(false);
            this.m_GBPerc.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NumPerc)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_SpeedTree)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// GetTree
		/// </summary>
		public RensavikTreeItem GetTree() { return m_cTreeItem; }

		/// <summary>
		/// Constructor
		/// </summary>
		public RensavikTreeDlg(RensavikTreeItem cTreeItem, bool bPerc)
		{
            InitializeComponent();
            m_cTreeItem = cTreeItem;
            // With no stored path, the start folder comes from the saved setting; otherwise it is
            // the parent directory of the current tree file.
            if (string.IsNullOrEmpty(m_cTreeItem.m_csPathName))
            {
                m_csPrevPath = Properties.Settings.Default.g_csPathTrees;
            }
            else
            {
                m_csPrevPath = Directory.GetParent(m_cTreeItem.m_csPathName).FullName; 
            }
            // NumericUpDown throws ArgumentOutOfRangeException if this value lies outside the
            // control's Minimum–Maximum range.
            m_NumPerc.Value = (decimal)cTreeItem.m_nPerc;
            m_bPerc = bPerc;
		}

		/// <summary>
		/// RensavikTreeDlg_Load
		/// </summary>
		private void RensavikTreeDlg_Load(object sender, System.EventArgs e)
		{
            // Lets pending messages, such as painting, be handled before the shader check.
            System.Windows.Forms.Application.DoEvents();
            bool bCheck = RensavikUtil.CheckShaderSupport();
            if (bCheck == false)
            {
                MessageBox.Show(RensavikCustomResource.msgSchedaError, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Closing from Load ends the dialog before any folders or files are loaded.
                Close();
                return;
            }

            // Selecting the matching node in LoadFolders raises AfterSelect, which lists files
            // with no preselection. The next call relists them so the item's FileName is selected.
            LoadFolders(m_cTreeItem.FolderName);
            LoadFiles(m_cTreeItem.FolderName, m_cTreeItem.FileName);

            if (m_bPerc == false)
            {
                m_NumPerc.Value = 100;
                m_GBPerc.Enabled = false;
            }
		}

        /// <summary>
        /// Holds a full path (from the constructor or the folder dialog) or a bare folder name
        /// (from AfterSelect). Each handler that changes it also saves it to g_csPathTrees.
        /// </summary>
        private string m_csPrevPath = "";
        private void LoadFolders(string csFolderSelected)
        {
            // Only direct subfolders of the trees folder are listed. If that folder is missing,
            // the existing nodes are left as they are.
            string csFolder = RensavikCommon.TreesFolderPath;
            if (Directory.Exists(csFolder) == false)
            {
                return;
            }

            m_TreeViewFolder.Nodes.Clear();
            string[] cFolders = Directory.GetDirectories(csFolder);
            DirectoryInfo cDirInfo;
            TreeNode cFolderTree;
            foreach (string csPath in cFolders)
            {
                string[] cFile = Directory.GetFiles(csPath, "*.spt");
                cDirInfo = new DirectoryInfo(csPath);

                // These two folder names are never offered as tree categories.
                if (cDirInfo.Name == "Envir" || cDirInfo.Name == "Shaders")
                    continue;

                cFolderTree = new TreeNode();
                cFolderTree.Name = cDirInfo.Name;
                cFolderTree.Text = cDirInfo.Name;
                cFolderTree.ImageIndex = 0;
                m_TreeViewFolder.Nodes.Add(cFolderTree);
                // Case-sensitive comparison of the folder name, so "oaks" does not select "Oaks".
                if (Path.GetFileName(csPath) == csFolderSelected)
                {
                    m_TreeViewFolder.SelectedNode = cFolderTree;
                }
            }
        }

        private void LoadFiles(string csFolder, string csCurTree)
        {
            m_List.Items.Clear();
            if (string.IsNullOrEmpty(csFolder) == true)
            {
                return;
            }

            // csFolder is a name relative to the trees folder, not a full path.
            string cs = RensavikCommon.TreesFolderPath + @"\" + csFolder;
            if (Directory.Exists(cs) == false)
            {
                return;
            }

            ListViewItem cLSelected = null;
            string[] cPath = Directory.GetFiles(RensavikCommon.TreesFolderPath + @"\" + csFolder, "*.spt");
            if (cPath.Length == 0)
            {
                return;
            }

            // The first file returned by GetFiles is the default selection, and a file whose name
            // equals csCurTree overrides it. For example, with a.spt and b.spt, csCurTree "b.spt"
            // selects b, while "" selects a. Because the list sorts ascending, the default may not
            // be the top row.
            int n = 0;
            foreach (string cf in cPath)
            {
                string csName = Path.GetFileName(cf);

                ListViewItem cItem = new ListViewItem(csName);
                if (n == 0)
                {
                    cLSelected = cItem;
                    n++;
                }
                // L'utente ha gia scelto un albero in precedenza, Lo tento di dare la precedenza.
                m_List.Items.Add(cItem);
                // The Tag keeps "folder\file.spt" relative to the trees folder. The preview and OK
                // both rebuild paths from it.
                cItem.Tag = csFolder + @"\" + csName;
                if (Path.GetFileName(cf) == csCurTree)
                {
                    cLSelected = cItem;
                }
            }

            if (cLSelected != null)
            {
                // Selecting the item also raises ItemSelectionChanged.
                cLSelected.Selected = true;
                string cs2 = RensavikCommon.TreesFolderPath + @"\" + cLSelected.Tag;
                if (File.Exists(cs2) == true)
                {
                    m_SpeedTree.ShowTree(cs2);
                }
            }
        }
        /// <summary>
        /// m_btnOk_Click_1
        /// </summary>
        private void m_btnOk_Click_1(object sender, EventArgs e)
        {
            // OK requires a selected file; without one the dialog stays open.
            if (m_List.SelectedItems.Count == 0)
            {
                MessageBox.Show(RensavikCustomResource.msgSelValidElement);
                return;
            }
            var cItem = m_List.SelectedItems[0];
            string csNameSel = cItem.Tag as string;
            // Stores a relative path. For Tag "Oaks\oak.spt" this gives ".\" + TreesFolderName +
            // "\Oaks\oak.spt", FileName "oak.spt" and FolderName "Oaks".
            m_cTreeItem.m_csPathName = ".\\" + RensavikCommon.TreesFolderName + @"\" + csNameSel;
            // The int cast drops any fraction, so 12.7 becomes 12.
            m_cTreeItem.m_nPerc = (int)m_NumPerc.Value;
            m_cTreeItem.FileName = Path.GetFileName(csNameSel);
            m_cTreeItem.FolderName = Path.GetDirectoryName(csNameSel);
            this.DialogResult = DialogResult.OK;
            Close();
            // The form is disposed here, so the caller must take the result from the RensavikTreeItem
            // reference passed in or from GetTree.
            Dispose();
        }

        /// <summary>
        /// m_btnCancel_Click
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
		{
			// Cancel leaves the caller's item unchanged.
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			Close();
			Dispose();
		}

        private void m_List_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // This event fires for deselection as well as selection, so the item losing selection
            // is also sent to ShowTree.
            string csFile = RensavikCommon.TreesFolderPath + @"\" + e.Item.Tag;
            try
            {
                if (System.IO.File.Exists(csFile) == true)
                {
                    this.m_SpeedTree.ShowTree(csFile);
                }
            }
            catch (Exception ex)
            {
                // Errors from the preview control are reported, and the dialog stays usable.
                MessageBox.Show(ex.Message);
            }
        }

        private void m_btnFold_Click(object sender, EventArgs e)
        {
            m_cOpenFolderDialog.SelectedPath = m_csPrevPath;
            if (m_cOpenFolderDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // Elimino l'albero selezionato in precedente, perche' sono in altra directory.
            LoadFiles(m_cOpenFolderDialog.SelectedPath, "");

            // The chosen folder becomes the next starting point and is persisted.
            m_csPrevPath = m_cOpenFolderDialog.SelectedPath;
            Properties.Settings.Default.g_csPathTrees = m_csPrevPath;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Each folder change drops any file preselection, remembers the node name and saves it as
        /// a setting.
        /// </summary>
        private void m_TreeViewFolder_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode cNode = m_TreeViewFolder.SelectedNode;
            if (cNode == null)
            {
                return;
            }
            // Elimino l'albero selezionato in precedente, perche' sono in altra directory.
            LoadFiles(cNode.Name, "");

            m_csPrevPath = cNode.Name;
            Properties.Settings.Default.g_csPathTrees = m_csPrevPath;
            Properties.Settings.Default.Save();

            // Moves focus to the list so the arrow keys browse files at once.
            m_List.Focus();
        }

        private void m_btnFolderNew_Click(object sender, EventArgs e)
        {
            // The new-folder dialog works on the trees folder. On OK, both views are rebuilt
            // around m_csPrevPath.
            RensavikNewFolderDlg dlg = new RensavikNewFolderDlg(RensavikCommon.TreesFolderPath);
            if (dlg.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            LoadFolders(m_csPrevPath);
            LoadFiles(m_csPrevPath, m_cTreeItem.m_csPathName);
        }

        private void m_btnFileImport_Click(object sender, EventArgs e)
        {
            FilesImport();
        }

        /// <summary>
        /// Extracts a chosen zip into the selected folder and refreshes the folder tree. It returns
        /// true on success and false when no folder is selected, the file dialog is cancelled or an
        /// exception occurs.
        /// </summary>
        private bool FilesImport()
        {
            if (m_TreeViewFolder.SelectedNode == null)
            {
                MessageBox.Show(RensavikCustomResource.msgFolderNoSelected, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            string csFile, csDirDst;
            string csDir = m_TreeViewFolder.SelectedNode.Name;
            // Node names come from directory names. An empty name would target the trees folder
            // itself.
            if (string.IsNullOrEmpty(csDir) == true)
            {
                csDirDst = RensavikCommon.TreesFolderPath;
            }
            else
            {
                csDirDst = RensavikCommon.TreesFolderPath + @"\" + csDir;
            }
            try
            {
                m_OpenFileDlg.CheckFileExists = true;
                m_OpenFileDlg.Filter = "Assembly files (*.zip)|*.zip";
                if (m_OpenFileDlg.ShowDialog() == DialogResult.OK)
                {
                    csFile = m_OpenFileDlg.FileName;
                }
                else
                {
                    return false;
                }

                // The wait cursor and DoEvents keep the window repainting during extraction.
                this.Cursor = Cursors.WaitCursor;
                System.Windows.Forms.Application.DoEvents();

                // Extracts the archive into the destination folder.
                RensavikUtil.DecompressZip2(csFile, csDirDst);

                System.Windows.Forms.Application.DoEvents();

                // Reselecting csDir raises AfterSelect, which relists that folder's files,
                // including the newly extracted ones.
                LoadFolders(csDir);

                System.Windows.Forms.Application.DoEvents();
                this.Cursor = Cursors.Arrow;
                MessageBox.Show(RensavikCustomResource.msgImportOk);

                return true;
            }
            catch (System.Exception e)
            {
                // Any failure from the dialog, the extraction or the refresh ends up here and is
                // shown in full.
                MessageBox.Show(e.ToString());
                return false;
            }
        }


    }
}
