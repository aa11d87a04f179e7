using EvroTec.Modules.Compute;

namespace EvroTec.ProjectManager;

/// <summary>
/// Typology of a BIM object (e.g. PARAPETTO, SOLAIO, PILASTRO).
/// Typologies determine which quantity bindings are available and
/// drive the WBS association.
/// </summary>
public sealed record BimTypology(
    string TypologyId,
    string Name,
    BimElementType ElementType,
    string? Description = null,
    string? DisplayColor = null,
    int SortOrder = 0);
