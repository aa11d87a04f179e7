using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CalneDor.Core
{
    /// <summary>
    /// String helpers: whitespace removal, hexadecimal bytes, hashes and path normalization.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>Returns the string with every whitespace character removed.</summary>
        public static string RemoveWhitespace(this string value)
        {
            Checks.CheckNotNull(value);
            return new string(value.Where(_ => !char.IsWhiteSpace(_)).ToArray());
        }

        /// <summary>
        /// Reads a string of hexadecimal digits (two per byte, e.g. "0A1B") as bytes.
        /// </summary>
        public static byte[] GetBytes(this string hex)
        {
            Checks.CheckNotNull(hex);
            Checks.CheckTrue(hex.Length % 2 == 0);
            Checks.CheckTrue(hex.All(Uri.IsHexDigit));
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return bytes;
        }

        /// <summary>Returns the hash of the string's UTF-8 bytes.</summary>
        public static byte[] GetByteHash(this string value, HashType hashType)
        {
            Checks.CheckNotNull(value);
            using (HashAlgorithm algorithm = CreateHashAlgorithm(hashType))
                return algorithm.ComputeHash(Encoding.UTF8.GetBytes(value));
        }

        /// <summary>
        /// Returns the hash of a path as lowercase hexadecimal text. The path is normalized first,
        /// and compared without letter case unless <paramref name="caseSensitive"/> is set.
        /// </summary>
        public static string ComputePathHash(this string path, bool caseSensitive)
        {
            Checks.CheckPath(path);
            string normalized = path.NormalizePath(!caseSensitive, false);
            return ToHexString(normalized.GetByteHash(HashType.SHA1));
        }

        /// <summary>
        /// Returns the full path with uniform separators and no trailing separator (a root keeps
        /// its own); optionally in lowercase, optionally ending with one separator.
        /// </summary>
        public static string NormalizePath(this string path, bool toLowerCase, bool appendSeparator)
        {
            Checks.CheckPath(path);
            string result = Path.GetFullPath(path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));
            string root = Path.GetPathRoot(result) ?? string.Empty;
            while (result.Length > root.Length && result[result.Length - 1] == Path.DirectorySeparatorChar)
                result = result.Substring(0, result.Length - 1);
            if (toLowerCase)
                result = result.ToLowerInvariant();
            if (appendSeparator && result[result.Length - 1] != Path.DirectorySeparatorChar)
                result += Path.DirectorySeparatorChar;
            return result;
        }

        /// <summary>Joins the values with the separator, e.g. ", " and {".jpg", ".jpeg"} give ".jpg, .jpeg".</summary>
        public static string ConcatWithSeparator(string separator, IEnumerable<string> values)
        {
            Checks.CheckNotNull(separator);
            Checks.CheckNotNull(values);
            return string.Join(separator, values);
        }

        internal static int GetHashSize(HashType hashType)
        {
            switch (hashType)
            {
                case HashType.SHA1:
                    return 20;
                default:
                    throw new ArgumentOutOfRangeException("hashType");
            }
        }

        private static HashAlgorithm CreateHashAlgorithm(HashType hashType)
        {
            switch (hashType)
            {
                case HashType.SHA1:
                    return SHA1.Create();
                default:
                    throw new ArgumentOutOfRangeException("hashType");
            }
        }

        private static string ToHexString(byte[] bytes)
        {
            var builder = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
                builder.Append(b.ToString("x2", CultureInfo.InvariantCulture));
            return builder.ToString();
        }
    }
}
