using Autodesk.AutoCAD.DatabaseServices;

namespace GallaTra.Autocad.Services;

// Cerchietti marcatori dei punti di appoggio, con l'id come etichetta.
public static class CadAppoggioRenderer
{
    private const string LayerCerchi = "AN-RICONF-APPOGGIO";
    private const string LayerEtichette = "AN-RICONF-APPOGGIO-TESTI";
    private const short Colore = 2; // giallo

    /// <summary>Ridisegna tutti i marcatori e restituisce id del punto → ObjectId del cerchietto.</summary>
    public static IReadOnlyDictionary<string, ObjectId> Ridisegna(IReadOnlyList<(string Id, double X, double Y)> punti, double raggio)
    {
        return CadMarcatori.Ridisegna(LayerCerchi, LayerEtichette, Colore,
                punti.Select(p => (p.Id, p.X, p.Y, p.Id)).ToList(), raggio, 0)
            .ToDictionary(kv => kv.Key, kv => kv.Value.Cerchio);
    }

    public static bool LeggiCentroCerchio(ObjectId cerchio, out double x, out double y)
        => CadMarcatori.LeggiCentro(cerchio, out x, out y);
}
