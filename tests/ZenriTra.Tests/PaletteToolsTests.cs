using System.IO;
using System.Xml.Linq;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace ZenriTra.Tests
{
    // Strumenti della palette: esportazione dei layer attivi ("command" -> xml) e zona UTM dell'importazione KML.
    [Collection("AcadHost")]
    public class PaletteToolsTests
    {
        [Fact]
        public void ExportActiveLayersXml_lists_the_layers_that_are_on_with_their_entity_count()
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Reset();
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                var on = new LayerTableRecord { Name = "RILIEVO" };
                lt.Add(on); tr.AddNewlyCreatedDBObject(on, true);
                var off = new LayerTableRecord { Name = "SPENTO", IsOff = true };
                lt.Add(off); tr.AddNewlyCreatedDBObject(off, true);
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                foreach (string csLayer in new[] { "RILIEVO", "RILIEVO", "SPENTO" })
                {
                    var line = new Line(new Point3d(0, 0, 0), new Point3d(1, 1, 0)) { Layer = csLayer };
                    ms.AppendEntity(line); tr.AddNewlyCreatedDBObject(line, true);
                }
                tr.Commit();
            }

            string csFile = AnpExport.ExportActiveLayersXml();
            try
            {
                var layers = XDocument.Load(csFile).Root.Elements("LAYER").ToDictionary(e => (string)e.Attribute("name"), e => (int)e.Attribute("entities"));
                Assert.Equal(2, layers["RILIEVO"]);
                Assert.False(layers.ContainsKey("SPENTO"));
            }
            finally
            {
                File.Delete(csFile);
            }
        }

        [Fact]
        public void UtmCalculator_gives_the_WGS84_UTM_code_of_the_hemisphere_and_zone()
        {
            Assert.Equal(32633, UtmCalculator.GetEpsgCode(12.5, 41.9));   // Roma, zona 33 nord
            Assert.Equal(32721, UtmCalculator.GetEpsgCode(-58.4, -34.6));  // Buenos Aires, zona 21 sud
            Assert.Equal(60, UtmCalculator.GetZoneNumber(180));            // il meridiano 180 resta nella zona 60
        }
    }
}
