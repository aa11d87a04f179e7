using System;
using System.Threading;

namespace EvroTec.AcustiQ.Kernel;

/// <summary>
/// Callback e segnali di cancellazione con cui un host gestisce il calcolo: progresso su lunga
/// durata, avvisi diagnostici e annullamento.
/// </summary>
public sealed class AcusticSolverHost
{
    /// <summary>
    /// Defaults are no-op delegates, so callers can invoke them without null checks when an init
    /// value is not given.
    /// </summary>
    public Action<string> Log { get; init; } = _ => { };
    public Action<double, string> ReportProgress { get; init; } = (_, _) => { };
    /// <summary>
    /// CancellationToken.None can never be cancelled, so the default host never stops a
    /// calculation.
    /// </summary>
    public CancellationToken Cancellation { get; init; } = CancellationToken.None;

    /// <summary>Host senza progress/log/cancellazione attiva.</summary>
    public static readonly AcusticSolverHost Null = new();
}
