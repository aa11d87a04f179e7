using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace CalneDor.Core
{
    /// <summary>
    /// Precondition checks. Every check throws <see cref="PreconditionFailedException"/> when its
    /// condition does not hold; the <c>...Safe</c> variants return the result instead.
    /// </summary>
    public static class Checks
    {
        #region Conditions

        public static void CheckTrue(bool condition)
        {
            if (!condition) throw Fail("The condition is false.");
        }

        public static void CheckFalse(bool condition)
        {
            if (condition) throw Fail("The condition is true.");
        }

        public static void CheckNotNull(object value)
        {
            if (value == null) throw Fail("The value is null.");
        }

        #endregion

        #region Equality

        public static void CheckEqual<T>(T value, T expected)
        {
            if (!EqualityComparer<T>.Default.Equals(value, expected))
                throw Fail(string.Format(CultureInfo.InvariantCulture, "'{0}' is not equal to '{1}'.", value, expected));
        }

        public static void CheckNotEqual<T>(T value, T unexpected)
        {
            if (EqualityComparer<T>.Default.Equals(value, unexpected))
                throw Fail(string.Format(CultureInfo.InvariantCulture, "'{0}' is not allowed here.", value));
        }

        /// <summary>Checks that the value equals at least one of the given values.</summary>
        public static void CheckEqualAny<T>(T value, params T[] candidates)
        {
            CheckNotNull(candidates);
            if (!candidates.Any(_ => EqualityComparer<T>.Default.Equals(value, _)))
                throw Fail(string.Format(CultureInfo.InvariantCulture, "'{0}' is none of the allowed values.", value));
        }

        /// <summary>Checks that the value equals none of the given values.</summary>
        public static void CheckNotEqualAll<T>(T value, params T[] values)
        {
            CheckNotNull(values);
            if (values.Any(_ => EqualityComparer<T>.Default.Equals(value, _)))
                throw Fail(string.Format(CultureInfo.InvariantCulture, "'{0}' is not allowed here.", value));
        }

        /// <summary>Checks that both objects are of exactly the same type.</summary>
        public static void CheckEqualType(object value, object other, bool allowNull = false)
        {
            if (value == null || other == null)
            {
                if (allowNull && value == null && other == null) return;
                throw Fail("The value is null.");
            }

            if (value.GetType() != other.GetType())
                throw Fail(string.Format(CultureInfo.InvariantCulture, "'{0}' and '{1}' differ in type.", value.GetType(), other.GetType()));
        }

        #endregion

        #region Ranges

        /// <summary>
        /// Checks that <paramref name="value"/> lies between <paramref name="minimum"/> and
        /// <paramref name="maximum"/>, both included unless <paramref name="exclusive"/> is set.
        /// </summary>
        public static void CheckBounds(int value, int minimum, int maximum, bool exclusive = false)
        {
            CheckBounds<int>(value, minimum, maximum, exclusive);
        }

        public static void CheckBounds(long value, long minimum, long maximum, bool exclusive = false)
        {
            CheckBounds<long>(value, minimum, maximum, exclusive);
        }

        public static void CheckBounds(double value, double minimum, double maximum, bool exclusive = false)
        {
            if (double.IsNaN(value)) throw Fail("The value is not a number.");
            CheckBounds<double>(value, minimum, maximum, exclusive);
        }

        public static void CheckBounds<T>(T value, T minimum, T maximum, bool exclusive = false) where T : IComparable<T>
        {
            int low = value.CompareTo(minimum);
            int high = value.CompareTo(maximum);
            bool inside = exclusive ? low > 0 && high < 0 : low >= 0 && high <= 0;
            if (!inside)
                throw Fail(string.Format(CultureInfo.InvariantCulture, "{0} is out of the range {1}..{2}.", value, minimum, maximum));
        }

        /// <summary>Checks that the value is a finite number.</summary>
        public static void CheckDouble(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                throw Fail(string.Format(CultureInfo.InvariantCulture, "{0} is not a finite number.", value));
        }

        /// <summary>Checks that the value is a finite number within the given range.</summary>
        public static void CheckDouble(double value, double minimum, double maximum, bool exclusive = false)
        {
            CheckDouble(value);
            CheckBounds(value, minimum, maximum, exclusive);
        }

        /// <summary>Checks that the value is a finite number.</summary>
        public static void CheckSingle(float value)
        {
            if (float.IsNaN(value) || float.IsInfinity(value))
                throw Fail(string.Format(CultureInfo.InvariantCulture, "{0} is not a finite number.", value));
        }

        /// <summary>Checks that the value is a finite number within the given range.</summary>
        public static void CheckSingle(float value, float minimum, float maximum, bool exclusive = false)
        {
            CheckSingle(value);
            CheckBounds<float>(value, minimum, maximum, exclusive);
        }

        #endregion

        #region Collections

        /// <summary>
        /// Checks that the collection is not null and not empty; with
        /// <paramref name="checkItems"/> no item may be null either.
        /// </summary>
        public static void CheckCollection(IEnumerable collection, bool checkItems = false)
        {
            CheckNotNull(collection);
            bool any = false;
            foreach (object item in collection)
            {
                any = true;
                if (!checkItems) break;
                if (item == null) throw Fail("The collection holds a null item.");
            }

            if (!any) throw Fail("The collection is empty.");
        }

        /// <summary>
        /// Checks that the sequence is not null; with <paramref name="checkItems"/> no item may be
        /// null. An empty sequence passes.
        /// </summary>
        public static void CheckEnumerable(IEnumerable enumerable, bool checkItems = false)
        {
            CheckNotNull(enumerable);
            if (!checkItems) return;
            foreach (object item in enumerable)
                if (item == null) throw Fail("The sequence holds a null item.");
        }

        /// <summary>
        /// Checks that the array is not null and has the given length; with
        /// <paramref name="checkItems"/> no item may be null.
        /// </summary>
        public static void CheckArray(Array array, int length, bool checkItems = false)
        {
            CheckNotNull(array);
            if (array.Length != length)
                throw Fail(string.Format(CultureInfo.InvariantCulture, "The array has {0} items instead of {1}.", array.Length, length));
            if (checkItems)
                foreach (object item in array)
                    if (item == null) throw Fail("The array holds a null item.");
        }

        #endregion

        #region Types

        /// <summary>Checks that the value is an instance of the given type (or derives from it).</summary>
        public static void CheckType(object value, Type type, bool allowNull = false)
        {
            CheckNotNull(type);
            if (value == null)
            {
                if (allowNull) return;
                throw Fail("The value is null.");
            }

            if (!type.IsInstanceOfType(value))
                throw Fail(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a '{1}'.", value.GetType(), type));
        }

        /// <summary>Checks that the type is the given type or derives from it.</summary>
        public static void CheckType(Type value, Type type, bool allowNull = false)
        {
            CheckNotNull(type);
            if (value == null)
            {
                if (allowNull) return;
                throw Fail("The type is null.");
            }

            if (!type.IsAssignableFrom(value))
                throw Fail(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a '{1}'.", value, type));
        }

        #endregion

        #region Strings, paths and names

        /// <summary>Checks that the string is neither null nor empty.</summary>
        public static void CheckString(string value)
        {
            if (string.IsNullOrEmpty(value)) throw Fail("The string is null or empty.");
        }

        /// <summary>Checks that the string is a path: not empty and free of invalid characters.</summary>
        public static void CheckPath(string path)
        {
            CheckString(path);
            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                throw Fail(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid path.", path));
        }

        /// <summary>Checks that a file or a directory exists at the path.</summary>
        public static void CheckPathExists(string path)
        {
            CheckPath(path);
            if (!File.Exists(path) && !Directory.Exists(path))
                throw Fail(string.Format(CultureInfo.InvariantCulture, "'{0}' does not exist.", path));
        }

        public static void CheckFileExists(string path)
        {
            CheckPath(path);
            if (!File.Exists(path))
                throw Fail(string.Format(CultureInfo.InvariantCulture, "The file '{0}' does not exist.", path));
        }

        public static void CheckDirectoryExists(string path)
        {
            CheckPath(path);
            if (!Directory.Exists(path))
                throw Fail(string.Format(CultureInfo.InvariantCulture, "The directory '{0}' does not exist.", path));
        }

        /// <summary>Checks that the string is a file name without any directory part.</summary>
        public static void CheckFilename(string filename)
        {
            CheckString(filename);
            if (filename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw Fail(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid file name.", filename));
        }

        /// <summary>Checks that the string is a file extension such as ".png".</summary>
        public static void CheckExtension(string extension)
        {
            if (!CheckExtensionSafe(extension))
                throw Fail(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid file extension.", extension));
        }

        /// <summary>Returns whether the string is a file extension: a dot followed by file name characters.</summary>
        public static bool CheckExtensionSafe(string extension)
        {
            return !string.IsNullOrEmpty(extension)
                   && extension.Length > 1
                   && extension[0] == '.'
                   && extension.IndexOf('.', 1) < 0
                   && extension.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                   && extension.Trim() == extension;
        }

        /// <summary>Checks that the string is an absolute URL.</summary>
        public static void CheckUrl(string url)
        {
            CheckString(url);
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                throw Fail(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid URL.", url));
        }

        /// <summary>Checks that the string is a valid XML name.</summary>
        public static void CheckXmlName(string name)
        {
            CheckString(name);
            try
            {
                XmlConvert.VerifyName(name);
            }
            catch (XmlException exception)
            {
                throw new PreconditionFailedException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid XML name.", name), exception);
            }
        }

        /// <summary>
        /// Returns whether the string is the hexadecimal text of a hash of the given type, e.g. 40
        /// hexadecimal digits for SHA1.
        /// </summary>
        public static bool CheckHashStringSafe(string hash, HashType hashType)
        {
            if (string.IsNullOrEmpty(hash)) return false;
            if (hash.Length != StringExtensions.GetHashSize(hashType) * 2) return false;
            return hash.All(Uri.IsHexDigit);
        }

        #endregion

        #region Devices

        /// <summary>
        /// Checks that the GPU device computes in double precision. The devices served here do
        /// not, so 64-bit work must stay on the host.
        /// </summary>
        public static void CheckGpuDoublePrecision()
        {
            throw new NotSupportedException("The GPU device does not support double precision.");
        }

        #endregion

        private static PreconditionFailedException Fail(string message)
        {
            return new PreconditionFailedException(message);
        }
    }
}
