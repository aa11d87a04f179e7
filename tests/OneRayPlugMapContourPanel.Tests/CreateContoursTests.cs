using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AcadSupport;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace OneRayPlugMapContourPanel.Tests
{
    /// <summary>
    /// "Create contours" as the pane runs it (the pane itself is WPF): contours of the DSM into
    /// name.dxf, the yellow AN_CONTOURS layer, then the DXF inserted into the current drawing.
    /// </summary>
    public class CreateContoursTests : IDisposable
    {
        private readonly string m_csDir = Path.Combine(Path.GetTempPath(), "contour-" + Guid.NewGuid().ToString("N"));

        public CreateContoursTests()
        {
            Directory.CreateDirectory(m_csDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_csDir, true);
        }

        /// <summary>A 20×20 DSM rising 1 m per cell eastwards (ESRI ASCII grid, which GDAL reads).</summary>
        private string MakeDsm()
        {
            string csFile = Path.Combine(m_csDir, "dsm.asc");
            var lines = new List<string> { "ncols 20", "nrows 20", "xllcorner 1000", "yllcorner 2000", "cellsize 1", "NODATA_value -9999" };
            for (int r = 0; r < 20; r++)
                lines.Add(string.Join(" ", Enumerable.Range(0, 20).Select(c => (100 + c).ToString())));
            File.WriteAllLines(csFile, lines);
            return csFile;
        }

        [Fact]
        public void CreateContours_WritesTheDxfAndInsertsItsLinesOnTheContourLayer()
        {
            string csCurFile = MakeDsm();
            Assert.Equal(0, AnGdalNet.AnGdalNet.ContourCreate(csCurFile, csCurFile + ".dxf", "dxf", 1.0, 5.0, 0, null));
            Assert.True(File.Exists(csCurFile + ".dxf"));

            ObjectId layerId = default(ObjectId);
            Assert.True(AnRasterAcad.Create("AN_CONTOURS", true, Color.FromColor(System.Drawing.Color.Yellow), false, ref layerId));
            Point3d pos = new Point3d();
            List<long> ids = new List<long>();
            Assert.True(AnBlockMng.DxfInsert(Path.GetFileNameWithoutExtension(csCurFile), csCurFile + ".dxf", csCurFile + ".txt", "AN_CONTOURS", ref pos, ref ids, true));

            Database db = AnRasterAcad.AcadGetDatabase();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var layer = (LayerTableRecord)tr.GetObject(layerId, OpenMode.ForRead);
                Assert.Equal("AN_CONTOURS", layer.Name);
                Assert.False(layer.IsOff);

                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                var lines = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Polyline3d>().ToList();
                // Heights 100..119 cut every metre: one north-south line per level inside the grid.
                Assert.InRange(lines.Count, 15, 20);
                Assert.Equal(lines.Count, ids.Count);
                Assert.All(lines, l => Assert.Equal("AN_CONTOURS", l.Layer));
                Assert.All(lines, l => Assert.InRange(l.StartPoint.X, 1000, 1020));
                Assert.Empty(ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>());
            }
            Assert.Contains("linee lette", File.ReadAllText(csCurFile + ".txt"));
        }

        [Fact]
        public void ContourCreate_FailsOnAMissingRaster()
        {
            Assert.NotEqual(0, AnGdalNet.AnGdalNet.ContourCreate(Path.Combine(m_csDir, "none.tif"), Path.Combine(m_csDir, "none.dxf"), "dxf", 1.0, 0, 0, null));
        }
    }
}
