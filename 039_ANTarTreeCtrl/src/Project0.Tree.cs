/*
 * Lists files with a chosen extension under a folder tree in a tree list and hands the picked file
 * to the host through events. InitControls sets the extension and, if a remembered folder still
 * exists, fills the tree; the folder button rebuilds it from a folder the user picks. Selecting
 * exactly one row raises SelectFile. ShowPreview stores a file and image; with an image, the Add
 * button appears and raises AddFile with that file and the item last passed to SetItem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.StyleFormatConditions;
using ANTarTreeCtrl.Properties;
using AnTakeOffData;


namespace ANTarTreeCtrl
{
    public class ANSymbolModule : UserControl
    {
        /// <summary>
        /// Set only through SetItem and sent with AddFile; null until SetItem is called.
        /// </summary>
        MisItem CurMisItem;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TreeList SymbolTree;
        private Button BtnAddWbs;
        private PictureBox Preview;
        private Button BtnAdd;

        public string SearchPattern { get; set; }
        public string CurrentBlockFile { get; set; }

        /// <summary>
        /// Flat list bound to the tree; the tree builds the hierarchy from each row's key and
        /// parent fields.
        /// </summary>
        BindingList<FileModel> FileList = new BindingList<FileModel>();
        public ANSymbolModule()
        {
            InitializeComponent();
            BtnAdd.Visible = false;
        }

        public event EventHandler<SymbolEventArgs> SelectFile;
        public event EventHandler<SymbolEventArgs> AddFile;

        public void InitControls(string csPattern)
        {
            SearchPattern = csPattern;
            // With no remembered folder, or one that no longer exists, the tree stays empty until
            // a folder is picked with the button.
            if (!string.IsNullOrEmpty(Settings.Default.LastDwgFolder) && Directory.Exists(Settings.Default.LastDwgFolder))
                BuildDir(Settings.Default.LastDwgFolder);
        }

        /// <summary>
        /// Walks depth first. Every row's parent key is the full path of the folder it sits in,
        /// matching ParentFieldName, while KeyFieldName is Code, the row's own full path.
        /// </summary>
        private void BuildDirRec(string csParent, string docPath)
        {
            // Files are added before subfolders, so a folder's files precede its subfolder rows; a
            // SearchPattern of "dwg" lists "*.dwg".
            foreach (string f in new List<string>(Directory.EnumerateFiles(docPath,
                                                          "*." + SearchPattern)))
            {
                if (f[0] == '.') continue;
                FileList.Add(new FileModel(docPath, Path.GetFileNameWithoutExtension(f), SearchPattern, f) { Code = f });
            }

            foreach (string d in new List<string>(Directory.EnumerateDirectories(docPath)))
            {
                if (d[0] != '.')
                    FileList.Add(new FileModel(docPath, Path.GetFileName(d), "", "") { Code = d });
                // Recursion descends into every subfolder; a subfolder that cannot be read is skipped.
                try
                {
                    BuildDirRec(docPath, d);
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        private void BuildDir(string csPath)
        {
            // Clearing first makes each call replace the tree instead of appending to it.
            FileList.Clear();
            BuildDirRec("", csPath);
            SymbolTree.DataSource = FileList;
            SymbolTree.RefreshDataSource();
            // Columns are addressed by position, so this layout depends on the order of the
            // generated columns; only column 1 stays visible.
            SymbolTree.Columns[0].Visible = false;
            SymbolTree.Columns[1].Caption = "Block Name";
            SymbolTree.Columns[2].Visible = false;
            SymbolTree.Columns[3].Visible = false;
            SymbolTree.Columns[4].Visible = false;
            SymbolTree.ExpandAll();

        }

        private void BtnAddWbs_Click_1(object sender, EventArgs e)
        {
            // The file dialog is used as a folder picker: existence is not checked, so the user
            // can open a folder and confirm the preset name, and only the folder part of the
            // returned path is kept.
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.CheckFileExists = false;
            openFileDialog1.CheckPathExists = true;
            openFileDialog1.FileName = "Seleziona cartella";

            openFileDialog1.Filter = "Cartelle|\n";
            if (openFileDialog1.ShowDialog() != DialogResult.OK)
                return;

            BuildDir(Path.GetDirectoryName(openFileDialog1.FileName));
        }

        public void SetItem(MisItemEventArgs e)
        {
            CurMisItem = e.Item;
        }

        private void SymbolTree_Click(object sender, EventArgs e)
        {
            if (SymbolTree.FocusedColumn != null && SymbolTree.FocusedColumn.AbsoluteIndex == 2)
            {
                TreeListNode cNode = SymbolTree.FocusedNode;
                SymbolTree.GetDataRecordByNode(cNode);
            }

            TreeListMultiSelection selection = SymbolTree.Selection;
            // No event is raised when no row or several rows are selected.
            if (selection.Count == 1)
            {
                TreeListNode node2 = selection[0];
                FileModel fm = SymbolTree.GetDataRecordByNode(node2) as FileModel;
                SymbolEventArgs e1 = new SymbolEventArgs();
                // Rows without a path send an empty string rather than null.
                if (!string.IsNullOrEmpty(fm.TotalPath))
                    e1.Item = fm.TotalPath;
                else
                    e1.Item = "";

                if (SelectFile != null)
                    SelectFile(sender, e1);
            }
        }

        /// <summary>
        /// A null image clears the preview and hides Add, so AddFile can only come after a preview
        /// with an image.
        /// </summary>
        public void ShowPreview(Image cImage, string csFile)
        {
            CurrentBlockFile = csFile;
            if (cImage != null)
            {
                BtnAdd.Visible = true;
                Preview.Image = cImage;
            }
            else
            {
                BtnAdd.Visible = false;
                Preview.Image = null;
            }

        }

        private void BtnAdd_Click(object sender, EventArgs e)
        {
            // Nothing is raised when no handler is attached.
            if (AddFile != null)
            {
                SymbolEventArgs ee = new SymbolEventArgs();
                ee.Item = CurrentBlockFile;
                ee.MisItem = CurMisItem;
                AddFile(sender, ee);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ANSymbolModule));
            tableLayoutPanel1 = new TableLayoutPanel();
            SymbolTree = new TreeList();
            BtnAddWbs = new Button();
            Preview = new PictureBox();
            BtnAdd = new Button();
            tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)SymbolTree).BeginInit();
            ((ISupportInitialize)Preview).BeginInit();
            SuspendLayout();
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tableLayoutPanel1.Controls.Add(SymbolTree, 0, 1);
            tableLayoutPanel1.Controls.Add(BtnAddWbs, 0, 0);
            tableLayoutPanel1.Controls.Add(Preview, 0, 3);
            tableLayoutPanel1.Controls.Add(BtnAdd, 0, 2);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 4;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 200f));
            tableLayoutPanel1.Size = new Size(263, 547);
            tableLayoutPanel1.TabIndex = 3;
            SymbolTree.Dock = DockStyle.Fill;
            SymbolTree.KeyFieldName = "Code";
            SymbolTree.Location = new Point(3, 33);
            SymbolTree.Name = "SymbolTree";
            SymbolTree.OptionsBehavior.Editable = false;
            SymbolTree.OptionsBehavior.PopulateServiceColumns = true;
            SymbolTree.ParentFieldName = "ParentDirectory";
            SymbolTree.Size = new Size(257, 281);
            SymbolTree.TabIndex = 6;
            SymbolTree.Click += new EventHandler(SymbolTree_Click);
            BtnAddWbs.Image = (Image)resources.GetObject("BtnAddWbs.Image");
            BtnAddWbs.Location = new Point(3, 3);
            BtnAddWbs.Name = "BtnAddWbs";
            BtnAddWbs.Size = new Size(32, 24);
            BtnAddWbs.TabIndex = 7;
            BtnAddWbs.UseVisualStyleBackColor = true;
            BtnAddWbs.Click += new EventHandler(BtnAddWbs_Click_1);
            Preview.Dock = DockStyle.Fill;
            Preview.Location = new Point(3, 350);
            Preview.Name = "Preview";
            Preview.Size = new Size(257, 194);
            Preview.TabIndex = 8;
            Preview.TabStop = false;
            BtnAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            BtnAdd.Location = new Point(185, 320);
            BtnAdd.Name = "BtnAdd";
            BtnAdd.Size = new Size(75, 23);
            BtnAdd.TabIndex = 9;
            BtnAdd.Text = "Add";
            BtnAdd.UseVisualStyleBackColor = true;
            BtnAdd.Click += new EventHandler(BtnAdd_Click);
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "ANSymbolModule";
            Size = new Size(263, 547);
            tableLayoutPanel1.ResumeLayout(false);
            ((ISupportInitialize)SymbolTree).EndInit();
            ((ISupportInitialize)Preview).EndInit();
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Carries the file path in Item and, for AddFile, the item given through SetItem.
    /// </summary>
    public class SymbolEventArgs : EventArgs
    {
        public string Item { get; set; }
        public MisItem MisItem { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

    }

}
