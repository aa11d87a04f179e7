namespace BrireLix.Core.Model;

/// <summary>
/// Nodo a blocco generico del documento semantico (paragrafo, tabella, immagine block).
/// Base di tutti i nodi di primo livello nel corpo.
/// </summary>
public abstract class BlockNode : Node { }
