namespace BrireLix.Core.State;

/// <summary>
/// Scope IDisposable per un blocco logico del documento (riga tabella, corpo lista, intestazione).
/// Esegue la callback di ripristino al primo dispose.
/// </summary>
public sealed class StateScope : IDisposable
{
    private readonly Action _onDispose;
    private bool _disposed;

    internal StateScope(Action onDispose) => _onDispose = onDispose;

    /// <summary>Ripristina lo stato precedente impilato da questo scope.</summary>
    public void Dispose()
    {
        // A second Dispose does nothing, so the restore callback runs at most once even in nested
        // or repeated using blocks.
        if (_disposed) return;
        _disposed = true;
        _onDispose();
    }
}
