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
    // Foglie dell'albero della palette e voci di menu aperte come le apre l'utente (doppio clic, voce del menu, comando
    // digitato): ognuna apre la sua finestra o fa il suo lavoro sul disegno fatto dal test.
    [Collection("AcadHost")]
    public class PaletteLeafJobTests
    {
        // Sessione nuova con la palette caricata.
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

        // Doppio clic sul nodo dell'albero della palette con quel nome.
        private static void DoubleClickNode(AnpPaletteMainUc cPalette, string csNode)
        {
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            cTree.SelectedNode = cTree.Nodes.Find(csNode, true).First(n => n.Nodes.Count == 0);
            typeof(Control).GetMethod("OnDoubleClick", Any).Invoke(cTree, new object[] { EventArgs.Empty });
        }

        // Nessuna dialog da guidare: le finestre che il lavoro apre (messaggi) si chiudono e il loro testo va in Messages.
        private sealed class NoDialog : Form { }

        private static List<T> ModelSpace<T>() where T : Entity
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                var cList = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => !e.IsErased).ToList();
                tr.Commit();
                return cList;
            }
        }

        // Modello "Rilievo" sul layer TERRENO: due facce 3D del piano z = 10 + x / 2 (x e y da 0 a 10).
        private static void Terrain()
        {
            AnpLayerMng.Create("TERRENO", out ObjectId _);
            Func<double, double, Point3d> P = (x, y) => new Point3d(x, y, 10 + x / 2);
            Add(new Face(P(0, 0), P(10, 0), P(10, 10), true, true, true, true) { Layer = "TERRENO" });
            Add(new Face(P(0, 0), P(10, 10), P(0, 10), true, true, true, true) { Layer = "TERRENO" });
            Assert.True(AnpModelMng.CreateModel("Rilievo", "TERRENO"));
        }

        [Fact]
        public void HATCH2PLINE_puts_the_outline_where_the_hatch_is()
        {
            Session("HATCH2PLINE\n");
            var cBorder = new Polyline { Closed = true, Elevation = 2 };
            foreach (var p in new[] { new Point2d(1, 1), new Point2d(5, 1), new Point2d(5, 4) })
                cBorder.AddVertexAt(cBorder.NumberOfVertices, p, 0, 0, 0);
            Add(cBorder);
            var cHatch = new Hatch { Elevation = 2 };
            Add(cHatch);
            cHatch.AppendLoop(HatchLoopTypes.Outermost, new ObjectIdCollection(new[] { cBorder.ObjectId }));

            CommandHost.RunScript();

            // il contorno del retino sta sui vertici del retino (piano XY a quota 2), non tutto in 0,0,0
            Polyline cOut = ModelSpace<Polyline>().Single(p => p.ObjectId != cBorder.ObjectId);
            Assert.Equal(new[] { new Point3d(1, 1, 2), new Point3d(5, 1, 2), new Point3d(5, 4, 2) },
                         Enumerable.Range(0, cOut.NumberOfVertices).Select(cOut.GetPoint3dAt));
        }

        [Fact]
        public void AgroTools_opens_from_its_node()
        {
            AnpPaletteMainUc cPalette = Session("");
            DoubleClickNode(cPalette, "Node_AgroSenseTools");
            try
            {
                Assert.True(Program.g_cAIToolsDlg.Visible);
                Assert.Equal("Agro-Tools", Program.g_cAIToolsDlg.Text);
            }
            finally { Program.g_cAIToolsDlg?.Hide(); }
        }

        [Fact]
        public void AgroTools_and_InfraTools_open_again_after_their_window_is_closed()
        {
            AnpPaletteMainUc cPalette = Session("");
            // ciascuna aperta dal suo nodo, chiusa (Alt+F4 o dopo Contours) e riaperta dal nodo
            foreach (var (csNode, fnDlg) in new (string, Func<Form>)[] { ("Node_AgroSenseTools", () => Program.g_cAIToolsDlg), ("Node_InfraPro_Tools", () => Program.g_cIPToolsDlg) })
            {
                DoubleClickNode(cPalette, csNode);
                fnDlg().Close();
                DoubleClickNode(cPalette, csNode);
                try { Assert.True(fnDlg().Visible); }
                finally { fnDlg().Hide(); }
            }
        }

        [Fact]
        public void Model_tools_points_on_triangles_and_the_two_Z_moves_open_and_do_their_job()
        {
            AnpPaletteMainUc cPalette = Session("");
            Terrain();
            ObjectId cLine = Add(new Line(new Point3d(0, 0, 1), new Point3d(4, 0, 3)) { Layer = "TERRENO" });

            // Gestione modelli > Punti sui triangoli: il punto scelto, disegnato alla quota del triangolo che lo contiene
            CommandHost.Input = new StringReader("4,6\n");
            Drive<AnpUtilPointOnTrianglesDlg>(() => Field<ToolStripMenuItem>(cPalette, "m_mnuPointOnTriangles").PerformClick(), d =>
            {
                Assert.Equal("Rilievo", ((AnpModel)Field<ComboBox>(d, "m_cmbModelli").SelectedItem).Name);
                Field<Button>(d, "m_cBtnSelPolyLine").PerformClick();
            }, null);
            Assert.Equal(new Point3d(4, 6, 12), Assert.Single(ModelSpace<DBPoint>()).Position);
            Assert.Equal("12", Assert.Single(ModelSpace<DBText>()).TextString);

            // Trasla asse Z: le entità del modello salgono della differenza data
            Drive<AnpUtilTraslaAsseZDlg>(() => Field<ToolStripMenuItem>(cPalette, "m_mnuTraslaAsseZ").PerformClick(), d =>
            {
                Field<NumericUpDown>(d, "m_NumDiffQuota").Value = 2.5m;
                ((Button)d.Controls["m_btnOk"]).PerformClick();
            }, null);
            var cMoved = (Line)cLine.GetObject(OpenMode.ForRead);
            Assert.Equal(new Point3d(0, 0, 3.5), cMoved.StartPoint);
            Assert.Equal(new Point3d(4, 0, 5.5), cMoved.EndPoint);

            // Trasla a quota zero: le entità del modello scendono a quota 0
            Drive<AnpUtilTraslaAsseZDlg>(() => Field<ToolStripMenuItem>(cPalette, "m_mnuTraslaQuotaZero").PerformClick(), d =>
            {
                Assert.Equal("Trasla a Quota Zero", Field<Label>(d, "m_lblTitolo").Text);
                ((Button)d.Controls["m_btnOk"]).PerformClick();
            }, null);
            cMoved = (Line)cLine.GetObject(OpenMode.ForRead);
            Assert.Equal(new Point3d(0, 0, 0), cMoved.StartPoint);
            Assert.Equal(new Point3d(4, 0, 0), cMoved.EndPoint);
        }

        [Fact]
        public void Broken_profile_copies_the_profile_texts_with_their_rotation()
        {
            AnpPaletteMainUc cPalette = Session("");
            Terrain();
            var cAxis = new Polyline();
            cAxis.AddVertexAt(0, new Point2d(1, 5), 0, 0, 0);
            cAxis.AddVertexAt(1, new Point2d(9, 5), 0, 0, 0);
            ObjectId cAxisId = Add(cAxis);
            // il profilo del terreno lungo l'asse, fatto dal suo comando in 100,100
            CommandHost.Input = new StringReader(cAxisId.Handle + "\n100,100\n");
            Drive<AnpProfileDlg>(() => CommandHost.Execute("ANPPROFILE"), d =>
            {
                Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                Field<Button>(d, "m_cBtnSelPolyLine").PerformClick();
                if (!d.IsDisposed && d.Visible) d.Close();
            }, null);
            List<DBText> cBefore = ModelSpace<DBText>();
            // la quota del profilo scritta in verticale
            DBText cVertical = cBefore.Single(t => t.TextString == "9.000");
            using (Transaction tr = CommandHost.ActiveDocument.Database.TransactionManager.StartTransaction())
            {
                ((DBText)tr.GetObject(cVertical.ObjectId, OpenMode.ForWrite)).Rotation = Math.PI / 2;
                tr.Commit();
            }

            // Profilo > Disegna profilo spezzato, in 300,100 su un foglio alto 297
            cPalette.InitializeControl(true);
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            cTree.SelectedNode = cTree.Nodes.Find("Node_Profile", true).Single();
            CommandHost.Input = new StringReader("300,100\n297\n");
            Messages.Clear();
            Drive<NoDialog>(() => Field<ToolStripMenuItem>(cPalette, "m_DrawProfileSpezz").PerformClick(), d => { }, null, false);
            Assert.Empty(Messages);

            // i testi del profilo (non il suo nome) ricopiati 200 più a destra, ognuno girato come il suo originale
            List<DBText> cCopies = ModelSpace<DBText>().Except(cBefore).ToList();
            Assert.Equal(cBefore.Count - 1, cCopies.Count);
            foreach (DBText cText in cBefore.Where(t => t.TextString != "PROFILO 1"))
                Assert.Contains(cCopies, c => c.Rotation == cText.Rotation && c.Position.IsEqualTo(cText.Position + new Vector3d(200, 0, 0)));
        }

        [Fact]
        public void Map_extract_loads_as_an_image_one_unit_per_pixel_and_cloud_deploy_opens_the_tile_view_on_it()
        {
            AnpPaletteMainUc cPalette = Session("");
            string csImage = Path.Combine(Path.GetTempPath(), "zenritra_estratto_" + Guid.NewGuid().ToString("N") + ".png");
            using (var cBmp = new System.Drawing.Bitmap(40, 30)) cBmp.Save(csImage, System.Drawing.Imaging.ImageFormat.Png);
            File.WriteAllLines(Path.ChangeExtension(csImage, "pgw"), new[] { "0.5", "0", "0", "-0.5", "1000", "2000" });
            try
            {
                // Bing Maps > Carica estratto di mappa: l'immagine scelta, all'origine, larga un'unità per pixel
                using (var cChooser = new PaletteTabDialogTests.FileChooser(csImage))
                {
                    Field<ToolStripMenuItem>(cPalette, "m_mnuLoadEstrattoMap").PerformClick();
                    Assert.Equal(1, cChooser.Shown);
                }
                RasterImage cImage = Assert.Single(ModelSpace<RasterImage>());
                Assert.Equal(AnpCommon.LayerEstrattiImage, cImage.Layer);
                Assert.Equal(csImage, cImage.Path);
                Assert.Equal(new Point3d(40, 30, 0), cImage.Orientation.Origin + cImage.Orientation.Xaxis + cImage.Orientation.Yaxis);

                // One Bim > Cloud Deploy: il punto cade nell'immagine, che si apre nella vista delle tile col suo world file
                CommandHost.Input = new StringReader("20,15\n");
                GeoTileTransform.GeoTileTransView cView = Drive<GeoTileTransform.GeoTileTransView>(() => DoubleClickNode(cPalette, "Node_CloudDeploy"), d => d.Close(), null);
                Assert.True(cView.IsValid);
                Assert.Equal(1000, cView.OriginX);
            }
            finally
            {
                File.Delete(csImage);
                File.Delete(Path.ChangeExtension(csImage, "pgw"));
            }
        }

        // Testo delle risorse del plug-in (classe interna).
        private static string Res(string csKey) =>
            (string)typeof(Program).Assembly.GetType("ZenriTra.Properties.AnpCustomResource").GetProperty(csKey, Any).GetValue(null);

        // Immagine (png o tif) di w x h pixel in una cartella nuova, con il suo world file se dato.
        private static string Image(string csName, int w, int h, params string[] aWorld)
        {
            string csDir = Path.Combine(Path.GetTempPath(), "zenritra_foglie_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(csDir);
            string csFile = Path.Combine(csDir, csName);
            using (var cBmp = new System.Drawing.Bitmap(w, h))
                cBmp.Save(csFile, csName.EndsWith(".png") ? System.Drawing.Imaging.ImageFormat.Png : System.Drawing.Imaging.ImageFormat.Tiff);
            if (aWorld.Length > 0)
                File.WriteAllLines(Path.ChangeExtension(csFile, csName.EndsWith(".png") ? "pgw" : "tfw"), aWorld);
            return csFile;
        }

        [Fact]
        public void InfraPRO_Gis_and_Digital_Twins_leaves_open_their_windows()
        {
            AnpPaletteMainUc cPalette = Session("");
            string csImage = Image("ortofoto.png", 20, 10);
            Program.AnpDocument.ActiveAcadDatabase.ModelSpace.AddRaster(csImage, new double[] { 0, 0, 0 }, 20, 0);
            var cOpened = new List<Form>();
            try
            {
                // InfraPRO > Thermal Preprocessor
                Drive<Dialogs.InfraPro.CAnpInfraProPreprocessH20TDlg>(() => DoubleClickNode(cPalette, "Node_InfraPro_PreprocessH20T"), d => d.Close(), null);

                // Gis > Taglia ortofoto: l'unica ortofoto del disegno è già scelta
                DoubleClickNode(cPalette, "Node_CutOrthophoto");
                var cCut = Application.OpenForms.OfType<Dialogs.CDE.AnpPlusTagliaOrtofotoDlg>().Single();
                cOpened.Add(cCut);
                Assert.True(cCut.Visible);
                Assert.Equal("ortofoto.png", Field<TextBox>(cCut, "m_txtOrtho").Text);

                // Digital Twins > Auto Shelf: gli strumenti dei solidi per scaffali; Catasto > Mappe web: la mappa web
                DoubleClickNode(cPalette, "Node_DT_SCHELF");
                var cShelf = Application.OpenForms.OfType<Dialogs.MelbelixPlus.AnpMtpThrowSolidDlg>().Single();
                cOpened.Add(cShelf);
                Assert.True(cShelf.Visible);
                DoubleClickNode(cPalette, "Node_MapGoogle");
                cOpened.Add(Program.g_cGeoCloudDlg);
                Assert.True(Program.g_cGeoCloudDlg.Visible);

                // Digital Twins > MatterSales e Gis > AgroSmart: la pagina e il programma, che qui non si aprono
                Messages.Clear();
                Drive<NoDialog>(() => DoubleClickNode(cPalette, "Node_DT_MATTERSALES"), d => { }, null, false);
                Drive<NoDialog>(() => DoubleClickNode(cPalette, "Node_AgroSmart"), d => { }, null, false);
                Assert.Equal(2, Messages.Count);
                Assert.StartsWith("Problems opening link: https://mattersales.com/", Messages[0]);
                Assert.StartsWith("Problems opening link: " + AnpCommon.AgroSmartPluginFilePath, Messages[1]);
            }
            finally
            {
                foreach (Form f in cOpened) f?.Hide();
                Directory.Delete(Path.GetDirectoryName(csImage), true);
            }
        }

        [Fact]
        public void Load_orthophoto_places_the_tif_chosen_by_its_world_file()
        {
            AnpPaletteMainUc cPalette = Session("");
            // 50 x 40 pixel di 0.5 m, il centro del primo pixel in 500000.25, 4600019.75
            string csTif = Image("ortofoto.tif", 50, 40, "0.5", "0", "0", "-0.5", "500000.25", "4600019.75");
            try
            {
                using (var cChooser = new PaletteTabDialogTests.FileChooser(csTif))
                {
                    DoubleClickNode(cPalette, "Node_LoadOrtoPhoto");
                    Assert.Equal(1, cChooser.Shown);
                }
                // l'immagine del file scelto (50 x 40 pixel), portata dal world file sulle sue coordinate: da 500000, 4600000
                // a 500025, 4600020
                RasterImage cImage = Assert.Single(ModelSpace<RasterImage>());
                Assert.Equal(csTif, ((RasterImageDef)cImage.ImageDefId.GetObject(OpenMode.ForRead)).SourceFileName);
                Assert.Equal(csTif, cImage.Path);
                Assert.Equal(new[] { 50.0, 40.0 }, new[] { cImage.ImageWidth, cImage.ImageHeight });
                CoordinateSystem3d o = cImage.Orientation;
                Assert.True(o.Origin.IsEqualTo(new Point3d(500000, 4600000, 0)), o.Origin.ToString());
                Assert.True((o.Origin + o.Xaxis + o.Yaxis).IsEqualTo(new Point3d(500025, 4600020, 0)), (o.Origin + o.Xaxis + o.Yaxis).ToString());
            }
            finally { Directory.Delete(Path.GetDirectoryName(csTif), true); }
        }

        // Proiezione WGS 84 / UTM 33N in WKT.
        internal const string Utm33N = "PROJCS[\"WGS 84 / UTM zone 33N\",GEOGCS[\"WGS 84\",DATUM[\"WGS_1984\",SPHEROID[\"WGS 84\",6378137,298.257223563]]," +
            "PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",0]," +
            "PARAMETER[\"central_meridian\",15],PARAMETER[\"scale_factor\",0.9996],PARAMETER[\"false_easting\",500000],PARAMETER[\"false_northing\",0]," +
            "UNIT[\"metre\",1],AUTHORITY[\"EPSG\",\"32633\"]]";

        // Doppio clic sul nodo con il file csFile scelto nella finestra dei file, se il lavoro la apre; le finestre che il
        // lavoro apre (messaggi, barra di avanzamento) si chiudono. Restituisce quel che il lavoro scrive sulla riga di comando.
        private static string RunNode(AnpPaletteMainUc cPalette, string csNode, string csFile)
        {
            var cOut = new StringWriter();
            CommandHost.Output = cOut;
            using (new PaletteTabDialogTests.FileChooser(csFile))
                Drive<NoDialog>(() => DoubleClickNode(cPalette, csNode), d => { }, null, false);
            return cOut.ToString();
        }

        [Fact]
        public void Gis_and_InfraPRO_loads_start_their_jobs_which_stop_where_what_they_need_is_missing()
        {
            AnpPaletteMainUc cPalette = Session("");
            string csDsm = Image("dsm.tif", 4, 3, "1", "0", "0", "-1", "500100", "4600200");
            File.WriteAllText(csDsm + ".aux.xml", "<PAMDataset><SRS>" + Utm33N + "</SRS></PAMDataset>");
            string csFolder = Path.GetDirectoryName(csDsm);
            try
            {
                // Da DSM a nuvola di punti: i punti del DSM nel file xyz, poi il LAS da CloudCompare, che qui non c'è
                string csOut = RunNode(cPalette, "Node_From_Dsm_To_PointCloud", csDsm);
                Assert.Equal(12, File.ReadAllLines(Path.Combine(csFolder, "cloud data", "cloud_0.xyz")).Length);
                Assert.Contains("CloudCompare.exe", csOut);
                Messages.Clear();

                // Carica indici ortofoto e Load IR Reflectance: il disegno va salvato prima (qui non si può)
                Assert.Contains(Res("msgSaveDocumentBefore"), RunNode(cPalette, "Node_LoadNDVIReflectance", csDsm));
                Assert.Contains(Res("msgSaveDocumentBefore"), RunNode(cPalette, "Node_InfraPro_LoadIrReflectance", csDsm));

                // Carica DSM: il DSM scelto si colora con la tavolozza, che qui non c'è
                RunNode(cPalette, "Node_InfraPro_LoadDsm", csDsm);
                Assert.Contains("Error creating color file", Messages);

                // Carica immagine georeferenziata: la foto scelta è letta per la sua posizione GPS (Mono ne perde l'EXIF)
                Assert.False(AnpLayerMng.Exist("AN_EXF_PNT"));
                RunNode(cPalette, "Node_LoadGeoPhoto", Image("foto.jpg", 4, 3));
                Assert.True(AnpLayerMng.Exist("AN_EXF_PNT"));
                Assert.True(AnpLayerMng.Exist("AN_EXF_IMG"));
            }
            finally { Directory.Delete(csFolder, true); }
        }

        [Fact]
        public void Import_cxf_opens_the_cadastral_maps_manager_and_draws_the_sheet_chosen()
        {
            AnpPaletteMainUc cPalette = Session("");
            string csDir = Path.Combine(Path.GetTempPath(), "zenritra_cxf_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(csDir);
            string csCxf = Path.Combine(csDir, "H501_A012QU.cxf");
            File.WriteAllLines(csCxf, new[] { "MAPPA", "FOGLIO", "2000",
                "BORDO", "12+", "10", "0", "0", "0", "5", "5", "0", "5", "0", "0", "10", "0", "10", "10", "0", "10", "0", "0",
                "LINEA", "1", "2", "20", "0", "30", "5", "EOF" });
            try
            {
                using (var cChooser = new PaletteTabDialogTests.FileChooser(csCxf))
                {
                    DoubleClickNode(cPalette, "Node_MappingCatasto");
                    Assert.Equal(1, cChooser.Shown);
                }
                Assert.True(Program.g_cMappingMngrDlg.Visible);
                // il fabbricato (bordo con "+") chiuso sul suo layer e la linea
                Polyline cBuilding = Assert.Single(ModelSpace<Polyline>(), p => p.Layer == "FABBRICATO");
                Assert.True(cBuilding.Closed);
                Assert.Equal(new[] { new Point2d(0, 0), new Point2d(10, 0), new Point2d(10, 10), new Point2d(0, 10) },
                             Enumerable.Range(0, cBuilding.NumberOfVertices).Select(cBuilding.GetPoint2dAt).Take(4));
                Line cLine = Assert.Single(ModelSpace<Line>());
                Assert.Equal(new Point3d(20, 0, 0), cLine.StartPoint);
                Assert.Equal(new Point3d(30, 5, 0), cLine.EndPoint);
            }
            finally
            {
                Program.g_cMappingMngrDlg?.Hide();
                Directory.Delete(csDir, true);
            }
        }
    }
}
