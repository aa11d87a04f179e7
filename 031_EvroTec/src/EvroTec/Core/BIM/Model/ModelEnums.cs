namespace EvroTec.Core.BIM.Model
{
    /// <summary>Tipo di loft tra le sezioni (pilastri e coperture).</summary>
    public enum LoftType
    {
        Ruled,
        Smooth
    }

    /// <summary>Lato della rampa su cui stanno i muri/parapetti.</summary>
    public enum RampSide
    {
        Axis,
        Left,
        Right,
        Both
    }

    /// <summary>Forma della sezione di una colonna.</summary>
    public enum ColumnShape
    {
        Rectangular,
        Circular
    }

    /// <summary>Origine di un pilastro.</summary>
    public enum PillarSource
    {
        Block,
        Section
    }
}
