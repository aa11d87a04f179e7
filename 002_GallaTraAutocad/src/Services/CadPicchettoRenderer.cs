namespace GallaTra.Autocad.Services;

// Marcatori dei punti picchetto definiti nel wizard, con l'id come etichetta.
public static class CadPicchettoRenderer
{
    private const string LayerCerchi = "AN-RICONF-PICCHETTI";
    private const string LayerEtichette = "AN-RICONF-PICCHETTI-TESTI";
    private const short Colore = 1; // rosso

    public static void Ridisegna(IReadOnlyList<(string Id, double X, double Y)> picchetti, double raggio)
    {
        CadMarcatori.Ridisegna(LayerCerchi, LayerEtichette, Colore,
            picchetti.Select(p => (p.Id, p.X, p.Y, p.Id)).ToList(), raggio, 0);
    }
}
