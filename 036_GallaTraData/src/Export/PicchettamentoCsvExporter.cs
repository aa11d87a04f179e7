/*
 * Writes stake-out points as a semicolon-separated UTF-8 file: a fixed header row, then one row
 * per point in list order, with east and north to three decimals; an empty list gives a
 * header-only file.
 */
using System.Globalization;
using System.Text;

namespace GallaTra.Data.Export;

/// <summary>
/// Esporta la lista dei punti di picchettamento, struttura <c>id;est;nord</c>.
/// </summary>
public static class PicchettamentoCsvExporter
{
    public static void Esporta(string percorsoFile, IReadOnlyList<(string Id, double Est, double Nord)> punti)
    {
        var testo = new StringBuilder();
        testo.AppendLine("id;est;nord");
        foreach (var (id, est, nord) in punti)
            testo.AppendLine($"{id};{est.ToString("0.000", CultureInfo.InvariantCulture)};{nord.ToString("0.000", CultureInfo.InvariantCulture)}");
        File.WriteAllText(percorsoFile, testo.ToString(), Encoding.UTF8);
    }
}
