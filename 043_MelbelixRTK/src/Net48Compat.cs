namespace System.IO.Enumeration
{
    /// <summary>
    /// net48 lacks FileSystemName (.NET Core 3+); the one member this code calls: simple '*' and '?'
    /// wildcard matching of a whole name, case-insensitive by default.
    /// </summary>
    internal static class FileSystemName
    {
        public static bool MatchesSimpleExpression(string expression, string name, bool ignoreCase = true)
        {
            var cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            bool Match(int e, int n)
            {
                while (e < expression.Length)
                {
                    char c = expression[e];
                    if (c == '*')
                    {
                        for (int k = n; k <= name.Length; k++)
                            if (Match(e + 1, k)) return true;
                        return false;
                    }
                    if (n >= name.Length) return false;
                    if (c != '?' && string.Compare(expression, e, name, n, 1, cmp) != 0) return false;
                    e++; n++;
                }
                return n == name.Length;
            }
            return Match(0, 0);
        }
    }
}
