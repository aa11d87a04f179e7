namespace EvroTec.Core.BIM
{
    /// <summary>Come si ricava la quota Z lungo la curva ospite: piana o per raggi sulle superfici.</summary>
    public enum HostCurveZMode
    {
        Planar,
        RayCast
    }
}
