using System.Globalization;
using GallaTra.Core.Enums;
using GallaTra.Core.Geodesy;
using GallaTra.Core.Models;

namespace GallaTra.Data.Importers;

/// <summary>
/// Importa il rilievo odierno (lista punti) da un CSV separato da <c>;</c>:
/// intestazione «id;est;nord[;...]» per coordinate piane UTM, altrimenti
/// «id;lat;lon[;...]» con coordinate geografiche WGS84; una riga per punto rilevato.
/// </summary>
public class RilievoAttualeImporter
{
    /// <summary>
    /// Restituisce i punti letti e un elenco di avvisi: le righe malformate si segnalano
    /// e si continua con le altre.
    /// </summary>
    public (IReadOnlyList<PuntoRilievo> Punti, IReadOnlyList<string> Avvisi) Importa(string percorsoFile)
    {
        // The whole file is read at once, since the first line is the header and decides how every
        // later row is read.
        string[] righe = File.ReadAllLines(percorsoFile);
        var punti = new List<PuntoRilievo>();
        var avvisi = new List<string>();

        if (righe.Length == 0)
        {
            avvisi.Add("File vuoto.");
            return (punti, avvisi);
        }

        var intestazione = righe[0].Split(';').Select(h => h.Trim().ToLowerInvariant()).ToArray();
        // A header containing "est" or "fuso" means planar UTM; anything else, including a header
        // with neither, means the columns are read as latitude and longitude.
        bool sistemaLocale = intestazione.Contains("est") || intestazione.Contains("fuso");
        int indiceQuota = Array.IndexOf(intestazione, "quota");
        int indiceFuso = Array.IndexOf(intestazione, "fuso");

        // Skip(1) drops the header, so numbering starts at 2 to match the physical line; blank
        // lines are skipped without a warning.
        var dati = righe.Skip(1).Select((r, i) => (Riga: r, Numero: i + 2)).Where(x => !string.IsNullOrWhiteSpace(x.Riga));
        foreach (var (riga, numero) in dati)
        {
            var campi = riga.Split(';');
            if (campi.Length < 3)
            {
                avvisi.Add($"Riga {numero}: campi insufficienti, riga ignorata.");
                continue;
            }

            // Only FormatException is caught, so malformed numbers produce a warning and the loop
            // goes on.
            try
            {
                var id = campi[0].Trim();
                // La quota è la colonna «quota» dell'intestazione, altrimenti l'ultimo campo
                // della riga (se non è il fuso), se la riga ha almeno 4 campi e il campo è un numero.
                int iq = indiceQuota >= 0 ? indiceQuota : campi.Length - 1;
                double? quota = iq >= 3 && iq < campi.Length && iq != indiceFuso && double.TryParse(campi[iq], NumberStyles.Float, CultureInfo.InvariantCulture, out var q) ? q : null;

                if (sistemaLocale)
                {
                    var est = ParseDouble(campi[1]);
                    var nord = ParseDouble(campi[2]);
                    // The "fuso" column, or else the fourth field unless it is the elevation, is read
                    // as the UTM zone; when missing or not an integer, zone 33 is assumed.
                    int jf = indiceFuso >= 0 ? indiceFuso : 3;
                    int fuso = jf < campi.Length && jf != indiceQuota && int.TryParse(campi[jf], out var f) ? f : 33;
                    punti.Add(new PuntoRilievo
                    {
                        Id = id,
                        X = est,
                        Y = nord,
                        Z = quota,
                        Sistema = SistemaCoordinate.Utm,
                        FusoUtm = fuso
                    });
                }
                else
                {
                    // Coordinate geografiche WGS84 in gradi decimali.
                    var lat = ParseDouble(campi[1]);
                    var lon = ParseDouble(campi[2]);
                    // The zone is computed from the converted position, not taken from the row.
                    var (est, nord, fusoCorretto, _) = UtmConverter.GeograficheToUtm(lat, lon);
                    punti.Add(new PuntoRilievo
                    {
                        Id = id,
                        X = est,
                        Y = nord,
                        Z = quota,
                        Sistema = SistemaCoordinate.Utm,
                        FusoUtm = fusoCorretto,
                        QualitaRilievo = "convertito da WGS84 geografiche"
                    });
                }
            }
            catch (FormatException)
            {
                avvisi.Add($"Riga {numero}: coordinate non valide, riga ignorata.");
            }
        }

        if (punti.Count == 0)
            avvisi.Add("Nessun punto rilevato importato.");

        return (punti, avvisi);
    }

    private static double ParseDouble(string s) =>
        double.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
}
