using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using System.Xml.Linq;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Compute;
using EvroTec.Modules.Compute;
using EvroTec.Modules.Compute.Integration;

namespace EvroTec.Tests;

/// <summary>Take-off and price list: COMPUTO_*, PREZZIARIO_*.</summary>
public class ComputoTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "evrotec_cmp_" + Guid.NewGuid().ToString("N"));

    public ComputoTests() => Directory.CreateDirectory(dir);

    public void Dispose()
    {
        CommandHost.Reset();
        Directory.Delete(dir, true);
    }

    /// <summary>A small price list: one chapter and a wall item at 25.50 EUR/m².</summary>
    private string Prezziario()
    {
        string path = Path.Combine(dir, "prezzi.qxml");
        File.WriteAllText(path,
            "<QxmlVariable Name=\"Prezzi Test 2025\">" +
            "<TarCap ID=\"1\" IDPAR=\"0\"><Code>A</Code><Descr>Murature</Descr><Voice>0</Voice></TarCap>" +
            "<TarCap ID=\"2\" IDPAR=\"1\"><Code>A.01</Code><Descr>Muratura in laterizio</Descr><Voice>1</Voice><UM>m²</UM><Price>25.50</Price></TarCap>" +
            "</QxmlVariable>");
        return path;
    }

    private static void Invoca(string metodo, object? target, params object?[] args) =>
        typeof(ComputeCommands).GetMethod(metodo, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(target, args);

    [Fact]
    public void Computo_PrezziarioAssegnatoAlMuroEsportatoInCsvEQxml()
    {
        var doc = Disegno.Nuovo("PREZZIARIO_INFO\nCOMPUTO_REGEN\n");
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0);
        CommandHost.Load(typeof(ComputeCommands).Assembly);
        // PREZZIARIO_LOAD takes the file from an open dialog; beneath it the service loads it.
        QxmlPrezziarioInit.Terminate();
        QxmlPrezziarioInit.Initialize(Prezziario());
        // COMPUTO_ASSIGN loads the list, then takes the code from its dialog; beneath it the binding is written on the wall.
        PrezziarioManager.EnsureLoadedAsync(default).GetAwaiter().GetResult();
        using (var tr = doc.Database.TransactionManager.StartTransaction())
        {
            var args = new object?[] { doc.Database, tr, muro.Handle.ToString(), "A.01", null, null };
            Invoca("WriteAssignment", null, args);
            Assert.Null(args[5]);
            tr.Commit();
        }
        CommandHost.RunScript();
        Assert.Contains("Nome:     Prezzi Test 2025", Disegno.Uscita);
        Assert.Contains("Voci:     1", Disegno.Uscita);

        // COMPUTO_EXPORT asks the file in a save dialog; beneath it the command builds the result and writes the file.
        var cmd = new ComputeCommands();
        object result = typeof(ComputeCommands).GetMethod("BuildCurrentResult", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(cmd, new object[] { doc })!;
        string csv = Path.Combine(dir, "computo.csv"), qxml = Path.Combine(dir, "computo.qxml");
        Invoca("ExportCsvToFile", cmd, result, csv, doc.Database, doc.Editor);
        Invoca("ExecuteExportQxmlToFile", cmd, result, qxml, doc.Database, doc.Editor);
        // The item is priced per m², so the 4 m wall, 3 m high, is measured by its face: 12 m² at 25.50.
        Assert.Contains("Orchestrator: 1 righe, totale=306.00", Disegno.Uscita);
        string row = File.ReadAllLines(csv)[1];
        Assert.StartsWith("01.01;A.01;Muratura in laterizio;12.000;m²;;;25.50;306.00;", row);
        Assert.EndsWith(";MURI;" + muro.Handle, row);
        var q = XDocument.Load(qxml).Root!;
        Assert.Equal("306.00", q.Element("QuantoAmount")!.Value);
        var edp = q.Descendants("QuantoEDP").Single();
        Assert.Equal("A.01", edp.Element("TarEDP")!.Value);
        Assert.Equal("12.000", q.Descendants("QuantoMOVItem").Single().Element("Qta")!.Value);
    }

    [Fact]
    public void ComputoSetupDiagShow_ProfiloUkNelDisegnoDiagnosticaEPannello()
    {
        var doc = Disegno.Nuovo();
        ObjectId muro = Wall3DTests.AggiungiMuro(doc.Database, 0);
        CommandHost.Input = new StringReader("COMPUTO_SETUP\nUK\nCOMPUTO_DIAG\n" + muro.Handle + "\nCOMPUTO_SHOW\n");
        CommandHost.Load(typeof(ComputeCommands).Assembly);
        CommandHost.RunScript();

        // The profile is kept in the drawing; its rules are printed.
        Assert.Contains("profilo impostato a 'UK_NRM2' per questo progetto", Disegno.Uscita);
        Assert.Equal("UK_NRM2", MeasurementProfileManager.GetEffectiveProfile(doc.Database).Id);
        Assert.Contains("Preliminaries:   Sì (12.0%)", Disegno.Uscita);
        // COMPUTO_DIAG reports what the take-off finds on the wall; COMPUTO_SHOW opens the panel and fills it.
        Assert.Contains("COMPUTO_DIAG  handle=" + muro.Handle, Disegno.Uscita);
        Assert.Contains("ExtDict    : MelteRex_BIM_Data", Disegno.Uscita);
        Assert.Contains("Bindings   : nessuno", Disegno.Uscita);
        Assert.True(ComputePaletteSet.Instance.HasData);
    }
}
