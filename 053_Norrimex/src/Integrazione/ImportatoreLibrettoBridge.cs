using System.Collections.ObjectModel;
using System.Linq;
using GallaTra.Core.Enums;
using GallaTra.Core.Integrazione;

namespace Norrimex.Integrazione;

public static class ImportatoreLibrettoBridge
{
    public static void Registra()
    {
        ImportatoreLibrettoEsterno.RilievoGiaCaricato = RilievoDelLibretto;
    }

    /// <summary>
    /// I punti calcolati del libretto in UTM fuso 32 N (WGS84), come li chiede il passo del
    /// rilievo attuale; null se il libretto non si trasforma.
    /// </summary>
    private static RisultatoImportazioneEsterna RilievoDelLibretto()
    {
        if (!AnWgs84CoordMng.TransformLibretto(AnTypeCoord.UTM, 32, out ObservableCollection<AnGlobalPoint> punti))
            return null;
        return new RisultatoImportazioneEsterna
        {
            Punti = punti.Select(p => new PuntoRilievoEsterno
            {
                Id = p.Nome, X = p.Position.X, Y = p.Position.Y, Z = p.Position.Z,
                Sistema = SistemaCoordinate.Utm, FusoUtm = 32, Descrizione = p.Commento
            }).ToList()
        };
    }
}
