using System;
using IxriVo.UI;
using Autodesk.AutoCAD.ApplicationServices;

namespace IxriVo.Render;

/// <summary>
/// The WPF viewport, kept out of RenderManager so that it loads where the WPF assemblies can't be loaded.
/// </summary>
internal static class RenderViewport
{
    public static MeshViewport3D? Active;
}

/// <summary>
/// Manages rendering state and viewport coordination.
/// Zero-transaction: no Database access, no Entity access.
/// </summary>
public sealed class RenderManager : IDisposable
{
    /// <summary>
    /// The viewport is optional; every call below does nothing while it is null.
    /// </summary>
    public MeshViewport3D? ActiveViewport { get => RenderViewport.Active; set => RenderViewport.Active = value; }

    public void Initialize(Core.TriangleMesh mesh)
    {
        ActiveViewport?.SetMesh(mesh);
    }

    public void UpdateClipPlanes(Section.SectionDefinition section)
    {
        ActiveViewport?.ShowSection(section);
    }

    public void OnDocumentSwitch(Document doc)
    {
        if (doc == null) return;
        var mesh = Plugin.Instance.SectionManager.GetMesh(doc);
        if (mesh != null)
        {
            Initialize(mesh);
        }
    }

    public void Dispose() { }
}
