using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EvroTec.Mobile.UI;

/// <summary>
/// Nodo dell'albero del viewer. I figli sono costruiti solo alla prima espansione: fino ad
/// allora il nodo tiene un segnaposto, così il TreeView mostra l'expander.
/// </summary>
public sealed class MobileNode : INotifyPropertyChanged
{
    private Func<IEnumerable<MobileNode>>? _children;

    public MobileNode(MobileNodeKind kind, string icon, string displayName, string detail = "",
        object? payload = null, Func<IEnumerable<MobileNode>>? children = null,
        MobileGroupKind groupKind = MobileGroupKind.None)
    {
        Kind = kind;
        Icon = icon;
        DisplayName = displayName;
        Detail = detail;
        Payload = payload;
        GroupKind = groupKind;
        _children = children;
        if (children != null)
            Children.Add(new MobileNode(MobileNodeKind.Placeholder, "", "…"));
    }

    public MobileNodeKind Kind { get; }
    public MobileGroupKind GroupKind { get; }
    public string Icon { get; }
    public string DisplayName { get; }
    public string Detail { get; }
    public object? Payload { get; }
    public string? ToolTipText { get; set; }
    public ObservableCollection<MobileNode> Children { get; } = new();

    /// <summary>Glifo mostrato davanti al nome, scelto dall'icona.</summary>
    public string IconGlyph => Icon switch
    {
        "cloud" => "☁",
        "workspace" => "▣",
        "project" => "▤",
        "layer" => "≡",
        "point" => "•",
        "vertex" => "·",
        "polyline" => "∿",
        "attachment" => "📎",
        "raw" => "?",
        "folder" => "▸",
        _ => "",
    };

    private bool _isExpanded;
    public bool IsExpanded
    {
        get => _isExpanded;
        set
        {
            if (value) LoadChildren();
            Set(ref _isExpanded, value);
        }
    }

    private bool _isSelected;
    public bool IsSelected
    {
        get => _isSelected;
        set => Set(ref _isSelected, value);
    }

    /// <summary>Espande il nodo e tutti i discendenti (costruendoli).</summary>
    public void ExpandAll()
    {
        IsExpanded = true;
        foreach (var child in Children) child.ExpandAll();
    }

    /// <summary>Richiude i discendenti già costruiti, lasciando il nodo com'è.</summary>
    public void CollapseDescendants()
    {
        foreach (var child in Children)
        {
            child.CollapseDescendants();
            child.IsExpanded = false;
        }
    }

    private void LoadChildren()
    {
        if (_children == null) return;
        var factory = _children;
        _children = null;
        Children.Clear();
        foreach (var child in factory()) Children.Add(child);
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    private void Set<T>(ref T field, T value, [CallerMemberName] string? name = null)
    {
        if (Equals(field, value)) return;
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
