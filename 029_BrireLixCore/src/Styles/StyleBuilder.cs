/*
 * A fluent builder that gathers the settings for one style and turns them into a StyleDefinition.
 * Each setter stores its argument in a field and returns the same instance, so calls can be
 * chained, and a later call replaces an earlier one. Nullable fields stay null until their setter
 * is called, and Build passes null through unchanged. That lets a definition tell an unset
 * property apart from an explicit value such as Bold(false).
 */
namespace BrireLix.Core.Styles;

public sealed class StyleBuilder
{
    private readonly string _id;
    /// <summary>
    /// Starts out equal to the id (see the constructor), so a style built without Name() uses its
    /// id as its display name.
    /// </summary>
    private string _name;
    /// <summary>
    /// Only AsCharacterStyle writes this field, and it only sets it to true, so nothing can turn it
    /// back to false.
    /// </summary>
    private bool _isCharacter;
    private string? _basedOn;
    private string? _nextStyle;
    private int? _outlineLevel;
    private string? _fontFamily;
    private Pt? _fontSize;
    private bool? _bold;
    private bool? _italic;
    private bool? _underline;
    private RgbColor? _color;
    private Align? _alignment;
    private Pt? _spaceBefore;
    private Pt? _spaceAfter;
    private double? _lineSpacing;
    private Twip? _indentLeft;
    private bool? _keepNext;
    private bool? _keepLines;
    private bool? _pageBreakBefore;
    /// <summary>
    /// Width and colour are stored together as one nullable pair, so a border is either fully set
    /// or absent.
    /// </summary>
    private (Pt Width, RgbColor Color)? _bottomBorder;

    internal StyleBuilder(string id)
    {
        _id = id;
        _name = id;
    }

    public StyleBuilder Name(string displayName) { _name = displayName; return this; }
    public StyleBuilder AsCharacterStyle() { _isCharacter = true; return this; }
    public StyleBuilder BasedOn(string styleId) { _basedOn = styleId; return this; }
    public StyleBuilder NextStyle(string styleId) { _nextStyle = styleId; return this; }
    public StyleBuilder OutlineLevel(int level) { _outlineLevel = level; return this; }
    /// <summary>
    /// Writes both fields, and a later FontFamily or FontSize call replaces only one of them. For
    /// example, Font("Arial", 11pt) followed by FontSize(12pt) gives Arial at 12 pt.
    /// </summary>
    public StyleBuilder Font(string family, Pt size) { _fontFamily = family; _fontSize = size; return this; }
    public StyleBuilder FontFamily(string family) { _fontFamily = family; return this; }
    public StyleBuilder FontSize(Pt size) { _fontSize = size; return this; }
    public StyleBuilder Bold(bool value = true) { _bold = value; return this; }
    public StyleBuilder Italic(bool value = true) { _italic = value; return this; }
    public StyleBuilder Underline(bool value = true) { _underline = value; return this; }
    public StyleBuilder Color(RgbColor color) { _color = color; return this; }
    public StyleBuilder Alignment(Align align) { _alignment = align; return this; }
    public StyleBuilder SpaceBefore(Pt space) { _spaceBefore = space; return this; }
    public StyleBuilder SpaceAfter(Pt space) { _spaceAfter = space; return this; }
    /// <summary>
    /// A plain multiple with no unit type; Build copies it to LineSpacingMultiple.
    /// </summary>
    public StyleBuilder LineSpacing(double multiple) { _lineSpacing = multiple; return this; }
    public StyleBuilder IndentLeft(Twip indent) { _indentLeft = indent; return this; }
    public StyleBuilder KeepWithNext(bool value = true) { _keepNext = value; return this; }
    public StyleBuilder KeepLinesTogether(bool value = true) { _keepLines = value; return this; }
    public StyleBuilder PageBreakBefore(bool value = true) { _pageBreakBefore = value; return this; }
    public StyleBuilder BottomBorder(Pt width, RgbColor color) { _bottomBorder = (width, color); return this; }

    /// <summary>
    /// Each call creates a new StyleDefinition from the fields' current values, so setters called
    /// after one Build show up only in later builds.
    /// </summary>
    internal StyleDefinition Build() => new()
    {
        Id = _id,
        Name = _name,
        IsCharacterStyle = _isCharacter,
        BasedOn = _basedOn,
        NextStyle = _nextStyle,
        OutlineLevel = _outlineLevel,
        FontFamily = _fontFamily,
        FontSize = _fontSize,
        Bold = _bold,
        Italic = _italic,
        Underline = _underline,
        Color = _color,
        Alignment = _alignment,
        SpaceBefore = _spaceBefore,
        SpaceAfter = _spaceAfter,
        LineSpacingMultiple = _lineSpacing,
        IndentLeft = _indentLeft,
        KeepNext = _keepNext,
        KeepLines = _keepLines,
        PageBreakBefore = _pageBreakBefore,
        BottomBorder = _bottomBorder
    };
}
