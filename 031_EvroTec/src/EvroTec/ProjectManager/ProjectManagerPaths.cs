namespace EvroTec.ProjectManager;

/// <summary>
/// Centralised path constants for the <c>EvroTec.ProjectManager</c> subsystem.
/// </summary>
public static class ProjectManagerPaths
{
    /// <summary>Default file extension for a Project Manager template.</summary>
    public const string TemplateExtension = ".evrotec-template.json";

    /// <summary>
    /// Absolute path to the global templates directory visible to all users.
    /// </summary>
    public static string GlobalTemplatesDir =>
        Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "EvroTec", "Templates");

    /// <summary>
    /// Gets the canonical absolute path for a template file identified by
    /// <paramref name="templateId"/>.
    /// </summary>
    /// <param name="templateId">Template display name (spaces are safe).</param>
    public static string GetTemplatePath(string templateId) =>
        Path.Combine(GlobalTemplatesDir, templateId.Replace(" ", "_") + TemplateExtension);
}
