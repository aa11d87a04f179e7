namespace CalneDor.Controls.Mvvm
{
    /// <summary>
    /// Messages of the MVVM helpers (read as <c>Strings.X</c>; CalneDor.Core.Strings has no such entries).
    /// </summary>
    internal static class Strings
    {
        internal const string IocNoPublicConstructor = "The type {0} has no public constructor and no type is registered for it.";
    }
}
