namespace Utility
{
    /// <summary>
    /// Check-digit test for an 11-digit Italian VAT number.
    /// </summary>
    public class VatCodeIT
    {
        /// <summary>
        /// For digit d this holds 2d with its two digits summed, e.g. 7 becomes 14, then 1+4=5.
        /// </summary>
        static int[] ListaPari = new[] { 0, 2, 4, 6, 8, 1, 3, 5, 7, 9 };

        // Check Partita IVA
        public static bool VatCodeCheck(string csVatCode)
        {
            // Lunghezza della partita
            if (csVatCode.Length < 11)
            {
                // Shorter input is left-padded with zeros, so "123" is checked as "00000000123".
                csVatCode = csVatCode.PadLeft(11, '0');
            }

            // Non corrisponde!? Errore...
            if (csVatCode.Length != 11)
            {
                return false;
            }

            // Stringa di valori "validi"
            string csNumeri = "0123456789";

            int iCheck = 0;
            int i;

            for (i = 0; i < 11; i++)
            {
                // Valore corrente da controllare
                string s = csVatCode.Substring(i, 1);

                // Ricerco il valore nella stringa "lista dei validi"
                int iValVal = csNumeri.IndexOf(s);

                // Se non lo trovo, errore
                if (iValVal == -1)
                    return false;

                // Valore numerico
                int iVal = int.Parse(s);

                // Caratteri in posizione dispari
                if (i % 2 == 1)
                {
                    iVal = ListaPari[iValVal];
                }
                iCheck += iVal;
            }

            // A total of zero is refused, so an all-zero number never passes.
            if ((iCheck % 10 == 0) && (iCheck != 0))
                return true;

            return false;
        }
    }

}
