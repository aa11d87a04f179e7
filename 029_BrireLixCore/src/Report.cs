/*
 * Fluent composer that builds one DocumentNode. Each content call creates a block, often from the
 * current formatting state, and appends it to the current section, opening a default section on
 * first use. UseStyle and the delta setters replace that state through WithStyle and WithDelta.
 * PushState saves the state on a stack, and the returned scope restores it. The constructor
 * registers default paragraph and table styles from the theme, and Build returns the live model.
 */
using BrireLix.Core.Model;
using BrireLix.Core.State;
using BrireLix.Core.Styles;

namespace BrireLix.Core;

/// <summary>Composer fluent stile Word: lo stato di formattazione si salva e ripristina con PushState.</summary>
public sealed class Report : IDisposable
{
    public StyleRegistry Styles { get; }

    public Theme Theme { get; }

    public DocumentMetadata Metadata => _document.Metadata;

    /// <summary>
    /// Holds one saved state per PushState call. The restore action of the returned scope pops it.
    /// </summary>
    private readonly Stack<ReportState> _stateStack = new();
    private ReportState _current = ReportState.Initial;
    private readonly DocumentNode _document = new();

    /// <summary>
    /// This stays null until NewSection runs. EnsureSection creates a section with default options
    /// on first use, so content added before any NewSection call lands in that section.
    /// </summary>
    private SectionNode? _currentSection;

    public Report(Theme? theme = null, StyleRegistry? styles = null)
    {
        Theme = theme ?? Theme.Default("Report");
        // A registry supplied by the caller also receives the default definitions below, because
        // RegisterDefaultStyles runs on whichever registry ends up in Styles.
        Styles = styles ?? new StyleRegistry();
        RegisterDefaultStyles();
    }

    private void RegisterDefaultStyles()
    {
        // Tema base
        Styles.Define("Normal", s => s.Name("Normale")
            .FontFamily(Theme.FontFamily).FontSize(Theme.BaseFontSize)
            .Color(Theme.TextPrimary).LineSpacing(1.15)
            .SpaceAfter(6.Pt()));

        // Heading1 to Heading3 are based on Normal and get outline levels 0 to 2. Heading() builds
        // these ids from its level argument.
        Styles.Define("Heading1", s => s.Name("Titolo 1").BasedOn("Normal").NextStyle("Normal")
            .OutlineLevel(0)
            .Font(Theme.FontFamily, Theme.H1Size).Bold()
            .Color(Theme.Primary).SpaceBefore(18.Pt()).SpaceAfter(8.Pt())
            .KeepWithNext());

        Styles.Define("Heading2", s => s.Name("Titolo 2").BasedOn("Normal").NextStyle("Normal")
            .OutlineLevel(1)
            .Font(Theme.FontFamily, Theme.H2Size).Bold()
            .Color(Theme.Primary).SpaceBefore(14.Pt()).SpaceAfter(6.Pt())
            .KeepWithNext());

        Styles.Define("Heading3", s => s.Name("Titolo 3").BasedOn("Normal").NextStyle("Normal")
            .OutlineLevel(2)
            .Font(Theme.FontFamily, Theme.H3Size).Bold()
            .Color(Theme.Accent).SpaceBefore(10.Pt()).SpaceAfter(4.Pt())
            .KeepWithNext());

        // 360 twips is 18 pt, a quarter inch at 1440 twips per inch.
        Styles.Define("ListParagraph", s => s.Name("Paragrafo Elenco").BasedOn("Normal")
            .IndentLeft(new Twip(360)));

        Styles.DefineTable("DefaultTable", t => t.Name("Tabella Report")
            .HeaderRow(Theme.Primary, RgbColor.White, true)
            .Banding(Theme.BandingFill)
            .Borders(Theme.BorderColor, new Pt(0.5), new Pt(1))
            .CellPadding(new Pt(3)));
    }

    /// <summary>Imposta lo stile di paragrafo corrente (es. "Heading1").</summary>
    public Report UseStyle(string styleId)
    {
        _current = _current.WithStyle(styleId);
        return this;
    }

    public Report Bold(bool value = true)
    {
        // Each setter passes WithDelta a delta with only one property set. How it combines with
        // earlier settings is up to ReportState.
        _current = _current.WithDelta(new FormattingDelta(Bold: value));
        return this;
    }

    public Report Italic(bool value = true)
    {
        _current = _current.WithDelta(new FormattingDelta(Italic: value));
        return this;
    }

    public Report Underline(bool value = true)
    {
        _current = _current.WithDelta(new FormattingDelta(Underline: value));
        return this;
    }

    public Report Color(RgbColor color)
    {
        _current = _current.WithDelta(new FormattingDelta(Color: color));
        return this;
    }

    public Report FontFamily(string family)
    {
        _current = _current.WithDelta(new FormattingDelta(FontFamily: family));
        return this;
    }

    public Report FontSize(Pt size)
    {
        _current = _current.WithDelta(new FormattingDelta(FontSize: size));
        return this;
    }

    public Report Alignment(Align align)
    {
        _current = _current.WithDelta(new FormattingDelta(Alignment: align));
        return this;
    }

    /// <summary>Salva lo stato corrente; la chiusura dello scope lo ripristina.</summary>
    public StateScope PushState()
    {
        _stateStack.Push(_current);
        // The restore action pops whatever entry is on top of the stack, so scopes must close in
        // reverse order of PushState. For example, push A, then push B, then close A's scope
        // first: this restores B's saved state. If the stack is already empty, the action falls
        // back to ReportState.Initial instead of throwing.
        return new StateScope(() => _current = _stateStack.Count > 0 ? _stateStack.Pop() : ReportState.Initial);
    }

    public Report NewSection(Action<SectionOptions>? configure = null)
    {
        var options = new SectionOptions();
        configure?.Invoke(options);
        // The new section becomes current, so later blocks go into it while earlier sections keep
        // their own blocks.
        _currentSection = options.Node;
        _document.Sections.Add(_currentSection);
        return this;
    }

    private SectionNode EnsureSection()
    {
        if (_currentSection is null) NewSection();
        // NewSection always assigns _currentSection, so the value is not null here.
        return _currentSection!;
    }

    private void AppendBlock(BlockNode block) => EnsureSection().Blocks.Add(block);

    /// <summary>Paragrafo di testo semplice applicando stile e delta correnti.</summary>
    public Report Text(string text)
    {
        // The delta's alignment becomes a paragraph-level override, and the whole delta is also
        // attached to the run, which carries the character formatting.
        var p = new ParagraphNode
        {
            StyleId = _current.StyleId,
            ListId = _current.ListId,
            ListLevel = _current.ListLevel,
            AlignmentOverride = _current.Delta.Alignment,
        };
        p.Inlines.Add(new RunNode { Text = text, Delta = _current.Delta });
        AppendBlock(p);
        return this;
    }

    public Report Paragraph(Action<ParagraphContentBuilder> build, string? styleOverride = null,
                            bool pageBreakBefore = false, bool keepWithNext = false, Align? alignment = null)
    {
        var builder = new ParagraphContentBuilder();
        build(builder);
        // Explicit arguments win over state: styleOverride over the current style, and alignment
        // over the delta's alignment. The builder's runs keep only their own deltas, so the
        // current delta's character settings are not applied here.
        var p = new ParagraphNode
        {
            StyleId = styleOverride ?? _current.StyleId,
            ListId = _current.ListId,
            ListLevel = _current.ListLevel,
            PageBreakBefore = pageBreakBefore,
            KeepWithNext = keepWithNext,
            AlignmentOverride = alignment ?? _current.Delta.Alignment,
        };
        p.Inlines.AddRange(builder.Inlines);
        AppendBlock(p);
        return this;
    }

    /// <summary>Intestazione con bookmark (per riferimenti incrociati e sommario).</summary>
    public Report Heading(int level, string text, string? bookmarkName = null)
    {
        // level is clamped to 1..9, so Heading(0, ...) yields "Heading1" and Heading(12, ...)
        // yields "Heading9". The run has no delta and the current state is not consulted, so the
        // style alone decides the formatting.
        var p = new ParagraphNode { StyleId = $"Heading{Math.Clamp(level, 1, 9)}" };
        if (bookmarkName is not null) p.Inlines.Add(new BookmarkStartNode { Name = bookmarkName });
        p.Inlines.Add(new RunNode { Text = text });
        if (bookmarkName is not null) p.Inlines.Add(new BookmarkEndNode { Name = bookmarkName });
        AppendBlock(p);
        return this;
    }

    /// <summary>Voce di elenco puntato. ListId lega tutti i punti alla stessa numerazione.</summary>
    public Report Bullet(string text, int level = 0)
    {
        // The current style, list and delta state are ignored here. level is stored as given.
        var p = new ParagraphNode { StyleId = "ListParagraph", ListId = "bullet", ListLevel = level };
        p.Inlines.Add(new RunNode { Text = text });
        AppendBlock(p);
        return this;
    }

    /// <summary>Voce di elenco numerato.</summary>
    public Report Numbered(string text, int level = 0)
    {
        var p = new ParagraphNode { StyleId = "ListParagraph", ListId = "number", ListLevel = level };
        p.Inlines.Add(new RunNode { Text = text });
        AppendBlock(p);
        return this;
    }

    /// <summary>Interruzione di pagina.</summary>
    public Report PageBreak()
    {
        AppendBlock(new PageBreakNode());
        return this;
    }

    /// <summary>Sommario: campo TOC che Word ricompila all'apertura (con flag di ricalcolo).</summary>
    public Report InsertTableOfContents(string title = "Sommario", int minLevel = 1, int maxLevel = 3)
    {
        AppendBlock(new TocNode { Title = title, MinLevel = minLevel, MaxLevel = maxLevel });
        // Once any table of contents is inserted, this flag stays true for the whole document.
        Metadata.UpdateFieldsOnOpen = true;
        return this;
    }

    /// <summary>Immagine incorporata come paragrafo a filo linea.</summary>
    public Report Image(byte[] data, string format, Emu width, Emu height, string? altText = null,
                        Align align = Align.Left)
    {
        var p = new ParagraphNode { AlignmentOverride = align };
        p.Inlines.Add(new ImageInlineNode { Data = data, Format = format, Width = width, Height = height, AltText = altText });
        AppendBlock(p);
        return this;
    }

    public Report ImageFromFile(string path, Emu width, Emu height, string? altText = null, Align align = Align.Left)
    {
        // Estensione -> formato part; .jpeg normalizza a "jpg"
        var bytes = File.ReadAllBytes(path);
        // Example: "Logo.JPEG" gives "jpeg", which becomes "jpg" below. The whole file is read
        // before the format is worked out.
        var ext = Path.GetExtension(path).TrimStart('.').ToLowerInvariant();
        if (ext == "jpeg") ext = "jpg";
        return Image(bytes, ext, width, height, altText, align);
    }

    /// <summary>Tabella con stile, colonne dimensionate e costruzione fluent delle righe.</summary>
    public TableBuilder BeginTable(string tableStyleId, Action<ColumnsBuilder> columns,
                                   bool repeatHeader = true, Twip? explicitWidth = null)
    {
        var cols = new ColumnsBuilder();
        columns(cols);
        var node = new TableNode
        {
            TableStyleId = tableStyleId ?? "DefaultTable",
            RepeatHeaderRow = repeatHeader,
            ExplicitTableWidth = explicitWidth,
        };
        node.Columns.AddRange(cols.Columns);
        // BeginTable appends nothing itself. It passes AppendBlock, which resolves the current
        // section through EnsureSection only when it is invoked, so the table goes to whichever
        // section is current at that moment.
        return new TableBuilder(node, AppendBlock);
    }

    /// <summary>Documento pronto per i render (il modello corrente, non una copia).</summary>
    public DocumentNode Build() => _document;

    public void Dispose() { }
}
