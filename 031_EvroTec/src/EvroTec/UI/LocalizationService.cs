using System.Globalization;
using EvroTec.Properties;
using PBResource = EvroTec.Properties.Resource;

namespace EvroTec.UI;

/// <summary>
/// Gestisce il cambio di lingua in esecuzione per tutto il percorso dell'applicazione.
///
/// Strategia: SetCulture aggiorna direttamente la Culture delle risorse generate
/// (PBResource, ResCtrls), poi scatena l'evento CultureChanged.
/// Ogni subscriber viene invocato singolarmente: un errore in uno non blocca gli altri.
/// </summary>
public static class LocalizationService
{
    private static CultureInfo _current = CultureInfo.CurrentUICulture;

    /// <summary>
    /// Lingua corrente dell'applicazione.
    /// </summary>
    public static CultureInfo CurrentCulture => _current;

    /// <summary>
    /// Sollevato dopo ogni cambio lingua riuscito, così i pannelli aggiornano i propri controlli.
    /// </summary>
    public static event Action? CultureChanged;

    /// <summary>
    /// Imposta la cultura corrente: aggiorna le risorse statiche e
    /// notifica tutti i subscriber di CultureChanged.
    /// </summary>
    public static void SetCulture(CultureInfo culture)
    {
        ArgumentNullException.ThrowIfNull(culture);

        // The new culture is stored before any resource is touched, so subscribers read the
        // updated CurrentCulture.
        _current = culture;

        // 1. Thread — utile per tutto il codice che usa CurrentCulture senza argomenti
        Thread.CurrentThread.CurrentUICulture = culture;
        // The default also covers threads started later, which would otherwise keep the previous
        // UI culture.
        CultureInfo.DefaultThreadCurrentUICulture = culture;

        // 2. Risorse statiche esposte dal progetto
        PBResource.Culture = culture;
        // Both generated resource classes must follow, otherwise labels end up mixing two
        // languages.
        ResCtrls.Culture = culture;

        // Copying the delegate first means a subscriber added or removed while the loop runs does
        // not change this round.
        var handler = CultureChanged;
        if (handler is null)
        {
            PBLog.Write("[Localization] nessun subscriber a CultureChanged");
            return;
        }

        // Each subscriber is invoked on its own so that a panel that throws is logged and the
        // remaining panels still refresh.
        foreach (Action sub in handler.GetInvocationList())
        {
            try
            {
                sub();
            }
            catch (Exception ex)
            {
                // The log names the failing subscriber's type and method so it can be found
                // without a debugger.
                PBLog.Write($"[Localization] subscriber {sub.Method.DeclaringType?.Name}.{sub.Method.Name} FALLITO: {ex}");
            }
        }
    }

    /// <summary>
    /// Imposta la cultura per tag es. "it-IT".
    /// </summary>
    public static void SetCulture(string cultureTag)
        => SetCulture(CultureInfo.GetCultureInfo(cultureTag));
}
