/*
 * Writes stake points to a semicolon-separated UTF-8 file: a '#' line naming the coordinate
 * system, the header row, then one row per point with x and y to three decimals and elevation to
 * two.
 */
using System.Globalization;
using System.Text;
using GallaTra.Core.Models;

namespace GallaTra.Data.Export;

/// <summary>
/// Esporta i punti-picchetto nel formato <c>id;x;y;quota</c>. Il
/// <c>sistemaCoordinate</c> viene scritto come commento in testa al file.
/// </summary>
public static class PicchettiCsvExporter
{
    public static void Esporta(string percorsoFile, IReadOnlyList<(string Id, double X, double Y, double? Z)> punti, string sistemaCoordinate)
    {
        var testo = new StringBuilder();
        testo.AppendLine($"# Sistema di coordinate: {sistemaCoordinate}");
        testo.AppendLine("id;x;y;quota");
        foreach (var (id, x, y, z) in punti)
        {
            // A missing elevation leaves the last field empty, so the row keeps four fields, e.g.
            // "P1;10.000;20.000;".
            var zTesto = z.HasValue ? z.Value.ToString("0.00", CultureInfo.InvariantCulture) : "";
            testo.AppendLine($"{id};{x.ToString("0.000", CultureInfo.InvariantCulture)};{y.ToString("0.000", CultureInfo.InvariantCulture)};{zTesto}");
        }
        File.WriteAllText(percorsoFile, testo.ToString(), Encoding.UTF8);
    }
}
