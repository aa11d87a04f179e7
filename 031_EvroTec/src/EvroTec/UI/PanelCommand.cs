/*
 * Bundles a label, an action to run, and an optional enablement check.
 */
using System;

namespace EvroTec.UI;

public sealed class PanelCommand
{
    public string Label { get; init; } = string.Empty;
    public Action Execute { get; init; } = () => { };
    public Func<bool>? CanExecute { get; init; }
}
