/*
 * Keeps a panel attached to a shared BIM context. Assigning BIMContext moves the DocumentChanged
 * subscription from the old context to the new one. The handler re-posts itself onto the UI thread
 * when raised from another thread, and Dispose drops the subscription.
 */
using Autodesk.AutoCAD.ApplicationServices;
using EvroTec.Services;
using System.Windows.Forms;

namespace EvroTec.UI.Panels;

/// <summary>
/// Panel for editing BIM element properties (wall, slab, space, etc.).
/// </summary>
public partial class PropertiesPanel : UserControl, IHasBIMContext
{
    private IBIMContext? _bim;

    public IBIMContext? BIMContext
    {
        get => _bim;
        set
        {
            // Unsubscribing before subscribing means that assigning the same context twice still
            // leaves only one handler attached.
            if(_bim != null)
                _bim.DocumentChanged -= OnDocumentChanged;
            _bim = value;
            if (_bim != null)
                _bim.DocumentChanged += OnDocumentChanged;
        }
    }
    public PropertiesPanel()
    {
        InitializeComponent();
    }

    private void OnDocumentChanged(object? sender, Document doc)
    {
        if (InvokeRequired)
        {
            BeginInvoke(() => OnDocumentChanged(sender, doc));
            return;
        }
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && _bim != null)
            _bim.DocumentChanged -= OnDocumentChanged;
        base.Dispose(disposing);
    }
}
