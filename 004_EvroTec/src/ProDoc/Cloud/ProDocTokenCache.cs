using System.Text;
using System.Text.Json;

namespace EvroTec.ProDoc.Cloud;

/// <summary>
/// Cache statica, condivisa dagli host dello stesso processo, dello
/// username e del token di sessione ProDoc.
///
/// Ogni host crea il proprio <see cref="IProDocClient"/>: solo la cache e'
/// condivisa. La password non viene mai salvata in cache.
///
/// Scadenza: se il token e' un JWT si legge il claim <c>exp</c>; la scadenza
/// usata e' comunque al massimo <see cref="MaxLifetime"/> dal salvataggio.
/// </summary>
public static class ProDocTokenCache
{
    private static string? _username;
    private static string? _token;
    private static DateTime _expiresUtc;

    private static readonly object Sync = new();

    /// <summary>
    /// Tetto di durata del token, usato anche quando la scadenza non e'
    /// leggibile dal token (token opaco).
    /// </summary>
    public static readonly TimeSpan MaxLifetime = TimeSpan.FromMinutes(5);

    // Margine sottratto alla scadenza nelle letture: un token quasi
    // scaduto deve essere trattato come assente.
    public static readonly TimeSpan RenewMargin = TimeSpan.FromSeconds(30);

    // Orologio (UTC) usato dalla cache.
    private static Func<DateTime> _utcNow = () => DateTime.UtcNow;

    /// <summary>
    /// Salva username e token. Username vuoto o token nullo o vuoto non vengono salvati.
    /// </summary>
    public static void Store(string? username, string? token)
    {
        if (string.IsNullOrWhiteSpace(username) || string.IsNullOrEmpty(token))
            return;

        // Start from the MaxLifetime cap and shorten it only if the JWT expires sooner. A later
        // token exp never extends the cache beyond five minutes.
        var expires = _utcNow() + MaxLifetime;
        var exp = ReadExpiryUtc(token);
        if (exp.HasValue && exp.Value < expires)
            expires = exp.Value;

        // The expiry is computed outside the lock, so parsing stays out of the critical section.
        // The three fields are then swapped together, so readers never see a username from one
        // login with a token from another.
        lock (Sync)
        {
            _username = username;
            _token = token;
            _expiresUtc = expires;
        }
    }

    /// <summary>
    /// Restituisce il token cachato se esiste, e' dello stesso
    /// <paramref name="username"/> e non scade a breve.
    /// </summary>
    public static bool TryGet(string? username, out string token)
    {
        lock (Sync)
        {
            // The username match ignores case. With RenewMargin, a token that expires in 30
            // seconds or less is already treated as a miss.
            if (_token != null
                && _username != null
                && string.Equals(_username, username, StringComparison.OrdinalIgnoreCase)
                && _expiresUtc - RenewMargin > _utcNow())
            {
                token = _token;
                return true;
            }
        }

        token = "";
        return false;
    }
   
    public static void Clear()
    {
        lock (Sync)
        {
            _username = null;
            _token = null;
            // MinValue keeps any TryGet false even if a token were set without an expiry.
            _expiresUtc = DateTime.MinValue;
        }
    }

    // Legge il claim exp (secondi Unix) da un token JWT: base64url del
    // payload, padding ripristinato a mano. Qualunque imprevisto (token non
    // JWT, payload non JSON) ritorna null → scatta il tetto di MaxLifetime.
    private static DateTime? ReadExpiryUtc(string jwt)
    {
        try
        {
            var parts = jwt.Split('.');
            if (parts.Length < 2)
                return null;
            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            // Base64 needs a length that is a multiple of 4. A 10-character payload gets 2 '='
            // added to reach 12. A 12-character payload gets none, because of the outer % 4.
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            var json = Encoding.UTF8.GetString(Convert.FromBase64String(payload));

            using var doc = JsonDocument.Parse(json);
            if (!doc.RootElement.TryGetProperty("exp", out var exp))
                return null;
            // exp may come as a number or a string. A string that doesn't parse becomes 0, which
            // the next check turns into null.
            var seconds = exp.ValueKind == JsonValueKind.String
                ? (long.TryParse(exp.GetString(), out var s) ? s : 0)
                : (long)exp.GetDouble();
            // Zero or negative seconds count as no expiry, so only the MaxLifetime cap applies.
            return seconds <= 0
                ? null
                : DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
        }
        catch (Exception ex) when (ex is FormatException or JsonException or ArgumentException or InvalidOperationException)
        {
            return null;
        }
    }
}
