using EvroTec.Mobile.Anls;

namespace EvroTec.Mobile.UI;

/// <summary>
/// Category rows nested inside a project or layer container.
/// </summary>
public enum MobileGroupKind
{
    /// <summary>
    /// Used when a row is not a category group.
    /// </summary>
    None,
    Projects,
    Layers,
    Points,
    Polylines,
    Vertices,
    RawEntities,
    Attachments,
}

/// <summary>
/// Placeholder is separate from the entity kinds so it is never mistaken for loaded data.
/// </summary>
public enum MobileNodeKind
{
    Project,
    Group,
    Attachment,
    Layer,
    Point,
    Polyline,
    Vertex,
    RawEntity,
    Placeholder,
}
