using GalleRel;

namespace EvroTec.Catalog.Commands;

/// <summary>
/// Comandi del catalogo EvroTec.
/// </summary>
public class ProCatalogCommands
{
    // Stesso endpoint verificato da PBUCActions prima di aprire il catalogo.
    private const string CatalogUrl = "https://www.vendor.example/catalog/main";

    /// <summary>Apre la pagina del catalogo nella palette documenti.</summary>
    public void CmdShowCatalog() => GalleRelService.ShowDocs(CatalogUrl, true);
}
