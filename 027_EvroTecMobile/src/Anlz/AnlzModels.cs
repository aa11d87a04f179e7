using System.Text.Json;

namespace EvroTec.Mobile.Anlz;

/// <summary>
/// Only 0 means the state does not apply; the other values describe where a resource was or was not
/// found.
/// </summary>
public enum AnlzResourceState
{
    NotApplicable = 0,
    Remote = 1,
    InArchive = 2,
    MissingFromArchive = 3,
    Unresolvable = 4,
}

/// <summary>
/// The file format a document was loaded from: <c>.anlz</c> or <c>.anls</c>.
/// </summary>
public enum MobileSourceKind
{
    /// <summary>
    /// Values are fixed at 0 and 1, so changing them changes what stored values mean.
    /// </summary>
    Anlz = 0,
    Anls = 1,
}
