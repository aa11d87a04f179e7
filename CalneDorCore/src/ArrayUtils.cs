using System;
using System.Linq;

namespace CalneDor.Core
{
    /// <summary>
    /// Array helpers.
    /// </summary>
    public static class ArrayUtils
    {
        /// <summary>Splits the text at the separator and converts each part.</summary>
        public static T[] ArrayFromString<T>(string value, Func<string, T> converter, string separator, StringSplitOptions options)
        {
            Checks.CheckNotNull(value);
            Checks.CheckNotNull(converter);
            Checks.CheckString(separator);
            return value.Split(new[] { separator }, options).Select(converter).ToArray();
        }

        /// <summary>Converts each item and joins the texts with the separator.</summary>
        public static string ArrayToString<T>(T[] values, Func<T, string> converter, string separator)
        {
            Checks.CheckNotNull(values);
            Checks.CheckNotNull(converter);
            return string.Join(separator, values.Select(converter));
        }

        public static void Copy<T>(T[] source, int sourceIndex, T[] target, int targetIndex, int length)
        {
            Array.Copy(source, sourceIndex, target, targetIndex, length);
        }

        /// <summary>Returns a new array with <paramref name="count"/> items from <paramref name="index"/> on.</summary>
        public static T[] GetRange<T>(T[] values, int index, int count)
        {
            Checks.CheckNotNull(values);
            var result = new T[count];
            Array.Copy(values, index, result, 0, count);
            return result;
        }
    }

    /// <summary>
    /// Array creation and reshaping.
    /// </summary>
    public static class ArrayExtensions
    {
        /// <summary>Creates an array whose items are made one by one by the factory.</summary>
        public static T[] Create<T>(int length, Func<T> factory)
        {
            Checks.CheckNotNull(factory);
            var result = new T[length];
            for (int i = 0; i < length; i++) result[i] = factory();
            return result;
        }

        /// <summary>Returns the items of a two-dimensional array row by row.</summary>
        public static T[] Flatten<T>(this T[,] values)
        {
            Checks.CheckNotNull(values);
            int rows = values.GetLength(0);
            int columns = values.GetLength(1);
            var result = new T[rows * columns];
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < columns; c++)
                    result[r * columns + c] = values[r, c];
            return result;
        }
    }

    /// <summary>
    /// Object helpers.
    /// </summary>
    public static class ObjectUtils
    {
        /// <summary>Swaps the two values.</summary>
        public static void Flip<T>(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }
    }
}
