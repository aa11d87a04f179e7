namespace IxriVo;

/// <summary>
/// System.MathF (float math) is missing on .NET Framework 4.8: the members the plug-in uses, over
/// System.Math.
/// </summary>
internal static class MathF
{
    public const float PI = (float)Math.PI;

    public static float Cos(float x) => (float)Math.Cos(x);
    public static float Sin(float x) => (float)Math.Sin(x);
    public static float Asin(float x) => (float)Math.Asin(x);
    public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    public static float Abs(float x) => Math.Abs(x);
    public static int Sign(float x) => Math.Sign(x);
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
}
