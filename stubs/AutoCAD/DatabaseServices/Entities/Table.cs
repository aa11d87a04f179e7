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

    public partial class Table : Autodesk.AutoCAD.DatabaseServices.BlockReference
    {
        public Table() { }
        public virtual Autodesk.AutoCAD.DatabaseServices.CellRange Cells { get; set; }
        public virtual double ColumnWidth(int index) { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.ColumnsCollection Columns { get; set; }
        public virtual double GetMargin(int index, int index1, Autodesk.AutoCAD.DatabaseServices.CellMargins cellMargins) { return default; }
        public virtual string GetTextString(int index, int index1, object value) { return default; }
        public virtual void InsertColumns(int index, double value, int index2) { }
        public virtual void InsertRows(int index, double value, int index2) { }
        public virtual int NumColumns { get; set; }
        public virtual int NumRows { get; set; }
        public virtual void RecomputeTableBlock(bool flag) { }
        public virtual double RowHeight(int index) { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.RowType RowType(int index) { return default; }
        public virtual Autodesk.AutoCAD.DatabaseServices.RowsCollection Rows { get; set; }
        public virtual void SetAlignment(int index, int index1, Autodesk.AutoCAD.DatabaseServices.CellAlignment cellAlignment) { }
        public virtual void SetAlignment(Autodesk.AutoCAD.DatabaseServices.CellAlignment cellAlignment, int index) { }
        public virtual void SetColumnWidth(double value) { }
        public virtual void SetColumnWidth(int index, int index1) { }
        public virtual void SetContentColor(int index, int index1, Autodesk.AutoCAD.Colors.Color color) { }
        public virtual void SetMargin(int index, int index1, Autodesk.AutoCAD.DatabaseServices.CellMargins cellMargins, double value) { }
        public virtual void SetRowHeight(double value) { }
        public virtual void SetTextHeight(int index, int index1, double value) { }
        public virtual void SetTextString(int index, int index1, string name) { }
        public virtual void SetValue(int index, int index1, string name) { }
        public virtual double Width { get; set; }
    }
}
