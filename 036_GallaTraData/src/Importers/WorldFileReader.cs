using System.Globalization;

namespace GallaTra.Data.Importers;

/// <summary>
/// Parametri affini letti da un world file: le 6 righe di testo, nell'ordine
/// standard — A (dimensione pixel in X), D (rotazione Y), B (rotazione X),
/// E (dimensione pixel in Y, negativa perché gli assi Y geografici crescono verso l'alto
/// mentre le righe-immagine crescono verso il basso), C (coordinata X del centro del
/// pixel in alto a sinistra), F (coordinata Y dello stesso pixel).
/// </summary>
public class ParametriWorldFile
{
    public required double A { get; init; }
    public required double D { get; init; }
    public required double B { get; init; }
    public required double E { get; init; }
    public required double C { get; init; }
    public required double F { get; init; }

    /// <summary>
    /// Un'immagine orientata a nord (rotazione nulla) ha D e B a zero.
    /// </summary>
    public bool HaRotazione => Math.Abs(D) > 1e-9 || Math.Abs(B) > 1e-9;

    /// <summary>
    /// Coordinate geografiche (x = est, y = nord) dell'origine del riquadro (angolo in
    /// basso a sinistra), seguite dai versori lungo l'intera larghezza e altezza dell'immagine.
    /// </summary>
    public (double OrigineX, double OrigineY, double Larg1X, double Larg2X, double Alt1Y, double Alt2Y)
        CalcolaOrigineEVersori(double larghezzaPixel, double altezzaPixel)
    {
        // Angolo in basso a sinistra: riga-immagine = altezzaPixel, colonna = 0.
        double origineX = C - (A / 2.0) + (B * (altezzaPixel - 0.5));
        // Per the summary, the world file refers to the top-left pixel centre; half a pixel and
        // altezzaPixel − 0.5 rows move it to the lower-left corner of the image.
        double origineY = F - (D / 2.0) + (E * (altezzaPixel - 0.5));

        // Versori del riquadro: spostamento geografico lungo l'intera larghezza
        // dell'immagine verso destra e lungo l'intera altezza verso l'alto.
        double larg1X = A * larghezzaPixel;
        // Along the width, D gives the north shift per column, so on a north-up image larg2X is
        // zero.
        double larg2X = D * larghezzaPixel;
        double alt1Y = -B * altezzaPixel;
        // E is negative on a north-up image, so alt2Y is a positive northward extent. Example: E =
        // −0.5, 1000 rows gives 500.
        double alt2Y = -E * altezzaPixel;

        return (origineX, origineY, larg1X, larg2X, alt1Y, alt2Y);
    }
}

public static class WorldFileReader
{
    /// <summary>
    /// Cerca il world file corrispondente all'estensione del file immagine
    /// (.jgw per .jpg, .pgw per .png, ecc.), con fallback al nome generico .wld.
    /// </summary>
    public static string? TrovaPercorso(string percorsoImmagine)
    {
        var estensione = Path.GetExtension(percorsoImmagine).ToLowerInvariant();
        var baseSenzaEstensione = Path.Combine(
            Path.GetDirectoryName(percorsoImmagine) ?? string.Empty,
            Path.GetFileNameWithoutExtension(percorsoImmagine));

        // Only these image types have a specific world-file extension; others go straight to the
        // generic ".wld".
        string? candidatoSpecifico = estensione switch
        {
            ".jpg" or ".jpeg" => baseSenzaEstensione + ".jgw",
            ".tif" or ".tiff" => baseSenzaEstensione + ".tfw",
            ".png" => baseSenzaEstensione + ".pgw",
            ".bmp" => baseSenzaEstensione + ".bpw",
            _ => null
        };
        // The specific sidecar takes precedence over ".wld" when both exist.
        if (candidatoSpecifico is not null && File.Exists(candidatoSpecifico))
            return candidatoSpecifico;

        var generico = baseSenzaEstensione + ".wld";
        return File.Exists(generico) ? generico : null;
    }

    /// <summary>Restituisce i parametri del world file, oppure null se il file non esiste o non è leggibile.</summary>
    public static ParametriWorldFile? Leggi(string percorsoFile)
    {
        if (!File.Exists(percorsoFile))
            return null;

        // Blank lines are dropped before counting, so the six values are the first six non-empty
        // lines; extra lines are ignored.
        var righe = File.ReadAllLines(percorsoFile).Select(r => r.Trim()).Where(r => r.Length > 0).ToArray();
        if (righe.Length < 6)
            return null;

        var valori = new double[6];
        for (int i = 0; i < 6; i++)
        {
            // Any non-numeric value rejects the whole file, as a partial parameter set would be
            // meaningless.
            if (!double.TryParse(righe[i], NumberStyles.Float, CultureInfo.InvariantCulture, out valori[i]))
                return null;
        }

        // The order follows the file: A, D, B, E, C, F.
        return new ParametriWorldFile { A = valori[0], D = valori[1], B = valori[2], E = valori[3], C = valori[4], F = valori[5] };
    }
}
