namespace EvroTec.ProDoc.Domain;

/// <summary>
/// Remove de uma URL o parâmetro de query de sessão "_tk", para que o testemunho não seja guardado.
/// </summary>
public static class ProDocUrl
{
    /// <summary>Nome do parâmetro de query removido de uma URL; qualquer outro fica intacto.</summary>
    public const string TokenParameterName = "_tk";

    /// <summary>
    /// Devolve a mesma URL sem o parâmetro "_tk" da query, ou a própria, textualmente, se não há nada a remover.
    /// O resto da URL não é normalizado.
    /// </summary>
    public static string RemoveTokenParameter(string url)
    {
        if (string.IsNullOrEmpty(url))
            return url;

        // The fragment is split off first, so a '?' inside the fragment is never treated as the
        // query start.
        int numberSign = url.IndexOf('#');
        string fragment = numberSign < 0 ? "" : url.Substring(numberSign);
        string withoutFragment = numberSign < 0 ? url : url.Substring(0, numberSign);

        int queryMark = withoutFragment.IndexOf('?');
        // Without a query there is nothing to strip, and the input is returned unchanged.
        if (queryMark < 0)
            return url;

        string basePart = withoutFragment.Substring(0, queryMark);
        string query = withoutFragment.Substring(queryMark + 1);

        List<string> kept = new();
        bool removed = false;
        // Empty pairs such as those from "&&" are dropped, but only when a token pair is also
        // removed. For example, "a?x=1&_tk=abc#f" gives "a?x=1#f" and "a?_tk=1" gives "a".
        foreach (string pair in query.Split('&')) {
            if (pair.Length == 0)
                continue;

            if (IsTokenPair(pair))
                removed = true;
            else
                kept.Add(pair);
        }

        // Nada removido: a URL fica como estava. Sem outros parâmetros, perde também o "?".
        if (!removed)
            return url;
        if (kept.Count == 0)
            return basePart + fragment;

        return basePart + "?" + string.Join("&", kept) + fragment;
    }

    /// <summary>Verdadeiro se a query contém "_tk".</summary>
    public static bool ContainsTokenParameter(string url)
        => !string.IsNullOrEmpty(url) && !string.Equals(RemoveTokenParameter(url), url, StringComparison.Ordinal);

    private static bool IsTokenPair(string pair)
    {
        int equal = pair.IndexOf('=');
        string name = equal < 0 ? pair : pair.Substring(0, equal);
        try {
            // '+' is read as a space and percent escapes are decoded, so "%5Ftk" also matches.
            name = Uri.UnescapeDataString(name.Replace('+', ' '));
        } catch (UriFormatException) {
            // Um par mal codificado é comparado tal como está.
        }

        // Case is ignored, so "_TK" is removed as well.
        return string.Equals(name, TokenParameterName, StringComparison.OrdinalIgnoreCase);
    }
}
