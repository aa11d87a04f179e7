using System;
using System.Windows.Forms.Integration;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Windows;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using static IxriVo.UI.PaletteHostWpf;

namespace IxriVo.UI;

/// <summary>
/// The WPF palette, kept out of PaletteHost so that it loads where the WPF assemblies can't be loaded.
/// </summary>
internal static class PaletteHostWpf
{
    public static SectionPalette? _palette;
}

/// <summary>
/// Owns one AutoCAD PaletteSet hosting the WPF SectionPalette. The user's wish to see it is tracked
/// apart from its real visibility, so hiding it when no drawing is open does not erase that wish.
/// </summary>
public sealed class PaletteHost : IDisposable
{
    /// <summary>
    /// A fixed GUID lets AutoCAD recognise this palette set as the same one in every session.
    /// </summary>
    private static readonly Guid PaletteSetGuid =
        new Guid("B7A1C2D3-E4F5-6789-ABCD-123456789ABC");

    private PaletteSet? _paletteSet;

    private const string PaletteSetName = "IxriVo Manager";
    private const string RegSection     = "IxriVo";
    private const string KeyVisible     = "PaletteVisible";
    private const string KeyActiveTab   = "ActiveTab";

    // Stato gestito internamente — non dipende da PaletteSet.Visible
    private bool _userWantsItVisible = false;
    /// <summary>
    /// True only inside SetVisibility, so OnPaletteStateChanged can tell code-driven show/hide from
    /// the user's own clicks.
    /// </summary>
    private bool _isProgrammaticChange = false;
    /// <summary>
    /// This is the value written to the profile. Both SetVisibility and user-driven state changes
    /// update it.
    /// </summary>
    private bool _lastKnownVisible = false;

    private int _activeTabIndex = 0;

    /// <summary>
    /// TRUE se il PaletteSet esiste ed è visibile.
    /// </summary>
    public bool IsVisible => _paletteSet?.Visible ?? false;

    // ══════════════════════════════════════════════════════════════════════
    //  REFERENCE HOLDERS — Memorizzano riferimenti stabili ai componenti UI
    // ══════════════════════════════════════════════════════════════════════

    /// <summary>
    /// Ottiene il MeshViewport3D per il rendering.
    /// Restituisce null se la palette non è ancora inizializzata.
    /// </summary>
    public MeshViewport3D? GetViewport() => _palette?.Viewer;

    /// <summary>
    /// Ottiene il SectionPalette (UserControl) per operazioni su tabs, liste, ecc.
    /// Restituisce null se la palette non è ancora inizializzata.
    /// </summary>
    public SectionPalette? GetPalette() => _palette;

    /// <summary>
    /// Crea il PaletteSet one-shot se non esiste. Lo aggancia ad AutoCAD.
    /// </summary>
    private void EnsurePaletteCreated()
    {
        // Later calls reuse the same PaletteSet and SectionPalette, so the StateChanged handler is
        // attached only once.
        if (_paletteSet is not null) return;

        // ── Crea PaletteSet ───────────────────────────────────────────────
        _paletteSet = new PaletteSet(PaletteSetName, PaletteSetGuid)
        {
            Style           = PaletteSetStyles.ShowAutoHideButton
                            | PaletteSetStyles.ShowCloseButton
                            | PaletteSetStyles.Snappable,
            MinimumSize     = new System.Drawing.Size(380, 600),
            DockEnabled     = DockSides.Right | DockSides.Left,
            Dock            = DockSides.Right,
        };

        // SectionPalette è un semplice UserControl contenuto in un
        // ElementHost WinForms: il PaletteSet rimane l'unica finestra.
        _palette = new SectionPalette();
        var host = new ElementHost
        {
            Dock  = System.Windows.Forms.DockStyle.Fill,
            Child = _palette,
        };

        // Only one tab is added here, so index 0 is the only index a restored tab can pass the
        // range check with.
        _paletteSet.Add(PaletteSetName, host);
        // From here on, every show or hide the user makes is saved to the profile.
        _paletteSet.StateChanged += OnPaletteStateChanged;
    }

    // ── Ripristino stato dal profilo utente ───────────────────────────
    public void RestoreStateFromProfile()
    {
        // The profile must be closed on every path, including the early return, which is why the
        // work is inside try/finally.
        var profileSettings =
            Application.UserConfigurationManager.OpenCurrentProfile();

        try
        {
            // With no saved section the palette stays hidden and is not created.
            if (!profileSettings.ContainsSubsection(RegSection))
            {
                _userWantsItVisible = false;
                return;
            }

            var section = profileSettings.OpenSubsection(RegSection);
            // Visibility is stored as "1" or "0", and any other value reads as hidden. A tab value
            // that is not an integer falls back to 0.
            bool wasVisible = Convert.ToString(
                section.ReadProperty(KeyVisible, "0")) == "1";
            int tabIdx = int.TryParse(
                Convert.ToString(section.ReadProperty(KeyActiveTab, "0")),
                out int t) ? t : 0;
            section.Close();

            _userWantsItVisible = wasVisible;

            // Se la palette era aperta in sessione precedente, riaprila DIRETTAMENTE
            if (wasVisible && Application.DocumentManager.MdiActiveDocument != null)
            {
                // The palette is only opened when a drawing is active.
                EnsurePaletteCreated();
                SetVisibility(true);

                // A saved index out of range is ignored and the current tab is kept.
                if (tabIdx >= 0 && tabIdx < _paletteSet!.Count)
                {
                    _paletteSet.Activate(tabIdx);
                    _activeTabIndex = tabIdx;
                }
            }
        }
        finally
        {
            profileSettings.Close();
        }
    }

    /// <summary>
    /// Saves the visibility and tab index, creating the section the first time.
    /// </summary>
    private void SaveStateToProfile()
    {
        var profileSettings =
            Application.UserConfigurationManager.OpenCurrentProfile();

        try
        {
            var section = profileSettings.ContainsSubsection(RegSection)
                ? profileSettings.OpenSubsection(RegSection)
                : profileSettings.CreateSubsection(RegSection);

            section.WriteProperty(KeyVisible,
                _lastKnownVisible ? "1" : "0");
            section.WriteProperty(KeyActiveTab,
                _activeTabIndex.ToString());
            section.Close();
        }
        finally
        {
            profileSettings.Close();
        }
    }


    // ── Show / Hide ───────────────────────────────────────────────────────
    public void Show()
    {
        EnsurePaletteCreated();
        // The wish is recorded even with no active drawing. The palette then stays hidden until a
        // document is activated.
        _userWantsItVisible = true;

        if (Application.DocumentManager.MdiActiveDocument != null)
            SetVisibility(true);

        SaveStateToProfile();
    }

    public void Hide()
    {
        _userWantsItVisible = false;
        SetVisibility(false);
        SaveStateToProfile();
    }

    public void Toggle()
    {
        // This checks real visibility, not the wish, so a palette hidden by the zero-document
        // state is shown again.
        if (_paletteSet is null || !_paletteSet.Visible)
            Show();
        else
            Hide();
    }

    // ── Gestione stato documento ──────────────────────────────────────────
    /// <summary>
    /// Chiamato da Plugin quando MDI = 0 (l'ultimo documento è stato chiuso).
    /// Nasconde la palette senza toccare _userWantsItVisible,
    /// così alla prossima apertura di un DWG viene ripristinata automaticamente.
    /// </summary>
    public void OnZeroDocState()
    {
        // _userWantsItVisible is left as is, so OnDocumentActivated can bring the palette back.
        if (_paletteSet is not null && _paletteSet.Visible)
            SetVisibility(false);
    }

    /// <summary>
    /// Chiamato da Plugin quando viene attivato un documento.
    /// Se l'utente aveva la palette aperta, la ripristina.
    /// </summary>
    public void OnDocumentActivated()
    {
        if (_userWantsItVisible &&
            (_paletteSet is null || !_paletteSet.Visible))
        {
            EnsurePaletteCreated();
            SetVisibility(true);
        }
    }

    // ── Intercetta chiusura ───────────────────────────────────────────────
    private void OnPaletteStateChanged(
        object? sender, PaletteSetStateEventArgs e)
    {
        // Ignore events raised by our own Visible assignments. Otherwise the automatic hide with
        // no documents would save "hidden" and clear the user's wish.
        if (_isProgrammaticChange) return;

        if (e.NewState == StateEventIndex.Hide)
        {
            _userWantsItVisible = false;
            _lastKnownVisible = false;
            SaveStateToProfile();
        }
        else if (e.NewState == StateEventIndex.Show)
        {
            _userWantsItVisible = true;
            _lastKnownVisible = true;
            SaveStateToProfile();
        }
    }

    // ── Metodo unico per cambiare visibilità ─────────────────────────────
    /// <summary>
    /// Cambia la visibilità solo se necessario e protegge il flag utente.
    /// </summary>
    private void SetVisibility(bool visible)
    {
        // No-op changes are skipped, so no extra StateChanged events are raised.
        if (_paletteSet is null || _paletteSet.Visible == visible) return;

        _isProgrammaticChange = true;
        try
        {
            // This assignment can raise StateChanged; the flag set above makes the handler ignore
            // it. The finally block clears the flag even if the assignment throws.
            _paletteSet.Visible = visible;
            _lastKnownVisible = visible;
        }
        finally
        {
            _isProgrammaticChange = false;
        }
    }


    public void Dispose()
    {
        if (_paletteSet is not null)
        {
            // PaletteSet è Disposable ma non va re-disposed
            // dopo che è stato aggiunto al gestore di palette di AutoCAD.
            // Lasciamo che AutoCAD lo gestisca. Dereferenziamo semplicemente.
            _paletteSet = null;
        }
        if (_palette is not null)
        {
            // The viewer is disposed here, since the PaletteSet itself is not.
            _palette.Viewer?.Dispose();
            _palette = null;
        }
    }
}
