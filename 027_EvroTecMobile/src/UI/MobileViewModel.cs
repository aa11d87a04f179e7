/*
 * Holds the bindable state of the mobile view: the tree roots, the file info line, the status text
 * and the content and error flags. The host drives it through SetContent, SetError, SetStatus and
 * Clear. Each of these updates properties through Set, which raises PropertyChanged only on a real
 * change. Roots is an ObservableCollection, so the bound tree follows its Clear and Add calls.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using EvroTec.Mobile.Anlz;

namespace EvroTec.Mobile.UI;

/// <summary>
/// Stato di superficie dell'interfaccia mobile: il documento corrente (albero
/// + titolo + conteggi) e, in qualunque istante, un messaggio/stato di errore
/// testuale. Niente trasporto/servizi: l'host carica e poi chiama SetContent.
/// Viewer di sola lettura, senza editing.
/// </summary>
public sealed class MobileViewModel : INotifyPropertyChanged
{
    /// <summary>
    /// Holds at most one node, because SetContent is the only method that adds to it, and it clears
    /// first.
    /// </summary>
    public ObservableCollection<MobileNode> Roots { get; } = new();

    private bool _hasContent;
    public bool HasContent
    {
        get => _hasContent;
        private set => Set(ref _hasContent, value);
    }

    private bool _isError;
    public bool IsError
    {
        get => _isError;
        private set => Set(ref _isError, value);
    }

    /// <summary>
    /// These two setters are public so the view can toggle the path bar and bind the typed path.
    /// The other setters are private to this class.
    /// </summary>
    private bool _isPathBarVisible;
    public bool IsPathBarVisible
    {
        get => _isPathBarVisible;
        set => Set(ref _isPathBarVisible, value);
    }

    private string _pathInput = "";
    public string PathInput
    {
        get => _pathInput;
        set => Set(ref _pathInput, value);
    }

    private string _fileInfoText = "";
    public string FileInfoText
    {
        get => _fileInfoText;
        private set => Set(ref _fileInfoText, value);
    }

    private string _statusText = "Pronto.";
    public string StatusText
    {
        get => _statusText;
        private set => Set(ref _statusText, value);
    }

    /// <summary>Mostra il risultato del caricamento.</summary>
    public void SetContent(MobileContent content)
    {
        // The tree is built before Roots is cleared, so if Build throws, the previous tree stays
        // in place.
        var documentRoot = MobileTreeBuilder.Build(content);
        Roots.Clear();
        Roots.Add(documentRoot);
        // The root starts expanded and selected, so its first level of groups is visible straight
        // away.
        documentRoot.IsExpanded = true;
        documentRoot.IsSelected = true;

        var doc = content.Document;
        var format = content.Kind == MobileSourceKind.Anlz ? "ANLZ" : "ANLS";
        // A missing version is reported in words. Otherwise the line reads, for example,
        // "file.anlz · ANLZ · ANLS 2", plus the resource count when an archive exists.
        var version = doc.Version != null ? "ANLS " + doc.Version : "versione assente";
        var info = Path.GetFileName(content.SourcePath) + " · " + format + " · " + version;
        if (content.Archive != null)
            info += " · " + content.Archive.Entries.Count.ToString(CultureInfo.InvariantCulture) + " risorse";
        FileInfoText = info;

        var stats = MobileStats.Compute(doc.Project);
        // Fmt chooses singular only for exactly one, so 1 gives "1 punto" and 0 gives "0 punti".
        // Layer uses the same word both ways.
        var status = Fmt(stats.Projects, "progetto", "progetti") + ", " +
                     Fmt(stats.Layers, "layer", "layer") + ", " +
                     Fmt(stats.Points, "punto", "punti") + ", " +
                     Fmt(stats.Polylines, "polilinea", "polilinee") + ", " +
                     Fmt(stats.Attachments, "allegato", "allegati");
        if (doc.Warnings.Count > 0)
            status += " · " + Fmt(doc.Warnings.Count, "avviso", "avvisi");
        StatusText = status;

        // The path box is refilled with the loaded path, and the flags are set last, after the
        // text is ready.
        PathInput = content.SourcePath;
        IsError = false;
        HasContent = true;
    }

    /// <summary>File non leggibile o formato non valido.</summary>
    public void SetError(string message)
    {
        // An error discards the tree and the info line, leaving only the message.
        Roots.Clear();
        FileInfoText = "";
        StatusText = message;
        IsError = true;
        HasContent = false;
    }

    /// <summary>Messaggio di attesa/info senza toccare il documento caricato.</summary>
    public void SetStatus(string message, bool isError)
    {
        // Roots and HasContent are left alone, so any loaded document stays on screen.
        StatusText = message;
        IsError = isError;
    }

    /// <summary>Reset totale (premuto Chiudi).</summary>
    public void Clear()
    {
        Roots.Clear();
        FileInfoText = "";
        // Clear restores the initial "Pronto." status.
        StatusText = "Pronto.";
        IsError = false;
        HasContent = false;
    }

    /// <summary>Espande ogni livello fino in fondo.</summary>
    public void ExpandAll()
    {
        foreach (var root in Roots) root.ExpandAll();
    }

    public void CollapseAll()
    {
        foreach (var root in Roots)
        {
            // Every descendant is collapsed, but each root is reopened so the group folders stay
            // visible.
            root.CollapseDescendants();
            root.IsExpanded = true;
        }
    }

    private static string Fmt(int n, string singular, string plural)
    {
        return n.ToString(CultureInfo.InvariantCulture) + " " + (n == 1 ? singular : plural);
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    private void Set<T>(ref T field, T value, [CallerMemberName] string? name = null)
    {
        // Equals compares by value, so assigning an equal string or bool raises no notification.
        if (Equals(field, value)) return;
        field = value;
        // The name comes from CallerMemberName, which is the calling property's name.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
