namespace NetworkInstanceGuard;

/// <summary>
/// Strongly typed connectivity state reported to the business layer.
/// </summary>
public enum NetworkConnectivity
{
    /// <summary>Still discovering or insufficient data.</summary>
    Unknown,

    /// <summary>Our own instance is healthy and visible to peers.</summary>
    Online,

    /// <summary>Grace window – temporarily cut off; peers may still be reachable.</summary>
    OfflineGrace,

    /// <summary>No peers seen for an extended period – local-only.</summary>
    OfflineExpired
}

/// <summary>
/// Immutable point-in-time snapshot of the network guard state.
/// Business code reads this to decide whether it may proceed.
/// </summary>
public sealed record NetworkStatusSnapshot
{
    /// <summary>High-level connectivity classification.</summary>
    public NetworkConnectivity Connectivity { get; init; }

    /// <summary>Number of other instances currently considered alive.</summary>
    public int ActivePeerCount { get; init; }

    /// <summary>Total instances including self.</summary>
    public int TotalInstanceCount => ActivePeerCount + 1;

    /// <summary>Zero-based rank of this instance among all known instance IDs.</summary>
    public int SelfRank { get; init; }

    /// <summary>
    /// Whether the business layer is permitted to operate.
    /// </summary>
    public bool CanProceed { get; init; }

    /// <summary>Human-readable reason when <see cref="CanProceed"/> is false.</summary>
    public string? DenyReason { get; init; }

    /// <summary>UTC timestamp of this snapshot.</summary>
    public DateTimeOffset Timestamp { get; init; } = DateTimeOffset.UtcNow;
}
