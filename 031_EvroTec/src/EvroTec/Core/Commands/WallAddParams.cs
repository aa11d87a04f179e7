/*
 * Carries the style name, wall height and justification offset used when adding a wall, and moves
 * them between instances and the static WallCurrentStyle settings. The property initializers and
 * FromCurrentStyle read those settings when an instance is created. ApplyToCurrentStyle writes an
 * instance's values back.
 */
namespace EvroTec.Core.Commands
{
    /// <summary>
    /// Parameters for adding a wall; copies the current wall drawing
    /// defaults at construct time.
    /// </summary>
    public sealed record WallAddParams
    {
        public string StyleName { get; init; } = WallCurrentStyle.StyleName;
        public double WallHeight { get; init; } = WallCurrentStyle.WallHeight;
        public double JustificationOffset { get; init; } = WallCurrentStyle.JustificationOffset;

        public static WallAddParams FromCurrentStyle() =>
            new()
            {
                StyleName = WallCurrentStyle.StyleName,
                WallHeight = WallCurrentStyle.WallHeight,
                JustificationOffset = WallCurrentStyle.JustificationOffset,
            };

        /// <summary>
        /// Overwrites the shared settings, so instances created afterwards start from these values.
        /// </summary>
        internal void ApplyToCurrentStyle()
        {
            WallCurrentStyle.StyleName = StyleName;
            WallCurrentStyle.WallHeight = WallHeight;
            WallCurrentStyle.JustificationOffset = JustificationOffset;
        }
    }
}
