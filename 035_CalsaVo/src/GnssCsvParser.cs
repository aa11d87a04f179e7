using System.Globalization;

namespace CalsaVo;

/// <summary>
/// Parser CSV per dati GNSS esportati da CHCNAV CHC iRTK2 SmartCHC
/// </summary>
public static class GnssCsvParser
{
    /// <summary>
    /// Legge e parsa un file CSV GNSS accedendo alle colonne per nome
    /// </summary>
    public static IReadOnlyList<GnssSurveyRecord> Parse(string filePath)
    {
        var lines = File.ReadAllLines(filePath);
        // A file holding only a header, or an empty file, gives an empty list.
        if (lines.Length <= 1) return Array.Empty<GnssSurveyRecord>();

        // Split header preservando colonne vuote
        var headers = SplitCsvLine(lines[0]);

        // Rimuovi colonne trailing vuote
        headers = TrimTrailingEmpty(headers);

        // Crea mappa nome colonna → indice (basato su nome, non su posizione fisica)
        var colMap = headers
            .Select((name, idx) => (name: name.Trim(), idx))
            .ToDictionary(x => x.name, x => x.idx, StringComparer.OrdinalIgnoreCase);

        var records = new List<GnssSurveyRecord>();

        for (int i = 1; i < lines.Length; i++)
        {
            if (string.IsNullOrWhiteSpace(lines[i])) continue;

            var cols = SplitCsvLine(lines[i]);

            // Verifica che abbiamo almeno quante colonne ci aspettiamo dall'header
            if (cols.Length < headers.Length) continue;

            // Accedi per nome colonna, non per indice fisso
            string S(string colName) => colMap.TryGetValue(colName, out int idx) ? cols[idx] : "";
            double D(string colName) => ParseDouble(S(colName));

            var record = new GnssSurveyRecord
            {
                BaseId = S("Base"),
                BaseLatDms = S("Base Lat."),
                BaseLonDms = S("Base Lon."),
                BaseHeight = D("Base H."),
                BaseEcefX = D("Base ECEF X"),
                BaseEcefY = D("Base ECEF Y"),
                BaseEcefZ = D("Base ECEF Z"),
                BaseAntennaHeight = D("Base H.Ant."),
                PointName = S("Nome"),
                LatitudeDms = S("Punto Lat."),
                LongitudeDms = S("Punto Lon."),
                PointHeight = D("Punto H."),
                PointEcefX = D("Punto ECEF X"),
                PointEcefY = D("Punto ECEF Y"),
                PointEcefZ = D("Punto ECEF Z"),
                RoverAntennaHeight = D("Rover H.Ant."),
                Code = S("Codice"),
                Description = S("Desc."),
                Satellites = S("Satelliti"),
                Gdop = D("GDOP"),
                Hrms = D("HRMS"),
                Vrms = D("VRMS"),
                Solution = S("Soluzione")
            };

            record.LatitudeDecimal = TryParseDms(record.LatitudeDms);
            record.LongitudeDecimal = TryParseDms(record.LongitudeDms);
            record.BaseLatDecimal = TryParseDms(record.BaseLatDms);
            record.BaseLonDecimal = TryParseDms(record.BaseLonDms);

            records.Add(record);
        }

        return records;
    }

    /// <summary>
    /// Splitta una riga CSV preservando colonne vuote in mezzo.
    /// </summary>
    private static string[] SplitCsvLine(string line)
    {
        // A field that opens with a quote may contain commas; doubled quotes inside it stand for
        // one quote. A quote inside an unquoted field is kept as it is.
        var fields = new List<string>();
        var sb = new System.Text.StringBuilder();
        bool inQuotes = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (inQuotes)
            {
                if (c == '"')
                {
                    if (i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); i++; }
                    else inQuotes = false;
                }
                else sb.Append(c);
            }
            else if (c == '"' && sb.Length == 0) inQuotes = true;
            else if (c == ',') { fields.Add(sb.ToString()); sb.Clear(); }
            else sb.Append(c);
        }
        fields.Add(sb.ToString());
        return fields.ToArray();
    }

    /// <summary>
    /// Rimuove colonne trailing vuote (artefatto del terminatore CRLF).
    /// </summary>
    private static string[] TrimTrailingEmpty(string[] cols)
    {
        int len = cols.Length;
        while (len > 0 && string.IsNullOrEmpty(cols[len - 1])) len--;
        return len == cols.Length ? cols : cols.Take(len).ToArray();
    }

    private static double ParseDouble(string value)
    {
        // Unparsable or empty numbers become 0, so a value that was missing cannot be told apart
        // from a real zero.
        return double.TryParse(
            value,
            NumberStyles.Any,
            CultureInfo.InvariantCulture,
            out double result) ? result : 0;
    }

    private static double? TryParseDms(string dms)
    {
        if (string.IsNullOrWhiteSpace(dms)) return null;

        var parts = dms.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // DMS must be exactly three space-separated numbers, for example "40 54 36" gives 40.91;
        // any hemisphere letter or degree sign makes this return null.
        if (parts.Length != 3) return null;

        if (!double.TryParse(parts[0], CultureInfo.InvariantCulture, out double deg)) return null;
        if (!double.TryParse(parts[1], CultureInfo.InvariantCulture, out double min)) return null;
        if (!double.TryParse(parts[2], CultureInfo.InvariantCulture, out double sec)) return null;

        // A negative value applies only to the degrees, so "-40 30 0" gives -39.5, not -40.5.
        return deg + min / 60.0 + sec / 3600.0;
    }
}
