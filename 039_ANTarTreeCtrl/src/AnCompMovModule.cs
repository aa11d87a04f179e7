/*
 * Shows the movement items (MovItem) of the current WBS in the upper grid and the measure rows
 * (MisItem) of the focused movement in the lower grid, and turns user actions into events that a
 * host handles with AcadEventArgs. SetWbs and AddMov bind the upper grid to a WBS's MovItems, and
 * ShowMeasures binds the lower grid to the focused movement's Measures list. Cell edits, and
 * values the host sends back through SetMeasure, AddMeasure and UpdateMeasure, follow the same
 * path: recalculate the measure, then its movement, raise Recalculated, then refresh the grids.
 * PrjManager has to be assigned before the handlers that dereference it run, such as SetWbs,
 * SyncControls and the EDP dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AnTakeOffData;
using ANTarTreeCtrl.Dialogs;
using ANTarTreeCtrl.Dialogs;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace ANTarTreeCtrl
{
    public partial class ANCompMovModule : UserControl
    {
        /// <summary>
        /// Pairs a grid view with the row handle under the mouse when a row menu opened. It is
        /// stored in the menu item's Tag so the click handler knows which row was targeted, even if
        /// focus has moved since.
        /// </summary>
        private class  RowInfo {
            public GridView View;
            public int RowHandle;
            public RowInfo(GridView view, int rowHandle) {
                this.RowHandle = rowHandle;
                this.View = view;
            }
        }
        #region Events
        
        /// <summary>
        /// Each event below is raised only when a handler is attached. With none attached, the
        /// matching button or menu item does nothing.
        /// </summary>
        public event EventHandler<EventArgs>    LoadCompModule;
        public event EventHandler<EventArgs>    Recalculated;
        public event EventHandler<EventArgs>    CalcLinear;
        public event EventHandler<EventArgs>    CalcArea;
        public event EventHandler<EventArgs>    SetLayer;
        public event EventHandler<AcadEventArgs> GetLayer;
        public event EventHandler<MisItemEventArgs> InsertBlock;
        public event EventHandler<AcadEventArgs> ShowObject;
        public event EventHandler<AcadEventArgs> ShowReport;
        public event EventHandler<AcadEventArgs> Print;

        #endregion
        #region Attributes

        /// <summary>
        /// Supplies the current WBS, the EDP list and EDPItems to the handlers. RefreshDataSource
        /// replaces it.
        /// </summary>
        public WbsManager   PrjManager { get; set; }

        #endregion
        #region Constructors

        public ANCompMovModule () : base() {
            InitializeComponent();
            ShowModules(false);
            // Binding an empty typed list makes the grid build its columns from MovItem's
            // properties, so the Columns["..."] lookups below find them before any real data
            // arrives.
            var itemValue = new List<MovItem>();
            EdpGridControl.DataSource = itemValue;
            EdpGridControl.ProcessGridKey += new KeyEventHandler(MovGridControl_ProcessGridKey);

            MovGridView.Columns["ID"].Visible = false;
            MovGridView.Columns["Wbs"].Visible = false;
            MovGridView.Columns["Selected"].Visible = false;
            MovGridView.Columns["Descr"].Width = 90;
            MovGridView.Columns["Um"].Width = 45;
            MovGridView.Columns["Qta"].Width = 48;
            MovGridView.Columns["Price"].Width = 48;
            MovGridView.Columns["Cat"].Visible = false;
            MovGridView.Columns["SubCat"].Visible = false;

            MovGridView.PopupMenuShowing += new PopupMenuShowingEventHandler(MovGridView_PopupMenuShowing);

            // The measure grid needs a bound source too, so that its columns exist for the hiding
            // below. It stays disabled until a real movement is focused.
            SetDummyMeasures();
            // Hidden by position. Other handlers map AbsoluteIndex 2..5 to value slots 1..4, so
            // the column order of MisItem must not change.
            MisGridView.Columns[0].Visible = false;
            MisGridView.Columns[7].Visible = false;
            MisGridView.Columns["MovItem"].Visible = false;
            MisGridView.Columns["PUH"].Visible = false;
            MisGridView.Columns["LUH"].Visible = false;
            MisGridView.Columns["ALH"].Visible = false;
            MisGridView.Columns["LAH"].Visible = false;
            MisGridView.Columns["PDH"].Visible = false;
            MisGridView.OptionsNavigation.EnterMoveNextColumn = true;

            MisGridControl.ProcessGridKey += new KeyEventHandler(MisGridControl_ProcessGridKey);
            
            MisGridView.RowCellStyle += new RowCellStyleEventHandler(MisGridView_RowCellStyle);

            MisGridView.CustomColumnDisplayText += new CustomColumnDisplayTextEventHandler(MisGridView_CustomColumnDisplayText);

            MisGridView.ValidatingEditor += new BaseContainerValidateEditorEventHandler(MisGridView_ValidatingEditor);

            MisGridView.ShowingEditor += new CancelEventHandler(MisGridView_ShowingEditor);

            MisGridView.PopupMenuShowing += new PopupMenuShowingEventHandler(MisGridView_PopupMenuShowing);
            // Only BtnLen stays visible at start, disabled until ShowMeasures enables it.
            // SyncControls(true) shows the other three buttons again.
            BtnArea.Visible = false;
            BtnBlock.Visible = false;
            BtnReport.Visible = false;

        }
        #endregion
        #region CellMerging
        /// <summary>
        /// Replaces the measure grid's row menu with two items, "Variabili" and "Area". Their check
        /// mark only reflects the view's cell-merge option.
        /// </summary>
        private void MisGridView_PopupMenuShowing (object sender, PopupMenuShowingEventArgs e) {
            GridView view = sender as GridView;

            DXMenuItem item;
            if(e.MenuType == GridMenuType.Row) {
                int rowHandle = e.HitInfo.RowHandle;
                e.Menu.Items.Clear();
                item = CreateMenuMisItemCellMerging(view, rowHandle);
                e.Menu.Items.Add(item);
                item = MenuMisItemCellArea(view, rowHandle);
                e.Menu.Items.Add(item);
            }
        }
        /// <summary>
        /// The stored RowInfo goes unused by OnCellMis_CalcArea, which reads the focused column
        /// instead.
        /// </summary>
        private DXMenuCheckItem MenuMisItemCellArea(GridView view, int rowHandle) {
            DXMenuCheckItem item = new DXMenuCheckItem("&Area", view.OptionsView.AllowCellMerge, null, new EventHandler(OnCellMis_CalcArea));
            item.Tag = new RowInfo(view, rowHandle);
            return item;
        }
        private DXMenuCheckItem CreateMenuMisItemCellMerging(GridView view, int rowHandle) {
            DXMenuCheckItem item = new DXMenuCheckItem("&Variabili", view.OptionsView.AllowCellMerge, null, new EventHandler(OnCellMisMergingClick));
            item.Tag = new RowInfo(view, rowHandle);
            return item;
        }


        private void ShowModules(bool bShowModules) {
        }
        /// <summary>
        /// Replaces the movement grid's row menu with Duplicate, Change EDP and Properties, each
        /// tagged with the clicked row.
        /// </summary>
        private void MovGridView_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e) {
            GridView view = sender as GridView;

            DXMenuItem item;
            if(e.MenuType == GridMenuType.Row) {
                int rowHandle = e.HitInfo.RowHandle;
                e.Menu.Items.Clear();
                item = CreateMenuItemDuplicate(view, rowHandle);
                e.Menu.Items.Add(item);
                item = CreateMenuItemChangeEDP(view, rowHandle);
                e.Menu.Items.Add(item);
                item = CreateMenuItemCellMerging(view, rowHandle);
                e.Menu.Items.Add(item);
            }
        }
        private DXMenuCheckItem CreateMenuItemChangeEDP(GridView view, int rowHandle) {
            DXMenuCheckItem item = new DXMenuCheckItem("&Cambia EDP", view.OptionsView.AllowCellMerge, null, new EventHandler(OnCellMovChangeEDP));
            item.Tag = new RowInfo(view, rowHandle);
            return item;
        }
        private DXMenuCheckItem CreateMenuItemDuplicate(GridView view, int rowHandle) {
            DXMenuCheckItem item = new DXMenuCheckItem("&Duplica", view.OptionsView.AllowCellMerge, null, new EventHandler(OnCellMovDuplicateClick));
            item.Tag = new RowInfo(view, rowHandle);
            return item;
        }
        private DXMenuCheckItem CreateMenuItemCellMerging(GridView view, int rowHandle) {
            DXMenuCheckItem item = new DXMenuCheckItem("&Proprietà", view.OptionsView.AllowCellMerge, null, new EventHandler(OnCellMovPropClick));
            item.Tag = new RowInfo(view, rowHandle);
            return item;
        }
        /// <summary>
        /// Opens the EDP list over PrjManager.EDP. On OK the row's EdpVoice is replaced with the
        /// chosen TarVoice and the movement is recalculated before the refresh and the Recalculated
        /// event. Cancel leaves the row unchanged.
        /// </summary>
        private void OnCellMovChangeEDP(object sender, EventArgs e) {
            var info = ((DXMenuCheckItem)sender).Tag as RowInfo;

            var item = MovGridView.GetRow(info.RowHandle) as MovItem;
            if (item == null)
                return;
            var dialog =  new ANEdpListDlg(PrjManager.EDP);
            var response = dialog.ShowDialog();
            if (response != DialogResult.OK)
                return;

            item.EdpVoice = dialog.TarVoice;
            item.Calc();
            EdpGridControl.RefreshDataSource();
            if (Recalculated != null)
                Recalculated(this, e);
        }

        /// <summary>
        /// The copy built by MovItem's copy constructor is appended to the current WBS's MovItems.
        /// After SetWbs this is the list the grid shows, so the copy appears as the last row.
        /// </summary>
        private void OnCellMovDuplicateClick(object sender, EventArgs e) {
            var info = ((DXMenuCheckItem)sender).Tag as RowInfo;

            var item = MovGridView.GetRow(info.RowHandle) as MovItem;
            if (item == null)
                return;

            var newItem = new MovItem(item);
            PrjManager.CurWbs.MovItems.Add(newItem);
            if (Recalculated != null)
                Recalculated(this, e);
            EdpGridControl.RefreshDataSource();
        }

        /// <summary>
        /// The dialog edits the row's EdpVoice directly. The movement itself is not recalculated
        /// here, only Recalculated is raised and the grid refreshed.
        /// </summary>
        private void OnCellMovPropClick(object sender, EventArgs e) {
            var info = ((DXMenuCheckItem)sender).Tag as RowInfo;

            var item = MovGridView.GetRow(info.RowHandle) as MovItem;
            if (item == null)
                return;
            var dialog = new ANTarVoiceDlg(item.EdpVoice);
            var response = dialog.ShowDialog();
            if (response != DialogResult.OK)
                return;
            if (Recalculated != null)
                Recalculated(this, e);
            EdpGridControl.RefreshDataSource();
        }
        /// <summary>
        /// Only value columns (absolute index 2 to 5) raise CalcArea. For example, focused column 1
        /// or 6 returns silently.
        /// </summary>
        private void OnCellMis_CalcArea(object sender, EventArgs e) {
            int iCol = MisGridView.FocusedColumn.AbsoluteIndex;
            if (iCol <= 1 || iCol > 5) {
                return;
            }
            if (CalcArea != null)
                CalcArea(this, e);
        }
        /// <summary>
        /// Works on the first selected row, not the RowInfo in the menu tag. ANVarMngrDlg is built
        /// from the row's parent movement. On OK, the chosen VarItem goes into slot AbsoluteIndex -
        /// 1, so column 3 fills slot 2. The measure is calculated before its movement so the
        /// movement total includes the new value.
        /// </summary>
        private void OnCellMisMergingClick(object sender, EventArgs e) {
            var item = MisGridView.GetRow(MisGridView.GetSelectedRows()[0]) as MisItem;
            if (item == null) {
                return;
            }
            var dialog = new ANVarMngrDlg(item.MovItem);
            var response = dialog.ShowDialog();
            if (response != DialogResult.OK)
                return;
            int iIndex = MisGridView.FocusedColumn.AbsoluteIndex - 1;
            item.SetVar(iIndex, dialog.VarItem);
            item.Calc();
            MisGridControl.RefreshDataSource();
            item.MovItem.Calc();
            if (Recalculated != null)
                Recalculated(this, e);
            EdpGridControl.RefreshDataSource();

        }

        #endregion
        #region Movs

        private void SetDummyMeasures () {
            // A placeholder movement with handle 0, used only for its empty Measures list.
            MovItem eDummy = new MovItem(0);
            MisGridControl.DataSource = eDummy.Measures;
            MisGridControl.Enabled = false;
        }

        private void MovGridControl_ProcessGridKey (object sender, KeyEventArgs e) {

			// Before deleting, the measure grid is switched to the placeholder and the callback
			// buttons disabled. Otherwise the lower grid would keep editing measures of the
			// removed movement.
			if(e.KeyCode == Keys.Delete) {
                SetDummyMeasures();
                SyncCallBackButtons(false);
                int iFocDs = MovGridView.FocusedRowHandle;
                MovGridView.DeleteRow(iFocDs);
            }
        }
        #endregion
        #region Measures
        /// <summary>
        /// In value columns 2 to 5 the text is blanked when Check(slot) is false. For example,
        /// column 4 asks Check(3).
        /// </summary>
        private void MisGridView_CustomColumnDisplayText (object sender, CustomColumnDisplayTextEventArgs e) {
            int iCol = e.Column.AbsoluteIndex;

            var item = MisGridView.GetRow(e.ListSourceRowIndex) as MisItem;
            if (item != null) {
                if (iCol > 1 && iCol < 6) {
                    if (!item.Check(iCol - 1)) {
                        e.DisplayText = String.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Tints every cell whose slot has a linked drawing object, found by
        /// GetObject(AbsoluteIndex - 1), in a light orange.
        /// </summary>
        private void MisGridView_RowCellStyle(object sender, RowCellStyleEventArgs e) {
            int iCol = e.Column.AbsoluteIndex;

            var item = MisGridView.GetRow(e.RowHandle) as MisItem;
            if (item != null) {
                if (item.GetObject(iCol-1) != null) {
                    e.Appearance.BackColor = Color.FromArgb(255, 232, 178);
                }
            }
        }

        private void MisGridView_ValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e) {
            var val = e.Value;
            // Slot is AbsoluteIndex - 1. Only slots 1 to 4 (columns 2 to 5) go through
            // MisItem.SetValue. Other columns keep the grid's normal editing.
            int iCol = MisGridView.FocusedColumn.AbsoluteIndex - 1;
            if (iCol < 1 || iCol > 4) {
                return;
            }

            var edit = MisGridView as GridView;
            string valData = null;
            // The editor's current text is used rather than e.Value. If the view is not editing,
            // valData stays null and nothing is written.
            if (edit != null && edit.IsEditing) {
                valData = edit.EditingValue.ToString();
            }
            MisItem eMesItem = MisGridView.GetFocusedRow() as MisItem;
            if (eMesItem != null && valData != null) {
                eMesItem.SetValue(iCol, valData);
                // Measure first, then movement, so Recalculated reports totals that include this
                // edit.
                eMesItem.Calc();
                eMesItem.MovItem.Calc();
                if (Recalculated != null)
                    Recalculated(this, e);
                EdpGridControl.RefreshDataSource();
            }
        }

        /// <summary>
        /// Enter or Tab on the second-to-last visible column moves to the next row's Descr cell and
        /// opens its editor. For example, with 6 visible columns the trigger is visible index 4.
        /// </summary>
        private void MisGridControl_ProcessGridKey (object sender, KeyEventArgs e) {
            if(e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab) {
                if(MisGridView.FocusedColumn.VisibleIndex == MisGridView.VisibleColumns.Count - 2) {
                    // On the last data row a new empty measure is appended to the focused movement
                    // first, so the next row always exists.
                    if(MisGridView.GetFocusedDataSourceRowIndex() == MisGridView.DataRowCount - 1) {
                        MovItem eMov = MovGridView.GetFocusedRow() as MovItem;
                        eMov.AddMeasure();
                    }
                    MisGridControl.RefreshDataSource();
                    int iFocus = MisGridView.FocusedRowHandle;
                    MisGridView.FocusedRowHandle = iFocus + 1;
                    MisGridView.FocusedColumn = MisGridView.Columns["Descr"];
                    // Suppresses the key so the grid does not also apply its own Enter or Tab
                    // navigation after the focus change.
                    e.SuppressKeyPress = true;
                    MisGridView.ShowEditor();
                }
            }
        }
        #endregion
        #region User Methods

        /// <summary>
        /// A null WBS only clears the upper grid and leaves PrjManager.CurWbs unchanged. Otherwise
        /// the WBS becomes current and the measures of its focused movement are shown.
        /// </summary>
        public void SetWbs (WbsItem cWbs) {
            if (cWbs == null) {
                EdpGridControl.DataSource = null;
                return;
            }
            EdpGridControl.DataSource = cWbs.MovItems;
            EdpGridControl.RefreshDataSource();
            PrjManager.CurWbs = cWbs;
            ShowMeasures();
        }
        /// <summary>
        /// The voice is registered through AddEDP and the returned voice is the one stored. The new
        /// movement takes the manager's NewHandle, starts with one empty measure and is linked to
        /// the current WBS.
        /// </summary>
        public void AddMov(WbsManager cMngr, TarVoice cVoice) {
            cVoice = cMngr.AddEDP(cVoice);
            WbsItem eWbs = cMngr.CurWbs;
            MovItem newItem = new MovItem(cMngr.NewHandle);
            newItem.AddMeasure();
            newItem.Wbs = eWbs;
            newItem.EdpVoice = cVoice;
            eWbs.MovItems.Add(newItem);

            EdpGridControl.DataSource = eWbs.MovItems;
            EdpGridControl.RefreshDataSource();
        }
        /// <summary>
        /// Focuses, selects and scrolls to the top the row at RowCount - 1, then shows its
        /// measures. On an empty grid that index is -1.
        /// </summary>
        public void SelectLast () {
            MovGridView.Focus();
            int iLast = MovGridView.RowCount - 1;
            (EdpGridControl.DefaultView as GridView).FocusedRowHandle = iLast;
            int iRowHandle = iLast;
            MovGridView.ClearSelection();
            MovGridView.SelectRow(iRowHandle);
            MovGridView.FocusedRowHandle = iRowHandle;
            MovGridView.TopRowIndex = iRowHandle;
            ShowMeasures();
        }
        #endregion
        #region Handler
        private void MovGridControl_Click(object sender, EventArgs e) {
            ShowMeasures();
        }

        /// <summary>
        /// With a focused movement, the lower grid is bound to its Measures and enabled. Column 0
        /// is hidden again after each rebinding. Without one, the tool buttons and the grid are
        /// disabled but the old source stays bound.
        /// </summary>
        private void ShowMeasures () {
            MovItem eMov = MovGridView.GetFocusedRow() as MovItem;
            if (eMov != null) {
                MisGridControl.DataSource = eMov.Measures;
                MisGridControl.RefreshDataSource();
                MisGridControl.Enabled = true;
                MisGridView.Columns[0].Visible = false;
                UpdateToolBut(true);
                return;
            }
            UpdateToolBut(false);
            MisGridControl.Enabled = false;
        }

        #endregion
        #region CallBacks
        /// <summary>
        /// Host callback with a value measured in the drawing. It is written into the focused slot
        /// (AbsoluteIndex - 1, 1 to 4) as "{0:N2}", so 12.345 becomes "12.35" with culture
        /// separators. The drawing object and calc mode are linked to that slot, and the calculated
        /// text goes into PD. The method returns the measure, or null when focus is outside the
        /// value columns or no row is focused.
        /// </summary>
        public Object SetMeasure (double dVal, AcadEventArgs e) {
			int iCol = MisGridView.FocusedColumn.AbsoluteIndex - 1;
            MisItem mis = null;
            if (iCol >= 1 && iCol <= 4) {
                var edit = MisGridView as GridView;
                if ( edit != null && edit.IsEditing) {
                    var valData = edit.EditingValue.ToString();
                }
                mis = MisGridView.GetFocusedRow() as MisItem;
                if (mis != null) {
                    mis.SetValue(iCol, String.Format("{0:N2}",dVal));
                    mis.SetObject(iCol, e.EntDBObject, e.ModeCalc, e.HandleDbObject );
                    String sCalc = mis.Calc();
                    mis.PD = sCalc;
                    MisGridControl.RefreshDataSource();
                }
                // The focused movement is recalculated so its quantity includes the new value, and
                // the host is told through Recalculated.
                MovItem mov = MovGridView.GetFocusedRow() as MovItem;
                if (mov != null) {
                    mov.Calc();
                    if (Recalculated != null)
                        Recalculated(this, e);
                    EdpGridControl.RefreshDataSource();
                }
            }
            return mis;
        }
        /// <summary>
        /// Like SetMeasure, but it always writes slot 1, whatever column has focus.
        /// </summary>
        public Object AddMeasure(double dVal, AcadEventArgs e) {
            int iCol = 1;
            MisItem mis = null;
            if(iCol >= 1 && iCol <= 4) {
                var edit = MisGridView as GridView;
                if(edit != null && edit.IsEditing) {
                    var valData = edit.EditingValue.ToString();
                }
                mis = MisGridView.GetFocusedRow() as MisItem;
                if(mis != null) {
                    mis.SetValue(iCol, String.Format("{0:N2}", dVal));
                    mis.SetObject(iCol, e.EntDBObject, e.ModeCalc, e.HandleDbObject);
                    String sCalc = mis.Calc();
                    mis.PD = sCalc;
                    MisGridControl.RefreshDataSource();
                }
                MovItem mov = MovGridView.GetFocusedRow() as MovItem;
                if(mov != null) {
                    mov.Calc();
                    if(Recalculated != null)
                        Recalculated(this, e);
                    EdpGridControl.RefreshDataSource();
                }
            }
            return mis;
        }
    
        /// <summary>
        /// Appends a measure with the given description to the focused movement and returns it. It
        /// returns null on empty text or when no movement is focused. The AcadEventArgs is not
        /// read, so callers may pass null.
        /// </summary>
        public Object AddDescr ( String csData,  AcadEventArgs e) {
            if (String.IsNullOrEmpty(csData))
                return null;
            MovItem eMov    = MovGridView.GetFocusedRow() as MovItem;
            if (eMov == null)
                return null;
            MisItem cItem   = eMov.AddMeasure();
            cItem.Descr     = csData;
            MisGridControl.RefreshDataSource();
            return cItem;
        }
        /// <summary>
        /// Host callback when a linked drawing object changes. The measure takes the new formatted
        /// value and object, then it and its owning movement are recalculated. Recalculated is
        /// raised only when the measure grid is visible and the focused movement owns this measure.
        /// The upper grid is refreshed in every non-null case.
        /// </summary>
        public void UpdateMeasure(double dVal, MisItem cMisItem, AcadEventArgs e) {
            if (cMisItem != null) {
                cMisItem.UpdateSubItem(String.Format("{0:N2}", dVal), e.EntDBObject);
                String sCalc = cMisItem.Calc();
                cMisItem.PD = sCalc;
                cMisItem.MovItem.Calc();
                MisGridControl.RefreshDataSource();
                if (MisGridControl.Visible) {
                    MovItem cMovItem = MovGridView.GetFocusedRow() as MovItem;
                    if (cMovItem != null && cMovItem.Own(cMisItem)) {
                        cMovItem.Calc();
                        if (Recalculated != null)
                            Recalculated(this, e);
                    }
                }
                EdpGridControl.RefreshDataSource();
            }
        }

        /// <summary>
        /// Adds a measure whose description is the technique text in e.TAG. An empty TAG or no
        /// focused movement adds nothing.
        /// </summary>
        public void UpdateLayerTecnique(AcadEventArgs e) {
            String tecn = e.TAG;
            MovItem eMov = MovGridView.GetFocusedRow() as MovItem;
            if (eMov != null && !String.IsNullOrEmpty(tecn)) {
                MisItem cItem = eMov.AddMeasure();
                cItem.Descr = tecn;
                MisGridControl.RefreshDataSource();
            }
        }
        #endregion 

        #region UIEventHandler

        private void BtnLen_Click (object sender, EventArgs e) {
            // On the description and the columns around it the technique menu opens; a value column takes a length.
            int iCol = MisGridView.FocusedColumn.AbsoluteIndex;
            if(iCol <= 1 || iCol > 5) {
                CtxMnuRule.Show(Cursor.Position);
                return;
            }
            if(CalcLinear != null)
                CalcLinear(this, e);
        }

        /// <summary>
        /// Unlike BtnLen, a non-value column does nothing here.
        /// </summary>
        private void BtnArea_Click (object sender, EventArgs e) {
            int iCol = MisGridView.FocusedColumn.AbsoluteIndex;
            if(iCol <= 1 || iCol > 5) {
                return;
            }
            if(CalcArea != null)
                CalcArea(this, e);
        }

        /// <summary>
        /// Raises InsertBlock with the focused measure and mode BLOCK, only from value columns 2 to
        /// 5.
        /// </summary>
        private void BtnBlock_Click (object sender, EventArgs e) {
            int iCol = MisGridView.FocusedColumn.AbsoluteIndex;
            if(iCol <= 1 || iCol > 5) {
                return;
            }
            if(InsertBlock != null) {
                MisItem eItem = MisGridView.GetFocusedRow() as MisItem;
                if(eItem != null) {
                    MisItemEventArgs args = new MisItemEventArgs();
                    args.Item = eItem;
                    args.eModeCalc = EntModeCalc.BLOCK;
                    InsertBlock(this, args);
                }
            }
        }

        /// <summary>
        /// Toggles between measure mode and the EDP list, based on whether the measure grid is
        /// visible now.
        /// </summary>
        private void BtnEDPMov_Click (object sender, EventArgs e) {
            SyncControls(!MisGridControl.Visible);
        }

        /// <summary>
        /// Also covers BtnReport, which UpdateToolBut leaves alone.
        /// </summary>
        private void SyncCallBackButtons (bool bMeasure) {
            BtnLen.Enabled = bMeasure;
            BtnArea.Enabled = bMeasure;
            BtnBlock.Enabled = bMeasure;
            BtnReport.Enabled = bMeasure;
        }
        /// <summary>
        /// true shows the measure buttons and grid and rebinds the upper grid to the current WBS's
        /// movements, so CurWbs must be set. false binds the upper grid to PrjManager.EDPItems. The
        /// button caption then names the mode a click returns to.
        /// </summary>
        private void SyncControls (bool bMeasures) {
            if (bMeasures) {
                BtnEDPMov.Text = "EDP";
                BtnLen.Visible = bMeasures;
                BtnArea.Visible = bMeasures;
                BtnBlock.Visible = bMeasures;
                BtnReport.Visible = bMeasures;
                MisGridControl.Visible = bMeasures;
                EdpGridControl.DataSource = PrjManager.CurWbs.MovItems;
                EdpGridControl.RefreshDataSource();
            } else {
                BtnEDPMov.Text = "Measures";
                BtnLen.Visible = bMeasures;
                BtnArea.Visible = bMeasures;
                BtnBlock.Visible = bMeasures;
                BtnReport.Visible = bMeasures;
                MisGridControl.Visible = bMeasures;
                EdpGridControl.DataSource = PrjManager.EDPItems;
                EdpGridControl.RefreshDataSource();
            }
        }

        /// <summary>
        /// Swaps the manager but does not rebind either grid. The sources bound now are refreshed.
        /// </summary>
        public void RefreshDataSource(WbsManager wbsManager) {
            PrjManager = wbsManager;
            EdpGridControl.RefreshDataSource();
            MisGridControl.RefreshDataSource();
        }
        /// <summary>
        /// Leaves BtnReport's state unchanged.
        /// </summary>
        private void UpdateToolBut(bool bVal) {
            BtnLen.Enabled = bVal;
            BtnArea.Enabled = bVal;
            BtnBlock.Enabled = bVal;
        }
        /// <summary>
        /// Columns 0, 1 and 6 edit as plain text and disable the measurement buttons. In value
        /// columns the buttons are enabled. If the slot has a linked object, the host is asked to
        /// show it and editing is cancelled, so the value stays driven by the drawing. This relies
        /// on a focused measure row.
        /// </summary>
        private void MisGridView_ShowingEditor(object sender, CancelEventArgs e) {
            MisItem eMeasures = MisGridView.GetFocusedRow() as MisItem;

            int iCol = MisGridView.FocusedColumn.AbsoluteIndex;
            if ( iCol == 1 || iCol == 6 || iCol == 0) {
                SyncCallBackButtons(false);
                return;
            }
            SyncCallBackButtons(true);
            iCol--;
            Object dbObject = eMeasures.GetObject(iCol);
            if (dbObject != null) {
                if (ShowObject != null) {
                    var args        = new AcadEventArgs();
                    args.EntDBObject= dbObject;
                    args.Mode       = EntAction.SHOWOBJECT;
                    args.MovItem    = eMeasures.MovItem;
                    ShowObject(this, args);
                }
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Asks the host for a report on the focused movement. Nothing happens without one.
        /// </summary>
        private void BtnReport_Click(object sender, EventArgs e) {
            MovItem eMov = MovGridView.GetFocusedRow() as MovItem;
            if (eMov == null)
                return;
            if (ShowReport != null) {
                var args = new AcadEventArgs();
                args.Mode = EntAction.REPORT_ITEM;
                args.MovItem = eMov;
                ShowReport(this, args);
            }
        }

        private void BtnLoadModule_Click(object sender, EventArgs e) {
            CtxMovMenu.Show(Cursor.Position);
        }

        /// <summary>
        /// Runs only when a LoadCompModule handler exists. The chosen .qxml file is imported into a
        /// separate WbsManager, and a failure shows Import's LastError.
        /// </summary>
        private void MenuItemLoadModule_Click(object sender, EventArgs e) {
            if (LoadCompModule != null) {
                var fileDialog = new OpenFileDialog();
                fileDialog.Filter = "Wbs Project(*.qxml)|*.qxml";

                // Show OpenDialog
                if (fileDialog.ShowDialog(this) != DialogResult.OK)
                    return;
                var Xml = new Import();
                var Mngr = new WbsManager();
                // Import wbs project
                var sFile = fileDialog.FileName;
                if (!Xml.ImportXml(Mngr, sFile, false)) {
                    MessageBox.Show(Xml.LastError);
                    return;
                }
                // Merge
                string filename = System.IO.Path.GetFileNameWithoutExtension(fileDialog.FileName);
                // Merges into the current WBS under the file name without extension. If the merge
                // fails, nothing is refreshed and no event is raised.
                if (!PrjManager.MergeModule(filename, PrjManager.CurWbs, Mngr))
                    return;
                RefreshDataSource(PrjManager);
                LoadCompModule(this, e);
            }
        }
        private void MenuItemSaveModule_Click(object sender, EventArgs e) {
            // Check List
            if (MovGridView.SelectedRowsCount == 0)
                return;
            // Clears the manager's earlier selection first, then marks each selected movement, so
            // the export covers only these rows.
            var rows = MovGridView.GetSelectedRows();
            PrjManager.Unselect();
            // Prepare Selection
            for (int i = 0; i < rows.Count(); i++ ) {
                MovItem iMov = MovGridView.GetRow(rows[i]) as MovItem;
                PrjManager.SetupSelection(iMov);
            }
            
            // Preset Path
            string sFile = @"C:\Melbelix Group\TakeOff\Templates";
            // Creates the template folder if it is missing, so the dialog can open there.
            System.IO.Directory.CreateDirectory(sFile);
            // Save
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = "Melbelix TakeOff|*.qxml";
            fileDialog.InitialDirectory = sFile;
            fileDialog.Title = "Save TakeOff to File";

            // Show SaveDialog
            if (fileDialog.ShowDialog() != DialogResult.OK) {
                return;
            }
            // Cambio nome wbs principale come nome file (temporaneo)
            sFile = System.IO.Path.GetFileNameWithoutExtension(fileDialog.FileName);
            // The current WBS takes the chosen file name without extension, so the saved file
            // carries that name.
            PrjManager.CurWbs.Name = sFile;

            // Save to File
            if (!Export.Save(PrjManager, fileDialog.FileName, true)) {
                // The selection marks are cleared on failure as well as on success.
                PrjManager.Unselect();
                MessageBox.Show(Export.LastError);
                return;
            }
            PrjManager.Unselect();
        }
        
        private void CtxMovMenu_Opening (object sender, CancelEventArgs e){
            int rowCount = MovGridView.SelectedRowsCount;
            // Items[1] is Save Module, in the designer's item order. Saving needs at least one
            // selected row, while loading stays enabled.
            CtxMovMenu.Items[1].Enabled = rowCount > 0;
        }

        /// <summary>
        /// Adds a measure described as "[DET]" through AddDescr.
        /// </summary>
        private void minusTech_Click (object sender, EventArgs e) {
            AddDescr("[DET]", null);
        }

        private void BtnBlock_Click_1(object sender, EventArgs e) {

        }

        /// <summary>
        /// The Selezione items raise SetLayer and the Layer Corrente items raise GetLayer. TAG
        /// tells the host which technique is meant: "LIN", "AREA" or "INST".
        /// </summary>
        private void subLinearSelect_Click (object sender, EventArgs e) {
            if (SetLayer != null) {
                var args = new AcadEventArgs();
                args.TAG = "LIN";
                SetLayer(this, args);
            }
        }

        private void subAreaSelect_Click (object sender, EventArgs e) {
            if (SetLayer != null) {
                var args = new AcadEventArgs();
                args.TAG = "AREA";
                SetLayer(this, args);
            }
        }

        /// <summary>
        /// Same technique tag as subLinearSelect, but asks the host through GetLayer.
        /// </summary>
        private void subLinearLayer_Click (object sender, EventArgs e) {
            if (GetLayer != null) {
                var args = new AcadEventArgs();
                args.TAG = "LIN";
                GetLayer(this, args);
            }
        }

        private void subAreaLayer_Click (object sender, EventArgs e) {
            if (GetLayer != null) {
                var args = new AcadEventArgs();
                args.TAG = "AREA";
                GetLayer(this, args);
            }
        }

        /// <summary>
        /// Asks the host to print, with TAG "PRINT".
        /// </summary>
        private void btnPrint_Click (object sender, EventArgs e) {
            if (Print != null) {
                var args = new AcadEventArgs();
                args.TAG = "PRINT";
                Print(this, args);
            }
        }
        /// <summary>
        /// Instance variant of the Selezione action, with TAG "INST".
        /// </summary>
        private void subInstSelect_Click(object sender, EventArgs e) {
            if (SetLayer != null) {
                var args = new AcadEventArgs();
                args.TAG = "INST";
                SetLayer(this, args);
            }
        }

        private void subInstLayer_Click(object sender, EventArgs e) {
            if (GetLayer != null) {
                var args = new AcadEventArgs();
                args.TAG = "INST";
                GetLayer(this, args);
            }
        }
        #endregion
    }
}
