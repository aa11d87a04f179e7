using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using EvroTec.Mobile.Anlz;
using DragEventArgs = System.Windows.DragEventArgs;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace EvroTec.Mobile.UI;

/// <summary>
/// Host dell'interfaccia EvroTec Mobile: il viewer di ANLZ/ANLS in forma
/// mobile, un UserControl che l'host monta nel proprio pannello.
///
/// Il view non carica e non salva da solo: espone gli intenti (apri file,
/// ricarica, chiudi, esporta ProDoc) come eventi, e l'host decide cosa
/// farne e poi aggiorna la superficie con ShowContent / ShowError.
/// </summary>
public partial class MobileView : UserControl
{
    private readonly MobileViewModel _viewModel = new();

    public MobileView()
    {
        InitializeComponent();
        DataContext = _viewModel;
    }

    // ---- API verso l'host -------------------------------------------------

    /// <summary>L'utente ha scelto un file dalla barra percorso/Sfoglia/drop.</summary>
    public event Action<string>? LoadFileRequested;

    /// <summary>L'utente ha premuto Ricarica (rilegge il file corrente).</summary>
    public event Action? ReloadRequested;

    /// <summary>L'utente ha premuto Chiudi.</summary>
    public event Action? CloseFileRequested;

    /// <summary>L'utente ha premuto Esporta ProDoc.</summary>
    public event Action? ExportProDocRequested;

    /// <summary>L'utente ha fatto doppio click su un nodo dell'albero.</summary>
    public event Action<MobileNode>? NodeDoubleClicked;

    /// <summary>Mostra il contenuto caricato.</summary>
    public void ShowContent(MobileContent content)
    {
        _viewModel.SetContent(content);
    }

    /// <summary>Mostra un errore di caricamento (file assente, malformato…).</summary>
    public void ShowError(string message)
    {
        _viewModel.SetError(message);
    }

    /// <summary>Messaggio di stato libero (es. ''Apri un file ANLZ o ANLS.'').</summary>
    public void ShowStatus(string message, bool isError)
    {
        _viewModel.SetStatus(message, isError);
    }

    /// <summary>Svuota la superficie (dopo Chiudi).</summary>
    public void ClearContent()
    {
        _viewModel.Clear();
    }

    // ---- UI invocata da XAML ----------------------------------------------

    private void OpenButton_Click(object sender, RoutedEventArgs e)
    {
        // The open button toggles the path bar rather than opening a dialog.
        _viewModel.IsPathBarVisible = !_viewModel.IsPathBarVisible;
        if (_viewModel.IsPathBarVisible)
            Dispatcher.BeginInvoke((System.Action)(() => { PathBox.Focus(); PathBox.SelectAll(); }),
                System.Windows.Threading.DispatcherPriority.Input);
    }

    private void ReloadButton_Click(object sender, RoutedEventArgs e) => ReloadRequested?.Invoke();
    private void CloseButton_Click(object sender, RoutedEventArgs e) => CloseFileRequested?.Invoke();
    private void ExportButton_Click(object sender, RoutedEventArgs e) => ExportProDocRequested?.Invoke();
    private void ExpandAllButton_Click(object sender, RoutedEventArgs e) => _viewModel.ExpandAll();
    private void CollapseAllButton_Click(object sender, RoutedEventArgs e) => _viewModel.CollapseAll();

    private void LoadButton_Click(object sender, RoutedEventArgs e) => RequestLoadFromPathBox();

    private void PathBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            RequestLoadFromPathBox();
            // Marked handled so Enter and Escape do not reach the host application's key handling.
            e.Handled = true;
        }
        else if (e.Key == Key.Escape)
        {
            _viewModel.IsPathBarVisible = false;
            e.Handled = true;
        }
    }

    private void RequestLoadFromPathBox()
    {
        var path = MobileFileLoader.CleanPath(_viewModel.PathInput);
        // An empty path after cleaning raises no event.
        if (path.Length == 0) return;
        LoadFileRequested?.Invoke(path);
    }

    private void OnDragOver(object sender, DragEventArgs e)
    {
        // Only a drop carrying at least one .anlz or .anls file shows the copy cursor; anything
        // else is refused.
        e.Effects = TryGetDroppedFile(e) != null
            ? System.Windows.DragDropEffects.Copy
            : System.Windows.DragDropEffects.None;
        e.Handled = true;
    }

    private void OnDrop(object sender, DragEventArgs e)
    {
        var path = TryGetDroppedFile(e);
        if (path != null) LoadFileRequested?.Invoke(path);
        e.Handled = true;
    }

    /// <summary>Il primo file ANLZ/ANLS trascinato sulla superficie, se ce n'è.</summary>
    private static string? TryGetDroppedFile(DragEventArgs e)
    {
        if (!e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop)) return null;
        if (e.Data.GetData(System.Windows.DataFormats.FileDrop) is not string[] files) return null;
        // Extension match ignores case; the first matching file wins and the rest of the drop is
        // ignored.
        return files.FirstOrDefault(f =>
            f.EndsWith(".anlz", StringComparison.OrdinalIgnoreCase) ||
            f.EndsWith(".anls", StringComparison.OrdinalIgnoreCase));
    }

    private void TreeItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Doppio click su un nodo selezionato: lo notifica all'host.
        if (sender is not TreeViewItem item || !item.IsSelected) return;
        if (item.DataContext is not MobileNode node) return;
        // Placeholder nodes are never forwarded to the host.
        if (node.Kind == MobileNodeKind.Placeholder) return;

        // Sul toggle del nodo: è espansione, non apertura.
        if (IsFromToggleButton(e.OriginalSource as DependencyObject)) return;

        NodeDoubleClicked?.Invoke(node);
    }

    /// <summary>Il MouseDoubleClick nasce su un ToggleButton? (expander del tree).</summary>
    private static bool IsFromToggleButton(DependencyObject? source)
    {
        // Walks up from the click source to the enclosing item; the visual tree is used for
        // visuals and the logical tree for content elements such as Run, which have no visual
        // parent.
        for (var current = source;
             current != null && current is not TreeViewItem;
             current = current is Visual || current is Visual3D
                 ? VisualTreeHelper.GetParent(current)
                 : LogicalTreeHelper.GetParent(current))
        {
            if (current is System.Windows.Controls.Primitives.ToggleButton) return true;
        }

        return false;
    }
}
