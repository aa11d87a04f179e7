/*
 * Holds a private check that matches the second argument against a PF-style code pattern using a
 * regex.
 */
using System.Text.RegularExpressions;

namespace Norrimex.Class.Support
{
    internal class CatastoHelper
    {
        private static bool SamePF(string s, string s2)
        {
            static bool IsPF(string v) => Regex.IsMatch(v, @"^PF(EDM)?\d{2}/\d{4}/[A-Z0-9]+$");
            return IsPF(s2);
        }
    }
}
