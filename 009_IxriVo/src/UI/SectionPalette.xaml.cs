/*
 * Code-behind for the WPF palette control, plus a view model that wraps one SectionDefinition for
 * binding. The control exposes its 3D viewer and registers it as the render manager's active
 * viewport. It also loads meshes: it opens a file dialog in the folder remembered in the drawing,
 * saves the chosen folder back, has the section manager load the mesh asynchronously for the
 * active document, and shows the result in the viewer. SectionViewModel reads and writes straight
 * through to its source and raises PropertyChanged from each setter so that bound controls
 * refresh.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using IxriVo.Core;
using IxriVo.Persistence;
using IxriVo.Section;
using IxriVo.Tools;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DocLock =
    Autodesk.AutoCAD.ApplicationServices.DocumentLockMode;

namespace IxriVo.UI;

public partial class SectionPalette : UserControl
{
    /// <summary>
    /// Resolved from the plugin singleton on each access, so the control keeps no manager reference
    /// of its own.
    /// </summary>
    private SectionManager Mgr => Plugin.Instance.SectionManager;

    public MeshViewport3D Viewer => MeshViewer;

    public SectionPalette()
    {
        InitializeComponent();
        // Loaded can fire each time the control re-enters a visual tree, so the viewport is
        // registered again whenever that happens.
        Loaded += (_, _) =>
        {
            Plugin.Instance.RenderManager.ActiveViewport = MeshViewer;
        };
    }

    /// <summary>
    /// async void fits an event handler. Failures from the awaited load are caught below and shown
    /// in the viewer's status line rather than escaping.
    /// </summary>
    private async void OnLoadObj(object sender, RoutedEventArgs e)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        if (doc is null) return;
        var db = doc.Database;
        var ed = doc.Editor;

        // ── Percorso ultimo caricamento ──
        string lastPath = NodDictionary.LoadPath(db);

        var dlg = new OpenFileDialog
        {
            Filter =
                "All 3D Meshes|*.obj;*.fbx;*.gltf;*.glb;*.dae;*.ply;*.stl;*.3ds;*.blend;*.ifc;*.x|" +
                "OBJ (*.obj)|*.obj|FBX (*.fbx)|*.fbx|" +
                "glTF (*.gltf;*.glb)|*.gltf;*.glb|" +
                "Collada (*.dae)|*.dae|PLY (*.ply)|*.ply|" +
                "STL (*.stl)|*.stl|3DS (*.3ds)|*.3ds|" +
                "Blender (*.blend)|*.blend|IFC (*.ifc)|*.ifc|" +
                "All Files (*.*)|*.*",
            Title = "Carica Mesh 3D"
        };

        // The stored value may be a folder or a file: a folder is used as is, a file contributes
        // its directory, and a path missing from disk leaves the dialog's default.
        if (!string.IsNullOrEmpty(lastPath) && Directory.Exists(lastPath))
            dlg.InitialDirectory = lastPath;
        else if (!string.IsNullOrEmpty(lastPath) && File.Exists(lastPath))
            dlg.InitialDirectory = Path.GetDirectoryName(lastPath);

        if (dlg.ShowDialog() != true) return;

        try
        {
            // Progress arrives as a 0 to 1 fraction, so 0.42 is shown as 'Caricamento... 42%';
            // Dispatcher.Invoke runs each update on the control's thread.
            var progress = new Progress<float>(p =>
                Dispatcher.Invoke(() =>
                    MeshViewer.SetStatus($"Caricamento... {p * 100:F0}%")));

            // Writing to the drawing from a palette needs a document lock. It is held only for the
            // save and released before the long load, and the folder stays saved even if loading
            // then fails.
            using (doc.LockDocument())
            {
                NodDictionary.SavePath(db, Path.GetDirectoryName(dlg.FileName)!);
            }

            await Mgr.LoadMeshAsync(doc, dlg.FileName, progress);
            // The mesh is fetched back per document; a null result leaves the viewer as it was.
            var mesh = Mgr.GetMesh(doc);
            if (mesh != null)
            {
                MeshViewer.SetMesh(mesh);
                MeshViewer.SetStatus(
                    $"Mesh caricata: {mesh.TriangleCount:N0} triangoli");
            }
        }
        catch (Exception ex)
        {
            MeshViewer.SetStatus($"Errore: {ex.Message}");
        }
    }

}

// ══════════════════════════════════════════════════════════════════════════
// ── VIEW MODELS ──────────────────────────────────────────────────────────
// ══════════════════════════════════════════════════════════════════════════
public sealed class SectionViewModel : INotifyPropertyChanged
{
    private readonly SectionDefinition _source;

    public SectionViewModel(SectionDefinition source) => _source = source;

    public Guid Id => _source.Id;

    public string Name
    {
        get => _source.Name;
        set { _source.Name = value; OnPropertyChanged(nameof(Name)); }
    }

    /// <summary>
    /// Any mode other than the enum's default value is labelled BOX, and the default is labelled
    /// PLANE.
    /// </summary>
    public string ModeText => _source.Mode != default ? "BOX" : "PLANE";

    public bool ShowBoxParams => _source.Mode == SectionMode.Box;

    public bool IsActive
    {
        get => _source.IsActive;
        set
        {
            _source.IsActive = value;
            OnPropertyChanged(nameof(IsActive));
            // ActiveColor is derived from IsActive, so the one setter raises both names and the
            // bound colour follows the flag.
            OnPropertyChanged(nameof(ActiveColor));
        }
    }

    public bool IsVisible
    {
        get => _source.IsVisible;
        set { _source.IsVisible = value; OnPropertyChanged(nameof(IsVisible)); }
    }

    public bool IsLocked
    {
        get => _source.IsLocked;
        set { _source.IsLocked = value; OnPropertyChanged(nameof(IsLocked)); }
    }

    public float ExtentX
    {
        get => _source.ExtentX;
        set { _source.ExtentX = value; OnPropertyChanged(nameof(ExtentX)); }
    }

    public float ExtentY
    {
        get => _source.ExtentY;
        set { _source.ExtentY = value; OnPropertyChanged(nameof(ExtentY)); }
    }

    public float ExtentZ
    {
        get => _source.ExtentZ;
        set { _source.ExtentZ = value; OnPropertyChanged(nameof(ExtentZ)); }
    }

    public string Layer
    {
        get => _source.Layer;
        set { _source.Layer = value; OnPropertyChanged(nameof(Layer)); }
    }

    public string HatchPattern
    {
        get => _source.HatchPattern;
        set { _source.HatchPattern = value; OnPropertyChanged(nameof(HatchPattern)); }
    }

    public double HatchScale
    {
        get => _source.HatchScale;
        set { _source.HatchScale = value; OnPropertyChanged(nameof(HatchScale)); }
    }

    /// <summary>
    /// A new brush is built on each read: RGB 0,200,83 when active and 100,100,100 otherwise.
    /// </summary>
    public System.Windows.Media.Brush ActiveColor =>
        _source.IsActive
            ? new System.Windows.Media.SolidColorBrush(
                System.Windows.Media.Color.FromRgb(0, 200, 83))
            : new System.Windows.Media.SolidColorBrush(
                System.Windows.Media.Color.FromRgb(100, 100, 100));

    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// CallerMemberName would fill in the name when it is omitted, but every setter here passes
    /// nameof explicitly.
    /// </summary>
    private void OnPropertyChanged([CallerMemberName] string? name = null) =>
        PropertyChanged?.Invoke(this,
            new PropertyChangedEventArgs(name));
}
