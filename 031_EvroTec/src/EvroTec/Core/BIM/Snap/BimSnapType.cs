namespace EvroTec.Core.BIM.Snap
{
    /// <summary>Tipo di aggancio trovato sui muri.</summary>
    public enum BimSnapType
    {
        None,
        EndpointL,
        CoreTStart,
        CoreT
    }
}
