using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Diag = GalleRel.Diagnostics.GalleRelLog;
using AcRuntimeException = Autodesk.AutoCAD.Runtime.Exception;

namespace GalleRel.UI;

/// <summary>
/// La palette GalleRel:
///  · il PaletteSet viene creato una sola volta, alla prima richiesta di mostrarlo, e poi riusato;
///    il controller WebView2 arriva dal motore e viene agganciato al pannello quando entrambi sono pronti.
///  · La visibilità ricorda se l'utente vuole vedere la palette: se non ci sono documenti viene
///    nascosta, e rimostrata quando un documento torna attivo.
/// </summary>
internal sealed class DocsHost : IDisposable
{
    internal const string DefaultUrl = "https://www.docs-portal.example/Analist/Cadastral/it/load-emp.html";

    private const bool PrewarmEngine = true;

    /// <summary>
    /// AutoCAD keys the saved palette layout on this GUID, so it must stay fixed.
    /// </summary>
    private static readonly Guid PaletteSetGuid = new Guid("E29C8B10-5F4D-4A38-B612-4C783D9E01F5");
    private const string PaletteSetName = "GalleRel";

    private readonly BrowserEngine _engine = new BrowserEngine();
    private PaletteSet? _paletteSet;
    private BrowserPanel? _panel;
    private string _desiredUrl = DefaultUrl;
    private bool _userWantsItVisible;
    /// <summary>
    /// True only while SetVisibility changes Visible, so OnPaletteStateChanged can ignore its own
    /// changes.
    /// </summary>
    private bool _isProgrammaticChange;

    /// <summary>Ogni messaggio arrivato da una pagina trusted, già validato.</summary>
    internal event Action<WebRequest>? RequestReceived;

    internal DocsHost()
    {
        _engine.RequestReceived += r => RequestReceived?.Invoke(r);
        // Covers the panel getting its handle before the engine is ready.
        _engine.Ready += AttachIfPossible;
    }

    private static bool HasActiveDocument =>
        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument is not null;

    private bool IsPaletteVisible => _paletteSet?.Visible == true;

    /// <summary>Normalizza e valida l'URL della pagina: solo https (o http su loopback per lo sviluppo
    /// in locale) — niente javascript:, data:, file:. Lancia se non è ammesso.</summary>
    internal static string NormalizeUrl(string url)
    {
        if (Uri.TryCreate(url, UriKind.Absolute, out Uri? uri) &&
            (uri.Scheme == Uri.UriSchemeHttps ||
             (uri.Scheme == Uri.UriSchemeHttp && uri.IsLoopback)))
        {
            return uri.AbsoluteUri;
        }
        throw new ArgumentException("URL non valido o non ammesso (serve https, o http su localhost): '" + url + "'.", nameof(url));
    }

    /// <summary>Da chiamare da Application.Idle: avvia la creazione del motore, se serve,
    /// fuori dallo stack del comando.</summary>
    internal void OnIdle()
    {
        if (_engine.CanStartCreation) _engine.BeginCreate();
    }

    /// <summary>Porta la palette in primo piano sulla pagina richiesta.</summary>
    internal void ShowUrl(string normalizedUrl)
    {
        _desiredUrl = normalizedUrl;
        // Navigates before the palette exists; the engine stores the URL until it is ready.
        _engine.Navigate(normalizedUrl);
        _userWantsItVisible = true;
        EnsurePaletteCreated();
        // With no document open, the palette stays hidden but the wish to see it is kept for
        // OnDocumentActivated.
        if (_paletteSet is not null && HasActiveDocument) SetVisibility(true);
        AttachIfPossible();
    }

    /// <summary>Invio alla pagina trusted per il documento indicato (vedi BrowserEngine.PostToPage).</summary>
    internal bool PostToPage(string json, string expectedSourceUrl) =>
        _engine.PostToPage(json, expectedSourceUrl);

    /// <summary>Mostra o nasconde. Se la palette non è mai stata creata e l'utente chiede di
    /// mostrarla, la crea prima (e naviga verso _desiredUrl).</summary>
    internal void Toggle()
    {
        // Reopening uses _desiredUrl, the last page requested.
        if (IsPaletteVisible) { Hide(); return; }
        ShowUrl(_desiredUrl);
    }

    /// <summary>Nasconde la palette e ricorda che l'utente non la vuole visibile.</summary>
    internal void Hide()
    {
        _userWantsItVisible = false;
        SetVisibility(false);
    }

    // ----- Internali -----

    private void EnsurePaletteCreated()
    {
        if (_paletteSet is not null) return;
        try
        {
            _paletteSet = new PaletteSet(PaletteSetName, PaletteSetGuid)
            {
                Style = PaletteSetStyles.ShowAutoHideButton
                      | PaletteSetStyles.ShowCloseButton
                      | PaletteSetStyles.Snappable,
                MinimumSize = new Size(400, 520),
                DockEnabled = DockSides.Left | DockSides.Right,
                Dock = DockSides.Right,
            };
        }
        catch (AcRuntimeException ex)
        {
            Diag.Error($"DocsHost: creazione PaletteSet fallita ({ex.ErrorStatus}).", ex);
            _paletteSet = null;
            return;
        }

        var panel = new BrowserPanel { Dock = DockStyle.Fill };

        // Appena il pannello ha il proprio hWnd reale, aggancia il controller WebView2 alla palette.
        // Quando il pannello è distrutto, riporta il controller sulla finestra di parcheggio, così il
        // controller non resta mai col parent in distruzione (errore 0x8007057C).
        panel.HandleCreated += (_, _) => AttachIfPossible();
        panel.HandleDestroyed += (_, _) => _engine.Park();
        // Keeps the controller filling the panel as the palette is resized or docked.
        panel.Resize += (_, _) => _engine.SetBounds(panel.ClientRectangle);

        _panel = panel;

        _paletteSet.Add(PaletteSetName, panel);

        // Subscribed only after the panel is added.
        _paletteSet.StateChanged += OnPaletteStateChanged;

        Diag.Trace("DocsHost: PaletteSet creato (senza browser: arriva dal motore).");
    }

    /// <summary>Aggancia il controller (se c'è) al pannello corrente che ha un hWnd valido.
    /// Idempotente: basta una chiamata dopo che entrambi (pannello + motore) sono pronti.</summary>
    private void AttachIfPossible()
    {
        var p = _panel;
        // Called from HandleCreated, Ready and Show, so whichever of panel and engine becomes
        // ready last performs the attach.
        if (_engine.State is not BrowserEngine.EngineState.Ready || p is null
            || p.IsDisposed || !p.IsHandleCreated) return;
        // A hidden palette leaves the controller hidden too.
        _engine.Attach(p.Handle, p.ClientRectangle, IsPaletteVisible);
    }

    private void OnPaletteStateChanged(object? sender, PaletteSetStateEventArgs e)
    {
        if (_isProgrammaticChange) return;
        // Cambi di stato decisi dall'utente (ad es. la X): aggiornano la preferenza di visibilità.
        if (e.NewState == StateEventIndex.Hide)
        {
            _userWantsItVisible = false;
            // Only the browser is hidden; palette and controller stay alive.
            _engine.SetVisible(false);
        }
        else if (e.NewState == StateEventIndex.Show)
        {
            _userWantsItVisible = true;
            AttachIfPossible();
        }
    }

    private void SetVisibility(bool visible)
    {
        // Skipped when nothing changes, so no StateChanged needs to be filtered.
        if (_paletteSet is null || _paletteSet.Visible == visible) return;
        _isProgrammaticChange = true;
        // The finally resets the flag even if setting Visible throws.
        try { _paletteSet.Visible = visible; }
        finally { _isProgrammaticChange = false; }

        if (visible)
        {
            // Riaggancia il browser al pannello, se ha già un hWnd valido.
            AttachIfPossible();
        }
        else
        {
            _engine.SetVisible(false);
        }
    }

    /// <summary>Chiusura di TUTTI i documenti: la palette va nascosta,
    /// senza però buttar via il browser.</summary>
    internal void OnZeroDocState()
    {
        // _userWantsItVisible is left unchanged, so OnDocumentActivated can show the palette
        // again.
        if (IsPaletteVisible) SetVisibility(false);
    }

    /// <summary>Nuovo documento attivato dall'utente: se voleva vedere la palette, la portiamo in primo piano.</summary>
    internal void OnDocumentActivated()
    {
        if (!_userWantsItVisible || !HasActiveDocument) return;
        EnsurePaletteCreated();
        SetVisibility(true);
    }

    /// <summary>Chiusura definitiva: l'unico punto in cui si scartano browser e palette.</summary>
    public void Dispose()
    {
        _engine.Dispose();
        _paletteSet = null;
        _panel = null;
    }
}

/// <summary>Pannello contenitore della palette, a cui viene agganciato il controller del browser.</summary>
internal sealed class BrowserPanel : UserControl
{
    internal BrowserPanel()
    {
        BackColor = SystemColors.Window;
    }
}
