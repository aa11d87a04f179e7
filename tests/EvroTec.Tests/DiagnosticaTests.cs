using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;

namespace EvroTec.Tests;

/// <summary>Diagnostic commands typed in the host on one BIM wall: each prints its report.</summary>
public class DiagnosticaTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    /// <summary>The part of the output that the named command printed.</summary>
    private static string Di(string uscita, string comando)
    {
        int a = uscita.IndexOf("Command: " + comando + "\n", StringComparison.Ordinal);
        Assert.True(a >= 0, comando);
        int b = uscita.IndexOf("Command: ", a + 9, StringComparison.Ordinal);
        return b < 0 ? uscita.Substring(a) : uscita.Substring(a, b - a);
    }

    [Fact]
    public void Diagnostiche_SulMuroStampanoIlLoroRapporto()
    {
        var doc = Disegno.Nuovo();
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0.5);
        string h = muro.Handle.ToString();
        CommandHost.Input = new StringReader(
            "WALL_DIAG\nWALL_DIAG_EX\n" + h + "\nWALL_PARAMS\nBIM_DIAG\nBIM_VIEW_DIAG\nWALL_CURVE_3D_DIAG\n" + h +
            "\nCOMPUTO_DIAG_EXTRACT\nCOMPUTO_DIAG_3D\n" + h + "\nEVROTEC_PRSP_DIAG\n" + h + "\nBIM_IFC_DIAG\n" + h + "\nRECT_BLOCK_SPL_DIAG\n\n");
        CommandHost.Load(typeof(LevelCommands).Assembly);
        CommandHost.RunScript();
        string u = Disegno.Uscita.Replace("\r\n", "\n");

        Assert.Contains("Muri trovati: 1", Di(u, "WALL_DIAG"));
        // The centred 0.30 wall: its two faces 0.15 either side of the axis.
        string ex = Di(u, "WALL_DIAG_EX");
        Assert.Contains("StyleName       : CLS_30", ex);
        Assert.Contains("distL (offset+) : 0.150000", ex);
        Assert.Contains("start=(0.000,-0.150)  end=(4.000,-0.150)", ex);
        Assert.Contains("WALL_PARAMS — Parametri topologici salvati", Di(u, "WALL_PARAMS"));
        Assert.Contains("Bim Diag Msg Wall Row: " + h + " CLS_30 True", Di(u, "BIM_DIAG"));
        Assert.Contains("[A] Modalità corrente: View2D", Di(u, "BIM_VIEW_DIAG"));
        Assert.Contains("distR (post-flip) = 0.1500", Di(u, "WALL_CURVE_3D_DIAG"));
        Assert.Contains("[DIAG_EXTRACT] Items estratti: 0", Di(u, "COMPUTO_DIAG_EXTRACT"));
        Assert.Contains("[Parameters]: [40]0, [40]3, [40]0.5, [1]Livello 0", Di(u, "COMPUTO_DIAG_3D"));
        Assert.Contains("BIM_Data: [BimType, Parameters, State, Topology_Base]", Di(u, "EVROTEC_PRSP_DIAG"));
        Assert.Contains("Layer selezionati: 1", Di(u, "BIM_IFC_DIAG"));
        Assert.Contains("Altezza testo = 60", Di(u, "RECT_BLOCK_SPL_DIAG"));
    }

    /// <summary>BIM_BREP_DIAG walks the faces of a slab with a hole (a 4 x 4 region less a 1 x 1 one, extruded 0.2):
    /// bottom and top with their outer and inner loops, four outer and four inner side faces.</summary>
    [Fact]
    public void BimBrepDiag_SolettaForataFacceELoop()
    {
        var doc = Disegno.Nuovo();
        string h;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            Region Quadrato(double x, double y, double l)
            {
                var pl = new Polyline();
                pl.AddVertexAt(0, new Autodesk.AutoCAD.Geometry.Point2d(x, y), 0, 0, 0); pl.AddVertexAt(1, new Autodesk.AutoCAD.Geometry.Point2d(x + l, y), 0, 0, 0);
                pl.AddVertexAt(2, new Autodesk.AutoCAD.Geometry.Point2d(x + l, y + l), 0, 0, 0); pl.AddVertexAt(3, new Autodesk.AutoCAD.Geometry.Point2d(x, y + l), 0, 0, 0);
                pl.Closed = true;
                return (Region)Region.CreateFromCurves(new DBObjectCollection { pl })[0];
            }
            Region soletta = Quadrato(0, 0, 4);
            soletta.BooleanOperation(BooleanOperationType.BoolSubtract, Quadrato(1, 1, 1));
            var s3 = new Solid3d();
            s3.Extrude(soletta, 0.2, 0);
            ms.AppendEntity(s3); tr.AddNewlyCreatedDBObject(s3, true);
            h = s3.Handle.ToString();
            tr.Commit();
        }
        CommandHost.Input = new StringReader("BIM_BREP_DIAG\n" + h + "\n");
        CommandHost.Load(typeof(MelteRex.Core.BIM.Export.BrepDiagCommand).Assembly);
        CommandHost.RunScript();

        string u = Di(Disegno.Uscita, "BIM_BREP_DIAG");
        Assert.Contains("TOTALE: 10 facce, 10 outer, 2 inner (fori)", u);
        Assert.Contains("Face[0] surf=Plane\n    Loop[0] OUTER edges=4", u);
        Assert.Contains("    Loop[1] INNER ← foro edges=4\n      → LineSegment3d closed=False", u);
    }
}
