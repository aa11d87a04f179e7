/*
 * Names the image codec choices as string constants, and its enumeration yields Gdi and then Wic.
 * Unknown is defined alongside them but is never yielded. Both enumerator forms read the same
 * static array.
 */
using System.Collections;
using System.Collections.Generic;

namespace CalneDor.Base.Pictures
{
    public sealed class CommonImageCodecs : IEnumerable<string>
    {
        private CommonImageCodecs() {}

        public const string Gdi = "Gdi";
        public const string Wic = "Wic";

        public const string Unknown = "Unknown";

        private static readonly string[] AllListStorage =
        {
            Gdi,
            Wic,
        };

        public IEnumerator<string> GetEnumerator()
        {
            return ((IEnumerable<string>) AllListStorage).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return AllListStorage.GetEnumerator();
        }
    }
}
