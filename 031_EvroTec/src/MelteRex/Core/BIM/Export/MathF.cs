namespace MelteRex.Core.BIM.Export
{
    /// <summary>
    /// Funzioni matematiche in float usate dall'esportazione glTF (System.MathF non esiste su .NET Framework).
    /// </summary>
    internal static class MathF
    {
        public static float Abs(float x) => Math.Abs(x);
        public static float Cos(float x) => (float)Math.Cos(x);
        public static float Sqrt(float x) => (float)Math.Sqrt(x);
    }
}
