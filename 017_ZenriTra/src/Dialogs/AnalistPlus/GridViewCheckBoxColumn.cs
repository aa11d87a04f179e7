/*
 * Adds a checkbox to a DataGridView column header and toggles it when the header is clicked. The
 * header cell keeps its own check state, draws the glyph centred in the cell, and on each click
 * flips the state and raises an event with the column index and the new checked value. The column
 * subscribes to that event in its constructor. For the column named "IsCloudChecked", checking
 * asks the user to confirm and reverts the header on No, while unchecking clears every editable
 * cell in that column.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ZenriTra.Dialogs.MelbelixPlus;

namespace ZenriTra.Dialogs.AnalistPlus;

[ToolboxBitmap(typeof(DataGridViewCheckBoxColumn))]
public class GridViewCheckBoxColumn : DataGridViewCheckBoxColumn
{
    /// <summary>
    /// Each column creates its own header cell and subscribes to it, so a click only reaches the
    /// column that owns the header.
    /// </summary>
    public GridViewCheckBoxColumn()
    {
        var datagridviewCheckBoxHeader = new DatagridViewCheckBoxHeaderCell();
        HeaderCell = datagridviewCheckBoxHeader;
        Width = 50;
        datagridviewCheckBoxHeader.OnCheckBoxClicked += datagridViewCheckBoxHeaderCell_OnCheckBoxClicked;
    }

    /// <summary>
    /// Precondition: the grid must contain a column named "IsCloudChecked", otherwise the name
    /// lookup yields no column and reading Index fails.
    /// </summary>
    private void datagridViewCheckBoxHeaderCell_OnCheckBoxClicked(int columnIndex, bool state)
    {
        // RefreshEdit discards any value being typed in the current cell, so an in-progress edit
        // cannot overwrite the values set below.
        DataGridView.RefreshEdit();

        if (columnIndex == DataGridView.Columns["IsCloudChecked"].Index && state)
        {
            if (MessageBox.Show("Warning. Selecting all Clouds will start the process of importing all Sweeps; the process may take a long time if the number of Sweeps is large. Do you want to Continue?",
                                "Analist Cloud", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                // OnMouseClick has already flipped the header to Checked, so on No it is set back
                // to Unchecked and no cell values change. On Yes, control falls through to the
                // final refresh, and this method still changes no cells.
                if (DataGridView.Columns["IsCloudChecked"]?.HeaderCell is DatagridViewCheckBoxHeaderCell cloudHeader)
                {
                    cloudHeader.SetCheckState(CheckState.Unchecked);
                }

                return; // Cancel the action
            }
        }
        else if (columnIndex == DataGridView.Columns["IsCloudChecked"].Index && !state)
        {
            // Clear the checkbox of every editable row in this column
            SyncColumnCheckboxes(columnIndex, state);
        }

        DataGridView.RefreshEdit();
    }

    /// <summary>
    /// Writes state into every non-read-only checkbox cell of the given column, so read-only cells
    /// keep their value. It then resets the dialog's static DisableZoom flag to false.
    /// </summary>
    private void SyncColumnCheckboxes(int columnIndex, bool state)
    {
        foreach (DataGridViewRow row in DataGridView.Rows)
        {
            // Synchronize the value of the checkbox column
            if (row.Cells[columnIndex] is DataGridViewCheckBoxCell cell && !cell.ReadOnly)
                cell.Value = state;
        }

        AnpCloudsSweepsDlg.DisableZoom = false;
    }

    /// <summary>
    /// Matches every other GridViewCheckBoxColumn header to state, then writes state into each
    /// editable checkbox cell across all such columns, including the clicked one.
    /// </summary>
    private void SyncAllHeaderCheckboxes(int columnIndex, bool state)
    {
        // Synchronize the header checkboxes of the rest of the columns
        foreach (DataGridViewColumn column in DataGridView.Columns)
        {
            if (column is GridViewCheckBoxColumn checkColumn && checkColumn.Index != columnIndex)
            {
                if (checkColumn.HeaderCell is DatagridViewCheckBoxHeaderCell headerCell)
                {
                    headerCell.SetCheckState(state ? CheckState.Checked : CheckState.Unchecked);
                }
            }
        }

        // Synchronize the checkbox values of all cells in all columns
        foreach (DataGridViewRow row in DataGridView.Rows)
        {
            foreach (DataGridViewColumn column in DataGridView.Columns)
            {
                if (column is GridViewCheckBoxColumn)
                {
                    if (row.Cells[column.Index] is DataGridViewCheckBoxCell cell && !cell.ReadOnly)
                        cell.Value = state;
                }
            }
        }
    }
}

/// <summary>
/// Carries the checked flag given to its constructor.
/// </summary>
public class DataGridViewCheckBoxHeaderCellEventArgs : EventArgs
{
    private bool _bChecked;

    public DataGridViewCheckBoxHeaderCellEventArgs(int columnIndex, bool bChecked)
    {
        _bChecked = bChecked;
    }

    public bool Checked
    {
        get { return _bChecked; }
    }
}

internal class DatagridViewCheckBoxHeaderCell : DataGridViewColumnHeaderCell
{
    public event CheckBoxClickedHandler OnCheckBoxClicked;

    private CheckBoxState _cbState = CheckBoxState.UncheckedNormal;
    private Point checkBoxLocation;
    private Size checkBoxSize;
    private bool _checked;
    private Point _cellLocation = new();
    /// <summary>
    /// Drives both Paint, which maps it to a glyph, and OnMouseClick, which toggles it.
    /// </summary>
    private CheckState _checkState = CheckState.Unchecked;

    // Method to set the check state
    public void SetCheckState(CheckState checkState)
    {
        // Invalidating makes the glyph redraw; the null-conditional call does nothing while the
        // cell has no grid.
        _checkState = checkState;
        DataGridView?.InvalidateCell(this);
    }

    protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates dataGridViewElementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
    {
        base.Paint(graphics, clipBounds, cellBounds, rowIndex,
            dataGridViewElementState, value,
            formattedValue, errorText, cellStyle,
            advancedBorderStyle, paintParts);

        Point point;
        point = new Point();
        // Get the size of the checkbox glyph
        var glyphSize = CheckBoxRenderer.GetGlyphSize(graphics, CheckBoxState.UncheckedNormal);

        // Calculate the position of the checkbox within the cell
        point.X = cellBounds.Location.X + ((cellBounds.Width / 2) - (glyphSize.Width / 2));
        // Centres the glyph using integer division: in a cell at X=0 that is 100 wide, with a
        // 13-wide glyph, X = 0 + (50 - 6) = 44.
        point.Y = cellBounds.Location.Y + ((cellBounds.Height / 2) - (glyphSize.Height / 2));

        // Determine the checkbox state based on the check state
        CheckBoxState state = _checkState switch {
            CheckState.Checked      => CheckBoxState.CheckedNormal,
            CheckState.Indeterminate=> CheckBoxState.MixedNormal,
            _                       => CheckBoxState.UncheckedNormal,
        };

        // Draw the checkbox using the selected/checked state
        CheckBoxRenderer.DrawCheckBox(graphics, point, state);
    }

    /// <summary>
    /// A click anywhere in the header cell toggles the state. Indeterminate is first reset to
    /// Unchecked, so both Indeterminate and Unchecked become Checked, and Checked becomes
    /// Unchecked. The event is raised before the cell is invalidated, so handlers that call
    /// SetCheckState decide the state that gets painted.
    /// </summary>
    protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
    {
        DataGridView?.RefreshEdit();

        // Cycle the check state directly
        if (_checkState == CheckState.Indeterminate)
        {
            _checkState = CheckState.Unchecked;
        }

        _checkState = _checkState == CheckState.Unchecked ? CheckState.Checked : CheckState.Unchecked;

        // Trigger the event with the new check state
        OnCheckBoxClicked?.Invoke(e.ColumnIndex, _checkState == CheckState.Checked);

        DataGridView?.InvalidateCell(this);
    }
}
