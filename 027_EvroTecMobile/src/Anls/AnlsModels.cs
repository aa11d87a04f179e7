/*
 * Defines the object model for a parsed export: a common entity base, containers holding child
 * projects, layers, points, polylines and raw entities, and attachments that nest recursively.
 * Setters and Add methods are internal, so only this assembly can build the tree, while consumers
 * see read-only lists. Each type has an ordinal key set naming the JSON properties it models.
 * These sets are meant for AnlsJson.CollectExtra, which separates unmodelled properties into
 * Extra.
 */
using System;
using System.Text.Json;
using System.Collections.Generic;

namespace EvroTec.Mobile.Anls;

public enum AnlsProjectType
{
    /// <summary>
    /// The explicit numbers matter because the raw int is kept in ProjectTypeValue and mapped back
    /// through Enum.IsDefined.
    /// </summary>
    Standard = 0,
    Mattersales = 1,
    Cde = 2,
    Crm = 3,
    Temp = 4,
    PointCloud = 5,
    Workspace = 6,
}

public enum AnlsFileState
{
    /// <summary>
    /// Unknown is -1 so it stays distinct from None (0); it is the starting value of
    /// AnlsAttachment.FileState.
    /// </summary>
    Unknown = -1,
    None = 0,
    Cached = 1,
    Local = 2,
    Remote = 3,
}

/// <summary>
/// Base fields shared by every exported object.
/// </summary>
public abstract class AnlsEntity
{
    public long Oid { get; internal set; }
    public string EntityName { get; internal set; } = "";
    public string Identifier { get; internal set; } = "";
    public string Name { get; internal set; } = "";
    public string Description { get; internal set; } = "";
    public string Code { get; internal set; } = "";
    public string Tag { get; internal set; } = "";
    public string XData { get; internal set; } = "";
    public long SortOrder { get; internal set; }
    public long ProjectOid { get; internal set; }
    public long LayerOid { get; internal set; }
    public string LayerName { get; internal set; } = "";
    public string StrokeColor { get; internal set; } = "";
    public string FillColor { get; internal set; } = "";
    public double StrokeWidth { get; internal set; }
    public string GnssMode { get; internal set; } = "";

    /// <summary>
    /// The list is owned privately and exposed read-only; only AddAttachment can grow it.
    /// </summary>
    private readonly List<AnlsAttachment> _attachments = new();
    public IReadOnlyList<AnlsAttachment> Attachments => _attachments;
    internal void AddAttachment(AnlsAttachment a) => _attachments.Add(a);

    /// <summary>
    /// Fields that are not modelled explicitly. Exact subtype keys:
    /// <see cref="AnlsProject.Keys"/>, <see cref="AnlsLayer.Keys"/>,
    /// <see cref="AnlsPoint.Keys"/>, <see cref="AnlsPolyline.Keys"/>.
    /// </summary>
    public IReadOnlyDictionary<string, JsonElement> Extra { get; internal set; }
        = new Dictionary<string, JsonElement>();

    /// <summary>
    /// "Attachments" is listed because attachments are held in their own list rather than in Extra.
    /// Matching is case-sensitive.
    /// </summary>
    internal static readonly HashSet<string> CommonKeys = new(StringComparer.Ordinal)
    {
        "EntityName", "Oid", "Identifier", "Name", "Description", "Code", "Tag", "XData",
        "SortOrder", "ProjectOid", "LayerOid", "LayerName",
        "StrokeColor", "FillColor", "StrokeWidth", "GnssMode", "Attachments",
    };
}

/// <summary>
/// Adds the nested collections shared by projects and layers, one typed list per child kind, each
/// filled through an overload of Add.
/// </summary>
public abstract class AnlsContainer : AnlsEntity
{
    private readonly List<AnlsProject> _childProjects = new();
    public IReadOnlyList<AnlsProject> ChildProjects => _childProjects;
    internal void Add(AnlsProject p) => _childProjects.Add(p);

    private readonly List<AnlsLayer> _layers = new();
    public IReadOnlyList<AnlsLayer> Layers => _layers;
    internal void Add(AnlsLayer l) => _layers.Add(l);

    private readonly List<AnlsPoint> _points = new();
    public IReadOnlyList<AnlsPoint> Points => _points;
    internal void Add(AnlsPoint p) => _points.Add(p);

    private readonly List<AnlsPolyline> _polylines = new();
    public IReadOnlyList<AnlsPolyline> Polylines => _polylines;
    internal void Add(AnlsPolyline p) => _polylines.Add(p);

    private readonly List<AnlsRawEntity> _rawEntities = new();
    public IReadOnlyList<AnlsRawEntity> RawEntities => _rawEntities;
    internal void Add(AnlsRawEntity r) => _rawEntities.Add(r);

    /// <summary>
    /// True when any of the five lists is non-empty. Attachments are not counted.
    /// </summary>
    public bool HasEntities => _childProjects.Count + _layers.Count + _points.Count + _polylines.Count + _rawEntities.Count > 0;

    /// <summary>
    /// The constructor copies CommonKeys, so adding "Entities" here leaves the base set unchanged.
    /// The subtype sets below extend copies in the same way.
    /// </summary>
    internal static readonly HashSet<string> ContainerKeys = new(CommonKeys, StringComparer.Ordinal)
    {
        "Entities",
    };
}

public sealed class AnlsProject : AnlsContainer
{
    public int ProjectTypeValue { get; internal set; }
    /// <summary>
    /// Returns null instead of throwing for values outside the enum. For example, 4 gives Temp,
    /// while 7 gives null and stays available in ProjectTypeValue.
    /// </summary>
    public AnlsProjectType? KnownProjectType
        => Enum.IsDefined(typeof(AnlsProjectType), ProjectTypeValue)
            ? (AnlsProjectType)ProjectTypeValue : null;

    internal static readonly HashSet<string> Keys = new(ContainerKeys, StringComparer.Ordinal)
    {
        "ProjectType",
    };
}

public sealed class AnlsLayer : AnlsContainer
{
    public bool IsActive { get; internal set; }
    public double Opacity { get; internal set; }
    public int LayerType { get; internal set; }

    internal static readonly HashSet<string> Keys = new(ContainerKeys, StringComparer.Ordinal)
    {
        "IsActive", "Opacity", "LayerType",
    };
}

public sealed class AnlsPoint : AnlsEntity
{
    public double X { get; internal set; }
    public double Y { get; internal set; }
    public double Z { get; internal set; }
    public int CS { get; internal set; }
    public int PointType { get; internal set; }

    /// <summary>
    /// Points do not derive from the container, so their set extends CommonKeys directly.
    /// </summary>
    internal static readonly HashSet<string> Keys = new(CommonKeys, StringComparer.Ordinal)
    {
        "X", "Y", "Z", "CS", "PointType",
    };
}

public sealed class AnlsPolyline : AnlsEntity
{
    private readonly List<AnlsPoint> _vertices = new();

    public bool Closed { get; internal set; }
    public bool IsArea { get; internal set; }
    public int PolylineType { get; internal set; }
    public int PolygonType { get; internal set; }
    public int CS { get; internal set; }
    public IReadOnlyList<AnlsPoint> Vertices => _vertices;
    internal void AddVertex(AnlsPoint p) => _vertices.Add(p);

    /// <summary>
    /// "Points" is the JSON key that corresponds to the Vertices list.
    /// </summary>
    internal static readonly HashSet<string> Keys = new(CommonKeys, StringComparer.Ordinal)
    {
        "Points", "Closed", "IsArea", "PolylineType", "PolygonType", "CS",
    };
}

/// <summary>
/// An entity type this tool doesn't model yet. Preserved verbatim
/// rather than silently dropped.
/// </summary>
public sealed class AnlsRawEntity
{
    /// <summary>
    /// This type does not derive from AnlsEntity, so it carries no common fields, attachments or
    /// Extra; everything stays inside Raw.
    /// </summary>
    public string EntityName { get; internal set; } = "";
    /// <summary>
    /// If this is never assigned, it is a default JsonElement whose ValueKind is Undefined.
    /// </summary>
    public JsonElement Raw { get; internal set; }
}

public sealed class AnlsAttachment
{
    private readonly List<AnlsAttachment> _children = new();

    public long Oid { get; internal set; }
    public string Identifier { get; internal set; } = "";
    public string FileName { get; internal set; } = "";
    public string HyperLink { get; internal set; } = "";
    public AnlsFileState FileState { get; internal set; } = AnlsFileState.Unknown;
    /// <summary>
    /// Sits alongside the parsed FileState, which starts as Unknown until it is assigned.
    /// </summary>
    public string FileStateRaw { get; internal set; } = "";
    public string MediaType { get; internal set; } = "";
    public string MimeType { get; internal set; } = "";
    public long Size { get; internal set; }
    public string Note { get; internal set; } = "";
    public int OrderIndex { get; internal set; }
    public string XData { get; internal set; } = "";
    public string EntryDate { get; internal set; } = "";
    public string RelatedIdentifier { get; internal set; } = "";
    public string RelatedEntityName { get; internal set; } = "";

    /// <summary>
    /// Attachments can nest to any depth through their own child lists.
    /// </summary>
    public IReadOnlyList<AnlsAttachment> Attachments => _children;
    internal void AddChild(AnlsAttachment a) => _children.Add(a);

    /// <summary>See <seealso cref="AnlsEntity.Extra"/>.</summary>
    public IReadOnlyDictionary<string, JsonElement> Extra { get; internal set; }
        = new Dictionary<string, JsonElement>();

    /// <summary>
    /// This set is built on its own rather than from CommonKeys, because attachments share only a
    /// few names with entities.
    /// </summary>
    internal static readonly HashSet<string> Keys = new(StringComparer.Ordinal)
    {
        "Oid", "Identifier", "FileName", "HyperLink", "FileState", "MediaType", "MimeType",
        "Size", "Note", "OrderIndex", "XData", "EntryDate",
        "RelatedIdentifier", "RelatedEntityName", "Attachments",
    };
}
