namespace BrireLix.Core.Styles;

/// <summary>
/// Registry degli stili semantici. Aggrega stili paragrafo, stili carattere e stili tabella,
/// e risolve la gerarchia <c>basedOn</c>.
/// </summary>
public sealed class StyleRegistry
{
    private readonly Dictionary<string, StyleDefinition> _paragraphStyles =
        new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, TableStyleDefinition> _tableStyles =
        new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Ids known only from the template. Define removes an id from this set, so the set never
    /// outlives a code definition of the same id.
    /// </summary>
    private readonly HashSet<string> _templateOnlyIds =
        new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// XML integrale di styles.xml dal template DOCX.
    /// </summary>
    public string? TemplateStylesXml { get; private set; }

    /// <summary>Imposta lo styles.xml estratto dal template.</summary>
    public void SetTemplateStylesXml(string xml) => TemplateStylesXml = xml;

    /// <summary>Stili paragrafo registrati.</summary>
    public IReadOnlyCollection<StyleDefinition> ParagraphStyles => _paragraphStyles.Values;

    /// <summary>Stili tabella registrati.</summary>
    public IReadOnlyCollection<TableStyleDefinition> TableStyles => _tableStyles.Values;

    /// <summary>
    /// Aggiunge o sovrascrive uno stile paragrafo/carattere.
    /// </summary>
    /// <param name="id">Id stile (es. <c>"Report.Title"</c>).</param>
    /// <param name="configure">Callback per configurare i campi override.</param>
    public StyleDefinition Define(string id, Action<StyleBuilder> configure)
    {
        var builder = new StyleBuilder(id);
        configure(builder);
        var def = builder.Build();
        // Redefining an id replaces the whole previous definition with no merge, and lookups
        // ignore case, so "heading1" overwrites "Heading1".
        _paragraphStyles[id] = def;
        _templateOnlyIds.Remove(id);
        return def;
    }

    /// <summary>
    /// Aggiunge o sovrascrive uno stile di tabella.
    /// </summary>
    /// <param name="id">Id stile (es. <c>"Report.Table.Grid"</c>).</param>
    /// <param name="configure">Callback per configurare header, banding, padding.</param>
    public TableStyleDefinition DefineTable(string id, Action<TableStyleBuilder> configure)
    {
        var builder = new TableStyleBuilder(id);
        configure(builder);
        var def = builder.Build();
        _tableStyles[id] = def;
        return def;
    }

    /// <summary>
    /// Registra un id di stile appartenente al template, se non già definito come stile paragrafo.
    /// </summary>
    public void RegisterTemplateStyleId(string id)
    {
        // A template id that is already defined in code is not recorded, so a code definition
        // takes precedence whichever of the two calls comes first.
        if (!_paragraphStyles.ContainsKey(id))
        {
            _templateOnlyIds.Add(id);
        }
    }

    /// <summary>
    /// Cerca uno stile paragrafo registrato.
    /// </summary>
    public bool TryGetParagraphStyle(string id, out StyleDefinition? def) =>
        _paragraphStyles.TryGetValue(id, out def);

    /// <summary>Cerca uno stile tabella registrato.</summary>
    public bool TryGetTableStyle(string id, out TableStyleDefinition? def) =>
        _tableStyles.TryGetValue(id, out def);

    /// <summary>True se lo stile è presente nel template e non è stato ridefinito dal codice utente.</summary>
    public bool ComesFromTemplateOnly(string id) =>
        _templateOnlyIds.Contains(id) && !_paragraphStyles.ContainsKey(id);

    /// <summary>
    /// Risolve effettivamente uno stile paragrafo applicando ereditarietà (basedOn) con guardia anti-ciclo.
    /// </summary>
    public StyleDefinition? ResolveEffective(string styleId)
    {
        // seen stops a BasedOn cycle, such as A→B→A, after each style has been visited once. The
        // chain simply ends there and no exception is thrown.
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        StyleDefinition? accumulated = null;
        var currentId = styleId;

        // Costruisce la catena dalla foglia alla base
        var chain = new List<StyleDefinition>();
        // The walk also stops at a BasedOn id that has not been registered, so that parent and its
        // ancestors add nothing to the result. An unknown styleId returns null.
        while (currentId is not null && _paragraphStyles.TryGetValue(currentId, out var def) && seen.Add(currentId))
        {
            chain.Add(def);
            currentId = def.BasedOn;
        }

        // Applica dalla base alla foglia
        for (var i = chain.Count - 1; i >= 0; i--)
            accumulated = Merge(accumulated, chain[i]);

        return accumulated;
    }

    /// <summary>
    /// Id, Name, IsCharacterStyle and BasedOn always come from the override and are never
    /// inherited; every other field takes the leaf value and falls back to the base.
    /// </summary>
    private static StyleDefinition Merge(StyleDefinition? baseDef, StyleDefinition overrideDef) => new()
    {
        Id = overrideDef.Id,
        Name = overrideDef.Name,
        IsCharacterStyle = overrideDef.IsCharacterStyle,
        BasedOn = overrideDef.BasedOn,
        NextStyle = overrideDef.NextStyle ?? baseDef?.NextStyle,
        OutlineLevel = overrideDef.OutlineLevel ?? baseDef?.OutlineLevel,
        FontFamily = overrideDef.FontFamily ?? baseDef?.FontFamily,
        FontSize = overrideDef.FontSize ?? baseDef?.FontSize,
        Bold = overrideDef.Bold ?? baseDef?.Bold,
        Italic = overrideDef.Italic ?? baseDef?.Italic,
        Underline = overrideDef.Underline ?? baseDef?.Underline,
        Color = overrideDef.Color ?? baseDef?.Color,
        Alignment = overrideDef.Alignment ?? baseDef?.Alignment,
        SpaceBefore = overrideDef.SpaceBefore ?? baseDef?.SpaceBefore,
        SpaceAfter = overrideDef.SpaceAfter ?? baseDef?.SpaceAfter,
        LineSpacingMultiple = overrideDef.LineSpacingMultiple ?? baseDef?.LineSpacingMultiple,
        IndentLeft = overrideDef.IndentLeft ?? baseDef?.IndentLeft,
        KeepNext = overrideDef.KeepNext ?? baseDef?.KeepNext,
        KeepLines = overrideDef.KeepLines ?? baseDef?.KeepLines,
        PageBreakBefore = overrideDef.PageBreakBefore ?? baseDef?.PageBreakBefore,
        BottomBorder = overrideDef.BottomBorder ?? baseDef?.BottomBorder,
    };
}
