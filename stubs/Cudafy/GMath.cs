// Stand-in for Cudafy's GMath: single-precision maths for kernels, computed with System.Math.
using System;

namespace Cudafy
{
    public static class GMath
    {
        public static float Abs(float x) { return Math.Abs(x); }
        public static float Acos(float x) { return (float)Math.Acos(x); }
        public static float Asin(float x) { return (float)Math.Asin(x); }
        public static float Atan(float x) { return (float)Math.Atan(x); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Ceiling(float x) { return (float)Math.Ceiling(x); }
        public static float Cos(float x) { return (float)Math.Cos(x); }
        public static float Floor(float x) { return (float)Math.Floor(x); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Pow(float x, float y) { return (float)Math.Pow(x, y); }
        public static float Round(float x) { return (float)Math.Round(x); }
        public static float Sin(float x) { return (float)Math.Sin(x); }
        public static float Sqrt(float x) { return (float)Math.Sqrt(x); }
        public static float Tan(float x) { return (float)Math.Tan(x); }
        public static float Truncate(float x) { return (float)Math.Truncate(x); }
    }
}
