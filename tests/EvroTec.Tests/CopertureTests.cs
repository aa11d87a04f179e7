using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

/// <summary>Roofs typed in the host: ROOF_TAG, ROOF_LIST; the analytic lines EVROTEC_PRSP, EVROTEC_CRS.</summary>
public class CopertureTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    [Fact]
    public void RoofTag_FaldaSulContornoConGrondaColmoEPendenza()
    {
        var doc = Disegno.Nuovo();
        string c = SolaiTests.Contorno(doc.Database, 10, 6);
        CommandHost.Input = new StringReader("ROOF_TAG\n0\n2.5\n0.25\n0.5\n" + c + "\nROOF_LIST\n");
        CommandHost.Load(typeof(RoofCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Roof Tag Msg Tagged: 1", Disegno.Uscita);
        // The list reads the record back: eaves 0.00, ridge 2.50, 0.25 thick, slope 0.5 (26.6°).
        Assert.Contains($"[{c}] LIV1                   0.00m  2.50m 0.25 0.50 26.6°", Disegno.Uscita);
        Assert.Contains("Totale: 1 tetti", Disegno.Uscita);
    }

    [Fact]
    public void EvrotecPrspCrs_LineeAnaliticheDalPuntoFinoAlContorno()
    {
        var doc = Disegno.Nuovo();
        string c = SolaiTests.Contorno(doc.Database, 10, 6);
        CommandHost.Input = new StringReader("EVROTEC_PRSP\n" + c + "\nEVROTEC_CRS\n4,2\n\n");
        CommandHost.Load(typeof(RoofCommands).Assembly);
        CommandHost.RunScript();

        // Through the picked point, a vertical and a horizontal line cut at the tagged boundary.
        Assert.Contains("Prosp Msg Tagged: BOUNDARY_PRSP " + c + " LIV1", Disegno.Uscita);
        using var tr = doc.Database.TransactionManager.StartTransaction();
        var ms = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(Autodesk.AutoCAD.DatabaseServices.SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
        var linee = ms.Cast<Autodesk.AutoCAD.DatabaseServices.ObjectId>().Select(id => tr.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead))
            .OfType<Autodesk.AutoCAD.DatabaseServices.Polyline>().Where(p => p.Layer == "LIV1_PRSP")
            .Select(p => (p.GetPoint2dAt(0).X, p.GetPoint2dAt(0).Y, p.GetPoint2dAt(1).X, p.GetPoint2dAt(1).Y)).OrderBy(t => t.Item1).ToList();
        Assert.Equal(new[] { (0.0, 2.0, 10.0, 2.0), (4.0, 0.0, 4.0, 6.0) }, linee);
    }
}
