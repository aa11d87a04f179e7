using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Microsoft.Web.WebView2.Core;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Diag = GalleRel.Diagnostics.GalleRelLog;

namespace GalleRel.UI;

/// <summary>
/// Il motore del browser integrato: il controller WebView2 viene creato una sola volta per sessione
/// di AutoCAD e poi riutilizzato — nascosto, riagganciato alla palette o alla finestra di parcheggio —
/// ma mai ricreato finché la creazione riesce.
///
/// La creazione parte da <c>Application.Idle</c> (l'innesco è in DocsHost), fuori dallo stack del
/// comando; se fallisce viene ritentata dopo una pausa, fino a un numero massimo di tentativi.
/// L'environment è unico e viene riusato per ogni controller.
/// </summary>
internal sealed class BrowserEngine : IDisposable
{
    /// <summary>
    /// Creating goes to Ready or Failed, and Failed may go back to Creating on retry; no code path
    /// leaves Ready.
    /// </summary>
    internal enum EngineState { None, Creating, Ready, Failed }

    private const string ExpectedSource = "catalog-app";
    private const int MaxAttempts = 3;
    private const int MaxIdLength = 64;

    internal EngineState State { get; private set; } = EngineState.None;
    internal event Action? Ready;
    internal event Action<WebRequest>? RequestReceived;

    private ParkingWindow? _parking;
    private CoreWebView2Environment? _environment;
    private CoreWebView2Controller? _controller;
    private nint _currentParent;
    private string? _pendingUrl;
    /// <summary>
    /// Taken from the last URL passed to Navigate, even while navigation is deferred; incoming
    /// messages must match its scheme, host and port.
    /// </summary>
    private string _trustedOrigin = string.Empty;
    private int _attempts;
    private DateTime _nextAttemptUtc = DateTime.MinValue;
    private bool _disposed;

    private static readonly TimeSpan RetryDelay = TimeSpan.FromSeconds(5);
    private static readonly string UserDataFolder =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "GalleRel", "WebView2Cache");

    /// <summary>
    /// A retry is allowed only after a failure, with fewer than MaxAttempts tries so far and
    /// RetryDelay elapsed. After three failures creation stops for the session; Creating and Ready
    /// never restart.
    /// </summary>
    internal bool CanStartCreation => !_disposed &&
        (State == EngineState.None
         || (State == EngineState.Failed && _attempts < MaxAttempts && DateTime.UtcNow >= _nextAttemptUtc));

    /// <summary>Avvia la creazione (environment + controller). Da chiamare da Application.Idle.</summary>
    internal async void BeginCreate()
    {
        if (!CanStartCreation) return;
        // Set before the first await, so a second Idle tick cannot start a parallel creation.
        // Because this method is async void, every exception has to be caught inside it.
        State = EngineState.Creating;
        _attempts++;
        var sw = Stopwatch.StartNew();
        Diag.Trace($"BrowserEngine: creazione controller, tentativo {_attempts}/{MaxAttempts} " +
                   $"(da Application.Idle, fuori dallo stack di qualsiasi chiamante).");
        try
        {
            Directory.CreateDirectory(UserDataFolder);
            _parking ??= new ParkingWindow();
            nint park = _parking.Handle;          // forza la creazione dell'hWnd (mai parent = 0)

            // Environment unico per la sessione: creato una volta e riusato per ogni controller.
            if (_environment is null)
            {
                CoreWebView2Environment env =
                    await CoreWebView2Environment.CreateAsync(userDataFolder: UserDataFolder);
                _environment = env;
            }
            Diag.Trace($"BrowserEngine: environment pronto ({sw.ElapsedMilliseconds} ms, " +
                       $"runtime {_environment.BrowserVersionString}).");

            CoreWebView2Controller controller = await _environment.CreateCoreWebView2ControllerAsync(park);
            // Dispose may run while the awaits are pending; the late controller is closed rather
            // than kept.
            if (_disposed) { controller.Close(); return; }

            // Starts hidden on the parking window; Attach decides visibility once a panel is
            // ready.
            controller.IsVisible = false;
            controller.CoreWebView2.WebMessageReceived += OnWebMessageReceived;

            _controller = controller;
            _currentParent = park;
            State = EngineState.Ready;
            Diag.Trace($"BrowserEngine: controller pronto ({sw.ElapsedMilliseconds} ms).");
        }
        catch (Exception ex)
        {
            State = EngineState.Failed;
            _nextAttemptUtc = DateTime.UtcNow + RetryDelay;
            _environment = null;   // al prossimo tentativo l'environment viene ricreato da zero
            Diag.Error($"BrowserEngine: creazione fallita dopo {sw.ElapsedMilliseconds} ms " +
                       $"(tentativo {_attempts}/{MaxAttempts}).", ex);
            // Only the last failed attempt is shown on the command line; earlier ones go to the
            // log only.
            if (_attempts >= MaxAttempts)
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument
                    ?.Editor.WriteMessage("\n  ⚠ GalleRel: impossibile avviare il browser integrato ({0}).", ex.Message);
            return;
        }

        // A URL requested before the controller existed is navigated now, and only on success.
        if (_pendingUrl is not null) { string u = _pendingUrl; _pendingUrl = null; Navigate(u); }
        // A failing Ready handler is logged, so nothing escapes the async void method.
        try { Ready?.Invoke(); } catch (Exception ex) { Diag.Error("BrowserEngine: errore nel gestore Ready.", ex); }
    }

    /// <summary>Riceve un messaggio dalla pagina trusted: valida origine e struttura, poi propaga.</summary>
    private void OnWebMessageReceived(object? sender, CoreWebView2WebMessageReceivedEventArgs e)
    {
        // JSON parse errors and subscriber exceptions are logged and never propagate into the
        // WebView2 event.
        try
        {
            WebRequest? request = ParseRequest(e);
            if (request is not null) RequestReceived?.Invoke(request);
        }
        catch (Exception ex)
        {
            Diag.Error("BrowserEngine: errore nella gestione del messaggio web.", ex);
        }
    }

    /// <summary>
    /// Returns null for any message to drop. The origin must match, the root must be an object,
    /// source must equal ExpectedSource, and type must be a non-blank string. requestId is optional
    /// but must be valid when present.
    /// </summary>
    private WebRequest? ParseRequest(CoreWebView2WebMessageReceivedEventArgs e)
    {
        // Scarta senza elaborare se l'origine non è attendibile.
        if (!Uri.TryCreate(e.Source, UriKind.Absolute, out Uri? senderUri) ||
            !string.Equals(senderUri.GetLeftPart(UriPartial.Authority), _trustedOrigin, StringComparison.OrdinalIgnoreCase))
        {
            Diag.Warn($"Messaggio scartato: origine non attendibile '{e.Source}'.");
            return null;
        }

        using JsonDocument doc = JsonDocument.Parse(e.WebMessageAsJson);
        JsonElement root = doc.RootElement;
        if (root.ValueKind != JsonValueKind.Object) return null;

        if (!root.TryGetProperty("source", out JsonElement src) || src.ValueKind != JsonValueKind.String ||
            src.GetString() != ExpectedSource)
        {
            Diag.Warn($"Messaggio scartato: 'source' assente o diverso da '{ExpectedSource}'.");
            return null;
        }
        if (!root.TryGetProperty("type", out JsonElement ty) || ty.ValueKind != JsonValueKind.String) return null;
        string type = ty.GetString()!;
        if (string.IsNullOrWhiteSpace(type)) return null;

        string? id = null;
        if (root.TryGetProperty("requestId", out JsonElement rid))
        {
            // A requestId that is present but not a string, such as a number or null, drops the
            // message; an absent one does not.
            id = rid.ValueKind == JsonValueKind.String ? rid.GetString() : null;
            if (!IsValidRequestId(id))
            {
                Diag.Warn($"Messaggio scartato: requestId non valido per '{type}'.");
                return null;
            }
        }
        // Kept as raw JSON text; absent data becomes the JSON literal null.
        string data = root.TryGetProperty("data", out JsonElement d) ? d.GetRawText() : "null";
        return new WebRequest(type, id, data, e.Source);
    }

    /// <summary>
    /// Example: "a1-b_2" passes, while "a.b" or 65 characters fail. Only ASCII letters and digits
    /// count.
    /// </summary>
    private static bool IsValidRequestId(string? id)
        => !string.IsNullOrEmpty(id) && id!.Length <= MaxIdLength
           && id.All(static c => char.IsAsciiLetterOrDigit(c) || c == '-' || c == '_');

    internal void Navigate(string url)
    {
        // Runs first and throws on a relative or malformed URL before any state changes.
        _trustedOrigin = new Uri(url).GetLeftPart(UriPartial.Authority);
        // Only the most recent deferred URL is kept.
        if (State != EngineState.Ready || _controller is null) { _pendingUrl = url; Diag.Trace($"BrowserEngine: controller non ancora pronto, URL memorizzato '{url}'."); return; }
        try
        {
            var core = _controller.CoreWebView2;
            // An exact match skips reloading the page already shown.
            if (string.Equals(core.Source, url, StringComparison.Ordinal)) return;
            core.Navigate(url);
            Diag.Trace($"BrowserEngine: navigazione verso '{url}'.");
        }
        catch (Exception ex)
        {
            Diag.Error($"BrowserEngine: navigazione verso '{url}' fallita.", ex);
        }
    }

    /// <summary>
    /// Posta un messaggio alla pagina trusted. <paramref name="expectedSourceUrl"/> è il documento
    /// per cui il messaggio è stato costruito: se nel frattempo la pagina è cambiata, il messaggio
    /// è scartato. Il confronto considera schema, host, percorso e query, non il frammento.
    /// </summary>
    internal bool PostToPage(string json, string expectedSourceUrl)
    {
        if (State != EngineState.Ready || _controller is null)
        {
            Diag.Warn("PostToPage: browser non pronto, messaggio scartato.");
            return false;
        }
        try
        {
            var core = _controller.CoreWebView2;
            // Drops messages built for a page the browser has since navigated away from.
            if (!SameDocument(core.Source, expectedSourceUrl))
            {
                Diag.Warn($"PostToPage: la pagina è cambiata ('{expectedSourceUrl}' → '{core.Source}'), messaggio scartato.");
                return false;
            }
            core.PostWebMessageAsJson(json);
            return true;
        }
        catch (Exception ex)
        {
            Diag.Error("PostToPage: invio alla pagina fallito.", ex);
            return false;
        }
    }

    private static bool SameDocument(string? a, string? b)
        => Uri.TryCreate(a, UriKind.Absolute, out Uri? ua)
           && Uri.TryCreate(b, UriKind.Absolute, out Uri? ub)
           && string.Equals(ua.GetLeftPart(UriPartial.Query),
               ub.GetLeftPart(UriPartial.Query), StringComparison.OrdinalIgnoreCase);

    internal void Attach(nint parent, System.Drawing.Rectangle bounds, bool visible)
    {
        // A zero parent is refused, so the controller always has a real window.
        if (_controller is null || parent == IntPtr.Zero) return;
        try
        {
            if (_currentParent != parent)
            {
                _controller.ParentWindow = parent;
                _currentParent = parent;
                Diag.Trace("BrowserEngine: controller agganciato alla palette.");
            }
            _controller.Bounds = bounds;
            _controller.IsVisible = visible;
            // Lets WebView2 recompute its screen position after reparenting or a move.
            _controller.NotifyParentWindowPositionChanged();
        }
        catch (Exception ex)
        {
            Diag.Error("BrowserEngine: aggancio alla palette fallito.", ex);
        }
    }

    /// <summary>
    /// Mette il controller a riposo: invisibile e agganciato alla finestra di parcheggio,
    /// che esiste per tutta la durata di AutoCAD e non viene mai distrutta durante l'uso.
    /// </summary>
    internal void Park()
    {
        // After Dispose there is no parking window to reparent to.
        if (_controller is null || _parking is null || _disposed) return;
        try
        {
            _controller.IsVisible = false;
            // Reading Handle creates the window's hWnd if it does not exist yet.
            nint p = _parking.Handle;
            if (_currentParent != p)
            {
                _controller.ParentWindow = p;
                _currentParent = p;
                Diag.Trace("BrowserEngine: controller riportato nel parcheggio.");
            }
        }
        catch (Exception ex)
        {
            Diag.Error("BrowserEngine: parcheggio fallito.", ex);
        }
    }

    internal void SetBounds(System.Drawing.Rectangle bounds)
    {
        if (_controller is null) return;
        try { _controller.Bounds = bounds; }
        catch (Exception ex) { Diag.Warn("BrowserEngine: SetBounds fallito: " + ex.Message); }
    }

    internal void SetVisible(bool visible)
    {
        if (_controller is null) return;
        try { _controller.IsVisible = visible; }
        catch (Exception ex) { Diag.Warn("BrowserEngine: SetVisible fallito: " + ex.Message); }
    }

    /// <summary>
    /// Chiusura definitiva: chiude esplicitamente il controller e poi distrugge la finestra di parcheggio.
    /// </summary>
    public void Dispose()
    {
        if (_disposed) return;
        _disposed = true;
        try
        {
            if (_controller is not null)
            {
                // Detached before Close, so no message arrives during teardown.
                _controller.CoreWebView2.WebMessageReceived -= OnWebMessageReceived;
                _controller.Close();
                Diag.Trace("BrowserEngine: controller chiuso.");
            }
        }
        catch (Exception ex)
        {
            Diag.Warn("BrowserEngine: chiusura del controller fallita: " + ex.Message);
        }
        // L'environment non viene chiuso esplicitamente: CoreWebView2Environment non implementa IDisposable.
        _controller = null;
        try { _parking?.Dispose(); } catch { }
        _parking = null;
    }

    /// <summary>Finestra di parcheggio: esiste per tutta la sessione e non viene mai distrutta
    /// durante l'uso, così il controller non rimane mai con un parent morto.</summary>
    private sealed class ParkingWindow : System.Windows.Forms.Form
    {
        internal ParkingWindow()
        {
            ShowInTaskbar = false;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            // Far off-screen with a fixed size, so the parked controller is never seen;
            // ShowWithoutActivation avoids taking focus.
            Location = new System.Drawing.Point(-32000, -32000);
            Size = new System.Drawing.Size(800, 600);
        }
        protected override bool ShowWithoutActivation => true;
    }
}
