using EvroTec.Mobile.Anlz;

namespace EvroTec.Mobile.UI;

/// <summary>Cosa si sta ispezionando: il modello del nodo (es. un AnlsAttachment) e il file caricato.</summary>
public sealed class MobileInspectionContext
{
    public MobileInspectionContext(object? model, MobileContent? content)
    {
        Model = model;
        Content = content;
    }

    public object? Model { get; }
    public MobileContent? Content { get; }
}

/// <summary>I gestori di ispezione registrati: chiamati sul doppio click di un nodo.</summary>
public sealed class MobileInspectionRegistry
{
    /// <summary>Gestore per i nodi allegato.</summary>
    public MobileInspectionHandler? OnAttachment { get; set; }

    /// <summary>Passa il modello del nodo al gestore che lo tratta.</summary>
    public void Inspect(MobileInspectionContext context)
    {
        if (context.Model is Anls.AnlsAttachment) OnAttachment?.Invoke(context);
    }
}
