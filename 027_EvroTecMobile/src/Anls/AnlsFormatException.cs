using System.Text.Json;

namespace EvroTec.Mobile.Anls;

/// <summary>Errore di un archivio .anls non valido o incompleto.</summary>
public sealed class AnlsFormatException : Exception
{
    public AnlsFormatException(string message) : base(message)
    {
    }

    public AnlsFormatException(string message, Exception inner) : base(message, inner)
    {
    }
}
