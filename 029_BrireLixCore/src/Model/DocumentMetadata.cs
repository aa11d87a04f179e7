namespace BrireLix.Core.Model;

/// <summary>
/// Proprietà del documento: titolo, autore e oggetto (scritti solo se presenti) e il flag
/// che chiede a Word di aggiornare i campi all'apertura.
/// </summary>
public sealed class DocumentMetadata
{
    public string? Title { get; set; }
    public string? Author { get; set; }
    public string? Subject { get; set; }
    public bool UpdateFieldsOnOpen { get; set; }
}
