using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using GallaTra.Autocad.Services;
using GallaTra.Core.Enums;
using GallaTra.Core.Models;
using GallaTra.Core.Transform;
using GallaTra.Core.Workflow;
using GallaTra.Data.Export;
using GallaTra.Data.Importers;

namespace GallaTra.Autocad.Tests;

/// <summary>The plain C# beneath each wizard step (the WPF views can't run here), on a drawing of the host stand-in.</summary>
public class StepTests : IDisposable
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "GallaTraAutocadTests_" + Guid.NewGuid().ToString("N"));

    public StepTests() => Directory.CreateDirectory(_dir);

    public void Dispose()
    {
        CommandHost.Reset();
        try { Directory.Delete(_dir, true); } catch (IOException) { }
    }

    [Fact]
    public void ImportDatiStorici_DisegnaIlLibrettoImportatoESostituisceIlDisegnoPrecedente()
    {
        Disegno.Nuovo();
        string file = Path.Combine(_dir, "libretto.txt");
        File.WriteAllText(file, "PF|PF01|100.0|200.0|spigolo|1\nPF|PF02|150.0|200.0\nPF|PF03|150.0|260.0\nSEGMENTO|PF01|PF02\nSEGMENTO|PF02|PF03\n");
        StoricoImportResult libretto = new LibrettoMisurePost1988Importer().Importa(file);

        CadLibrettoStoricoRenderer.Disegna(libretto.Punti, libretto.SegmentiConfine);
        CadLibrettoStoricoRenderer.Disegna(libretto.Punti, libretto.SegmentiConfine);

        var punti = Disegno.Entita("AN-RICONF-LIBRETTO-PUNTI");
        Assert.Equal(3, punti.OfType<DBPoint>().Count());
        Assert.Equal(3, punti.OfType<Circle>().Count());
        Assert.Equal(new[] { "PF01", "PF02", "PF03" }, punti.OfType<DBText>().Select(t => t.TextString).OrderBy(t => t));
        var linee = Disegno.Entita("AN-RICONF-LIBRETTO-CONFINE").OfType<Line>().ToList();
        Assert.Equal(2, linee.Count);
        Assert.Contains(linee, l => l.StartPoint == new Point3d(150, 200, 0) && l.EndPoint == new Point3d(150, 260, 0));
    }

    [Fact]
    public void ImportDatiStorici_ColoreEStileDelSegmentoDiventanoColoreETipoDiLinea()
    {
        Disegno.Nuovo();
        var a = new PuntoStorico { Id = "A", X = 0, Y = 0 };
        var b = new PuntoStorico { Id = "B", X = 10, Y = 0 };
        var c = new PuntoStorico { Id = "C", X = 10, Y = 10 };

        CadLibrettoStoricoRenderer.Disegna(new[] { a, b, c }, new[]
        {
            new SegmentoStorico("A", "B", ColoreSegmentoStorico.Rosso, StileSegmentoStorico.Tratteggiata),
            new SegmentoStorico("B", "C", ColoreSegmentoStorico.Verde),
            new SegmentoStorico("C", "Z"),
        });

        var linee = Disegno.Entita("AN-RICONF-LIBRETTO-CONFINE").OfType<Line>().OrderBy(l => l.StartPoint.X).ToList();
        Assert.Equal(2, linee.Count);
        Assert.Equal(1, linee[0].Color.ColorIndex);
        Assert.Equal("DASHED", linee[0].Linetype);
        Assert.Equal(3, linee[1].Color.ColorIndex);
        Assert.Equal("Continuous", linee[1].Linetype);
    }

    [Fact]
    public void OrientamentoImmagine_LaRototraslazioneSpostaLImmagineEIMarcatoriSiLeggonoDalDisegno()
    {
        var doc = Disegno.Nuovo();
        ObjectId immagine;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var bt = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
            var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            var raster = new RasterImage { Orientation = new CoordinateSystem3d(Point3d.Origin, new Vector3d(100, 0, 0), new Vector3d(0, 80, 0)) };
            immagine = ms.AppendEntity(raster);
            tr.AddNewlyCreatedDBObject(raster, true);
            tr.Commit();
        }
        // Control points picked on the image (pixel side) with their real coordinates: scale 2, 90°, shift (1000, 2000).
        var controllo = new[] { (0.0, 0.0), (100.0, 0.0), (100.0, 80.0), (0.0, 80.0) }.Select((p, i) => new PuntoComune
        {
            Storico = new PuntoStorico { Id = (i + 1).ToString(), X = p.Item1, Y = p.Item2 },
            Attuale = new PuntoRilievo { Id = (i + 1).ToString(), X = 1000 - 2 * p.Item2, Y = 2000 + 2 * p.Item1 },
        }).ToList();
        var esito = HelmertSolver.Risolvi(controllo);

        var marcatori = CadControlPointRenderer.Ridisegna(
            controllo.Select(c => (c.Storico.Id, c.Storico.X, c.Storico.Y, c.Attuale.X, c.Attuale.Y)).ToList(), 1.0, 0.5);
        Assert.True(CadImageOrienter.Applica(immagine, esito.Parametri));
        CadControlPointRenderer.CongelaLayerRelativi();

        var orientamento = Disegno.Apri<RasterImage>(immagine).Orientation;
        Assert.True(orientamento.Origin.DistanceTo(new Point3d(1000, 2000, 0)) < 1e-6);
        Assert.True(orientamento.Xaxis.IsEqualTo(new Vector3d(0, 200, 0), new Tolerance(1e-6, 1e-6)));
        Assert.True(orientamento.Yaxis.IsEqualTo(new Vector3d(-160, 0, 0), new Tolerance(1e-6, 1e-6)));
        Assert.Equal(new Point2d(920, 2100), doc.Editor.GetCurrentView().CenterPoint);
        Assert.True(Disegno.Layer("AN-RICONF-CONTROLLO-IMMAGINE").IsFrozen);

        Assert.Equal(4, marcatori.Count);
        Assert.True(CadControlPointRenderer.LeggiCentroCerchio(marcatori["3"].Cerchio, out double x, out double y));
        Assert.Equal((100.0, 80.0), (x, y));
        Assert.Contains("(1000.00; 2200.00)", Disegno.Apri<DBText>(marcatori["2"].Etichetta).TextString.Replace(',', '.'));

        string handle = immagine.Handle.Value.ToString("X");
        Assert.Equal(immagine, CadImageInserter.RisolviDaHandle(handle));
        CadImageInserter.Rimuovi(immagine);
        Assert.Null(CadImageInserter.RisolviDaHandle(handle));
    }

    [Fact]
    public void OrientamentoImmagine_UnaSecondaImmagineConLoStessoNomeMostraIlSuoFile()
    {
        Disegno.Nuovo();
        // Two original-map images with the same file name from two folders, of different sizes.
        string[] percorsi = new[] { ("vecchia", 40), ("nuova", 60) }.Select(i =>
        {
            string percorso = Path.Combine(Directory.CreateDirectory(Path.Combine(_dir, i.Item1)).FullName, "impianto.png");
            using (var bmp = new System.Drawing.Bitmap(i.Item2, 30)) bmp.Save(percorso, System.Drawing.Imaging.ImageFormat.Png);
            return percorso;
        }).ToArray();

        CadImageInserter.InserisciAutoGeoreferenziata(percorsi[0], out _);
        ObjectId seconda = CadImageInserter.InserisciAutoGeoreferenziata(percorsi[1], out _)!.Value;

        var raster = Disegno.Apri<RasterImage>(seconda);
        Assert.Equal(percorsi[1], Disegno.Apri<RasterImageDef>(raster.ImageDefId).SourceFileName);
        Assert.Equal(new Vector3d(60, 0, 0), raster.Orientation.Xaxis);
    }

    [Fact]
    public void PuntiAppoggio_IlPuntoIndicatoDiventaUnMarcatoreCheSeguitaLoSpostamento()
    {
        Disegno.Nuovo("12.5,7\n\n");
        Assert.True(CadPointPicker.TryPickPoint("Indica il punto di appoggio", out double x, out double y));
        Assert.Equal((12.5, 7.0), (x, y));
        // Enter ends the picking loop.
        Assert.False(CadPointPicker.TryPickPoint("Indica il punto di appoggio", out _, out _));

        var cerchi = CadAppoggioRenderer.Ridisegna(new[] { ("PA1", x, y), ("PA2", 40.0, 7.0) }, 1.0);
        Assert.Equal(2, Disegno.Entita("AN-RICONF-APPOGGIO").Count);

        // The user drags the marker: its centre is read back from the drawing.
        var cerchio = (Entity)cerchi["PA1"].Open(OpenMode.ForWrite);
        cerchio.TransformBy(Matrix3d.Displacement(new Vector3d(0.5, -1, 0)));
        Assert.True(CadAppoggioRenderer.LeggiCentroCerchio(cerchi["PA1"], out x, out y));
        Assert.Equal(13.0, x, 9);
        Assert.Equal(6.0, y, 9);

        // A redraw with fewer points leaves only their markers; the old ids no longer read.
        CadAppoggioRenderer.Ridisegna(new[] { ("PA2", 40.0, 7.0) }, 1.0);
        Assert.Single(Disegno.Entita("AN-RICONF-APPOGGIO"));
        Assert.False(CadAppoggioRenderer.LeggiCentroCerchio(cerchi["PA1"], out _, out _));
    }

    [Fact]
    public void DefinizionePicchetti_IPicchettiSonoRidisegnatiConIlLoroId()
    {
        Disegno.Nuovo();

        CadPicchettoRenderer.Ridisegna(new[] { ("PI1", 5.0, 5.0), ("PI2", 9.0, 5.0) }, 0.5);
        CadPicchettoRenderer.Ridisegna(new[] { ("PI1", 5.0, 5.0), ("PI2", 9.0, 5.0), ("PI3", 9.0, 9.0) }, 0.5);

        Assert.Equal(3, Disegno.Entita("AN-RICONF-PICCHETTI").Count);
        Assert.Equal(new[] { "PI1", "PI2", "PI3" },
            Disegno.Entita("AN-RICONF-PICCHETTI-TESTI").OfType<DBText>().Select(t => t.TextString).OrderBy(t => t));
    }

    private static RiconfinamentoWizardEngine CasoConRilievo()
    {
        var caso = new CasoRiconfinamento { Committente = "Rossi", Particelle = "12", Tipo = TipoRiconfinamento.FrazionamentoPost1988 };
        var storici = new[] { ("PF1", 0.0, 0.0), ("PF2", 100.0, 0.0), ("PF3", 100.0, 50.0), ("PF4", 0.0, 50.0) }
            .Select(p => new PuntoStorico { Id = p.Item1, X = p.Item2, Y = p.Item3 }).ToList();
        caso.PuntiStorici.AddRange(storici);
        caso.ConfineStorico.Add((storici[0], storici[1]));
        caso.ConfineStorico.Add((storici[1], storici[2]));
        // Today's survey: the historic points shifted by (500, 300).
        caso.PuntiRilievo.AddRange(storici.Select(p => new PuntoRilievo { Id = p.Id, X = p.X + 500, Y = p.Y + 300 }));
        return new RiconfinamentoWizardEngine(caso);
    }

    [Fact]
    public void ConfineRipristinato_IlConfineTrasformatoSiDisegnaComePolilinea()
    {
        Disegno.Nuovo();
        var engine = CasoConRilievo();
        engine.Caso.PuntiComuni.AddRange(PointMatcher.AbbinaPerId(engine.Caso.PuntiStorici, engine.Caso.PuntiRilievo));
        engine.RicalcolaTrasformazione();
        engine.CalcolaConfineRipristinato();

        CadBoundaryRenderer.DisegnaConfine(engine.Caso.ConfineRipristinato);
        CadBoundaryRenderer.DisegnaConfine(engine.Caso.ConfineRipristinato);

        var confine = Assert.Single(Disegno.Entita("AN-RICONF-CONFINE-RIPRISTINATO").OfType<Polyline>());
        Assert.Equal(3, confine.NumberOfVertices);
        Assert.True(confine.GetPoint2dAt(2).GetDistanceTo(new Point2d(600, 350)) < 1e-6);
    }

    [Fact]
    public void ControlloScarti_LaRelazioneIncludeLEstrattoDelDisegno()
    {
        Disegno.Nuovo();
        var engine = CasoConRilievo();
        engine.Caso.PuntiComuni.AddRange(PointMatcher.AbbinaPerId(engine.Caso.PuntiStorici, engine.Caso.PuntiRilievo));
        engine.RicalcolaTrasformazione();
        engine.CalcolaConfineRipristinato();
        CadBoundaryRenderer.DisegnaConfine(engine.Caso.ConfineRipristinato);

        var (immagine, avviso) = CadEsportatoreImmagine.ProvaEsportareEstrattoRilievo(engine);
        Assert.Null(avviso);
        try
        {
            using (var bmp = new System.Drawing.Bitmap(immagine!))
            {
                Assert.Equal(1600, Math.Max(bmp.Width, bmp.Height));
                bool tracciato = false;
                for (int i = 0; i < bmp.Width && !tracciato; i += 2)
                    for (int j = 0; j < bmp.Height && !tracciato; j += 2)
                        tracciato = bmp.GetPixel(i, j).R < 128;
                Assert.True(tracciato, "the restored boundary is drawn in the extract");
            }
            string docx = Path.Combine(_dir, "relazione.docx");
            RelazioneTecnicaDocxGenerator.Genera(docx, engine.Caso, immagine);
            Assert.True(new FileInfo(docx).Length > 0);
        }
        finally
        {
            File.Delete(immagine!);
        }
    }

    [Fact]
    public void ControlloScarti_SenzaPuntiLaRelazioneNonHaEstratto()
    {
        Disegno.Nuovo();
        var engine = new RiconfinamentoWizardEngine(new CasoRiconfinamento { Committente = "", Particelle = "" });

        var (immagine, avviso) = CadEsportatoreImmagine.ProvaEsportareEstrattoRilievo(engine);

        Assert.Null(immagine);
        Assert.NotNull(avviso);
    }
}
