/*
 * Builds a single AutoCAD PaletteSet whose tabs are panels created from a PanelRegistry. It keeps
 * four lookups (key to type, type to panel, type to tab name, initialized types) in step as panels
 * are added, removed, renamed or disposed. Startup panels are added in the constructor and
 * initialized later, through AfterCreate or ActivateByKey. Tabs are found again only by matching
 * their live Name against _tabNameByType, so that map must follow every rename. Tab activation
 * passes the document's implied selection to selection-aware panels, and a culture change
 * re-localizes each panel and renames its tab, on the UI thread when needed.
 */
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Windows;
using Application = System.Windows.Forms.Application;

namespace EvroTec.UI;

/// <summary>
/// Gestisce il PaletteSet di EvroTec 1.0.0 (docking su bordo sinistro, abilitato a sinistra e a destra).
///
/// Contiene come schede (tab) i pannelli di avvio registrati in PanelRegistry,
/// ordinati per Order.
/// </summary>
public sealed class EvroTecPaletteSetManager : IDisposable
{
    /// <summary>
    /// A fixed GUID, so AutoCAD sees the same PaletteSet identity on every load.
    /// </summary>
    private static readonly Guid PaletteSetGuid = new("A3F1C2D4-8B7E-4F5A-9C3D-3E6B1A0F4F8C");

    private readonly PaletteSet                                 _paletteSet;
    private readonly EvroTec.Services.IBIMContext                _bim;
    private readonly PanelRegistry                              _registry;
    /// <summary>
    /// One panel per concrete type, so a second key whose factory returns the same type overwrites
    /// the earlier entry.
    /// </summary>
    private readonly Dictionary<Type, IBIMPanel>                _typeToPanel    = [];
    /// <summary>
    /// Keys compare case-insensitively, the same way PanelRegistry matches them.
    /// </summary>
    private readonly Dictionary<string, Type>                   _keyToType      = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Holds the tab name last assigned to each type, and FindPaletteIndex relies on it equalling
    /// the tab's current Name.
    /// </summary>
    private readonly Dictionary<Type, string>                   _tabNameByType  = [];
    /// <summary>
    /// A type is marked before its Initialize runs, so a throwing Initialize is never retried.
    /// </summary>
    private readonly HashSet<Type>                              _initialized    = [];

    /// <summary>
    /// The selection-aware panel that last received the selection; it is warned before another
    /// panel takes over.
    /// </summary>
    private ISelectionAwarePalette?     _activePalette;
    private bool                        _disposed;

    public EvroTecPaletteSetManager(EvroTec.Services.IBIMContext bim, PanelRegistry registry)
    {
        _bim      = bim;
        _registry = registry;

        try
        {
            _paletteSet = new PaletteSet("EvroTec 1.0.0", PaletteSetGuid)
            {
                Style             = PaletteSetStyles.ShowTabForSingle |
                                    PaletteSetStyles.Snappable |
                                    PaletteSetStyles.NameEditable |
                                    PaletteSetStyles.ShowCloseButton |
                                    PaletteSetStyles.ShowAutoHideButton,
                DockEnabled       = DockSides.Left | DockSides.Right,
                Dock              = DockSides.Left,
                MinimumSize       = new Size(320, 600),
                Size              = new Size(320, 600)
            };
        }
        catch (Autodesk.AutoCAD.Runtime.Exception ex)
        {
            // An AutoCAD error during creation becomes an InvalidOperationException, so
            // construction stops before any tab is added or any event is hooked.
            throw new InvalidOperationException(
                "[EvroTec] PaletteSet già registrata in questa sessione AutoCAD. " +
                "Il plugin risulta caricato più volte. Verificare che non esistano " +
                "doppie voci in ACAD.LSP, CUI o NETLOAD.", ex);
        }

        // Descriptors arrive filtered by LoadOnStartup and sorted by Order, so tabs appear in that
        // order; a factory returning null adds no tab.
        foreach (var descriptor in _registry.StartupPanels)
            CreateAndAddPanel(descriptor.Key);

        _paletteSet.PaletteActivated += OnPaletteActivatedEvent;
        LocalizationService.CultureChanged += OnCultureChanged;
        // The set starts hidden until Show, Toggle or ActivateByKey makes it visible.
        _paletteSet.Visible = false;
    }

    // ── API pubblica ─────────────────────────────────────────────────────────

    /// <summary>
    /// Inizializza tutti i pannelli che sono nel PaletteSet al momento della chiamata.
    /// </summary>
    public void AfterCreate()
    {
        // Covers only the panels present now; panels created later are initialized by
        // ActivateByKey.
        foreach (var panelType in _keyToType.Values.ToList())
            EnsureInitialized(panelType);
    }

    public void ActivateByKey(string key)
    {
        // An unknown key, such as one registered with LoadOnStartup false, is created on demand;
        // if the registry has no such key or the factory returns null, nothing happens.
        if (!_keyToType.TryGetValue(key, out var panelType))
        {
            CreateAndAddPanel(key);
            if (!_keyToType.TryGetValue(key, out panelType))
                return;
        }

        EnsureInitialized(panelType);
        ActivatePanelByType(panelType);
    }

    public void RemovePanel(string key)
    {
        if (!_keyToType.TryGetValue(key, out var panelType))
            return;

        // A tab that cannot be found by name is left in place, but the bookkeeping below is still
        // cleared.
        int idx = FindPaletteIndex(panelType);
        if (idx >= 0)
            _paletteSet.Remove(idx);

        if (_typeToPanel.TryGetValue(panelType, out var panel))
        {
            // Dispose errors are swallowed so the maps are still cleaned up.
            try { panel.Dispose(); } catch { }
            _typeToPanel.Remove(panelType);
        }

        _tabNameByType.Remove(panelType);
        _initialized.Remove(panelType);
        _keyToType.Remove(key);
    }

    public IReadOnlyList<(string Key, string Caption)> GetActivePanelInfo()
    {
        // Only keys whose type still has a live panel are listed, and the caption is read now, so
        // it reflects the current language.
        return _keyToType
            .Where(kvp => _typeToPanel.ContainsKey(kvp.Value))
            .Select(kvp => (kvp.Key, _typeToPanel[kvp.Value].Caption))
            .ToList();
    }

    public IReadOnlyList<string> ActivePanelKeys => _keyToType.Keys.ToList();

    public bool IsVisible => _paletteSet.Visible;

    public void Show() => _paletteSet.Visible = true;
    public void Hide() => _paletteSet.Visible = false;
    public void Toggle() => _paletteSet.Visible = !_paletteSet.Visible;

    // ── Logica privata ────────────────────────────────────────────────────────

    private void CreateAndAddPanel(string key)
    {
        var panel = _registry.Create(key);
        if (panel is null)
            return;

        var type    = panel.GetType();
        // The context is assigned before the tab is added and before Initialize can run.
        panel.BIMContext = _bim;

        panel.HostControl.Dock = DockStyle.Fill;

        string tabName = panel.Caption;
        // The caption at creation becomes the tab name and is recorded below, because later
        // lookups match tabs by this name; two panels with equal captions would both resolve to
        // the first matching tab.
        _paletteSet.Add(tabName, panel.HostControl);

        _typeToPanel[type]  = panel;
        _keyToType[key]     = type;
        _tabNameByType[type] = tabName;
    }

    private void EnsureInitialized(Type panelType)
    {
        if (_initialized.Contains(panelType))
            return;

        if (!_typeToPanel.TryGetValue(panelType, out var panel))
            return;

        _initialized.Add(panelType);
        try { panel.Initialize(); } catch { }
    }

    private void ActivatePanelByType(Type panelType)
    {
        int idx = FindPaletteIndex(panelType);
        if (idx < 0)
            return;
        // The set is shown before the tab is activated.
        _paletteSet.Visible = true;
        _paletteSet.Activate(idx);
    }

    private void OnPaletteActivatedEvent(object? sender, PaletteActivatedEventArgs e)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        // With no active document there is no editor to read the selection from, so _activePalette
        // is left unchanged.
        if (doc == null) return;

        try
        {
            string activatedName = e.Activated?.Name ?? string.Empty;
            if (string.IsNullOrEmpty(activatedName)) return;

            // A reverse lookup from tab name to type, with ordinal comparison, which works only
            // while _tabNameByType tracks renames.
            var panelType = _tabNameByType.FirstOrDefault(kv =>
                string.Equals(kv.Value, activatedName, StringComparison.Ordinal)).Key;
            if (panelType == null || !_typeToPanel.TryGetValue(panelType, out var panel)) return;

            if (panel is ISelectionAwarePalette sap)
            {
                var selResult = doc.Editor.SelectImplied();

                // The previous selection-aware panel is warned before the new one receives the
                // pickfirst selection value.
                _activePalette?.BeforePaletteSelectionChanged();
                _activePalette = sap;
                sap.OnPaletteSelectionChanged(selResult.Value);
            }
            else
            {
                // Switching to a tab that is not selection-aware clears the tracked panel without
                // warning the previous one.
                _activePalette = null;
            }
        }
        catch (System.Exception) { }
    }

    private void OnCultureChanged()
    {
        void Refresh()
        {
            PBLog.Write($"[Refresh] pannelli: {_typeToPanel.Count}, " +
                        $"cultura: {LocalizationService.CurrentCulture.Name}");

            foreach (var (panelType, panel) in _typeToPanel.ToList())
            {
                // The index is looked up before RefreshLocalization, because a changed caption
                // would make the old name the only one that still matches the tab.
                int idx = FindPaletteIndex(panelType);
                PBLog.Write($"[Refresh] {panelType.Name}: tab idx={idx}");

                try
                {
                    panel.RefreshLocalization();
                }
                catch (System.Exception ex)
                {
                    PBLog.Write($"[Refresh] {panelType.Name} FALLITO: {ex}");
                }

                if (idx >= 0)
                {
                    try
                    {
                        var newName = panel.Caption;
                        _paletteSet[idx].Name = newName;
                        // The new name is recorded so that FindPaletteIndex and the activation
                        // lookup keep matching the renamed tab.
                        _tabNameByType[panelType] = newName;
                    }
                    catch (System.Exception ex)
                    {
                        PBLog.Write($"[Refresh] rinomino tab {panelType.Name} FALLITO: {ex}");
                    }
                }
            }
        }

        // Any open WinForms form serves to test the thread; with no form, or when already on the
        // UI thread, Refresh runs directly.
        var anyForm = Application.OpenForms.OfType<System.Windows.Forms.Form>().FirstOrDefault();
        if (anyForm?.InvokeRequired == true)
        {
            PBLog.Write("[Refresh] marshaling su UI thread (BeginInvoke)");
            anyForm.BeginInvoke(Refresh);
        }
        else
        {
            Refresh();
        }
    }

    /// <summary>
    /// Trova l'indice nel PaletteSet di AutoCAD del pannello dato il suo Type,
    /// confrontando il nome della scheda.
    /// </summary>
    private int FindPaletteIndex(Type panelType)
    {
        if (!_tabNameByType.TryGetValue(panelType, out var tabName))
            return -1;

        // A linear scan that returns the first tab whose name matches exactly, or -1.
        for (int i = 0; i < _paletteSet.Count; i++)
        {
            if (string.Equals(_paletteSet[i].Name, tabName, StringComparison.Ordinal))
                return i;
        }
        return -1;
    }

    public void Dispose()
    {
        // A second call does nothing.
        if (_disposed) return;
        _disposed = true;

        LocalizationService.CultureChanged -= OnCultureChanged;

        foreach (var panel in _typeToPanel.Values)
        {
            try { panel.Dispose(); } catch { }
        }

        // After disposal, every lookup misses, so key-based calls return without effect.
        _typeToPanel.Clear();
        _keyToType.Clear();
        _tabNameByType.Clear();
        _initialized.Clear();
        _activePalette = null;
    }
}
