using GallaTra.Core.Models;

namespace GallaTra.Data.Importers;

/// <summary>
/// Contratto per importazione dati storici da file Excel o CSV.
/// </summary>
public interface IStoricoImporter
{
    /// <summary>
    /// Importa dati storici da file Excel o CSV.
    /// </summary>
    StoricoImportResult Importa(string percorsoFile);
}
