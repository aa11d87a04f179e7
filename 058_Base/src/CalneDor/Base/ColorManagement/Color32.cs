/*
 * Holds a three-channel color as single-precision floats with a nominal range of 0 to 1, tagged
 * with a ColorSpace from the base Color. Static helpers (Clamp, Multiply, GetDistance, Rotate) act
 * on colors passed in. The instance Clamp and MultiplyWith copy or allocate a target and then call
 * the static form, so the receiver is left unchanged. Conversions scale the channels to the other
 * bit depths, and ToColorSpace hands the math to a delegate from ColorSpaceTransform.
 */
using System;
using System.Linq;
using MathNet.Numerics;
using CalneDor.Core;


namespace CalneDor.Base.ColorManagement
{
    /// <summary>
    /// 32-bit floating-point color
    /// </summary>
    public sealed class Color32 : Color
    {
        // members

        public const float MinValue = 0f;

        /// <summary>
        /// Upper bound of the nominal channel range, used by Clamp and as the top edge tested by
        /// IsSaturated.
        /// </summary>
        public const float MaxValue = 1f;

        /// <summary>
        /// Tolerance used only by IsSaturated, so a channel within a millionth of either bound
        /// already counts as at that bound.
        /// </summary>
        private const float Eps = 1E-6f;

        /// <summary>
        /// Value coordinate
        /// </summary>
        public float Channel1;

        /// <summary>
        /// Value coordinate
        /// </summary>
        public float Channel2;

        /// <summary>
        /// Value coordinate
        /// </summary>
        public float Channel3;


        // overriden

        public override BitDepth BitDepth
        {
            get { return BitDepth.Bpp32; }
        }


        public override bool IsSaturated
        {
            // True as soon as any single channel is at or beyond either bound within Eps; for
            // example, (0.5, 0.9999995, 0.5) is saturated because 0.9999995 is not below 1 - 1E-6.
            get { return Channel1 <= Eps || Channel1 >= MaxValue - Eps || Channel2 <= Eps || Channel2 >= MaxValue - Eps || Channel3 <= Eps || Channel3 >= MaxValue - Eps; }
        }


        public override bool IsZero
        {
            get { return Channel1 == 0.0f && Channel2 == 0.0f && Channel3 == 0.0f; }
        }


        public override bool AlmostZero
        {
            get { return Channel1.AlmostEqual(0.0f) && Channel2.AlmostEqual(0.0f) && Channel3.AlmostEqual(0.0f); }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public Color32(ColorSpace colorSpace = ColorSpace.Undefined)
            : base(colorSpace)
        {
            // empty
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public Color32(float value, ColorSpace colorSpace = ColorSpace.Undefined)
            : this(value, value, value, colorSpace)
        {
            // empty
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public Color32(float v1, float v2, float v3, ColorSpace colorSpace = ColorSpace.Undefined)
                : base (colorSpace)
        {
            Channel1 = v1;
            Channel2 = v2;
            Channel3 = v3;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public Color32(Color32 color)
            : base(color.ColorSpace)
        {
            Channel1 = color.Channel1;
            Channel2 = color.Channel2;
            Channel3 = color.Channel3;
        }


        /// <summary>
        /// Changes the given color in place, forcing each channel into MinValue..MaxValue; for
        /// example, (-0.2, 0.4, 1.3) becomes (0, 0.4, 1).
        /// </summary>
        public static void Clamp(Color32 color)
        {
            color.Channel1 = System.Math.Min(System.Math.Max(color.Channel1, MinValue), MaxValue);
            color.Channel2 = System.Math.Min(System.Math.Max(color.Channel2, MinValue), MaxValue);
            color.Channel3 = System.Math.Min(System.Math.Max(color.Channel3, MinValue), MaxValue);
        }


        /// <summary>
        /// Euclidean distance between the channel triples, so (0,0,0) and (1,1,1) are sqrt(3),
        /// about 1.732, apart; ColorSpace plays no part.
        /// </summary>
        public static double GetDistance(Color32 colorA, Color32 colorB)
        {
            double v1 = colorA.Channel1 - colorB.Channel1;
            double v2 = colorA.Channel2 - colorB.Channel2;
            double v3 = colorA.Channel3 - colorB.Channel3;

            return System.Math.Sqrt(v1 * v1 + v2 * v2 + v3 * v3);
        }


        /// <summary>
        /// Treats the source as a row vector times the matrix: target channel j is the sum over i
        /// of source channel i times Mij, narrowed to float and not clamped.
        /// </summary>
        public static void Multiply(Color32 sourceColor, ColorMatrix matrix, ref Color32 targetColor)
        {
            targetColor.Channel1 = (float)(sourceColor.Channel1 * matrix.M11 + sourceColor.Channel2 * matrix.M21 + sourceColor.Channel3 * matrix.M31);
            targetColor.Channel2 = (float)(sourceColor.Channel1 * matrix.M12 + sourceColor.Channel2 * matrix.M22 + sourceColor.Channel3 * matrix.M32);
            targetColor.Channel3 = (float)(sourceColor.Channel1 * matrix.M13 + sourceColor.Channel2 * matrix.M23 + sourceColor.Channel3 * matrix.M33);
        }


        public static void Rotate(ref float value)
        {
            if (value < 0.0f)
            {
                // Negative values keep their fractional part with its sign, so -1.25 becomes
                // -0.25; values above 1 keep their fractional part, so 1.75 becomes 0.75; values
                // in 0..1 are left as they are.
                value = (float)(value - System.Math.Ceiling(value));
            }
            else if (value > 1.0f)
            {
                value = (float)(value - System.Math.Floor(value));
            }
        }


        #region implementation of IColor

        /// <summary>
        /// Returns TRUE if object is almost the same as other color (with given precision)
        /// </summary>
        public bool AlmostEqual(Color color)
        {
            // The other color is converted to this type first, so an 8-bit channel of 128 is
            // compared as 128/255, about 0.502.
            return AlmostEqual(color.ToColor32());
        }


        /// <summary>
        /// Returns TRUE if objects are quite same
        /// </summary>
        public bool AlmostEqual(Color32 color)
        {
            return Channel1.AlmostEqual(color.Channel1) && Channel2.AlmostEqual(color.Channel2) && Channel3.AlmostEqual(color.Channel3);
        }


        public override Color Clamp()
        {
            // Works on a copy, so the caller's color stays as it was and only the returned object
            // is clamped.
            var clonnedColor = new Color32(this);
            Clamp(clonnedColor);

            return clonnedColor;
        }


        public override bool Equals(Color other)
        {
            var color = other as Color32;

            // Matches only another Color32 with exactly equal channels; ColorSpace is not
            // compared, and a Color64 or Color8 holding the same color never matches here.
            return color != null && (Channel1 == color.Channel1 && Channel2 == color.Channel2 && Channel3 == color.Channel3);
        }


        public override int GetHashCode()
        {
            // XOR keeps equal colors on equal hashes, though colors whose channels are only
            // swapped, such as (a, b, c) and (b, a, c), collide.
            return Channel1.GetHashCode() ^ Channel2.GetHashCode() ^ Channel3.GetHashCode();
        }


        public override Color8 ToColor8()
        {
            // Scales to 0..255 and truncates rather than rounds, so 0.5 becomes 127 (from 127.5)
            // and 1.0 becomes 255; the result's ColorSpace is left at Undefined.
            return new Color8((short)(byte)(Channel1 * 255f),
                              (short)(byte)(Channel2 * 255f),
                              (short)(byte)(Channel3 * 255f));
        }


        public override Color16 ToColor16()
        {
            return new Color16((int)(ushort)(Channel1 * 65535f),
                               (int)(ushort)(Channel2 * 65535f),
                               (int)(ushort)(Channel3 * 65535f));
        }


        public override Color32 ToColor32()
        {
            return new Color32(this);
        }


        public override Color64 ToColor64()
        {
            return new Color64(Channel1, Channel2, Channel3);
        }


        public Color32 MultiplyWith(ColorMatrix matrix)
        {
            var targetColor = new Color32();
            // A fresh target is needed because Multiply writes Channel1 before it reads the source
            // again for the other two channels, so this object as its own target would mix old and
            // new values.
            Multiply(this, matrix, ref targetColor);

            return targetColor;
        }


        /// <summary>
        /// Copies this object to other color
        /// </summary>
        public void CopyTo(Color32 targetColor)
        {
            targetColor.Channel1 = Channel1;
            targetColor.Channel2 = Channel2;
            targetColor.Channel3 = Channel3;
        }


        /// <summary>
        /// Returns array of component values, by actual value of ColorSpace property.
        /// </summary>
        public float[] ToArray()
        {
            var array = new[] { Channel1, Channel2, Channel3 };

            if (ColorSpace != ColorSpace.Undefined)
            {
                // The color space decides how many leading channels count; a space reporting one
                // component yields just Channel1, while Undefined or a count of three or more
                // keeps all three.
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
        public Color32 ToColorSpace(ColorSpace targetColorSpace)
        {
            Checks.CheckTrue(ColorSpaceTransform.IsContextColorSpace(targetColorSpace));

            if (ColorSpace == targetColorSpace)
            {
                // When the spaces already match there is no conversion, and a clone is returned so
                // the result is never this same object.
                return (Color32)Clone();
            }

            var newColor = new Color32(targetColorSpace);
            // The delegate reads the channels of this color and writes into newColor, which
            // already carries the target ColorSpace.
            var transformAction = ColorSpaceTransform.CreateTransform32(ColorSpace, targetColorSpace);

            transformAction(this, newColor);

            return newColor;
        }


        protected override void FromXmlValues(string strV1, string strV2, string strV3)
        {
            Channel1 = XmlConversions.ToSingle(strV1);
            Channel2 = XmlConversions.ToSingle(strV2);
            Channel3 = XmlConversions.ToSingle(strV3);
        }


        protected override void ToXmlValues(out string strV1, out string strV2, out string strV3)
        {
            strV1 = XmlConversions.ToXmlString(Channel1);
            strV2 = XmlConversions.ToXmlString(Channel2);
            strV3 = XmlConversions.ToXmlString(Channel3);
        }

        #endregion


        #region overriden IPropertyXmlAccessible members

        public override object Clone()
        {
            return new Color32(this);
        }

        #endregion
    }
}
