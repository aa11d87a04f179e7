using GallaTra.Core.Models;

namespace GallaTra.Core.Transform;

/// <summary>
/// Soluzione ai minimi quadrati della rototraslazione a 4 parametri
/// conformale (Helmert) che porta il sistema storico sull'attuale.
///
/// Formulazione delle equazioni di osservazione (linearizzata rispetto ai
/// centroidi per evitare errori di arrotondamento con coordinate UTM da
/// milioni di metri):
///
///   dXa_i = a·dXs_i − b·dYs_i + v            (osservazione 2·i)
///   dYa_i = b·dXs_i + a·dYs_i + w            (osservazione 2·i + 1)
///
/// dove (dXs, dYs) e (dXa, dYa) sono le coordinate grezze scostate dal
/// rispettivo centroide, (v, w) sono i residui e (a, b) i parametri
/// incogniti. A partire da (a, b) si ricava la rotazione
/// dTheta = atan2(b, a) e la scala m = sqrt(a² + b²).
///
/// Soluzione in forma chiusa (2×2, niente dipendenze da pacchetti algebra):
///   a = Σ(dXa·dXs + dYa·dYs) / Σ(dXs² + dYs²)
///   b = Σ(dYa·dXs − dXa·dYs) / Σ(dXs² + dYs²)
///
/// Scarti per punto (osservato meno previsto):
///   vX_i = dXa_i − (a·dXs_i − b·dYs_i)
///   vY_i = dYa_i − (b·dXs_i + a·dYs_i)
///
/// La traslazione su X/Y attuali è:
///   tX = xCentroideAttuale − (a·xCentroideStorico − b·yCentroideStorico)
///   tY = yCentroideAttuale − (b·xCentroideStorico + a·yCentroideStorico)
/// </summary>
public static class HelmertSolver
{
    /// <summary>
    /// Calcola la trasformazione sui soli punti comuni confermati
    /// (<see cref="PuntoComune.Incluso"/> = true). Se questi sono meno di
    /// 2, restituisce un risultato indeterminato senza scarti calcolati —
    /// il chiamante (workflow) non deve mai confondere questo stato con
    /// una trasformazione valida.
    /// </summary>
    public static RisultatoRototraslazione Risolvi(IReadOnlyList<PuntoComune> puntiComuni)
    {
        // Only confirmed points enter the fit. Excluded ones still get residuals below.
        var inclusi = puntiComuni.Where(p => p.Incluso).ToList();

        int n = inclusi.Count;
        // Fewer than 2 points leave the four parameters undetermined. Default parameters and zero
        // residuals are returned, and NumeroPuntiUsati carries the count.
        if (n < 2)
            return new RisultatoRototraslazione
            {
                Parametri = default,
                Sigma0 = 0,
                Scarti = puntiComuni.Select(p => new ScartoPunto
                {
                    IdPunto = p.Storico.Id,
                    Dx = 0,
                    Dy = 0,
                    ScartoNormalizzato = 0,
                    Incluso = p.Incluso,
                }).ToList(),
                NumeroPuntiUsati = n,
            };

        // Centroidi.
        double sxs = 0, sys = 0, sxa = 0, sya = 0;
        foreach (var p in inclusi)
        {
            sxs += p.Storico.X;
            sys += p.Storico.Y;
            sxa += p.Attuale.X;
            sya += p.Attuale.Y;
        }
        // Sums use raw coordinates. Subtracting centroids before the products keeps magnitudes
        // small.
        double cxs = sxs / n, cys = sys / n;
        double cxa = sxa / n, cya = sya / n;

        // Accumulo delle sommatorie sulla forma chiusa.
        double numA = 0, den = 0;
        double numB = 0;
        foreach (var p in inclusi)
        {
            double dxs = p.Storico.X - cxs;
            double dys = p.Storico.Y - cys;
            double dxa = p.Attuale.X - cxa;
            double dya = p.Attuale.Y - cya;

            numA += dxa * dxs + dya * dys;
            den += dxs * dxs + dys * dys;
            numB += dya * dxs - dxa * dys;
        }

        double a, b;
        // All included historic points at the centroid, i.e. coincident. The fallback is scale 1,
        // rotation 0, so the result is a pure translation between centroids.
        if (den < 1e-9)
        {
            a = 1; b = 0;
        }
        else
        {
            a = numA / den;
            b = numB / den;
        }

        // Traslazione riferita ai centroidi.
        double tx = cxa - (a * cxs - b * cys);
        // Translation follows from mapping the historic centroid onto the current one.
        double ty = cya - (b * cxs + a * cys);

        double m = Math.Sqrt(a * a + b * b);
        double theta = Math.Atan2(b, a);

        var parametri = new ParametriHelmert(tx, ty, m, theta);

        // Scarti per ciascun punto, anche l'escluso (per completezza del
        // report), ma il sigma0 si calcola solo sui punti inclusi.
        var scartiRaw = new List<(string Id, double vx, double vy, bool Incluso)>();
        double sommaQuadrati = 0;

        // Iterates over all points, not only the included ones, so the report lists a residual for
        // every pairing.
        foreach (var p in puntiComuni)
        {
            var (xPrevisto, yPrevisto) = parametri.Applica(p.Storico.X, p.Storico.Y);
            double vx = p.Attuale.X - xPrevisto;
            double vy = p.Attuale.Y - yPrevisto;

            scartiRaw.Add((p.Storico.Id, vx, vy, p.Incluso));
            if (p.Incluso)
                sommaQuadrati += vx * vx + vy * vy;
        }

        // Degrees of freedom are 2n − 4: two equations per point, four unknowns. n = 3 gives 2. At
        // n = 2 the value is 0, clamped to 1 to avoid dividing by zero, and sigma0 is then usually
        // near zero.
        int gradiLiberta = Math.Max(2 * n - 4, 1);
        double sigma0 = Math.Sqrt(sommaQuadrati / gradiLiberta);

        // When sigma0 is near zero, as with an exact fit, the normalised residual is reported as 0
        // instead of dividing by it.
        var scarti = scartiRaw.Select(r => new ScartoPunto
        {
            IdPunto = r.Id,
            Dx = r.vx,
            Dy = r.vy,
            ScartoNormalizzato = sigma0 > 1e-9 ? Math.Sqrt(r.vx * r.vx + r.vy * r.vy) / sigma0 : 0,
            Incluso = r.Incluso,
        }).ToList();

        return new RisultatoRototraslazione
        {
            Parametri = parametri,
            Sigma0 = sigma0,
            Scarti = scarti,
            NumeroPuntiUsati = n,
        };
    }
}
