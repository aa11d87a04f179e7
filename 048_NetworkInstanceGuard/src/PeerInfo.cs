/*
 * Holds what is known about one remote instance. LastSeen is the only settable property, so it can
 * be refreshed as messages arrive, and IsExpired compares it with the current UTC time.
 */
namespace NetworkInstanceGuard;

/// <summary>
/// Information about a known peer instance.
/// </summary>
internal sealed class PeerInfo
{
    public Guid    InstanceId { get; init; }
    public long    StartedAt  { get; init; }
    public string  ModuleName { get; init; } = string.Empty;
    public string  MachineId  { get; init; } = string.Empty;
    public DateTimeOffset FirstSeen  { get; init; } = DateTimeOffset.UtcNow;
    public DateTimeOffset LastSeen   { get; set; }  = DateTimeOffset.UtcNow;

    /// <summary>
    /// The comparison is strict, so with a 10 s expiry a peer last seen exactly 10 s ago is not yet
    /// expired.
    /// </summary>
    public bool IsExpired(TimeSpan expiry) =>
        DateTimeOffset.UtcNow - LastSeen > expiry;
}
