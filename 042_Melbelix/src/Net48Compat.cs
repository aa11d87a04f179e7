namespace Melbelix.SlamImport;

/// <summary>
/// The few .NET Core members this code calls that net48 lacks and the Polyfill package does not
/// supply: double.IsFinite, Array.Fill and the one-argument Array.Clear.
/// </summary>
static class Net48Compat
{
    extension(double)
    {
        public static bool IsFinite(double d) => !double.IsNaN(d) && !double.IsInfinity(d);
    }

    extension(Array)
    {
        public static void Fill<T>(T[] array, T value)
        {
            for (int i = 0; i < array.Length; i++) array[i] = value;
        }

        public static void Clear(Array array) => Array.Clear(array, 0, array.Length);
    }
}
