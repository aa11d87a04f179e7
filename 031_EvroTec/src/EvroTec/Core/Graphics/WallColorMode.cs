namespace EvroTec.Core.Graphics
{
    /// <summary>Colore con cui l'overrule disegna i muri: quello del layer o quello dello stile.</summary>
    public enum WallColorMode
    {
        ByLayer,
        ByStyle
    }
}
