namespace EvroTec.Safety;

/// <summary>Formato di esportazione della checklist.</summary>
public enum ExportFormat
{
    Html,
    Rtf
}
