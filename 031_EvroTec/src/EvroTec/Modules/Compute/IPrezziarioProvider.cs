using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace EvroTec.Modules.Compute;

/// <summary>
/// Sorgente delle voci di prezziario registrata in <see cref="PrezziarioManager"/>.
/// </summary>
public interface IPrezziarioProvider
{
    Task<IReadOnlyList<PrezziarioItem>> GetItemsAsync(CancellationToken ct = default);
    Task<PrezziarioItem?> FindByCodeAsync(string code, CancellationToken ct = default);
}
