using System;
using System.Globalization;
using System.Xml;

namespace CalneDor.Core
{
    /// <summary>
    /// Conversions between values and their culture-independent XML text, used for presets and
    /// data objects. <see cref="XmlConversionExtensions"/> offers them as extension methods
    /// (<c>value.ToXmlString()</c>, <c>text.ToDouble()</c>).
    /// </summary>
    public static class XmlConversions
    {
        public static string ToXmlString(bool value)
        {
            return XmlConvert.ToString(value);
        }

        public static string ToXmlString(byte value)
        {
            return XmlConvert.ToString(value);
        }

        public static string ToXmlString(short value)
        {
            return XmlConvert.ToString(value);
        }

        public static string ToXmlString(ushort value)
        {
            return XmlConvert.ToString(value);
        }

        public static string ToXmlString(int value)
        {
            return XmlConvert.ToString(value);
        }

        /// <summary>Writes the shortest text that reads back to the same value.</summary>
        public static string ToXmlString(float value)
        {
            return XmlConvert.ToString(value);
        }

        /// <summary>Writes the shortest text that reads back to the same value.</summary>
        public static string ToXmlString(double value)
        {
            return XmlConvert.ToString(value);
        }

        /// <summary>Reads "true"/"false" or "1"/"0", in any letter case.</summary>
        public static bool ToBoolean(string value)
        {
            Checks.CheckString(value);
            return XmlConvert.ToBoolean(value.Trim().ToLowerInvariant());
        }

        public static byte ToByte(string value)
        {
            Checks.CheckString(value);
            return XmlConvert.ToByte(value.Trim());
        }

        public static short ToInt16(string value)
        {
            Checks.CheckString(value);
            return XmlConvert.ToInt16(value.Trim());
        }

        public static ushort ToUInt16(string value)
        {
            Checks.CheckString(value);
            return XmlConvert.ToUInt16(value.Trim());
        }

        public static int ToInt32(string value)
        {
            Checks.CheckString(value);
            return XmlConvert.ToInt32(value.Trim());
        }

        public static float ToSingle(string value)
        {
            Checks.CheckString(value);
            return XmlConvert.ToSingle(value.Trim());
        }

        public static double ToDouble(string value)
        {
            Checks.CheckString(value);
            return XmlConvert.ToDouble(value.Trim());
        }

        /// <summary>Reads an enumeration member by name (as written by <c>ToString()</c>) or by number.</summary>
        public static T ToEnum<T>(string value) where T : struct
        {
            Checks.CheckString(value);
            Checks.CheckTrue(typeof(T).IsEnum);
            return (T)Enum.Parse(typeof(T), value.Trim(), false);
        }
    }

    /// <summary>
    /// The conversions of <see cref="XmlConversions"/> as extension methods.
    /// </summary>
    public static class XmlConversionExtensions
    {
        public static string ToXmlString(this bool value) { return XmlConversions.ToXmlString(value); }
        public static string ToXmlString(this byte value) { return XmlConversions.ToXmlString(value); }
        public static string ToXmlString(this short value) { return XmlConversions.ToXmlString(value); }
        public static string ToXmlString(this ushort value) { return XmlConversions.ToXmlString(value); }
        public static string ToXmlString(this int value) { return XmlConversions.ToXmlString(value); }
        public static string ToXmlString(this float value) { return XmlConversions.ToXmlString(value); }
        public static string ToXmlString(this double value) { return XmlConversions.ToXmlString(value); }
        public static bool ToBoolean(this string value) { return XmlConversions.ToBoolean(value); }
        public static byte ToByte(this string value) { return XmlConversions.ToByte(value); }
        public static short ToInt16(this string value) { return XmlConversions.ToInt16(value); }
        public static ushort ToUInt16(this string value) { return XmlConversions.ToUInt16(value); }
        public static int ToInt32(this string value) { return XmlConversions.ToInt32(value); }
        public static float ToSingle(this string value) { return XmlConversions.ToSingle(value); }
        public static double ToDouble(this string value) { return XmlConversions.ToDouble(value); }
        public static T ToEnum<T>(this string value) where T : struct { return XmlConversions.ToEnum<T>(value); }
    }
}
