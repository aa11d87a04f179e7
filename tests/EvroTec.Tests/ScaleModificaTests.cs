using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

/// <summary>Stairs after STAIR_L_ADD, typed in the host: STAIR_L_EDIT, STAIR_L_3D.</summary>
public class ScaleModificaTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    /// <summary>A 3 m flight S1 on a polyline (as in ScaleTests): 10 steps up to 1.70, 1.20 wide on the left.</summary>
    private static string Scala(Database db, out string linea)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        var l = new Polyline();
        l.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0); l.AddVertexAt(1, new Point2d(3, 0), 0, 0, 0);
        ms.AppendEntity(l); tr.AddNewlyCreatedDBObject(l, true);
        linea = l.Handle.ToString();
        tr.Commit();
        return "STAIR_L_ADD\n" + linea + "\n0\nS1\nLeft\n1.2\n10\n\n1.7\n\n\n\n\n";
    }

    private static int Entita(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        return ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>().Count();
    }

    [Fact]
    public void StairLEdit_DodiciGradiniFinoA204NelRecordENellaLista()
    {
        var doc = Disegno.Nuovo();
        string add = Scala(doc.Database, out string linea);
        // Name S2, side and width kept, 12 steps, tread kept, base kept, top 2.04, the rest kept.
        CommandHost.Input = new StringReader(add + "STAIR_L_EDIT\n" + linea + "\nS2\n\n\n12\n\n\n2.04\n\n\n\n\nSTAIR_L_LIST\n");
        CommandHost.Load(typeof(StairCommands).Assembly);
        CommandHost.RunScript();

        // 3 m over 12 steps: treads of 25 cm; 2.04 m: risers of 17 cm.
        Assert.Contains("Stair Edit Msg Actual Tread: 25", Disegno.Uscita);
        Assert.Contains("Stair Edit Msg Z Riser: 0 2.04 17", Disegno.Uscita);
        string lista = Disegno.Uscita.Substring(Disegno.Uscita.IndexOf("Command: STAIR_L_LIST", StringComparison.Ordinal));
        // The list gives the 0.04 m tread in millimetres.
        Assert.Matches(@"\[\s*" + linea + @"\] S2\s+0\s+Left\s+1\.20m\s+12\s+17cm\s+40mm\s+0/\s+0mm\s+0\.00m\s+2\.04m", lista);
    }

    /// <summary>STAIR_L_3D draws the plan again and extrudes each step: a riser block and its tread on "0_STL".</summary>
    [Fact]
    public void StairL3D_GradiniSolidiEPiantaSenzaDoppioni()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Input = new StringReader(Scala(doc.Database, out _));
        CommandHost.Load(typeof(StairCommands).Assembly);
        CommandHost.RunScript();
        int prima = Entita(doc.Database);

        CommandHost.Input = new StringReader("STAIR_L_3D\n");
        CommandHost.RunScript();

        Assert.Contains("STAIR_L_3D — \"0\" → \"0_STL\"", Disegno.Uscita);
        Assert.Contains("Stair Lbl Stairs        : 1", Disegno.Uscita);
        Assert.Contains("Stair Lbl Step Solids   : 20", Disegno.Uscita);
        Assert.Equal(prima + 20, Entita(doc.Database));
        // 10 steps of 0.30 x 1.20: the block under each tread (rise 0.17 less the 4 cm tread) and the tread.
        using var tr = doc.Database.TransactionManager.StartTransaction();
        var gradini = ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead))
            .Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Solid3d>().ToList();
        Assert.All(gradini, s => Assert.Equal("0_STL", s.Layer));
        Assert.Equal(10 * 0.30 * 1.20 * 0.17, gradini.Sum(s => s.MassProperties.Volume), 9);
        Assert.Equal(1.70, gradini.Max(s => s.GeometricExtents.MaxPoint.Z), 9);
    }

    /// <summary>With a 15 cm slab at both ends, STAIR_L_3D also lofts one slab strip under each step.</summary>
    [Fact]
    public void StairL3D_ConSolettaLeStrisceSottoIGradini()
    {
        var doc = Disegno.Nuovo();
        string add = Scala(doc.Database, out _);
        // The answers of Scala up to the rise, then tread thickness and overhang kept, slab 0.15 at start and end.
        CommandHost.Input = new StringReader(add.Substring(0, add.Length - 2) + "0.15\n0.15\nSTAIR_L_3D\n");
        CommandHost.Load(typeof(StairCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Stair Lbl Slab Strips   : 10", Disegno.Uscita);
        using var tr = doc.Database.TransactionManager.StartTransaction();
        var solidi = ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead))
            .Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Solid3d>().ToList();
        Assert.Equal(30, solidi.Count);
        Assert.All(solidi, s => Assert.Equal("0_STL", s.Layer));
        // The strips follow the flight: each 0.30 long, the last one under the top step at 1.70.
        var strisce = solidi.Where(s => s.GeometricExtents.MaxPoint.Z - s.GeometricExtents.MinPoint.Z > 0.17 - 1e-9).ToList();
        Assert.Equal(Enumerable.Range(0, 10).Select(i => Math.Round(i * 0.3, 9)), strisce.Select(s => Math.Round(s.GeometricExtents.MinPoint.X, 9)).OrderBy(x => x));
        Assert.Equal(1.70, strisce.Max(s => s.GeometricExtents.MaxPoint.Z), 9);
    }
}

