namespace EvroTec.ProjectManager;

/// <summary>
/// One compute template holds reusable typology templates. Typology lookup ignores case and returns
/// the first match, so a duplicate id differing only in case is never reached.
/// </summary>
public sealed record ComputeTemplate(
    string TemplateId,
    string Name,
    string ProfileId,
    string? Description,
    string Version,
    string? Author,
    DateTime CreatedAt,
    IReadOnlyList<TypologyTemplate> TypologyTemplates)
{
    /// <summary>
    /// Return the template for a specific typology, or null.
    /// </summary>
    public TypologyTemplate? GetForTypology(string typologyId) =>
        TypologyTemplates.FirstOrDefault(t =>
            string.Equals(t.TypologyId, typologyId, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Number of typology templates defined.
    /// </summary>
    public int TypologyCount => TypologyTemplates.Count;

    /// <summary>
    /// Total number of default bindings across all typologies.
    /// </summary>
    public int TotalBindingCount =>
        TypologyTemplates.Sum(t => t.DefaultBindings.Count);
}
