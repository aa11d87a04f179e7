using DocumentFormat.OpenXml.Packaging;
using GallaTra.Core.Enums;
using GallaTra.Core.Integrazione;
using GallaTra.Core.Models;
using GallaTra.Core.Transform;
using GallaTra.Data.Export;

namespace GallaTra.Data.Tests;

// One class: the report test sets the static host hook ConvertitoreCoordinateEsterno.
public class ExportTests
{
    private static CasoRiconfinamento CasoCalcolato(TipoRiconfinamento tipo)
    {
        var caso = new CasoRiconfinamento { Committente = "Rossi", Particelle = "12", Tipo = tipo, DataLavorazione = new DateTime(2024, 5, 6) };
        var coord = new[] { (0.0, 0.0), (100.0, 0.0), (100.0, 100.0) };
        for (int i = 0; i < coord.Length; i++)
        {
            var s = new PuntoStorico { Id = $"P{i}", X = coord[i].Item1, Y = coord[i].Item2, CodiceAttendibilita = i == 0 ? 2 : null };
            caso.PuntiStorici.Add(s);
            caso.PuntiComuni.Add(new PuntoComune { Storico = s, Attuale = new PuntoRilievo { Id = s.Id, X = s.X + 10, Y = s.Y + 20 } });
        }
        caso.PuntiComuni.Add(new PuntoComune
        {
            Storico = new PuntoStorico { Id = "Q" }, Attuale = new PuntoRilievo { Id = "Q", X = 55, Y = 55 },
            Incluso = false, MotivoEsclusione = "termine spostato",
        });
        caso.UltimoRisultato = HelmertSolver.Risolvi(caso.PuntiComuni);
        caso.Picchetti.Add(new PuntoStorico { Id = "PI1", X = 1, Y = 2, Z = 3 });
        return caso;
    }

    private static string TestoDocx(string percorso)
    {
        using var doc = WordprocessingDocument.Open(percorso, false);
        return doc.MainDocumentPart.Document.Body.InnerText;
    }

    [Fact]
    public void Report_WritesSectionsTablesAndImage()
    {
        using var dir = new TempDir();
        var png = System.IO.Path.Combine(dir.Path, "estratto.png");
        File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
        var docx = System.IO.Path.Combine(dir.Path, "relazione.docx");

        RelazioneTecnicaDocxGenerator.Genera(docx, CasoCalcolato(TipoRiconfinamento.FrazionamentoPost1988), png);

        var testo = TestoDocx(docx);
        Assert.Contains("Committente: Rossi", testo);
        Assert.Contains("Frazionamento successivo al 1988", testo);
        Assert.Contains("Rototraslazione conforme", testo);
        Assert.Contains("3. Parametri della trasformazione", testo);
        Assert.Contains("Attendibilità", testo);
        Assert.Contains("Q: termine spostato", testo);
        Assert.Contains("locale (sistema del disegno)", testo);
        Assert.Contains("7. Inquadramento planimetrico", testo);
        using var doc = WordprocessingDocument.Open(docx, false);
        Assert.Single(doc.MainDocumentPart.ImageParts);
    }

    [Fact]
    public void Report_Ante1988_DescribesDirectMeasures_AndConvertsStakesThroughHostHook()
    {
        using var dir = new TempDir();
        var docx = System.IO.Path.Combine(dir.Path, "relazione.docx");
        var caso = CasoCalcolato(TipoRiconfinamento.FrazionamentoAnte1988);
        caso.UltimoRisultato = null;
        ConvertitoreCoordinateEsterno.Converti = (punti, sistema) =>
            punti.Select(p => new PuntoConvertito { Id = p.Id, Coordinata1 = p.X + 500000, Coordinata2 = p.Y + 4000000, Quota = p.Quota }).ToList();
        try
        {
            RelazioneTecnicaDocxGenerator.Genera(docx, caso);
        }
        finally
        {
            ConvertitoreCoordinateEsterno.Converti = null;
        }

        var testo = TestoDocx(docx);
        Assert.Contains("Frazionamento antecedente al 1988", testo);
        Assert.Contains("Applicazione diretta delle misure lineari", testo);
        Assert.DoesNotContain("3. Parametri", testo);
        Assert.Contains("Coordinate in sistema UTM.", testo);
        Assert.Contains("500001.000", testo);
        Assert.DoesNotContain("7. Inquadramento", testo);
    }

    [Fact]
    public void FileScarti_WritesHeaderScaleRowAndOneRowPerResidual()
    {
        using var dir = new TempDir();
        var file = System.IO.Path.Combine(dir.Path, "scarti.txt");
        var caso = CasoCalcolato(TipoRiconfinamento.FrazionamentoPost1988);

        FileScartiWriter.Scrivi(file, "PRATICA", 2000, caso.UltimoRisultato, caso.PuntiComuni);

        var righe = File.ReadAllLines(file);
        Assert.Equal(2 + 4, righe.Length);
        Assert.StartsWith("PRATICA  ", righe[0]);
        Assert.Equal("    2000.000" + new string(' ', 12) + "    2000.000" + new string(' ', 12) + "       0.000", righe[1]);
        Assert.Equal("      10.000      20.000       0.000      10.000      20.000", righe[2]);
    }

    [Fact]
    public void CsvExporters_WriteStakePoints()
    {
        using var dir = new TempDir();
        var a = System.IO.Path.Combine(dir.Path, "a.csv");
        PicchettamentoCsvExporter.Esporta(a, new[] { ("PI1", 500000.1234, 4982950.4) });
        Assert.Equal(new[] { "id;est;nord", "PI1;500000.123;4982950.400" }, File.ReadAllLines(a));

        var b = System.IO.Path.Combine(dir.Path, "b.csv");
        PicchettiCsvExporter.Esporta(b, new[] { ("PI1", 1.0, 2.0, (double?)3.456), ("PI2", 4.0, 5.0, (double?)null) }, "UTM 32N");
        Assert.Equal(new[] { "# Sistema di coordinate: UTM 32N", "id;x;y;quota", "PI1;1.000;2.000;3.46", "PI2;4.000;5.000;" }, File.ReadAllLines(b));
    }
}
