/*
 * Shows a tree of WBS items bound to a WbsManager and runs the project's new, open, merge, save
 * and print commands from a drop-down menu. The host assigns PrjManager, which binds the tree,
 * then calls UpdateView, which recalculates totals and, on its first call, attaches the name
 * editor and focus handler and hides the scheduling columns. Clicks and focus changes copy the
 * selected item into PrjManager.CurWbs and raise ChangeWbs, and the menu commands read or replace
 * that CurWbs and the manager. Results go back to the host through the LoadFile, LoadedFile and
 * ExportQxml events.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
using AnTakeOffData;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using Newtonsoft.Json;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;

namespace ANTarTreeCtrl
{
    public partial class ANWbsModule : UserControl
    {
        /// <summary>
        /// Shared project model; every handler below dereferences it, so it must be assigned before
        /// the tree or menu is used.
        /// </summary>
        private WbsManager m_cPrjManager;

        public WbsManager PrjManager
        {
            get
            {
                return m_cPrjManager;
            }
            set
            {
                // A null value is stored but leaves the tree bound to the previous manager's
                // items.
                m_cPrjManager = value;
                if (m_cPrjManager != null)
                {
                    LavTree.DataSource = m_cPrjManager.WbsItems;
                }
            }
        }
        // Raccordo eventi
        public event EventHandler<EventArgs> ChangeWbs;
        public event EventHandler<EventArgs> LoadedFile;
        /// <summary>
        /// Raised after the Open command with the chosen mode and the manager now in use, which for
        /// a .tko file is a new instance.
        /// </summary>
        public event EventHandler<LoadFileEventArgs> LoadFile;
        /// <summary>
        /// When anything subscribes, the Print command hands the manager to the subscriber instead
        /// of running the built-in DoPrint.
        /// </summary>
        public event EventHandler<AcadEventArgs> ExportQxml;
        public event EventHandler<LoadFileEventArgs> Print;
        /// <summary>
        /// Button editor for the Name column; its TextEditStyle doubles as an on/off flag for
        /// in-place renaming.
        /// </summary>
        RepositoryItemButtonEdit ritem;
        /// <summary>
        /// Set once UpdateView has done its one-time column setup, so later calls do not attach the
        /// editor or the focus handler again.
        /// </summary>
        private bool SetupBehaviour
        {
            get;
            set;
        }
        /// <summary>
        /// Message of the last exception caught by CalcWbs; it is not cleared on success.
        /// </summary>
        public string LastError
        {
            get;
            private set;
        }
        public void RefreshDataSource()
        {
            if (PrjManager == null) return;
            // Totals are recomputed before the tree redraws so the label and the rows show the
            // same state.
            CalcWbs();
            LavTree.RefreshDataSource();
        }

        public ANWbsModule()
        {
            InitializeComponent();
            // Turns editing on after the designer turned it off; UpdateView then locks column 1
            // and the name button controls when text can be typed.
            LavTree.OptionsBehavior.Editable = true;
            ritem = new RepositoryItemButtonEdit();
            ritem.ButtonClick += ritem_ButtonClick;
            // Right click opens the menu through this assignment; left click is handled in
            // BtnAddWbs_MouseDown.
            BtnAddWbs.ContextMenuStrip = CtxWbsMenu;
        }

        private void treeList1_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            // Moving to another node always returns the name editor to button-only mode before the
            // selection change is reported.
            ritem.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            DoChangeWbs(e);
        }

        void ritem_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // The button toggles the mode: from hidden it switches to a text box and reopens the
            // editor so the new style is applied, and from standard it hides the text and closes
            // the editor.
            switch (ritem.TextEditStyle)
            {
                case DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor:
                    ritem.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
                    LavTree.CloseEditor();
                    // Posting between close and show commits any pending value before the editor
                    // opens again in the new style.
                    LavTree.PostEditor();
                    LavTree.ShowEditor();
                    break;

                case DevExpress.XtraEditors.Controls.TextEditStyles.Standard:
                    ritem.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
                    LavTree.CloseEditor();
                    break;
                case DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor:
                    break;
                default:
                    break;
            }
        }

        public void UpdateView()
        {
            RefreshDataSource();
            if (!SetupBehaviour)
            {
                // Columns are looked up by field name, so the data source must already expose
                // these fields when this first runs.
                LavTree.Columns["Name"].ColumnEdit = ritem;
                LavTree.FocusedNodeChanged += treeList1_FocusedNodeChanged;
                LavTree.Columns[1].OptionsColumn.AllowEdit = false; 
                SetupBehaviour = true;
                LavTree.Columns["StartTime"].Visible = false;   // StartTime  
                LavTree.Columns["EndTime"].Visible = false;     // EndTime 
                LavTree.Columns["Duration"].Visible = false; ;  //Duration
                LavTree.Columns["Progress"].Visible = false; ;   //Progress
                LavTree.Columns["Resources"].Visible = false;   //Resources
                LavTree.Columns["PredecessorIDs"].Visible = false;  // Predecessors
                LavTree.Columns["Selected"].Visible = false;
                LavTree.Columns["Guid"].Visible = false;            // Guid
            }
            // Runs on every call, so the tree is fully expanded again after each refresh.
            LavTree.ExpandAll();
        }

        private void BtnAddWbs_Click(object sender, EventArgs e)
        {
        }

        private void LavTree_Click(object sender, EventArgs e)
        {
            DoChangeWbs(e);
        }

        private void DoChangeWbs(EventArgs e)
        {
            var selectedNodes = LavTree.Selection;
            // Nothing happens unless exactly one node is selected; with none or several, CurWbs
            // and listeners keep the previous item.
            if (selectedNodes.Count == 1)
            {
                var node = selectedNodes[0];
                // The cast gives null when the row is not a WbsItem, and that null is stored in
                // CurWbs.
                var focusedWbsItem = LavTree.GetDataRecordByNode(node) as WbsItem;
                PrjManager.CurWbs = focusedWbsItem;
                if (ChangeWbs != null)
                    ChangeWbs(this, e);
            }
        }

        private void CalcWbs()
        {
            try
            {
                var selectedNodes = LavTree.Selection;
                if (selectedNodes.Count == 1)
                {
                    var node = selectedNodes[0];
                    var focusedWbsItem = LavTree.GetDataRecordByNode(node) as WbsItem;
                    // The selected item is recalculated first, then the whole project, whose total
                    // fills the label using the WDec.STot format.
                    focusedWbsItem.Calc();
                }

                double tot = PrjManager.Calc();
                TotCalc.Text = string.Format(WDec.STot, tot);
            }
            catch (Exception e)
            {
                // On any failure the label keeps its old text and only LastError records the
                // message.
                LastError = e.Message;
            }
        }

        private void BtnAddWbs_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The click point is converted to screen coordinates so the menu opens at the
                // cursor.
                CtxWbsMenu.Show(this.PointToScreen(e.Location));
            }
        }

        private void NewWbsMenuItem_Click(object sender, EventArgs e)
        {
            LavTree.BeginUpdate();
            // The new item becomes CurWbs, so repeated clicks keep adding under the latest item.
            PrjManager.CurWbs = PrjManager.AddWbs(PrjManager.CurWbs, "Wbs"); // Aggiunge senza definire padre
            LavTree.RefreshDataSource();
            if (ChangeWbs != null) ChangeWbs(this, e);
            // The node is found by the new item's ID after the refresh, since it does not exist in
            // the tree before that.
            var node = LavTree.FindNodeByKeyID(PrjManager.CurWbs.ID);
            LavTree.ExpandAll();
            LavTree.FocusedNode = node;
            LavTree.EndUpdate();
        }

        /// <summary>
        /// Starts an executable directly without the shell; a missing file or any start failure
        /// returns silently with no error reported.
        /// </summary>
        public void ProcessStart(string csFileName, string csArguments, bool bWaitForExit)
        {
            if (!File.Exists(csFileName)) return;
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.CreateNoWindow = false;
                psi.UseShellExecute = false;
                psi.FileName = csFileName;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                if (!string.IsNullOrEmpty(csArguments))
                {
                    psi.Arguments = csArguments;
                }
                using (Process p = Process.Start(psi))
                {
                    // Waiting blocks the calling thread until the program ends; disposing the
                    // Process object afterwards does not stop the program.
                    if (bWaitForExit) p.WaitForExit();
                }
            }
            catch
            {
                return;
            }
        }

        private void PrintMenuItem_Click(object sender, EventArgs e)
        {
            if (ExportQxml != null)
            {
                AcadEventArgs ae = new AcadEventArgs();
                ae.WbsManager = PrjManager;
                ExportQxml(sender, ae);
            }
            else DoPrint();
        }

        public void DoPrint()
        {
            string stFile = null;
            // The program's folder comes from the Path value of its App Paths key under the
            // current user; without that key the user is told to install it.
            using (RegistryKey subkey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Quanto.exe"))
            {
                if (subkey == null)
                {
                    MessageBox.Show("Please install Quanto");
                    return;
                }
                stFile = subkey.GetValue("Path") as string;
                stFile = Path.Combine(stFile, "quanto.exe");
            }
            string cmp_file = Path.GetTempFileName();
            // Every lowercase tmp in the path is replaced, so a temp name such as tmp5.tmp becomes
            // qxml5.qxml.
            cmp_file = cmp_file.Replace("tmp", "qxml");
            if (!Export.Save(PrjManager, cmp_file, false))
            {
                MessageBox.Show(Export.LastError);
                return;
            }
            // The path is quoted so spaces survive, then the print_cmp_est argument is appended,
            // giving "...\qxml5.qxml" print_cmp_est.
            cmp_file = "\"" + cmp_file + "\"";
            cmp_file += " print_cmp_est";

            // Passing false lets the program run while the control stays responsive.
            ProcessStart(stFile, cmp_file, false);
        }

        /// <summary>
        /// Writes the project as .qxml only, without the .tko copy made by the Save command.
        /// </summary>
        private void ExportMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Analist TakeOff|*.qxml";
            sfd.Title = "Save TakeOff to File";
            if (sfd.ShowDialog() != DialogResult.OK) return;
            if (!Export.Save(PrjManager, sfd.FileName, false))
            {
                MessageBox.Show(Export.LastError);
                return;
            }
        }

        private void apriToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Wbs Project(*.qxml)|*.qxml|TakeOff (*.tko)|*.tko";
            if (ofd.ShowDialog() != DialogResult.OK) return;
            LoadFileEventArgs ae = new LoadFileEventArgs();
            // FilterIndex is 1-based and follows the filter string: 1 is .qxml, imported into the
            // current manager, and 2 is .tko, loaded as a new manager.
            if (ofd.FilterIndex == 1)
            {
                ae.Mode = WbsMode.Wbs;
                // The current manager is emptied before import, so a failed import leaves it
                // empty.
                PrjManager.Clear();
                Import import = new Import();
                if (!import.ImportXml(PrjManager, ofd.FileName, false))
                {
                    MessageBox.Show(import.LastError);
                    return;
                }
            }
            else if (ofd.FilterIndex == 2)
            {
                ae.Mode = WbsMode.Est;
                PrjManager.Clear();
                // The setter rebinds the tree to the loaded items, and the first item becomes
                // CurWbs, which assumes the file holds at least one.
                PrjManager = WbsManager.LoadFromFile(ofd.FileName);
                PrjManager.CurWbs = PrjManager.WbsItems[0];
            }
            else throw new Exception("Error on FilterIndex");

            if (LoadFile != null)
            {
                ae.WbsManager = PrjManager;
                LoadFile(sender, ae);
            }
        }

        private void aggiungiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Wbs Project(*.qxml)|*.qxml";
            if (ofd.ShowDialog() != DialogResult.OK) return;
            Import import = new Import();
            WbsManager amngr = new WbsManager();
            // The file is imported into a separate manager so a failed import leaves the current
            // project untouched.
            if (!import.ImportXml(amngr, ofd.FileName, false))
            {
                MessageBox.Show(import.LastError);
                return;
            }
            // The imported items are merged under CurWbs; when Merge reports false the tree is not
            // refreshed and LoadedFile is not raised.
            if (!PrjManager.Merge(PrjManager.CurWbs, amngr)) return;
            LavTree.RefreshDataSource();
            LavTree.ExpandAll();
            if (LoadedFile != null)
            {
                LoadedFile(this, e);
            }
        }

        private void salvaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Analist TakeOff|*.qxml";
            sfd.Title = "Save TakeOff to File";
            if (sfd.ShowDialog() != DialogResult.OK) return;

            // The .qxml export must succeed before the .tko copy is written.
            if (!Export.Save(PrjManager, sfd.FileName, false))
            {
                MessageBox.Show(Export.LastError);
                return;
            }

            // Object references are preserved with $id/$ref entries and loops are serialized, so
            // shared or cyclic objects in the manager are written once rather than failing.
            var settings = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                NullValueHandling = NullValueHandling.Include
            };

            string json = JsonConvert.SerializeObject(PrjManager, settings);
            // The JSON goes next to the chosen file with the same base name, so C:\a\job.qxml also
            // produces C:\a\job.tko.
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(sfd.FileName), Path.GetFileNameWithoutExtension(sfd.FileName) + ".tko"), json);
        }

        private void aboutMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("ver 2.0");
        }

        private void nuovoMenuItem_Click(object sender, EventArgs e)
        {
            // Confirmation is only asked when EDP has entries; an empty project is replaced
            // without a prompt.
            if (PrjManager.EDP.Count > 0)
            {
                var result = MessageBox.Show(Properties.Resources.msgNewPrjRequest, "TakeOff", MessageBoxButtons.YesNo);
                if (result != DialogResult.Yes) return;
            }
            PrjManager.Clear();
            PrjManager.CreateNewWbsPrj();
            // Goes through RefreshDataSource so the total label is recalculated for the new
            // project, not just the tree.
            RefreshDataSource();
        }
    }
}
