using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using AnJobs;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace Norrimex.Tests
{
    /// <summary>
    /// The libretto jobs behind the AN2_* commands, on the Pregeo engine (analistjobs.dll's stand-in), called as
    /// AnMenuController calls them after its WPF dialog: Norrimex.Commands stops at the WPF palette set under Mono.
    /// </summary>
    [Collection("AcadHost")]
    public class EngineJobsTests
    {
        // Station 100 at the origin; 101 due north and 102 due east, 50 m away on the level.
        private const string Libretto =
            "0|20241015|345|A509|0012|00345|ROSSI MARIO|GEOMETRA|AV|\n" +
            "1|100|1.50|stazione|\n" +
            "2|101|0|100|50|1.50|spigolo|\n" +
            "2|102|100|100|50|1.50||\n" +
            "9|260|10|100|1231757|10.00|FR|Nota|\n";

        internal static AnEngineMng NewEngine()
        {
            CommandHost.Input = new StringReader("");
            CommandHost.Output = new StringWriter();
            CommandHost.Reset();
            CommandHost.Load(typeof(Program).Assembly);
            Program.Initialize();
            Program.EngineMng = new AnEngineMng();
            return Program.EngineMng;
        }

        private static string TempFile(string csText, string csExt = ".dat")
        {
            string csPath = Path.Combine(Path.GetTempPath(), "norrimex_" + Guid.NewGuid().ToString("N") + csExt);
            File.WriteAllText(csPath, csText);
            return csPath;
        }

        internal static AnEngineMng OpenLibretto()
        {
            AnEngineMng cEngine = NewEngine();
            Assert.True(cEngine.OpenFilePregeo(TempFile(Libretto)));
            return cEngine;
        }

        private static List<Entity> ModelSpace()
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                return ms.Cast<ObjectId>().Select(id => (Entity)tr.GetObject(id, OpenMode.ForRead)).ToList();
            }
        }

        private static List<Circle> PointCircles() =>
            ModelSpace().OfType<Circle>().Where(c => c.Layer == Properties.Settings.Default.LayerCerchiPunti).ToList();

        [Fact]
        public void PregeoOpenLoadsAndDrawsTheLibretto()
        {
            // AN2_PREGEOOPEN: the file into the engine, rows 0/9 and stations read back, points drawn where measured.
            AnEngineMng cEngine = OpenLibretto();
            cEngine.GetRiga0(out AnRiga0 cRiga0);
            Assert.Equal(("20241015", "345", "ROSSI MARIO"), (cRiga0.Anno, cRiga0.Protocollo, cRiga0.Tecnico));
            cEngine.GetStationsList(out List<AnData> cStations);
            Assert.Equal("100", Assert.Single(cStations).Name);

            cEngine.DrawLibretto(true, true, false);
            List<Circle> cCircles = PointCircles();
            Assert.Equal(2, cCircles.Count);
            Assert.Contains(cCircles, c => c.Center.DistanceTo(new Point3d(0, 50, 0)) < 1e-6);
            Assert.Contains(cCircles, c => c.Center.DistanceTo(new Point3d(50, 0, 0)) < 1e-6);
            Assert.Contains(ModelSpace().OfType<DBText>(), t => t.TextString == "101");
        }

        [Fact]
        public void SaveFilePregeoWritesTheLibrettoThatOpensAgain()
        {
            // AN2_SAVEFILEPREGEO/AN2_OPENFILE: a libretto made in the program, saved and opened again.
            AnEngineMng cEngine = NewEngine();
            cEngine.SetRiga0(new AnRiga0 { Anno = "20241015", Protocollo = "77", CodeComune = "A509", Tecnico = "ROSSI MARIO" });
            cEngine.Survey.AddStationCel("200", "nuova", 1.6).AddPoint("201", "", 50.0, 98.5, 12.345, 1.3);
            string csPath = TempFile("");
            Assert.True(cEngine.SaveFilePregeo(csPath));

            AnEngineMng cOther = NewEngine();
            Assert.True(cOther.OpenFileMelbelix(csPath));
            cOther.GetStationPoints("200", out ObservableCollection<AnGlobalPoint> cPoints);
            AnGlobalPoint cPnt = Assert.Single(cPoints);
            Assert.Equal(("201", 50.0, 98.5, 12.345, 1.3), (cPnt.Nome, cPnt.Angolo, cPnt.AngZenitale, cPnt.DistInclinata, cPnt.HPrisma));
            cOther.GetRiga0(out AnRiga0 cRiga0);
            Assert.Equal("77", cRiga0.Protocollo);
            Assert.False(NewEngine().OpenFilePregeo(csPath + ".manca"));
        }

        [Fact]
        public void LibrettoIsKeptInTheDrawingAndReloaded()
        {
            // What Commands does when the drawing is saved (DocumentSave) and opened again (DocumentLoad).
            AnEngineMng cEngine = OpenLibretto();
            cEngine.InsertCommento("in DWG");
            cEngine.StreamRead(out List<string> cLines, 1);
            Program.Database.SetPregeoDocument(cLines);

            AnEngineMng cOther = new AnEngineMng();
            Program.EngineMng = cOther;
            Assert.True(Program.Database.GetPregeoDocument(out List<string> cStored));
            cOther.StreamWrite(cStored, false, 1);
            cOther.GetLibretto(out List<AnObject> cLibretto);
            Assert.Equal(new[] { typeof(AnStationCel), typeof(AnCommento) }, cLibretto.Select(o => o.GetType()));
            cOther.GetStationPoints("100", out ObservableCollection<AnGlobalPoint> cPoints);
            Assert.Equal(new[] { "101", "102" }, cPoints.Select(p => p.Nome));
            cOther.GetRiga9(out AnRiga9 cRiga9);
            Assert.Equal("FR", cRiga9.TipoAgg);
            Assert.True(cOther.ExistPoint("102"));
        }

        [Fact]
        public void PregeoExportWritesGpsStationsAsCelerimetric()
        {
            // AN2_PREGEOEXP, before Pregeo (an external program) is started: in the work file each GPS station is a
            // celerimetric station on its base measuring its points; then the libretto gets its GPS station back.
            AnEngineMng cEngine = NewEngine();
            cEngine.Survey.AddStationGps("G1", 0, 1000, 2000, 100, "base");
            string csPoint = "G2";
            Assert.True(cEngine.MeasureGPS("G1", ref csPoint, "", 1030, 2040, 100, 0, true));
            Analist.EngineProcess(cEngine.m_hEngine, cEngine.m_hHandleHost);
            cEngine.GetLibrettoGPS(out List<AnGlobalStationGPS> cStations);

            cEngine.ReplaceLibrettoPointsTipologia(cStations, false);
            string csWork = TempFile("");
            Assert.True(cEngine.SaveFilePregeo(csWork));
            cEngine.ReplaceLibrettoPointsTipologia(cStations, true);
            cEngine.GetLibretto(out List<AnObject> cLibretto);
            Assert.IsType<AnStationGPS>(Assert.Single(cLibretto));

            AnEngineMng cWork = NewEngine();
            cWork.OpenFilePregeo(csWork);
            cWork.GetStationPoints("G1", out ObservableCollection<AnGlobalPoint> cPoints);
            AnGlobalPoint cPnt = Assert.Single(cPoints);
            Assert.Equal(("G2", 50.0), (cPnt.Nome, Math.Round(cPnt.DistInclinata, 6)));
        }

        [Fact]
        public void NewFileEmptiesTheLibrettoAndItsLayers()
        {
            // AN2_NEWFILE: the libretto and what was drawn of it go.
            AnEngineMng cEngine = OpenLibretto();
            cEngine.DrawLibretto(true, false, false);
            Assert.NotEmpty(PointCircles());
            cEngine.DeleteAll(true);
            Assert.False(cEngine.GetLibretto(out _));
            Assert.Empty(PointCircles());
            Assert.False(cEngine.ExistPoint("101"));
        }

        [Fact]
        public void PregeoImportTakesTheCoordinatesElaboratedByPregeo()
        {
            // AN2_PREGEOIMP, after Pregeo (an external program) wrote the libretto and its coordinates in the work folder.
            AnEngineMng cEngine = NewEngine();
            string csCoord = TempFile("101|1000.5|2000.25|10.0\n102|1050.5|1950.25|9.5\n", ".crd");
            Assert.True(cEngine.OpenFilePregeo(TempFile(Libretto), TempFile("", ".prp") + ".manca", csCoord));
            Assert.True(cEngine.GetCoord("101", out double dX, out double dY, out double dZ, out _));
            Assert.Equal((1000.5, 2000.25, 10.0), (dX, dY, dZ));
            Assert.True(cEngine.GetCoord("100", out dX, out dY, out _, out _));
            Assert.Equal((0.0, 0.0), (dX, dY));
        }

        [Fact]
        public void CommentoIsAddedToTheLibretto()
        {
            // AN2_PREGEOCOMMENTO
            AnEngineMng cEngine = OpenLibretto();
            cEngine.InsertCommento("Rilievo del 15/10");
            cEngine.GetLibretto(out List<AnObject> cLibretto);
            AnCommento cComm = cLibretto.OfType<AnCommento>().Single();
            cComm.GetData(out string csText);
            Assert.Equal("Rilievo del 15/10", csText);
        }

        [Fact]
        public void RelazioneTecnicaIsCreatedThenRewritten()
        {
            // AN2_PREGEORELTECNICA: the first time it is made, then the one there is rewritten.
            AnEngineMng cEngine = OpenLibretto();
            Assert.False(cEngine.GetRelazione(out AnRelazione cRel));
            cEngine.ModifyRelazione(cRel, "Prima stesura");
            Assert.True(cEngine.GetRelazione(out cRel));
            cEngine.ModifyRelazione(cRel, "Rilievo celerimetrico da una stazione.");
            cEngine.GetLibretto(out List<AnObject> cLibretto);
            Assert.Equal("Rilievo celerimetrico da una stazione.", cLibretto.OfType<AnRelazione>().Single().Name);
        }

        [Fact]
        public void AllineamentoKeepsItsSquadri()
        {
            // AN2_PREGEOALL
            AnEngineMng cEngine = OpenLibretto();
            var cSquadri = new[] { new AnGlobalPoint("301", "") { Distanza = 12.5, Squadro = 3.2 }, new AnGlobalPoint("302", "") { Distanza = 30.0, Squadro = -1.5 } };
            AnAllineamento cAll = cEngine.InsertAllineamento("101", "102", 0, "lungo il muro", false, cSquadri);
            cEngine.GetSquadriPoints(cAll, out ObservableCollection<AnGlobalPoint> cPoints);
            Assert.Equal(new[] { ("301", 12.5, 3.2), ("302", 30.0, -1.5) }, cPoints.Select(p => (p.Nome, p.Distanza, p.Squadro)));
        }

        [Fact]
        public void ContornoIsWrittenWithItsParcelAndMeasured()
        {
            // AN2_PREGEOCONTORNO: the outline of points 100-101-102, with its parcel, then drawn.
            AnEngineMng cEngine = OpenLibretto();
            var cVertici = new[] { "100", "101", "102", "100" }.Select(n => new AnGlobalPoint(n, "", "N", "C"));
            cEngine.DrawContorno(true, null, "Confine", "345", "12", cVertici);
            cEngine.GetLibretto(out List<AnObject> cLibretto);
            AnPolygon cPoly = cLibretto.OfType<AnPolygon>().Single();
            Assert.Equal(("Confine", "345", "12"), (cPoly.Name, cPoly.Particella, cPoly.ParticellaMadre));
            Assert.Equal(1250.0, cPoly.Area, 6);
            cEngine.GetContornoPoints(cPoly, out ObservableCollection<AnGlobalPoint> cPoints);
            Assert.Equal(50.0, cPoints[1].Position.Y, 6);
        }

        [Fact]
        public void PoligonaleJoinsThePointsGiven()
        {
            // AN2_PREGEOPOLIGONALE
            AnEngineMng cEngine = OpenLibretto();
            cEngine.InsertPoligonale(new[] { "100", "101", "102" }.Select(n => new AnGlobalPoint(n, "", "N", "C")));
            cEngine.GetLibretto(out List<AnObject> cLibretto);
            AnPolygonal cPol = cLibretto.OfType<AnPolygonal>().Single();
            var cVertici = new List<AnPolygonVertex>();
            cPol.GetItems(cVertici);
            Assert.Equal(new[] { "100", "101", "102" }, cVertici.Select(v => v.Name));
        }

        [Fact]
        public void FiducialiAreAddedUpdatedAndRemoved()
        {
            // AN2_INSFIDUCIALI: the list the dialog gives back replaces the fiducial points of the libretto.
            AnEngineMng cEngine = OpenLibretto();
            cEngine.ModifyFiduciali(null, new[] {
                new AnGlobalPF("PF01/0012/A509", "chiesa", 4520100.0, 2480200.0, 1, "", 300.0, 0),
                new AnGlobalPF("PF02/0012/A509", "traliccio", 4520300.0, 2480100.0, 1, "", 0.0, 0) });
            cEngine.GetFiduciali(out AnStationPF cStation, out ObservableCollection<AnGlobalPF> cPoints);
            Assert.Equal(2, cPoints.Count);

            cEngine.ModifyFiduciali(cStation, new[] { new AnGlobalPF("PF02/0012/A509", "traliccio", 4520301.5, 2480100.0, 1, "", 0.0, 0) });
            cEngine.GetFiduciali(out cStation, out cPoints);
            AnGlobalPF cPF = Assert.Single(cPoints);
            Assert.Equal(("PF02/0012/A509", 4520301.5), (cPF.Nome, cPF.Nord));
        }

        [Fact]
        public void PrintLibrettoReadsTheStationsThenAsksForTheName()
        {
            // AN2_PRINTLIB: the celerimetric stations with their measures, then the (WPF) dialog for the libretto's name.
            AnEngineMng cEngine = OpenLibretto();
            cEngine.GetLibrettoCEL(out List<AnGlobalStation> cStations);
            AnGlobalStation cStation = Assert.Single(cStations);
            Assert.Equal(("100", 1.5), (cStation.Name, cStation.HStrum));
            Assert.Equal(new[] { ("101", 0.0, 50.0), ("102", 100.0, 50.0) }, cStation.PointsList.Select(p => (p.Nome, p.Angolo, p.DistInclinata)));
            Assert.Contains("PresentationFramework", Record.Exception(() => AnMenuController.PrintLibretto())?.Message ?? "");
        }

        [Fact]
        public void ProprietaRedrawsWithTheNewSizes()
        {
            // AN2_PROPIETA: the dialog writes the settings and reloads them (InitProperty), the job redraws.
            AnEngineMng cEngine = OpenLibretto();
            double dOld = Properties.Settings.Default.RadiusCerchiPunti;
            try
            {
                Properties.Settings.Default.RadiusCerchiPunti = 3.0;
                Program.InitProperty();
                cEngine.DrawObjects(true, false, true);
                Assert.All(PointCircles(), c => Assert.Equal(3.0, c.Radius));
            }
            finally
            {
                Properties.Settings.Default.RadiusCerchiPunti = dOld;
                Program.InitProperty();
            }
        }

        /// <summary>An estratto parcel 345 (a 100 m square) and an open contorno across it, D1-D2 at x = 50.</summary>
        internal static AnEngineMng ParcelAndDividente()
        {
            AnEngineMng cEngine = NewEngine();
            foreach (var (csName, dX, dY) in new[] { ("E1", 0.0, 0.0), ("E2", 100.0, 0.0), ("E3", 100.0, 100.0), ("E4", 0.0, 100.0), ("D1", 50.0, 0.0), ("D2", 50.0, 100.0) })
                Analist.CoordDicSet(cEngine.m_hEngine, Analist.ANL_POINT_CEL, csName, dX, dY, 0, false);
            AnPolygon cParticella = cEngine.Survey.AddPolygon("E", Analist.eEmpParticella);
            foreach (string csV in new[] { "E1", "E2", "E3", "E4", "E1" })
                cParticella.AddVertex(csV, Analist.CL_NERO, Analist.TL_CONTINUA);
            cParticella.Particella = "345";
            cEngine.InsertContorno("Dividente", new[] { "D1", "D2" }.Select(n => new AnGlobalPoint(n, "", "N", "C")));
            return cEngine;
        }

        [Fact]
        public void DiagnosticaDividentiNamesTheParcelsAContornoDivides()
        {
            // DIAG_DIVIDENTI's report
            AnEngineMng cEngine = ParcelAndDividente();
            string csReport = cEngine.DiagnosticaDividenti();
            Assert.Contains("Aree nello stralcio: 1", csReport);
            Assert.Contains("Dividente: 2 vertici, aperto, divide 345", csReport);
            Assert.Contains("Dividenti: 1", csReport);
        }

        [Fact]
        public void PropostaSplitsTheParcelAlongTheDividente()
        {
            // PROPOSTA palette, "elabora proposta": the parcel of the stralcio cut by the dividing line into two parts.
            AnEngineMng cEngine = ParcelAndDividente();
            cEngine.ElaboraProposta();
            cEngine.GetPropostaAree(out List<AnGlobalArea> cAree);
            Assert.Equal(new[] { "345$1", "345$2" }, cAree.Select(a => a.Name).OrderBy(n => n));
            Assert.All(cAree, a => Assert.Equal(5000.0, a.AnPolygon.Area, 6));
            Assert.All(cAree, a => Assert.Equal("345", a.PartMadre));
        }

        [Fact]
        public void ModelloCensuarioIsKeptInTheDrawingForItsDialog()
        {
            // AN2_INSMODCENS: the rows the dialog gives back are saved in the drawing; the next run reads them and opens
            // the (WPF) dialog on them.
            AnEngineMng cEngine = ParcelAndDividente();
            cEngine.ElaboraProposta();
            var cRow = new AnModCensRow("345") { PartProposta = "345$1", Operazione = "FR", Ha = "0", Aa = "50", Ca = "0" };
            Assert.True(cEngine.SaveModelloCensuario(new List<AnData> { new AnData("FRAZIONAMENTO", "FRAZIONAMENTO") }, new[] { cRow }, null, null));
            Assert.True(cEngine.LoadModelloCensuario(out List<AnData> cSchemi, out ObservableCollection<AnModCensRow> cFraz, out _, out _));
            Assert.Equal("FRAZIONAMENTO", Assert.Single(cSchemi).Name);
            Assert.Equal(("345", "345$1", "50"), (cFraz[0].PartEstrattoMadre, cFraz[0].PartProposta, cFraz[0].Aa));
            Assert.Contains("PresentationFramework", Record.Exception(() => AnMenuController.CreateModCensuario())?.Message ?? "");
        }

        [Fact]
        public void GoogleEarthViewWritesTheLibrettoForThePlugin()
        {
            // Libretto palette, Google Earth view: the libretto as the plug-in's XML (local coordinates from the first
            // station, fiducials as triangles), then the plug-in (an external program) is looked for.
            string csHome = Path.Combine(Path.GetTempPath(), "norrimex_ge_" + Guid.NewGuid().ToString("N"));
            string csOldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", csHome);
            try
            {
                AnEngineMng cEngine = OpenLibretto();
                cEngine.InsertContorno("Confine", new[] { "100", "101", "102", "100" }.Select(n => new AnGlobalPoint(n, "", "N", "C")));
                cEngine.ModifyFiduciali(null, new[] { new AnGlobalPF("PF01", "", 10, 10, 1, "", 0, 0),
                    new AnGlobalPF("PF02", "", 10, 60, 1, "", 0, 0), new AnGlobalPF("PF03", "", 60, 10, 1, "", 0, 0) });
                Analist.EngineProcess(cEngine.m_hEngine, cEngine.m_hHandleHost);
                Assert.Contains("PresentationFramework", Record.Exception(() => AnGoogleEarthMng.VisualizzaLibretto())?.Message ?? "");

                var cXml = System.Xml.Linq.XElement.Load(AnCommon.GEExportFilePath);
                Assert.Equal("100", cXml.Element("Stazione").Element("Name").Value);
                var cPoligoni = cXml.Elements("Poligono").ToList();
                Assert.Equal(new[] { "Confine", "Fiduciale" }, cPoligoni.Select(p => p.Element("Name").Value));
                Assert.Equal(4, cPoligoni[1].Descendants("Vertice").Count());
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", csOldConfig);
                try { Directory.Delete(csHome, true); } catch { }
            }
        }
    }
}
