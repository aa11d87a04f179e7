// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class CellContent
    {
        public CellContent() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId BlockTableRecordId { get; set; }
        public virtual string TextString { get; set; }
    }

    public partial class CellRange
    {
        public CellRange() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.Cell this[int row, int column] { get => default; set { } }
    }

    public partial class Column
    {
        public Column() { }
        public virtual double Width { get; set; }
    }

    public partial class ColumnsCollection : System.Collections.Generic.List<Autodesk.AutoCAD.DatabaseServices.Column>
    {
        public ColumnsCollection() { }
    }

    public partial class Row
    {
        public Row() { }
        public virtual double Height { get; set; }
        private readonly System.Collections.Generic.Dictionary<string, object> customData = new System.Collections.Generic.Dictionary<string, object>();
        public virtual void SetCustomData(string key, object data) { customData[key] = data; }
        public virtual object GetCustomData(string key) => customData.TryGetValue(key, out var v) ? v : null;
    }

    public partial class RowsCollection : System.Collections.Generic.List<Autodesk.AutoCAD.DatabaseServices.Row>
    {
        public RowsCollection() { }
    }

    /// <summary>
    /// A table: rows and columns (heights and widths), a cell at each crossing holding its text, text height,
    /// alignment, margins and colours. Position is the upper-left corner; rows go down, columns go right.
    /// Row 0 is the title row, row 1 the header row, the others data rows. A cell outside the table throws.
    /// </summary>
    public partial class Table : Autodesk.AutoCAD.DatabaseServices.BlockReference
    {
        private readonly System.Collections.Generic.List<System.Collections.Generic.List<TableCell>> cells = new System.Collections.Generic.List<System.Collections.Generic.List<TableCell>>();
        private CellRange range;
        private RowsCollection rows = new RowsCollection();
        private ColumnsCollection columns = new ColumnsCollection();

        public Table() { }

        /// <summary>The cell at (row, column); one outside the table throws.</summary>
        internal TableCell CellAt(int row, int column)
        {
            if (row < 0 || row >= cells.Count || column < 0 || column >= columns.Count)
                throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.InvalidInput, "Cell " + row + "," + column + " is outside the table (" + cells.Count + " x " + columns.Count + ").");
            return cells[row][column];
        }

        private Row RowAt(int index) => index >= 0 && index < rows.Count ? rows[index] : throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.InvalidInput, "Row " + index + " is outside the table.");
        private Column ColumnAt(int index) => index >= 0 && index < columns.Count ? columns[index] : throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.InvalidInput, "Column " + index + " is outside the table.");

        /// <summary>Upper-left corner of the cell: the table's position moved by the rows above and the columns to the left.</summary>
        internal Autodesk.AutoCAD.Geometry.Point3d CellCorner(int row, int column)
        {
            double x = 0, y = 0;
            for (int c = 0; c < column; c++) x += columns[c].Width;
            for (int r = 0; r < row; r++) y += rows[r].Height;
            return Position + (new Autodesk.AutoCAD.Geometry.Vector3d(System.Math.Cos(Rotation), System.Math.Sin(Rotation), 0) * x)
                            - (new Autodesk.AutoCAD.Geometry.Vector3d(-System.Math.Sin(Rotation), System.Math.Cos(Rotation), 0) * y);
        }

        public virtual Autodesk.AutoCAD.DatabaseServices.CellRange Cells { get => range ?? (range = new TableCells(this)); set => range = value; }
        public virtual double ColumnWidth(int index) { return ColumnAt(index).Width; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ColumnsCollection Columns { get => columns; set => columns = value; }
        public virtual double GetMargin(int index, int index1, Autodesk.AutoCAD.DatabaseServices.CellMargins cellMargins) { return CellAt(index, index1).Margins.TryGetValue(cellMargins, out double m) ? m : 0; }
        public virtual string GetTextString(int index, int index1, object value) { return CellAt(index, index1).TextString ?? ""; }

        /// <summary>Inserts count columns of the given width before column index (index = NumColumns appends).</summary>
        public virtual void InsertColumns(int index, double value, int index2)
        {
            if (index < 0 || index > columns.Count) throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.InvalidInput, "Column " + index + " is outside the table.");
            for (int n = 0; n < index2; n++)
            {
                columns.Insert(index, new Column { Width = value });
                foreach (var row in cells) row.Insert(index, new TableCell(this));
            }
            NotifyModified();
        }

        /// <summary>Inserts count rows of the given height before row index (index = NumRows appends).</summary>
        public virtual void InsertRows(int index, double value, int index2)
        {
            if (index < 0 || index > rows.Count) throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.InvalidInput, "Row " + index + " is outside the table.");
            for (int n = 0; n < index2; n++)
            {
                rows.Insert(index, new Row { Height = value });
                var row = new System.Collections.Generic.List<TableCell>();
                for (int c = 0; c < columns.Count; c++) row.Add(new TableCell(this));
                cells.Insert(index, row);
            }
            NotifyModified();
        }

        /// <summary>Number of columns: more are added at the end with the last column's width, extra ones are taken off the end.</summary>
        public virtual int NumColumns
        {
            get => columns.Count;
            set
            {
                if (value > columns.Count) InsertColumns(columns.Count, columns.Count > 0 ? columns[columns.Count - 1].Width : 1, value - columns.Count);
                for (int c = columns.Count - 1; c >= System.Math.Max(0, value); c--) { columns.RemoveAt(c); foreach (var row in cells) row.RemoveAt(c); }
            }
        }

        /// <summary>Number of rows: more are added at the end with the last row's height, extra ones are taken off the end.</summary>
        public virtual int NumRows
        {
            get => rows.Count;
            set
            {
                if (value > rows.Count) InsertRows(rows.Count, rows.Count > 0 ? rows[rows.Count - 1].Height : 1, value - rows.Count);
                for (int r = rows.Count - 1; r >= System.Math.Max(0, value); r--) { rows.RemoveAt(r); cells.RemoveAt(r); }
            }
        }

        public virtual void RecomputeTableBlock(bool flag) { NotifyModified(); }
        public virtual double RowHeight(int index) { return RowAt(index).Height; }

        /// <summary>Kind of the row as a flag: 2 title (row 0), 4 header (row 1), 1 data.</summary>
        public virtual Autodesk.AutoCAD.DatabaseServices.RowType RowType(int index) { RowAt(index); return (RowType)(index == 0 ? 2 : index == 1 ? 4 : 1); }

        public virtual Autodesk.AutoCAD.DatabaseServices.RowsCollection Rows { get => rows; set => rows = value; }
        public virtual void SetAlignment(int index, int index1, Autodesk.AutoCAD.DatabaseServices.CellAlignment cellAlignment) { CellAt(index, index1).Alignment = cellAlignment; }

        /// <summary>Alignment of every cell of the rows whose kind (RowType flag) is in rowTypes.</summary>
        public virtual void SetAlignment(Autodesk.AutoCAD.DatabaseServices.CellAlignment cellAlignment, int index)
        {
            for (int r = 0; r < rows.Count; r++)
                if (((int)RowType(r) & index) != 0) foreach (var cell in cells[r]) cell.Alignment = cellAlignment;
        }

        public virtual void SetColumnWidth(double value) { foreach (var c in columns) c.Width = value; }
        public virtual void SetColumnWidth(int index, int index1) { ColumnAt(index).Width = index1; }
        public virtual void SetContentColor(int index, int index1, Autodesk.AutoCAD.Colors.Color color) { CellAt(index, index1).ContentColor = color; }
        public virtual void SetMargin(int index, int index1, Autodesk.AutoCAD.DatabaseServices.CellMargins cellMargins, double value) { CellAt(index, index1).Margins[cellMargins] = value; }
        public virtual void SetRowHeight(double value) { foreach (var r in rows) r.Height = value; }
        public virtual void SetTextHeight(int index, int index1, double value) { CellAt(index, index1).TextHeight = value; }
        public virtual void SetTextString(int index, int index1, string name) { CellAt(index, index1).TextString = name; NotifyModified(); }
        public virtual void SetValue(int index, int index1, string name) { SetTextString(index, index1, name); }

        /// <summary>Sum of the column widths; setting it scales the columns.</summary>
        public virtual double Width
        {
            get { double w = 0; foreach (var c in columns) w += c.Width; return w; }
            set { double w = Width; if (w > 0) foreach (var c in columns) c.Width *= value / w; }
        }

        internal override System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.Geometry.Point3d> ExtentsPoints()
        {
            if (rows.Count == 0 || columns.Count == 0) yield break;
            yield return CellCorner(0, 0);
            yield return CellCorner(rows.Count, 0);
            yield return CellCorner(0, columns.Count);
            yield return CellCorner(rows.Count, columns.Count);
        }

        protected override void CloneMembers(DBObject source)
        {
            base.CloneMembers(source);
            range = null;
            rows = new RowsCollection(); columns = new ColumnsCollection();
            var src = (Table)source;
            foreach (var r in src.rows) rows.Add(new Row { Height = r.Height });
            foreach (var c in src.columns) columns.Add(new Column { Width = c.Width });
            var copied = new System.Collections.Generic.List<System.Collections.Generic.List<TableCell>>();
            foreach (var row in src.cells) { var list = new System.Collections.Generic.List<TableCell>(); foreach (var cell in row) list.Add(cell.CopyFor(this)); copied.Add(list); }
            cells.Clear(); cells.AddRange(copied);
        }
    }

    /// <summary>All the cells of a table: [row, column] gives a cell; text height and alignment set here apply to every cell.</summary>
    internal class TableCells : CellRange
    {
        private readonly Table table;
        private double textHeight;
        private CellAlignment alignment;
        public TableCells(Table table) { this.table = table; }
        public override Cell this[int row, int column] { get => table.CellAt(row, column); set { } }
        public override double TextHeight
        {
            get => textHeight;
            set { textHeight = value; for (int r = 0; r < table.NumRows; r++) for (int c = 0; c < table.NumColumns; c++) table.CellAt(r, c).TextHeight = value; }
        }
        public override CellAlignment Alignment
        {
            get => alignment;
            set { alignment = value; for (int r = 0; r < table.NumRows; r++) for (int c = 0; c < table.NumColumns; c++) table.CellAt(r, c).Alignment = value; }
        }
    }

    /// <summary>A cell of a table: its upper-left corner (AttachmentPoint) and extents come from the table's rows and columns.</summary>
    internal class TableCell : Cell
    {
        private Table table;
        public TableCell(Table table) { this.table = table; Contents = new System.Collections.Generic.List<CellContent>(); TextString = ""; }
        internal System.Collections.Generic.Dictionary<CellMargins, double> Margins { get; private set; } = new System.Collections.Generic.Dictionary<CellMargins, double>();
        internal Autodesk.AutoCAD.Colors.Color ContentColor { get; set; }

        internal TableCell CopyFor(Table owner)
        {
            var copy = (TableCell)MemberwiseClone();
            copy.table = owner;
            copy.Margins = new System.Collections.Generic.Dictionary<CellMargins, double>(Margins);
            copy.Contents = new System.Collections.Generic.List<CellContent>(Contents);
            return copy;
        }

        private void Where(out int row, out int column)
        {
            for (row = 0; row < table.NumRows; row++)
                for (column = 0; column < table.NumColumns; column++)
                    if (ReferenceEquals(table.CellAt(row, column), this)) return;
            throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.WasErased, "The cell is no longer in its table.");
        }

        public override Autodesk.AutoCAD.Geometry.Point3d AttachmentPoint { get { Where(out int r, out int c); return table.CellCorner(r, c); } set { } }

        public override Autodesk.AutoCAD.Geometry.Point3dCollection GetExtents()
        {
            Where(out int r, out int c);
            return new Autodesk.AutoCAD.Geometry.Point3dCollection(new[] { table.CellCorner(r, c), table.CellCorner(r, c + 1), table.CellCorner(r + 1, c + 1), table.CellCorner(r + 1, c) });
        }
    }
}
