using GallaTra.Core.Enums;
using GallaTra.Core.Models;

namespace GallaTra.Data.Importers;

/// <summary>
/// Costruzione «a distanza e direzione» dello schema cartaceo (ante 1988): a partire da
/// un caposaldo e da una misura (distanza e azimut) per ciascun punto di confine, calcola
/// le coordinate dei punti e i segmenti che li collegano al caposaldo.
///
/// La direzione di ogni punto va indicata sulla misura: le misure prive di azimut
/// vengono segnalate e saltate.
/// </summary>
public class SchemaCartaceoAnte1988Builder
{
    /// <summary>Crea un <see cref="PuntoStorico"/> per ogni misura, nel punto derivato dal caposaldo + la misura, più il segmento di confine che li collega.</summary>
    public StoricoImportResult Costruisci(PuntoStorico caposaldo, IReadOnlyList<MisuraLineare> misure)
    {
        // The reference point is the first point of the result, so segment ids always resolve to a
        // point in the list.
        var punti = new List<PuntoStorico> { caposaldo };
        var segmenti = new List<SegmentoStorico>();
        var avvisi = new List<string>();

        // An unconfirmed reference point only adds a warning; the measurements are still applied
        // below.
        if (!caposaldo.Confermato)
            avvisi.Add("Il caposaldo non è stato confermato come ancora esistente sul terreno: le misure non possono essere applicate con questo metodo.");

        foreach (var misura in misure)
        {
            if (!misura.AzimutGradi.HasValue)
            {
                avvisi.Add($"Punto {misura.IdPuntoConfine}: manca l'azimut/direzione — indicarlo sul disegno prima di calcolare il punto.");
                continue;
            }
            // Azimuth is measured clockwise from north: east uses the sine and north the cosine.
            // Example: 10 m at 90° gives X + 10, Y unchanged.
            var azimutRad = misura.AzimutGradi.Value * Math.PI / 180.0;
            var x = caposaldo.X + (misura.DistanzaMetri * Math.Sin(azimutRad));
            var y = caposaldo.Y + (misura.DistanzaMetri * Math.Cos(azimutRad));
            punti.Add(new PuntoStorico
            {
                Id = misura.IdPuntoConfine,
                X = x,
                Y = y,
                Descrizione = $"da caposaldo '{caposaldo.Id}', {misura.DistanzaMetri:0.00} m",
                FonteOrigine = TipoRiconfinamento.FrazionamentoAnte1988
            });
            // Each computed point is joined to the reference point, so the segments form a star
            // rather than a chain along the boundary.
            segmenti.Add(new SegmentoStorico(caposaldo.Id, misura.IdPuntoConfine));
        }

        return new StoricoImportResult(punti, segmenti, avvisi);
    }
}
