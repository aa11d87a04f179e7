using System;
using IxriVo.UI;
using Autodesk.AutoCAD.ApplicationServices;

namespace IxriVo.Render;

/// <summary>
/// Manages rendering state and viewport coordination.
/// Zero-transaction: no Database access, no Entity access.
/// </summary>
public sealed class RenderManager : IDisposable
{
    /// <summary>
    /// The viewport is optional; every call below does nothing while it is null.
    /// </summary>
    public MeshViewport3D? ActiveViewport { get; set; }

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
            ActiveViewport?.SetMesh(mesh);
        }
    }

    public void Dispose() { }
}
