using System;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;

namespace EvroTec.Catalog;

/// <summary>
/// Dati di un file scaricato dal catalogo EvroTec: il documento da cui è partita la richiesta
/// e il percorso locale del file.
/// </summary>
public sealed class ProCatalogDownloadCompletedEventArgs : EventArgs
{
    public Document? SourceDocument { get; }
    public string FullPath { get; }
    public string FileName => Path.GetFileName(FullPath);

    public ProCatalogDownloadCompletedEventArgs(Document? sourceDocument, string fullPath)
    {
        SourceDocument = sourceDocument;
        FullPath = fullPath;
    }
}

/// <summary>
/// Modulo catalogo: notifica ai pannelli (azioni, porte/finestre) i file scaricati dal catalogo.
/// </summary>
public sealed class CatalogPlugin
{
    public static CatalogPlugin Instance { get; } = new CatalogPlugin();

    public event EventHandler<ProCatalogDownloadCompletedEventArgs>? CatalogDownloadCompleted;

    /// <summary>Un file del catalogo è stato salvato in <paramref name="fullPath"/>.</summary>
    public void OnDownloadCompleted(Document? sourceDocument, string fullPath)
        => CatalogDownloadCompleted?.Invoke(this, new ProCatalogDownloadCompletedEventArgs(sourceDocument, fullPath));
}
