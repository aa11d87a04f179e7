/*
 * Lists the drawing's table entities that carry the "ANP_ABAC_NAME" XData, shows the rows of the
 * selected one in a grid, and writes grid edits back into that AutoCAD table. The constructor
 * binds the two lists to the combo box and grid. Load then runs DoLoadTables, which rebuilds the
 * table list and calls DoSyncDetails, which picks the current table and has DoLoadTableDetails
 * fill the row list. Grid row i stands for table row i + 2 throughout, and the dialog hides itself
 * while the user picks in the drawing or works in a child dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ZenriTra.Class;
using ZenriTra.Class.Utility;
using ZenriTra.Properties;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra.Dialogs.Abacos;

public partial class CAnAbacosDlg : Form
{
    /// <summary>
    /// Both lists are changed in place, so each change is followed by ResetBindings on its binding
    /// source before the bound control shows it.
    /// </summary>
    private readonly BindingSource AbacosCellsBindingSource = new BindingSource();

    private readonly BindingSource CmbTablesBindingSource = new BindingSource();

    private readonly List<AnAbacosTable> AbacosTables = new List<AnAbacosTable>();

    private readonly List<AnAbacosCell> AnAbacosCells = new List<AnAbacosCell>();

    /// <summary>
    /// Set by the constructor, then replaced by DoSyncDetails; the grid handlers read and write its
    /// CurTable.
    /// </summary>
    private AnAbacosTable CurAbacosTable;

    /// <summary>
    /// Matches the table column that DoLoadTableDetails reads as the description.
    /// </summary>
    private int COL_DESCR = 5;

    private IContainer components;

    private ComboBox CmbTables;

    private Button BtnOK;

    private Button BtnAddRow;

    private DataGridView DataGridCtrl;

    private Button BtnProcess;

    private Button BtnCreateAbac;

    public bool Reload { get; set; }

    public CAnAbacosDlg()
    {
        InitializeComponent();
        InitDataGrid();
    }

    public CAnAbacosDlg(AnAbacosTable cAbTable) : this()
    {
        CurAbacosTable = cAbTable;
    }

    private void CAnAbacosDlg_Load(object sender, EventArgs e)
    {
        // The load selects the first table, so the one given to the constructor is selected after it.
        AnAbacosTable cStartTable = CurAbacosTable;
        DoLoadTables();
        if (cStartTable != null)
        {
            // FindIndex gives -1 when the table is no longer found, so Math.Max falls back to the
            // first entry; a changed index raises SelectedIndexChanged and reloads the grid.
            CmbTables.SelectedIndex = Math.Max(0, AbacosTables.FindIndex(t => t.TableId == cStartTable.TableId));
        }
    }

    private void BtnOK_Click(object sender, EventArgs e)
    {
    }

    private void DoLoadTables()
    {
        AbacosTables.Clear();
        // Collects every table entity in the drawing; only those carrying the XData entry below
        // are kept.
        AnpPromptMng.GetEntitiesIdByType("ACAD_TABLE", out var ids);
        ObjectId[] array = ids;
        foreach (ObjectId entId in array)
        {
            if (Program.AnpDocument.Database.GetXData(entId, AnpCommon.AppXDataName, "ANP_ABAC_NAME", out var xDataValue))
            {
                AnAbacosTable cAbTable = new AnAbacosTable();
                cAbTable.TableId = entId;
                AbacosTables.Add(cAbTable);
                AnpAbacMng.GetTable(entId, out var table2);
                cAbTable.CurTable = table2;
                // The table's name is the text of its top-left cell, which the combo box shows
                // through DisplayMember "Name".
                string cellText = AnpAbacMng.GetCellText(table2, 0, 0);
                cAbTable.Name = cellText;
            }
        }
        CmbTablesBindingSource.ResetBindings(metadataChanged: false);
        CmbTables.Update();
        CmbTables.Refresh();
        DoSyncDetails();
    }

    private void DoLoadTableDetails(AnAbacosTable cAbTable)
    {
        AnAbacosCells.Clear();
        Table curTable = cAbTable.CurTable;
        int numRows = curTable.Rows.Count;
        // Rows 0 and 1 are skipped, so a table with 5 rows gives grid rows 0 to 2 for table rows 2
        // to 4.
        for (int nRow = 2; nRow < numRows; nRow++)
        {
            string code = AnpAbacMng.GetCellText(curTable, nRow, 1);
            string parts = AnpAbacMng.GetCellText(curTable, nRow, 2);
            string area = AnpAbacMng.GetCellText(curTable, nRow, 3);
            string len = AnpAbacMng.GetCellText(curTable, nRow, 4);
            string descr = AnpAbacMng.GetCellText(curTable, nRow, 5);
            string ext = AnpAbacMng.GetCellTag(curTable, nRow, "ext");
            string templateKey = AnpAbacMng.GetCellTag(curTable, nRow, "WBS-KEY");
            string templateSto = AnpAbacMng.GetCellTag(curTable, nRow, "WBS-SUB");
            AnAbacosCell abCell = new AnAbacosCell
            {
                Row = nRow,
                Descr = descr,
                Parts = parts,
                Area = area,
                Code = code,
                Len = len,
                Template = templateKey
            };
            abCell.SetSub(templateSto);
            // A row whose "ext" tag is refused is still added after the error is traced.
            if (!abCell.SetCustomData("ext", ext))
            {
                TraceError();
            }
            AnAbacosCells.Add(abCell);
        }
        AbacosCellsBindingSource.ResetBindings(metadataChanged: false);
        DataGridCtrl.Refresh();
        cAbTable.AbacosItems = AnAbacosCells;
    }

    private void InitDataGrid()
    {
        CmbTablesBindingSource.DataSource = AbacosTables;
        CmbTables.DataSource = CmbTablesBindingSource;
        CmbTablesBindingSource.ResetBindings(metadataChanged: false);
        CmbTables.Refresh();
        AbacosCellsBindingSource.DataSource = AnAbacosCells;
        DataGridCtrl.DataSource = AbacosCellsBindingSource;
        AbacosCellsBindingSource.ResetBindings(metadataChanged: false);
        DataGridCtrl.Refresh();
        // These lookups need the grid to have generated a column named after each listed
        // AnAbacosCell property.
        DataGridCtrl.Columns["Col"].Visible = false;
        DataGridCtrl.Columns["Row"].Visible = false;
        DataGridCtrl.Columns["Code"].Width = 43;
        DataGridCtrl.Columns["Code"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        DataGridCtrl.Columns["Code"].ReadOnly = true;
        DataGridCtrl.Columns["Parts"].Width = 43;
        DataGridCtrl.Columns["Parts"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        DataGridCtrl.Columns["Parts"].ReadOnly = true;
        DataGridCtrl.Columns["Area"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        DataGridCtrl.Columns["Area"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
        DataGridCtrl.Columns["Area"].ReadOnly = true;
        DataGridCtrl.Columns["Len"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        DataGridCtrl.Columns["Len"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
        DataGridCtrl.Columns["Len"].ReadOnly = true;
        DataGridCtrl.Columns["Sub"].Width = 43;
        DataGridCtrl.Columns["Sub"].ReadOnly = true;
        DataGridCtrl.Columns["Template"].ReadOnly = true;
        DataGridCtrl.Columns["TemplatePath"].Visible = false;
        DataGridCtrl.Columns["LastError"].Visible = false;
        DataGridCtrl.AllowUserToAddRows = false;
        // "Calc" is appended at the end, while "Det" is inserted at index 0, which shifts every
        // generated column one place right.
        DataGridViewButtonColumn col = new DataGridViewButtonColumn();
        col.Text = "Calc";
        col.Width = 43;
        col.Name = "Calc";
        col.Tag = false;
        DataGridCtrl.Columns.Add(col);
        col = new DataGridViewButtonColumn();
        col.Text = "Det";
        col.Width = 43;
        col.Name = "Det";
        col.Tag = false;
        DataGridCtrl.Columns.Insert(0, col);
    }

    private void DoSyncDetails()
    {
        // With no tables the grid keeps whatever rows it last showed.
        if (CmbTables.Items.Count == 0)
        {
            return;
        }
        int nIdx = CmbTables.SelectedIndex;
        if (nIdx < 0)
        {
            nIdx = 0;
            // This raises SelectedIndexChanged, so a nested DoSyncDetails loads index 0, and this
            // call then loads it again.
            CmbTables.SelectedIndex = nIdx;
        }
        CurAbacosTable = CmbTables.Items[nIdx] as AnAbacosTable;
        DoLoadTableDetails(CurAbacosTable);
        BtnProcess.Enabled = true;
    }

    private void BtnAddRow_Click(object sender, EventArgs e)
    {
        Hide();
        new CAnAbacosTechniqueDlg().ShowDialog(this);
        Show();
    }

    /// <summary>
    /// Each button cell is drawn normally, then an icon is centred on it; Handled stops a second
    /// default paint.
    /// </summary>
    private void DataGridCtrl_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
    {
        if (e.ColumnIndex >= 0 && DataGridCtrl.Columns[e.ColumnIndex].Name == "Calc" && e.RowIndex >= 0)
        {
            e.Paint(e.CellBounds, DataGridViewPaintParts.All);
            // Integer centring, e.g. a 43-pixel cell and a 12-pixel icon give an x offset of 21 -
            // 6 = 15 from the cell's left edge.
            e.Graphics.DrawImage(AnpCustomResource.add_12, e.CellBounds.Width / 2 - AnpCustomResource.add_12.Width / 2 + e.CellBounds.X, e.CellBounds.Height / 2 - AnpCustomResource.add_12.Height / 2 + e.CellBounds.Y);
            e.Handled = true;
        }
        if (e.ColumnIndex >= 0 && DataGridCtrl.Columns[e.ColumnIndex].Name == "Det" && e.RowIndex >= 0)
        {
            e.Paint(e.CellBounds, DataGridViewPaintParts.All);
            e.Graphics.DrawImage(AnpCustomResource.draw_12, e.CellBounds.Width / 2 - AnpCustomResource.draw_12.Width / 2 + e.CellBounds.X, e.CellBounds.Height / 2 - AnpCustomResource.draw_12.Height / 2 + e.CellBounds.Y);
            e.Handled = true;
        }
    }

    /// <summary>
    /// nRow is a grid row index; the tags are written only when the WBS dialog returns OK, to table
    /// row nRow + 2.
    /// </summary>
    private void DoShowWbsMng(int nRow)
    {
        CAnAbacosWbsDlg dlg = new CAnAbacosWbsDlg(AnAbacosCells[nRow]);
        if (dlg.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }
        AnAbacosCell abacCell = dlg.CurCell;
        string howTemplate = abacCell.Template;
        string howSub = abacCell.GetSub();
        AnpAbacMng.SetCellTag(CurAbacosTable.CurTable, nRow + 2, "WBS-KEY", howTemplate);
        AnpAbacMng.SetCellTag(CurAbacosTable.CurTable, nRow + 2, "WBS-SUB", howSub);
        DataGridCtrl.Update();
        DataGridCtrl.Refresh();
    }

    /// <summary>
    /// Returns true only when an entity was picked; the dialog is shown again on both paths.
    /// </summary>
    private bool AddPolylineDetail(int nRow)
    {
        Hide();
        // A result of 0 is treated as a successful pick of a polyline or line.
        if (AnpPromptMng.SelectEntity(out var ent, "LWPOLYLINE,POLYLINE,LINE", AnpCustomResource.msgSelPolyline) == 0)
        {
            Table curTable = CurAbacosTable.CurTable;
            // A row is appended to the table before the detail is drawn into table row nRow + 2,
            // and the grid is then reloaded from the table.
            AnpAbacMng.AddRow(CurAbacosTable.CurTable);
            AnpPromptMng.Regen();
            short color = 111;
            string layerName = "ABAC_POLY";
            // The detail goes on layer "ABAC_POLY" with colour index 111, created here.
            AnpLayerMng.CreateEmpty(layerName, color);
            AnpAbacMng.AbacDrawDetail(curTable, ent, layerName, nRow + 2);
            AnpPromptMng.Regen();
            DoSyncDetails();
            Show();
            return true;
        }
        Show();
        return false;
    }

    private void DataGridCtrl_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
        int nCol = e.ColumnIndex;
        int nRow = e.RowIndex;
        // Column 0 is the "Det" button inserted in InitDataGrid; a header click arrives with a
        // negative row index and is ignored.
        if (nRow < 0)
        {
            return;
        }
        if (nCol == 0)
        {
            AddPolylineDetail(nRow);
        }
        // "Calc" is found by name, since its index depends on how many columns were generated
        // before it.
        if (nCol == DataGridCtrl.Columns["Calc"].Index)
        {
            Hide();
            DoShowWbsMng(nRow);
            Show();
        }
    }

    private void BtnProcess_Click(object sender, EventArgs e)
    {
        // Does nothing when no table is selected; the export path is fixed.
        CurAbacosTable?.Export("c:\\Melbelix Group\\Test\\wbs.qxml");
    }

    private void CAnAbacosDlg_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Empties the grid's row list when the dialog closes.
        AnAbacosCells.Clear();
    }

    private void BtnCreateAbac_Click(object sender, EventArgs e)
    {
        Point3d pos = Point3d.Origin;
        // A result of 0 means a point was picked; otherwise nothing is created.
        if (AnpPromptMng.SelectPoint(out pos, "\n" + AnpCustomResource.msgSelPoinPlot) == 0)
        {
            Abacus obj = new Abacus();
            string layer = "Abacos";
            Autodesk.AutoCAD.DatabaseServices.ObjectId entId;
            AnpAbacMng.AbacAdd(layer, pos, obj, out entId);
            // Tagging the new entity with "ANP_ABAC_NAME" is what lets DoLoadTables list it in the
            // reload that follows.
            Program.AnpDocument.Database.SetXData(entId, AnpCommon.AppXDataName, "ANP_ABAC_NAME", layer);
            DoLoadTables();
        }
    }

    private void CmbTables_SelectedIndexChanged(object sender, EventArgs e)
    {
        DoSyncDetails();
    }

    private void DataGridCtrl_CellValidated(object sender, DataGridViewCellEventArgs e)
    {
        // Only column index 7 is written back; it is counted with "Det" at index 0 and the hidden
        // columns included.
        if (e.ColumnIndex != 7)
        {
            return;
        }
        string descr = DataGridCtrl.Rows[e.RowIndex].Cells[e.ColumnIndex].Value?.ToString() ?? string.Empty;
        // The edited text goes to table row RowIndex + 2, column COL_DESCR, and a null cell writes
        // an empty string.
        AnpAbacMng.SetCellText(CurAbacosTable.CurTable, e.RowIndex + 2, COL_DESCR, descr);
        AnpPromptMng.Regen();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The table combo box, Process and New Abac buttons start hidden; BtnOK's DialogResult closes
    /// the form when it is shown modally, so its empty click handler needs no code.
    /// </summary>
    private void InitializeComponent()
    {
        CmbTables = new System.Windows.Forms.ComboBox();
        BtnOK = new System.Windows.Forms.Button();
        BtnAddRow = new System.Windows.Forms.Button();
        DataGridCtrl = new System.Windows.Forms.DataGridView();
        BtnProcess = new System.Windows.Forms.Button();
        BtnCreateAbac = new System.Windows.Forms.Button();
        ((System.ComponentModel.ISupportInitialize)DataGridCtrl).BeginInit();
        SuspendLayout();
        CmbTables.DisplayMember = "Name";
        CmbTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        CmbTables.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        CmbTables.FormattingEnabled = true;
        CmbTables.Location = new System.Drawing.Point(416, 13);
        CmbTables.Name = "CmbTables";
        CmbTables.Size = new System.Drawing.Size(217, 28);
        CmbTables.TabIndex = 0;
        CmbTables.Visible = false;
        CmbTables.SelectedIndexChanged += new System.EventHandler(CmbTables_SelectedIndexChanged);
        BtnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        BtnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        BtnOK.Location = new System.Drawing.Point(697, 407);
        BtnOK.Name = "BtnOK";
        BtnOK.Size = new System.Drawing.Size(91, 31);
        BtnOK.TabIndex = 1;
        BtnOK.Text = "Close";
        BtnOK.UseVisualStyleBackColor = true;
        BtnOK.Click += new System.EventHandler(BtnOK_Click);
        BtnAddRow.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        BtnAddRow.Location = new System.Drawing.Point(12, 13);
        BtnAddRow.Name = "BtnAddRow";
        BtnAddRow.Size = new System.Drawing.Size(114, 28);
        BtnAddRow.TabIndex = 3;
        BtnAddRow.Text = "Computa";
        BtnAddRow.UseVisualStyleBackColor = true;
        BtnAddRow.Click += new System.EventHandler(BtnAddRow_Click);
        DataGridCtrl.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        DataGridCtrl.Location = new System.Drawing.Point(12, 70);
        DataGridCtrl.Name = "DataGridCtrl";
        DataGridCtrl.Size = new System.Drawing.Size(776, 309);
        DataGridCtrl.TabIndex = 4;
        DataGridCtrl.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(DataGridCtrl_CellContentClick);
        DataGridCtrl.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(DataGridCtrl_CellPainting);
        DataGridCtrl.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(DataGridCtrl_CellValidated);
        BtnProcess.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        BtnProcess.Location = new System.Drawing.Point(674, 12);
        BtnProcess.Name = "BtnProcess";
        BtnProcess.Size = new System.Drawing.Size(114, 28);
        BtnProcess.TabIndex = 5;
        BtnProcess.Text = "Process >>";
        BtnProcess.UseVisualStyleBackColor = true;
        BtnProcess.Visible = false;
        BtnProcess.Click += new System.EventHandler(BtnProcess_Click);
        BtnCreateAbac.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        BtnCreateAbac.Location = new System.Drawing.Point(12, 410);
        BtnCreateAbac.Name = "BtnCreateAbac";
        BtnCreateAbac.Size = new System.Drawing.Size(114, 28);
        BtnCreateAbac.TabIndex = 6;
        BtnCreateAbac.Text = "New Abac";
        BtnCreateAbac.UseVisualStyleBackColor = true;
        BtnCreateAbac.Visible = false;
        BtnCreateAbac.Click += new System.EventHandler(BtnCreateAbac_Click);
        base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        base.ClientSize = new System.Drawing.Size(800, 450);
        base.Controls.Add(BtnCreateAbac);
        base.Controls.Add(BtnProcess);
        base.Controls.Add(DataGridCtrl);
        base.Controls.Add(BtnAddRow);
        base.Controls.Add(BtnOK);
        base.Controls.Add(CmbTables);
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.Name = "CAnAbacosDlg";
        base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = "Abacos - Tables Manager";
        base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(CAnAbacosDlg_FormClosing);
        base.Load += new System.EventHandler(CAnAbacosDlg_Load);
        ((System.ComponentModel.ISupportInitialize)DataGridCtrl).EndInit();
        ResumeLayout(performLayout: false);
    }
}
