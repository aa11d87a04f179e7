using System;
using System.Globalization;
using System.Windows.Forms;

namespace Melbelix
{
    /// <summary>
    /// Utilità: numeri da testo, angoli, messaggi.
    /// </summary>
    public static class AnUtil
    {
        /// <summary>
        /// Numero da testo con '.' o ',' come separatore decimale; 0 se non è un numero.
        /// </summary>
        public static double ConvertToDouble(string csExpression)
        {
            double dValue = 0;
            if (string.IsNullOrEmpty(csExpression)) return 0;
            double.TryParse(csExpression.Trim().Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out dValue);
            return dValue;
        }

        public static double GetRadianti(double dGradi)
        {
            return dGradi * Math.PI / 180.0;
        }

        /// <summary>
        /// Vero se il testo è un numero (con '.' o ',').
        /// </summary>
        public static bool IsNumeric(string csValue)
        {
            double dValue;
            return !string.IsNullOrEmpty(csValue) && double.TryParse(csValue.Trim().Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out dValue);
        }

        public static void AnpMessageWarning(string csMessage)
        {
            MessageBox.Show(csMessage, "Melbelix", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void AnpMessageError(string csMessage)
        {
            MessageBox.Show(csMessage, "Melbelix", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
