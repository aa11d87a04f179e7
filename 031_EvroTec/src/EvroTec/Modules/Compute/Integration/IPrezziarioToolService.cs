using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace EvroTec.Modules.Compute.Integration;

/// <summary>
/// Motore prezziario (tool standalone) visto dall'Integration Layer, nel formato neutro
/// <see cref="PrezziarioTreeNode"/>.
/// </summary>
public interface IPrezziarioToolService
{
    event EventHandler<SelectionCommittedEventArgs>? SelectionCommitted;

    string ActivePricelistName { get; }
    string ActivePricelistYear { get; }

    Task<IReadOnlyList<PrezziarioTreeNode>> GetFlatListAsync(CancellationToken ct = default);
    Task<PrezziarioTreeNode?> FindByCodeAsync(string code, CancellationToken ct = default);
}
