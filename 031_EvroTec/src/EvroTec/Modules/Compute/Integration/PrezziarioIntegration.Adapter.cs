/*
 * Adapts a price-list tool service to IPrezziarioProvider. List and code lookups are fetched from
 * the service asynchronously, and each tree node is mapped to a PrezziarioItem whose WBS code is
 * suggested from its category text. The constructor subscribes to the service's SelectionCommitted
 * event so the adapter can re-raise it with the mapped item, and Dispose detaches that handler. A
 * separate static FIFO queue holds pending (code, entity handle) pairs until someone consumes
 * them.
 */
using EvroTec.AcustiQ.Catalog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Modules.Compute.Integration;

// ---------------------------------------------------------------------------
// Coda di assegnamenti pending
// Il risultato viene accodato e consumato alla lettura successiva.
// ---------------------------------------------------------------------------
internal static class PendingAssignment
{
    /// <summary>
    /// Static, so one queue is shared by the whole process. ConcurrentQueue lets Enqueue and
    /// Consume run on different threads without extra locking.
    /// </summary>
    private static readonly ConcurrentQueue<PendingData> _queue = new();

    public sealed record PendingData(string PrezziarioCode, string EntityHandle);

    public static void Enqueue(string prezziarioCode, string entityHandle)
        => _queue.Enqueue(new PendingData(prezziarioCode, entityHandle));

    /// <summary>
    /// Returns null when the queue is empty. Entries come back oldest first, and each one is
    /// returned at most once.
    /// </summary>
    public static PendingData? Consume()
        => _queue.TryDequeue(out var d) ? d : null;
}

/// <summary>
/// Adattatore tra il tool standalone prezziario e <see cref="IPrezziarioProvider"/>.
/// Traduce le entity del tool in elementi leggibili da EvroTec SCP.
/// </summary>
public sealed class PrezziarioToolAdapter : IPrezziarioProvider, IDisposable
{
    private readonly IPrezziarioToolService _service;
    private bool _disposed;

    // -----------------------------------------------------------------------
    // Evento IPrezziarioProvider
    // -----------------------------------------------------------------------

    public event EventHandler<AdapterSelectionEventArgs>? SelectionCommitted;

    // -----------------------------------------------------------------------
    // Costruttore
    // -----------------------------------------------------------------------

    public PrezziarioToolAdapter(IPrezziarioToolService service)
    {
        // The null check runs before the subscription below, so a null service fails here and
        // never reaches the event hookup.
        _service = service ?? throw new ArgumentNullException(nameof(service));
        // This handler keeps the adapter referenced by the service. Dispose removes it, and until
        // then every tool selection is forwarded.
        _service.SelectionCommitted += OnToolSelectionCommitted;
    }

    // -----------------------------------------------------------------------
    // IPrezziarioProvider
    // -----------------------------------------------------------------------

    public async System.Threading.Tasks.Task<IReadOnlyList<PrezziarioItem>> GetItemsAsync(
        System.Threading.CancellationToken ct = default)
    {
        // ConfigureAwait(false) lets the rest of the method resume on any thread rather than the
        // caller's context.
        var nodes = await _service.GetFlatListAsync(ct).ConfigureAwait(false);
        // Solo foglie (voci prezziary) sono assegnabili — i rami sono categorie padre.
        return nodes
            .Where(n => n.IsLeaf)
            .Select(n => MapToItem(n))
            .ToList();
    }

    public async System.Threading.Tasks.Task<PrezziarioItem?> FindByCodeAsync(
        string code, System.Threading.CancellationToken ct = default)
    {
        // Unlike GetItemsAsync, there is no leaf filter here, so a category node whose code
        // matches is also mapped and returned.
        var node = await _service.FindByCodeAsync(code, ct).ConfigureAwait(false);
        // Returns null when the service finds no node for the code.
        return node is null ? null : MapToItem(node);
    }

    // -----------------------------------------------------------------------
    // Mapping PrezziarioTreeNode → PrezziarioItem
    // -----------------------------------------------------------------------

    private static PrezziarioItem MapToItem(PrezziarioTreeNode node)
    {
        // The WBS suggestion is recomputed on every mapping. It depends only on the category text.
        var wbsSuggestion = SuggestWbsNode(node.Category, node.Code);
        return new PrezziarioItem(
            Code: node.Code,
            Description: node.Description,
            UdM: node.UnitOfMeasure,
            UnitPrice: node.UnitPrice,
            WbsNodeId: wbsSuggestion);
    }

    /// <summary>
    /// Suggerisce un WBS code in base alla macro-categoria del prezziario.
    /// </summary>
    private static string? SuggestWbsNode(string? category, string code)
    {
        // A null or blank category yields no suggestion.
        if (string.IsNullOrWhiteSpace(category)) return null;

        // Every keyword below is uppercase and matched ordinally, so uppercasing makes the match
        // case-insensitive, e.g. "Opere edili" becomes "OPERE EDILI".
        var upper = category.ToUpperInvariant();

        // The explicit map is checked first and returns a level-1 code. "OPERE EDILI -
        // DEMOLIZIONI" therefore yields "01", not "01.01".
        foreach (var (keyword, wbsCode) in ExplicitCategoryMap)
        {
            if (upper.Contains(keyword, StringComparison.Ordinal))
                return wbsCode;
        }

        // Keyword-matching per categorie non nella mappa esplicita.
        if (MatchesAny(upper, "DEMOL", "RIMOZ"))                    return "01.01";
        // Checks run top to bottom and the first substring hit wins. A category "RIVESTIMENTO
        // PAVIMENTO" returns "01.08", because that check comes before "01.09".
        if (MatchesAny(upper, "C.A.", "CEMENTO", "CALCESTR", "STRUTTURA"))  return "01.02";
        if (MatchesAny(upper, "MURATURA", "MATTONI", "BLOCCHI", "MURO")) return "01.03";
        if (MatchesAny(upper, "SOLAIO", "SOLAI", "TRAVETTI"))       return "01.04";
        if (MatchesAny(upper, "COPERTURA", "TETTO", "MANTO"))       return "01.05";
        if (MatchesAny(upper, "SCALA", "GRADINO", "RAMPA"))         return "01.06";
        if (MatchesAny(upper, "TRAMEZZA", "PARTIZIONE", "DIVISORIO"))  return "01.07";
        if (MatchesAny(upper, "INTONACO", "RIVESTIMENTO", "PIASTRELLE")) return "01.08";
        if (MatchesAny(upper, "PAVIMENTO", "PARQUET", "MASSETTO"))  return "01.09";
        if (MatchesAny(upper, "SERRAMENTO", "PORTA", "FINESTRA", "INFISSO", "VETRO")) return "01.10";
        if (MatchesAny(upper, "PITTORE", "VERNICIATURA", "TINTEGGIATURA")) return "01.11";

        // "SANITARIA" is caught here, and it also contains "SANITARI", so only text with
        // "SANITARI" and no following "A" reaches the "02.06" check.
        if (MatchesAny(upper, "ACS", "ACQUA CALDA", "SANITARIA"))   return "02.01";
        if (MatchesAny(upper, "ACQUA FREDDA", "ACF"))               return "02.02";
        if (MatchesAny(upper, "RICIRCOLO", "RECIRC"))               return "02.03";
        if (MatchesAny(upper, "SCARICO", "FOGNATURA", "NERE"))      return "02.04";
        if (MatchesAny(upper, "PLUVIALE", "BIANCHE", "GRONDA"))     return "02.05";
        if (MatchesAny(upper, "SANITARI", "WC", "LAVABO", "DOCCIA")) return "02.06";

        // Tokens are matched as substrings, not whole words, so short tokens such as "FM", "LAN"
        // or "TV" also hit inside longer words.
        if (MatchesAny(upper, "FORZA MOTRICE", "FM", "PRESE"))      return "03.01";
        if (MatchesAny(upper, "ILLUMINAZIONE", "LUCE", "LUCI"))     return "03.02";
        if (MatchesAny(upper, "DATI", "LAN", "TV", "VOCE"))         return "03.03";
        if (MatchesAny(upper, "TERRA", "MESSA A TERRA", "SPD"))     return "03.04";

        if (MatchesAny(upper, "MANDATA", "UTA", "ARIA"))            return "04.01";
        if (MatchesAny(upper, "RIPRESA"))                           return "04.02";
        if (MatchesAny(upper, "ESPULSIONE", "ESTRATTORE"))          return "04.03";
        if (MatchesAny(upper, "FRIGO", "REFRIGER", "SPLIT", "VRF", "FANCOIL")) return "04.04";

        if (MatchesAny(upper, "GAS", "METANO"))                     return "05.01";

        if (MatchesAny(upper, "SPRINKLER"))                         return "06.01";
        if (MatchesAny(upper, "IDRANTE", "RIA", "ANTINCENDIO"))     return "06.02";

        // Returns null when no keyword matches. The item then has no WBS suggestion.
        return null;
    }

    /// <summary>
    /// True as soon as any token is a substring. The comparison is case-sensitive, so the caller
    /// must pass uppercased text.
    /// </summary>
    private static bool MatchesAny(string upper, params string[] tokens)
        => tokens.Any(t => upper.Contains(t, StringComparison.Ordinal));

    // -----------------------------------------------------------------------
    // Forward SelectionCommitted
    // -----------------------------------------------------------------------

    private void OnToolSelectionCommitted(
        object? sender, SelectionCommittedEventArgs e)
    {
        // Exceptions from mapping and from this adapter's own subscribers are swallowed, so they
        // never propagate back into the tool service raising the event.
        try
        {
            var item = MapToItem(e.Item);
            // When no one is subscribed, the null-conditional call does nothing, although the
            // mapping above still runs.
            SelectionCommitted?.Invoke(this,
                new AdapterSelectionEventArgs(item, e.TargetEntityHandle));
        }
        catch (Exception) { /* no-op intenzionale */ }
    }

    /// <summary>
    /// Descrizione del prezziario attivo.
    /// Usata dal palette per mostrarla nell'header.
    /// </summary>
    public string ActivePricelistDescription
        => $"{_service.ActivePricelistName} ({_service.ActivePricelistYear})";

    /// <summary>
    /// Dispose only detaches the event. It does not dispose the service, which the adapter did not
    /// create.
    /// </summary>
    public void Dispose()
    {
        // A second call returns here, so the handler is removed only once.
        if (_disposed) return;
        _disposed = true;
        _service.SelectionCommitted -= OnToolSelectionCommitted;
    }

    /// <summary>
    /// Mapping voce-da-categoria dei prezziari regionali italiani.
    /// La prima categoria nel nome del capitolo determina il Level 1 WBS.
    /// </summary>
    private static readonly (string Keyword, string WbsCode)[] ExplicitCategoryMap =
    {
        ("OPERE EDILI",          "01"),
        ("IMPIANTI IDRAULICI",   "02"),
        ("IMPIANTI IDROSANITARI","02"),
        ("IMPIANTI ELETTRICI",   "03"),
        ("IMPIANTI HVAC",        "04"),
        ("IMPIANTI TERMICI",     "04"),
        ("IMPIANTI GAS",         "05"),
        ("IMPIANTI ANTINCENDIO", "06"),
    };
}

/// <summary>
/// Carries the mapped item together with the target entity handle taken unchanged from the tool's
/// event.
/// </summary>
public sealed class AdapterSelectionEventArgs : EventArgs
{
    public PrezziarioItem Item { get; }
    public string TargetEntityHandle { get; }

    public AdapterSelectionEventArgs(PrezziarioItem item, string targetEntityHandle)
    {
        Item = item;
        TargetEntityHandle = targetEntityHandle;
    }
}
