/*
 * Shows a list of sweep points in a grid with an index, a name and a checkbox, and returns the
 * names of the ticked rows to the caller. The constructor runs InitializeGrid first to build fixed
 * columns, then PopulateGrid fills a DataTable from SweepPoints and binds it, matching columns by
 * DataPropertyName. GridViewCheckBoxColumns puts a checkbox in the column header whose click ticks
 * or clears every row at once. The Import button fills SelectedSweepPoints in grid row order and
 * closes with DialogResult.OK, while Close leaves the selection as it was.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using ZenriTra.Class.AnpCloud;

namespace ZenriTra.Dialogs.AnalistPlus
{
    public partial class AnpChooseSweepsDlg : Form
    {
        #region Class Members
        /// <summary>
        /// Starts as an empty list, so the parameterless constructor shows a grid with no rows.
        /// </summary>
        List<AnpSweepPoint> SweepPoints = new List<AnpSweepPoint>();
        private CheckBox headerPartCheckBox;
        #endregion Class Members

        #region Class Properties
        /// <summary>
        /// Stays null until Import is clicked; Close never assigns it.
        /// </summary>
        public List<string> SelectedSweepPoints { get; set; }
        #endregion Class Properties

        #region Constructor Methods
        public AnpChooseSweepsDlg()
        {
            InitializeComponent();

            InitializeGrid();
            PopulateGrid();
        }

        public AnpChooseSweepsDlg(List<AnpSweepPoint> cSweepPoints)
        {
            InitializeComponent();

            InitializeGrid();
            // The list must be assigned before PopulateGrid, which reads it to build the rows.
            SweepPoints = cSweepPoints;
            PopulateGrid();
        }
        #endregion Constructor Methods

        #region Private Methods
        private void InitializeGrid()
        {
            // Disabilito generazione automatica delle colonne
            m_cGrid.AutoGenerateColumns = false;
            m_cGrid.AllowUserToAddRows = false; // Nasconde l’ultima riga vuota

            // DataPropertyName must match the DataTable column names in PopulateGrid, because
            // automatic column generation is off and binding goes by these names only.
            var colSweepIndex = new DataGridViewTextBoxColumn { Name = "SweepIndex", HeaderText = "Index", DataPropertyName = "SweepIndex" };
            colSweepIndex.ReadOnly = true;
            colSweepIndex.Width = 60;

            var colSweepName = new DataGridViewTextBoxColumn { Name = "SweepName", HeaderText = "Name", DataPropertyName = "SweepName" };
            colSweepName.ReadOnly = true;
            colSweepName.Width = 200;

            // The custom column type is what gives this column its header checkbox; a plain
            // DataGridViewCheckBoxColumn would have none.
            var colSweepVisibility = new GridViewCheckBoxColumns { Name = "IsSweepChecked" , HeaderText = "", DataPropertyName = "IsSweepChecked", Width = 50 };

            // Aggiungi colonne
            m_cGrid.Columns.Add(colSweepIndex);
            m_cGrid.Columns.Add(colSweepName);
            m_cGrid.Columns.Add(colSweepVisibility);

            // The column is looked up by Name; the null-forgiving operator assumes the column was
            // added above.
            m_cGrid.Columns["IsSweepChecked"]!.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // Repaints the changed row so a new checkbox value shows right away.
            m_cGrid.CellValueChanged += m_cGrid_CellValueChanged;
            // Commits checkbox edits as soon as the cell turns dirty, so CellValueChanged fires on
            // the click itself rather than when the cell loses focus.
            m_cGrid.CurrentCellDirtyStateChanged += m_cGrid_CurrentCellDirtyStateChanged;
        }

        private void PopulateGrid()
        {
            // Crea DataTable
            DataTable cPntTbl = new DataTable();
            cPntTbl.Columns.Add("SweepIndex", typeof(string));
            cPntTbl.Columns.Add("SweepName", typeof(string));
            cPntTbl.Columns.Add("IsSweepChecked", typeof(bool));

            // Riempie la tabella
            int i = 1;
            foreach (var cSwp in SweepPoints)
            {
                // The row is added with only its first value, and the next lines fill it through
                // the 1-based counter: the third sweep lands in row 2 with index "3".
                cPntTbl.Rows.Add(new object[] { $"{i}"});
                cPntTbl.Rows[i - 1]["SweepIndex"] = $"{i}";
                cPntTbl.Rows[i - 1]["SweepName"] = cSwp.Name;
                cPntTbl.Rows[i - 1]["IsSweepChecked"] = false;
                i++;
            }

            // Imposta l'origine dati
            m_cGrid.DataSource = cPntTbl;

            // Once the rows are bound, each header checkbox is set to match its column; since
            // every row starts unticked, the header shows Unchecked when there are rows.
            foreach (DataGridViewColumn item in m_cGrid.Columns)
            {
                if (item is GridViewCheckBoxColumns)
                {
                    SyncHeaderCheckboxState(item.Index);
                }
            }
        }

        private void m_cGrid_CurrentCellDirtyStateChanged(object? sender, EventArgs e)
        {
            // Only checkbox cells are committed here; text cells keep the normal edit-then-commit
            // behaviour.
            if (m_cGrid.IsCurrentCellDirty && m_cGrid.CurrentCell is DataGridViewCheckBoxCell)
            {
                m_cGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void m_cGrid_CellValueChanged(object? sender, DataGridViewCellEventArgs e)
        {
            m_cGrid.InvalidateRow(e.RowIndex);
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Works out the header state from the column's row values: AND over the rows gives "all
        /// ticked" and OR gives "any ticked". With three rows and one ticked, all is false and some
        /// is true, so the header becomes Indeterminate. With no rows the loop never runs, all
        /// stays true, and the header shows Checked.
        /// </summary>
        private void SyncHeaderCheckboxState(int columnIndex)
        {
            bool bLllChecked = true;
            bool bSomeChecked = false;


            foreach (DataGridViewRow row in m_cGrid.Rows)
            {
                if (row.Cells[columnIndex] is DataGridViewCheckBoxCell checkBox)
                {
  
                    bool isChecked = Convert.ToBoolean(checkBox.Value);
                    bLllChecked &= isChecked;
                    bSomeChecked |= isChecked;
                }
            }

            // Headers that are not the custom header cell type are left alone.
            if (m_cGrid.Columns[columnIndex].HeaderCell is DatagridViewCheckBoxHeaderCells headerCell)
            {
                headerCell.SetCheckState(bLllChecked
                    ? CheckState.Checked
                    : bSomeChecked
                    ? CheckState.Indeterminate
                    : CheckState.Unchecked);
            }
        }


        /// <summary>
        /// Rebuilds the list on each click, so it never keeps names from an earlier click. If no
        /// rows are ticked, the dialog still closes with OK and an empty list.
        /// </summary>
        private void m_btnImport_Click(object sender, EventArgs e)
        {
            SelectedSweepPoints = new List<string>();

            int checkBoxIndex = m_cGrid.Columns["IsSweepChecked"]!.Index;

            int sweepNameIndex = m_cGrid.Columns["SweepName"]!.Index;

            foreach (DataGridViewRow row in m_cGrid.Rows)
            {
                if (row.Cells[checkBoxIndex] is DataGridViewCheckBoxCell checkBox)
                {

                    bool isChecked = Convert.ToBoolean(checkBox.Value);

                    if (isChecked)
                    {
                        // Estrai il nome
                        if (row.Cells[sweepNameIndex] is DataGridViewTextBoxCell nameCell)
                        {
                            // Takes the text of the name cell, which was filled from each sweep
                            // point's Name in PopulateGrid.
                            SelectedSweepPoints.Add(nameCell.Value.ToString());
                        }
                    }
                }
            }

            DialogResult = DialogResult.OK;
            this.Close();
        }
        #endregion Private Methods
    }

    /// <summary>
    /// A checkbox column whose header cell also has a checkbox. The header cell reports clicks
    /// through OnCheckBoxClicked, and this column applies the new state to its rows.
    /// </summary>
    [ToolboxBitmap(typeof(DataGridViewCheckBoxColumn))]
    public class GridViewCheckBoxColumns : DataGridViewCheckBoxColumn
    {
        public GridViewCheckBoxColumns()
        {
            DatagridViewCheckBoxHeaderCells headerCell = new DatagridViewCheckBoxHeaderCells();
            HeaderCell = headerCell;
            Width = 50;
            headerCell.OnCheckBoxClicked += datagridViewCheckBoxHeaderCell_OnCheckBoxClicked;
        }

        /// <summary>
        /// RefreshEdit runs before and after the changes so that a cell being edited takes the
        /// values set in code. A click on the IsSweepChecked header sets the header and every
        /// editable row in all custom checkbox columns. A click on any other custom column changes
        /// only that column. The grid must contain a column named "IsSweepChecked", because its
        /// Index is read without a null check.
        /// </summary>
        void datagridViewCheckBoxHeaderCell_OnCheckBoxClicked(int columnIndex, bool state)
        {
            DataGridView.RefreshEdit();

            int indSwepIsChecked = DataGridView.Columns["IsSweepChecked"]!.Index;

            if (columnIndex == indSwepIsChecked)
            {
                foreach (DataGridViewColumn item in DataGridView.Columns)
                {
                    if ((item is GridViewCheckBoxColumns))
                    {
                        var headerCell = item.HeaderCell as DatagridViewCheckBoxHeaderCells;
                        if (headerCell != null)
                            headerCell.SetCheckState(state ? CheckState.Checked : CheckState.Unchecked);

                        SyncColumnCheckboxes(item.Index, state);
                    }
                }
            }
            else
            {
                SyncColumnCheckboxes(columnIndex, state);
            }
            DataGridView.RefreshEdit();
        }

        /// <summary>
        /// Read-only checkbox cells keep their value.
        /// </summary>
        private void SyncColumnCheckboxes(int columnIndex, bool state)
        {
            foreach (DataGridViewRow row in DataGridView.Rows)
            {
                if (row.Cells[columnIndex] is DataGridViewCheckBoxCell checkBox && !checkBox.ReadOnly)
                {
                    checkBox.Value = state;
                }
            }
        }

        /// <summary>
        /// Gives every other custom header the same state, then sets every editable row cell in all
        /// custom checkbox columns, including the one passed in.
        /// </summary>
        private void SyncAllHeaderCheckboxes(int columnIndex, bool state)
        {
            // Sincronizza l'intestazione
            foreach (DataGridViewColumn otherColumn in DataGridView.Columns)
            {
                if (otherColumn is GridViewCheckBoxColumns && otherColumn.Index != columnIndex)
                {
                    var headerCell = otherColumn.HeaderCell as DatagridViewCheckBoxHeaderCells;
                    if (headerCell != null)
                        headerCell.SetCheckState(state ? CheckState.Checked : CheckState.Unchecked);
                }
            }

            // Sincronizza tutte le righe su tutte le colonne GridViewCheckBoxColumns
            foreach (DataGridViewRow row in DataGridView.Rows)
            {
                foreach (DataGridViewColumn otherColumn in DataGridView.Columns)
                {
                    if (otherColumn is GridViewCheckBoxColumns)
                    {
                        if (row.Cells[otherColumn.Index] is DataGridViewCheckBoxCell checkBox && !checkBox.ReadOnly)
                        {
                            checkBox.Value = state;
                        }
                    }
                }
            }
        }
    }
}
