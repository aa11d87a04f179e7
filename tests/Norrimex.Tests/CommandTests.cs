using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.StandIn;
using Norrimex.Class.Support;
using Xunit;

namespace Norrimex.Tests
{
    /// <summary>
    /// 053 loaded by the host stand-in and its commands typed as a user would, one session each. Under Mono
    /// (no WPF) only the modello censuario commands register: Norrimex.Commands holds its WPF palettes in
    /// static fields, so that class cannot be loaded here.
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
            CommandHost.Input = new StringReader(script);
            CommandHost.RunScript();
            return output.ToString();
        }

        [Fact]
        public void LoadRegistersTheModelloCensuarioCommands()
        {
            Run("");
            foreach (string name in new[] { "PREGEO_FRAZIONAMENTO_DEMO", "PREGEO_ACCORPAMENTO_DEMO", "PREGEO_ANNESSIONE_DEMO",
                                             "PREGEO_RESUME", "DIAG_DIVIDENTI" })
                Assert.Contains(name, CommandHost.CommandNames);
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
    }
}
