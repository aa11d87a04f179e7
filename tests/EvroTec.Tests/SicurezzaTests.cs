using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Safety;
using EvroTec.Safety.Commands;

namespace EvroTec.Tests;

/// <summary>Safety checklists: BIM_SAFETY_DIAG, BIM_SAFETY_CHECKLIST (RTF), the palette's HTML export.</summary>
public class SicurezzaTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "evrotec_sic_" + Guid.NewGuid().ToString("N"));

    public SicurezzaTests() => Directory.CreateDirectory(dir);

    public void Dispose()
    {
        CommandHost.Reset();
        Directory.Delete(dir, true);
    }

    [Fact]
    public void SafetyChecklist_DiagnosticaEChecklistRtfAccantoAlDisegno()
    {
        var doc = Disegno.Nuovo("BIM_SAFETY_DIAG\nBIM_SAFETY_CHECKLIST\n");
        doc.Database.Filename = Path.Combine(dir, "cantiere.dwg");
        Wall3DTests.AggiungiMuro(doc.Database, 0);
        CommandHost.Load(typeof(SafetyCommands).Assembly);
        CommandHost.RunScript();

        Assert.Contains("Con BIM data: 1", Disegno.Uscita);
        Assert.Contains("Rischi: R01_Low, R07_Dust, R08_Manual, R11_FallingObjects", Disegno.Uscita);
        Assert.Contains("4 voci generate  |  0 alto rischio  |  Severità complessiva: Medium", Disegno.Uscita);
        string rtf = File.ReadAllText(Assert.Single(Directory.GetFiles(dir, "Checklist_Sicurezza_cantiere_*.rtf")));
        Assert.StartsWith("{\\rtf1", rtf);
        Assert.Equal(rtf.Count(c => c == '{'), rtf.Count(c => c == '}'));
    }

    [Fact]
    public void SafetyDiag_SolidoDelMuroCancellatoSenzaIlVolumeComeSuperficie()
    {
        var doc = Disegno.Nuovo("WALL_3D\n");
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0);
        CommandHost.Load(typeof(SafetyCommands).Assembly);
        CommandHost.RunScript();
        // The wall is erased; its solid (4 x 0.30 x 3) is kept and moved onto a layer of its own.
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            tr.GetObject(muro, OpenMode.ForWrite).Erase();
            var lt = (LayerTable)tr.GetObject(doc.Database.LayerTableId, OpenMode.ForWrite);
            var layer = new LayerTableRecord { Name = "SOLIDI" };
            lt.Add(layer);
            tr.AddNewlyCreatedDBObject(layer, true);
            var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
            foreach (ObjectId id in ms)
                if (tr.GetObject(id, OpenMode.ForWrite) is Solid3d solido) solido.Layer = "SOLIDI";
            tr.Commit();
        }
        CommandHost.Input = new StringReader("BIM_SAFETY_DIAG\n");
        CommandHost.RunScript();

        // The solid still counts as a wall; its 3.6 m³ are a volume, not a surface of 4 m².
        Assert.Matches(@"\] Wall\s+SOLIDI", Disegno.Uscita);
        Assert.DoesNotContain("Superficie", Disegno.Uscita);
    }

    private static void Premi(object palette, string bottone)
    {
        object control = palette.GetType().GetField("_control", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(palette)!;
        var btn = (System.Windows.Forms.ToolStripButton)control.GetType().GetField(bottone, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(control)!;
        btn.PerformClick();
    }

    [Fact]
    public void SafetyPalette_VerbaleEChecklistRtf_ConteggiLeggibiliEColoriNellaTavola()
    {
        var doc = Disegno.Nuovo("BIM_SAFETY_REGEN\n");
        doc.Database.Filename = Path.Combine(dir, "cantiere.dwg");
        Wall3DTests.AggiungiMuro(doc.Database, 0);
        CommandHost.Load(typeof(SafetyCommands).Assembly);
        CommandHost.RunScript();
        Premi(SafetyPaletteSet.Instance!, "_btnExport");
        Premi(SafetyPaletteSet.Instance!, "_btnVerbale");
        string verbale = File.ReadAllText(Assert.Single(Directory.GetFiles(dir, "Verbale_Visita_cantiere_*.rtf")));
        string checklist = File.ReadAllText(Assert.Single(Directory.GetFiles(dir, "Checklist_Sicurezza_cantiere_*.rtf")));

        // What a reader shows: a control word takes the digits right after it as its parameter, and one space ends it
        // (runs of spaces are read here as one).
        static string Testo(string rtf) => System.Text.RegularExpressions.Regex.Replace(
            System.Text.RegularExpressions.Regex.Replace(rtf, @"\\[a-z]+(-?\d+)? ?", ""), " +", " ");
        static IEnumerable<int> Colori(string rtf) =>
            System.Text.RegularExpressions.Regex.Matches(rtf, @"\\cf(\d+)").Cast<System.Text.RegularExpressions.Match>().Select(m => int.Parse(m.Groups[1].Value));
        // The four items of the wall are all still to be checked.
        Assert.Contains("Totale voci: 4 Conformi: 0 Non conformi: 0 Parziali: 0 Pending: 4", Testo(verbale));
        Assert.All(Colori(verbale), c => Assert.InRange(c, 0, 6));
        Assert.Contains("4 verifiche", Testo(checklist));
        Assert.All(Colori(checklist), c => Assert.InRange(c, 0, 7));
    }

    [Fact]
    public void SafetyPalette_RegenPoiChecklistEVerbaleInHtmlERtf()
    {
        var doc = Disegno.Nuovo("BIM_SAFETY_REGEN\n");
        doc.Database.Filename = Path.Combine(dir, "cantiere.dwg");
        Wall3DTests.AggiungiMuro(doc.Database, 0);
        CommandHost.Load(typeof(SafetyCommands).Assembly);
        CommandHost.RunScript();
        Assert.Contains("[SAFETY] 4 voci in", Disegno.Uscita);
        Assert.True(SafetyPaletteSet.Instance!.HasData);

        // The palette's toolbar: "Checklist" writes HTML and RTF, "Verbale" the inspection report in both.
        Premi(SafetyPaletteSet.Instance, "_btnExport");
        Premi(SafetyPaletteSet.Instance, "_btnVerbale");
        string html = File.ReadAllText(Assert.Single(Directory.GetFiles(dir, "Checklist_Sicurezza_cantiere_*.html")));
        Assert.Contains("R11", html);
        Assert.EndsWith("</html>", html.TrimEnd(), StringComparison.OrdinalIgnoreCase);
        Assert.Single(Directory.GetFiles(dir, "Checklist_Sicurezza_cantiere_*.rtf"));
        string verbale = File.ReadAllText(Assert.Single(Directory.GetFiles(dir, "Verbale_Visita_cantiere_*.html")));
        Assert.EndsWith("</html>", verbale.TrimEnd(), StringComparison.OrdinalIgnoreCase);
        Assert.StartsWith("{\\rtf1", File.ReadAllText(Assert.Single(Directory.GetFiles(dir, "Verbale_Visita_cantiere_*.rtf"))));
    }
}
