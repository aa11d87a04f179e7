namespace EvroTec.BlockSync;

/// <summary>Un blocco del disegno con i riferimenti che lo puntano.</summary>
/// <remarks>
/// Un solo record anche per Model e Layout: sono entrambi <c>BlockTableRecord</c>, l'istanziazione
/// cambia solo la chiave del gruppo.
/// </remarks>
public sealed class BlockNode
{
    /// <summary>Nome del blocco (nome reale, mai l'handle; per i layout è il nome del layout).</summary>
    public required string Name { get; init; }

    /// <summary>Vero per un layout (spazio carta), falso per una definizione di blocco del Model.</summary>
    public bool IsLayout { get; init; }

    /// <summary>Vero se anonimo (<c>*</c>): dimensioni, hatch, quote — di norma non si paragonano.</summary>
    public bool IsAnonymous { get; init; }

    /// <summary>Vero se risolto da Xref.</summary>
    public bool IsXref { get; init; }

    /// <summary>Percorso dell'Xref quando <see cref="IsXref"/> è vero.</summary>
    public string XrefPath { get; init; }

    /// <summary>Riferimenti che puntano al blocco.</summary>
    public System.Collections.Generic.List<BlockRefInfo> Refs { get; } = [];

    /// <summary>Numero di entità contenute nel blocco (0 = blocco vuoto).</summary>
    public int EntityCount { get; set; }
}
