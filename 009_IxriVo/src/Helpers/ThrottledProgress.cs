/*
 * Forwards progress reports to a handler but drops any that arrive sooner than the minimum
 * interval after the last forwarded report.
 */
using System;

namespace IxriVo.Helpers;

/// <summary>
/// Throttled progress reporter — fires at most every N ms.
/// </summary>
public sealed class ThrottledProgress<T> : IProgress<T>
{
    private readonly Action<T> _handler;
    private readonly int _minIntervalMs;
    /// <summary>
    /// MinValue lets the first report through.
    /// </summary>
    private DateTime _lastReport = DateTime.MinValue;

    public ThrottledProgress(Action<T> handler, int minIntervalMs = 100)
    {
        _handler = handler;
        _minIntervalMs = minIntervalMs;
    }

    public void Report(T value)
    {
        var now = DateTime.UtcNow;
        // A dropped value is not kept for later; only reports that pass this check reach the
        // handler.
        if ((now - _lastReport).TotalMilliseconds < _minIntervalMs) return;
        _lastReport = now;
        _handler(value);
    }
}
