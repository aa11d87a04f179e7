using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;
using static ZenriTra.Tests.LidarAndSettingsDialogTests;

namespace ZenriTra.Tests
{
    // Guasti del gestore dei terreni (AnpTerrainMng) visti dai lavori che lo usano, digitati o scelti nella palette
    // come fa l'utente.
    [Collection("AcadHost")]
    public class TerrainFaultTests
    {
        private static AnpPaletteMainUc Palette()
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            return Program.MainPalette;
        }

        private static List<T> ModelSpace<T>() where T : Entity
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => !e.IsErased).ToList();
        }

        private static string Round(Point3d p) => $"({p.X:0.###},{p.Y:0.###},{p.Z:0.###})";

        // Due facce 3D sul layer dato (fatto qui), sul quadrato d x d a quota z, e il modello che le raccoglie.
        private static void Plane(string csLayer, string csModel, double d, double z)
        {
            AnpLayerMng.Create(csLayer, out ObjectId _);
            Func<double, double, Point3d> P = (x, y) => new Point3d(x, y, z);
            foreach (Face f in new[] { new Face(P(0, 0), P(d, 0), P(d, d), true, true, true, true), new Face(P(0, 0), P(d, d), P(0, d), true, true, true, true) })
            {
                f.Layer = csLayer;
                Add(f);
            }
            Assert.True(AnpModelMng.CreateModel(csModel, csLayer));
        }

        [Fact]
        public void Scarpata_made_with_a_ucs_moved_from_the_world_has_its_faces_on_its_edges()
        {
            AnpPaletteMainUc cPalette = Palette();
            // l'utente lavora in un UCS spostato di (100, 50) dall'origine del mondo
            var cEditor = CommandHost.ActiveDocument.Editor;
            cEditor.CurrentUserCoordinateSystem = Matrix3d.Displacement(new Vector3d(100, 50, 0));
            try { ScarpataDialogTests.NewScarpata(cPalette); }
            finally { cEditor.CurrentUserCoordinateSystem = Matrix3d.Identity; }

            // le facce della triangolazione stanno sui vertici della base e del piede, nel mondo come loro
            Face[] acFaces = ModelSpace<Face>().ToArray();
            Assert.Equal(4, acFaces.Length);
            var cCorners = new[] { "(0,0,0)", "(10,0,0)", "(10,10,0)", "(0,3,3)", "(7,3,3)", "(7,10,3)" };
            Assert.All(acFaces, f => Assert.All(Enumerable.Range(0, 3), k => Assert.Contains(Round(f.GetVertexAt((short)k)), cCorners)));
        }

        [Fact]
        public void Anpgradoni_concave_benches_keep_their_last_tread_in_the_surface()
        {
            Palette();
            // terreno piano a quota 0 (modello "Rilievo") e il ciglio: una polilinea aperta da (40,50) a (60,50)
            Plane("TERRENO", "Rilievo", 100, 0);
            var cEdge = new Polyline();
            cEdge.AddVertexAt(0, new Point2d(40, 50), 0, 0, 0);
            cEdge.AddVertexAt(1, new Point2d(60, 50), 0, 0, 0);
            ObjectId cEdgeId = Add(cEdge);

            // gradoni concavi che scendono da quota -1: pedate di 2, alzate di 1 a 45° (scarpa di 1), due pedate
            CommandHost.Input = new StringReader(cEdgeId.Handle + "\n");
            Drive<AnpSpSurfGradoniDlg>(() => Assert.True(CommandHost.Execute("ANPGRADONI")), d =>
            {
                Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                Field<CheckBox>(d, "m_ckConvessi").Checked = false;
                Field<NumericUpDown>(d, "m_numQuotaStart").Value = -1;
                Field<NumericUpDown>(d, "m_numPedata").Value = 2;
                Field<NumericUpDown>(d, "m_numAlzata").Value = 1;
                Field<NumericUpDown>(d, "m_numAngle").Value = 45;
                Field<NumericUpDown>(d, "m_numPedate").Value = 1;
                Field<Button>(d, "m_cBtnSelPolyLine").PerformClick();
            }, null);

            // l'ultima pedata, a quota -2 fra 2.99 e 4.99 dal ciglio, è nella superficie: facce in piano alla sua quota
            List<Face> cLast = ModelSpace<Face>().Where(f => f.Layer == AnpCommon.LayerGradoni + "GRADONI 1"
                && Enumerable.Range(0, 3).All(k => Math.Abs(f.GetVertexAt((short)k).Z + 2) < 1e-6)).ToList();
            Assert.NotEmpty(cLast);
            Assert.All(cLast, f => Assert.All(Enumerable.Range(0, 3), k => Assert.InRange(f.GetVertexAt((short)k).Y, 52.99 - 1e-6, 54.99 + 1e-6)));
            Assert.True(cLast.Sum(f => Math.Abs((f.GetVertexAt(1) - f.GetVertexAt(0)).CrossProduct(f.GetVertexAt(2) - f.GetVertexAt(0)).Z) / 2) > 20);
        }

        [Fact]
        public void IntersectModels_of_two_models_that_do_not_meet_closes_its_undo_group_and_progress_window()
        {
            AnpPaletteMainUc cPalette = Palette();
            // due piani paralleli, a quota 0 e a quota 5: nessuna intersezione
            Plane("PIANO_A", "PIANO_A", 10, 0);
            Plane("PIANO_B", "PIANO_B", 10, 5);

            // la voce della palette, con i due modelli proposti dalla sua dialog
            Drive<AnpModelsSelDlg>(() => Field<ToolStripMenuItem>(cPalette, "m_mnuIntersectModels2").PerformClick(),
                d => d.DialogResult = DialogResult.OK, null);

            // il lavoro finisce il suo gruppo di annullamento e chiude la finestra di avanzamento
            var cCom = (AcadDocumentCom)ComBridge.Unwrap(CommandHost.ActiveDocument.AcadDocument);
            Assert.Equal(0, cCom.OpenUndoMarks);
            Assert.Equal(1, cCom.UndoGroups);
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is AnpProgressBar && f.Visible);
        }

        [Fact]
        public void SurfaceWithBorders_cancelled_while_reading_the_points_closes_its_report()
        {
            Palette();
            // un punto del modello "Rilievo"
            AnpLayerMng.Create("PUNTI", out ObjectId _);
            Add(new DBPoint(new Point3d(1, 2, 3)) { Layer = "PUNTI" });
            Assert.True(AnpModelMng.CreateModel("Rilievo", "PUNTI"));
            Program.AnpDocument.Database.LoadModelsFromDb(out List<AnpModel> cModels);

            // la superficie con i bordi, annullata dall'utente nella finestra di avanzamento mentre legge i punti
            AnpProgressBar cBar = Program.AnpProgressBar;
            Program.AnpProgressBar = new AnpProgressBar { CancelExecute = true };
            try
            {
                object cMng = Activator.CreateInstance(typeof(Program).Assembly.GetType("ZenriTra.AnpTerrainMngExt"), true);
                object[] aArgs = { "SUPERFICIE", (short)1, Assert.Single(cModels), ObjectId.Null, null, null, 1e6, false,
                    new List<Autodesk.AutoCAD.Interop.Common.AcadEntity>(), "rilievo_annullato.txt", new List<Point3d>(), 0 };
                Assert.False((bool)Call(cMng, "CreateSurfaceWithBorders", aArgs));
            }
            finally { Program.AnpProgressBar = cBar; }

            // il suo report non resta aperto: lo si apre anche in esclusiva, ed è vuoto
            using (var cReport = new FileStream(AnpCommon.ReportTrianglesErrorPath + "\\rilievo_annullato.txt", FileMode.Open, FileAccess.Read, FileShare.None))
                Assert.Equal(0, cReport.Length);
        }

        [Fact]
        public void Profile_projection_ties_each_vertex_of_the_profile_to_the_border_once()
        {
            Palette();
            // il profilo proiettato, tre vertici a quota 10 lungo y = 50, dentro un bordo rettangolare a quota 10
            var cProfile = new List<Point3d> { new Point3d(0, 50, 10), new Point3d(50, 50, 10), new Point3d(100, 50, 10) };
            var cBorder = new List<Point3d> { new Point3d(-10, 0, 10), new Point3d(110, 0, 10), new Point3d(110, 100, 10), new Point3d(-10, 100, 10), new Point3d(-10, 0, 10) };
            // la stessa regola nella proiezione del bordo e in quella dal dialogo del profilo
            foreach (string csType in new[] { "ZenriTra.AnpTerrainMngExt", "ZenriTra.AnpTerrainMng" })
            {
                object cMng = Activator.CreateInstance(typeof(Program).Assembly.GetType(csType), true);
                object[] aArgs = { cProfile, cBorder, new List<AnpEntity>(), Math.PI / 4, null, null, null };
                Assert.True((bool)Call(cMng, "GetIntersectPointsPolyBorder", aArgs));

                // un vincolo di traverso per vertice, l'ultimo compreso, tutti dal lato basso del bordo a quello alto
                var cTies = (List<AnpLine>)aArgs[4];
                Assert.Equal(new[] { 0, 50, 100.0 }, cTies.Select(l => Math.Round(l.PointStart.X, 6)));
                Assert.All(cTies, l => Assert.True(l.PointStart.Y < 50 && l.PointEnd.Y > 50));
            }
        }
    }
}
