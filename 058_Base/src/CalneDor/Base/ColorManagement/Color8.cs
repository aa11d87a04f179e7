/*
 * Three-channel color stored as short integers with a nominal range of 0..255, plus a ColorSpace
 * from the base Color; the short fields can hold values outside that range until Clamp or Rotate
 * brings them back. Static helpers act on colors passed in, and the instance Clamp and
 * MultiplyWith copy or allocate before calling them. Widening conversions scale by 257 to 16 bits
 * and divide by 255 for the floating types. ToColorSpace hands the math to a ColorSpaceTransform
 * delegate.
 */
using System;
using System.Linq;
using CalneDor.Core;


namespace CalneDor.Base.ColorManagement
{
    /// <summary>
    /// 8-bit integer color
    /// </summary>
    public sealed class Color8 : Color
    {
        // members
        
        /// <summary>
        /// Value coordinate
        /// </summary>
        public short Channel1;

        /// <summary>
        /// Value coordinate
        /// </summary>
        public short Channel2;

        /// <summary>
        /// Value coordinate
        /// </summary>
        public short Channel3;


        // overriden

        public override BitDepth BitDepth
        {
            get { return BitDepth.Bpp8; }
        }


        public override bool IsSaturated
        {
            // There is no tolerance here: a channel must be exactly 0 or 255, or past them, so (0,
            // 128, 200) is saturated.
            get { return Channel1 <= 0 || Channel1 >= 255 || Channel2 <= 0 || Channel2 >= 255 || Channel3 <= 0 || Channel3 >= 255; }
        }


        public override bool IsZero
        {
            get { return Channel1 == 0 && Channel2 == 0 && Channel3 == 0; }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public Color8(ColorSpace colorSpace = ColorSpace.Undefined)
            : base(colorSpace)
        {
            // empty
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public Color8(short value, ColorSpace colorSpace = ColorSpace.Undefined)
            : this(value, value, value, colorSpace)
        {
            // empty
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public Color8(short v1, short v2, short v3, ColorSpace colorSpace = ColorSpace.Undefined)
                : base (colorSpace)
        {
            Channel1 = v1;
            Channel2 = v2;
            Channel3 = v3;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public Color8(Color8 color)
                : base (color.ColorSpace)
        {
            Channel1 = color.Channel1;
            Channel2 = color.Channel2;
            Channel3 = color.Channel3;
        }


        public static void Clamp(Color8 color)
        {
            // Clamps in place to 0..255; for example, -12 becomes 0 and 300 becomes 255.
            color.Channel1 = System.Math.Min(System.Math.Max(color.Channel1, (short)0), (short)255);
            color.Channel2 = System.Math.Min(System.Math.Max(color.Channel2, (short)0), (short)255);
            color.Channel3 = System.Math.Min(System.Math.Max(color.Channel3, (short)0), (short)255);
        }


        public static double GetDistance(Color8 colorA, Color8 colorB)
        {
            // Short differences are computed as int, so squaring them cannot overflow; black to
            // white gives sqrt(3 * 255^2), about 441.7.
            var v1 = colorA.Channel1 - colorB.Channel1;
            var v2 = colorA.Channel2 - colorB.Channel2;
            var v3 = colorA.Channel3 - colorB.Channel3;

            return System.Math.Sqrt(v1 * v1 + v2 * v2 + v3 * v3);
        }


        public static void Multiply(Color8 sourceColor, ColorMatrix matrix, ref Color8 targetColor)
        {
            // Row vector times matrix, rounded to the nearest integer before narrowing to short;
            // for example, with the identity except M11 = 0.5, a channel of 255 gives 127.5, which
            // Math.Round's to-even rule makes 128.
            targetColor.Channel1 = (short)System.Math.Round(sourceColor.Channel1 * matrix.M11 + sourceColor.Channel2 * matrix.M21 + sourceColor.Channel3 * matrix.M31);
            targetColor.Channel2 = (short)System.Math.Round(sourceColor.Channel1 * matrix.M12 + sourceColor.Channel2 * matrix.M22 + sourceColor.Channel3 * matrix.M32);
            targetColor.Channel3 = (short)System.Math.Round(sourceColor.Channel1 * matrix.M13 + sourceColor.Channel2 * matrix.M23 + sourceColor.Channel3 * matrix.M33);
        }

        public static void Rotate(ref short value)
        {
            if (value < 0)
            {
                // Wraps once by adding or subtracting 255: -1 becomes 254 and 256 becomes 1, while
                // values in 0..255 are left alone.
                value = (short)(255 + value);
            }
            else if (value > 255)
            {
                value = (short)(value - 255);
            }
        }


        #region implementation of IColor

        public override Color Clamp()
        {
            var clonnedColor = new Color8(this);
            Clamp(clonnedColor);

            return clonnedColor;
        }


        public override bool Equals(Color other)
        {
            var color = other as Color8;

            // Equal only to another Color8 with identical channels; ColorSpace is not compared.
            return color != null && (Channel1 == color.Channel1 && Channel2 == color.Channel2 && Channel3 == color.Channel3);
        }


        public override int GetHashCode()
        {
            // XOR of the channel hashes, so colors whose channels are swapped collide.
            return Channel1.GetHashCode() ^ Channel2.GetHashCode() ^ Channel3.GetHashCode();
        }


        public override Color8 ToColor8()
        {
            return new Color8(this);
        }


        public override Color16 ToColor16()
        {
            // Multiplying by 257 maps 0..255 exactly onto 0..65535: 255 becomes 65535 and 128
            // becomes 32896.
            return new Color16(Channel1 * 257, Channel2 * 257, Channel3 * 257);
        }


        public override Color32 ToColor32()
        {
            // Dividing by 255 maps 255 to 1.0 and 0 to 0; channels outside 0..255 land outside
            // 0..1.
            return new Color32(Channel1 / 255f, Channel2 / 255f, Channel3 / 255f);
        }


        public override Color64 ToColor64()
        {
            return new Color64(Channel1 / 255.0, Channel2 / 255.0, Channel3 / 255.0);
        }


        public Color8 MultiplyWith(ColorMatrix matrix)
        {
            var targetColor = new Color8();
            // A fresh target keeps Multiply from reading channels it has already overwritten.
            Multiply(this, matrix, ref targetColor);

            return targetColor;
        }

        /// <summary>
        /// Copies this object to other color
        /// </summary>
        public void CopyTo(Color8 targetColor)
        {
            targetColor.Channel1 = Channel1;
            targetColor.Channel2 = Channel2;
            targetColor.Channel3 = Channel3;
        }


        /// <summary>
        /// Returns array of component values, by actual value of ColorSpace property.
        /// </summary>
        public byte[] ToArray()
        {
            // Each short is cast to byte before trimming; the trim keeps as many leading channels
            // as the ColorSpace reports, and all three when it is Undefined.
            var array = new[] { (byte)Channel1, (byte)Channel2, (byte)Channel3 };

            if (ColorSpace != ColorSpace.Undefined)
            {
                var components = (int)ColorSpaceTransform.GetColorComponents(ColorSpace);

                if (components < array.Length)
                {
                    array = array.Take(components).ToArray();
                }
            }

            return array;
        }


        /// <summary>
        /// Converts this object in a new instance to specified ColorSpace.
        /// </summary>
        public Color8 ToColorSpace(ColorSpace targetColorSpace)
        {
            // The target space must pass ColorSpaceTransform's context-space test before anything
            // else happens.
            Checks.CheckTrue(ColorSpaceTransform.IsContextColorSpace(targetColorSpace));

            if (ColorSpace == targetColorSpace)
            {
                // A request for the same space returns a clone, never this object itself.
                return (Color8)Clone();
            }

            var newColor = new Color8(targetColorSpace);
            // The delegate reads this color and writes into newColor, which is already set to the
            // target space.
            var transformAction = ColorSpaceTransform.CreateTransform8(ColorSpace, targetColorSpace);

            transformAction(this, newColor);

            return newColor;
        }

        protected override void FromXmlValues(string strV1, string strV2, string strV3)
        {
            // Parses 16-bit integers in the same order that ToXmlValues writes them.
            Channel1 = XmlConversions.ToInt16(strV1);
            Channel2 = XmlConversions.ToInt16(strV2);
            Channel3 = XmlConversions.ToInt16(strV3);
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
            return new Color8(this);
        }

        #endregion
    }
}
