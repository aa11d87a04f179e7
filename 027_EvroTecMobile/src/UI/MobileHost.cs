using System.Runtime.CompilerServices;
using System.Windows.Forms.Integration;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Windows;
using EvroTec.Mobile.Anls;
using EvroTec.Mobile.Anlz;
using EvroTec.Mobile.Survey;

namespace EvroTec.Mobile.UI;

/// <summary>
/// Host della palette Mobile: crea la PaletteSet con il <see cref="MobileView"/>, carica i file
/// che la view chiede, ricarica, chiude, esporta per ProDoc e passa i doppi click alle ispezioni.
/// </summary>
public sealed class MobileHost : IDisposable
{
    private static readonly Guid PaletteSetGuid = new("6C3F1E52-8B0D-4F37-9A55-2E7D4B1C9A10");
    private const string PaletteSetName = "EvroTec - Mobile";

    private readonly MobileInspectionRegistry _inspections;
    private PaletteSet? _paletteSet;
    private object? _view;

    public MobileHost(MobileInspectionRegistry inspections)
    {
        _inspections = inspections;
    }

    /// <summary>Il file caricato, o null.</summary>
    public MobileContent? Content { get; private set; }

    /// <summary>Mostra/nasconde la palette, creandola alla prima richiesta.</summary>
    public void Toggle()
    {
        try
        {
            EnsurePaletteCreated();
        }
        catch (System.Exception e)
        {
            // Senza WPF (o senza palette) la view non si crea: il comando lo dice e non fa altro.
            WriteMessage("\nPalette Mobile non disponibile: " + e.Message);
            return;
        }

        if (_paletteSet != null)
            _paletteSet.Visible = !_paletteSet.Visible;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void EnsurePaletteCreated()
    {
        if (_paletteSet != null) return;
        var view = new MobileView();
        view.LoadFileRequested += path => ShowLoad(view, path);
        view.ReloadRequested += () => { if (Content != null) ShowLoad(view, Content.SourcePath); };
        view.CloseFileRequested += () => { Close(); view.ClearContent(); };
        view.ExportProDocRequested += () => ShowExport(view);
        view.NodeDoubleClicked += node => ShowInspect(view, node);
        view.ShowStatus("Apri un file ANLZ o ANLS.", false);

        var palette = new PaletteSet(PaletteSetName, PaletteSetGuid);
        palette.Add(PaletteSetName, new ElementHost { Dock = System.Windows.Forms.DockStyle.Fill, Child = view });
        _view = view;
        _paletteSet = palette;
    }

    /// <summary>Carica un file .anls/.anlz come contenuto corrente.</summary>
    public MobileContent Load(string path)
    {
        var content = MobileFileLoader.Load(path);
        Close();
        Content = content;
        return content;
    }

    /// <summary>Esporta il contenuto corrente in un pacchetto ProDoc accanto al file.</summary>
    public ProDocBundleResult ExportProDoc()
    {
        if (Content == null) throw new InvalidOperationException("Nessun file aperto.");
        return ProDocBundleExporter.Export(Content);
    }

    /// <summary>Passa il modello del nodo alle ispezioni registrate.</summary>
    public void Inspect(object? model)
    {
        _inspections.Inspect(new MobileInspectionContext(model, Content));
    }

    /// <summary>Chiude il file corrente, ripulendo la cartella di lavoro dello ZIP.</summary>
    public void Close()
    {
        if (Content?.Archive != null)
        {
            try { Content.DeleteWorkFolder(); } catch (IOException) { }
        }
        Content = null;
    }

    private void ShowLoad(MobileView view, string path)
    {
        try { view.ShowContent(Load(path)); }
        catch (System.Exception e) when (e is AnlsFormatException or IOException or UnauthorizedAccessException)
        {
            view.ShowError(e.Message);
        }
    }

    private void ShowExport(MobileView view)
    {
        try
        {
            var result = ExportProDoc();
            view.ShowStatus("Pacchetto ProDoc: " + result.OutputPath, false);
        }
        catch (System.Exception e) when (e is AnlsFormatException or IOException or InvalidOperationException)
        {
            view.ShowStatus(e.Message, true);
        }
    }

    private void ShowInspect(MobileView view, MobileNode node)
    {
        try { Inspect(node.Payload); }
        catch (System.Exception e) when (e is IOException or AnlsFormatException)
        {
            view.ShowStatus(e.Message, true);
        }
    }

    private static void WriteMessage(string message)
        => Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage(message);

    public void Dispose()
    {
        Close();
        _paletteSet?.Dispose();
        _paletteSet = null;
        _view = null;
    }
}
