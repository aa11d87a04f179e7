namespace BrireLix.Core.Model;

/// <summary>
/// Base astratta di tutti i nodi del documento semantico.
/// </summary>
public abstract class Node { }
