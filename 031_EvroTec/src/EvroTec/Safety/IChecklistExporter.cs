namespace EvroTec.Safety;

/// <summary>Esporta una checklist di sicurezza in un file e ne restituisce il percorso.</summary>
public interface IChecklistExporter
{
    ExportFormat Format { get; }

    string Export(ChecklistDocument doc, string? outputFolder = null, string? projectName = null);
}
