using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Core.System;
using EvroTec.Modules.Compute;
using EvroTec.ProjectManager;
using EvroTec.Safety;
using EvroTec.Safety.Commands;
using WinForms = System.Windows.Forms;

namespace EvroTec.Tests;

/// <summary>Take-off bindings and typologies kept on the elements, the safety palette's inclusion, the wall panel's upper constraint.</summary>
public class GestoriTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "evrotec_corr_" + Guid.NewGuid().ToString("N"));

    public GestoriTests() => Directory.CreateDirectory(dir);

    public void Dispose()
    {
        CommandHost.Reset();
        Directory.Delete(dir, true);
    }

    private static T Campo<T>(object o, string nome) =>
        (T)o.GetType().GetField(nome, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(o)!;

    /// <summary>A line in model space on the current layer.</summary>
    private static ObjectId Linea(Database db)
    {
        using var tr = db.TransactionManager.StartTransaction();
        var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
        var line = new Line(Point3d.Origin, new Point3d(4, 0, 0));
        ObjectId id = ms.AppendEntity(line);
        tr.AddNewlyCreatedDBObject(line, true);
        tr.Commit();
        return id;
    }

    private static QuantityBinding Voce(string codice) =>
        new(Guid.NewGuid().ToString("N"), codice, QuantityMode.Auto, BaseDimension.Area,
            new Dictionary<string, double>(), Array.Empty<ParameterDefinition>(), null!);

    [Fact]
    public void MigrazioneComputo_VoceVecchiaAggiuntaAlleVociETipologiaDelMuro()
    {
        var db = Disegno.Nuovo().Database;
        ObjectId id = Linea(db);
        string h = id.Handle.ToString();
        QuantityBindingManager.Invalidate();
        QuantityBindingManager.AddBinding(db, h, Voce("A.01"), "WALL_TRAMEZZO");
        // The old assign record, as older drawings still carry it.
        using (var tr = db.TransactionManager.StartTransaction())
        {
            var ext = (DBDictionary)tr.GetObject(tr.GetObject(id, OpenMode.ForRead).ExtensionDictionary, OpenMode.ForWrite);
            var xr = new Xrecord { Data = new ResultBuffer(new TypedValue((int)DxfCode.Text, "PREZZIARIO_CODE"), new TypedValue((int)DxfCode.Text, "B.02")) };
            ext.SetAt("COMPUTE_ASSIGN", xr);
            tr.AddNewlyCreatedDBObject(xr, true);
            tr.Commit();
        }

        Assert.Equal(1, QuantityBindingManager.MigrateAllLegacy(db));

        QuantityBindingManager.Invalidate();
        var cb = QuantityBindingManager.GetBinding(db, h)!;
        Assert.Equal(new[] { "A.01", "B.02" }, cb.Bindings.Select(b => b.PrezziarioCode));
        Assert.Equal("WALL_TRAMEZZO", cb.TypologyId);
    }

    [Fact]
    public void TipologiaRiassegnata_ElementoSoloSottoLaNuova()
    {
        var db = Disegno.Nuovo().Database;
        ObjectId id = Linea(db);
        TypologyManager.EnsureLoaded(db);

        TypologyManager.AssignTypologyBatch(db, new[] { id }, "WALL_PERIMETRALE");
        TypologyManager.AssignTypologyBatch(db, new[] { id }, "WALL_TRAMEZZO");

        Assert.Empty(TypologyManager.GetEntitiesForTypology(db, "WALL_PERIMETRALE"));
        Assert.Equal(new[] { id.Handle.ToString() }, TypologyManager.GetEntitiesForTypology(db, "WALL_TRAMEZZO"));
    }

    /// <summary>The safety palette after BIM_SAFETY_REGEN on one wall.</summary>
    private EvroTec.Safety.UI.SafetyControl PaletteSicurezza()
    {
        var doc = Disegno.Nuovo("BIM_SAFETY_REGEN\n");
        doc.Database.Filename = Path.Combine(dir, "cantiere.dwg");
        Wall3DTests.AggiungiMuro(doc.Database, 0);
        CommandHost.Load(typeof(SafetyCommands).Assembly);
        CommandHost.RunScript();
        return Campo<EvroTec.Safety.UI.SafetyControl>(SafetyPaletteSet.Instance!, "_control");
    }

    [Fact]
    public void PaletteSicurezza_SezioneTuttaEsclusaPoiUnaVoce_SezioneNellaChecklist()
    {
        var control = PaletteSicurezza();
        var sezione = Campo<WinForms.TreeView>(control, "_tree").Nodes[0];

        // The user unticks the whole section, then ticks back one of its checks.
        sezione.Checked = false;
        Assert.Null(control.GetFilteredDocument());
        sezione.Nodes[0].Checked = true;

        Assert.True(sezione.Checked);
        var filtrato = control.GetFilteredDocument();
        Assert.NotNull(filtrato);
        Assert.Equal(1, Assert.Single(filtrato.Sections).Items.Count);
    }

    [Fact]
    public void PaletteSicurezza_SezioneEsclusaPoiVoceInclusaNellaGriglia_SezioneNellaChecklist()
    {
        var control = PaletteSicurezza();
        var albero = Campo<WinForms.TreeView>(control, "_tree");
        var sezione = albero.Nodes[0];
        sezione.Checked = false;

        // The section picked in the tree lists its checks in the grid, where the user ticks "Inc" of the first.
        control.GetType().GetMethod("OnNodeSelected", BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(control, new object[] { albero, new WinForms.TreeViewEventArgs(sezione) });
        Campo<WinForms.DataGridView>(control, "_grid").Rows[0].Cells[0].Value = true;

        Assert.True(sezione.Checked);
        var filtrato = control.GetFilteredDocument();
        Assert.NotNull(filtrato);
        Assert.Equal(1, Assert.Single(filtrato.Sections).Items.Count);
    }

    /// <summary>Levels P1 (base 0, 3.2 high) and P2 (base 3.2, 3 high): a wall on P1 up to P2 is 6.2 high.</summary>
    [Fact]
    public void PannelloMuri_VincoloSuperioreScelto_RestaAlRinfresco()
    {
        var doc = Disegno.Nuovo();
        CommandHost.Load(typeof(BimBootstrapper).Assembly);
        ObjectId Livello(string nome, string risposte)
        {
            ObjectId lid;
            using (var tr = doc.Database.TransactionManager.StartTransaction())
            {
                var lt = (LayerTable)tr.GetObject(doc.Database.LayerTableId, OpenMode.ForWrite);
                var l = new LayerTableRecord { Name = nome };
                lid = doc.Database.Clayer = lt.Add(l);
                tr.AddNewlyCreatedDBObject(l, true);
                tr.Commit();
            }
            CommandHost.Input = new StringReader("LEVEL_SET\n" + risposte + "\n");
            CommandHost.RunScript();
            return lid;
        }
        ObjectId p1 = Livello("P1", "0\n3.2");
        Livello("P2", "3.2\n3");
        doc.Database.Clayer = p1;
        Assert.True(CommandHost.Execute("PROBIMWALL"));
        var pannelli = Campo<System.Collections.IDictionary>(BimBootstrapper.PaletteManager!, "_typeToPanel");
        object muri = pannelli.Values.Cast<object>().Single(p => p.GetType().Name == "PBWallPanel");
        var proprieta = Campo<EvroTec.UI.UserControlsUI.PBUCWallProperties>(muri, "pbUserControlWallProperties1");
        proprieta.UpdateUIControl();
        var combo = Campo<WinForms.ComboBox>(proprieta, "PBCmbUpperConstraint");

        // The user picks the level above as the upper constraint.
        combo.SelectedItem = "P2";
        typeof(EvroTec.UI.UserControlsUI.PBUCWallProperties).GetMethod("PBCmbUpperConstraint_SelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(proprieta, new object?[] { combo, EventArgs.Empty });
        proprieta.UpdateUIControl();

        Assert.Equal("P2", combo.SelectedItem);
        Assert.Equal(6.2, proprieta.GetWallBuildParam().WallHeight, 6);
    }
}
