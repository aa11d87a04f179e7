using System.Reflection;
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

    private static void Premi(object palette, string bottone)
    {
        object control = palette.GetType().GetField("_control", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(palette)!;
        var btn = (System.Windows.Forms.ToolStripButton)control.GetType().GetField(bottone, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(control)!;
        btn.PerformClick();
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
