using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace Norrimex.Tests
{
    /// <summary>
    /// CXF and layer jobs as the user meets them: a CXF line with more than two vertices, a layer toggled by a name in
    /// other letter case, the TAF archive lookups of the fiducial points.
    /// </summary>
    [Collection("AcadHost")]
    public class CxfLayersAndTafTests : IDisposable
    {
        private readonly string m_csHome = Path.Combine(Path.GetTempPath(), "norrimex_cxf_" + Guid.NewGuid().ToString("N"));
        private readonly string m_csOldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public CxfLayersAndTafTests()
        {
            // %APPDATA% (where the TAF archives live) under Mono follows this.
            Directory.CreateDirectory(m_csHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_csHome);
            EngineJobsTests.NewEngine();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_csOldConfig);
            try { Directory.Delete(m_csHome, true); } catch { }
        }

        [Fact]
        public void CxfLineWithThreeVerticesDrawsBothSegments()
        {
            string cxf = string.Join("\n", "MAPPA", "A509_001200", "2000",
                "LINEA", "1", "3", "0", "0", "100", "0", "100", "100",
                "EOF");
            string path = Path.Combine(m_csHome, "linea.cxf");
            File.WriteAllText(path, cxf);
            // Its last step, ZoomExtents, opens Editor.ActiveViewportId, which the AutoCAD stand-in still gives as Null.
            Exception zoom = Record.Exception(() => AnCxfMng.ImportCxfFile(path));
            Assert.True(zoom == null || zoom.StackTrace.Contains("ZoomExtents"), zoom?.ToString());

            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                var lines = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Line>().Where(l => l.Layer == "LINEA").ToList();
                Assert.Equal(new[] { (new Point3d(0, 0, 0), new Point3d(100, 0, 0)), (new Point3d(100, 0, 0), new Point3d(100, 100, 0)) },
                    lines.Select(l => (l.StartPoint, l.EndPoint)));
            }
        }

        [Fact]
        public void HidingALayerNamedInOtherCaseSwitchesItOff()
        {
            Program.LayerMng.Create("STAZIONI", 1, out long nLayerId);
            Assert.True(Program.LayerMng.SetVisible("Stazioni", false));

            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var table = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                Assert.True(((LayerTableRecord)tr.GetObject(table["STAZIONI"], OpenMode.ForRead)).IsOff);
            }
        }

        /// <summary>One 251-character record of a TAF archive: fiducial nFid of sheet nFoglio of A509, at nord/est.</summary>
        private static string TafRecord(int nFoglio, int nFid, double dNord, double dEst)
        {
            char[] line = new string(' ', 251).ToCharArray();
            void Put(int nAt, string cs) => cs.CopyTo(0, line, nAt, cs.Length);
            Put(0, "A509");
            Put(6, nFoglio.ToString().PadLeft(4));
            Put(13, nFid.ToString().PadLeft(4));
            Put(101, dNord.ToString("f2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            Put(114, dEst.ToString("f2", System.Globalization.CultureInfo.InvariantCulture).PadLeft(12));
            return new string(line);
        }

        [Fact]
        public void ATafLookupThatFindsNothingLeavesTheListedPointAsItWas()
        {
            string csTaf = AnCommon.TAFLocalFolderPath + "\\A509\\A509.taf";
            Directory.CreateDirectory(Path.GetDirectoryName(csTaf.Replace('\\', Path.DirectorySeparatorChar)));
            File.WriteAllText(csTaf, TafRecord(120, 2, 5000.0, 3000.0) + "\n");

            var cList = new ObservableCollection<AnGlobalPF> { new AnGlobalPF("PF01/0120/A509", "spigolo", 100.0, 200.0, 1, "", 10.0, 1) };
            Assert.Equal(TAFErrorCode.PF_NOTFIND, AnTAFMng.FindPF("PF01/0120/A509", ref cList));
            AnGlobalPF cPF = Assert.Single(cList);
            Assert.Equal(("PF01/0120/A509", 100.0, 200.0), (cPF.Nome, cPF.Nord, cPF.Est));
        }

        [Fact]
        public void APointNameWithAShortSheetIsRefused()
        {
            var cList = new ObservableCollection<AnGlobalPF>();
            Assert.Equal(TAFErrorCode.PF_NAME_NOTCORRECT, AnTAFMng.FindPF("PF01/12/A509", ref cList));
            Assert.Empty(cList);
        }
    }
}
