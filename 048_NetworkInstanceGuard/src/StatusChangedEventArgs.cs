namespace NetworkInstanceGuard;

/// <summary>Event args carrying old and new status.</summary>
public sealed class StatusChangedEventArgs : EventArgs
{
    /// <summary>
    /// Both must be set by initializer; null! only silences nullability warnings.
    /// </summary>
    public NetworkStatusSnapshot Previous { get; init; } = null!;
    public NetworkStatusSnapshot Current  { get; init; } = null!;
}
