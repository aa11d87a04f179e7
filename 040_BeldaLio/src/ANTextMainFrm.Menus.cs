/*
 * Handles the main editing form's ribbon commands, file drag-and-drop and editor events. File work
 * goes to m_cFileHandler1; editing, view and formatting work goes to the m_cTextControl editor.
 * Dropping a file, New, Open and closing the form share one unsaved-changes prompt that reads
 * DocumentFileName and DocumentDirty on the file handler. Editor events funnel into
 * UpdateSaveStatus, which recomputes the ribbon buttons' enabled, pressed and caption state from
 * the editor's selection, view mode, zoom and active header or footer. m_ActiveHeaderFooter is the
 * shared state for header/footer work: the activation and deactivation events set it, and the
 * switch, go-to, remove and status methods read it.
 */
namespace BeldaLio
{
    public partial class ANTextMainFrm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Write-only: the value is only stored in m_LoadFileOnCreate, and nothing in these
        /// handlers reads it back.
        /// </summary>
        public bool LoadFileOnCreate
        {
            set
            {
                m_LoadFileOnCreate = value;
            }
        }
        /// <summary>
        /// Accepts a drag only when it carries a file list; for any other data the effect is left
        /// as the event supplied it, so the drop is not offered.
        /// </summary>
        private void frmMain_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop, false) == true)
            {
                e.Effect = System.Windows.Forms.DragDropEffects.All;
            }
        }
        /// <summary>
        /// Opens a dropped file after the shared save prompt. Yes saves and goes on only if the
        /// document then has a file name, No discards the changes, and Cancel abandons the drop.
        /// </summary>
        private void frmMain_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // The FileDrop format yields the paths of all dropped files as a string array.
            string[] FileList = (string[])(e.Data.GetData(System.Windows.Forms.DataFormats.FileDrop));
            if (m_cFileHandler1.DocumentDirty)
            {
                System.Windows.Forms.DialogResult retDlg;
                retDlg = DevExpress.XtraEditors.XtraMessageBox.Show("Salvare le modifiche a " + this.Text + "?", "Info", System.Windows.Forms.MessageBoxButtons.YesNoCancel);
                if (retDlg == System.Windows.Forms.DialogResult.Yes)
                {
                    m_cFileHandler1.FileSave();
                    // An empty name after FileSave means the document still has no file behind it,
                    // so the drop stops here rather than replacing the unsaved text.
                    if (m_cFileHandler1.DocumentFileName == "")
                    {
                        return;
                    }
                }
                else if (retDlg == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
            }
            // The return inside the loop means only the first path is used: dropping three files
            // opens the first and ignores the other two. The title is set to that path before the
            // handler opens it.
            foreach (string strFileName in FileList)
            {
                m_cFileHandler1.DocumentFileName = strFileName;
                this.Text = m_cFileHandler1.DocumentFileName;
                m_cFileHandler1.FileOpen();
                return;
            }
        }
        /// <summary>
        /// Adds up the Width of every column in the list. An empty list gives 0, and columns of
        /// width 100 and 250 give 350.
        /// </summary>
        private double GetColsWidthTotal(System.Collections.Generic.List<ANCol> cCols)
        {
            double dblResult = 0;
            foreach (ANCol cCol in cCols)
            {
                dblResult = dblResult + cCol.Width;
            }
            return dblResult;
        }
        /// <summary>
        /// Restores the window size and position from the user settings and hands the status bar to
        /// the editor. SaveAppSettings, called while closing, is its counterpart.
        /// </summary>
        private void LoadAppSettings()
        {
            this.Size = global::BeldaLio.Properties.Settings.Default.LastWindowSize;
            this.Location = global::BeldaLio.Properties.Settings.Default.LastWindowPos;
            m_cTextControl.StatusBar = statusBar1;
        }
        private void m_biNew_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            FileNew();
        }
        /// <summary>
        /// Starts an empty document after the shared save prompt. If that prompt is cancelled, or a
        /// Yes save leaves no file name, the current document stays untouched.
        /// </summary>
        public void FileNew()
        {
            if (m_cFileHandler1.DocumentDirty)
            {
                System.Windows.Forms.DialogResult retDlg;
                retDlg = DevExpress.XtraEditors.XtraMessageBox.Show("Salvare le modifiche a " + this.Text + "?", "Info", System.Windows.Forms.MessageBoxButtons.YesNoCancel);
                if (retDlg == System.Windows.Forms.DialogResult.Yes)
                {
                    m_cFileHandler1.FileSave();
                    if (m_cFileHandler1.DocumentFileName == "")
                    {
                        return;
                    }
                }
                else if (retDlg == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
            }
            // Clearing DocumentFileName detaches the new document from the previous file's path.
            m_cFileHandler1.DocumentFileName = "";
            m_cTextControl.ResetContents();
            this.Text = "ANWord 1.0 - Nuovo Documento";
            // The dirty flag is cleared after ResetContents. Any Changed event raised during the
            // reset sets the flag through m_tcText_Changed, so clearing it afterwards keeps the
            // fresh document from counting as modified.
            m_cFileHandler1.DocumentDirty = false;
            UpdateSaveStatus();
        }
        /// <summary>
        /// Opens a document through the file handler after the shared save prompt. The drop path
        /// presets the handler's file name to the dropped path; here the name is cleared instead,
        /// so the handler's FileOpen starts with no file name.
        /// </summary>
        public void FileOpen()
        {
            if (m_cFileHandler1.DocumentDirty)
            {
                System.Windows.Forms.DialogResult retDlg;
                retDlg = DevExpress.XtraEditors.XtraMessageBox.Show("Salvare le modifiche a " + this.Text + "?", "Info", System.Windows.Forms.MessageBoxButtons.YesNoCancel);
                if (retDlg == System.Windows.Forms.DialogResult.Yes)
                {
                    m_cFileHandler1.FileSave();
                    if (m_cFileHandler1.DocumentFileName == "")
                    {
                        return;
                    }
                }
                else if (retDlg == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
            }
            m_cFileHandler1.DocumentFileName = "";
            // Unlike the drop path, this path does not change the window title.
            m_cFileHandler1.FileOpen();
            UpdateSaveStatus();
        }
        /// <summary>
        /// Despite its name, refreshes the whole ribbon, not only save state. It runs after New,
        /// Open and Save, and on the editor's Changed, InputPositionChanged, GotFocus and
        /// header/footer events. Call order matters: LoadStatusInsertMenu and LoadStatusMenuEdit
        /// both set m_biTarget.Enabled, and the later call decides the final value.
        /// </summary>
        public void UpdateSaveStatus()
        {
            LoadStatusInsertMenu();
            LoadStatusMenuEdit();
            LoadStatusView();
            LoadStatusFormatoMenu();
            LoadStatusTable();
            LoadStatusHeaderFooter();
            InitFormat();
        }
        /// <summary>
        /// Enables the header/footer navigation buttons only while a header or footer is being
        /// edited, as recorded in m_ActiveHeaderFooter. Otherwise all four are disabled.
        /// </summary>
        private void LoadStatusHeaderFooter()
        {
            if (m_ActiveHeaderFooter != null)
            {
                m_biSwitchBetweenHeaderAndFooter.Enabled = true;
                // Default is offered only when a regular Header exists, the current section spans
                // at least two pages, and that Header is not the active one. Example: Header
                // present, a FirstPageHeader active, a three-page section gives enabled. The
                // non-short-circuit & evaluates all three operands, so GetNumberOfPages runs on
                // every refresh while a header or footer is active.
                m_biDefault.Enabled = ((m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header) != null) & (GetNumberOfPages() >= 2) & (m_ActiveHeaderFooter.Type != TXTextControl.HeaderFooterType.Header));
                // First page is offered when a FirstPageHeader exists and is not the one being
                // edited.
                m_biIntFirstPage.Enabled = ((m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageHeader) != null) & (m_ActiveHeaderFooter.Type != TXTextControl.HeaderFooterType.FirstPageHeader));
                m_biRemove.Enabled = true;
            }
            else
            {
                m_biSwitchBetweenHeaderAndFooter.Enabled = false;
                m_biDefault.Enabled = false;
                m_biIntFirstPage.Enabled = false;
                m_biRemove.Enabled = false;
            }
        }
        private void m_sbiRecentfiles_Popup(object sender, System.EventArgs e)
        {
            // Rebuilds the recent-files list each time the submenu opens, so the list is built at
            // the moment it is shown.
            m_cFileHandler1.InitRecentFiles();
        }
        private void m_biOpen_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            FileOpen();
        }
        private void m_biSave_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            FileSave();
        }
        private void m_biSaveAs_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The title changes only when the handler ends with a non-empty file name. Any
            // exception from the handler is shown in a message box instead of propagating. Unlike
            // FileSave, no status refresh follows.
            try
            {
                m_cFileHandler1.FileSaveAs();
                if (m_cFileHandler1.DocumentFileName != "")
                {
                    this.Text = m_cFileHandler1.DocumentFileName;
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "ANWord Words");
            }
        }
        /// <summary>
        /// Saves through the handler, reports a failure in a message box, and runs UpdateSaveStatus
        /// in either case. The save prompts elsewhere call m_cFileHandler1.FileSave directly, so
        /// they get neither this message box nor the refresh.
        /// </summary>
        public void FileSave()
        {
            try
            {
                m_cFileHandler1.FileSave();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "ANWord Words");
            }
            UpdateSaveStatus();
        }
        private void m_biExport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Export errors are reported like save errors, and no status refresh follows.
            try
            {
                m_cFileHandler1.Export();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "ANWord Words");
            }
        }
        private void m_biPageSetup_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.SectionFormatDialog(0);
        }
        private void m_biPrintPreview_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            PrintPreview();
        }
        private void m_biPrint_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Print();
        }
        private void m_biExit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Close raises FormClosing, where the save prompt can still cancel the close.
            this.Close();
        }
        public void Print()
        {
            m_cTextControl.Print("ANWord Words Document");
        }
        public void PrintPreview()
        {
            m_cTextControl.PrintPreview("ANWord Words Document");
        }
        /// <summary>
        /// Mirrors the editor's undo, redo, clipboard and link state onto the edit buttons and
        /// shows the selection's font name as the font button's caption.
        /// </summary>
        private void LoadStatusMenuEdit()
        {
            m_biUndo.Enabled = m_cTextControl.CanUndo;
            m_biRedo.Enabled = m_cTextControl.CanRedo;
            // Cut uses CanCopy, the same condition as Copy.
            m_biTaglia.Enabled = m_cTextControl.CanCopy;
            m_biCopy.Enabled = m_cTextControl.CanCopy;
            m_biPaste.Enabled = m_cTextControl.CanPaste;
            m_biFont.Caption = m_cTextControl.Selection.FontName;
            // Hyperlink editing is offered when the parameterless GetItem of either link
            // collection returns a link, covering both web links and in-document links.
            m_biHyperLink.Enabled = (m_cTextControl.HypertextLinks.GetItem() != null || m_cTextControl.DocumentLinks.GetItem() != null);
            // This value overrides the one LoadStatusInsertMenu set earlier in UpdateSaveStatus.
            m_biTarget.Enabled = m_cTextControl.DocumentTargets.GetItem() != null;
        }
        private void mnuEdit_Undo_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Undo();
        }
        private void mnuEdit_Redo_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Redo();
        }
        private void mnuEdit_Cut_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Cut();
        }
        private void mnuEdit_Copy_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Copy();
        }
        private void mnuEdit_Paste_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Paste();
        }
        private void mnuEdit_Delete_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Clear();
        }
        private void mnuEdit_SelectAll_Click(object sender, System.EventArgs e)
        {
            m_cTextControl.SelectAll();
        }
        private void mnuEdit_Find_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            Find();
        }
        private void mnuEdit_Replace_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.Replace();
        }
        public void RemoveHeaderFooter()
        {
            // Removes the header or footer of the active one's type; with none active nothing
            // happens. m_ActiveHeaderFooter is not cleared here; only
            // m_tcText_HeaderFooterDeactivated sets it to null.
            if (m_ActiveHeaderFooter != null)
            {
                m_cTextControl.HeadersAndFooters.Remove(m_ActiveHeaderFooter.Type);
            }
        }
        /// <summary>
        /// Moves editing between the header and the footer of the same kind, regular or first-page.
        /// If the opposite one does not exist yet, it is created with Add before being activated.
        /// With nothing active, nothing happens.
        /// </summary>
        public void SwitchBetweenHeaderAndFooter()
        {
            if (m_ActiveHeaderFooter != null)
            {
                switch (m_ActiveHeaderFooter.Type)
                {
                    case TXTextControl.HeaderFooterType.Header | TXTextControl.HeaderFooterType.FirstPageHeader:
                        {
                            break;
                        }

                    case TXTextControl.HeaderFooterType.Footer:
                        {
                            if (m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header) != null)
                            {
                                m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header).Activate();
                            }
                            else
                            {
                                // GetItem is called again after Add to fetch the newly created
                                // object so it can be activated.
                                m_cTextControl.HeadersAndFooters.Add(TXTextControl.HeaderFooterType.Header);
                                m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header).Activate();
                            }
                            break;
                        }

                    case TXTextControl.HeaderFooterType.Header:
                        {
                            if (m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer) != null)
                            {
                                m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer).Activate();
                            }
                            else
                            {
                                m_cTextControl.HeadersAndFooters.Add(TXTextControl.HeaderFooterType.Footer);
                                m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer).Activate();
                            }
                            break;
                        }

                    case TXTextControl.HeaderFooterType.FirstPageFooter:
                        {
                            if (m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageHeader) != null)
                            {
                                m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageHeader).Activate();
                            }
                            else
                            {
                                m_cTextControl.HeadersAndFooters.Add(TXTextControl.HeaderFooterType.FirstPageHeader);
                                m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageHeader).Activate();
                            }
                            break;
                        }

                    case TXTextControl.HeaderFooterType.FirstPageHeader:
                        {
                            if (m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageFooter) != null)
                            {
                                m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageFooter).Activate();
                            }
                            else
                            {
                                m_cTextControl.HeadersAndFooters.Add(TXTextControl.HeaderFooterType.FirstPageFooter);
                                m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageFooter).Activate();
                            }
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Jumps from a regular header or footer to its first-page counterpart, but only if that
        /// counterpart already exists. Unlike GoToDefault and the switch, it never creates one. An
        /// active first-page item matches no case and is left as it is.
        /// </summary>
        public void GoToFirstPage()
        {
            if (m_ActiveHeaderFooter != null)
            {
                switch (m_ActiveHeaderFooter.Type)
                {
                    case TXTextControl.HeaderFooterType.Header:
                        {
                            if (m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageHeader) != null)
                            {
                                m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageHeader).Activate();
                            }
                            break;
                        }

                    case TXTextControl.HeaderFooterType.Footer:
                        {
                            if (m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageFooter) != null)
                            {
                                m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.FirstPageFooter).Activate();
                            }
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Reverse of GoToFirstPage: jumps from a first-page header or footer to the regular one of
        /// the same kind, adding the regular one when it is missing. An active regular header or
        /// footer matches no case and is left as it is.
        /// </summary>
        public void GoToDefault()
        {
            if (m_ActiveHeaderFooter != null)
            {
                switch (m_ActiveHeaderFooter.Type)
                {
                    case TXTextControl.HeaderFooterType.FirstPageHeader:
                        {
                            if (m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header) != null)
                            {
                                m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header).Activate();
                            }
                            else
                            {
                                m_cTextControl.HeadersAndFooters.Add(TXTextControl.HeaderFooterType.Header);
                                m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header).Activate();
                            }
                            break;
                        }

                    case TXTextControl.HeaderFooterType.FirstPageFooter:
                        {
                            if (m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer) != null)
                            {
                                m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer).Activate();
                            }
                            else
                            {
                                m_cTextControl.HeadersAndFooters.Add(TXTextControl.HeaderFooterType.Footer);
                                m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Footer).Activate();
                            }
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Counts the pages that belong to the section returned by Sections.GetItem(), not the
        /// pages of the whole document. Pages are indexed from 1 through Pages inclusive. Example:
        /// with five pages where pages 3 to 5 carry that section's number, the result is 3.
        /// GetPages() is called again on each iteration.
        /// </summary>
        public int GetNumberOfPages()
        {
            int i = 0;
            for (int x = 1; x <= m_cTextControl.Pages; x++)
            {
                if (m_cTextControl.GetPages()[x].Section == m_cTextControl.Sections.GetItem().Number)
                {
                    i += 1;
                }
            }
            return i;
        }
        private void mnuEdit_Hyperlink_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // The dialog works directly on the editor passed in through txMain and is shown
                // modally. Errors from creating or showing it are reported in a message box.
                ANHyperlinkDlg dlgform = new ANHyperlinkDlg();
                dlgform.txMain = m_cTextControl;
                dlgform.ShowDialog();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "ANWord Words");
            }
        }
        /// <summary>
        /// Renames the target returned by DocumentTargets.GetItem(). The input box starts with the
        /// existing name, and the new name is applied only when the box returns true. With no
        /// target, no box is shown. Unlike inserting a target, this path does not set DocumentDirty
        /// itself.
        /// </summary>
        private void mnuEdit_Target_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                string strName = "";
                TXTextControl.DocumentTarget target = m_cTextControl.DocumentTargets.GetItem();
                if (target != null)
                {
                    strName = target.Name;
                    if (ANInputBoxDlg.ShowInputBox("Immetti un nome per questo oggetto:", ref strName) == true)
                    {
                        target.Name = strName;
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "ANWord Words Document");
            }
        }
        /// <summary>
        /// Public wrappers over the editor's clipboard, undo and find commands, called by the
        /// edit-menu handlers above.
        /// </summary>
        public void Cut()
        {
            m_cTextControl.Cut();
        }
        public void Copy()
        {
            m_cTextControl.Copy();
        }
        public void Paste()
        {
            m_cTextControl.Paste();
        }
        public void Undo()
        {
            m_cTextControl.Undo();
        }
        public void Redo()
        {
            m_cTextControl.Redo();
        }
        public void Find()
        {
            m_cTextControl.Find();
        }
        private void m_biSelectAll_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.SelectAll();
        }
        private void mnuOptions_HTML_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The options dialog receives the shared file handler and is shown modally.
            ANHTMLOptionsDlg dlgOptions = new ANHTMLOptionsDlg();
            dlgOptions.FileHandler1 = m_cFileHandler1;
            dlgOptions.ShowDialog();
        }
        private void mnuOptions_PDF_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ANPDFOptionsDlg dlgOptions = new ANPDFOptionsDlg();
            dlgOptions.FileHandler1 = m_cFileHandler1;
            dlgOptions.ShowDialog();
        }
        /// <summary>
        /// Enables inserting links and targets according to the CanAdd flags of the editor's
        /// collections. The m_biTarget value set here is overwritten by LoadStatusMenuEdit, which
        /// UpdateSaveStatus calls right after.
        /// </summary>
        private void LoadStatusInsertMenu()
        {
            m_biInsertHyperLink.Enabled = m_cTextControl.HypertextLinks.CanAdd;
            m_biTarget.Enabled = m_cTextControl.DocumentTargets.CanAdd;
        }
        private void mnuInsert_File_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Errors from inserting a file are shown in a message box instead of propagating.
            try
            {
                m_cFileHandler1.Insert();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "ANWord Words Document");
            }
        }
        private void mnuInsert_Image_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Adds a new Image object created without a file, right-aligned. The position and
            // insertion-mode arguments are passed as literals.
            TXTextControl.Image image1 = new TXTextControl.Image();
            m_cTextControl.Images.Add(image1, TXTextControl.HorizontalAlignment.Right, -1, (TXTextControl.ImageInsertionMode)3);
        }
        private void mnuInsert_TextFrame_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            System.Drawing.Size sizeTextFrame = new System.Drawing.Size(2000, 1000);
            TXTextControl.TextFrame textFrame1 = new TXTextControl.TextFrame(sizeTextFrame);
            m_cTextControl.TextFrames.Add(textFrame1, TXTextControl.HorizontalAlignment.Right, -1, (TXTextControl.TextFrameInsertionMode)3);
        }
        private void mnuInsert_Hyperlink_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                ANHyperlinkDlg dlgform = new ANHyperlinkDlg();
                dlgform.txMain = m_cTextControl;
                dlgform.ShowDialog();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "ANWord Words Document");
            }
        }
        private void mnuInsert_Target_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                string strName = "";
                // Creates a target only when the input box returns true, naming it with the text
                // entered. The document is then marked dirty explicitly.
                if (ANInputBoxDlg.ShowInputBox("Nome Oggetto:", ref strName) == true)
                {
                    TXTextControl.DocumentTarget target = new TXTextControl.DocumentTarget(strName);
                    m_cTextControl.DocumentTargets.Add(target);
                    m_cFileHandler1.DocumentDirty = true;
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "ANWord Words Document");
            }
        }

        private void m_biBreak_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The break dialog works on the editor passed through its tx field.
            ANInsertBreakDlg bDlg = new ANInsertBreakDlg();
            bDlg.tx = m_cTextControl;
            bDlg.ShowDialog();
        }
        private void m_tcText_Changed(object sender, System.EventArgs e)
        {
            // Every edit marks the document dirty and refreshes the ribbon. That dirty flag is
            // what triggers the save prompts on drop, New, Open and close.
            m_cFileHandler1.DocumentDirty = true;
            UpdateSaveStatus();
        }
        private void m_tcText_DocumentLinkClicked(object sender, TXTextControl.DocumentLinkEventArgs e)
        {
            // Clicking an in-document link scrolls the editor to that link's destination.
            e.DocumentLink.ScrollTo();
        }
        private void m_tcText_HypertextLinkClicked(object sender, TXTextControl.HypertextLinkEventArgs e)
        {
            // Only targets starting with "http" are passed to Process.Start; that includes
            // "https", while targets such as "mailto:" or local paths are ignored. StartsWith with
            // a string argument is case-sensitive, so "HTTP" does not match.
            if (e.HypertextLink.Target.StartsWith("http") == true)
            {
                System.Diagnostics.Process.Start(e.HypertextLink.Target);
            }
        }
        private void m_tcText_InputPositionChanged(object sender, System.EventArgs e)
        {
            UpdateSaveStatus();
        }
        private void m_tcText_HeaderFooterActivated(object sender, TXTextControl.HeaderFooterEventArgs e)
        {
            // Records the header or footer now being edited. The switch, go-to, remove and status
            // methods all read this value.
            m_ActiveHeaderFooter = e.HeaderFooter;
            UpdateSaveStatus();
        }
        private void m_tcText_HeaderFooterDeactivated(object sender, TXTextControl.HeaderFooterEventArgs e)
        {
            // Clearing the field makes LoadStatusHeaderFooter disable all four header/footer
            // buttons on the refresh that follows.
            m_ActiveHeaderFooter = null;
            UpdateSaveStatus();
        }
        private void m_tcText_GotFocus(object sender, System.EventArgs e)
        {
            UpdateSaveStatus();
        }
        /// <summary>
        /// Shows the view mode and zoom as pressed buttons. Zoom buttons match only exact factors,
        /// so a zoom of 120 leaves all seven up. Header/footer editing is enabled only in page
        /// view.
        /// </summary>
        private void LoadStatusView()
        {
            m_biDraft.Down = (m_cTextControl.ViewMode == TXTextControl.ViewMode.Draft);
            m_biLayoutPrint.Down = (m_cTextControl.ViewMode == TXTextControl.ViewMode.PageView);
            m_biZoom25.Down = (m_cTextControl.ZoomFactor == 25);
            m_biZoom50.Down = (m_cTextControl.ZoomFactor == 50);
            m_biZoom75.Down = (m_cTextControl.ZoomFactor == 75);
            m_biZoom100.Down = (m_cTextControl.ZoomFactor == 100);
            m_biZoom150.Down = (m_cTextControl.ZoomFactor == 150);
            m_biZoom200.Down = (m_cTextControl.ZoomFactor == 200);
            m_biZoom300.Down = (m_cTextControl.ZoomFactor == 300);
            m_biHeadFoot.Enabled = (m_cTextControl.ViewMode == TXTextControl.ViewMode.PageView);
        }
        private void mnuView_Normal_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.ViewMode = TXTextControl.ViewMode.Draft;
        }
        private void mnuView_PageLayout_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.ViewMode = TXTextControl.ViewMode.PageView;
        }
        private void mnuView_HeadersAndFooters_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Starts header/footer editing. A Header is added only when the document has no header
            // or footer at all. Then the mouse-activation, page-specific style is set and the
            // regular Header, if any, is activated. If the document has only footers, no Header
            // exists and nothing is activated.
            try
            {
                if (m_cTextControl.HeadersAndFooters.Count == 0)
                {
                    m_cTextControl.HeadersAndFooters.Add(TXTextControl.HeaderFooterType.Header);
                }
                m_cTextControl.HeaderFooterActivationStyle = (TXTextControl.HeaderFooterActivationStyle.MouseActivation | TXTextControl.HeaderFooterActivationStyle.PageSpecific);
                TXTextControl.HeaderFooter footer_header = m_cTextControl.HeadersAndFooters.GetItem(TXTextControl.HeaderFooterType.Header);
                if (footer_header != null)
                {
                    footer_header.Activate();
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "ANWord Words Document");
            }
        }
        private void mnuView_Zoom_25_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The zoom handlers set exactly the factors that LoadStatusView compares against, so
            // the matching button shows as pressed.
            m_cTextControl.ZoomFactor = 25;
        }
        private void mnuView_Zoom_50_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.ZoomFactor = 50;
        }
        private void mnuView_Zoom_75_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.ZoomFactor = 75;
        }
        private void mnuView_Zoom_100_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.ZoomFactor = 100;
        }
        private void mnuView_Zoom_150_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.ZoomFactor = 150;
        }
        private void mnuView_Zoom_200_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.ZoomFactor = 200;
        }
        private void mnuView_Zoom_300_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.ZoomFactor = 300;
        }
        /// <summary>
        /// Uses the shared save prompt, but stops the close through e.Cancel instead of returning.
        /// Yes with still no file name, or Cancel, keeps the form open; No closes without saving.
        /// SaveAppSettings runs in all three cases, even when the close is cancelled.
        /// </summary>
        private void TxMainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (m_cFileHandler1.DocumentDirty)
            {
                System.Windows.Forms.DialogResult retDlg;
                retDlg = DevExpress.XtraEditors.XtraMessageBox.Show("Salvare le modifiche a " + this.Text + "?", "Info", System.Windows.Forms.MessageBoxButtons.YesNoCancel);
                if (retDlg == System.Windows.Forms.DialogResult.Yes)
                {
                    m_cFileHandler1.FileSave();
                    if (m_cFileHandler1.DocumentFileName == "")
                    {
                        e.Cancel = true;
                    }
                }
                else if (retDlg == System.Windows.Forms.DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
            SaveAppSettings();
        }
        /// <summary>
        /// Persists Properties.Settings.Default as it currently stands. Nothing here copies values
        /// into it, such as the window size and position that LoadAppSettings reads.
        /// </summary>
        private void SaveAppSettings()
        {
            global::BeldaLio.Properties.Settings.Default.Save();
        }
        /// <summary>
        /// Enables the image and text-frame formatting buttons when the parameterless GetItem of
        /// their collections returns an object. The frame-border button mirrors
        /// TextFrameMarkerLines.
        /// </summary>
        private void LoadStatusFormatoMenu()
        {
            m_biImmagine.Enabled = (m_cTextControl.Images.GetItem() != null);
            m_biTextFrame.Enabled = (m_cTextControl.TextFrames.GetItem() != null);
            m_biBorderTextFrame.Down = (m_cTextControl.TextFrameMarkerLines == true);
            // List levels stay between 1 and 10. Inside a list, level 10 enables only the decrease
            // button and level 1 only the increase button; outside a list both are disabled.
            m_biIncrLevel.Enabled = ((m_cTextControl.Selection.ListFormat.Type != TXTextControl.ListType.NoList) && (m_cTextControl.Selection.ListFormat.Level < 10));
            m_biDecrLevel.Enabled = ((m_cTextControl.Selection.ListFormat.Type != TXTextControl.ListType.NoList) && (m_cTextControl.Selection.ListFormat.Level > 1));
        }
        private void mnuFormat_Character_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.FontDialog();
        }
        private void mnuFormat_Paragraph_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.ParagraphFormatDialog();
        }
        private void mnuFormat_Tabs_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.TabDialog();
        }
        private void mnuFormat_Styles_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.FormattingStylesDialog();
        }
        private void mnuFormat_HeadersFooters_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.SectionFormatDialog(1);
        }
        private void mnuFormat_Image_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.ImageAttributesDialog();
        }
        private void mnuFormat_TextFrame_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            m_cTextControl.TextFrameAttributesDialog();
        }
    }
}
