namespace EvroTec.Modules.MirrorAxis
{
    /// <summary>MIRROR_AXIS: crea copie speculari o sostituisce gli originali.</summary>
    public enum MirrorAxisMode
    {
        Copy,
        Replace
    }
}
