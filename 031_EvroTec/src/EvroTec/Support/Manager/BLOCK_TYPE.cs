namespace EvroTec.Support.Manager
{
    /// <summary>Tipo di blocco ricavato dal prefisso del nome (vedi AnParserBlockMngr.GetBLOCK_TYPE).</summary>
    public enum BLOCK_TYPE
    {
        UNKNOWN,
        BLOCK,
        BIM_BLOCK,
        TERRAIN_FEATURE,
        _2D_BLOCK
    }
}
