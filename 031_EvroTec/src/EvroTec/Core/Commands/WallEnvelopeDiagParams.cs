using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Core.Commands
{
    /// <summary>Parametri di WALL_ENVELOPE_DIAG: muri selezionati e offset dell'inviluppo.</summary>
    public sealed class WallEnvelopeDiagParams
    {
        public IReadOnlyList<ObjectId> WallIds { get; set; } = global::System.Array.Empty<ObjectId>();

        public double Offset { get; set; }
    }
}
