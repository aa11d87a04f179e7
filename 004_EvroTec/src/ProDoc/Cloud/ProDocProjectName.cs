using System.Globalization;
using System.IO;

namespace EvroTec.ProDoc.Cloud;

/// <summary>
/// Unico generatore del nome del progetto caricato su ProDoc.
///
/// Formula: <c>"nomedisegno dd-MM-yyyy HH:mm"</c>, cioe' nome del file senza
/// estensione, uno spazio, poi data e ora nell'ordine fisso
/// <c>dd-MM-yyyy HH:mm</c> (24 ore, cultura invariante).
/// </summary>
public static class ProDocProjectName
{
    /// <summary>
    /// Formato <c>dd-MM-yyyy HH:mm</c>: i tre campi della data in ordine fisso, 24 ore.
    /// </summary>
    public const string DateFormat = "dd-MM-yyyy HH:mm";

    /// <summary>
    /// Costruisce il nome: <c>nome + " " + data/ora</c>. Senza nome del
    /// disegno (percorso nullo, vuoto o malformato) si ottiene solo la data.
    /// </summary>
    public static string FromDrawing(string? drawingPath, DateTime when)
    {
        // InvariantCulture keeps the separators and digits fixed whatever the user's locale is.
        var time = when.ToString(DateFormat, CultureInfo.InvariantCulture);
        var name = "";
        try
        {
            // A null path is treated as empty. Trim stops a name of only spaces from producing a
            // leading space.
            name = Path.GetFileNameWithoutExtension(drawingPath ?? "").Trim();
        }
        catch (ArgumentException)
        {
            // Argomento malformato per Path: si procede come se il disegno
            // non ci fosse.
        }
        // "C:\\dwg\\Pianta.dwg" gives "Pianta" followed by one space and the time. An empty name
        // gives just the time, with no leading space.
        return name.Length == 0 ? time : name + " " + time;
    }
}
