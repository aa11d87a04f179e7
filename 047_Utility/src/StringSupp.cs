/*
 * Static string helpers for encoding, casing, trimming, compression, hashing and random text, with
 * no shared state. CompressString and DecompressString form a pair. The compressed text is Base64
 * of a four-byte length prefix followed by GZip data, and decompression sizes its output from that
 * prefix. SerializeSupp relies on GetStringFromMemoryStream to turn its XML stream into text. Null
 * handling varies: some helpers return empty text for null input, while others throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Utility
{

    public class StringSupp
    {
        /// <summary>
        /// https://codereview.stackexchange.com/questions/222118/base64-string-type-extension-method
        /// </summary>
        /// <param name="csValue"></param>
        /// <returns></returns>
        public static bool IsBase64(string csValue)
        {
            // Cheap checks come first: Base64 length is a multiple of four, and whitespace is
            // rejected because Convert.FromBase64String would ignore it and accept the text.
            // "abcd" passes these checks, while "abc" fails on length.
            if (string.IsNullOrEmpty(csValue) || ((csValue.Length % 4) != 0)
                || csValue.Contains(" ") || csValue.Contains("\t") || csValue.Contains("\r") || csValue.Contains("\n"))
            {
                return false;
            }

            try
            {
                // Decoding is the final test, and the decoded bytes are discarded.
                Convert.FromBase64String(csValue);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// Upper-cases the first character and each character after a plain space; characters after
        /// tabs or punctuation keep their case. "hello  world" becomes "Hello  World", and
        /// "hello-world" becomes "Hello-world". A null value throws.
        /// </summary>
        public static string UppercaseWords(string value)
        {
            char[] array = value.ToCharArray();
            if (array.Length >= 1)
            {
                if (Char.IsLower(array[0]))
                {
                    array[0] = Char.ToUpper(array[0]);
                }
            }

            // Starts at 1 because index 0 was handled above.
            for (int i = 1; i < array.Length; i++)
            {
                if (array[i - 1] == ' ')
                {
                    if (Char.IsLower(array[i]))
                    {
                        array[i] = Char.ToUpper(array[i]);
                    }
                }
            }

            return new string(array);
        }
   
        /// <summary>
        /// Convert stream in String
        /// </summary>
        /// <param name="cStream"></param>
        /// <param name="csString"></param>
        /// <returns></returns>
        public static bool GetStringFromMemoryStream(MemoryStream cStream, out string csString)
        {
            csString = string.Empty;

            // A null stream returns false rather than throwing.
            if (cStream == null)
            {
                return false;
            }

            try
            {
                // ToArray copies the whole buffer regardless of Position, so a stream left at its
                // end still converts fully. A UTF-8 byte order mark in the data stays in the
                // result as a leading character.
                byte[] byteArray = cStream.ToArray();
                csString = Encoding.UTF8.GetString(byteArray, 0, byteArray.Length);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return true;
        }

        /// <summary>
        /// Resize string adding at the end "..." if string is greater than value in nLenght
        /// </summary>
        /// <param name="csValue"></param>
        /// <param name="nLenght"></param>
        /// <returns></returns>
        public static string ResizeString(string csValue, int nLenght)
        {
            // Null or empty input becomes an empty string.
            if (string.IsNullOrEmpty(csValue))
            {
                return string.Empty;
            }

            try
            {
                // The result can be up to three characters longer than nLenght: "abcdef" with 3
                // gives "abc...". A negative nLenght makes Remove throw.
                if (csValue.Length > nLenght)
                {
                    csValue = csValue.Remove(nLenght) + "...";
                }

                return csValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Compress text
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string CompressString(string text)
        {
            try
            {
                // Null compresses the same way as an empty string.
                if (text == null)
                {
                    text = string.Empty;
                }

                byte[] buffer = Encoding.UTF8.GetBytes(text);

                using (MemoryStream ms = new MemoryStream())
                {
                    // leaveOpen is true so ms stays usable after the GZip stream is disposed.
                    // Disposing is what writes the final compressed block, so the read below must
                    // come after this block.
                    using (GZipStream zip = new GZipStream(ms, CompressionMode.Compress, true))
                    {
                        zip.Write(buffer, 0, buffer.Length);
                    }

                    ms.Position = 0;

                    var compressed = new byte[ms.Length];
                    ms.Read(compressed, 0, compressed.Length);

                    // Layout: four bytes holding the uncompressed UTF-8 byte count, then the GZip
                    // bytes. For "abc" the prefix holds 3.
                    var gzBuffer = new byte[compressed.Length + 4];
                    Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
                    Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
                    return Convert.ToBase64String(gzBuffer);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public static string DecompressString(string compressedText)
        {
            try
            {
                // Expects the layout written by CompressString. Input shorter than four bytes
                // after Base64 decoding throws in ToInt32.
                byte[] gzBuffer = Convert.FromBase64String(compressedText);

                using (MemoryStream ms = new MemoryStream())
                {
                    // The prefix sets the output size in bytes. If the data decompresses to fewer
                    // bytes, the loop stops early and the remaining zero bytes decode as NUL
                    // characters.
                    int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                    ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

                    byte[] buffer = new byte[msgLength];

                    ms.Position = 0;
                    using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
                    {
                        int nRead = 0;
                        // GZipStream.Read may return fewer bytes than requested, so reading
                        // repeats until the buffer is full or Read returns 0 at the end of the
                        // stream.
                        while (nRead < buffer.Length)
                        {
                            int nCount = zip.Read(buffer, nRead, buffer.Length - nRead);
                            if (nCount == 0)
                            {
                                break;
                            }
                            nRead += nCount;
                        }
                    }

                    return Encoding.UTF8.GetString(buffer, 0, buffer.Length);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Translate array of byte in string
        /// </summary>
        /// <param name="cContent"></param>
        /// <returns></returns>
        public static string GetStringFromByteArray(byte[] cContent)
        {
            // Encoding.Default is the system ANSI code page on .NET Framework and UTF-8 on .NET
            // Core, so non-ASCII bytes decode differently between the two.
            return System.Text.Encoding.Default.GetString(cContent);
        }

        /// <summary>
        /// Generate a random lowercase letter
        /// </summary>
        /// <returns>A letter, for example 'k'</returns>
        public static char GetRandomLetter()
        {
            // Creates a Random for a single draw; callers needing many letters can pass one
            // generator to the overload below.
            Random cRandom = new Random();
            return GetRandomLetter(cRandom);
        }

        /// <summary>
        /// Generate a random lowercase letter
        /// </summary>
        /// <returns>A letter, for example 'k'</returns>
        public static char GetRandomLetter(Random cRandom)
        {
            // The upper bound is exclusive, so nOffset is between 0 and 25, giving 'a' to 'z'.
            var nOffset = cRandom.Next(0, 26);
            // Adding the offset to 'a' relies on a to z being consecutive code points; offset 10
            // gives 'k'.
            return (char)('a' + nOffset);
        }

        /// <summary>
        /// Each of the nLength positions draws independently from 36 uppercase letters and digits,
        /// so repeats are possible. Length 0 gives an empty string, and a negative length throws in
        /// Enumerable.Repeat.
        /// </summary>
        public static string GetRandomString(Random cRandom, int nLength)
        {
            string csRandomString = new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", nLength)
            .Select(s => s[cRandom.Next(s.Length)]).ToArray());

            return csRandomString;
        }

        /// <summary>
        /// Generate stream from string value
        /// </summary>
        /// <param name="csValue"></param>
        /// <returns></returns>
        public static Stream GenerateStreamFromString(string csValue)
        {
            // StreamWriter defaults to UTF-8 without a byte order mark. The writer is not disposed
            // because that would close the stream, and Position is reset so the caller reads from
            // the start. The caller owns the returned stream.
            MemoryStream cStream = new MemoryStream();
            StreamWriter cWriter = new StreamWriter(cStream);
            cWriter.Write(csValue);
            cWriter.Flush();
            cStream.Position = 0;

            return cStream;
        }

        /// <summary>
        /// Characters outside ASCII are replaced by the ASCII encoder's fallback "?", so "café"
        /// becomes "caf?". Null input throws in GetBytes.
        /// </summary>
        public static string ConvertStringToAscii(string csValue)
        {
            //From
            // http://stackoverflow.com/questions/2060447/c-sharp-conert-unicode-to-ascii

            string unicodeString = csValue;

            Encoding unicode = Encoding.Unicode;
            Encoding ascii = Encoding.ASCII;

            // Convert the string into a byte array.
            byte[] unicodeBytes = unicode.GetBytes(unicodeString);

            // Perform the conversion from one encoding to the other.
            byte[] asciiBytes = Encoding.Convert(unicode, ascii, unicodeBytes);

            // Convert the new byte[] into a char[] and then into a string.
            char[] asciiChars = new char[ascii.GetCharCount(asciiBytes, 0, asciiBytes.Length)];

            ascii.GetChars(asciiBytes, 0, asciiBytes.Length, asciiChars, 0);

            string asciiString = new string(asciiChars);

            return asciiString;
        }

        /// <summary>
        /// Get a substring of a sourceString starting from strStart to strEnd
        /// </summary>
        /// <param name="strSource"></param>
        /// <param name="strStart"></param>
        /// <param name="strEnd"></param>
        /// <returns></returns>
        public static string GetBetween(string strSource, string strStart, string strEnd)
        {
            // Returns the text after the first strStart and before the next strEnd that follows
            // it. "a[b]c" with "[" and "]" gives "b". For "]a[b" the result is empty, because no
            // "]" follows the "[".
            if (strSource.Contains(strStart) && strSource.Contains(strEnd))
            {
                int Start, End;
                Start = strSource.IndexOf(strStart, 0) + strStart.Length;
                End = strSource.IndexOf(strEnd, Start);
                if (End < 0)
                {
                    return string.Empty;
                }
                return strSource.Substring(Start, End - Start);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Remove first word in a string
        /// </summary>
        /// <param name="csValue"></param>
        /// <returns></returns>
        public static string RemoveFirstWord(string csValue)
        {
            if (string.IsNullOrEmpty(csValue))
            {
                return string.Empty;
            }

            //Remove leading whitespace that could be causing problems
            string csStringTmp = csValue.TrimStart();

            // Splitting on single spaces keeps empty entries for repeated spaces, so "a  b"
            // returns " b ". The rebuilt text ends with a space whenever any word follows, and a
            // single word returns an empty string.
            string[] cWordList = csStringTmp.Split(' ');

            if (cWordList.Count() > 0)
            {
                var cNewList = cWordList.Skip(1);
                StringBuilder cNewString = new StringBuilder();

                foreach (string csWord in cNewList)
                {
                    cNewString.Append(csWord + " ");
                }

                csStringTmp = cNewString.ToString();

            }

            return csStringTmp;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes and returns 64 uppercase hex characters; the SHA-512 version
        /// below returns 128.
        /// </summary>
        public static string GenerateSHA256String(string inputString)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(inputString);
                byte[] hash = sha256.ComputeHash(bytes);
                return GetStringFromHash(hash);
            }
        }

        public static string GenerateSHA512String(string inputString)
        {
            using (SHA512 sha512 = SHA512.Create())
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(inputString);
                byte[] hash = sha512.ComputeHash(bytes);
                return GetStringFromHash(hash);
            }
        }

        /// <summary>
        /// Produces lowercase hex, two characters per byte; {0:x2} turns 10 into "0a".
        /// HexX2ToByteArray below reverses this.
        /// </summary>
        public static string ByteArrayToHexX2(byte[] cData)
        {
            // Lunghezza della stringa in output
            StringBuilder hex = new StringBuilder(cData.Length * 2);

            foreach (byte b in cData)
                hex.AppendFormat("{0:x2}", b);

            return hex.ToString();
        }

        /// <summary>
        /// Reads each pair of characters in base 16, accepting either case. An odd length makes the
        /// last Substring throw, and a non-hex pair throws in Convert.ToByte.
        /// </summary>
        public static byte[] HexX2ToByteArray(string csHex)
        {
            // Lunghezza della stringa in input
            int nLength = csHex.Length;

            // Vettore risultato
            byte[] cRetData = new byte[nLength / 2];

            for (int i = 0; i < nLength; i += 2)
            {
                // Estraggo dalla stringa la coppia iesima
                // e la conerto in valore numerico
                cRetData[i / 2] = Convert.ToByte(csHex.Substring(i, 2), 16);
            }

            return cRetData;
        }

        /// <summary>
        /// Returns true for null, empty or whitespace-only text such as " \t".
        /// </summary>
        public static bool IsNullOrEmptyOrWhiteSpace(string csValue)
        {
            if (string.IsNullOrEmpty(csValue))
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(csValue))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Produces uppercase hex, unlike ByteArrayToHexX2, so the two give different case for the
        /// same bytes.
        /// </summary>
        private static string GetStringFromHash(byte[] hash)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                result.Append(hash[i].ToString("X2"));
            }
            return result.ToString();
        }

        public static string ToTitleCase(string csValue)
        {
            string csResult = string.Empty;
            if (!string.IsNullOrEmpty(csValue))
            {
                // ToTitleCase leaves fully uppercase words unchanged, so the text is lowered
                // first. "HELLO world" then becomes "Hello World". Casing follows the current
                // culture.
                csValue = csValue.ToLower();

                TextInfo textInfo = CultureInfo.CurrentCulture.TextInfo;
                csResult = textInfo.ToTitleCase(csValue);
            }

            return csResult;
        }

        public static string CapitalizeFirstLetter(string csValue)
        {
            string csResult = string.Empty;
            if (!string.IsNullOrEmpty(csValue))
            {
                // Only the first character changes, so "hELLO" becomes "HELLO".
                if (csValue.Length == 1)
                {
                    csResult = Char.ToUpper(csValue.ElementAt(0)).ToString();
                }
                else
                {
                    csResult = Char.ToUpper(csValue.ElementAt(0)) + csValue.Substring(1);
                }
            }

            return csResult;

        }

    }
}
