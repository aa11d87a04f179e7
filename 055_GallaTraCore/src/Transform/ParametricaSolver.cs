/*
 * Converts a pixel position into Est/Nord coordinates inside a four-point cell that is a rectangle
 * in Est/Nord but may be any quadrilateral in pixels. It can also generate the grid points inside
 * such a rectangle. ApplicaConRicercaQuadrante first finds the cell of step passoGriglia whose
 * pixel outline holds the point. It then passes that cell's four points to Applica, which sorts
 * them into corners and measures the pixel's fraction along each pair of sides using line
 * intersections. GeneraMagliaDaAngoli works the other way, filling a four-corner rectangle with
 * grid points whose pixels are blended bilinearly. Misaligned or degenerate input yields null.
 */
namespace GallaTra.Core.Transform;

public static class ParametricaSolver
{
    /// <summary>
    /// Absolute threshold below which an intersection determinant or a side length counts as zero,
    /// so lines count as parallel and extremes as coincident.
    /// </summary>
    private const double Epsilon = 1e-9;

    /// <summary>
    /// Interpola posizioni (Est, Nord) dentro un quadrante di 4 crocicchi.
    /// </summary>
    public static (double Est, double Nord)? Applica(
        IReadOnlyList<CrocicchioParametrico> quadrante,
        double xPixel, double yPixel)
    {
        // Corner roles are derived from coordinates rather than from list position, so only the
        // count of points is checked here.
        if (quadrante.Count != 4) return null;

        // The two largest Nord values form the north side, and each pair is ordered by Est. With
        // Nord 100, 100, 0, 0 and Est 0 and 100, Est 0 lands at index 0 of both pairs, giving nw
        // and sw.
        var perNord = quadrante.OrderByDescending(c => c.Nord).ToList();
        var superiori = perNord.Take(2).OrderBy(c => c.Est).ToList();
        var inferiori = perNord.Skip(2).OrderBy(c => c.Est).ToList();

        if (superiori.Count != 2 || inferiori.Count != 2) return null;

        var nw = superiori[0];
        var ne = superiori[1];
        var sw = inferiori[0];
        var se = inferiori[1];

        // The corners must form an axis-aligned rectangle in Est/Nord within 1e-6: equal Nord
        // along north and south, and equal Est along west and east. Otherwise the linear mapping
        // at the end would not hold.
        if (!ViciniAbbastanza(nw.Nord, ne.Nord)) return null;
        if (!ViciniAbbastanza(sw.Nord, se.Nord)) return null;
        if (!ViciniAbbastanza(nw.Est, sw.Est)) return null;
        if (!ViciniAbbastanza(ne.Est, se.Est)) return null;

        var pNW = (nw.XPixel, nw.YPixel);
        var pNE = (ne.XPixel, ne.YPixel);
        var pSW = (sw.XPixel, sw.YPixel);
        var pSE = (se.XPixel, se.YPixel);
        var p = (xPixel, yPixel);

        // The west and east sides (NW–SW, NE–SE) set the direction of a line through the pixel.
        // The north edge cuts that line at A and the south edge at B, which gives the north-south
        // fraction t.
        var estr1 = PuntiEstremiLungoDirezione(
            lato1A: pNW, lato1B: pSW,
            lato2A: pNE, lato2B: pSE,
            bordoA1: pNW, bordoA2: pNE,
            bordoB1: pSW, bordoB2: pSE,
            p: p);
        if (estr1 is null) return null;

        // The roles are swapped here: the north and south sides set the direction, the west edge
        // gives C and the east edge gives D, which yields the west-east fraction u.
        var estr2 = PuntiEstremiLungoDirezione(
            lato1A: pNW, lato1B: pNE,
            lato2A: pSW, lato2B: pSE,
            bordoA1: pNW, bordoA2: pSW,
            bordoB1: pNE, bordoB2: pSE,
            p: p);
        if (estr2 is null) return null;

        var (A, B) = estr1.Value;
        var (C, D) = estr2.Value;

        var dAB = Distanza(A, B);
        var dCD = Distanza(C, D);
        // A zero-length extreme segment would make the division below meaningless, so the cell is
        // rejected.
        if (dAB < Epsilon || dCD < Epsilon) return null;

        // Example: pixel corners NW(0,0), NE(10,0), SW(0,10), SE(10,10) and pixel (3,4) give
        // A=(3,0) and B=(3,10), so t=0.4, and give C=(0,4) and D=(10,4), so u=0.3.
        var t = Distanza(A, p) / dAB;
        var u = Distanza(C, p) / dCD;

        // Est grows west to east with u, and Nord falls north to south with t. With Est 0..100,
        // Nord 100..0 and the example above, Est = 0 + 0.3·100 = 30 and Nord = 100 − 0.4·100 = 60.
        var est = nw.Est + u * (ne.Est - nw.Est);
        var nord = nw.Nord - t * (nw.Nord - sw.Nord);

        return (est, nord);
    }

    /// <summary>
    /// Finds where a line through p meets edge A and edge B. When the two given sides converge, the
    /// line runs toward their meeting point, so it follows the perspective of the quadrilateral.
    /// Returns null if either edge is parallel to that line.
    /// </summary>
    private static ((double X, double Y) EstremoA, (double X, double Y) EstremoB)?
        PuntiEstremiLungoDirezione(
            (double X, double Y) lato1A, (double X, double Y) lato1B,
            (double X, double Y) lato2A, (double X, double Y) lato2B,
            (double X, double Y) bordoA1, (double X, double Y) bordoA2,
            (double X, double Y) bordoB1, (double X, double Y) bordoB2,
            (double X, double Y) p)
    {
        // Intersection of the two sides as infinite lines; null means they are parallel.
        var interseca = Interseca(lato1A, lato1B, lato2A, lato2B);

        if (interseca is not null)
        {
            var dirEstremi = (interseca.Value.X, interseca.Value.Y);
            var estremoA = Interseca(dirEstremi, p, bordoA1, bordoA2);
            var estremoB = Interseca(dirEstremi, p, bordoB1, bordoB2);
            if (estremoA is null || estremoB is null) return null;
            return (estremoA.Value, estremoB.Value);
        }

        // Parallel sides: reuse the first side's direction offset to start at p, so the line
        // through p is parallel to both sides.
        var dir = (lato1B.X - lato1A.X, lato1B.Y - lato1A.Y);
        var dirEstremi2 = (p.X + dir.Item1, p.Y + dir.Item2);
        var estremoA2 = Interseca(p, dirEstremi2, bordoA1, bordoA2);
        var estremoB2 = Interseca(p, dirEstremi2, bordoB1, bordoB2);
        if (estremoA2 is null || estremoB2 is null) return null;
        return (estremoA2.Value, estremoB2.Value);
    }

    /// <summary>
    /// Intersection of the infinite lines p1–p2 and p3–p4 by the determinant formula. The parameter
    /// t is the position along p1–p2, so the result may lie outside both segments. A near-zero
    /// determinant (parallel lines or a zero-length segment) yields null.
    /// </summary>
    private static (double X, double Y)? Interseca(
        (double X, double Y) p1, (double X, double Y) p2,
        (double X, double Y) p3, (double X, double Y) p4)
    {
        var denom = (p1.X - p2.X) * (p3.Y - p4.Y) - (p1.Y - p2.Y) * (p3.X - p4.X);
        if (Math.Abs(denom) < Epsilon) return null;

        var t = ((p1.X - p3.X) * (p3.Y - p4.Y) - (p1.Y - p3.Y) * (p3.X - p4.X)) / denom;
        return (p1.X + t * (p2.X - p1.X), p1.Y + t * (p2.Y - p1.Y));
    }

    private static double Distanza((double X, double Y) a, (double X, double Y) b) =>
        Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));

    /// <summary>
    /// Fixed tolerance of 1e-6, used both for corner alignment and for checking that step counts
    /// are whole numbers.
    /// </summary>
    private static bool ViciniAbbastanza(double a, double b) =>
        Math.Abs(a - b) < 1e-6;

    public static (double Est, double Nord)? ApplicaConRicercaQuadrante(
        IReadOnlyList<CrocicchioParametrico> crocicchi,
        double passoGriglia,
        double xPixel, double yPixel)
    {
        // A non-positive step would make the neighbour lookups meaningless, so it is rejected
        // first. Null from either the search or the interpolation passes straight through.
        if (passoGriglia <= 0) return null;

        var quadrante = TrovaQuadranteContenente(crocicchi, passoGriglia, xPixel, yPixel);
        if (quadrante is null) return null;

        return Applica(quadrante, xPixel, yPixel);
    }

    /// <summary>
    /// Trova il quadrante di 4 crocicchi (adiacenti, paralleli) che contiene
    /// il punto dato in pixel.
    /// </summary>
    internal static IReadOnlyList<CrocicchioParametrico>? TrovaQuadranteContenente(
        IReadOnlyList<CrocicchioParametrico> crocicchi,
        double passoGriglia,
        double xPixel, double yPixel)
    {
        // Points are indexed by exact (Est, Nord); ToDictionary throws ArgumentException when two
        // points share a pair.
        var chiave = crocicchi.ToDictionary(c => (c.Est, c.Nord), c => c);

        // Every distinct Est value is paired with every distinct Nord value as a base corner. The
        // first cell, in list order, whose pixel outline holds the point is returned.
        var coordsEst = crocicchi.Select(c => c.Est).Distinct().ToList();
        var coordsNord = crocicchi.Select(c => c.Nord).Distinct().ToList();

        foreach (var estBase in coordsEst)
        {
            foreach (var nordBase in coordsNord)
            {
                // A cell needs points at the base, at base plus step in Nord, at base plus step in
                // Est, and at both. The lookups use exact double equality, so stored coordinates
                // must equal these sums bit for bit.
                if (!chiave.TryGetValue((estBase, nordBase), out var nw)) continue;
                if (!chiave.TryGetValue((estBase, nordBase + passoGriglia), out var ne)) continue;
                if (!chiave.TryGetValue((estBase + passoGriglia, nordBase), out var sw)) continue;
                if (!chiave.TryGetValue((estBase + passoGriglia, nordBase + passoGriglia), out var se)) continue;

                // The pixels are passed in ring order around the cell, so the polygon's edges form
                // its outline instead of crossing.
                if (PuntoInPoligono(
                        new[] { (ne.XPixel, ne.YPixel), (se.XPixel, se.YPixel), (sw.XPixel, sw.YPixel), (nw.XPixel, nw.YPixel) },
                        xPixel, yPixel))
                {
                    // The order of the returned points does not matter, because Applica re-sorts
                    // them by Nord and Est.
                    return new[] { ne, se, nw, sw };
                }
            }
        }
        return null;
    }

    /// <summary>
    /// GENERA MAGLIA uniforme in coordinate Est/Nord da 4 angoli cardinali.
    /// </summary>
    public static IReadOnlyList<CrocicchioParametrico>? GeneraMagliaDaAngoli(
        IReadOnlyList<CrocicchioParametrico> angoli,
        double passoGriglia)
    {
        // Applies the same four-corner rules as Applica, plus a positive step.
        if (angoli.Count != 4 || passoGriglia <= 0) return null;

        var perNord = angoli.OrderByDescending(c => c.Nord).ToList();
        var superiori = perNord.Take(2).OrderBy(c => c.Est).ToList();
        var inferiori = perNord.Skip(2).OrderBy(c => c.Est).ToList();

        if (superiori.Count != 2 || inferiori.Count != 2) return null;

        var nw = superiori[0];
        var ne = superiori[1];
        var sw = inferiori[0];
        var se = inferiori[1];

        if (!ViciniAbbastanza(nw.Nord, ne.Nord) || !ViciniAbbastanza(sw.Nord, se.Nord)) return null;
        if (!ViciniAbbastanza(nw.Est, sw.Est) || !ViciniAbbastanza(ne.Est, se.Est)) return null;

        var orizzontale = ne.Est - nw.Est;
        var verticale = nw.Nord - sw.Nord;

        // The sorting makes both spans non-negative, so this rejects only corners that share Est
        // or Nord.
        if (orizzontale <= 0 || verticale <= 0) return null;

        // Each span must hold a whole number of steps, at least one. For example, spans of 300 and
        // 200 with step 100 give 3 and 2.
        var nx = orizzontale / passoGriglia;
        var ny = verticale / passoGriglia;
        var nxIntero = (int)Math.Round(nx);
        var nyIntero = (int)Math.Round(ny);

        if (nxIntero < 1 || nyIntero < 1) return null;
        if (!ViciniAbbastanza(nx, nxIntero) || !ViciniAbbastanza(ny, nyIntero)) return null;

        // Builds (nx+1)·(ny+1) points minus the four corners the caller already has. With 3 by 2
        // steps that is 12 − 4 = 8 points, in rows from north to south, west to east within each
        // row.
        var risultato = new List<CrocicchioParametrico>();

        for (var r = 0; r <= nyIntero; r++)
        {
            var v = r / (double)nyIntero;
            for (var c = 0; c <= nxIntero; c++)
            {
                if (r == 0 && c == 0) continue;
                if (r == 0 && c == nxIntero) continue;
                if (r == nyIntero && c == 0) continue;
                if (r == nyIntero && c == nxIntero) continue;

                var u = c / (double)nxIntero;

                // Est/Nord are exact grid positions. The pixels come from blending the four corner
                // pixels with the same u and v.
                var est = nw.Est + u * orizzontale;
                var nord = nw.Nord - v * verticale;

                var xPx = InterpolaBilineare(nw.XPixel, ne.XPixel, sw.XPixel, se.XPixel, u, v);
                var yPx = InterpolaBilineare(nw.YPixel, ne.YPixel, sw.YPixel, se.YPixel, u, v);

                risultato.Add(new CrocicchioParametrico(xPx, yPx, est, nord));
            }
        }

        return risultato;
    }

    /// <summary>
    /// Blends the top and bottom edges by u, then blends between the two results by v. For example,
    /// tl 0, tr 10, bl 2, br 14 at u = v = 0.5 give top 5, bottom 8 and a result of 6.5.
    /// </summary>
    private static double InterpolaBilineare(double tl, double tr, double bl, double br, double u, double v)
    {
        var top = tl + u * (tr - tl);
        var bottom = bl + u * (br - bl);
        return top + v * (bottom - top);
    }

    /// <summary>
    /// Even-odd ray test: a ray from (x, y) toward +X flips dentro at each edge it crosses. Points
    /// exactly on an edge may fall either way.
    /// </summary>
    private static bool PuntoInPoligono((double X, double Y)[] poligono, double x, double y)
    {
        var dentro = false;
        // j trails i and starts at the last vertex, so the closing edge from the last vertex back
        // to the first is tested too.
        for (int i = 0, j = poligono.Length - 1; i < poligono.Length; j = i++)
        {
            var (xi, yi) = poligono[i];
            var (xj, yj) = poligono[j];

            // Only edges straddling y pass the first test, which also keeps yj − yi nonzero for
            // the division.
            if ((yi > y) != (yj > y) &&
                x < (xj - xi) * (y - yi) / (yj - yi) + xi)
                dentro = !dentro;
        }
        return dentro;
    }
}
