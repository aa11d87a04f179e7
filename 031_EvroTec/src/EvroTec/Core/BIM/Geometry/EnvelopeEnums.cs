namespace EvroTec.Core.BIM.Geometry
{
    /// <summary>Modo con cui è stato ottenuto l'inviluppo.</summary>
    public enum EnvelopeMode
    {
        Union,
        ConvexHullFallback
    }

    /// <summary>Motivo per cui l'inviluppo è ricaduto sul fallback.</summary>
    public enum EnvelopeFallback
    {
        None,
        OpenChain,
        Disconnected,
        NoEnclosedArea,
        UnionFailed
    }
}
