namespace EvroTec.Core.BIM.Commands
{
    /// <summary>Come il blocco di stampa risolve colori, tipi di linea e spessori.</summary>
    public enum PlotColorMode
    {
        Resolved,
        ByBlock,
        Preserve
    }

    /// <summary>Come si ottengono i layer di stampa: suffisso fisso o mappa per layer.</summary>
    public enum PlotOutputMode
    {
        Suffix,
        Mapped
    }

    /// <summary>Esito di RECT_ROWS.</summary>
    public enum RectRowStatus
    {
        Ok,
        InvalidParams,
        InvalidRectangle,
        DoesNotFit,
        Error
    }

    /// <summary>Esito di un rect-block.</summary>
    public enum RectBlockStatus
    {
        Ok,
        InvalidParams,
        InvalidRectangle,
        Error
    }

    /// <summary>Esito di RECT_BLOCK_SPL.</summary>
    public enum RectBlockSplStatus
    {
        Ok,
        InvalidParams,
        InvalidRectangle,
        InvalidName,
        BlockNotReusable,
        Error
    }

    /// <summary>Esito di CURCOUNTER/TEXT_COUNTER.</summary>
    public enum CounterStatus
    {
        Ok,
        InvalidEntity,
        Error
    }

    /// <summary>Cosa produce BIM_EXPLODE.</summary>
    public enum BimExplodeMode
    {
        Plan2D,
        View2D,
        Model3D,
        Both
    }
}
