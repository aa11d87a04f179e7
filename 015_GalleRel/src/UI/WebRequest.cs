namespace GalleRel.UI
{
    // Richiesta ricevuta dalla pagina: comando, id di correlazione, `data` come JSON grezzo e URL di origine.
    internal sealed record WebRequest(string Command, string RequestId, string DataJson, string SourceUrl);
}
