/*
 * Names the image formats as string constants and exposes them through the single Instance object,
 * whose enumeration yields the nine format names in the order they are declared. Unknown is
 * defined alongside them but is not part of the enumerated list.
 */
using System.Collections;
using System.Collections.Generic;

namespace CalneDor.Base.Pictures
{
    public sealed class CommonImageFormats : IEnumerable<string>
    {
        public static CommonImageFormats Instance = new CommonImageFormats();

        private CommonImageFormats() {}

        public const string Bmp = "Bmp";
        public const string Dds = "Dds";
        public const string Emf = "Emf";
        public const string Gif = "Gif";
        public const string Hdp = "Hdp";
        public const string Jpeg = "Jpeg";
        public const string Png = "Png";
        public const string Tiff = "Tiff";
        public const string Wmf = "Wmf";

        public const string Unknown = "Unknown";

        private static readonly string[] AllListStorage =
        {
            Bmp,
            Dds,
            Emf,
            Gif,
            Hdp,
            Jpeg,
            Png,
            Tiff,
            Wmf
        };

        public IEnumerator<string> GetEnumerator()
        {
            // Casting the array to IEnumerable<string> gives a typed enumerator, while the
            // non-generic method returns the array's own enumerator over the same storage.
            return ((IEnumerable<string>) AllListStorage).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return AllListStorage.GetEnumerator();
        }
    }
}
