namespace GallaTra.Autocad.Services;

// Descrizione dell'assembly DocumentFormat.OpenXml effettivamente caricato, da accodare ai messaggi
// di errore della relazione tecnica (un errore di caricamento di OpenXml spesso dipende da una
// versione diversa caricata da un altro plug-in).
public static class DiagnosticaAssemblyOpenXml
{
    public static string Descrizione()
    {
        try
        {
            var assembly = typeof(DocumentFormat.OpenXml.Packaging.WordprocessingDocument).Assembly;
            return $"\n(DocumentFormat.OpenXml {assembly.GetName().Version} da {assembly.Location})";
        }
        catch (System.Exception ex)
        {
            return "\n(DocumentFormat.OpenXml non caricabile: " + ex.Message + ")";
        }
    }
}
