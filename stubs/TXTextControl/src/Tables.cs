// Stand-in for TXTextControl.TableCollection, Table, TableRow(Collection), TableColumnCollection,
// TableCell(Collection): tables of the document model, addressed 1-based as the callers do.
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace TXTextControl
{
    public class TableCollection
    {
        readonly TextControl m_tx;
        internal TableCollection(TextControl tx) { m_tx = tx; }

        public bool GridLines { get; set; } = true;

        /// <summary>A table can be added where the input position is not inside one.</summary>
        public bool CanAdd => m_tx.Doc.TableAt(m_tx.SelStart) == null;

        public int Count => m_tx.Doc.Tables.Count;

        /// <summary>The table at the input position, or null.</summary>
        public Table GetItem()
        {
            var t = m_tx.Doc.TableAt(m_tx.SelStart);
            return t == null ? null : new Table(m_tx, t);
        }

        /// <summary>Inserts an empty table of rows × cols on new lines at the input position.</summary>
        public bool Add(int rows, int cols, int id)
        {
            if (!CanAdd || rows < 1 || cols < 1) return false;
            var doc = m_tx.Doc;
            int pos = m_tx.SelStart;
            string before = pos > 0 && doc.Text[pos - 1] != '\n' ? "\n" : "";
            var sb = new StringBuilder(before);
            for (int r = 0; r < rows; r++) sb.Append(new string('\t', cols - 1)).Append('\n');
            m_tx.Edit(pos, 0, sb.ToString());
            var t = new TableData { Start = pos + before.Length, Rows = rows, Cols = cols, Id = id > 0 ? id : doc.NextTableId++ };
            for (int c = 0; c < cols; c++) t.Widths.Add(9000 / cols);
            doc.Tables.Add(t);
            m_tx.SetSelection(t.Start, 0);
            m_tx.OnChanged();
            return true;
        }

        /// <summary>Removes the table at the input position with its text.</summary>
        public bool Remove()
        {
            var t = m_tx.Doc.TableAt(m_tx.SelStart);
            if (t == null) return false;
            int start = t.Start, end = m_tx.Doc.TableEnd(t);
            m_tx.Doc.Tables.Remove(t);
            m_tx.Edit(start, end - start, "");
            return true;
        }
    }

    public class Table
    {
        readonly TextControl m_tx;
        internal readonly TableData Data;
        internal Table(TextControl tx, TableData data)
        {
            m_tx = tx; Data = data;
            Rows = new TableRowCollection(this);
            Columns = new TableColumnCollection(this);
            Cells = new TableCellCollection(this);
        }

        internal TextControl TX => m_tx;
        internal Document Doc => m_tx.Doc;

        public int ID => Data.Id;
        [Browsable(false)] public TableRowCollection Rows { get; }
        [Browsable(false)] public TableColumnCollection Columns { get; }
        [Browsable(false)] public TableCellCollection Cells { get; }

        /// <summary>Row (0-based) holding the input position, or -1 outside the table.</summary>
        internal int CurrentRow
        {
            get
            {
                if (Doc.TableAt(m_tx.SelStart) != Data) return -1;
                Doc.CellOf(Data, m_tx.SelStart, out int r, out _);
                return r;
            }
        }

        internal int CurrentCol
        {
            get
            {
                if (Doc.TableAt(m_tx.SelStart) != Data) return -1;
                Doc.CellOf(Data, m_tx.SelStart, out _, out int c);
                return c;
            }
        }

        /// <summary>A table can be split at any row but its first.</summary>
        public bool CanSplit => CurrentRow > 0;

        /// <summary>
        /// Splits the table at the input position's row: Before makes that row the first of a new table,
        /// After the row below it. An empty paragraph is put between the two tables.
        /// </summary>
        public bool Split(TableAddPosition position)
        {
            int row = CurrentRow;
            if (row < 0) return false;
            int at = position == TableAddPosition.Before ? row : row + 1;
            if (at <= 0 || at >= Data.Rows) return false;
            int pos = Doc.RowStart(Data, at);
            var second = new TableData { Rows = Data.Rows - at, Cols = Data.Cols, Id = Doc.NextTableId++, Widths = Data.Widths.ToList() };
            Data.Rows = at;
            m_tx.Edit(pos, 0, "\n");
            second.Start = pos + 1;
            Doc.Tables.Add(second);
            m_tx.SetSelection(second.Start, 0);
            return true;
        }

        public void Select()
        {
            m_tx.SetSelection(Data.Start, Doc.TableEnd(Data) - Data.Start);
        }
    }

    public class TableRowCollection
    {
        readonly Table m_t;
        internal TableRowCollection(Table t) { m_t = t; }

        public int Count => m_t.Data.Rows;
        public bool CanAdd => m_t.CurrentRow >= 0;
        public bool CanRemove => m_t.CurrentRow >= 0;

        public TableRow GetItem()
        {
            int r = m_t.CurrentRow;
            return r < 0 ? null : new TableRow(m_t, r);
        }

        /// <summary>Adds empty rows before or after the input position's row; the input position moves into the first new row.</summary>
        public bool Add(TableAddPosition position, int count)
        {
            int row = m_t.CurrentRow;
            if (row < 0 || count < 1) return false;
            var d = m_t.Data;
            int at = position == TableAddPosition.Before ? row : row + 1;
            int pos = at < d.Rows ? m_t.Doc.RowStart(d, at) : m_t.Doc.TableEnd(d);
            var sb = new StringBuilder();
            for (int i = 0; i < count; i++) sb.Append(new string('\t', d.Cols - 1)).Append('\n');
            // New rows take the format of the row they are added to.
            var fmt = m_t.Doc.FmtAt(m_t.Doc.RowStart(d, row));
            bool atStart = pos == d.Start;
            m_t.TX.Edit(pos, 0, sb.ToString(), fmt);
            if (atStart) d.Start = pos;
            d.Rows += count;
            m_t.TX.SetSelection(pos, 0);
            return true;
        }

        /// <summary>Removes the input position's row; the last row removes the table.</summary>
        public bool Remove()
        {
            int row = m_t.CurrentRow;
            if (row < 0) return false;
            var d = m_t.Data;
            if (d.Rows == 1) { m_t.TX.Tables.Remove(); return true; }
            int s = m_t.Doc.RowStart(d, row), e = m_t.Doc.LineEnd(s) + 1;
            m_t.TX.Edit(s, e - s, "");
            d.Rows--;
            return true;
        }
    }

    public class TableRow
    {
        readonly Table m_t;
        readonly int m_row;
        internal TableRow(Table t, int row) { m_t = t; m_row = row; }
        public int Row => m_row + 1;
        public void Select()
        {
            int s = m_t.Doc.RowStart(m_t.Data, m_row);
            m_t.TX.SetSelection(s, m_t.Doc.LineEnd(s) - s);
        }
    }

    public class TableColumnCollection
    {
        readonly Table m_t;
        internal TableColumnCollection(Table t) { m_t = t; }

        public int Count => m_t.Data.Cols;
        public bool CanAdd => m_t.CurrentCol >= 0;
        public bool CanRemove => m_t.CurrentCol >= 0;

        /// <summary>Adds an empty column before or after the input position's column.</summary>
        public bool Add(TableAddPosition position)
        {
            int col = m_t.CurrentCol;
            if (col < 0) return false;
            var d = m_t.Data;
            int at = position == TableAddPosition.Before ? col : col + 1;
            for (int r = d.Rows - 1; r >= 0; r--)
            {
                int pos;
                if (at < d.Cols) { m_t.Doc.CellRange(d, r, at, out pos, out _); m_t.TX.Edit(pos, 0, "\t"); }
                else { m_t.Doc.CellRange(d, r, d.Cols - 1, out int s, out int l); m_t.TX.Edit(s + l, 0, "\t"); }
            }
            d.Cols++;
            d.Widths.Insert(Math.Min(at, d.Widths.Count), d.Widths.Count > 0 ? (int)d.Widths.Average() : 1440);
            return true;
        }

        /// <summary>Removes the input position's column; the last column removes the table.</summary>
        public bool Remove()
        {
            int col = m_t.CurrentCol;
            if (col < 0) return false;
            var d = m_t.Data;
            if (d.Cols == 1) { m_t.TX.Tables.Remove(); return true; }
            for (int r = d.Rows - 1; r >= 0; r--)
            {
                m_t.Doc.CellRange(d, r, col, out int s, out int l);
                if (col < d.Cols - 1) m_t.TX.Edit(s, l + 1, "");
                else m_t.TX.Edit(s - 1, l + 1, "");
            }
            d.Cols--;
            if (col < d.Widths.Count) d.Widths.RemoveAt(col);
            return true;
        }
    }

    public class TableCellCollection
    {
        readonly Table m_t;
        internal TableCellCollection(Table t) { m_t = t; }

        /// <summary>Cell at 1-based row and column, or null outside the table.</summary>
        public TableCell GetItem(int row, int col)
        {
            var d = m_t.Data;
            if (row < 1 || col < 1 || row > d.Rows || col > d.Cols) return null;
            return new TableCell(m_t, row - 1, col - 1);
        }

        public TableCell GetItem()
        {
            int r = m_t.CurrentRow, c = m_t.CurrentCol;
            return r < 0 ? null : new TableCell(m_t, r, c);
        }
    }

    public class TableCell
    {
        readonly Table m_t;
        readonly int m_row, m_col;
        internal TableCell(Table t, int row, int col) { m_t = t; m_row = row; m_col = col; }

        public int Row => m_row + 1;
        public int Column => m_col + 1;

        /// <summary>Column width in twips.</summary>
        public int Width
        {
            get { var w = m_t.Data.Widths; return m_col < w.Count ? w[m_col] : 1440; }
            set { var w = m_t.Data.Widths; while (w.Count <= m_col) w.Add(1440); w[m_col] = value; }
        }

        /// <summary>The cell's text; tabs and line ends in a new text become spaces.</summary>
        public string Text
        {
            get { return m_t.Doc.CellText(m_t.Data, m_row, m_col); }
            set
            {
                m_t.Doc.CellRange(m_t.Data, m_row, m_col, out int s, out int l);
                int sel = m_t.TX.SelStart, selLen = m_t.TX.SelLength;
                string text = (value ?? "").Replace('\t', ' ').Replace('\n', ' ').Replace("\r", "");
                m_t.TX.Edit(s, l, text, l > 0 ? m_t.Doc.FmtAt(s) : m_t.Doc.FmtAt(m_t.Doc.RowStart(m_t.Data, m_row)));
                // Writing a cell leaves the input position where it was.
                int delta = text.Length - l;
                m_t.TX.SetSelection(sel > s ? sel + delta : sel, selLen);
            }
        }

        public void Select()
        {
            m_t.Doc.CellRange(m_t.Data, m_row, m_col, out int s, out int l);
            m_t.TX.SetSelection(s, l);
        }
    }
}
