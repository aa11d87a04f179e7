/*
 * A WinForms form, embedded as a child panel, that gathers BIM dimensioning options and passes
 * them to AutoCAD. Most action handlers first turn the control values into the static
 * CurrentParams through UpdateCurrentParams. They then either queue a command string on the active
 * document or run a serializer call inside a locked transaction. A manual dimensioning center
 * comes from two places: the static field that SetManualCenter writes, and an instance field. When
 * both are set, the static one wins. Import runs the same mapping in reverse: it converts drawing
 * units back to millimetres and writes them into the controls. The constructor must build the
 * widgets before any defaults are applied or any handler runs.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using MelteRex.Commands;
using MelteRex.Core.BIM.Dimensioning;

namespace MelteRex.UI.Panels;

/// <summary>
/// Pannello per la quotatura BIM EvroTec (ISO 128-23).
/// Espone i `BimDimParams` via UI: gerarchia L1/L3/L4, spaziatura, quadranti,
/// centro manuale, unità drawing, esporta/importa stile .evrotec-dim.
/// </summary>
public class BIMDimPanel : Form
{
    // ── Parametri ────────────────────────────────────────────────────────────
    private Point2d? _manualCenter;

    // ── Widget ───────────────────────────────────────────────────────────────
    private TableLayoutPanel _mainLayout = null!;

    // Gerarchia
    private GroupBox _grpHierarchy = null!;
    /// <summary>
    /// These map one to one onto the DimHierarchy flags Global, Segments and Openings in
    /// UpdateCurrentParams, and back again in ApplyParamsToControls.
    /// </summary>
    private CheckBox _chkL1 = null!, _chkL3 = null!, _chkL4 = null!;

    // Spaziatura
    private GroupBox _grpSpacing = null!;
    private Label _lblBaseOffset = null!;
    /// <summary>
    /// The value is whole millimetres in the range 100 to 5000. It is converted to drawing units
    /// only when the parameters are built.
    /// </summary>
    private NumericUpDown _nudBaseOffset = null!;
    private Label _lblLayerSpacing = null!;
    private NumericUpDown _nudLayerSpacing = null!;

    // Inclusioni
    private GroupBox _grpInclusions = null!;
    private CheckBox _chkOpenings = null!, _chkGrid = null!, _chkStructural = null!;

    // Modalità
    private GroupBox _grpMode = null!;
    /// <summary>
    /// While this box is unchecked, both center buttons are disabled by UpdateQuadrantControls.
    /// </summary>
    private CheckBox _chkQuadrant = null!;
    private Button _btnSetCenter = null!;
    private Label _lblCenter = null!;
    private Button _btnClearCenter = null!;

    // Unit display
    private GroupBox _grpUnit = null!;
    private Label _lblUnit = null!;

    // Azioni
    private Button _btnDimBim = null!;
    private Button _btnDimWall = null!;
    private Button _btnClear = null!;
    private Button _btnStyle = null!;
    private Button _btnExport = null!;
    private Button _btnImport = null!;

    private Label _lblStatus = null!;

    // Designer
    private System.ComponentModel.IContainer? components = null;
    /// <summary>
    /// Initialize clears Controls, so this panel is part of the form only between
    /// InitializeComponent and Initialize.
    /// </summary>
    private Panel pnlPlaceholder = null!;

    /// <summary>
    /// This is null until the first UpdateCurrentParams call, and each call replaces it with a new
    /// record. Because it is static, the last values built by any panel instance can be read
    /// through the type.
    /// </summary>
    public static BimDimParams? CurrentParams { get; private set; }

    /// <summary>
    /// The order matters. Initialize clears what InitializeComponent added and creates every
    /// widget. SyncToDefaults then writes into those widgets and would hit null fields if it ran
    /// first.
    /// </summary>
    public BIMDimPanel()
    {
        InitializeComponent();
        Initialize();
        SyncToDefaults();
    }

    // ── Inizializzazione ─────────────────────────────────────────────────────

    private static Point2d? _staticManualCenter;

    private void Initialize()
    {
        // Removing the designer placeholder leaves the built layout as the only child.
        this.Controls.Clear();
        // Setting TopLevel to false is needed so the form can be added as a child control inside
        // another container.
        this.TopLevel    = false;
        this.FormBorderStyle = FormBorderStyle.None;
        this.BackColor   = Color.FromArgb(45, 45, 48);
        this.ForeColor   = Color.FromArgb(220, 220, 220);
        this.AutoScroll  = true;
        this.Padding     = new Padding(6);

        // ── Layout principale ───────────────────────────────────────────────
        _mainLayout = new TableLayoutPanel
        {
            Dock        = DockStyle.Fill,
            ColumnCount = 1,
            AutoSize    = true,
            BackColor   = Color.Transparent,
            Padding     = new Padding(0),
        };
        // The layout has one column at 100%, so every group stretches to the panel width.
        _mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));

        // 1. Gerarchia
        _grpHierarchy = MakeGroup("Gerarchia ISO 128-23");
        _chkL1 = MakeCheck("L1 – Quota globale esterna", true);
        _chkL3 = MakeCheck("L3 – Campate tra muri",     true);
        _chkL4 = MakeCheck("L4 – Aperture (porta/finestra)", true);
        AddFlow(_grpHierarchy, _chkL1, _chkL3, _chkL4);

        // 2. Spaziatura
        _grpSpacing = MakeGroup("Spaziatura (mm metrici)");
        _lblBaseOffset  = MakeLabel("BaseOffset (L4):");
        // The arguments are minimum, maximum, default and step: 100 to 5000 mm, starting at 800,
        // in steps of 50.
        _nudBaseOffset  = MakeNud(100, 5000, 800, 50);
        _lblLayerSpacing = MakeLabel("LayerSpacing:");
        _nudLayerSpacing = MakeNud(100, 3000, 600, 50);
        var tableSpacing = new TableLayoutPanel
        {
            Dock        = DockStyle.Fill,
            ColumnCount = 2,
            RowCount    = 2,
            AutoSize    = true,
            BackColor   = Color.Transparent,
            Padding     = new Padding(4),
        };
        tableSpacing.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 55f));
        tableSpacing.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45f));
        tableSpacing.Controls.Add(_lblBaseOffset,  0, 0);
        tableSpacing.Controls.Add(_nudBaseOffset,  1, 0);
        tableSpacing.Controls.Add(_lblLayerSpacing, 0, 1);
        tableSpacing.Controls.Add(_nudLayerSpacing, 1, 1);
        _grpSpacing.Controls.Add(tableSpacing);

        // 3. Inclusioni
        _grpInclusions = MakeGroup("Includi nel rilevamento");
        _chkOpenings   = MakeCheck("Aperture (_WIN/_DOR)", true);
        _chkGrid       = MakeCheck("Assi griglia (_GRD)", false);
        _chkStructural = MakeCheck("Strutture (pilastri/col.)", false);
        AddFlow(_grpInclusions, _chkOpenings, _chkGrid, _chkStructural);

        // 4. Modalità quotatura
        _grpMode = MakeGroup("Modalità quotatura");
        _chkQuadrant    = MakeCheck("4 quadranti (leggibilità ISO)", true);
        _btnSetCenter   = MakeButton("⊕  Imposta centro manuale", Color.FromArgb(50, 80, 110));
        _lblCenter      = MakeLabel("Centro: automatico (centroide)");
        _lblCenter.ForeColor = Color.FromArgb(140, 200, 140);
        _btnClearCenter = MakeButton("↺  Reset centro automatico", Color.FromArgb(45, 65, 45));

        // The discard parameters ignore sender and args. Toggling the box recomputes which center
        // buttons are enabled.
        _chkQuadrant.CheckedChanged += (_, _) => UpdateQuadrantControls();
        _btnSetCenter.Click   += OnSetCenterClick;
        _btnClearCenter.Click += OnClearCenterClick;
        // The button starts disabled because no manual center exists when the panel opens.
        _btnClearCenter.Enabled = false;

        AddFlow(_grpMode, _chkQuadrant, _btnSetCenter, _lblCenter, _btnClearCenter);

        // 5. Unit display
        _grpUnit = MakeGroup("Unità disegno (INSUNITS)");
        _lblUnit = MakeLabel("—");
        _lblUnit.ForeColor = Color.FromArgb(200, 200, 100);
        AddFlow(_grpUnit, _lblUnit);

        // 6. Azioni
        var actionFlow = new FlowLayoutPanel
        {
            Dock        = DockStyle.Fill,
            FlowDirection = System.Windows.Forms.FlowDirection.TopDown,
            AutoSize    = true,
            BackColor   = Color.Transparent,
            Padding     = new Padding(4, 8, 4, 4),
        };
        _btnDimBim  = MakeButton("▶  Quota BIM (H+V)",   Color.FromArgb(0,  122, 204));
        _btnDimWall = MakeButton("▶  Solo Muri + Aperture", Color.FromArgb(0,  100, 160));
        _btnClear   = MakeButton("✕  Rimuovi Quote EvroTec", Color.FromArgb(160, 50, 50));
        _btnStyle   = MakeButton("⚙  Reset Stile EVROTEC_DIM", Color.FromArgb(70, 70, 75));
        _btnExport  = MakeButton("↑  Esporta stile (.evrotec-dim)", Color.FromArgb(60, 90, 60));
        _btnImport  = MakeButton("↓  Importa stile (.evrotec-dim)", Color.FromArgb(60, 60, 90));

        _btnDimBim.Click  += OnDimBimClick;
        _btnDimWall.Click += OnDimWallClick;
        _btnClear.Click   += OnClearClick;
        _btnStyle.Click   += OnStyleClick;
        _btnExport.Click  += OnExportClick;
        _btnImport.Click  += OnImportClick;

        actionFlow.Controls.AddRange(new Control[] {
            _btnDimBim, _btnDimWall, _btnClear, _btnStyle, _btnExport, _btnImport
        });

        // Status
        _lblStatus = new Label
        {
            Dock      = DockStyle.Fill,
            Text      = "Pronto.",
            ForeColor = Color.FromArgb(160, 200, 160),
            Font      = new Font("Segoe UI", 8f),
            AutoSize  = false,
            Height    = 36,
            TextAlign = ContentAlignment.MiddleLeft,
            Padding   = new Padding(4, 0, 0, 0),
        };

        // ── Assembla ────────────────────────────────────────────────────────
        int r = 0;
        // Post-increment gives the rows 0 to 6 in order, so RowCount ends up as 7.
        _mainLayout.Controls.Add(_grpHierarchy, 0, r++);
        _mainLayout.Controls.Add(_grpSpacing,   0, r++);
        _mainLayout.Controls.Add(_grpInclusions, 0, r++);
        _mainLayout.Controls.Add(_grpMode,      0, r++);
        _mainLayout.Controls.Add(_grpUnit,      0, r++);
        _mainLayout.Controls.Add(actionFlow,    0, r++);
        _mainLayout.Controls.Add(_lblStatus,    0, r++);
        _mainLayout.RowCount = r;

        this.Controls.Add(_mainLayout);
        // If no drawing is open, the unit label shows "—".
        UpdateUnitLabel();
    }

    // ── Azioni ───────────────────────────────────────────────────────────────

    private void OnDimBimClick(object sender, EventArgs e)
    {
        // MdiActiveDocument is null when no drawing is open, and the click then does nothing.
        var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;
        // Parameters are rebuilt before the command is queued, so CurrentParams matches the
        // controls at the moment of the click.
        UpdateCurrentParams(doc);
        SetStatus("Seleziona il rettangolo nel disegno…");
        // The trailing space ends the command name the way Enter would. The command runs after
        // this handler returns, so the status text is set first.
        doc.SendStringToExecute("DIM_BIM ", activate: true, wrapUpInactiveDoc: false, echoCommand: false);
    }

    private void OnDimWallClick(object sender, EventArgs e)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;
        UpdateCurrentParams(doc);
        SetStatus("Seleziona il rettangolo nel disegno…");
        doc.SendStringToExecute("DIM_BIM_WALL ", activate: true, wrapUpInactiveDoc: false, echoCommand: false);
    }

    private void OnClearClick(object sender, EventArgs e)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;
        // Unlike the other actions, the clear step runs synchronously and returns how many
        // dimensions it removed, which goes straight into the status text.
        int removed = DimBimCommand.ExecuteClear(doc, doc.Database);
        SetStatus($"Rimosse {removed} quote EvroTec.");
    }

    private void OnStyleClick(object sender, EventArgs e)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;
        doc.SendStringToExecute("DIM_BIM_STYLE ", activate: true, wrapUpInactiveDoc: false, echoCommand: false);
        // The status is written as soon as the command is queued, before the command has actually
        // run.
        SetStatus("Stile EVROTEC_DIM verificato.");
    }

    private void OnExportClick(object sender, EventArgs e)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;

        // The suggested name comes from the drawing's file name with the extension swapped, so
        // "plan.dwg" becomes "plan.evrotec-dim". If GetDirectoryName yields null, the dialog opens
        // in My Documents.
        using var sfd = new System.Windows.Forms.SaveFileDialog
        {
            Title      = "Esporta stile quotatura EvroTec",
            Filter     = "EvroTec Dim Style (*.evrotec-dim)|*.evrotec-dim",
            FileName   = Path.GetFileNameWithoutExtension(doc.Database.Filename) + ".evrotec-dim",
            InitialDirectory = Path.GetDirectoryName(doc.Database.Filename)
                ?? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
        };

        // Cancelling leaves CurrentParams and the drawing untouched.
        if (sfd.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

        try
        {
            var db   = doc.Database;
            // The parameters are refreshed here so the export reflects the controls. The null
            // check guards the static property before it is used.
            UpdateCurrentParams(doc);
            if (CurrentParams == null) return;
            // A modeless panel works outside a command context, so the document must be locked
            // before the transaction. Both are disposed in reverse order at the end of the scope.
            using var _lock = doc.LockDocument();
            using var tr    = db.TransactionManager.StartTransaction();
            BimDimStyleSerializer.Export(db, tr, CurrentParams, sfd.FileName, "EvroTec export");
            tr.Commit();
            SetStatus($"Esportato: {Path.GetFileName(sfd.FileName)}");
        }
        catch (System.Exception ex)
        {
            // Any failure is shown only in the status label. The transaction is disposed without a
            // commit.
            SetStatus($"Errore export: {ex.Message}");
        }
    }

    private void OnImportClick(object sender, EventArgs e)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;

        using var ofd = new System.Windows.Forms.OpenFileDialog
        {
            Title  = "Importa stile quotatura EvroTec",
            Filter = "EvroTec Dim Style (*.evrotec-dim)|*.evrotec-dim",
        };

        if (ofd.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

        try
        {
            var db   = doc.Database;
            // A zero-size extent at the origin is passed as the area argument to Import.
            var empty = new Extents2d(Point2d.Origin, Point2d.Origin);
            using var _lock = doc.LockDocument();
            using var tr    = db.TransactionManager.StartTransaction();
            var imported = BimDimStyleSerializer.Import(db, tr, ofd.FileName, empty);
            tr.Commit();

            // Aggiorna UI controls con parametri importati
            ApplyParamsToControls(imported);
            // The unit cache is cleared after the commit and before the label is refreshed, so the
            // label reads the unit name again.
            BimUnitConverter.InvalidateCache();
            UpdateUnitLabel();
            SetStatus($"Importato: {Path.GetFileName(ofd.FileName)}");
        }
        catch (System.Exception ex)
        {
            SetStatus($"Errore import: {ex.Message}");
        }
    }

    private void OnSetCenterClick(object sender, EventArgs e)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        if (doc == null) return;
        SetStatus("Clicca il punto centro nel disegno…");
        // The center is picked asynchronously by the command. This handler does not update
        // _lblCenter or the reset button.
        doc.SendStringToExecute("DIM_BIM_SETCENTER ", activate: true, wrapUpInactiveDoc: false, echoCommand: false);
    }

    private void OnClearCenterClick(object sender, EventArgs e)
    {
        // Both sources are cleared, so UpdateCurrentParams passes a null center.
        _manualCenter = null;
        _staticManualCenter = null;
        _lblCenter.Text = "Centro: automatico (centroide)";
        _lblCenter.ForeColor = Color.FromArgb(140, 200, 140);
        _btnClearCenter.Enabled = false;
        SetStatus("Centro ripristinato automatico.");
    }

    /// <summary>Chiamato da DIM_BIM_SETCENTER per impostare il punto centro da AutoCAD.</summary>
    public static void SetManualCenter(Point2d? pt)
    {
        // Only the shared field is written. No control on any panel changes here.
        _staticManualCenter = pt;
    }

    // ── Aggiorna parametri ───────────────────────────────────────────────────

    private void UpdateCurrentParams(Document doc)
    {
        // The hierarchy starts as None and gains one flag per checked box. For example, with L1
        // and L4 checked it becomes Global | Openings.
        var hierarchy = DimHierarchy.None;
        if (_chkL1.Checked) hierarchy |= DimHierarchy.Global;
        if (_chkL3.Checked) hierarchy |= DimHierarchy.Segments;
        if (_chkL4.Checked) hierarchy |= DimHierarchy.Openings;

        // The current layer's name becomes the wall filter. It is an empty string if the lookup
        // fails.
        string layer = GetCurrentLayerName(doc);

        // Area iniziale: Extents2d vuoto
        var emptyArea = new Extents2d(Point2d.Origin, Point2d.Origin);

        var db = doc.Database;
        // Both spacings are stored in drawing units, converted from the millimetres shown in the
        // controls using the database of the document passed in.
        double baseOffsetDrawing = BimUnitConverter.ToDrawingUnits(db, (double)_nudBaseOffset.Value);
        double layerSpacingDrawing = BimUnitConverter.ToDrawingUnits(db, (double)_nudLayerSpacing.Value);

        // A center set through SetManualCenter takes precedence over the instance field.
        Point2d? center = _staticManualCenter ?? _manualCenter;

        // SelectionBox always starts as the empty extent, and the style name is always
        // EVROTEC_DIM.
        CurrentParams = new BimDimParams(
            SelectionBox: emptyArea,
            Hierarchy: hierarchy,
            BaseOffset: baseOffsetDrawing,
            LayerSpacing: layerSpacingDrawing,
            DimStyleName: "EVROTEC_DIM",
            IncludeOpenings: _chkOpenings.Checked,
            IncludeGrid: _chkGrid.Checked,
            IncludeStructural: _chkStructural.Checked,
            WallLayerFilter: layer,
            QuadrantMode: _chkQuadrant.Checked,
            DimensioningCenter: center);
    }

    /// <summary>Aggiorna i controlli UI con i valori di <paramref name="p"/> (es. dopo import).</summary>
    private void ApplyParamsToControls(BimDimParams p)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        // Without an active document there is no database to convert units against, so no control
        // is changed.
        if (doc == null) return;
        var db = doc.Database;

        _chkL1.Checked = p.IsEnabled(DimHierarchy.Global);
        _chkL3.Checked = p.IsEnabled(DimHierarchy.Segments);
        _chkL4.Checked = p.IsEnabled(DimHierarchy.Openings);

        // NumericUpDown throws if Value falls outside its range. A value converting to below 100
        // mm or above the maximum would raise an exception that the import handler catches. The
        // controls after this line would then keep their old values.
        _nudBaseOffset.Value   = (decimal)BimUnitConverter.ToMillimeters(db, p.BaseOffset);
        _nudLayerSpacing.Value = (decimal)BimUnitConverter.ToMillimeters(db, p.LayerSpacing);

        _chkOpenings.Checked   = p.IncludeOpenings;
        _chkGrid.Checked       = p.IncludeGrid;
        _chkStructural.Checked = p.IncludeStructural;
        _chkQuadrant.Checked   = p.QuadrantMode;

        // This is called explicitly because CheckedChanged fires only when the value actually
        // changes.
        UpdateQuadrantControls();
    }

    private void SyncToDefaults()
    {
        // These repeat the initial values given in Initialize. Because _chkQuadrant is already
        // checked, its assignment raises no CheckedChanged event.
        _chkL1.Checked         = true;
        _chkL3.Checked         = true;
        _chkL4.Checked         = true;
        _nudBaseOffset.Value   = 800;
        _nudLayerSpacing.Value = 600;
        _chkOpenings.Checked   = true;
        _chkGrid.Checked       = false;
        _chkStructural.Checked = false;
        _chkQuadrant.Checked   = true;
    }

    private void UpdateQuadrantControls()
    {
        bool q = _chkQuadrant.Checked;
        _btnSetCenter.Enabled   = q;
        // Reset is offered only in quadrant mode and only when either center source holds a point.
        _btnClearCenter.Enabled = q && (_manualCenter.HasValue || _staticManualCenter.HasValue);
    }

    private void UpdateUnitLabel()
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
        // With no drawing open, the label falls back to a dash.
        if (doc == null) { _lblUnit.Text = "—"; return; }
        _lblUnit.Text = BimUnitConverter.GetUnitName(doc.Database);
    }

    /// <summary>
    /// The status label is the only feedback channel for every action, including errors.
    /// </summary>
    private void SetStatus(string msg) => _lblStatus.Text = msg;

    private static string GetCurrentLayerName(Document doc)
    {
        try
        {
            // An open-close transaction is enough for this read-only lookup of the current layer's
            // ObjectId. A record that is not a LayerTableRecord gives an empty string, as does any
            // exception.
            using var tr = doc.Database.TransactionManager.StartOpenCloseTransaction();
            return (tr.GetObject(doc.Database.Clayer, OpenMode.ForRead) as LayerTableRecord)
                ?.Name ?? "";
        }
        catch { return ""; }
    }

    // ── Helper UI ────────────────────────────────────────────────────────────

    private GroupBox MakeGroup(string title) => new()
    {
        Text      = title,
        Dock      = DockStyle.Fill,
        ForeColor = Color.FromArgb(180, 180, 180),
        Font      = new Font("Segoe UI", 8.5f, FontStyle.Bold),
        AutoSize  = true,
        Padding   = new Padding(4),
    };

    /// <summary>
    /// The @ prefix lets the parameter use the C# keyword checked as its name.
    /// </summary>
    private CheckBox MakeCheck(string text, bool @checked) => new()
    {
        Text      = text,
        Checked   = @checked,
        ForeColor = Color.FromArgb(220, 220, 220),
        Font      = new Font("Segoe UI", 8.5f),
        AutoSize  = true,
        Margin    = new Padding(2),
    };

    private Label MakeLabel(string text) => new()
    {
        Text      = text,
        ForeColor = Color.FromArgb(200, 200, 200),
        Font      = new Font("Segoe UI", 8f),
        AutoSize  = true,
        Dock      = DockStyle.Fill,
        TextAlign = ContentAlignment.MiddleLeft,
    };

    /// <summary>
    /// DecimalPlaces of 0 keeps the spacing values in whole millimetres.
    /// </summary>
    private NumericUpDown MakeNud(decimal min, decimal max, decimal value, decimal increment) => new()
    {
        Minimum      = min,
        Maximum      = max,
        Value        = value,
        Increment    = increment,
        DecimalPlaces = 0,
        BackColor    = Color.FromArgb(60, 60, 65),
        ForeColor    = Color.FromArgb(220, 220, 220),
        Font         = new Font("Segoe UI", 8.5f),
        Dock         = DockStyle.Fill,
    };

    /// <summary>
    /// The buttons dock to fill and have a fixed height of 28, with 3 px below each to separate
    /// them in the top-down action flow.
    /// </summary>
    private Button MakeButton(string text, Color backColor) => new()
    {
        Text      = text,
        BackColor = backColor,
        ForeColor = Color.White,
        FlatStyle = FlatStyle.Flat,
        Font      = new Font("Segoe UI", 8.5f, FontStyle.Bold),
        Dock      = DockStyle.Fill,
        Height    = 28,
        Margin    = new Padding(0, 0, 0, 3),
        Cursor    = Cursors.Hand,
    };

    /// <summary>
    /// The given controls are stacked vertically in a docked flow panel inside the group, so each
    /// group grows with its content.
    /// </summary>
    private void AddFlow(GroupBox grp, params Control[] controls)
    {
        var fp = new FlowLayoutPanel
        {
            Dock          = DockStyle.Fill,
            FlowDirection = System.Windows.Forms.FlowDirection.TopDown,
            AutoSize      = true,
            BackColor     = Color.Transparent,
            Padding       = new Padding(4),
        };
        fp.Controls.AddRange(controls);
        grp.Controls.Add(fp);
    }

    // ── Designer ─────────────────────────────────────────────────────────────

    protected override void Dispose(bool disposing)
    {
        // The container is disposed only on an explicit Dispose call, not when the form is
        // finalized. The base Form then disposes its own controls.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// This sets up the 240×520 designer client size and a placeholder panel that Initialize later
    /// removes.
    /// </summary>
    private void InitializeComponent()
    {
        pnlPlaceholder = new Panel();
        this.SuspendLayout();

        pnlPlaceholder.Dock     = DockStyle.Fill;
        pnlPlaceholder.Location = new System.Drawing.Point(0, 0);
        pnlPlaceholder.Name     = "pnlPlaceholder";
        pnlPlaceholder.Size     = new System.Drawing.Size(240, 520);
        pnlPlaceholder.TabIndex = 0;

        this.AutoScaleDimensions = new SizeF(7f, 15f);
        this.AutoScaleMode       = AutoScaleMode.Font;
        this.ClientSize          = new System.Drawing.Size(240, 520);
        this.Controls.Add(pnlPlaceholder);
        this.Name = "BIMDimPanel";
        this.Text = "EvroTec – Quotatura";
        this.ResumeLayout(false);
    }
}
