/*
 * Reads and writes a line-based text format of named section profiles. Each profile is a header
 * line starting with '*' that holds a name and an optional description, followed by one geometry
 * line describing either a circle or a polyline. ParseFile and ParseContent only turn their input
 * into an array of lines for ParseLines, which pairs each header with the next non-empty line and
 * sends that line through ParseGeometry to ParseCircle or ParsePolyline. Every problem becomes a
 * failed StyleParseResult with a 1-based line number instead of an exception, so one bad style
 * does not stop the rest of the file. Serialize writes SectionProfile objects back in the same
 * format.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;

namespace EvroTec.Core.BIM;

/// <summary>
/// Parser per file di stili di profilo BIM di EvroTec (.evrotec).
/// Formato coordinate: X = orizzontale (mm), Y = verticale/quota (mm).
/// </summary>
public static class EvroTecSectionsParser
{
    /// <summary>
    /// Everything from ';' to the end of a line is dropped before parsing, including text inside a
    /// style description.
    /// </summary>
    private const char COMMENT_CHAR   = ';';
    private const char STYLE_PREFIX   = '*';
    private const char TOKEN_SEPARATOR = ',';
    private const string TOKEN_CIRCLE = "C";
    private const string TOKEN_POLY   = "P";
    private const string TOKEN_BULGE  = "B";
    /// <summary>
    /// NaN marks a vertex whose height is parametric (token H); it must be tested with
    /// double.IsNaN, because NaN never compares equal to itself.
    /// </summary>
    private const double PARAMETRIC_H = double.NaN;
    /// <summary>
    /// Serves as the smallest accepted circle radius: any radius at or below 1e-6 is rejected.
    /// </summary>
    private const double COORD_TOLERANCE = 1e-6;

    /// <summary>
    /// Legge e analizza un file .evrotec dal percorso indicato.
    /// </summary>
    public static IReadOnlyList<StyleParseResult> ParseFile(string filePath)
    {
        // An empty or whitespace-only path is also reported with ArgumentNullException, not only a
        // null one.
        if (string.IsNullOrWhiteSpace(filePath))
            throw new ArgumentNullException(nameof(filePath));

        if (!File.Exists(filePath))
            throw new FileNotFoundException(
                $"File .evrotec non trovato: '{filePath}'", filePath);

        string[] lines = File.ReadAllLines(filePath, Encoding.UTF8);
        return ParseLines(lines);
    }

    /// <summary>
    /// Analizza il contenuto di un file .evrotec già caricato in memoria.
    /// </summary>
    public static IReadOnlyList<StyleParseResult> ParseContent(string content)
    {
        if (content == null) throw new ArgumentNullException(nameof(content));
        // "\r\n" is listed first so that a Windows line ending splits once instead of leaving an
        // extra empty line. Empty lines are kept so that line numbers in errors match the source.
        string[] lines = content.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
        return ParseLines(lines);
    }

    // ── Core parser ───────────────────────────────────────────────

    private static IReadOnlyList<StyleParseResult> ParseLines(string[] lines)
    {
        var results = new List<StyleParseResult>();
        // i always points at the next line to read. Because it is incremented right after a line
        // is read, it then equals that line's 1-based number.
        int i = 0;

        while (i < lines.Length)
        {
            string raw  = lines[i];
            i++;
            string line = StripComment(raw).Trim();

            // Blank lines and comment-only lines are skipped both here and in the inner loop.
            if (line.Length == 0) continue;

            if (line[0] == STYLE_PREFIX)
            {
                // Captured before the inner loop advances i, so failures about this style point at
                // the header line.
                int headerLine = i;
                if (!TryParseHeader(line, out string name, out string description))
                {
                    results.Add(StyleParseResult.Fail($"Header stile malformato: '{line}'", headerLine));
                    continue;
                }

                string? geometryLine = null;
                int geometryLineNo   = -1;
                bool nextHeaderFound = false;

                // Only the first non-empty line after the header is taken as geometry. Any further
                // lines that are not headers reach the outer else branch, and each is reported as
                // geometry without a header.
                while (i < lines.Length)
                {
                    string g        = lines[i];
                    string stripped = StripComment(g).Trim();
                    i++;

                    if (stripped.Length == 0) continue;

                    if (stripped[0] == STYLE_PREFIX)
                    {
                        results.Add(StyleParseResult.Fail(
                            $"Stile '{name}': nessuna riga geometrica trovata.", headerLine));
                        // Steps back one line so the outer loop re-reads this header as the start
                        // of the next style instead of skipping it.
                        i--;
                        nextHeaderFound = true;
                        break;
                    }

                    geometryLine   = stripped;
                    geometryLineNo = i;
                    break;
                }

                if (nextHeaderFound) continue;

                // Reached when the header is the last non-empty line of the input.
                if (geometryLine == null)
                {
                    results.Add(StyleParseResult.Fail(
                        $"Stile '{name}': file terminato senza riga geometrica.", headerLine));
                    continue;
                }

                StyleParseResult result = ParseGeometry(name, description, geometryLine, geometryLineNo);
                results.Add(result);
            }
            else
            {
                results.Add(StyleParseResult.Fail(
                    $"Riga geometrica senza header stile: '{line}'", i));
            }
        }

        return results.AsReadOnly();
    }

    // ── Header parsing ────────────────────────────────────────────

    private static bool TryParseHeader(string line, out string name, out string description)
    {
        // name only has meaning when the method returns true. The empty default description means
        // a header such as "*TUBE" has no description.
        name = null!; description = string.Empty;
        string content = line.Substring(1).Trim();
        if (content.Length == 0) return false;

        // Only the first comma splits, so "*tube, round, small" gives the name TUBE and the
        // description "round, small". Names are upper-cased, so case in the file does not matter.
        int commaIdx = content.IndexOf(TOKEN_SEPARATOR);
        if (commaIdx < 0)
        {
            name = content.Trim().ToUpperInvariant();
        }
        else
        {
            name        = content.Substring(0, commaIdx).Trim().ToUpperInvariant();
            description = content.Substring(commaIdx + 1).Trim();
        }

        // Rejects headers such as "*,text" where the name part is empty.
        return name.Length > 0;
    }

    // ── Geometry parsing — dispatch ───────────────────────────────

    private static StyleParseResult ParseGeometry(
        string styleName, string description, string line, int lineNo)
    {
        // Split always returns at least one element, so the check below actually catches a line
        // whose first token is blank, such as ",10".
        string[] rawTokens = line.Split(TOKEN_SEPARATOR);
        for (int t = 0; t < rawTokens.Length; t++) rawTokens[t] = rawTokens[t].Trim();

        if (rawTokens.Length == 0 || rawTokens[0].Length == 0)
            return StyleParseResult.Fail($"Stile '{styleName}': riga geometrica vuota.", lineNo);

        // The type token is not case-sensitive: "c" and "C" both select a circle.
        string type = rawTokens[0].ToUpperInvariant();

        return type switch
        {
            TOKEN_CIRCLE => ParseCircle(styleName, description, rawTokens, lineNo),
            TOKEN_POLY   => ParsePolyline(styleName, description, rawTokens, lineNo),
            _            => StyleParseResult.Fail(
                $"Stile '{styleName}': token tipo sconosciuto '{rawTokens[0]}'. " +
                $"Atteso 'C' (cerchio) o 'P' (polilinea).", lineNo)
        };
    }

    // ── Circle parsing ────────────────────────────────────────────

    private static StyleParseResult ParseCircle(
        string styleName, string description, string[] tokens, int lineNo)
    {
        // Tokens after the radius are ignored, so "C,50,7" builds a circle of radius 50.
        if (tokens.Length < 2)
            return StyleParseResult.Fail(
                $"Stile '{styleName}': C richiede un raggio. Formato: C,<raggio>", lineNo);

        if (!TryParseDouble(tokens[1], out double radius))
            return StyleParseResult.Fail(
                $"Stile '{styleName}': raggio non valido '{tokens[1]}'.", lineNo);

        if (radius <= COORD_TOLERANCE)
            return StyleParseResult.Fail(
                $"Stile '{styleName}': il raggio deve essere > 0 (trovato {radius}).", lineNo);

        // Any exception from building the profile becomes a failure, so the caller still gets one
        // result for this style.
        try
        {
            var profile = new SectionProfile(styleName, description, radius, SectionProfileSource.File);
            return StyleParseResult.Ok(profile, lineNo);
        }
        catch (Exception ex)
        {
            return StyleParseResult.Fail(
                $"Stile '{styleName}': errore costruzione Circle — {ex.Message}", lineNo);
        }
    }

    // ── Polyline parsing ──────────────────────────────────────────

    private static StyleParseResult ParsePolyline(
        string styleName, string description, string[] tokens, int lineNo)
    {
        // Walks the tokens from left to right with cursor, using two tokens for an X,Y pair, four
        // for a B group and one for a lone H. For example, "P,0,0,100,H,B,200,0,0.5" gives (0,0),
        // a parametric vertex (100,NaN) and an arc vertex (200,0) with bulge 0.5, and sets
        // hasParamH.
        var vertices = new List<ProfileVertex>();
        bool hasParamH = false;
        int cursor = 1;

        while (cursor < tokens.Length)
        {
            string cur = tokens[cursor];
            string curUp = cur.ToUpperInvariant();

            // A lone H copies the X of the previous vertex, or uses 0 when there is none. In that
            // second case the vertex is the first one, so ValidateParametricH rejects it.
            if (curUp == "H") // H isolato: quota parametrica sulla X del vertice precedente
            {
                double prevX = vertices.Count > 0 ? vertices[vertices.Count - 1].X : 0.0;
                vertices.Add(new ProfileVertex(prevX, PARAMETRIC_H, 0.0));
                hasParamH = true;
                cursor++;
            }
            else if (curUp == TOKEN_BULGE)
            {
                // A B group needs three more tokens, so cursor+3 must still be a valid index.
                if (cursor + 3 >= tokens.Length)
                    return StyleParseResult.Fail(
                        $"Stile '{styleName}': token B incompleto alla posizione {cursor}. " +
                        $"Formato: B,x,y,<bulge>", lineNo);

                if (!TryParseDouble(tokens[cursor + 1], out double bx))
                    return StyleParseResult.Fail(
                        $"Stile '{styleName}': coordinata X non valida dopo B: '{tokens[cursor + 1]}'", lineNo);

                if (!TryParseDouble(tokens[cursor + 2], out double by))
                    return StyleParseResult.Fail(
                        $"Stile '{styleName}': coordinata Y non valida dopo B: '{tokens[cursor + 2]}'", lineNo);

                if (!TryParseDouble(tokens[cursor + 3], out double bv))
                    return StyleParseResult.Fail(
                        $"Stile '{styleName}': valore bulge non valido: '{tokens[cursor + 3]}'", lineNo);

                vertices.Add(new ProfileVertex(bx, by, bv));
                cursor += 4;
            }
            else // È una coordinata X
            {
                if (cursor + 1 >= tokens.Length)
                    return StyleParseResult.Fail(
                        $"Stile '{styleName}': coordinata Y mancante dopo X='{tokens[cursor]}' " +
                        $"alla posizione {cursor}.", lineNo);

                if (!TryParseDouble(tokens[cursor], out double x))
                    return StyleParseResult.Fail(
                        $"Stile '{styleName}': coordinata X non valida: '{tokens[cursor]}'", lineNo);

                // A Y token of H, in any case, makes the vertex parametric instead of being parsed
                // as a number.
                bool isParamH = tokens[cursor + 1].ToUpperInvariant() == "H"; // quota parametrica

                if (isParamH)
                {
                    vertices.Add(new ProfileVertex(x, PARAMETRIC_H, 0.0));
                    hasParamH = true;
                    cursor += 2;
                }
                else
                {
                    if (!TryParseDouble(tokens[cursor + 1], out double y))
                        return StyleParseResult.Fail(
                            $"Stile '{styleName}': coordinata Y non valida: '{tokens[cursor + 1]}'", lineNo);

                    vertices.Add(new ProfileVertex(x, y, 0.0));
                    cursor += 2;
                }
            }
        }

        // Fewer than two vertices cannot form a polyline, so "P" alone or "P,5,5" fails here.
        if (vertices.Count < 2)
            return StyleParseResult.Fail(
                $"Stile '{styleName}': profilo polilinea richiede almeno 2 vertici " +
                $"(trovati {vertices.Count}).", lineNo);

        StyleParseResult? hValidation = ValidateParametricH(styleName, vertices, lineNo);
        if (hValidation != null) return hValidation;

        try
        {
            var profile = new SectionProfile(
                styleName,
                description,
                vertices.AsReadOnly(),
                true,
                hasParamH,
                SectionProfileSource.File);
            return StyleParseResult.Ok(profile, lineNo);
        }
        catch (Exception ex)
        {
            return StyleParseResult.Fail(
                $"Stile '{styleName}': errore costruzione Polyline — {ex.Message}", lineNo);
        }
    }

    /// <summary>
    /// Returns null when the vertices are acceptable, otherwise the failure to report. Only a
    /// parametric height on the first vertex is rejected; NaN heights on later vertices pass.
    /// </summary>
    private static StyleParseResult? ValidateParametricH(
        string styleName, List<ProfileVertex> vertices, int lineNo)
    {
        for (int i = 0; i < vertices.Count; i++)
        {
            if (double.IsNaN(vertices[i].Y) && i == 0)
                return StyleParseResult.Fail(
                    $"Stile '{styleName}': token H non può essere il primo vertice.", lineNo);
        }
        return null;
    }

    // ── Helpers ───────────────────────────────────────────────────

    private static string StripComment(string line)
    {
        // The first ';' ends the content, so a semicolon can never be part of a name, description
        // or value.
        int idx = line.IndexOf(COMMENT_CHAR);
        return idx < 0 ? line : line.Substring(0, idx);
    }

    /// <summary>
    /// Invariant culture makes '.' the only decimal separator, which fits because ',' already
    /// separates tokens. A leading sign and exponents such as 1e3 are accepted.
    /// </summary>
    private static bool TryParseDouble(string s, out double value) =>
        double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    // ── Serializzatore ────────────────────────────────────────────

    public static string Serialize(IEnumerable<SectionProfile> profiles)
    {
        if (profiles == null) throw new ArgumentNullException(nameof(profiles));

        var sb = new StringBuilder();
        // These header lines start with ';', so the parser reads them back as comments.
        sb.AppendLine($"{COMMENT_CHAR} EvroTec Section Styles File");
        sb.AppendLine($"{COMMENT_CHAR} Generato da EvroTec.Core.BIM.EvroTecSectionsParser");
        sb.AppendLine($"{COMMENT_CHAR} Unità coordinate: mm (sistema locale del profilo)");
        sb.AppendLine();

        foreach (SectionProfile p in profiles)
        {
            // Names are written as stored and upper-cased again on reading. A description
            // containing commas survives because only the first comma splits the header.
            sb.AppendLine($"{STYLE_PREFIX}{p.Name},{p.Description}");

            if (p.Type == SectionProfileType.Circle)
            {
                // The radius uses default double formatting, while polyline values below use G6,
                // which keeps six significant digits: 1234.5678 is written as 1234.57.
                sb.AppendLine($"C,{p.Radius.ToString(CultureInfo.InvariantCulture)}");
            }
            else
            {
                var geom = new StringBuilder(TOKEN_POLY);
                foreach (ProfileVertex v in p.Vertices)
                {
                    // NaN heights are written back as H, so parametric vertices are read back as
                    // parametric.
                    string yStr = double.IsNaN(v.Y)
                        ? "H"
                        : v.Y.ToString("G6", CultureInfo.InvariantCulture);

                    // Arc vertices are written as a B,x,y,bulge group, which matches the four
                    // tokens ParsePolyline consumes. The bulge uses G9 to keep more digits than
                    // the coordinates.
                    if (v.HasArc)
                    {
                        geom.Append($",{TOKEN_BULGE},{v.X.ToString("G6", CultureInfo.InvariantCulture)}");
                        geom.Append($",{yStr}");
                        geom.Append($",{v.Bulge.ToString("G9", CultureInfo.InvariantCulture)}");
                    }
                    else
                    {
                        geom.Append($",{v.X.ToString("G6", CultureInfo.InvariantCulture)}");
                        geom.Append($",{yStr}");
                    }
                }
                sb.AppendLine(geom.ToString());
            }

            // A blank line separates styles; ParseLines skips it when reading.
            sb.AppendLine();
        }

        return sb.ToString();
    }
}
