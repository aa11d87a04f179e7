using GallaTra.Core.Enums;
using GallaTra.Core.Models;
using GallaTra.Data.Importers;

namespace GallaTra.Data.Tests;

public class ImportersTests
{
    [Fact]
    public void LibrettoPost1988_ReadsPointsAndSegments_WarnsOnBadLines()
    {
        using var dir = new TempDir();
        var file = dir.File("libretto.dat",
            "# libretto di prova",
            "PF|PF01/0010|1000.5|2000.25|spigolo fabbricato|3",
            " pf |PF02/0010|1010|2010",
            "PF|PF03/0010|1,5|2",
            "SEGMENTO|PF01/0010|PF02/0010",
            "",
            "XYZ|boh");

        IStoricoImporter importer = new LibrettoMisurePost1988Importer();
        var r = importer.Importa(file);

        Assert.Equal(2, r.Punti.Count);
        var p = r.Punti[0];
        Assert.Equal(("PF01/0010", "PF01/0010", 1000.5, 2000.25, "spigolo fabbricato", (int?)3),
            (p.Id, p.NumeroPF, p.X, p.Y, p.Descrizione, p.CodiceAttendibilita));
        Assert.Equal(TipoRiconfinamento.FrazionamentoPost1988, p.FonteOrigine);
        Assert.Null(r.Punti[1].CodiceAttendibilita);
        Assert.Equal(new SegmentoStorico("PF01/0010", "PF02/0010"), Assert.Single(r.SegmentiConfine));
        Assert.Equal(new[] { "Riga 4: coordinate non valide per il punto PF, riga ignorata.", "Riga 7: formato non riconosciuto, riga ignorata." }, r.Avvisi);
    }

    [Fact]
    public void MappaImpianto_ReadsPointsAndSiblingBoundaryFile()
    {
        using var dir = new TempDir();
        var file = dir.File("mappa.csv", "A;100;200;termine", "B;110.5;200", "C;x;1");
        dir.File("mappa.confine.csv", "A;B", "solo");

        var r = new MappaImpiantoImporter().Importa(file);

        Assert.Equal(new[] { "A", "B" }, r.Punti.Select(p => p.Id));
        Assert.All(r.Punti, p => Assert.Equal(TipoRiconfinamento.MappaImpianto, p.FonteOrigine));
        Assert.Equal("termine", r.Punti[0].Descrizione);
        Assert.Equal(new SegmentoStorico("A", "B"), Assert.Single(r.SegmentiConfine));
        Assert.Single(r.Avvisi);

        File.Delete(System.IO.Path.Combine(dir.Path, "mappa.confine.csv"));
        var senzaConfine = new MappaImpiantoImporter().Importa(file);
        Assert.Empty(senzaConfine.SegmentiConfine);
        Assert.Contains(senzaConfine.Avvisi, a => a.Contains("*.confine.csv"));
    }

    [Fact]
    public void RilievoAttuale_ReadsUtmOrConvertsGeographic()
    {
        using var dir = new TempDir();
        var utm = dir.File("utm.csv", "id;est;nord;fuso;quota", "101;500000;4982950.4;32;120.5", "102;abc;1;32;1");
        var (punti, avvisi) = new RilievoAttualeImporter().Importa(utm);
        var p = Assert.Single(punti);
        Assert.Equal((500000.0, 4982950.4, (int?)32, (double?)120.5, SistemaCoordinate.Utm), (p.X, p.Y, p.FusoUtm, p.Z, p.Sistema));
        Assert.Equal("Riga 3: coordinate non valide, riga ignorata.", Assert.Single(avvisi));

        var geo = dir.File("geo.csv", "id;lat;lon", "201;45;9");
        var g = Assert.Single(new RilievoAttualeImporter().Importa(geo).Punti);
        Assert.Equal(500000, g.X, 3);
        Assert.Equal(4982950.40, g.Y, 1);
        Assert.Equal(32, g.FusoUtm);
        Assert.Equal(SistemaCoordinate.Utm, g.Sistema);
    }

    [Fact]
    public void SchemaAnte1988_PlacesPointsByDistanceAndAzimuth()
    {
        var caposaldo = new PuntoStorico { Id = "CS", X = 100, Y = 200, Confermato = true };
        var r = new SchemaCartaceoAnte1988Builder().Costruisci(caposaldo,
            new[] { new MisuraLineare("P1", 10, 90), new MisuraLineare("P2", 5, 0), new MisuraLineare("P3", 7, null) });

        Assert.Equal(new[] { "CS", "P1", "P2" }, r.Punti.Select(p => p.Id));
        Assert.Equal(110, r.Punti[1].X, 9);
        Assert.Equal(200, r.Punti[1].Y, 9);
        Assert.Equal(205, r.Punti[2].Y, 9);
        Assert.Equal(TipoRiconfinamento.FrazionamentoAnte1988, r.Punti[1].FonteOrigine);
        Assert.Equal(new SegmentoStorico("CS", "P1"), r.SegmentiConfine[0]);
        Assert.Contains("P3", Assert.Single(r.Avvisi));
    }

    [Fact]
    public void WorldFile_FindsReadsAndComputesTheFrame()
    {
        using var dir = new TempDir();
        var img = dir.File("mappa.jpg");
        Assert.Null(WorldFileReader.TrovaPercorso(img));
        var wld = dir.File("mappa.wld", "0.5", "0", "0", "-0.5", "1000.25", "2000.25");
        Assert.Equal(wld, WorldFileReader.TrovaPercorso(img));
        var jgw = dir.File("mappa.jgw", "0.5", "", "0", "0", "-0.5", "1000.25", "2000.25");
        Assert.Equal(jgw, WorldFileReader.TrovaPercorso(img));

        var par = WorldFileReader.Leggi(jgw);
        Assert.NotNull(par);
        Assert.False(par.HaRotazione);
        var (ox, oy, l1x, l2x, a1y, a2y) = par.CalcolaOrigineEVersori(200, 100);
        Assert.Equal((1000.0, 1950.5, 100.0, 0.0, 0.0, 50.0), (ox, oy, l1x, l2x, a1y, a2y));

        Assert.Null(WorldFileReader.Leggi(dir.File("rotto.wld", "1", "2", "x", "4", "5", "6")));
        Assert.Null(WorldFileReader.Leggi(System.IO.Path.Combine(dir.Path, "assente.wld")));
    }
}
