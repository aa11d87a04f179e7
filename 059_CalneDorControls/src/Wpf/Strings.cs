namespace CalneDor.Controls.Wpf
{
    /// <summary>
    /// Messages of the WPF controls (read as <c>Strings.X</c>; CalneDor.Core.Strings has no such entries).
    /// </summary>
    internal static class Strings
    {
        internal const string ImageItemIsLocked = "The image item is locked.";
    }
}
