/*
 * Validates form-style text input. IsLetter, IsDecimal and IsDateTime accept null or empty text,
 * and IsNumeric accepts empty or whitespace-only text, so optional fields pass. Each NotEmpty
 * partner rejects null or empty text and otherwise calls the plain check. Numbers and dates are
 * parsed with the current culture. IsValidEmail and IsValidTelephone reject empty text and match
 * it against patterns from the public GetRegExpr methods.
 */
using System;
using System.Globalization;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading;

namespace Utility
{
    public class Validation
    {
        #region IsNumeric

        public static bool IsNumeric(string csText)
        {
            // Trimming makes whitespace-only text count as empty and therefore valid. A null
            // argument throws here.
            csText = csText.Trim();
            if (string.IsNullOrEmpty(csText))
            {
                return true;
            }
            else
            {
                int nInt = 0;

                // Accepts only whole numbers in the Int32 range with an optional sign.
                // "3000000000" and "1.5" are both rejected.
                return Int32.TryParse(csText, out nInt);
            }
        }

        public static bool IsNumericNotEmpty(string csText)
        {
            if (string.IsNullOrEmpty(csText))
            {
                return false;
            }
            else
            {
                // "  " passes the empty check here but becomes empty after trimming, so
                // IsNumericNotEmpty returns true for it.
                return IsNumeric(csText);
            }
        }
        #endregion

        #region IsLetter

        public static bool IsLetter(string csText)
        {
            if (string.IsNullOrEmpty(csText))
            {
                return true;
            }
            else
            {
                // Control characters such as tab or newline are accepted along with letters.
                // Spaces and digits are not, so "ab c" fails.
                return Array.TrueForAll(csText.ToCharArray(), c => char.IsLetter(c) || char.IsControl(c));
            }
        }

        public static bool IsLetterNotEmpty(string csText)
        {
            if (string.IsNullOrEmpty(csText))
            {
                return false;
            }
            else
            {
                return IsLetter(csText);
            }
        }

        #endregion

        #region IsNotEmpty

        public static bool IsNotEmpty(string csText)
        {
            if (string.IsNullOrEmpty(csText))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion

        #region IsDecimal

        public static bool IsDecimal(string csText)
        {
            if (string.IsNullOrEmpty(csText))
            {
                return true;
            }
            else
            {
                double nDouble = 0;

                // Uses the current culture and allows thousands separators and exponents, so "1e3"
                // counts as a decimal.
                return Double.TryParse(csText, out nDouble);
            }
        }

        public static bool IsDecimalNotEmpty(string csText)
        {
            if (string.IsNullOrEmpty(csText))
            {
                return false;
            }
            else
            {
                return IsDecimal(csText);
            }
        }
        #endregion

        #region IsDateTime
        public static bool IsDateTime(string csText)
        {
            if (string.IsNullOrEmpty(csText))
            {
                return true;
            }
            else
            {
                DateTime nDate;

                // The current thread's culture decides the accepted date order and separators.
                return DateTime.TryParse(csText, Thread.CurrentThread.CurrentCulture, DateTimeStyles.None, out nDate);
            }
        }

        public static bool IsDateTimeNotEmpty(string csText)
        {
            if (string.IsNullOrEmpty(csText))
            {
                return false;
            }
            else
            {
                return IsDateTime(csText);
            }
        }
        #endregion

        #region IsValidEmail

        public static string GetRegExprEmail()
        {
            // The character classes list only lowercase letters, so addresses with capitals need
            // case-insensitive matching. The domain needs at least one dot, so "a@b" does not
            // match.
            string csRegEx = "[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?";

            return csRegEx;
        }

        public static bool IsValidEmail(string csText)
        {
            if (string.IsNullOrEmpty(csText))
            {
                return false;
            }
            else
            {
                try
                {
                    string csRegEx = GetRegExprEmail();

                    // \A and \z anchor the pattern to the whole input, so any extra leading text
                    // or a trailing newline makes the match fail.
                    return Regex.IsMatch(csText, "\\A(?:" + csRegEx + ")\\z", RegexOptions.IgnoreCase);
                }
                catch
                {
                    // Any regex exception counts as an invalid address.
                    return false;
                }
            }
        }
        #endregion

        #region IsValidTelephone

        public static string GetRegExprTelephone()
        {
            // Anchored with ^ and $. "+39 06 1234567" matches as prefix +39, block 06, then
            // 1234567. Because one prefix alternative is empty, "06 1234567" with no prefix also
            // matches.
            string csRegEx = @"^(((\+|0)([1-9]{1})([0-9]{1,2}))|((\+1|01)(\s)([2-8])([0-9]{2}))|(())|((3)([0-9]{2})))(\s)?([0-9]{2,4})(\s)?([0-9]+)$";

            return csRegEx;
        }

        public static bool IsValidTelephone(string csText)
        {
            if (string.IsNullOrEmpty(csText))
            {
                return false;
            }
            else
            {
                try
                {
                    string csRegEx = GetRegExprTelephone();

                    // Trims before matching, so surrounding whitespace does not fail an otherwise
                    // valid number.
                    return Regex.IsMatch(csText.Trim(), csRegEx, RegexOptions.IgnoreCase);
                }
                catch
                {
                    return false;
                }
            }
        }
        #endregion

    }
}
