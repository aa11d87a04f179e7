/*
 * Double-precision counterpart of the float color: three channels nominally in 0..1, plus a
 * ColorSpace from the base Color. Static helpers act on colors passed in, while the instance Clamp
 * and MultiplyWith copy or allocate a target before calling them, leaving the receiver untouched.
 * Conversions round when scaling down to the integer types. ToColorSpace delegates the math to a
 * ColorSpaceTransform delegate, and XML values are written and read as three doubles in matching
 * order.
 */
using System;
using System.Linq;
using MathNet.Numerics;
using CalneDor.Core;


namespace CalneDor.Base.ColorManagement
{
    /// <summary>
    /// 64-bit floating-point color
    /// </summary>
    public sealed class Color64 : Color
    {
        // members

        public const double MinValue = 0.0;

        public const double MaxValue = 1.0;

        /// <summary>
        /// Bound tolerance used only by IsSaturated; a channel within 1E-6 of 0 or 1 counts as at
        /// the edge.
        /// </summary>
        private const double Eps = 1E-6;

        /// <summary>
        /// Value coordinate
        /// </summary>
        public double Channel1;

        /// <summary>
        /// Value coordinate
        /// </summary>
        public double Channel2;

        /// <summary>
        /// Value coordinate
        /// </summary>
        public double Channel3;


        // overriden

        public override BitDepth BitDepth
        {
            get { return BitDepth.Bpp64; }
        }


        public override bool IsSaturated
        {
            // Any one channel at or past an edge is enough, so (0.3, 0.0000005, 0.8) is saturated.
            get { return Channel1 <= Eps || Channel1 >= MaxValue - Eps || Channel2 <= Eps || Channel2 >= MaxValue - Eps || Channel3 <= Eps || Channel3 >= MaxValue - Eps; }
        }


        public override bool IsZero
        {
            get { return Channel1 == 0.0 && Channel2 == 0.0 && Channel3 == 0.0; }
        }


        public override bool AlmostZero
        {
            get { return Channel1.AlmostEqual(0.0) && Channel2.AlmostEqual(0.0) && Channel3.AlmostEqual(0.0); }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public Color64(ColorSpace colorSpace = ColorSpace.Undefined)
            : base(colorSpace)
        {
            // empty
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public Color64(double value, ColorSpace colorSpace = ColorSpace.Undefined)
            : this(value, value, value, colorSpace)
        {
            // empty
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public Color64(double v1, double v2, double v3, ColorSpace colorSpace = ColorSpace.Undefined)
                : base (colorSpace)
        {
            Channel1 = v1;
            Channel2 = v2;
            Channel3 = v3;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public Color64(Color64 color)
                : base (color.ColorSpace)
        {
            Channel1 = color.Channel1;
            Channel2 = color.Channel2;
            Channel3 = color.Channel3;
        }


        public static void Clamp(Color64 color)
        {
            // Clamps each channel of the given object in place to 0..1; for example, 1.2 becomes 1
            // and -0.01 becomes 0.
            color.Channel1 = System.Math.Min(System.Math.Max(color.Channel1, MinValue), MaxValue);
            color.Channel2 = System.Math.Min(System.Math.Max(color.Channel2, MinValue), MaxValue);
            color.Channel3 = System.Math.Min(System.Math.Max(color.Channel3, MinValue), MaxValue);
        }


        public static double GetDistance(Color64 colorA, Color64 colorB)
        {
            var v1 = colorA.Channel1 - colorB.Channel1;
            var v2 = colorA.Channel2 - colorB.Channel2;
            var v3 = colorA.Channel3 - colorB.Channel3;

            // Euclidean distance in channel units; for example, (0,0,0) to (0.3,0.4,0) is 0.5.
            // ColorSpace plays no part.
            return System.Math.Sqrt(v1 * v1 + v2 * v2 + v3 * v3);
        }


        public static void Multiply(Color64 sourceColor, ColorMatrix matrix, ref Color64 targetColor)
        {
            // Row vector times matrix: target channel j is the sum over i of source channel i
            // times Mij, with no clamping, so results can leave 0..1.
            targetColor.Channel1 = sourceColor.Channel1 * matrix.M11 + sourceColor.Channel2 * matrix.M21 + sourceColor.Channel3 * matrix.M31;
            targetColor.Channel2 = sourceColor.Channel1 * matrix.M12 + sourceColor.Channel2 * matrix.M22 + sourceColor.Channel3 * matrix.M32;
            targetColor.Channel3 = sourceColor.Channel1 * matrix.M13 + sourceColor.Channel2 * matrix.M23 + sourceColor.Channel3 * matrix.M33;
        }


        public static void Rotate(ref double value)
        {
            if (value < 0.0)
            {
                // Negative inputs lose their integer part but keep their sign, so -2.4 becomes
                // -0.4; inputs above 1 keep the fractional part, so 3.25 becomes 0.25; values in
                // 0..1, including exactly 1, pass through.
                value = value - System.Math.Ceiling(value);
            }
            else if (value > 1.0)
            {
                value = value - System.Math.Floor(value);
            }
        }


        #region implementation of IColor

        /// <summary>
        /// Returns TRUE if object is almost the same as other color (with given precision)
        /// </summary>
        public bool AlmostEqual(Color color)
        {
            // The other color is first converted to Color64, so an 8-bit channel of 255 compares
            // as exactly 1.0.
            return AlmostEqual(color.ToColor64());
        }


        /// <summary>
        /// Returns TRUE if objects are quite same
        /// </summary>
        public bool AlmostEqual(Color64 color)
        {
            return Channel1.AlmostEqual(color.Channel1) && Channel2.AlmostEqual(color.Channel2) && Channel3.AlmostEqual(color.Channel3);
        }


        /// <summary>
        /// Copies this object to other color
        /// </summary>
        public void CopyTo(Color64 targetColor)
        {
            targetColor.Channel1 = Channel1;
            targetColor.Channel2 = Channel2;
            targetColor.Channel3 = Channel3;
        }


        public Color64 MultiplyWith(ColorMatrix matrix)
        {
            var targetColor = new Color64();
            // Writing into a new object matters because Multiply overwrites Channel1 before the
            // source's Channel1 is read again for the other two rows.
            Multiply(this, matrix, ref targetColor);

            return targetColor;
        }


        public override Color Clamp()
        {
            // Copies first, so clamping changes only the returned color.
            var clonnedColor = new Color64(this);
            Clamp(clonnedColor);

            return clonnedColor;
        }


        public override bool Equals(Color other)
        {
            var color = other as Color64;

            // Exact channel equality against a Color64 only; other bit depths and differing
            // ColorSpace values are not considered.
            return color != null && (Channel1 == color.Channel1 && Channel2 == color.Channel2 && Channel3 == color.Channel3);
        }


        public override int GetHashCode()
        {
            // XOR keeps equal colors on equal hashes, but colors whose channels are swapped
            // collide.
            return Channel1.GetHashCode() ^ Channel2.GetHashCode() ^ Channel3.GetHashCode();
        }


        public override Color8 ToColor8()
        {
            // Rounds to nearest after scaling, so 0.5 gives 128: 127.5 goes to the even neighbour
            // under Math.Round's default rule, where the float type's truncation gives 127.
            return new Color8((short)(byte)System.Math.Round((Channel1 * 255.0)),
                              (short)(byte)System.Math.Round((Channel2 * 255.0)),
                              (short)(byte)System.Math.Round((Channel3 * 255.0)));
        }


        public override Color16 ToColor16()
        {
            // Same rounding at 16 bits: 0.5 scales to 32767.5, which Math.Round takes to the even
            // 32768.
            return new Color16((int)(ushort)System.Math.Round((Channel1 * 65535.0)),
                               (int)(ushort)System.Math.Round((Channel2 * 65535.0)),
                               (int)(ushort)System.Math.Round((Channel3 * 65535.0)));
        }


        public override Color32 ToColor32()
        {
            // Narrows each channel to float; no ColorSpace is passed, so the result's space is
            // Undefined.
            return new Color32((float)Channel1, (float)Channel2, (float)Channel3);
        }


        public override Color64 ToColor64()
        {
            return new Color64(this);
        }


        /// <summary>
        /// Returns array of component values, by actual value of ColorSpace property
        /// </summary>
        public double[] ToArray()
        {
            var array = new[] { Channel1, Channel2, Channel3 };

            if (ColorSpace != ColorSpace.Undefined)
            {
                // Trims trailing channels the color space does not use; a one-component space
                // returns only Channel1, and Undefined returns all three.
                var components = (int)ColorSpaceTransform.GetColorComponents(ColorSpace);

                if (components < array.Length)
                {
                    array = array.Take(components).ToArray();
                }
            }

            return array;
        }


        /// <summary>
        /// Returns new object transformed into specified ColorSpace.
        /// </summary>
        public Color64 ToColorSpace(ColorSpace targetColorSpace)
        {
            Checks.CheckTrue(ColorSpaceTransform.IsContextColorSpace(targetColorSpace));

            if (ColorSpace == targetColorSpace)
            {
                // A request for the same space is met with a clone, so the result never aliases
                // this object.
                return (Color64)Clone();
            }

            var newColor = new Color64(targetColorSpace);
            // The transform delegate takes this color as input and writes into newColor, which
            // already has the target space.
            var transformAction = ColorSpaceTransform.CreateTransform64(ColorSpace, targetColorSpace);

            transformAction(this, newColor);

            return newColor;
        }

        #endregion


        protected override void FromXmlValues(string strV1, string strV2, string strV3)
        {
            // Mirrors ToXmlValues channel for channel, parsing each string as a double.
            Channel1 = XmlConversions.ToDouble(strV1);
            Channel2 = XmlConversions.ToDouble(strV2);
            Channel3 = XmlConversions.ToDouble(strV3);
        }


        protected override void ToXmlValues(out string strV1, out string strV2, out string strV3)
        {
            strV1 = XmlConversions.ToXmlString(Channel1);
            strV2 = XmlConversions.ToXmlString(Channel2);
            strV3 = XmlConversions.ToXmlString(Channel3);
        }


        #region overriden IPropertyXmlAccessible members

        public override object Clone()
        {
            return new Color64(this);
        }

        #endregion
    }
}
