using GallaTra.Core.Models;
using GallaTra.Core.Transform;

namespace GallaTra.Core.Tests;

public class TransformTests
{
    private static PuntoComune Coppia(string id, double xs, double ys, double xa, double ya, bool incluso = true) => new()
    {
        Storico = new PuntoStorico { Id = id, X = xs, Y = ys },
        Attuale = new PuntoRilievo { Id = id, X = xa, Y = ya },
        Incluso = incluso,
    };

    // Trasformazione nota: T = (500000, 4900000), s = 1.0005, θ = 0.3 rad.
    private static (double X, double Y) Noto(double x, double y)
    {
        double s = 1.0005, c = Math.Cos(0.3), n = Math.Sin(0.3);
        return (500000 + s * (x * c - y * n), 4900000 + s * (x * n + y * c));
    }

    [Fact]
    public void Helmert_RecoversKnownTransform_AndReportsExcludedPointResidual()
    {
        var storici = new[] { (0.0, 0.0), (100.0, 0.0), (100.0, 100.0), (0.0, 100.0) };
        var coppie = storici.Select((p, i) => { var a = Noto(p.Item1, p.Item2); return Coppia($"P{i}", p.Item1, p.Item2, a.X, a.Y); }).ToList();
        // Punto escluso, spostato di 3 m in X: non deve entrare nel calcolo ma deve avere il suo scarto.
        var fuori = Noto(50, 50);
        coppie.Add(Coppia("X", 50, 50, fuori.X + 3, fuori.Y, incluso: false));

        var r = HelmertSolver.Risolvi(coppie);

        Assert.False(r.Indeterminato);
        Assert.Equal(4, r.NumeroPuntiUsati);
        Assert.Equal(500000, r.Parametri.Tx, 6);
        Assert.Equal(4900000, r.Parametri.Ty, 6);
        Assert.Equal(1.0005, r.Parametri.Scala, 9);
        Assert.Equal(0.3, r.Parametri.RotazioneRadianti, 9);
        Assert.True(r.Sigma0 < 1e-6);
        var escluso = Assert.Single(r.Scarti, s => s.IdPunto == "X");
        Assert.False(escluso.Incluso);
        Assert.Equal(3, escluso.Dx, 6);
        Assert.False(escluso.EOutlierSospetto);
    }

    [Fact]
    public void Helmert_WithFewerThanTwoIncludedPoints_IsIndeterminate()
    {
        var r = HelmertSolver.Risolvi(new[] { Coppia("A", 0, 0, 10, 10), Coppia("B", 5, 5, 20, 20, incluso: false) });

        Assert.True(r.Indeterminato);
        Assert.Equal(2, r.Scarti.Count);
        Assert.All(r.Scarti, s => Assert.Equal(0, s.ScartoPlanimetrico));
    }

    [Fact]
    public void Helmert_InverseUndoesTheTransform()
    {
        var p = new ParametriHelmert(10, -5, 2, Math.PI / 2);
        var (x, y) = p.Applica(1, 0);
        Assert.Equal(10, x, 9);
        Assert.Equal(-3, y, 9);
        var (bx, by) = p.Inversa().Applica(x, y);
        Assert.Equal(1, bx, 9);
        Assert.Equal(0, by, 9);
    }

    private static readonly CrocicchioParametrico[] Angoli =
    {
        new(0, 0, 1000, 2100), new(1000, 0, 1100, 2100),
        new(0, 1000, 1000, 2000), new(1000, 1000, 1100, 2000),
    };

    [Fact]
    public void Parametrica_InterpolatesInsideCell_AndRejectsNonRectangle()
    {
        var r = ParametricaSolver.Applica(Angoli, 250, 500);
        Assert.NotNull(r);
        Assert.Equal(1025, r.Value.Est, 9);
        Assert.Equal(2050, r.Value.Nord, 9);

        var storto = Angoli.Take(3).Append(new CrocicchioParametrico(1000, 1000, 1100, 1990)).ToList();
        Assert.Null(ParametricaSolver.Applica(storto, 250, 500));
        Assert.Null(ParametricaSolver.Applica(Angoli.Take(3).ToList(), 250, 500));
    }

    [Fact]
    public void Parametrica_GeneratesGridFromCorners_AndFindsTheCell()
    {
        var maglia = ParametricaSolver.GeneraMagliaDaAngoli(Angoli, 50);
        Assert.NotNull(maglia);
        Assert.Equal(5, maglia.Count); // 3×3 crocicchi meno i 4 angoli
        Assert.Contains(maglia, c => c.Est == 1050 && c.Nord == 2050 && c.XPixel == 500 && c.YPixel == 500);

        var tutti = Angoli.Concat(maglia).ToList();
        var r = ParametricaSolver.ApplicaConRicercaQuadrante(tutti, 50, 750, 250);
        Assert.NotNull(r);
        Assert.Equal(1075, r.Value.Est, 9);
        Assert.Equal(2075, r.Value.Nord, 9);

        Assert.Null(ParametricaSolver.GeneraMagliaDaAngoli(Angoli, 30)); // 100 non è multiplo di 30
        Assert.Null(ParametricaSolver.ApplicaConRicercaQuadrante(tutti, 50, 5000, 5000));
    }

    [Fact]
    public void PointMatcher_PairsByIdThenDescription_EachSurveyPointOnce()
    {
        var storici = new List<PuntoStorico>
        {
            new() { Id = "1", NumeroPF = "PF01" },
            new() { Id = "B", Descrizione = "spigolo" },
            new() { Id = "PF01" },
        };
        var rilevati = new List<PuntoRilievo> { new() { Id = "pf01" }, new() { Id = "Spigolo" } };

        var coppie = PointMatcher.AbbinaPerId(storici, rilevati);

        Assert.Equal(2, coppie.Count);
        Assert.Same(storici[0], coppie[0].Storico);
        Assert.Same(rilevati[0], coppie[0].Attuale);
        Assert.Same(storici[1], coppie[1].Storico);
        Assert.Same(rilevati[1], coppie[1].Attuale);
    }

    [Fact]
    public void PointMatcher_PairsByProximityWithinRadius()
    {
        var a = new PuntoStorico { Id = "A" };
        var b = new PuntoStorico { Id = "B" };
        var rilevati = new List<PuntoRilievo> { new() { Id = "r1", X = 100.2, Y = 50 }, new() { Id = "r2", X = 300, Y = 300 } };

        var coppie = PointMatcher.AbbinaPerProssimita(new[] { (a, 100.0, 50.0), (b, 200.0, 200.0) }, rilevati, 0.5);

        var c = Assert.Single(coppie);
        Assert.Same(a, c.Storico);
        Assert.Equal("r1", c.Attuale.Id);
    }
}
