/*
 * Stores panel descriptors in registration order, with keys matched case-insensitively. Register
 * rejects duplicate keys, and Create runs the matching descriptor's factory, giving null for an
 * unknown key. StartupPanels keeps descriptors flagged LoadOnStartup and sorts them with a stable
 * OrderBy, so equal Order values keep registration order.
 */
namespace EvroTec.UI;

/// <summary>
/// Catalogo dei pannelli di 1.0.0.
/// </summary>
public sealed class PanelRegistry
{
    private readonly List<PanelDescriptor> _descriptors = [];

    public void Register(PanelDescriptor descriptor)
    {
        ArgumentNullException.ThrowIfNull(descriptor);

        // For example, "Main" is rejected once "MAIN" is registered.
        if (_descriptors.Any(d => string.Equals(d.Key, descriptor.Key, StringComparison.OrdinalIgnoreCase)))
            throw new ArgumentException(
                $"[PanelRegistry] Chiave duplicata: '{descriptor.Key}'.", nameof(descriptor));

        _descriptors.Add(descriptor);
    }

    public IBIMPanel? Create(string key)
        => _descriptors.FirstOrDefault(d =>
               string.Equals(d.Key, key, StringComparison.OrdinalIgnoreCase))?.Factory();

    public IEnumerable<PanelDescriptor> StartupPanels =>
        _descriptors.Where(d => d.LoadOnStartup).OrderBy(d => d.Order);

    public IReadOnlyList<PanelDescriptor> All => _descriptors.AsReadOnly();

    public bool Contains(string key)
        => _descriptors.Any(d => string.Equals(d.Key, key, StringComparison.OrdinalIgnoreCase));
}
