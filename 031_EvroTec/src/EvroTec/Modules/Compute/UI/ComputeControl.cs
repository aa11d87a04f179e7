/*
 * Shows a bill-of-quantities result in a WinForms control: a toolbar at the top, a tree of
 * work-breakdown nodes and a grid of rows in a split pane, and a summary footer. Bind stores an
 * OrchestratorResult in _currentResult. It builds the tree from the active drawing's WBS nodes,
 * labelled with the result's subtotals, and fills the grid and labels from the result's rows and
 * summary. Selecting a tree node re-filters the stored rows to that node and all its descendants
 * and rebuilds the grid, so filtering does nothing until Bind has run. Regen, export and assign
 * only raise events for the host to handle, and a price edit raises UnitPriceChanged. The load
 * button and a double-click act on AutoCAD directly. The column index constants must stay in the
 * same order as the columns in BuildGridColumns and the values passed to Rows.Add in RefreshGrid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Modules.Compute.UI;

/// <summary>
/// Controllo WinForms per visualizzare e gestire il computo metrico estimativo.
/// Layout: toolbar in alto, WBS tree a sinistra, grid dati a destra, riepilogo in basso.
/// </summary>
public sealed class ComputeControl : UserControl
{
    // =========================================================================
    // Colonni del DataGridView
    // =========================================================================

    private const int ColWbs         = 0;
    /// <summary>
    /// These positional indices, starting with ColWbs at 0, address cells by column order.
    /// Reordering columns in BuildGridColumns or the values in RefreshGrid without updating them
    /// makes handlers read the wrong cells.
    /// </summary>
    private const int ColDescription = 1;
    private const int ColQuantity    = 2;
    private const int ColUdM         = 3;
    private const int ColUnitPrice   = 4;
    private const int ColTotal       = 5;
    private const int ColSource      = 6;
    private const int ColVano        = 7;
    /// <summary>
    /// Holds the entity handle as a hex string. GetSelectedHandle and the double-click handler read
    /// it from here.
    /// </summary>
    private const int ColHandle      = 8;  // Hidden — usato per la selezione

    // =========================================================================
    // Controlli figli
    // =========================================================================

    private readonly ToolStrip          _toolbar;
    private readonly ToolStripButton    _btnLoadPrezziario;
    private readonly ToolStripButton    _btnRegen;
    private readonly ToolStripButton    _btnAssign;
    private readonly ToolStripButton    _btnExport;
    /// <summary>
    /// Badges are rewritten by RefreshBadges and set back to their zero text by ClearData.
    /// </summary>
    private readonly ToolStripLabel     _lblDiscrepancy;
    private readonly ToolStripLabel     _lblUnassigned;
    private readonly ToolStripLabel     _lblTotal;

    private readonly SplitContainer     _splitter;
    private readonly TreeView           _wbsTree;
    private readonly DataGridView       _grid;

    /// <summary>
    /// The footer labels use fixed pixel positions inside the 48-pixel panel, so they do not move
    /// when the panel resizes.
    /// </summary>
    private readonly Panel              _footer;
    private readonly Label              _lblLavori;
    private readonly Label              _lblExtras;
    private readonly Label              _lblTotaleGenerale;

    // =========================================================================
    // Stato interno
    // =========================================================================

    private OrchestratorResult?         _currentResult;
    /// <summary>
    /// These are the rows currently shown, replaced on every RefreshGrid. OnGridCellEndEdit uses
    /// its count as the bound for valid row indices.
    /// </summary>
    private List<ComputeRow>            _filteredRows = [];
    /// <summary>
    /// Set when a tree node is selected and cleared by Bind and ClearData, so a fresh bind always
    /// starts unfiltered.
    /// </summary>
    private string?                     _selectedWbsNodeId;

    // Colori
    private static readonly Color ColorDiscrepancy = Color.FromArgb(255, 235, 204); // Arancione chiaro
    /// <summary>
    /// When both apply in RefreshGrid, the discrepancy colour takes precedence over the unassigned
    /// colour.
    /// </summary>
    private static readonly Color ColorUnassigned  = Color.FromArgb(255, 255, 204); // Giallo chiaro
    private static readonly Color ColorNormal      = Color.White;
    private static readonly Color ColorSelectedNode = Color.FromArgb(220, 235, 252);

    // =========================================================================
    // Eventi esposti
    // =========================================================================

    /// <summary>Emesso quando l'utente clicca Rigenera Computo.</summary>
    public event EventHandler? RegenRequested;

    /// <summary>Emesso quando l'utente seleziona una riga per l'assegnazione prezziario.</summary>
    public event EventHandler<AssignRequestedEventArgs>? AssignRequested;

    /// <summary>Emesso quando l'utente clicca Esporta.</summary>
    public event EventHandler? ExportRequested;

    /// <summary>Emesso quando l'utente modifica il prezzo unitario di una riga.</summary>
    public event EventHandler<UnitPriceChangedEventArgs>? UnitPriceChanged;

    // =========================================================================
    // Costruttore
    // =========================================================================

    /// <summary>Inizializza il control come <see cref="UserControl"/> nestabile nella PaletteSet.</summary>
    public ComputeControl()
    {
        // Paired with ResumeLayout(false) below, so child docking is not recalculated after each
        // child is created.
        SuspendLayout();

        // --- Toolbar ---
        _toolbar = new ToolStrip { Dock = DockStyle.Top };

        _btnLoadPrezziario = new("📂 Prezziario")
        {
            ToolTipText = "Carica file prezziario QXML (PREZZIARIO_LOAD)"
        };
        _btnRegen = new("↺ Regen")
        {
            ToolTipText = "Ricalcola computo (COMPUTO_REGEN)"
        };
        _btnAssign = new("⊕ Assegna")
        {
            ToolTipText = "Assegna codice prezziario alla selezione"
        };
        _btnExport = new("↑ Export")
        {
            ToolTipText = "Esporta computo in CSV/Excel"
        };
        _lblDiscrepancy = new("⚠ 0")
        {
            ForeColor = Color.DarkOrange,
            ToolTipText = "Discrepanze 2D/3D"
        };
        _lblUnassigned = new("📋 0")
        {
            ForeColor = Color.DarkGoldenrod,
            ToolTipText = "Righe senza codice prezziario"
        };
        // Right alignment pushes the total to the far end of the toolbar, after the two badge
        // labels.
        _lblTotal = new("Totale: —")
        {
            Alignment = ToolStripItemAlignment.Right,
            Font = new Font("Segoe UI", 9f, FontStyle.Bold)
        };

        // Items appear in this order, with separators grouping load, regen/assign, export and the
        // badges.
        _toolbar.Items.AddRange([
            _btnLoadPrezziario,
            new ToolStripSeparator(),
            _btnRegen,
            _btnAssign,
            new ToolStripSeparator(),
            _btnExport,
            new ToolStripSeparator(),
            _lblDiscrepancy,
            _lblUnassigned,
            _lblTotal,
        ]);

        // --- Splitter (tree | grid) ---
        // Orientation.Vertical (non Horizontal) → Panel1 a sinistra | Panel2 a destra
        _splitter = new SplitContainer
        {
            Dock             = DockStyle.Fill,
            Orientation      = Orientation.Vertical,
            Panel1MinSize    = 80,
            Panel2MinSize    = 80,
        };

        // WBS Tree (panel sinistro)
        _wbsTree = new TreeView
        {
            Dock          = DockStyle.Fill,
            ShowRootLines = true,
            HideSelection = false,
            Font          = new Font("Segoe UI", 8.5f),
        };

        // Grid principale (panel destro)
        _grid = new DataGridView
        {
            Dock                         = DockStyle.Fill,
            AllowUserToAddRows           = false,
            AllowUserToDeleteRows        = false,
            ReadOnly                     = false,
            SelectionMode                = DataGridViewSelectionMode.FullRowSelect,
            MultiSelect                  = false,
            RowHeadersVisible            = false,
            AutoSizeColumnsMode          = DataGridViewAutoSizeColumnsMode.Fill,
            Font                         = new Font("Segoe UI", 8.5f),
            ClipboardCopyMode            = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText,
        };

        // Columns must exist before any row is added, because RefreshGrid adds rows by column
        // position.
        BuildGridColumns();

        _splitter.Panel1.Controls.Add(_wbsTree);
        _splitter.Panel2.Controls.Add(_grid);

        // --- Footer ---
        _footer = new Panel
        {
            Dock      = DockStyle.Bottom,
            Height    = 48,
            BackColor = Color.FromArgb(245, 245, 245),
            Padding   = new Padding(6, 4, 6, 4),
        };

        _lblLavori = new Label
        {
            AutoSize  = true,
            Location  = new Point(6, 6),
            Font      = new Font("Segoe UI", 8.5f),
        };
        _lblExtras = new Label
        {
            AutoSize  = true,
            Location  = new Point(6, 24),
            ForeColor = Color.Gray,
            Font      = new Font("Segoe UI", 8f),
        };
        _lblTotaleGenerale = new Label
        {
            AutoSize  = true,
            Location  = new Point(300, 10),
            Font      = new Font("Segoe UI", 10f, FontStyle.Bold),
            ForeColor = Color.FromArgb(0, 70, 127),
        };

        _footer.Controls.AddRange([_lblLavori, _lblExtras, _lblTotaleGenerale]);

        // --- Assemblaggio ---
        Controls.Add(_splitter);
        // The Fill splitter is added before the Top toolbar and Bottom footer. WinForms docks the
        // later-added controls first, so the splitter gets only the space they leave.
        Controls.Add(_toolbar);
        Controls.Add(_footer);

        ResumeLayout(performLayout: false);

        // --- Event wiring ---
        _btnLoadPrezziario.Click += (_, _) => DoLoadPrezzario();
        // Regen and export only notify subscribers. With no subscriber, clicking them does
        // nothing.
        _btnRegen.Click    += (_, _) => RegenRequested?.Invoke(this, EventArgs.Empty);
        _btnAssign.Click   += OnAssignClicked;
        _btnExport.Click   += (_, _) => ExportRequested?.Invoke(this, EventArgs.Empty);

        _wbsTree.AfterSelect += OnWbsNodeSelected;

        // Only the unit-price edit, the double-click and formatting are handled on the grid. Row
        // selection itself raises nothing.
        _grid.CellEndEdit += OnGridCellEndEdit;
        _grid.CellDoubleClick += OnGridCellDoubleClick;
        _grid.CellFormatting  += OnGridCellFormatting;

        // SplitterDistance: imposta 28% della larghezza una sola volta alla prima resize utile.
        // Non si usa SplitterDistance nel costruttore perché Width=0 prima che il form sia
        // mostrato in una PaletteSet.
        _splitter.SizeChanged += OnSplitterFirstResize;
    }

    // =========================================================================
    // API pubblica
    // =========================================================================

    private void DoLoadPrezzario()
    {
        // A new QxmlPrezziarioInit is created on each click, and its load command method is called
        // directly instead of going through the command line.
        var cmd = new Integration.QxmlPrezziarioInit();
        cmd.CmdPrezziarioLoad();
    }

    /// <summary>Restituisce true se il control contiene dati caricati.</summary>
    public bool HasData => _currentResult != null;

    /// <summary>
    /// Svuota il control e azzera lo stato.
    /// Chiamare al alla fine del use o quando non ci sono dati da mostrare.
    /// </summary>
    public void ClearData()
    {
        // The state fields are reset on the calling thread straight away. The visible controls are
        // cleared only if the grid already has a window handle.
        _currentResult   = null;
        _filteredRows    = [];
        _selectedWbsNodeId = null;

        if (_grid.IsHandleCreated)
        {
            // Invoke runs the clearing on the grid's UI thread and waits for it, so the method can
            // be called from another thread once the handle exists.
            _grid.Invoke(new Action(() =>
            {
                _wbsTree.Nodes.Clear();
                _grid.Rows.Clear();
                _lblLavori.Text        = string.Empty;
                _lblExtras.Text        = string.Empty;
                _lblTotaleGenerale.Text = string.Empty;
                _lblDiscrepancy.Text   = "⚠ 0";
                _lblUnassigned.Text    = "📋 0";
                _lblTotal.Text         = "Totale: —";
            }));
        }
    }

    /// <summary>Popola il control con il risultato dell'orchestratore.</summary>
    public void Bind(OrchestratorResult result)
    {
        // Resets the node selection so the grid shows every row. The tree, grid, footer and badges
        // are then rebuilt in that order.
        _currentResult     = result;
        _selectedWbsNodeId = null;

        BuildWbsTree(result);
        // ToList copies the result's rows, so later filtering never changes the stored result.
        RefreshGrid(result.Rows.ToList());
        RefreshFooter(result.Summary);
        RefreshBadges(result.Summary);
    }

    /// <summary>Restituisce il Handle della riga di computo attualmente selezionata nella grid.</summary>
    public string? GetSelectedHandle()
    {
        // Returns null when no row is current or when the hidden cell does not hold a string.
        if (_grid.CurrentRow == null) return null;
        return _grid.CurrentRow.Cells[ColHandle].Value as string;
    }

    // =========================================================================
    // WBS Tree
    // =========================================================================

    /// <summary>Costruisce l'albero WBS direttamente dal DWG usando ricorsione AutoCAD.</summary>
    private void BuildWbsTree(OrchestratorResult result)
    {
        // BeginUpdate suppresses repainting while nodes are rebuilt. The early return below also
        // calls EndUpdate so the tree is not left frozen.
        _wbsTree.BeginUpdate();
        _wbsTree.Nodes.Clear();

        var doc = Application.DocumentManager.MdiActiveDocument;
        if (doc == null)
        {
            _wbsTree.EndUpdate();
            return;
        }
        var db  = doc.Database;

        // The hierarchy comes from the drawing's database through WbsManager, not from the result
        // rows, which only supply subtotals. Nodes without rows still appear.
        var roots = WbsManager.GetRoots(db);
        foreach (var root in roots)
        {
            var node = BuildTreeNode(db, root, result.WbsTotals);
            _wbsTree.Nodes.Add(node);
        }

        _wbsTree.ExpandAll();
        _wbsTree.EndUpdate();
    }

    private TreeNode BuildTreeNode(Database db, WbsNode wbsNode, WbsTotals totals)
    {
        // A subtotal is shown only when it is positive. For example, Id "01", Label "Scavi" and
        // subtotal 1234.5 give "01  Scavi  (1,234.50)", with separators following the current
        // culture.
        var subtotal = totals.GetTotal(wbsNode.Id);
        var label = subtotal > 0
            ? $"{wbsNode.Id}  {wbsNode.Label}  ({subtotal:N2})"
            : $"{wbsNode.Id}  {wbsNode.Label}";

        // Tag stores the node Id, which OnWbsNodeSelected reads to filter the grid.
        var node = new TreeNode(label) { Tag = wbsNode.Id };

        // Builds the subtree recursively, one call per child, so the tree depth follows the WBS
        // parent links.
        var children = WbsManager.GetChildren(db, wbsNode.Id);
        foreach (var child in children)
            node.Nodes.Add(BuildTreeNode(db, child, totals));

        return node;
    }

    // =========================================================================
    // Grid colonne
    // =========================================================================

    private void BuildGridColumns()
    {
        _grid.Columns.Clear();
        // The order here defines the column indices used by the ColXxx constants. The unit price
        // column is the only editable one.
        _grid.Columns.AddRange(
        [
            MakeCol("WBS",         "WBS",             50,  editable: false),
            MakeCol("Descrizione", "Descrizione",    180, editable: false),
            MakeCol("Quantità",    "Qt",              60, editable: false),
            MakeCol("UdM",         "UdM",             40, editable: false),
            MakeEditableCol("Prezzo U.", "€/UdM",     70),
            MakeCol("Totale",      "Totale",          80,  editable: false),
            MakeCol("Fonte",       "Src",             40,  editable: false),
            MakeCol("Vano",        "Vano",             80,  editable: false),
            MakeCol("Handle",      "Handle",            0,  editable: false),
        ]);

        // Colonne numeriche allineate a destra
        _grid.Columns[ColQuantity].DefaultCellStyle.Alignment  = DataGridViewContentAlignment.MiddleRight;
        // Unit price and total receive numeric values in RefreshGrid, so these alignment and N2
        // settings style them for display while the cell keeps the number.
        _grid.Columns[ColUnitPrice].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        _grid.Columns[ColTotal].DefaultCellStyle.Alignment     = DataGridViewContentAlignment.MiddleRight;

        // Format numerico
        _grid.Columns[ColQuantity].DefaultCellStyle.Format  = "N3";
        _grid.Columns[ColUnitPrice].DefaultCellStyle.Format = "N2";
        _grid.Columns[ColTotal].DefaultCellStyle.Format     = "N2";

        // Colonna Handle nascosta
        _grid.Columns[ColHandle].Visible = false;
    }

    private static DataGridViewTextBoxColumn MakeCol(string name, string header, int width, bool editable)
    {
        var col = new DataGridViewTextBoxColumn { Name = name, HeaderText = header, ReadOnly = !editable };
        // A width of 0 keeps the default column width. This is used for the hidden Handle column.
        if (width > 0) col.Width = width;
        return col;
    }

    private static DataGridViewTextBoxColumn MakeEditableCol(string name, string header, int width)
    {
        var col = MakeCol(name, header, width, editable: true);
        col.ReadOnly = false;
        // The dark blue text marks the one column whose edits OnGridCellEndEdit acts on.
        col.DefaultCellStyle.ForeColor = Color.DarkBlue; // Colonna editabile evidenziata
        return col;
    }

    // =========================================================================
    // Aggiornamento dati nella grid
    // =========================================================================

    private void RefreshGrid(List<ComputeRow> rows)
    {
        // The grid is rebuilt from scratch on every call, for both a full bind and a tree filter.
        _grid.SuspendLayout();
        _grid.Rows.Clear();

        foreach (var row in rows)
        {
            // Solid3D gives "3D". Reconciled gives "⚠3D" with a discrepancy and "✓3D" without.
            // Every other source gives "2D".
            var sourceTag = row.Source switch
            {
                QuantitySource.Solid3D    => "3D",
                QuantitySource.Reconciled => row.HasDiscrepancy ? "⚠3D" : "✓3D",
                _                         => "2D",
            };

            // A secondary quantity is shown after a slash. For example, 12.5 and 3 give "12.500 /
            // 3.000".
            var qtyStr = row.SecondaryQuantity.HasValue
                ? $"{row.Quantity:N3} / {row.SecondaryQuantity.Value:N3}"
                : row.Quantity.ToString("N3");

            var udmStr = row.SecondaryUdM != null
                ? row.UdM + " / " + row.SecondaryUdM
                : row.UdM;

            // Values follow column order. An uncoded row shows its description in brackets, and
            // the Vano cell falls back from name to handle to empty.
            var idx = _grid.Rows.Add(
                row.WbsNodeId,
                string.IsNullOrEmpty(row.PrezziarioCode)
                    ? "[" + row.Description + "]"
                    : row.PrezziarioCode + "  " + row.Description,
                qtyStr,
                udmStr,
                row.UnitPrice,
                row.TotalPrice,
                sourceTag,
                row.VanoName ?? row.VanoHandle ?? string.Empty,
                row.Handle
            );

            var gridRow = _grid.Rows[idx];
            // The Tag keeps the source ComputeRow, so the edit handler reads the quantity and
            // handle from the row itself, whatever filter is active.
            gridRow.Tag = row;

            // Colore riga
            gridRow.DefaultCellStyle.BackColor = row.HasDiscrepancy
                ? ColorDiscrepancy
                : string.IsNullOrEmpty(row.PrezziarioCode)
                    ? ColorUnassigned
                    : ColorNormal;

            // Tooltip discrepanza
            if (row.HasDiscrepancy && row.DiscrepancyPercent.HasValue)
                gridRow.Cells[ColSource].ToolTipText = $"Scarto 2D/3D: {row.DiscrepancyPercent.Value:N1}%";
        }

        // Stores the same list instance that was passed in, so its count matches the rows just
        // added.
        _filteredRows = rows;
        _grid.ResumeLayout();
    }

    private void RefreshFooter(ComputeSummary summary)
    {
        // The currency symbol comes from the summary and is prefixed to every amount in the
        // footer.
        var sym = summary.CurrencySymbol;
        // When the summary is incomplete, the number of unpriced items is appended to the works
        // line.
        _lblLavori.Text      = $"Lavori: {sym}{summary.TotaleLavori:N2}" +
            (summary.IsIncomplete
                ? $"   (⚠ {summary.UnassignedCount} voci non prezzate)"
                : string.Empty);
        // Extras are joined on one line with " | " separators, and the line is empty when there
        // are none.
        _lblExtras.Text      = summary.Extras.Count > 0
            ? string.Join("   |   ", summary.Extras.Select((ComputeExtraRow e) =>  $"{e.Label}: {sym}{e.Amount:N2}"))
            : string.Empty;
        _lblTotaleGenerale.Text = $"TOTALE  {sym}{summary.TotaleGenerale:N2}";
    }

    private void RefreshBadges(ComputeSummary summary)
    {
        // Each badge turns grey at zero and takes its warning colour when the count is positive.
        _lblDiscrepancy.Text      = $"⚠ {summary.DiscrepancyCount}";
        _lblDiscrepancy.ForeColor = summary.DiscrepancyCount > 0 ? Color.DarkOrange : Color.Gray;

        _lblUnassigned.Text      = $"📋 {summary.UnassignedCount}";
        _lblUnassigned.ForeColor = summary.UnassignedCount > 0 ? Color.DarkGoldenrod : Color.Gray;

        // After a bind, the toolbar total shows only the symbol and amount. The "Totale:" prefix
        // returns only through ClearData.
        _lblTotal.Text = summary.CurrencySymbol + summary.TotaleGenerale.ToString("N2");
    }

    // =========================================================================
    // Event handlers interni
    // =========================================================================

    /// <summary>
    /// Imposta SplitterDistance proporzionalmente alla larghezza ottenuta dall'UserControl.
    /// Chiamato solo alla prima resize in cui il control è stato correttamente dimensionato —
    /// la PaletteSet pre-crea i propri componenti e assegna la dimensione al momento del
    /// Track(), non nel costruttore. Anche OnHandleCreated è troppo presto nel mondo dei
    /// PaletteSet; il resize è l'unico momento affidabile.
    /// </summary>
    private void OnSplitterFirstResize(object? sender, EventArgs e)
    {
        var totalW = _splitter.Width;
        // Waits until the splitter is wider than both minimum panel sizes plus 8 pixels, which is
        // 80 + 80 + 8 = 168. Narrower resizes leave the handler subscribed.
        var minRequired = _splitter.Panel1MinSize + _splitter.Panel2MinSize + 8;
        if (totalW <= minRequired) return;

        // Unsubscribing before setting the distance makes the handler run only once, even if the
        // assignment below throws.
        _splitter.SizeChanged -= OnSplitterFirstResize;

        // Proporzionale: 28% per il tree WBS (Panel1)
        var proportional = (int)(totalW * 0.28);
        var sdMin = _splitter.Panel1MinSize + 4;
        var sdMax = totalW - _splitter.Panel2MinSize - 4;

        // Any exception from setting the distance is swallowed, and the splitter keeps its default
        // position.
        try   { _splitter.SplitterDistance = Math.Clamp(proportional, sdMin, sdMax); }
        catch (Exception) { /* noexcept */ }
    }

    private void OnWbsNodeSelected(object? sender, TreeViewEventArgs e)
    {
        // Selections are ignored until Bind has stored a result.
        if (_currentResult == null) return;

        _selectedWbsNodeId = e.Node?.Tag as string;

        // Starts from a full copy of the bound rows. A node without a string Tag leaves all rows
        // shown.
        var rows = _currentResult.Rows.ToList();

        if (!string.IsNullOrEmpty(_selectedWbsNodeId))
        {
            // Raccoglie il nodo selezionato e tutti i nodi discendenti
            var doc = Application.DocumentManager.MdiActiveDocument;
            // With no active document, the handler returns before refreshing, so the grid keeps
            // its previous rows.
            if (doc == null) return;
            var db  = doc.Database;
            var nodeIds = CollectDescendantIds(db, _selectedWbsNodeId);
            // Keeps rows whose WBS id is the selected node or any of its descendants, matching ids
            // without regard to case.
            rows = rows.Where(r => nodeIds.Contains(r.WbsNodeId, StringComparer.OrdinalIgnoreCase)).ToList();
        }

        RefreshGrid(rows);
    }

    private void OnAssignClicked(object? sender, EventArgs e)
    {
        // The handle may be null when no row is current. The event is raised anyway, so
        // subscribers must handle a null handle.
        var handle = GetSelectedHandle();
        AssignRequested?.Invoke(this, new AssignRequestedEventArgs(handle));
    }

    private void OnGridCellEndEdit(object? sender, DataGridViewCellEventArgs e)
    {
        // Only edits to the unit price column are processed. Any other column is ignored.
        if (e.ColumnIndex != ColUnitPrice) return;
        // Only row indices within _filteredRows' count are handled; the row's data itself is read
        // from the grid row's Tag below.
        if (e.RowIndex < 0 || e.RowIndex >= _filteredRows.Count) return;

        // Text that does not parse as a decimal under the current culture stops here. The total is
        // not updated and no event is raised.
        var newPriceStr = _grid.Rows[e.RowIndex].Cells[ColUnitPrice].Value?.ToString();
        if (!decimal.TryParse(newPriceStr, out var newPrice)) return;

        if (_grid.Rows[e.RowIndex].Tag is not ComputeRow source) return;
        var handle = source.Handle;
        var qty    = source.Quantity;

        // Aggiorna immediatamente la colonna Totale nel grid (feedback visivo)
        var newTotal = newPrice * (decimal)qty;
        _grid.Rows[e.RowIndex].Cells[ColTotal].Value = newTotal;

        // Subscribers receive the row's handle and the parsed price and are expected to persist
        // the change.
        UnitPriceChanged?.Invoke(this, new UnitPriceChangedEventArgs(handle, newPrice));
    }

    private void OnGridCellDoubleClick(object? sender, DataGridViewCellEventArgs e)
    {
        // Double-clicks on the header row, index -1, are ignored.
        if (e.RowIndex < 0) return;
        var handle = _grid.Rows[e.RowIndex].Cells[ColHandle].Value as string;
        if (string.IsNullOrEmpty(handle)) return;

        // Selezione dell'oggetto AutoCAD via handle
        SelectEntityInAutoCAD(handle);
    }

    /// <summary>
    /// The handler is attached to CellFormatting but has an empty body, so the column formats set
    /// in BuildGridColumns are what apply.
    /// </summary>
    private void OnGridCellFormatting(object? sender, DataGridViewCellFormattingEventArgs e)
    {

    }

    // =========================================================================
    // Helpers WBS
    // =========================================================================

    /// <summary>Raccoglie i WBS tag del nodo e di tutti i suoi discendenti.</summary>
    private static HashSet<string> CollectDescendantIds(Database db, string rootId)
    {
        // Repeats full passes over every WBS node until a pass adds nothing. For example, with A
        // as the root, B under A and C under B, where C is listed before B: pass 1 adds B, pass 2
        // adds C, and pass 3 makes no change and ends the loop.
        var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { rootId };
        bool changed = true;
        while (changed)
        {
            changed = false;
            foreach (var node in WbsManager.GetAll(db))
            {
                // A node is added only when its parent is already collected. The loop ends because
                // the set only grows and is bounded by the node count.
                if (node.ParentId != null && result.Contains(node.ParentId) && !result.Contains(node.Id))
                {
                    result.Add(node.Id);
                    changed = true;
                }
            }
        }
        return result;
    }

    // =========================================================================
    // Helpers AutoCAD
    // =========================================================================

    private static void SelectEntityInAutoCAD(string handleHex)
    {
        try
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            var db     = doc.Database;
            var editor = doc.Editor;

            // Converte handle hex string in ObjectId
            var acHandle = new Handle(Convert.ToInt64(handleHex, 16));
            // Handles that do not resolve in the active database are ignored without a message.
            if (!db.TryGetObjectId(acHandle, out var objId)) return;

            // Sets the pickfirst selection to this single entity, and UpdateScreen redraws so the
            // highlight becomes visible.
            editor.SetImpliedSelection([objId]);
            Application.UpdateScreen();
        }
        catch (Exception) { /* noexcept */ }
    }
}

// =============================================================================
// Event args
// =============================================================================

/// <summary>Argomenti dell'evento <see cref="ComputeControl.AssignRequested"/>.</summary>
public sealed class AssignRequestedEventArgs : EventArgs
{
    /// <summary>Handle esadecimale della riga di computo selezionata.</summary>
    public string? Handle { get; }

    /// <summary>Crea gli argomenti con l'handle della riga da assegnare.</summary>
    public AssignRequestedEventArgs(string? handle) => Handle = handle;
}

/// <summary>Argomenti dell'evento <see cref="ComputeControl.UnitPriceChanged"/>.</summary>
public sealed class UnitPriceChangedEventArgs : EventArgs
{
    /// <summary>Handle della riga di computo con il prezzo modificato.</summary>
    public string Handle   { get; }
    /// <summary>Nuovo prezzo unitario inserito dall'utente.</summary>
    public decimal NewPrice { get; }

    /// <summary>Crea gli argomenti con handle e nuovo prezzo.</summary>
    public UnitPriceChangedEventArgs(string handle, decimal price)
    {
        // Both values are stored as given. The handle comes from the edited row's ComputeRow.
        Handle   = handle;
        NewPrice = price;
    }
}
