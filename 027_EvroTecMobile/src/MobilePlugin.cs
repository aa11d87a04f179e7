using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Mobile.Inspections;
using EvroTec.Mobile.UI;

namespace EvroTec.Mobile;

/// <summary>
/// Entry point del modulo Mobile: crea l'host della palette (aperta con PRO_MOBILE) e registra
/// le ispezioni degli allegati.
/// </summary>
public sealed class MobilePlugin : IExtensionApplication
{
    private static MobilePlugin? _instance;

    public static MobilePlugin Instance => _instance ?? throw new InvalidOperationException("MobilePlugin not initialized.");

    public MobileHost? MobileHost { get; private set; }

    public MobileInspectionRegistry Inspections { get; } = new();

    public void Initialize()
    {
        _instance = this;
        // Un .ply allegato viene estratto e il percorso riportato nella riga di comando.
        PlyInspection.Register(Inspections, path =>
            Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\nPLY estratto: " + path));
        MobileHost = new MobileHost(Inspections);
    }

    public void Terminate()
    {
        MobileHost?.Dispose();
        MobileHost = null;
        _instance = null;
    }
}
