// Stand-in for DevExpress.XtraGrid (GridControl, GridView, GridColumn and the view events): the members
// 039_ANTarTreeCtrl and 043_MelbelixRTK call. The view holds the rows, columns (made from the source's fields
// unless the caller gave its own), focus, selection and editing state; the control shows them in a Windows Forms
// DataGridView, a column whose ColumnEdit is a button edit as a button that raises its Click on its row.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn { public bool AllowEdit { get; set; } = true; public DefaultBoolean AllowGroup { get; set; } = DefaultBoolean.Default; }

    /// <summary>One field of the rows; AbsoluteIndex is its place among all columns, VisibleIndex among the shown ones (-1 hidden).</summary>
    public class GridColumn
    {
        internal ColumnView View;
        internal PropertyDescriptor Property;
        internal bool Auto;
        private string name;
        public string FieldName { get; set; } = "";
        public string Name { get => name ?? "col" + FieldName; set => name = value; }
        public string Caption { get; set; }
        public int Width { get; set; } = 75;
        public int AbsoluteIndex => View?.Columns.IndexOf(this) ?? -1;
        public RepositoryItem ColumnEdit { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        private bool visible = true;
        public bool Visible { get => visible; set { visible = value; View?.LayoutChanged(); } }
        /// <summary>Setting it shows (0 and up) or hides (-1) the column; the columns keep the order they were added in.</summary>
        public int VisibleIndex { get => View == null || !Visible ? -1 : View.VisibleColumns.IndexOf(this); set => Visible = value >= 0; }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly ColumnView view;
        internal GridColumnCollection(ColumnView view) { this.view = view; }
        public GridColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);
        public void AddRange(GridColumn[] columns) { foreach (GridColumn c in columns) Add(c); }
        protected override void InsertItem(int index, GridColumn item) { item.View = view; base.InsertItem(index, item); }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public GridColumn Column { get; internal set; }
        public int ListSourceRowIndex { get; internal set; }
        public object Value { get; internal set; }
        public string DisplayText { get; set; }
    }
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    public class RowCellStyleEventArgs : EventArgs
    {
        public GridColumn Column { get; internal set; }
        public int RowHandle { get; internal set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public GridControl GridControl { get; set; }
        public event EventHandler Click;
        public event EventHandler DoubleClick;
        internal void RaiseClick() => Click?.Invoke(this, EventArgs.Empty);
        internal void RaiseDoubleClick() => DoubleClick?.Invoke(this, EventArgs.Empty);
        internal virtual void DataSourceChanged() { }
        internal virtual void LayoutChanged() { }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>The rows and columns of the data source, with the focused row and column and the selection.</summary>
    public class ColumnView : BaseView
    {
        internal List<object> Rows = new List<object>();
        private readonly List<int> selected = new List<int>();
        private int focusedRow = -1;

        public ColumnView() { Columns = new GridColumnCollection(this); }
        public GridColumnCollection Columns { get; }
        public List<GridColumn> VisibleColumns => Columns.Where(c => c.Visible).ToList();
        public GridColumn FocusedColumn { get; set; }
        public int TopRowIndex { get; set; }
        public bool IsEditing { get; internal set; }
        public object EditingValue { get; set; }

        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event BaseContainerValidateEditorEventHandler ValidatingEditor;
        public event CancelEventHandler ShowingEditor;

        /// <summary>Reads the rows again; unless the caller gave its own columns, they are made when the source's item type changes.</summary>
        internal override void DataSourceChanged()
        {
            object ds = GridControl?.DataSource;
            Rows = DataSourceReader.Rows(ds);
            PropertyDescriptorCollection fields = DataSourceReader.Fields(ds);
            bool sameFields = Columns.Count == fields.Count && Columns.Select(c => c.FieldName).SequenceEqual(fields.Cast<PropertyDescriptor>().Select(p => p.Name));
            if (!sameFields && Columns.All(c => c.Auto))
            {
                Columns.Clear();
                foreach (PropertyDescriptor p in fields)
                    Columns.Add(new GridColumn { Auto = true, FieldName = p.Name, Caption = p.DisplayName });
                FocusedColumn = VisibleColumns.FirstOrDefault();
            }
            foreach (GridColumn c in Columns) c.Property = fields.Find(c.FieldName ?? "", false);
            selected.RemoveAll(r => r >= Rows.Count);
            if (focusedRow >= Rows.Count) focusedRow = Rows.Count - 1;
            if (focusedRow < 0 && Rows.Count > 0) focusedRow = 0;
            GridControl?.Redraw();
        }

        internal override void LayoutChanged() => GridControl?.Redraw();

        public int RowCount => Rows.Count;
        public int DataRowCount => Rows.Count;
        public object GetRow(int rowHandle) => rowHandle >= 0 && rowHandle < Rows.Count ? Rows[rowHandle] : null;
        public object GetFocusedRow() => GetRow(focusedRow);
        public int GetFocusedDataSourceRowIndex() => focusedRow;

        public int FocusedRowHandle
        {
            get => focusedRow;
            set { focusedRow = value < 0 ? -1 : Math.Min(value, Rows.Count - 1); GridControl?.ShowFocus(); }
        }

        public int[] GetSelectedRows() => selected.Count > 0 ? selected.ToArray() : focusedRow >= 0 ? new[] { focusedRow } : new int[0];
        public int SelectedRowsCount => GetSelectedRows().Length;
        public void SelectRow(int rowHandle) { if (rowHandle >= 0 && rowHandle < Rows.Count && !selected.Contains(rowHandle)) selected.Add(rowHandle); }
        public void ClearSelection() => selected.Clear();
        internal void SetSelection(IEnumerable<int> rows) { selected.Clear(); selected.AddRange(rows); }

        /// <summary>Removes the row from the bound list.</summary>
        public void DeleteRow(int rowHandle)
        {
            object row = GetRow(rowHandle);
            if (row == null) return;
            if (ListBindingHelper.GetList(GridControl.DataSource) is System.Collections.IList list && !list.IsReadOnly && !list.IsFixedSize) list.Remove(row);
            DataSourceChanged();
        }

        public object GetRowCellValue(int rowHandle, GridColumn column) => GetRow(rowHandle) is object r && column?.Property != null ? column.Property.GetValue(r) : null;

        /// <summary>The text a cell shows, after CustomColumnDisplayText.</summary>
        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            object v = GetRowCellValue(rowHandle, column);
            var e = new CustomColumnDisplayTextEventArgs { Column = column, ListSourceRowIndex = rowHandle, Value = v, DisplayText = v == null ? "" : Convert.ToString(v) };
            CustomColumnDisplayText?.Invoke(this, e);
            return e.DisplayText;
        }

        /// <summary>Opens the editor of the focused cell unless ShowingEditor cancels it; true when open.</summary>
        public bool ShowEditor()
        {
            if (!Editable || FocusedColumn == null || GetFocusedRow() == null || !FocusedColumn.OptionsColumn.AllowEdit) return false;
            var c = new CancelEventArgs();
            ShowingEditor?.Invoke(this, c);
            if (c.Cancel) return false;
            IsEditing = true;
            EditingValue = GetRowCellValue(focusedRow, FocusedColumn);
            return true;
        }

        /// <summary>Validates the editing value (ValidatingEditor) and stores it in the focused cell.</summary>
        public bool PostEditor()
        {
            if (!IsEditing) return true;
            var e = new BaseContainerValidateEditorEventArgs(EditingValue);
            ValidatingEditor?.Invoke(this, e);
            if (!e.Valid) return false;
            IsEditing = false;
            object row = GetFocusedRow();
            PropertyDescriptor p = FocusedColumn?.Property;
            if (row != null && p != null && !p.IsReadOnly) p.SetValue(row, DataSourceReader.Convert(e.Value, p.PropertyType));
            GridControl?.Redraw();
            return true;
        }

        public void CloseEditor() => PostEditor();
        public void HideEditor() => IsEditing = false;
        public void Focus() => GridControl?.Focus();

        internal virtual bool Editable => true;
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GridMenuType { User, Column, Group, Row, Footer, Summary }

    public class GridHitInfo
    {
        public int RowHandle { get; internal set; } = -1;
        public GridColumn Column { get; internal set; }
        public bool InRow => RowHandle >= 0;
    }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public GridMenuType MenuType { get; internal set; }
        public GridHitInfo HitInfo { get; internal set; }
        public DXPopupMenu Menu { get; internal set; }
        public bool Allow { get; set; } = true;
    }
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class GridOptionsBehavior { public bool Editable { get; set; } = true; }
    public class GridOptionsEditForm { public int PopupEditFormWidth { get; set; } }
    public class GridOptionsSelection { public bool MultiSelect { get; set; } public DefaultBoolean ShowCheckBoxSelectorInColumnHeader { get; set; } public bool UseIndicatorForSelection { get; set; } = true; }
    public class GridOptionsView { public bool ShowGroupPanel { get; set; } = true; public bool AllowCellMerge { get; set; } }
    public class GridOptionsNavigation { public bool EnterMoveNextColumn { get; set; } }
    public class GridOptionsCustomization { public bool AllowColumnMoving { get; set; } = true; public bool AllowFilter { get; set; } = true; public bool AllowGroup { get; set; } = true; }
    public class GridOptionsDragDrop { public bool AllowDataReordering { get; set; } public bool AllowSortedDataDragDrop { get; set; } }
    public class GridOptionsMenu { public bool EnableColumnMenu { get; set; } = true; }
    public class GridOptionsPrint { public bool PrintGroupFooter { get; set; } = true; }

    public class GridView : ColumnView
    {
        public GridView() { }
        public GridView(GridControl grid) { GridControl = grid; }
        public int DetailHeight { get; set; }
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsEditForm OptionsEditForm { get; } = new GridOptionsEditForm();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsDragDrop OptionsDragDrop { get; } = new GridOptionsDragDrop();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsPrint OptionsPrint { get; } = new GridOptionsPrint();
        public bool ActiveFilterEnabled { get; set; } = true;
        internal override bool Editable => OptionsBehavior.Editable;

        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event RowCellStyleEventHandler RowCellStyle;

        internal AppearanceObject CellStyle(int rowHandle, GridColumn column)
        {
            var e = new RowCellStyleEventArgs { RowHandle = rowHandle, Column = column };
            RowCellStyle?.Invoke(this, e);
            return e.Appearance;
        }

        /// <summary>The row menu of a right click on the row: PopupMenuShowing fills it; the menu it leaves is returned.</summary>
        public DXPopupMenu ShowRowMenu(int rowHandle)
        {
            var e = new PopupMenuShowingEventArgs { MenuType = GridMenuType.Row, HitInfo = new GridHitInfo { RowHandle = rowHandle, Column = FocusedColumn }, Menu = new DXPopupMenu() };
            PopupMenuShowing?.Invoke(this, e);
            return e.Allow ? e.Menu : null;
        }
    }
}

namespace DevExpress.XtraGrid
{
    public class EmbeddedNavigator { public Padding Margin { get; set; } }

    /// <summary>Shows its main view's rows in a DataGridView and passes clicks, keys and edits to the view.</summary>
    public class GridControl : UserControl, ISupportInitialize
    {
        private readonly DataGridView table = new DataGridView();
        private object dataSource;
        private BaseView mainView;
        private bool filling;

        public GridControl()
        {
            table.Dock = DockStyle.Fill;
            table.AllowUserToAddRows = false;
            table.AllowUserToDeleteRows = false;
            table.RowHeadersVisible = false;
            table.SelectionMode = DataGridViewSelectionMode.CellSelect;
            table.CellFormatting += Table_CellFormatting;
            table.CurrentCellChanged += Table_CurrentCellChanged;
            table.CellBeginEdit += Table_CellBeginEdit;
            table.CellValidating += Table_CellValidating;
            table.KeyDown += (s, e) => ProcessGridKey?.Invoke(this, e);
            table.CellClick += (s, e) => { OnClick(e); mainView?.RaiseClick(); };
            table.CellDoubleClick += (s, e) => { OnDoubleClick(e); mainView?.RaiseDoubleClick(); };
            table.CellMouseClick += Table_CellMouseClick;
            table.CellContentClick += Table_CellContentClick;
            Controls.Add(table);
        }

        public EmbeddedNavigator EmbeddedNavigator { get; } = new EmbeddedNavigator();
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
        public event KeyEventHandler ProcessGridKey;

        public BaseView MainView
        {
            get { if (mainView == null) MainView = new GridView(this); return mainView; }
            set { mainView = value; if (value != null) { value.GridControl = this; if (!ViewCollection.Contains(value)) ViewCollection.Add(value); value.DataSourceChanged(); } }
        }
        public BaseView DefaultView => MainView;

        /// <summary>The rows shown; a collection that reports its changes is followed as it changes.</summary>
        public object DataSource
        {
            get => dataSource;
            set
            {
                if (dataSource is INotifyCollectionChanged old) old.CollectionChanged -= Source_CollectionChanged;
                dataSource = value;
                if (value is INotifyCollectionChanged now) now.CollectionChanged += Source_CollectionChanged;
                MainView.DataSourceChanged();
            }
        }

        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => RefreshDataSource();

        /// <summary>Reads the rows of the data source again.</summary>
        public void RefreshDataSource() => MainView.DataSourceChanged();

        public void BeginInit() { }
        public void EndInit() { }

        private ColumnView View => MainView as ColumnView;

        internal void Redraw()
        {
            ColumnView v = View;
            if (v == null) return;
            filling = true;
            try
            {
                table.Rows.Clear();
                table.Columns.Clear();
                foreach (GridColumn c in v.Columns)
                {
                    DataGridViewColumn col = c.ColumnEdit is RepositoryItemButtonEdit be
                        ? new DataGridViewButtonColumn { Text = be.Buttons.LastOrDefault()?.Caption ?? "...", UseColumnTextForButtonValue = true }
                        : (DataGridViewColumn)new DataGridViewTextBoxColumn();
                    col.Name = c.Name; col.HeaderText = c.Caption; col.Width = Math.Max(c.Width, 5); col.Visible = c.Visible; col.ReadOnly = !c.OptionsColumn.AllowEdit;
                    table.Columns.Add(col);
                }
                table.ReadOnly = !v.Editable;
                for (int r = 0; r < v.RowCount; r++)
                    table.Rows.Add(v.Columns.Select(c => v.GetRowCellValue(r, c)).ToArray());
            }
            finally { filling = false; }
            ShowFocus();
        }

        internal void ShowFocus()
        {
            ColumnView v = View;
            if (v == null || filling) return;
            int r = v.FocusedRowHandle;
            int c = v.FocusedColumn?.AbsoluteIndex ?? -1;
            if (r < 0 || r >= table.RowCount || c < 0 || c >= table.ColumnCount || !table.Columns[c].Visible) return;
            filling = true;
            try { table.CurrentCell = table[c, r]; } catch (InvalidOperationException) { } finally { filling = false; }
        }

        private void Table_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            ColumnView v = View;
            if (v == null || e.RowIndex < 0 || e.ColumnIndex >= v.Columns.Count || v.Columns[e.ColumnIndex].ColumnEdit is RepositoryItemButtonEdit) return;
            GridColumn col = v.Columns[e.ColumnIndex];
            e.Value = v.GetRowCellDisplayText(e.RowIndex, col);
            e.FormattingApplied = true;
            if (v is GridView g)
            {
                AppearanceObject a = g.CellStyle(e.RowIndex, col);
                if (!a.BackColor.IsEmpty) e.CellStyle.BackColor = a.BackColor;
                if (!a.ForeColor.IsEmpty) e.CellStyle.ForeColor = a.ForeColor;
            }
        }

        private void Table_CurrentCellChanged(object sender, EventArgs e)
        {
            ColumnView v = View;
            if (v == null || filling || table.CurrentCell == null) return;
            filling = true;
            try
            {
                v.FocusedRowHandle = table.CurrentCell.RowIndex;
                v.FocusedColumn = v.Columns[table.CurrentCell.ColumnIndex];
                v.SetSelection(table.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex).Distinct());
            }
            finally { filling = false; }
        }

        private void Table_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            ColumnView v = View;
            if (v == null) return;
            e.Cancel = !v.ShowEditor();
        }

        private void Table_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            ColumnView v = View;
            if (v == null || !v.IsEditing || !table.IsCurrentCellInEditMode) return;
            v.EditingValue = e.FormattedValue;
            if (!v.PostEditor()) e.Cancel = true;
        }

        /// <summary>A press on a button edit's cell acts on its own row: the row is selected, then the editor's Click and ButtonClick run.</summary>
        private void Table_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            ColumnView v = View;
            if (v == null || e.RowIndex < 0 || e.ColumnIndex < 0 || e.ColumnIndex >= v.Columns.Count || !(v.Columns[e.ColumnIndex].ColumnEdit is RepositoryItemButtonEdit be)) return;
            v.FocusedRowHandle = e.RowIndex;
            v.SetSelection(new[] { e.RowIndex });
            be.RaiseClick(this);
            be.PerformClick(be.Buttons.LastOrDefault());
        }

        private void Table_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || !(MainView is GridView g) || e.RowIndex < 0) return;
            g.FocusedRowHandle = e.RowIndex;
            DXPopupMenu menu = g.ShowRowMenu(e.RowIndex);
            menu?.ShowPopup(this, PointToClient(Cursor.Position));
        }
    }
}
