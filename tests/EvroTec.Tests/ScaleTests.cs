using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

/// <summary>Stairs typed in the host: STAIR_L_ADD, STAIR_L_LIST, LANDING_ADD, LANDING_LIST.</summary>
public class ScaleTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    /// <summary>The step count typed, or Enter on the 10 offered.</summary>
    [Theory]
    [InlineData("10")]
    [InlineData("")]
    public void StairLAdd_RampaSullaPolilineaConPedataEAlzata(string gradini)
    {
        var doc = Disegno.Nuovo();
        string linea;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var l = new Polyline();
            l.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0); l.AddVertexAt(1, new Point2d(3, 0), 0, 0, 0);
            ms.AppendEntity(l); tr.AddNewlyCreatedDBObject(l, true);
            linea = l.Handle.ToString();
            tr.Commit();
        }
        CommandHost.Input = new StringReader("STAIR_L_ADD\n" + linea + "\n0\nS1\nLeft\n1.2\n" + gradini + "\n\n1.7\n\n\n\n\nSTAIR_L_LIST\n");
        CommandHost.Load(typeof(StairCommands).Assembly);
        CommandHost.RunScript();

        // 10 steps on 3 m: treads of 30 cm, risers of 17 cm up to 1.70 m; the flight is drawn 1.20 wide on the left.
        Assert.Contains("Z: 0.00 → 1.70 m", Disegno.Uscita);
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
            var linee = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Line>()
                .Where(l => Math.Abs(l.Length - 1.2) < 1e-9 && Math.Abs(l.StartPoint.X - l.EndPoint.X) < 1e-9).ToList();
            Assert.Equal(Enumerable.Range(0, 11).Select(i => i * 0.3), linee.Select(l => l.StartPoint.X).OrderBy(x => x), new Tolleranza());
            Assert.All(linee, l => Assert.Equal(1.2, Math.Max(l.StartPoint.Y, l.EndPoint.Y), 9));
        }
        // The list reads the record back: the side stays the one typed.
        string lista = Disegno.Uscita.Substring(Disegno.Uscita.IndexOf("Command: STAIR_L_LIST", StringComparison.Ordinal));
        Assert.Matches(@"\[\s*" + linea + @"\] S1\s+0\s+Left\s+1\.20m\s+10\s+17cm", lista);
        Assert.Contains("0.00m   1.70m", lista);
    }

    [Fact]
    public void LandingAdd_PianerottoloSulContorno()
    {
        var doc = Disegno.Nuovo();
        string c = SolaiTests.Contorno(doc.Database, 1.2, 1.2);
        CommandHost.Input = new StringReader("LANDING_ADD\n" + c + "\n1.7\nP1\n0.2\nLANDING_LIST\n");
        CommandHost.Load(typeof(StairCommands).Assembly);
        CommandHost.RunScript();

        // The landing's top at 1.70, 20 cm thick: the record lists it and a label names it in plan.
        Assert.Matches(@"\[\s*" + c + @"\] P1\s+LIV1\s+1\.70m\s+1\.50m\s+0\.20m", Disegno.Uscita);
        using var tr = doc.Database.TransactionManager.StartTransaction();
        var ms = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(Autodesk.AutoCAD.DatabaseServices.SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
        var testo = Assert.Single(ms.Cast<Autodesk.AutoCAD.DatabaseServices.ObjectId>().Select(id => tr.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)).OfType<DBText>());
        Assert.Equal("P1  Z=1.70m  sp=0.20m", testo.TextString);
    }

    private sealed class Tolleranza : IEqualityComparer<double>
    {
        public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-9;
        public int GetHashCode(double v) => 0;
    }
}
