namespace GallaTra.Autocad.Services;

// Apre Esplora risorse sulla cartella del file indicato, con il file selezionato.
public static class EsploraFile
{
    public static void SelezionaFile(string percorso)
    {
        try
        {
            System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + percorso + "\"");
        }
        catch
        {
            // Solo una comodità: se Esplora risorse non si apre, il file è comunque stato scritto.
        }
    }
}
