using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.BIM.Commands;
using EvroTec.Modules.Compute;
using EvroTec.Modules.Compute.Integration;

namespace EvroTec.Tests;

/// <summary>
/// Jobs typed on one model of levels, walls, rooms, columns, stairs and roofs, where the data one command writes is
/// read by another: VANO_ADD/EDIT/REMOVE for ACUSTIQ_RUN, BIM_SAFETY_DIAG, COMPUTO_ASSIGN and COMPUTO_REGEN on 3D walls,
/// COLUMN_EXTEND_ROOF on a ROOF_TAG roof, WALL_DIAG, COMPUTO_DIAG_3D, ACUSTIQ_HIGHLIGHT.
/// </summary>
public class DatiBimTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "evrotec_dati_" + Guid.NewGuid().ToString("N"));

    public DatiBimTests() => Directory.CreateDirectory(dir);

    public void Dispose()
    {
        CommandHost.Reset();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(dir, true);
    }

    /// <summary>The layer of a level (made current), as the user picks it before drawing on it.</summary>
    private static void Livello(Database db, string nome)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
        var l = new LayerTableRecord { Name = nome };
        db.Clayer = lt.Add(l);
        tr.AddNewlyCreatedDBObject(l, true);
        tr.Commit();
    }

    /// <summary>A closed w x h rectangle from (x, y) on the current layer, as PLINE draws it; returns its handle.</summary>
    private static string Rettangolo(Database db, double x, double y, double w, double h)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        var pl = new Polyline { Layer = ((LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead)).Name };
        pl.AddVertexAt(0, new Point2d(x, y), 0, 0, 0); pl.AddVertexAt(1, new Point2d(x + w, y), 0, 0, 0);
        pl.AddVertexAt(2, new Point2d(x + w, y + h), 0, 0, 0); pl.AddVertexAt(3, new Point2d(x, y + h), 0, 0, 0);
        pl.Closed = true;
        ms.AppendEntity(pl); tr.AddNewlyCreatedDBObject(pl, true);
        tr.Commit();
        return pl.Handle.ToString();
    }

    /// <summary>A new drawing with the plug-in loaded in the host.</summary>
    private static Autodesk.AutoCAD.ApplicationServices.Document Nuovo()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(LevelCommands).Assembly);
        return doc;
    }

    /// <summary>Types the commands in the host.</summary>
    private static void Digita(string input)
    {
        CommandHost.Input = new StringReader(input);
        CommandHost.RunScript();
    }

    /// <summary>The walls the drawing holds (its lines with wall data), given the values a saved drawing hands back.</summary>
    private static List<ObjectId> Muri(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
        var muri = ms.Cast<ObjectId>().Where(id => tr.GetObject(id, OpenMode.ForRead) is Line).ToList();
        foreach (ObjectId id in muri) Wall3DTests.ComeNelDwg(tr, id);
        tr.Commit();
        return muri;
    }

    /// <summary>The part of the output that the named command printed (its last run).</summary>
    private static string Di(string comando)
    {
        string u = Disegno.Uscita.Replace("\r\n", "\n");
        int a = u.LastIndexOf("Command: " + comando + "\n", StringComparison.Ordinal);
        Assert.True(a >= 0, comando);
        int b = u.IndexOf("Command: ", a + 9, StringComparison.Ordinal);
        return b < 0 ? u.Substring(a) : u.Substring(a, b - a);
    }

    [Fact]
    public void VanoAdd_DueVaniDigitatiAiLatiDelMuro_AcustiqRunNeFaLaVerifica()
    {
        var doc = Nuovo();
        doc.Database.Filename = Path.Combine(dir, "casa.dwg");
        Livello(doc.Database, "P1");
        Digita("WALL_DRAW\n0,0\n4,0\n*Cancel*\n");
        ObjectId muro = Assert.Single(Muri(doc.Database));
        // The wall lies on the left of its axis (y 0 to 0.30): a room on each face.
        Rettangolo(doc.Database, 0, 0.3, 4, 3);
        Rettangolo(doc.Database, 0, -3, 4, 3);
        Digita("VANO_ADD\n2,1.5\nVANO_ADD\n2,-1.5\nBIM_CMD_DIAG\nACUSTIQ_ASSIGN\nWall\n" + muro.Handle + "\nlocal:DEFAULT_WALL_HEAVY\n\n");
        var vani = VanoManager.GetAll(doc.Database).OrderBy(v => v.Handle).ToList();
        Assert.Equal(2, vani.Count);
        Digita("ACUSTIQ_RUN\nVANO_EDIT\n" + vani[0].Handle + "\nSoggiorno\n2.7\nVANO_REMOVE\n" + vani[1].Handle + "\n\n");

        Assert.Contains("Bim3d Diag Msg Type Ok: EvroTec.Modules.Compute.VanoCommands 3", Disegno.Uscita);
        Assert.Contains("1 adiacenze vano-vano", Disegno.Uscita);
        Assert.Contains("Report completo: 1 verifiche (1 risolte, 0 solo screening)", Disegno.Uscita);
        string report = File.ReadAllText(Assert.Single(Directory.GetFiles(dir, "ACUSTIQ_RUN_*.txt")));
        Assert.Contains("RDd = 52.0 dB   R'w = 52.0 dB   [risolto]", report);
        // VANO_EDIT names the first room, VANO_REMOVE unregisters the second.
        Assert.Equal("Soggiorno", Assert.Single(VanoManager.GetAll(doc.Database)).Name);
    }

    [Fact]
    public void BimSafetyDiag_MuriDelLivelloContatiUnaVoltaAllaSuaQuota_PilastroComeColonna()
    {
        var doc = Nuovo();
        Livello(doc.Database, "P1");
        Digita("LEVEL_SET\n6.5\n3\nWALL_DRAW\n0,0\n8,0\n8,6\n*Cancel*\nCOLUMN_ADD\n\n\n\n\n4,3\n*Cancel*\n");
        Muri(doc.Database);
        Digita("WALL_3D\nBIM_SAFETY_DIAG\n");

        // Two walls and a column: the walls' solids on "P1_W3D" are generated, not counted again.
        string u = Di("BIM_SAFETY_DIAG");
        Assert.Contains("Con BIM data: 3", u);
        Assert.Contains("Profili calcolati: 3", u);
        // The walls stand on level P1 (base 6.50, 3.00 high): their top at 9.50.
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(u, @"\] Wall\s+P1\s+Livello: P1 · Quota sommità: 9\.50 m").Count);
        Assert.Matches(@"\] Column\s+P1\s+Livello: P1", u);
        Assert.DoesNotContain("Floor", u);
    }

    /// <summary>A small price list: one chapter and a wall item at 25.50 EUR/m², loaded as PREZZIARIO_LOAD loads it.</summary>
    private void Prezziario()
    {
        string path = Path.Combine(dir, "prezzi.qxml");
        File.WriteAllText(path,
            "<QxmlVariable Name=\"Prezzi Test\">" +
            "<TarCap ID=\"1\" IDPAR=\"0\"><Code>A</Code><Descr>Murature</Descr><Voice>0</Voice></TarCap>" +
            "<TarCap ID=\"2\" IDPAR=\"1\"><Code>A.01</Code><Descr>Muratura in laterizio</Descr><Voice>1</Voice><UM>m²</UM><Price>25.50</Price></TarCap>" +
            "</QxmlVariable>");
        QxmlPrezziarioInit.Terminate();
        QxmlPrezziarioInit.Initialize(path);
    }

    /// <summary>Types the commands; COMPUTO_ASSIGN's dialog is answered with the first item of the list.</summary>
    private static void DigitaConVoce(string input)
    {
        using var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            var dlg = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(f => f.GetType().Name == "AssignDialog" && f.Visible);
            if (dlg == null) return;
            object Campo(string nome) => dlg.GetType().GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(dlg)!;
            ((System.Windows.Forms.ListBox)Campo("_lstResults")).SelectedIndex = 0;
            ((System.Windows.Forms.Button)Campo("_btnOk")).PerformClick();
        };
        timer.Start();
        Digita(input);
    }

    [Fact]
    public void ComputoAssign_VoceEstesaAgliAltriMuriDelloStessoStile()
    {
        var doc = Nuovo();
        Livello(doc.Database, "P1");
        Digita("WALL_DRAW\n0,0\n8,0\n8,6\n0,6\n*Cancel*\n");
        var muri = Muri(doc.Database);
        Assert.Equal(3, muri.Count);
        Prezziario();
        DigitaConVoce("COMPUTO_ASSIGN\n" + muri[0].Handle + "\n");

        // The three walls share style CLS_30 and level: the code picked on one goes to all three.
        Assert.Contains("stile 'CLS_30' → 3 entità (2 per tipo)", Disegno.Uscita);
        Assert.All(muri, m => Assert.Equal("A.01", Assert.Single(EvroTec.ProjectManager.QuantityBindingManager.GetBindings(doc.Database, m.Handle.ToString())).PrezziarioCode));
    }

    [Fact]
    public void ComputoAssign_DueLivelli_VoceSoloAiMuriDelLivelloDelMuroScelto()
    {
        var doc = Nuovo();
        Livello(doc.Database, "PIANO1");
        Digita("LEVEL_SET\n0\n3.2\nWALL_DRAW\n0,0\n8,0\n*Cancel*\n");
        Livello(doc.Database, "PIANO2");
        Digita("LEVEL_SET\n6.5\n3.2\nWALL_MAKE\n0,0\n8,0\n*Cancel*\n");
        var muri = Muri(doc.Database);
        using (var tr = doc.Database.TransactionManager.StartTransaction())
            Assert.Equal(new[] { "PIANO1", "PIANO2" }, muri.Select(m => EvroTec.Core.BIM.Data.WallRepository.Load(tr, m).Params.LevelName));
        Prezziario();
        DigitaConVoce("COMPUTO_ASSIGN\n" + muri[0].Handle + "\n");

        // Same style CLS_30, other level: the code picked on PIANO1's wall stays on PIANO1.
        Assert.Equal("A.01", Assert.Single(EvroTec.ProjectManager.QuantityBindingManager.GetBindings(doc.Database, muri[0].Handle.ToString())).PrezziarioCode);
        Assert.Empty(EvroTec.ProjectManager.QuantityBindingManager.GetBindings(doc.Database, muri[1].Handle.ToString()));
    }

    [Fact]
    public void BimSafetyDiag_SolaioEPilastroDelSecondoLivelloAlleLoroQuote()
    {
        var doc = Nuovo();
        Livello(doc.Database, "PIANO1");
        Digita("LEVEL_SET\n0\n3.2\n");
        Livello(doc.Database, "PIANO2");
        string solaio = Rettangolo(doc.Database, 0, 0, 8, 6);
        Digita("LEVEL_SET\n6.5\n3.2\nFLOOR_ADD\nSOLAIO_25\nLaterocemento\n0.25\n0\n\n" + solaio + "\n\nCOLUMN_ADD\n\n\n\n\n4,3\n*Cancel*\nBIM_SAFETY_DIAG\n");

        // The slab's top at the level's base (offset 0), the column from 6.50 up a level's height of 3.20.
        string u = Di("BIM_SAFETY_DIAG");
        Assert.Matches(@"\] Floor\s+PIANO2\s+Livello: PIANO2 · Quota sommità: 6\.50 m", u);
        Assert.Matches(@"\] Column\s+PIANO2\s+Livello: PIANO2 · Quota sommità: 9\.70 m", u);
    }

    [Fact]
    public void ColumnExtendRoof_TettoDiRoofTag()
    {
        var doc = Nuovo();
        Livello(doc.Database, "P1");
        string tetto = Rettangolo(doc.Database, 0, 0, 10, 6);
        Digita("LEVEL_SET\n0\n3\nROOF_TAG\n3\n4.5\n0.25\n0.5\n" + tetto + "\nCOLUMN_ADD\n\n\n\n\n5,3\n*Cancel*\nCOLUMN_EXTEND_ROOF\n" + tetto + "\n");

        // The roof's record is read and the column is extended to the roof's faces (the outline's straight skeleton).
        Assert.Contains("COLUMN_EXTEND_ROOF: 1 colonne estese, layer \"P1_COL3D\"", Di("COLUMN_EXTEND_ROOF"));
    }

    [Fact]
    public void WallDiag_ConLaScalaIn3D()
    {
        var doc = Nuovo();
        Livello(doc.Database, "P1");
        Digita("WALL_DRAW\n0,0\n8,0\n8,6\n*Cancel*\n");
        Muri(doc.Database);
        string linea;
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
            var l = new Polyline { Layer = "P1" };
            l.AddVertexAt(0, new Point2d(1, 1), 0, 0, 0); l.AddVertexAt(1, new Point2d(4, 1), 0, 0, 0);
            ms.AppendEntity(l); tr.AddNewlyCreatedDBObject(l, true);
            linea = l.Handle.ToString();
            tr.Commit();
        }
        Digita("STAIR_L_ADD\n" + linea + "\n0\nS1\nLeft\n1.2\n10\n\n1.7\n\n\n\n\nSTAIR_L_3D\nWALL_DIAG\n");

        string u = Di("WALL_DIAG");
        Assert.DoesNotContain("Specified cast", u);
        Assert.Contains("NODO (8.00,0.00) — 2 arm", u);
    }

    [Fact]
    public void ComputoDiag3D_ChiaviDelNod()
    {
        var doc = Nuovo();
        Livello(doc.Database, "P1");
        Digita("WALL_DRAW\n0,0\n8,0\n*Cancel*\n");
        ObjectId muro = Assert.Single(Muri(doc.Database));
        Digita("BIM_PLOT_PROFILE_ADD\nDOCFA\nCatasto\nByBlock\nMapped\n*WALL*\nMURI\n\n_ALTRO\nCOMPUTO_DIAG_3D\n" + muro.Handle + "\n");

        string u = Di("COMPUTO_DIAG_3D");
        Assert.DoesNotContain("NOD: ERRORE", u);
        Assert.Contains("sample handles: ", u);
    }

    [Fact]
    public void AcustiqHighlight_SelezionaGliHandle()
    {
        var doc = Nuovo();
        Livello(doc.Database, "P1");
        Digita("WALL_DRAW\n0,0\n8,0\n8,6\n*Cancel*\n");
        var muri = Muri(doc.Database);
        Digita("ACUSTIQ_HIGHLIGHT\n" + muri[0].Handle + "," + muri[1].Handle + "\n");

        string u = Di("ACUSTIQ_HIGHLIGHT");
        Assert.Contains("[ACUSTIQ_HIGHLIGHT] 2/2 handle evidenziati", u);
        Assert.Equal(muri, doc.Editor.SelectImplied().Value.GetObjectIds());
    }

    [Fact]
    public void ComputoRegen_MuroIn3DPrezzatoSullaFacciaLaterale()
    {
        var doc = Nuovo();
        Livello(doc.Database, "P1");
        Digita("LEVEL_SET\n0\n3\nWALL_DRAW\n0,0\n8,0\n*Cancel*\n");
        ObjectId muro = Assert.Single(Muri(doc.Database));
        Prezziario();
        DigitaConVoce("WALL_3D\nCOMPUTO_ASSIGN\n" + muro.Handle + "\n");

        // The 8 m wall, 3 m high: its 24 m² side at 25.50, not its 8 x 0.30 top.
        Assert.Contains("Orchestrator: 1 righe, totale=612.00", Disegno.Uscita);
    }
}
