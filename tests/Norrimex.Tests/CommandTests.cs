using System;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using System.Linq;
using Norrimex.Class.Model.ModelloCensuario;
using Norrimex.Class.Support;
using Xunit;

namespace Norrimex.Tests
{
    /// <summary>
    /// 053 loaded by the host stand-in and its commands typed as a user would, one session each. Under Mono
    /// (no WPF) the Norrimex.Commands commands stop where their first step builds the WPF palette set.
    /// </summary>
    [Collection("AcadHost")]
    public class CommandTests
    {
        private static string Run(string script)
        {
            var output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Output = output;
            CommandHost.Reset();
            CommandHost.Load(typeof(Norrimex.Class.Model.ModelloCensuario.PraticaPregeo).Assembly);
            // In AutoCAD the first NORRIMEX/AN2_* command runs it (Commands.InitPaletteSet); DwgPersistence.Load needs it.
            Program.Initialize();
            CommandHost.Input = new StringReader(script);
            CommandHost.RunScript();
            return output.ToString();
        }

        private static readonly string[] PaletteCommands = { "NORRIMEX", "PROPOSTA", "PROFAC", "INDOCFA", "DC_SELFOLDER", "DC_CP_A" };

        private static readonly string[] FileAndToolCommands =
        {
            "AN2_NEWFILE", "AN2_OPENFILE", "AN2_IMPORTDATA", "AN2_EXPORTDATA", "AN2_PREGEOIMP", "AN2_PREGEOOPEN", "AN2_PREGEOEXP",
            "AN2_SAVEFILEPREGEO", "AN2_PREGEOALL", "AN2_PREGEOALLALT", "AN2_PREGEOCONTORNO", "AN2_PREGEOPOLIGONALE",
            "AN2_PREGEOCOMMENTO", "AN2_PREGEORELTECNICA", "AN2_INSFIDUCIALI", "AN2_INSMODCENS", "AN2_INTERTAF", "AN2_MONOGRAFIA",
            "AN2_GEOCALC", "AN2_PRINTLIB", "AN2_PRINTCOORD", "AN2_PROPIETA"
        };

        [Fact]
        public void LoadRegistersEveryCommand()
        {
            Run("");
            foreach (string name in PaletteCommands.Concat(FileAndToolCommands).Concat(new[] { "PREGEO_FRAZIONAMENTO_DEMO",
                         "PREGEO_ACCORPAMENTO_DEMO", "PREGEO_ANNESSIONE_DEMO", "PREGEO_RESUME", "DIAG_DIVIDENTI" }))
                Assert.Contains(name, CommandHost.CommandNames);
        }

        [Fact]
        public void PaletteAndLibrettoCommandsStopAtTheWpfPaletteSet()
        {
            // Each of them opens (or first builds) the palette set, whose tabs are WPF controls in ElementHosts: under Mono
            // WindowsFormsIntegration/PresentationFramework can't be loaded, so the host reports it and the next command runs.
            string[] names = PaletteCommands.Concat(FileAndToolCommands).ToArray();
            string log = Run(string.Join("\n", names) + "\n");
            foreach (string name in names)
                Assert.Contains("Error in " + name + ": FileNotFoundException", log);
            Assert.Contains("Drawing Drawing1.dwg: 0 entities", log);
        }

        [Fact]
        public void FrazionamentoDemoIsValidatedAndSavedInTheApplicationBlock()
        {
            string log = Run("PREGEO_FRAZIONAMENTO_DEMO\n");
            Assert.DoesNotContain("Error in", log);
            Assert.Contains("Validazione: Valido", log);
            Assert.Contains("Pratica salvata nel DWG.", log);

            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var table = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                Assert.True(table.Has("MELBELIX"));
                string json = AnXrecordDataHelper.GetData(table["MELBELIX"], "NORRIMEX", "AN_PRATICA_PREGEO", tr);
                Assert.Contains("\"A509\"", json);
                Assert.Contains("Frazionamento per vendita parziale", json);
            }
        }

        [Fact]
        public void AccorpamentoDemoSavesAConfirmedMerger()
        {
            string log = Run("PREGEO_ACCORPAMENTO_DEMO\n");
            Assert.DoesNotContain("Error in", log);
            Assert.True(DwgPersistence.Exists(CommandHost.ActiveDocument));
            PraticaPregeo pratica = DwgPersistence.Load();
            Assert.Equal(StatoOperazione.Confermata, Assert.Single(pratica.Operazioni).Stato);
            Assert.Equal(2, pratica.Operazioni[0].GetOrigini().Count());
        }

        [Fact]
        public void DeleteRemovesThePraticaSavedInTheApplicationBlock()
        {
            Assert.DoesNotContain("Error in", Run("PREGEO_ACCORPAMENTO_DEMO\n"));
            Assert.True(DwgPersistence.Exists(CommandHost.ActiveDocument));

            Assert.True(DwgPersistence.Delete(CommandHost.ActiveDocument));
            Assert.False(DwgPersistence.Exists(CommandHost.ActiveDocument));
        }

        [Fact]
        public void ResumeListsTheAnnessioneSavedInTheDrawing()
        {
            Assert.Contains("Nessuna pratica Pregeo trovata", Run("PREGEO_RESUME\n"));

            string log = Run("PREGEO_ANNESSIONE_DEMO\nPREGEO_RESUME\n");
            Assert.DoesNotContain("Error in", log);
            Assert.Contains("Comune: Avellino (A509)", log);
            Assert.Contains("Operazioni: 1", log);
            Assert.Contains("Handle risolti: 0", log);
            Assert.Contains("Auto-save riattivato.", log);
        }

        [Fact]
        public void DiagDividentiReachesTheHostErrorPath()
        {
            // It shows its report in a WPF MessageBox (no PresentationFramework under Mono); the report itself is
            // EngineJobsTests.DiagnosticaDividentiNamesTheParcelsAContornoDivides.
            Assert.Contains("Error in DIAG_DIVIDENTI:", Run("DIAG_DIVIDENTI\n"));
        }

        [Fact]
        public void CxfImportDrawsBordersLinesAndTexts()
        {
            // A CXF map sheet at 1:2000 (text heights /5): a parcel border, a line, a text and a fiducial point.
            string cxf = string.Join("\n", "MAPPA", "A509_001200", "2000",
                "BORDO", "345", "5", "0", "50", "50", "", "", "0", "5", "0", "0", "100", "0", "100", "100", "0", "100", "0", "0",
                "LINEA", "1", "2", "0", "0", "100", "100",
                "TESTO", "Strada", "5", "0", "10", "20",
                "FIDUCIALE", "PF01/0012/A509", "", "30", "40", "", "",
                "EOF");
            string path = Path.Combine(Path.GetTempPath(), "norrimex_test.cxf");
            File.WriteAllText(path, cxf);
            Run("");
            // Its last step, ZoomExtents, opens Editor.ActiveViewportId, which the AutoCAD stand-in still gives as Null.
            Exception zoom = Record.Exception(() => AnCxfMng.ImportCxfFile(path));
            Assert.True(zoom == null || zoom.StackTrace.Contains("ZoomExtents"), zoom?.ToString());

            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                var ents = ms.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).ToList();
                var bordo = (Polyline)ents.Single(e => e.Layer == "BORDO");
                Assert.Equal(5, bordo.NumberOfVertices);
                Assert.Equal(400.0, bordo.Length, 6);
                var label = (DBText)ents.Single(e => e.Layer == "BORDO_TESTO");
                Assert.Equal(("345", 50.0, 49.0, 1.0), (label.TextString, label.Position.X, label.Position.Y, label.Height));
                Assert.Equal(new Point3d(100, 100, 0), ((Line)ents.Single(e => e.Layer == "LINEA")).EndPoint);
                Assert.Equal(new Point3d(10, 19, 0), ((DBText)ents.Single(e => e.Layer == "TESTO")).Position);
                Assert.Equal("PF01/0012/A509", ((DBText)ents.Single(e => e.Layer == "FIDUCIALE")).TextString);
            }
        }
    }
}
