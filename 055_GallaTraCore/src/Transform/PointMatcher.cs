/*
 * Pairs PuntoStorico entries with PuntoRilievo entries, and each PuntoRilievo is used at most
 * once. AbbinaPerId matches by key first and then matches leftovers by description.
 * AbbinaPerProssimita matches transformed coordinates to the nearest unused PuntoRilievo within a
 * radius. Both work greedily in input order, so earlier entries claim their matches first.
 */
using GallaTra.Core.Models;

namespace GallaTra.Core.Transform;

public static class PointMatcher
{
    public static List<PuntoComune> AbbinaPerId(
        IReadOnlyList<PuntoStorico> storici,
        IReadOnlyList<PuntoRilievo> rilevati)
    {
        var accoppiamenti = new List<PuntoComune>();
        var rilevatiUsati = new HashSet<PuntoRilievo>();
        var storiciAbbinati = new HashSet<PuntoStorico>();

        foreach (var s in storici)
        {
            // NumeroPF takes precedence over Id as the key. It is compared to r.Id ignoring case
            // but without trimming.
            var chiave = s.NumeroPF ?? s.Id;
            var trovato = rilevati.FirstOrDefault(r =>
                !rilevatiUsati.Contains(r) &&
                string.Equals(r.Id, chiave, StringComparison.OrdinalIgnoreCase));

            if (trovato is not null)
            {
                accoppiamenti.Add(new PuntoComune { Storico = s, Attuale = trovato });
                rilevatiUsati.Add(trovato);
                storiciAbbinati.Add(s);
            }
        }

        // This pass sees only entries left unmatched after the whole first pass, so a key match
        // always wins over a description match. It accepts a PuntoRilievo whose Descrizione equals
        // the key, or one whose Id equals the PuntoStorico's Descrizione.
        foreach (var s in storici)
        {
            if (storiciAbbinati.Contains(s)) continue;
            var chiave = s.NumeroPF ?? s.Id;
            var trovato = rilevati.FirstOrDefault(r =>
                !rilevatiUsati.Contains(r) &&
                (UgualeIgnorandoCaso(r.Descrizione, chiave) ||
                 UgualeIgnorandoCaso(s.Descrizione, r.Id!)));

            if (trovato is not null)
            {
                accoppiamenti.Add(new PuntoComune { Storico = s, Attuale = trovato });
                rilevatiUsati.Add(trovato);
            }
        }

        return accoppiamenti;
    }

    /// <summary>
    /// Null or blank text never matches. Both sides are trimmed before the case-insensitive
    /// comparison.
    /// </summary>
    private static bool UgualeIgnorandoCaso(string? a, string? b) =>
        !string.IsNullOrWhiteSpace(a) &&
        !string.IsNullOrWhiteSpace(b) &&
        string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

    public static List<PuntoComune> AbbinaPerProssimita(
        IReadOnlyList<(PuntoStorico Pt, double XTrasform, double YTrasform)> storiciTrasformati,
        IReadOnlyList<PuntoRilievo> rilevati,
        double raggioMetri)
    {
        var accoppiamenti = new List<PuntoComune>();
        var rilevatiUsati = new HashSet<PuntoRilievo>();

        // For each entry the nearest unused PuntoRilievo is kept, and ties go to the earlier one
        // because the comparison is strict. That match is accepted only within raggioMetri. For
        // example, a nearest distance of 0.8 with radius 0.5 gives no pair, and that point stays
        // free for later entries.
        foreach (var (p, xT, yT) in storiciTrasformati)
        {
            PuntoRilievo? best = null;
            var bestDist = double.MaxValue;

            foreach (var r in rilevati)
            {
                if (rilevatiUsati.Contains(r)) continue;
                var d = Math.Sqrt(Math.Pow(r.X - xT, 2) + Math.Pow(r.Y - yT, 2));
                if (d < bestDist)
                {
                    bestDist = d;
                    best = r;
                }
            }

            if (best is not null && bestDist <= raggioMetri)
            {
                accoppiamenti.Add(new PuntoComune { Storico = p, Attuale = best });
                rilevatiUsati.Add(best);
            }
        }

        return accoppiamenti;
    }
}
