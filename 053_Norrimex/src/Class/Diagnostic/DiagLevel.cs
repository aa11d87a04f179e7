/*
 * Defines numeric severity levels for diagnostics and a fixed set of tag string constants.
 */
namespace Norrimex.Class.Diagnostic
{
    public enum DiagLevel
    {
        Trace = 0,
        Info = 1,
        Warn = 2,
        Error = 3,
        /// <summary>
        /// Off is 100, well above Error's 3, so it ranks above every other level in a numeric
        /// comparison.
        /// </summary>
        Off = 100
    }

    /// <summary>
    /// Each tag's string value equals its constant's name.
    /// </summary>
    public static class DiagTag
    {
        // Core
        public const string REPO = "REPO";
        public const string BLOCK = "BLOCK";
        public const string WALL3D = "WALL3D";
        public const string FAMILY = "FAMILY";
        public const string JIG = "JIG";
        public const string TOPO = "TOPO";
        public const string OVERRUL = "OVERRUL";
        public const string STYLE = "STYLE";
        public const string LEVEL = "LEVEL";
        public const string VANO = "VANO";
    }
}
