using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

/// <summary>Columns typed in the host: COLUMN_ADD, COLUMN_TAG, COLUMN_LIST, COLUMN_3D, COLUMN_EXTEND_ROOF; BIM_3D.</summary>
public class ColonneTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    private static List<Solid3d> Solidi(Database db, string layer)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        var list = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Solid3d>().Where(s => s.Layer == layer).ToList();
        tr.Commit();
        return list;
    }

    private static void Esegui(string input)
    {
        CommandHost.Input = new StringReader(input);
        CommandHost.Load(typeof(ColumnCommands).Assembly);
        CommandHost.RunScript();
    }

    [Fact]
    public void ColumnAdd_ProfiloDelloStileNelPunto()
    {
        var doc = Disegno.Nuovo();
        SolaiTests.Contorno(doc.Database, 1, 1);
        Esegui("LEVEL_SET\n0\n3\nCOLUMN_ADD\n\n\n\n\n5,5\n\n");
        Assert.Contains("Altezza: 0.00m → 3.00m (3.00m)", Disegno.Uscita);
        Assert.Contains("✓ 1 pilastri PIL_30x30 inseriti.", Disegno.Uscita);
        using var tr = doc.Database.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
        var col = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Polyline>()
            .Single(p => EvroTec.Core.BIM.Data.ColumnRepository.Load(tr, p.ObjectId) != null);
        Assert.Equal(0.09, col.Area, 9);
        Assert.Equal(new Point3d(5.15, 5.15, 0), col.GeometricExtents.MaxPoint);
    }

    [Fact]
    public void ColumnTag_CurvaChiusaTaggata()
    {
        var doc = Disegno.Nuovo();
        string c = SolaiTests.Contorno(doc.Database, 0.3, 0.3);
        Esegui("LEVEL_SET\n0\n3\nCOLUMN_TAG\n0.5\n0\n" + c + "\n\n");
        Assert.Contains("✓ 1 pilastri a profilo libero taggati.", Disegno.Uscita);
        Assert.Contains("Z: 0.50m → 3.00m (2.50m)", Disegno.Uscita);
    }

    [Fact]
    public void ColumnList_ElencaIlPilastroTaggato()
    {
        var doc = Disegno.Nuovo();
        string c = SolaiTests.Contorno(doc.Database, 0.3, 0.3);
        Esegui("LEVEL_SET\n0\n3\nCOLUMN_TAG\n0.5\n0\n" + c + "\n\nCOLUMN_LIST\n");
        Assert.Contains("Profilo libero", Disegno.Uscita);
        Assert.Contains("Base=0.50m  Top=3.00m  H=2.50m", Disegno.Uscita);
        Assert.Contains("Totale: 1 pilastri", Disegno.Uscita);
    }

    [Fact]
    public void Column3D_SolidoDelPilastroSulLayerCol3dDelLivello()
    {
        var doc = Disegno.Nuovo();
        string c = SolaiTests.Contorno(doc.Database, 0.3, 0.3);
        Esegui("LEVEL_SET\n0\n3\nCOLUMN_TAG\n0.5\n0\n" + c + "\n\nCOLUMN_3D\n");
        // The 0.3 x 0.3 outline extruded from its base (0.50) up to the level's top (3.00).
        Assert.Contains("COLUMN_3D: 1 solidi pilastro su layer LIV1_COL3D", Disegno.Uscita);
        var solido = Assert.Single(Solidi(doc.Database, "LIV1_COL3D"));
        Assert.Equal(0.3 * 0.3 * 2.5, solido.MassProperties.Volume, 9);
        Assert.Equal(new Point3d(0, 0, 0.5), solido.GeometricExtents.MinPoint);
        Assert.Equal(new Point3d(0.3, 0.3, 3), solido.GeometricExtents.MaxPoint);
    }

    [Fact]
    public void ColumnExtendRoof_IntradossoDelTettoVoltato()
    {
        var doc = Disegno.Nuovo();
        string per = SolaiTests.Contorno(doc.Database, 6, 4);
        string gen;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            // A gable section standing in the vertical plane y = 0: 6 wide, 1.5 high.
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var g = new Polyline { Normal = new Vector3d(0, -1, 0), Layer = "LIV1" };
            g.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0); g.AddVertexAt(1, new Point2d(3, 1.5), 0, 0, 0); g.AddVertexAt(2, new Point2d(6, 0), 0, 0, 0);
            ms.AppendEntity(g); tr.AddNewlyCreatedDBObject(g, true);
            gen = g.Handle.ToString();
            tr.Commit();
        }
        string c = SolaiTests.Contorno(doc.Database, 0.3, 0.3);
        Esegui("VROOF_TAG\n" + per + "\n" + gen + "\n\n\nCOLUMN_TAG\n\n\n" + c + "\n\nCOLUMN_EXTEND_ROOF\n" + per + "\n");
        // Thickness 0.25 under the 1.5 ridge; the gable's two segments give two strips.
        Assert.Contains("VROOF: zIntradossoPicco=1.25m  Sp=0.25m  2 strip cutter", Disegno.Uscita);
        // The continuous cutter is made and the column, extruded up to the underside's peak and cut by it, is
        // left on the level's 3D layer.
        Assert.Contains("→ Cutter continuo loft OK", Disegno.Uscita);
        Assert.Contains("✓ COLUMN_EXTEND_ROOF: 1 colonne estese, layer \"LIV1_COL3D\"", Disegno.Uscita);
        Assert.Single(Solidi(doc.Database, "LIV1_COL3D"));
    }

    [Fact]
    public void Bim3D_EseguePassiESegnalaFine()
    {
        var doc = Disegno.Nuovo();
        Esegui("BIM_3D\n");
        Assert.Contains("FALDA_3D: 0", Disegno.Uscita);
        Assert.Contains("VROOF_3D: 0", Disegno.Uscita);
    }
}
