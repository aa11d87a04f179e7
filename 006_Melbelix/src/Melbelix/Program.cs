using System.Globalization;
using System.Threading;

namespace Melbelix
{
    /// <summary>
    /// Stato della sessione dei dialoghi Melbelix: il documento AutoCAD attivo e la lingua dell'interfaccia.
    /// </summary>
    public static class Program
    {
        private static AnDocument m_cAnDocument = new AnDocument();

        /// <summary>
        /// Il documento attivo, il suo editor e il suo database di XData.
        /// </summary>
        internal static AnDocument AnDocument
        {
            get { return m_cAnDocument; }
        }

        /// <summary>
        /// Numeri con il punto decimale, qualunque sia la lingua del sistema, come li leggono i dialoghi.
        /// </summary>
        public static void InitializeLanguage()
        {
            CultureInfo ci = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";
            Thread.CurrentThread.CurrentCulture = ci;
        }
    }
}
