namespace CalneDor.Base.ColorManagement
{
    /// <summary>
    /// The sample conversions of <see cref="Color"/> (GetValue8, GetValue16, GetValue32 and
    /// GetValue64), called on the sample value itself.
    /// </summary>
    public static class ColorValueExtensions
    {
        public static byte GetValue8(this double value)
        {
            return Color.GetValue8(value);
        }

        public static ushort GetValue16(this double value)
        {
            return Color.GetValue16(value);
        }

        public static float GetValue32(this double value)
        {
            return Color.GetValue32(value);
        }

        public static double GetValue64(this byte value)
        {
            return Color.GetValue64(value);
        }

        public static double GetValue64(this ushort value)
        {
            return Color.GetValue64(value);
        }

        public static double GetValue64(this float value)
        {
            return Color.GetValue64(value);
        }
    }
}
