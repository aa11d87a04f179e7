namespace EvroTec.Support.Manager
{
    public static class StringExtensions
    {
        /// <summary>True per stringa nulla o vuota.</summary>
        public static bool IsEmpty(this string? value) => string.IsNullOrEmpty(value);
    }
}
