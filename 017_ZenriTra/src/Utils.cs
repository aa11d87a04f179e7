using System.Globalization;

namespace ZenriTra
{
    // Conversioni dei valori letti come testo (XData, file)
    internal static class Utils
    {
        /// <summary>
        /// Converte il testo in intero; se il testo non è un intero nValue resta com'era e ritorna false.
        /// </summary>
        public static bool ToInt(string csValue, ref int nValue)
        {
            if (int.TryParse(csValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n))
            {
                nValue = n;
                return true;
            }
            return false;
        }
    }
}
