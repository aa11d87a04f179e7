using System.Runtime.CompilerServices;

namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// Immutable value object carrying all user-selected parameters for the pillar
/// creation command.
/// </summary>
public sealed record PillarAddParams
{
    /// <summary>Base offset.</summary>
    public double BaseOffset { get; init; } = PillarCurrentStyle.BaseOffset;

    /// <summary>Top offset.</summary>
    public double TopOffset { get; init; } = PillarCurrentStyle.TopOffset;

    /// <summary>Name of the material to apply.</summary>
    public string MaterialName { get; init; } = PillarCurrentStyle.MaterialName;

    /// <summary>
    /// Creates a <see cref="PillarAddParams"/> from the last-used current style,
    /// suitable for pre-populating the dialog.
    /// </summary>
    public static PillarAddParams FromCurrentStyle()
    {
        // The initializers repeat the property defaults on purpose in effect: both read
        // PillarCurrentStyle at construction time, so the result reflects the style as it is now,
        // not when the type was loaded.
        return new PillarAddParams
        {
            BaseOffset = PillarCurrentStyle.BaseOffset,
            TopOffset = PillarCurrentStyle.TopOffset,
            MaterialName = PillarCurrentStyle.MaterialName
        };
    }

    /// <summary>
    /// Saves this params object as the last-used current style.
    /// </summary>
    internal void ApplyToCurrentStyle()
    {
        // Writes all three values in sequence with no lock; a concurrent FromCurrentStyle call
        // could see a mix of old and new values.
        PillarCurrentStyle.BaseOffset = BaseOffset;
        PillarCurrentStyle.TopOffset = TopOffset;
        PillarCurrentStyle.MaterialName = MaterialName;
    }
}
