using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace ZenriTra.Tests
{
    // Lavori di terreni, volumi e curve di livello che passano per fade25D (la sua controfigura in stubs/Fade25D):
    // digitati nell'host come fa l'utente, con le dialog guidate dal driver di LidarAndSettingsDialogTests.
    [Collection("AcadHost")]
    public class TerrainJobTests
    {
        private static AnpPaletteMainUc Session(string input)
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            CommandHost.Input = new StringReader(input);
            return Program.MainPalette;
        }

        // Il disegno salvato in una cartella nuova (i volumi lo chiedono e scrivono accanto al disegno).
        private static string SaveDrawing()
        {
            string csDir = Path.Combine(Path.GetTempPath(), "zenritra_terreni_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(csDir);
            string csFile = Path.Combine(csDir, "cantiere.dwg");
            Document doc = CommandHost.ActiveDocument;
            doc.Database.Filename = csFile;
            typeof(Document).GetProperty(nameof(Document.Name)).SetValue(doc, csFile);
            return csDir;
        }

        private static void Model(string csModel, string csLayer, params Entity[] aEnts)
        {
            AnpLayerMng.Create(csLayer, out ObjectId _);
            foreach (Entity cEnt in aEnts)
            {
                cEnt.Layer = csLayer;
                LidarAndSettingsDialogTests.Add(cEnt);
            }
            AnpTransactionMng.StartTransaction();
            Assert.True(AnpModelMng.CreateModelTransaction(csModel, csLayer));
            AnpTransactionMng.StopTransaction();
        }

        // Quadrato 10 x 10 di due facce 3D con quota z(x).
        private static Entity[] Square(Func<double, double> z)
        {
            Func<double, double, Point3d> P = (x, y) => new Point3d(x, y, z(x));
            return new Entity[] { new Face(P(0, 0), P(10, 0), P(10, 10), true, true, true, true), new Face(P(0, 0), P(10, 10), P(0, 10), true, true, true, true) };
        }

        private static List<T> ModelSpace<T>() where T : Entity
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => !e.IsErased).ToList();
        }

        private static IEnumerable<Point3d> Vertices(Face f) => Enumerable.Range(0, 3).Select(i => f.GetVertexAt((short)i));

        // La superficie del modello di punti, fatta con ANPSURFACE, scelta nell'albero della palette.
        private static AnpSurface Surface(AnpPaletteMainUc cPalette, params Point3d[] aPoints)
        {
            Model("Rilievo", "PUNTI", aPoints.Select(p => (Entity)new DBPoint(p)).ToArray());
            LidarAndSettingsDialogTests.Drive<AnpSurfaceDlg>(() => Assert.True(CommandHost.Execute("ANPSURFACE")),
                d =>
                {
                    LidarAndSettingsDialogTests.Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                    ((Button)d.Controls.Find("m_btnOk", true).First()).PerformClick();
                }, null);
            cPalette.InitializeControl(true);
            TreeView cTree = LidarAndSettingsDialogTests.Field<TreeView>(cPalette, "m_TreeViewMenu");
            Func<TreeNodeCollection, IEnumerable<TreeNode>> fnAll = null;
            fnAll = c => c.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(fnAll(n.Nodes)));
            TreeNode cNode = fnAll(cTree.Nodes).First(n => n.Tag is AnpSurface);
            cTree.SelectedNode = cNode;
            return (AnpSurface)cNode.Tag;
        }

        [Fact]
        public void Anpvolumi_computes_cut_and_fill_between_terrain_and_project_and_opens_the_report()
        {
            AnpPaletteMainUc cPalette = Session("");
            string csDir = SaveDrawing();
            // terreno piano a quota 0, progetto z = x / 5 - 0.5: sterro dove x < 2.5, riporto oltre
            Model("Terreno", "TERRENO", Square(x => 0));
            Model("Progetto", "PROGETTO", Square(x => x / 5 - 0.5));
            string csScavo = null, csRiporto = null, csArea = null, csInfo = null;
            LidarAndSettingsDialogTests.Nested.Add(typeof(ZenriTra.Dialogs.Spianamenti.AnpReportVolumeCumoloDlg));
            try
            {
                LidarAndSettingsDialogTests.Drive<AnpSpPrintModelsVolDlg>(() => Assert.True(CommandHost.Execute("ANPVOLUMI")), d =>
                {
                    LidarAndSettingsDialogTests.Field<TextBox>(d, "m_txtName").Text = "Scavo";
                    ComboBox cTerrain = LidarAndSettingsDialogTests.Field<ComboBox>(d, "m_cmbModelli"), cProject = LidarAndSettingsDialogTests.Field<ComboBox>(d, "m_cmbModelliProj");
                    cTerrain.SelectedItem = cTerrain.Items.Cast<AnpModel>().First(m => m.Name == "Terreno");
                    cProject.SelectedItem = cProject.Items.Cast<AnpModel>().First(m => m.Name == "Progetto");
                    LidarAndSettingsDialogTests.Field<Button>(d, "m_btnOK").PerformClick();
                    csScavo = LidarAndSettingsDialogTests.Field<TextBox>(d, "m_txtScavo").Text;
                    csRiporto = LidarAndSettingsDialogTests.Field<TextBox>(d, "m_txtVolRiporto").Text;
                    csArea = LidarAndSettingsDialogTests.Field<TextBox>(d, "m_txtArea2D").Text;
                    LidarAndSettingsDialogTests.Drive<ZenriTra.Dialogs.Spianamenti.AnpReportVolumeCumoloDlg>(() => LidarAndSettingsDialogTests.Field<Button>(d, "m_btnReport").PerformClick(),
                        r => csInfo = LidarAndSettingsDialogTests.Field<Label>(r, "m_lblInfo").Text, "m_btnCancel");
                    d.DialogResult = DialogResult.Cancel;
                }, null);
            }
            finally { LidarAndSettingsDialogTests.Nested.Clear(); }

            // sterro: 10 * (0.5 * 2.5 / 2) = 6.25; riporto: 10 * (1.5 * 7.5 / 2) = 56.25 su 100 m²
            Assert.Equal(6.25, double.Parse(csScavo, CultureInfo.InvariantCulture), 6);
            Assert.Equal(56.25, double.Parse(csRiporto, CultureInfo.InvariantCulture), 6);
            Assert.Equal(100, double.Parse(csArea, CultureInfo.InvariantCulture), 6);
            Assert.Equal("Terreno / Progetto", csInfo);
            // il dettaglio dei triangoli accanto al disegno, come lo legge il report: area per dislivello medio
            string[] aRows = File.ReadAllLines(Path.Combine(csDir, "Scavo_triangles.dat"));
            var cZ = aRows.Where(r => r.StartsWith("v|")).Select(r => r.Split('|'))
                .ToDictionary(a => a[1], a => double.Parse(a[5], CultureInfo.InvariantCulture) - double.Parse(a[4], CultureInfo.InvariantCulture));
            double dNet = aRows.Where(r => r.StartsWith("t|")).Select(r => r.Split('|'))
                .Sum(a => double.Parse(a[4], CultureInfo.InvariantCulture) * (cZ[a[1]] + cZ[a[2]] + cZ[a[3]]) / 3);
            Assert.Equal(56.25 - 6.25, dNet, 6);
            Directory.Delete(csDir, true);
        }

        [Fact]
        public void SurfaceContours_draw_the_index_and_intermediate_contours_of_the_surface()
        {
            AnpPaletteMainUc cPalette = Session("");
            SaveDrawing();
            // piano z = 100 + x / 10 su un quadrato 100 x 100
            Func<double, double, Point3d> P = (x, y) => new Point3d(x, y, 100 + x / 10);
            AnpSurface cSurface = Surface(cPalette, P(0, 0), P(100, 0), P(100, 100), P(0, 100), P(50, 50));

            // gli strumenti della superficie scelta, voce "curve di livello": passo 1, direttrici ogni 5
            LidarAndSettingsDialogTests.Drive<ZenriTra.Dialogs.Superfici.AnpSurfaceToolsDlg>(() => LidarAndSettingsDialogTests.Field<ToolStripMenuItem>(cPalette, "m_mnuReshapeSurface").PerformClick(), d =>
            {
                LidarAndSettingsDialogTests.Field<NumericUpDown>(d, "numericUpDown1").Value = 1;
                LidarAndSettingsDialogTests.Field<NumericUpDown>(d, "numericUpDown2").Value = 5;
            }, "btnContour");

            // una curva ogni metro da 100 a 109 (rette x = 10 (z - 100), disegnate addolcite): le direttrici (100, 105)
            // nel layer "_FOND" con la quota scritta, le altre otto nel layer "_INT"
            List<Entity> cAll = ModelSpace<Entity>();
            Assert.Equal(8, cAll.Count(e => e.Layer == cSurface.CurveLivLayerName + "_INT"));
            Assert.Equal(2, cAll.Count(e => e.Layer == cSurface.CurveLivLayerName + "_FOND"));
            Assert.Equal(new[] { "100.000", "105.000" }, ModelSpace<DBText>().Where(t => t.Layer == cSurface.CurveLivLayerName + "_FOND_TEXT").Select(t => t.TextString).OrderBy(t => t));
        }

        [Fact]
        public void SurfaceContours_with_extract_points_draw_the_contour_points_and_their_points_group()
        {
            AnpPaletteMainUc cPalette = Session("");
            // piano z = 100 + x / 10 su un quadrato 100 x 100
            Func<double, double, Point3d> P = (x, y) => new Point3d(x, y, 100 + x / 10);
            AnpSurface cSurface = Surface(cPalette, P(0, 0), P(100, 0), P(100, 100), P(0, 100), P(50, 50));

            // Curve di livello della superficie scelta, con "Estrai punti"; OK fuori dal tick (i messaggi si chiudono)
            LidarAndSettingsDialogTests.Drive<AnpSurfaceCurveLivDlg>(() => LidarAndSettingsDialogTests.Field<ToolStripMenuItem>(cPalette, "m_MnuCurveLivello").PerformClick(), d =>
            {
                LidarAndSettingsDialogTests.Field<CheckBox>(d, "m_chkExtractPoint").Checked = true;
                d.BeginInvoke((Action)(() => ((Button)d.Controls.Find("m_btnOk", true).First()).PerformClick()));
            }, null);

            // i vertici delle curve (rette x = 10 (z - 100)) sul layer dei punti estratti e, ridisegnati, nel gruppo di punti
            List<DBPoint> cPoints = ModelSpace<DBPoint>();
            List<DBPoint> cExtracted = cPoints.Where(p => p.Layer == cSurface.LayerName + "_CURVE_POINTS").ToList();
            Assert.NotEmpty(cExtracted);
            Assert.All(cExtracted, p => Assert.Equal(10 * (p.Position.Z - 100), p.Position.X, 6));
            Assert.Contains(cPoints, p => p.Layer == AnpCommon.LayerPunti + "_" + cSurface.Name);
        }

        [Fact]
        public void SurfaceSmooth_brings_the_inner_vertex_to_the_mean_of_its_neighbours()
        {
            AnpPaletteMainUc cPalette = Session("");
            SaveDrawing();
            // un cumulo: bordo a quota 0, centro a quota 4
            AnpSurface cSurface = Surface(cPalette, new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 10, 0), new Point3d(0, 10, 0), new Point3d(5, 5, 4));
            Assert.Contains(ModelSpace<Face>(), f => Vertices(f).Any(p => p.Z == 4));

            // gli strumenti della superficie scelta, voce "smussa", con un passo
            LidarAndSettingsDialogTests.Drive<ZenriTra.Dialogs.Superfici.AnpSurfaceToolsDlg>(() => LidarAndSettingsDialogTests.Field<ToolStripMenuItem>(cPalette, "m_mnuReshapeSurface").PerformClick(),
                d => LidarAndSettingsDialogTests.Field<NumericUpDown>(d, "m_numDistSimp").Value = 1, "btnSmooth");

            // un passo: il centro prende la media dei quattro vertici del bordo; la superficie ricaricata nel suo layer
            List<Face> cFaces = ModelSpace<Face>().Where(f => f.Layer == cSurface.LayerName).ToList();
            Assert.Equal(4, cFaces.Count);
            Assert.All(cFaces, f => Assert.All(Vertices(f), p => Assert.Equal(0, p.Z, 5)));
        }

        [Fact]
        public void VolumeCumolo_computes_the_pile_inside_the_boundary_above_its_lowest_point()
        {
            AnpPaletteMainUc cPalette = Session("");
            string csDir = SaveDrawing();
            // la nuvola (file .xyz): griglia di passo 1 su z = x / 10; il contorno 9 x 9
            string csCloud = Path.Combine(csDir, "cumulo.xyz");
            File.WriteAllLines(csCloud, Enumerable.Range(0, 11).SelectMany(x => Enumerable.Range(0, 11)
                .Select(y => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", x, y, x / 10.0))));
            ObjectId cCloudId = LidarAndSettingsDialogTests.Add(new PointCloudEx { ActiveFileName = csCloud });
            AnpLayerMng.Create("CUMULO", out ObjectId _);
            var cBorder = new Polyline { Closed = true, Layer = "CUMULO" };
            foreach (var p in new[] { new Point2d(0.5, 0.5), new Point2d(9.5, 0.5), new Point2d(9.5, 9.5), new Point2d(0.5, 9.5) })
                cBorder.AddVertexAt(cBorder.NumberOfVertices, p, 0, 0, 0);
            ObjectId cBorderId = LidarAndSettingsDialogTests.Add(cBorder);

            // la voce della palette la mostra non modale sulla finestra di AutoCAD (l'HWND dell'oggetto COM dell'applicazione)
            LidarAndSettingsDialogTests.Field<ToolStripMenuItem>(cPalette, "m_mnuVolumeCumulo").PerformClick();
            var cDlg = System.Windows.Forms.Application.OpenForms.OfType<ZenriTra.Dialogs.Spianamenti.AnpSpVolumeCumoloDlg>().Single(f => f.Visible);
            try
            {
                // il contorno scelto (una riga vuota chiude la selezione), poi la nuvola; la base del cumulo alla quota
                // minima dei punti nel contorno (0.1); le finestre che il calcolo apre (avanzamento, messaggi) si chiudono
                CommandHost.Input = new StringReader(cBorderId.Handle + "\n\n" + cCloudId.Handle + "\n");
                LidarAndSettingsDialogTests.Field<Button>(cDlg, "m_btnBoundaries").PerformClick();
                LidarAndSettingsDialogTests.Field<CheckBox>(cDlg, "m_bCheckMinimumQuota").Checked = true;
                LidarAndSettingsDialogTests.Drive<AnpSurfaceDlg>(() => LidarAndSettingsDialogTests.Call(cDlg, "m_btnCalcVolume_Click", cDlg, EventArgs.Empty), d => { }, null, false);

                DataGridViewRow cRow = Assert.Single(LidarAndSettingsDialogTests.Field<DataGridView>(cDlg, "m_dGVolumes").Rows.Cast<DataGridViewRow>());
                var cVolume = (ZenriTra.Class.Spianamenti.AnpVolumeRow)cRow.DataBoundItem;
                // il cumulo sta tutto sopra la sua base: nessuno sterro, il riporto è il volume del cumolo sui 81 m² del contorno
                Assert.Equal(81, cVolume.Area, 3);
                Assert.Equal(0, cVolume.Scavo, 6);
                Assert.InRange(cVolume.Riporto, 25, 33);
            }
            finally
            {
                cDlg.Close();
                Directory.Delete(csDir, true);
            }
        }
    }
}
