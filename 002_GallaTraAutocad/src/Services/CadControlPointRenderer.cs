using Autodesk.AutoCAD.DatabaseServices;

namespace GallaTra.Autocad.Services;

// Marcatori dei punti di controllo dell'immagine della mappa d'impianto: un cerchio nella posizione
// indicata sull'immagine, con etichetta id e coordinate reali.
public static class CadControlPointRenderer
{
    private const string LayerCerchi = "AN-RICONF-CONTROLLO-IMMAGINE";
    private const string LayerEtichette = "AN-RICONF-CONTROLLO-IMMAGINE-TESTI";
    private const short Colore = 4; // ciano

    public static IReadOnlyDictionary<string, (ObjectId Cerchio, ObjectId Etichetta)> Ridisegna(
        IReadOnlyList<(string Id, double XPixel, double YPixel, double Est, double Nord)> punti,
        double dimensione,
        double spessoreBordo)
    {
        return CadMarcatori.Ridisegna(
            LayerCerchi,
            LayerEtichette,
            Colore,
            punti.Select(p => (p.Id, p.XPixel, p.YPixel, $"{p.Id} ({p.Est:0.00}; {p.Nord:0.00})")).ToList(),
            dimensione,
            spessoreBordo);
    }

    public static bool LeggiCentroCerchio(ObjectId cerchio, out double x, out double y)
        => CadMarcatori.LeggiCentro(cerchio, out x, out y);

    /// <summary>Congela i layer dei marcatori, una volta che l'immagine è stata orientata.</summary>
    public static void CongelaLayerRelativi() => CadMarcatori.CongelaLayer(LayerCerchi, LayerEtichette);
}
