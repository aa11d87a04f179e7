using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace ZenriTra.Tests
{
    // Comandi di ZenriTra digitati nell'host sostitutivo di AutoCAD, una sessione ciascuno.
    [Collection("AcadHost")]
    public class CommandTests
    {
        private static string Run(string script, System.Action<Database> draw = null)
        {
            var output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Output = output;
            CommandHost.Reset();
            if (draw != null) draw(CommandHost.ActiveDocument.Database);
            CommandHost.Load(typeof(ZenriTra.AnpUtil).Assembly);
            CommandHost.Input = new StringReader(script);
            CommandHost.RunScript();
            return output.ToString();
        }

        private static void AddLine(Database db, Point3d p1, Point3d p2)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                var line = new Line(p1, p2);
                ms.AppendEntity(line);
                tr.AddNewlyCreatedDBObject(line, true);
                tr.Commit();
            }
        }

        [Fact]
        public void GenpatWritesOnePatternRowPerSelectedLine()
        {
            // the command saves on the user's desktop (made for the test where the account has none)
            string csDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
            Directory.CreateDirectory(csDir);
            string csFile = Path.Combine(csDir, "MELBELIX.pat");
            File.Delete(csFile);
            try
            {
                string log = Run("GENPAT\nall\n", db =>
                {
                    AddLine(db, new Point3d(0, 0, 0), new Point3d(4, 0, 0));
                    AddLine(db, new Point3d(1, 1, 0), new Point3d(1, 3.5, 0));
                });
                Assert.Contains("File .PAT corretto salvato", log);
                string[] rows = File.ReadAllLines(csFile);
                Assert.Equal(new[] { "*MELBELIX, tratteggio corretto con tratti e spazi", "0, 0, 0, 0, 5, 4, -1", "90, 1, 1, 0, 3.5, 2.5, -1" }, rows);
            }
            finally
            {
                File.Delete(csFile);
            }
        }
    }
}
