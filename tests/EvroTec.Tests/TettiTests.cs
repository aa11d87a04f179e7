using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

/// <summary>Vaulted roofs and vaults typed in the host: VROOF_TAG + VROOF_3D, VAULT_3D, SKELETONROOF.</summary>
public class TettiTests : IDisposable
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

    [Fact]
    public void VRoof_SezioneDelGeneratoreEstrusaAttraversoIlPerimetro()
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
        CommandHost.Input = new StringReader("VROOF_TAG\n" + per + "\n" + gen + "\n\n\nVROOF_3D\n");
        CommandHost.Load(typeof(LoftRoofCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Vroof Tag Msg Tagged " + per, Disegno.Uscita);
        Assert.Contains("VROOF_3D: 1", Disegno.Uscita);
        var roof = Assert.Single(Solidi(doc.Database, "LIV1_VR3D"));
        // The triangle (6 x 1.5 / 2) run 4 m across the perimeter.
        Assert.Equal(4.5 * 4, roof.MassProperties.Volume, 6);
    }

    [Fact]
    public void Vault3D_RigeneraLaVoltaDelContornoTaggato()
    {
        var doc = Disegno.Nuovo();
        string seed = SolaiTests.Contorno(doc.Database, 6, 4);
        CommandHost.Input = new StringReader("VAULT_3D_AUTO\n" + seed + "\n3\nVAULT_3D\n");
        CommandHost.Load(typeof(VaultCommand).Assembly);
        CommandHost.RunScript();

        Assert.Contains("VAULT_3D: 1", Disegno.Uscita);
        var vault = Assert.Single(Solidi(doc.Database, "LIV1_VLT3D"));
        Assert.Equal(Math.PI * 2 * 2 / 2 * 6, vault.MassProperties.Volume, 3);
    }

    /// <summary>SKELETONROOF refuses an open polyline before the skeleton is built (its roofs: TettiScheletroTests).</summary>
    [Fact]
    public void SkeletonRoof_PolilineaApertaRifiutata()
    {
        var doc = Disegno.Nuovo();
        string h;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var pl = new Polyline();
            pl.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0); pl.AddVertexAt(1, new Point2d(10, 0), 0, 0, 0); pl.AddVertexAt(2, new Point2d(10, 6), 0, 0, 0);
            ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
            h = pl.Handle.ToString();
            tr.Commit();
        }
        CommandHost.Input = new StringReader("SKELETONROOF\n" + h + "\n30\n0.3\n");
        CommandHost.Load(typeof(RoofSkeleton.RoofCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("La polilinea deve essere chiusa.", Disegno.Uscita);
        Assert.Empty(Solidi(doc.Database, "ROOF"));
    }
}
