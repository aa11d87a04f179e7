using Autodesk.AutoCAD.ApplicationServices;
using EvroTec.Services;
using System.Windows.Forms;

namespace EvroTec.UI;

/// <summary>
/// Base dei pannelli della palette: un Form senza bordo ospitato in un PanelHostControl.
/// Aggancia l'evento DocumentChanged del contesto BIM e instrada i cambi di lingua.
/// </summary>
public abstract class BIMPanelBase : Form, IBIMPanel
{
    private IBIMContext? _bim;
    private PanelHostControl? _host;

    public abstract string PanelKey { get; }
    public abstract string Caption { get; }

    /// <summary>Il form stesso, reso figlio non top-level alla prima richiesta.</summary>
    public Control HostControl => _host ??= new PanelHostControl(this);

    /// <summary>Contesto BIM corrente del pannello.</summary>
    protected IBIMContext? Bim => _bim;

    public IBIMContext? BIMContext
    {
        get => _bim;
        set
        {
            if (_bim != null)
                _bim.DocumentChanged -= HandleDocumentChanged;
            _bim = value;
            if (_bim != null)
                _bim.DocumentChanged += HandleDocumentChanged;
        }
    }

    public virtual void Initialize() { }
    public virtual void UpdateUI() { }

    public void RefreshLocalization() => OnRefreshLocalization();

    protected virtual void OnRefreshLocalization() { }

    protected virtual void OnDocumentChanged(object sender, Document doc) { }

    private void HandleDocumentChanged(object? sender, Document doc)
    {
        if (IsDisposed) return;
        if (InvokeRequired)
        {
            BeginInvoke(new Action(() => OnDocumentChanged(sender!, doc)));
            return;
        }
        OnDocumentChanged(sender!, doc);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && _bim != null)
            _bim.DocumentChanged -= HandleDocumentChanged;
        base.Dispose(disposing);
    }
}
