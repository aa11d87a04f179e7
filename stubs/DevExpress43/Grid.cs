// Stand-in for DevExpress.XtraGrid (GridControl, GridView, GridColumn) and the XtraEditors button
// edit repository item: a plain DataGridView bound to the DataSource, one column per visible
// GridColumn; a column whose ColumnEdit is a button edit shows a button that raises its Click.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, Ellipsis, Plus, Minus, Delete, OK, Search, Clear, Combo }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }

        public ButtonPredefines Kind { get; set; }

        /// <summary>Caption shown for the button.</summary>
        public string Caption => Kind == ButtonPredefines.Delete ? "X" : Kind == ButtonPredefines.Ellipsis ? "..." : Kind.ToString();
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        public void AddRange(EditorButton[] buttons) { foreach (var b in buttons) Add(b); }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public abstract class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; } = "";
        public bool AutoHeight { get; set; } = true;

        public event EventHandler Click;

        internal void RaiseClick(object editor) => Click?.Invoke(editor ?? this, EventArgs.Empty);

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemButtonEdit : RepositoryItem
    {
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get; set; }
    }

    public class RepositoryItemCollection : Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items) { foreach (var i in items) Add(i); }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public DefaultBoolean AllowGroup { get; set; } = DefaultBoolean.Default;
    }

    public class GridColumn
    {
        public string Caption { get; set; } = "";
        public string FieldName { get; set; } = "";
        public string Name { get; set; } = "";
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; } = 75;
        public RepositoryItem ColumnEdit { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        public void AddRange(GridColumn[] columns) { foreach (var c in columns) Add(c); }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; } = "";
        public GridControl GridControl { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class ViewCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views) { foreach (var v in views) Add(v); }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class OptionsCustomization { public bool AllowColumnMoving { get; set; } = true; public bool AllowFilter { get; set; } = true; public bool AllowGroup { get; set; } = true; }
    public class OptionsDragDrop { public bool AllowDataReordering { get; set; } public bool AllowSortedDataDragDrop { get; set; } }
    public class OptionsMenu { public bool EnableColumnMenu { get; set; } = true; }
    public class OptionsPrint { public bool PrintGroupFooter { get; set; } = true; }
    public class OptionsSelection { public DefaultBoolean ShowCheckBoxSelectorInColumnHeader { get; set; } public bool UseIndicatorForSelection { get; set; } = true; }
    public class OptionsView { public bool ShowGroupPanel { get; set; } = true; }

    public class GridView : BaseView
    {
        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public bool ActiveFilterEnabled { get; set; } = true;
        public OptionsCustomization OptionsCustomization { get; } = new OptionsCustomization();
        public OptionsDragDrop OptionsDragDrop { get; } = new OptionsDragDrop();
        public OptionsMenu OptionsMenu { get; } = new OptionsMenu();
        public OptionsPrint OptionsPrint { get; } = new OptionsPrint();
        public OptionsSelection OptionsSelection { get; } = new OptionsSelection();
        public OptionsView OptionsView { get; } = new OptionsView();

        /// <summary>Indices (into the data source) of the selected rows, ascending.</summary>
        public int[] GetSelectedRows() => GridControl?.SelectedRowIndices() ?? new int[0];
    }
}

namespace DevExpress.XtraGrid
{
    public class GridControl : Control, ISupportInitialize
    {
        readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            AutoGenerateColumns = false,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            ReadOnly = true,
            RowHeadersVisible = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            MultiSelect = true,
        };
        readonly BindingSource _binding = new BindingSource();
        object _dataSource;
        readonly Dictionary<DataGridViewColumn, RepositoryItem> _buttons = new Dictionary<DataGridViewColumn, RepositoryItem>();

        public GridControl()
        {
            _grid.DataSource = _binding;
            _grid.CellContentClick += Grid_CellContentClick;
            Controls.Add(_grid);
        }

        public BaseView MainView { get; set; }
        public ViewCollection ViewCollection { get; } = new ViewCollection();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();

        /// <summary>The rows shown; a collection that reports changes is followed as it changes.</summary>
        public object DataSource
        {
            get => _dataSource;
            set
            {
                if (_dataSource is INotifyCollectionChanged old) old.CollectionChanged -= Source_CollectionChanged;
                _dataSource = value;
                if (_dataSource is INotifyCollectionChanged now) now.CollectionChanged += Source_CollectionChanged;
                _binding.DataSource = value is IList || value is IListSource ? value : (object)new ArrayList();
                _binding.ResetBindings(false);
            }
        }

        void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => _binding.ResetBindings(false);

        public void BeginInit() { }

        /// <summary>Builds the grid columns from the main view's visible columns.</summary>
        public void EndInit()
        {
            _grid.Columns.Clear();
            _buttons.Clear();
            if (!(MainView is GridView view)) return;
            foreach (var c in view.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
            {
                DataGridViewColumn col;
                if (c.ColumnEdit is RepositoryItemButtonEdit be)
                {
                    col = new DataGridViewButtonColumn { Text = be.Buttons.LastOrDefault()?.Caption ?? "...", UseColumnTextForButtonValue = true };
                    _buttons[col] = be;
                }
                else
                    col = new DataGridViewTextBoxColumn { DataPropertyName = c.FieldName };
                col.Name = c.Name;
                col.HeaderText = c.Caption;
                col.Width = Math.Max(20, c.Width);
                _grid.Columns.Add(col);
            }
        }

        void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            if (!_buttons.TryGetValue(_grid.Columns[e.ColumnIndex], out var item)) return;
            // the button acts on its own row
            _grid.ClearSelection();
            _grid.Rows[e.RowIndex].Selected = true;
            item.RaiseClick(this);
        }

        internal int[] SelectedRowIndices() => _grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToArray();

        /// <summary>Clicks the button of <paramref name="columnName"/> in row <paramref name="row"/>, as the user would.</summary>
        public void PerformButtonClick(int row, string columnName)
            => Grid_CellContentClick(_grid, new DataGridViewCellEventArgs(_grid.Columns[columnName].Index, row));

        /// <summary>Number of rows shown.</summary>
        public int RowCount => _grid.Rows.Count;
    }
}
