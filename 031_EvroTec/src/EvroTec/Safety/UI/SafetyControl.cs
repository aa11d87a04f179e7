/*
 * Shows a site-safety checklist as a checkable tree of sections and items beside an editable grid,
 * with a bar of severity counts below, and raises events when the toolbar buttons are pressed.
 * Bind takes a ChecklistDocument and an optional Database, loads per-node state keyed by section
 * ID or by "sectionId|itemId", and rebuilds the tree, the summary and the grid. Ticking nodes in
 * the tree or in the grid's Inc column updates the shared _state dictionary and, when a database
 * is bound, saves it through SafetyWbsStateManager. The grid's Stato column writes completion to
 * the database and reloads _state. GetFilteredDocument then turns that state into a document
 * holding only the included sections and items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Safety.UI;

/// <summary>
/// WinForms UserControl per il pannello checklist sicurezza cantieri.
/// </summary>
public sealed class SafetyControl : UserControl
{
    // ── Controlli UI ────────────────────────────────────────────────

    private ToolStrip       _toolbar;
    private SplitContainer  _splitter;
    private TreeView        _tree;
    private DataGridView    _grid;
    private Panel           _summaryBar;
    private Label           _lblHigh;
    private Label           _lblMedium;
    private Label           _lblLow;
    private Label           _lblSelected;
    private ToolStripButton _btnRegen;
    private ToolStripButton _btnExport;
    private ToolStripButton _btnVerbale;

    // ── Stato ────────────────────────────────────────────────────────

    private ChecklistDocument?          _doc;
    private Database?                   _db;
    /// <summary>
    /// Per-node inclusion and completion, keyed by a section ID or by "sectionId|itemId" for items;
    /// a node with no entry counts as included and Pending.
    /// </summary>
    private Dictionary<string, WbsNodeState> _state = new();
    /// <summary>
    /// Set while code itself changes TreeNode.Checked, so that OnNodeChecked returns at once
    /// instead of propagating and persisting the change a second time.
    /// </summary>
    private bool                        _suppressCheck;    // evita loop eventi

    public event EventHandler? RegenRequested;
    public event EventHandler? ExportRequested;
    public event EventHandler? HtmlExportRequested;
    public event EventHandler? VerbaleRequested;

    /// <summary>
    /// False both before Bind and after ClearData, and also when the bound document has no
    /// sections.
    /// </summary>
    public bool HasData => _doc is not null && _doc.Sections.Count > 0;

    // ── Costruzione ──────────────────────────────────────────────────

    public SafetyControl()
    {
        this.BuildControls();
    }

    private void BuildControls()
    {
        // Layout is suspended while the toolbar, splitter and summary bar are created, and resumed
        // at the end of BuildControls.
        SuspendLayout();
        Dock              = DockStyle.Fill;
        MinimumSize       = new System.Drawing.Size(420, 300);

        // Toolbar
        _toolbar = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
        _btnRegen = new ToolStripButton("↻ REGEN")
        {
            ToolTipText = "Rigenera dal modello BIM corrente (BIM_SAFETY_REGEN)",
            ForeColor   = System.Drawing.Color.DarkBlue,
            Font        = new System.Drawing.Font("Calibri", 8.5F, System.Drawing.FontStyle.Bold),
        };
        // The toolbar buttons do no work themselves; they only raise the public events, so the
        // host decides what regenerating, exporting or writing a report means.
        _btnRegen.Click += (_, _) => RegenRequested?.Invoke(this, EventArgs.Empty);
        _toolbar.Items.Add(_btnRegen);
        _toolbar.Items.Add(new ToolStripSeparator());
        _btnExport = new ToolStripButton("📋 Checklist")
        {
            ToolTipText = "Esporta checklist — genera HTML (browser) + RTF (Word)",
        };
        _btnExport.Click += (_, _) => ExportRequested?.Invoke(this, EventArgs.Empty);
        _toolbar.Items.Add(_btnExport);
        _btnVerbale = new ToolStripButton("📝 Verbale")
        {
            ToolTipText = "Genera verbale di visita (voci verificate)",
        };
        _btnVerbale.Click += (_, _) => VerbaleRequested?.Invoke(this, EventArgs.Empty);
        _toolbar.Items.Add(_btnVerbale);
        _toolbar.Items.Add(new ToolStripSeparator());
        _toolbar.Items.Add(new ToolStripLabel("Seleziona nodi → Export"));

        // SplitContainer: tree a sinistra, grid a destra
        _splitter = new SplitContainer
        {
            Dock        = DockStyle.Fill,
            Orientation = Orientation.Vertical,
            // Panel1MinSize/SplitterDistance vengono impostati in Load:
            // a questo punto Width=0 e setting SplitterDistance viola
            // sia Panel2MinSize sia Panel1MinSize (=0). Setup differito.
        };
        // Runs once the control has a real width. For example, a width of 600 gives a splitter
        // distance of 300, while a width of 300 gives max(160, 150) = 160.
        Load += (_, _) =>
        {
            try
            {
                _splitter.Panel1MinSize    = 160;
                _splitter.Panel2MinSize    = 200;
                _splitter.SplitterDistance = Math.Max(160, _splitter.Width / 2);
            }
            catch { /* container troppo stretto */ }
        };

        // Tree view (left panel)
        _tree = new TreeView
        {
            Dock        = DockStyle.Fill,
            CheckBoxes  = true,
            ShowLines   = true,
            ShowPlusMinus = true,
            FullRowSelect = true,
            Font        = new System.Drawing.Font("Calibri", 8.5F),
            BorderStyle = BorderStyle.None,
        };
        _tree.AfterCheck    += OnNodeChecked;
        _tree.AfterSelect   += OnNodeSelected;
        // Top-level (section) nodes cannot be collapsed, so every item under a section stays
        // visible; item nodes have no children to collapse.
        _tree.BeforeCollapse += (s, e) => { if (e.Node?.Level == 0) e.Cancel = true; };
        _splitter.Panel1.Controls.Add(_tree);

        // Grid view (right panel)
        _grid = new DataGridView
        {
            Dock               = DockStyle.Fill,
            ReadOnly           = false,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            SelectionMode      = DataGridViewSelectionMode.FullRowSelect,
            RowHeadersVisible  = false,
            BorderStyle        = BorderStyle.None,
            BackgroundColor    = System.Drawing.SystemColors.Window,
            Font               = new System.Drawing.Font("Calibri", 8.0F),
        };
        // The columns must be built in this order, because OnGridCellChanged and BindGrid address
        // them by position: 0 is Inc and 4 is Stato.
        BuildGridColumns();
        _splitter.Panel2.Controls.Add(_grid);

        // Summary bar (bottom)
        _summaryBar = new Panel
        {
            Dock      = DockStyle.Bottom,
            Height    = 28,
            BackColor = System.Drawing.Color.FromArgb(240, 240, 245),
        };
        _lblHigh      = MakeSummaryLabel(System.Drawing.Color.DarkRed);
        _lblMedium    = MakeSummaryLabel(System.Drawing.Color.DarkOrange);
        _lblLow       = MakeSummaryLabel(System.Drawing.Color.DarkGreen);
        _lblSelected  = MakeSummaryLabel(System.Drawing.Color.DarkBlue);
        var summaryFlow = new FlowLayoutPanel
        {
            Dock          = DockStyle.Fill,
            FlowDirection = FlowDirection.LeftToRight,
            WrapContents  = false,
            Padding       = new Padding(4, 4, 0, 0),
        };
        summaryFlow.Controls.AddRange(new Control[] { _lblHigh, _lblMedium, _lblLow, _lblSelected });
        _summaryBar.Controls.Add(summaryFlow);

        // Docked controls are laid out in reverse order of addition, so the toolbar and the
        // summary bar take the top and bottom strips and the Fill-docked splitter gets the space
        // left between them.
        Controls.Add(_splitter);
        Controls.Add(_summaryBar);
        Controls.Add(_toolbar);
        ResumeLayout(false);
    }

    /// <summary>
    /// Builds six columns. Only Inc, Stato and Note are editable; severity, text and norm are
    /// read-only copies of the item.
    /// </summary>
    private void BuildGridColumns()
    {
        _grid.Columns.Clear();

        var colIncl = new DataGridViewCheckBoxColumn
        {
            Name       = "colIncluded",
            HeaderText = "Inc",
            Width      = 36,
            ReadOnly   = false,
        };

        var colSeverity = new DataGridViewTextBoxColumn
        {
            Name       = "colSev",
            HeaderText = "Sev",
            Width      = 38,
            ReadOnly   = true,
        };

        var colText = new DataGridViewTextBoxColumn
        {
            Name       = "colText",
            HeaderText = "Prescrizione",
            Width      = 260,
            ReadOnly   = true,
        };
        colText.DefaultCellStyle.WrapMode = DataGridViewTriState.True;

        var colNorm = new DataGridViewTextBoxColumn
        {
            Name       = "colNorm",
            HeaderText = "Norma",
            Width      = 80,
            ReadOnly   = true,
        };

        var colCompletion = new DataGridViewComboBoxColumn
        {
            Name       = "colStato",
            HeaderText = "Stato",
            Width      = 90,
            ReadOnly   = false,
        };
        // Only four of these five strings are produced by CompletionToDisplay. "N/A", like any
        // text it does not know, is turned back into Pending by DisplayToCompletion.
        colCompletion.Items.AddRange("Da verificare", "Conforme", "Non conforme", "Parziale", "N/A");

        var colNote = new DataGridViewTextBoxColumn
        {
            Name       = "colNote",
            HeaderText = "Note",
            Width      = 180,
            ReadOnly   = false,
        };

        _grid.Columns.AddRange(new DataGridViewColumn[]
        {
            colIncl, colSeverity, colText, colNorm, colCompletion, colNote,
        });

        _grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
        // The handler is attached after the columns exist, and it reacts only to edits in the Inc
        // and Stato columns.
        _grid.CellValueChanged += OnGridCellChanged;
    }

    /// <summary>
    /// Each summary label starts as "—", which UpdateSummary also shows when no document is bound.
    /// </summary>
    private static Label MakeSummaryLabel(System.Drawing.Color color)
        => new()
        {
            AutoSize  = true,
            ForeColor = color,
            Font      = new System.Drawing.Font("Calibri", 8.5F, System.Drawing.FontStyle.Bold),
            Margin    = new Padding(8, 0, 8, 0),
            Text      = "—",
        };

    // ── API pubblica ─────────────────────────────────────────────────

    /// <summary>Associa il documento checklist e il database BIM corrente.</summary>
    public void Bind(ChecklistDocument doc, Database? db)
    {
        _doc = doc ?? throw new ArgumentNullException(nameof(doc));
        _db  = db;
        // Without a database, state lives only in memory: every node starts included and Pending,
        // and PersistInclusion never saves.
        _state = db is not null
            ? SafetyWbsStateManager.LoadState(db)
            : new Dictionary<string, WbsNodeState>();

        // The tree must be built before UpdateSummary and ClearGrid, because the tree's check
        // boxes and the summary both read the _state just loaded.
        BuildTree();
        UpdateSummary();
        ClearGrid();
    }

    /// <summary>Svuota i dati (nessun modello aperto).</summary>
    public void ClearData()
    {
        // _state and _db are left as they are; the next Bind replaces them.
        _doc = null;
        _tree.Nodes.Clear();
        ClearGrid();
        UpdateSummary();
    }

    /// <summary>Restituisce lo stato WBS corrente (per export).</summary>
    public Dictionary<string, WbsNodeState> GetCurrentState()
        => new(_state);

    /// <summary>Restituisce il checklist filtrato per i soli elementi inclusi.</summary>
    public ChecklistDocument? GetFilteredDocument()
    {
        // Returns null both when nothing is bound and when filtering leaves no section, so callers
        // must handle null in both cases.
        if (_doc is null) return null;

        // A section is kept only when its own node is included. Its Items list is then narrowed to
        // included items, and a section left with zero items is dropped.
        var filteredSections = _doc.Sections
            .Where(s => IsNodeIncluded(s.SectionId))
            .Select(s => s with
            {
                Items = s.Items
                    .Where(i => IsItemIncluded(s.SectionId, i.Id))
                    .ToList()
                    .AsReadOnly(),
            })
            .Where(s => s.Items.Count > 0)
            .ToList()
            .AsReadOnly();

        if (filteredSections.Count == 0) return null;

        // DPI and normative articles are rebuilt from the surviving sections only, with duplicates
        // removed. DPI are sorted by their text form, articles by their natural order.
        var allDpi = filteredSections
            .SelectMany(s => s.AggregatedDpi)
            .Distinct()
            .OrderBy(d => d.ToString())
            .ToList()
            .AsReadOnly();

        var allNorms = filteredSections
            .SelectMany(s => s.NormativeArticles)
            .Distinct()
            .OrderBy(n => n)
            .ToList()
            .AsReadOnly();

        // The record copy keeps every other field of _doc and replaces only the lists and counts.
        // HighRiskItems counts items whose severity value is at least that of High.
        return _doc with
        {
            Sections         = filteredSections,
            AllDpi           = allDpi,
            AllNormativeArticles = allNorms,
            TotalItems       = filteredSections.Sum(s => s.Items.Count),
            HighRiskItems    = filteredSections
                .Sum(s => s.Items.Count(i => (int)i.Severity >= (int)RiskSeverity.High)),
        };
    }

    // ── TreeView ─────────────────────────────────────────────────────

    private void BuildTree()
    {
        // Assigning Checked on new nodes would fire AfterCheck, so the flag stays set until the
        // whole tree is built, keeping the build from writing state back.
        _suppressCheck = true;
        _tree.BeginUpdate();
        _tree.Nodes.Clear();

        // The early return must also undo BeginUpdate and the flag; otherwise the tree stays
        // frozen and all later check events are ignored.
        if (_doc is null) { _tree.EndUpdate(); _suppressCheck = false; return; }

        foreach (var section in _doc.Sections)
        {
            bool sectionIncluded = IsNodeIncluded(section.SectionId);
            var  sectionState    = GetCompletion(section.SectionId);

            // The section label combines the severity marker of its worst item, the phase and
            // level names, and an item count.
            var label   = FormixriVoLabel(section);
            var sNode   = new TreeNode(label)
            {
                Tag    = section.SectionId,
                Checked = sectionIncluded,
                ForeColor = SeverityToColor(section.MaxSeverity),
                ToolTipText = $"{section.Items.Count} verifiche · " +
                              $"q.max {section.MaxHeightM:F2} m · {section.TotalAreaM2:F0} m²",
            };
            ApplyCompletionStyle(sNode, sectionState);

            foreach (var item in section.Items)
            {
                // Item nodes use this composite ID, which OnNodeSelected, OnGridCellChanged and
                // the state lookups all rebuild the same way.
                var itemNodeId = section.SectionId + "|" + item.Id;
                bool itemIncl  = IsItemIncluded(section.SectionId, item.Id);
                var itmState   = GetCompletion(itemNodeId);

                var iNode = new TreeNode(FormatItemLabel(item))
                {
                    Tag     = itemNodeId,
                    Checked = itemIncl,
                    ForeColor = SeverityToColor(item.Severity),
                    ToolTipText = item.BimContext,
                };
                ApplyCompletionStyle(iNode, itmState);
                sNode.Nodes.Add(iNode);
            }

            _tree.Nodes.Add(sNode);
            // Sections are expanded because BeforeCollapse then keeps them open.
            sNode.Expand();
        }

        _tree.EndUpdate();
        _suppressCheck = false;
    }

    private static string FormixriVoLabel(ChecklistSection s)
    {
        var sev     = SeverityEmoji(s.MaxSeverity);
        var done    = DoneRatio(s);
        return $"{sev} {s.PhaseName} — {s.LevelName}  {done}";
    }

    private static string FormatItemLabel(ChecklistItem item)
    {
        var icon    = SeverityCode(item.Severity);
        // Long texts are cut to fit the tree. For example, a 100-character text becomes its first
        // 57 characters plus "…", 58 in all, while a text of exactly 60 characters is left whole.
        var text    = item.CheckText.Length > 60
            ? item.CheckText[..57] + "…"
            : item.CheckText;
        return $"[{icon}] {text}";
    }

    private static string DoneRatio(ChecklistSection s)
    {
        // Mostriamo sempre n° voci.
        return $"({s.Items.Count} voci)";
    }

    /// <summary>
    /// Handles a user tick in the tree. A section passes its new state to all of its items, and an
    /// item causes its section to be recomputed. The flag stops the nested AfterCheck events raised
    /// by these assignments.
    /// </summary>
    private void OnNodeChecked(object? sender, TreeViewEventArgs e)
    {
        if (_suppressCheck || e.Node is null) return;
        _suppressCheck = true;

        bool newChecked = e.Node.Checked;
        string nodeId   = e.Node.Tag as string ?? string.Empty;

        // Propaga ai figli (sezione → tutte le voci)
        foreach (TreeNode child in e.Node.Nodes)
        {
            // Setting the child's check box fires AfterCheck, which returns at once because the
            // flag is set, so the child must be persisted here.
            child.Checked = newChecked;
            string childId = child.Tag as string ?? string.Empty;
            PersistInclusion(childId, newChecked);
        }

        // Each PersistInclusion call saves the whole dictionary when a database is bound. Ticking
        // a section with 5 items therefore saves 6 times.
        PersistInclusion(nodeId, newChecked);

        // Aggiorna padre in base allo stato dei figli
        if (e.Node.Parent is { } parent)
        {
            // The parent's check box is updated with the flag set, so UpdateParentCheck saves its
            // inclusion itself.
            UpdateParentCheck(parent);
        }

        _suppressCheck = false;
        // The summary is refreshed after the flag is cleared, so the Selezionate count reflects
        // all the inclusions just saved.
        UpdateSummary();
    }

    /// <summary>
    /// The caller must have _suppressCheck set, or the change to parent.Checked would re-enter
    /// OnNodeChecked and push the parent's state down to all children.
    /// </summary>
    private void UpdateParentCheck(TreeNode parent)
    {
        bool allChecked = parent.Nodes.Cast<TreeNode>().All(n => n.Checked);
        bool noneCheck  = parent.Nodes.Cast<TreeNode>().All(n => !n.Checked);

        // A section stays checked as long as at least one item is checked. For example, with 3
        // items of which 1 is unchecked, the section remains checked; only when all 3 are
        // unchecked does it become unchecked.
        if (allChecked)
            parent.Checked = true;
        else if (noneCheck)
            parent.Checked = false;
        else
            parent.Checked = true; // indeterminato → consideriamo true se almeno uno

        PersistInclusion(parent.Tag as string ?? string.Empty, parent.Checked);
    }

    private void OnNodeSelected(object? sender, TreeViewEventArgs e)
    {
        // Nodes without a string Tag are ignored, and the grid keeps what it showed before.
        if (e.Node?.Tag is not string nodeId) return;

        // Trova la sezione o la voce
        var section = _doc?.Sections.FirstOrDefault(s =>
            s.SectionId == nodeId || s.Items.Any(i => s.SectionId + "|" + i.Id == nodeId));

        if (section is null) { ClearGrid(); return; }

        // Se il nodo selezionato è una voce, mostra solo quella; altrimenti mostra la sezione
        var items = nodeId.Contains('|')
            ? section.Items.Where(i => section.SectionId + "|" + i.Id == nodeId).ToList()
            : section.Items.ToList();

        BindGrid(section, items);
    }

    // ── DataGridView ─────────────────────────────────────────────────

    private void BindGrid(ChecklistSection section, List<ChecklistItem> items)
    {
        // Rows are rebuilt from scratch on each selection; earlier rows and their unsaved Note
        // text are discarded.
        _grid.Rows.Clear();

        foreach (var item in items)
        {
            var nodeId = section.SectionId + "|" + item.Id;
            bool incl  = IsItemIncluded(section.SectionId, item.Id);
            var  st    = GetCompletion(nodeId);

            // The values follow the column order set in BuildGridColumns. The Note cell always
            // starts empty, because notes are not read from state.
            int rowIdx = _grid.Rows.Add(
                incl, SeverityCode(item.Severity), item.CheckText,
                item.NormativeArticle, CompletionToDisplay(st), "");

            var row = _grid.Rows[rowIdx];
            // The (sectionId, itemId) tuple lets OnGridCellChanged rebuild the composite node ID
            // without searching the document.
            row.Tag = (section.SectionId, item.Id);
            row.DefaultCellStyle.ForeColor = SeverityToColor(item.Severity);
            row.MinimumHeight = 32;
        }

        _grid.ColumnHeadersDefaultCellStyle.BackColor =
            System.Drawing.Color.FromArgb(220, 230, 245);
    }

    private void ClearGrid()
    {
        _grid.Rows.Clear();
    }

    private void OnGridCellChanged(object? sender, DataGridViewCellEventArgs e)
    {
        // Header-row events (RowIndex -1) are ignored, and so are all grid edits when no database
        // is bound, because both branches below save to it.
        if (e.RowIndex < 0 || _db is null) return;
        var row = _grid.Rows[e.RowIndex];
        if (row.Tag is not (string sectionId, string itemId)) return;
        var nodeId = sectionId + "|" + itemId;

        if (e.ColumnIndex == 0) // included checkbox
        {
            // An empty check cell is treated as included, which matches the default for nodes
            // without state.
            bool included = (bool)(row.Cells[0].Value ?? true);
            PersistInclusion(nodeId, included);
            // UpdateTreeNode sets the flag itself, so the tree check box follows the grid without
            // running OnNodeChecked.
            UpdateTreeNode(nodeId, included);
            // The section's check box follows its items here too, and its inclusion is saved.
            var parent = _tree.Nodes.Cast<TreeNode>().FirstOrDefault(n => (string?)n.Tag == sectionId);
            if (parent is not null)
            {
                _suppressCheck = true;
                UpdateParentCheck(parent);
                _suppressCheck = false;
            }
            UpdateSummary();
        }
        else if (e.ColumnIndex == 4) // completion combo
        {
            // The combo cell holds the display string; DisplayToCompletion maps it back, with any
            // unknown text becoming Pending.
            var displayVal = row.Cells[4].Value as string;
            var completion = DisplayToCompletion(displayVal);
            // The status is written straight to the database, then _state is reloaded from it.
            SafetyWbsStateManager.SetCompletion(_db, nodeId, completion);
            _state = SafetyWbsStateManager.LoadState(_db);
            // Only the node's font changes; the tree is not rebuilt.
            UpdateTreeNodeCompletion(nodeId, completion);
            UpdateSummary();
        }
    }

    // ── Summary bar ──────────────────────────────────────────────────

    private void UpdateSummary()
    {
        // With no document, all four labels return to the placeholder shown at construction.
        if (_doc is null)
        {
            _lblHigh.Text     = "—";
            _lblMedium.Text   = "—";
            _lblLow.Text      = "—";
            _lblSelected.Text = "—";
            return;
        }

        // The high, medium and low counts cover all items of the document, whether or not they are
        // included; only Selezionate depends on inclusion.
        var allItems = _doc.Sections.SelectMany(s => s.Items).ToList();
        int high     = allItems.Count(i => (int)i.Severity >= (int)RiskSeverity.High);
        int medium   = allItems.Count(i => i.Severity == RiskSeverity.Medium);
        int low      = allItems.Count(i => i.Severity == RiskSeverity.Low);
        int selected = allItems.Count(i =>
        {
            // Each item is looked up again to find its section, since IsItemIncluded needs the
            // section ID to build the item's key.
            var sec = _doc.Sections.First(s => s.Items.Contains(i));
            return IsItemIncluded(sec.SectionId, i.Id);
        });

        _lblHigh.Text     = $"🔴 ALTO: {high}";
        _lblMedium.Text   = $"🟡 MEDIO: {medium}";
        _lblLow.Text      = $"🟢 BASSO: {low}";
        _lblSelected.Text = $"📋 Selezionate: {selected}";
    }

    // ── Stato nodi ───────────────────────────────────────────────────

    private bool IsNodeIncluded(string nodeId)
    {
        if (_state.TryGetValue(nodeId, out var s)) return s.IsIncluded;
        // Nodes never stored in _state count as included, which is why a fresh document starts
        // fully selected.
        return true; // default: incluso
    }

    private bool IsItemIncluded(string sectionId, string itemId)
        => IsNodeIncluded(sectionId + "|" + itemId);

    private CompletionState GetCompletion(string nodeId)
    {
        // The stored completion value is cast to CompletionState, so both must use the same
        // numbering.
        if (_state.TryGetValue(nodeId, out var s)) return (CompletionState)s.Completion;
        return CompletionState.Pending;
    }

    private void PersistInclusion(string nodeId, bool included)
    {
        // Creates the entry on first use, so a node gets a state record only once its inclusion is
        // first changed. The record is stored back into the dictionary after the change.
        if (!_state.TryGetValue(nodeId, out var s))
            s = new WbsNodeState();
        s.IsIncluded = included;
        _state[nodeId] = s;
        // Saving happens only when a database is bound; otherwise the change lives in _state alone
        // and is lost on the next Bind.
        if (_db is not null)
            SafetyWbsStateManager.SaveState(_db, _state);
    }

    /// <summary>
    /// Looks through sections and then their items. The flag stops AfterCheck from treating this
    /// programmatic change as a user tick.
    /// </summary>
    private void UpdateTreeNode(string nodeId, bool included)
    {
        _suppressCheck = true;
        foreach (TreeNode node in _tree.Nodes)
        {
            if ((string?)node.Tag == nodeId)
            {
                node.Checked = included;
                break;
            }
            foreach (TreeNode child in node.Nodes)
                if ((string?)child.Tag == nodeId)
                {
                    child.Checked = included;
                    break;
                }
        }
        _suppressCheck = false;
    }

    /// <summary>
    /// Returns at the first node whose Tag matches, whether it is a section or an item.
    /// </summary>
    private void UpdateTreeNodeCompletion(string nodeId, CompletionState completion)
    {
        foreach (TreeNode node in _tree.Nodes)
        {
            if ((string?)node.Tag == nodeId)
            {
                ApplyCompletionStyle(node, completion);
                return;
            }
            foreach (TreeNode child in node.Nodes)
                if ((string?)child.Tag == nodeId)
                {
                    ApplyCompletionStyle(child, completion);
                    return;
                }
        }
    }

    /// <summary>
    /// A node marked Complete (shown as "Conforme") is drawn struck through; every other completion
    /// state restores the normal font.
    /// </summary>
    private static void ApplyCompletionStyle(TreeNode node, CompletionState completion)
    {
        if (completion == CompletionState.Complete)
            node.NodeFont = new System.Drawing.Font("Calibri", 8.5F, System.Drawing.FontStyle.Strikeout);
        else
            node.NodeFont = new System.Drawing.Font("Calibri", 8.5F);
    }

    // ── Helpers di formattazione ──────────────────────────────────────

    private static System.Drawing.Color SeverityToColor(RiskSeverity s) => s switch
    {
        RiskSeverity.Critical => System.Drawing.Color.DarkRed,
        RiskSeverity.High     => System.Drawing.Color.Firebrick,
        RiskSeverity.Medium   => System.Drawing.Color.DarkOrange,
        _                     => System.Drawing.Color.DarkGreen,
    };

    /// <summary>
    /// Critical and High share the red marker here, unlike SeverityToColor and SeverityCode, which
    /// keep them apart.
    /// </summary>
    private static string SeverityEmoji(RiskSeverity s) => s switch
    {
        RiskSeverity.Critical or RiskSeverity.High => "🔴",
        RiskSeverity.Medium => "🟡",
        _ => "🟢",
    };

    /// <summary>
    /// These three-letter codes appear in item labels and in the grid's Sev column.
    /// </summary>
    private static string SeverityCode(RiskSeverity s) => s switch
    {
        RiskSeverity.Critical => "CRI",
        RiskSeverity.High     => "ALT",
        RiskSeverity.Medium   => "MED",
        _                     => "BAS",
    };

    /// <summary>
    /// Pending, and any state not listed, is shown as "Da verificare", so it round-trips through
    /// DisplayToCompletion to Pending.
    /// </summary>
    private static string CompletionToDisplay(CompletionState c) => c switch
    {
        CompletionState.Complete     => "Conforme",
        CompletionState.NonConformant => "Non conforme",
        CompletionState.Partial       => "Parziale",
        _                             => "Da verificare",
    };

    /// <summary>
    /// Inverse of CompletionToDisplay. For example, "Parziale" becomes Partial, while "N/A", null
    /// or any other text becomes Pending.
    /// </summary>
    private static CompletionState DisplayToCompletion(string? s) => s switch
    {
        "Conforme"     => CompletionState.Complete,
        "Non conforme" => CompletionState.NonConformant,
        "Parziale"     => CompletionState.Partial,
        _              => CompletionState.Pending,
    };
}
