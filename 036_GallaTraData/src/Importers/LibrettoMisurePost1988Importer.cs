/*
 * Reads a pipe-delimited measurement booklet into historic fiducial points and boundary segments,
 * turning each malformed line into a warning instead of stopping. The first field picks the record
 * type, case-insensitively: PF rows give points tagged as post-1988 subdivisions, and SEGMENTO
 * rows give pairs of ids.
 */
using System.Globalization;
using GallaTra.Core.Enums;
using GallaTra.Core.Models;

namespace GallaTra.Data.Importers;

/// <summary>
/// Importa un libretto delle misure digitalizzato (post-1988) da un file di testo
/// delimitato, con coordinate piane.
///
/// Formato — una riga per record, campi separati da <c>|</c>, righe vuote e righe che
/// iniziano con <c>#</c> ignorate:
/// <list type="bullet">
///   <item><description><c>PF|id|est|nord|descrizione?|codice_attendibilita?</c></description></item>
///   <item><description><c>SEGMENTO|idA|idB</c></description></item>
/// </list>
/// </summary>
public class LibrettoMisurePost1988Importer : IStoricoImporter
{
    public StoricoImportResult Importa(string percorsoFile)
    {
        var punti = new List<PuntoStorico>();
        var segmenti = new List<SegmentoStorico>();
        var avvisi = new List<string>();

        // Line numbers are 1-based and counted before blank or '#' lines are skipped, so each
        // warning names the physical line in the file.
        var righe = File.ReadLines(percorsoFile).Select((r, i) => (Riga: r, Numero: i + 1));

        foreach (var (riga, numero) in righe)
        {
            var rigaPulita = riga.Trim();
            if (rigaPulita.Length == 0 || rigaPulita.StartsWith('#'))
                continue;

            // Split keeps empty fields, so "PF|12|100|200||3" still puts the code in slot 5 with
            // an empty, hence null, description.
            var campi = rigaPulita.Split('|');
            switch (campi[0].Trim().ToUpperInvariant())
            {
                case "PF":
                    // Fewer than four fields means the id, east or north is missing and gets the
                    // generic format warning; rows with unparsable numbers get the
                    // coordinate-specific one instead.
                    if (campi.Length < 4)
                        avvisi.Add($"Riga {numero}: formato non riconosciuto, riga ignorata.");
                    else if (TryParseDouble(campi[2], out var est) && TryParseDouble(campi[3], out var nord))
                    {
                        // The reliability code is optional: a missing sixth field or non-integer
                        // text gives null without any warning.
                        int? codice = campi.Length >= 6 && int.TryParse(campi[5].Trim(), out var c) ? c : null;
                        punti.Add(new PuntoStorico
                        {
                            Id = campi[1].Trim(),
                            NumeroPF = campi[1].Trim(),
                            X = est,
                            Y = nord,
                            Descrizione = campi.Length >= 5 && !string.IsNullOrWhiteSpace(campi[4]) ? campi[4].Trim() : null,
                            CodiceAttendibilita = codice,
                            FonteOrigine = TipoRiconfinamento.FrazionamentoPost1988
                        });
                    }
                    else
                        avvisi.Add($"Riga {numero}: coordinate non valide per il punto PF, riga ignorata.");
                    break;

                case "SEGMENTO":
                    if (campi.Length >= 3)
                        segmenti.Add(new SegmentoStorico(campi[1].Trim(), campi[2].Trim()));
                    else
                        avvisi.Add($"Riga {numero}: formato non riconosciuto, riga ignorata.");
                    break;

                default:
                    avvisi.Add($"Riga {numero}: formato non riconosciuto, riga ignorata.");
                    break;
            }
        }

        if (punti.Count == 0)
            avvisi.Add("Nessun Punto Fiduciale trovato nel libretto: verificare il file di origine.");

        return new StoricoImportResult(punti, segmenti, avvisi);
    }

    /// <summary>
    /// Invariant culture with NumberStyles.Float accepts a dot decimal and exponents such as 1.5e3,
    /// but not thousands separators; the field is trimmed first.
    /// </summary>
    private static bool TryParseDouble(string s, out double value) =>
        double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
}
