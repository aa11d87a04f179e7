namespace EvroTec.Core.BIM.View
{
    /// <summary>Modo di vista BIM corrente.</summary>
    public enum BimViewMode
    {
        View2D,
        View3D
    }
}
