using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using ZenriTra.Class.InfraPro;
using ZenriTra.Dialogs.InfraPro;
using Xunit;
using static ZenriTra.Tests.LidarAndSettingsDialogTests;

namespace ZenriTra.Tests
{
    // Le finestre degli asset InfraPRO (barra strumenti e sfoglia foto) e la superficie da nuvola, aperte dal loro
    // lavoro e guidate come le guiderebbe l'utente; il test guarda che il lavoro arrivi al suo risultato.
    [Collection("AcadHost")]
    public class InfraAssetDialogTests
    {
        // Sessione nuova con la palette caricata.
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

        // Doppio clic sul nodo dell'albero della palette con quel nome.
        private static void OpenNode(AnpPaletteMainUc cPalette, string csNode)
        {
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            cTree.SelectedNode = cTree.Nodes.Find(csNode, true).Single();
            typeof(Control).GetMethod("OnDoubleClick", Any).Invoke(cTree, new object[] { EventArgs.Empty });
        }

        // Cartella di immagini termiche (jpg senza posizione GPS).
        private static string Images(params string[] aNames)
        {
            string csFolder = Path.Combine(Path.GetTempPath(), "zenritra_asset_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(csFolder);
            foreach (string csName in aNames)
                using (var cBmp = new System.Drawing.Bitmap(16, 12))
                    cBmp.Save(Path.Combine(csFolder, csName), ImageFormat.Jpeg);
            return csFolder;
        }

        // Punto di una foto sul layer dei punti, legato alla sua immagine come lo lega l'importazione.
        private static void PhotoPoint(string csImage, double x, double y)
        {
            AnpLayerMng.Create(InfraProAssetMngr.PointLayer, out ObjectId _);
            ObjectId cId = Add(new DBPoint(new Point3d(x, y, 0)) { Layer = InfraProAssetMngr.PointLayer });
            AnpTransactionMng.StartTransaction();
            Program.AnpDocument.Database.SetXDataTransaction(cId, "INFRAPRO_ASSET", "POINT_IMAGE", csImage);
            AnpTransactionMng.StopTransaction();
        }

        // Le temperature di una foto (.tiff accanto al .jpg): TIFF a una banda float di 2 x 2 pixel, non compresso.
        private static void Temperatures(string csImage, params float[] aValues)
        {
            var cTags = new (ushort tag, ushort type, uint value)[]
            {
                (256, 3, 2), (257, 3, 2), (258, 3, 32), (259, 3, 1), (262, 3, 1), (273, 4, 8), (277, 3, 1),
                (278, 3, 2), (279, 4, 16), (339, 3, 3),
            };
            using (var w = new BinaryWriter(File.Create(Path.ChangeExtension(csImage, "tiff"))))
            {
                w.Write((byte)'I'); w.Write((byte)'I'); w.Write((ushort)42); w.Write((uint)(8 + 16));
                foreach (float f in aValues) w.Write(f);
                w.Write((ushort)cTags.Length);
                foreach (var t in cTags)
                {
                    w.Write(t.tag); w.Write(t.type); w.Write((uint)1);
                    if (t.type == 3) { w.Write((ushort)t.value); w.Write((ushort)0); } else w.Write(t.value);
                }
                w.Write((uint)0);
            }
        }

        [Fact]
        public void InfraAssetTools_imports_the_folder_of_thermal_images_into_the_drawing()
        {
            AnpPaletteMainUc cPalette = Palette();
            string csFolder = Images("DJI_0001.jpg", "DJI_0002.jpg");
            try
            {
                OpenNode(cPalette, "Node_InfraPro_Asset");
                CAnpInfraProAssetDesignTools cTools = Program.g_cIPAssetDesignToolsDlg;
                Assert.True(cTools.Visible);

                Field<TextBox>(cTools, "m_txtFolder").Text = csFolder;
                Field<Button>(cTools, "m_btnImport").PerformClick();

                // le immagini senza posizione GPS non fanno punti (sotto Mono l'immagine ricodificata perde i suoi EXIF);
                // la cartella resta nel disegno per gli altri strumenti e il layer dei punti c'è
                Assert.True(cTools.Visible);
                string csStored = "";
                Assert.True(AnpPromptMng.ReadFromDbDictionary("INFRAPRO_ASSET_IMPORTED_FOLDER", ref csStored));
                Assert.Equal(csFolder, csStored);
                Assert.True(AnpLayerMng.GetLayerFromName(InfraProAssetMngr.PointLayer, out AnpLayer cLayer) && cLayer != null);
            }
            finally
            {
                Program.g_cIPAssetDesignToolsDlg?.Hide();
                Directory.Delete(csFolder, true);
            }
        }

        [Fact]
        public void InfraAssetAllPhotos_browses_every_image_of_the_imported_folder()
        {
            AnpPaletteMainUc cPalette = Palette();
            string csFolder = Images("DJI_0001.jpg", "DJI_0002.jpg", "DJI_0003.jpg");
            // la cartella che l'importazione ha memorizzato nel disegno
            AnpTransactionMng.StartTransaction();
            AnpPromptMng.WriteToDbDictionaryTransaction("INFRAPRO_ASSET_IMPORTED_FOLDER", csFolder);
            AnpTransactionMng.StopTransaction();
            Messages.Clear();
            string[] aListed = null;
            string csShown = null;
            bool bPicture = false;
            try
            {
                OpenNode(cPalette, "Node_InfraPro_Asset");
                CAnpInfraProAssetDesignTools cTools = Program.g_cIPAssetDesignToolsDlg;
                Drive<MainWindow>(() => Field<Button>(cTools, "m_btnAllPhotos").PerformClick(), d =>
                {
                    ListBox cList = Field<ListBox>(d, "m_lstImages");
                    aListed = cList.Items.Cast<string>().OrderBy(c => c).ToArray();
                    cList.SelectedItem = "DJI_0002.jpg";
                    csShown = Field<Label>(d, "m_lblPath").Text;
                    bPicture = Field<PictureBox>(d, "m_picImage").Image != null;
                }, "m_btnCancel");

                Assert.Equal(new[] { "DJI_0001.jpg", "DJI_0002.jpg", "DJI_0003.jpg" }, aListed);
                Assert.Equal(Path.Combine(csFolder, "DJI_0002.jpg"), csShown);
                Assert.True(bPicture);
                Assert.Empty(Messages);
                Assert.True(cTools.Visible);
            }
            finally
            {
                Program.g_cIPAssetDesignToolsDlg?.Hide();
                Directory.Delete(csFolder, true);
            }
        }

        [Fact]
        public void InfraAssetZonePhotos_browses_the_images_of_the_points_inside_the_zone_drawn_with_the_tools()
        {
            AnpPaletteMainUc cPalette = Palette();
            string csFolder = Images("DJI_0001.jpg", "DJI_0002.jpg");
            // i punti delle foto come li disegna l'importazione: uno dentro la zona, uno fuori
            PhotoPoint(Path.Combine(csFolder, "DJI_0001.jpg"), 5, 5);
            PhotoPoint(Path.Combine(csFolder, "DJI_0002.jpg"), 25, 5);
            Messages.Clear();
            string[] aListed = null;
            try
            {
                OpenNode(cPalette, "Node_InfraPro_Asset");
                CAnpInfraProAssetDesignTools cTools = Program.g_cIPAssetDesignToolsDlg;
                // la zona: inizio, fine e larghezza del rettangolo (un quadrato di lato 10)
                CommandHost.Input = new StringReader("0,0,0\n10,0,0\n10,10,0\n");
                Field<Button>(cTools, "m_btnZone").PerformClick();

                Drive<MainWindow>(() => Field<Button>(cTools, "m_btnZonePhotos").PerformClick(),
                    d => aListed = Field<ListBox>(d, "m_lstImages").Items.Cast<string>().ToArray(), "m_btnCancel");
                Assert.Equal(new[] { "DJI_0001.jpg" }, aListed);
                Assert.Empty(Messages);
            }
            finally
            {
                Program.g_cIPAssetDesignToolsDlg?.Hide();
                Directory.Delete(csFolder, true);
            }
        }

        [Fact]
        public void InfraAssetProcessZone_marks_the_hottest_photo_of_the_zone_that_the_hot_spot_photos_then_show()
        {
            AnpPaletteMainUc cPalette = Palette();
            string csFolder = Images("DJI_0001.jpg", "DJI_0002.jpg");
            PhotoPoint(Path.Combine(csFolder, "DJI_0001.jpg"), 3, 3);
            PhotoPoint(Path.Combine(csFolder, "DJI_0002.jpg"), 7, 7);
            Temperatures(Path.Combine(csFolder, "DJI_0001.jpg"), 20, 30, 40, 45);
            Temperatures(Path.Combine(csFolder, "DJI_0002.jpg"), 25, 26, 27, 30);
            Messages.Clear();
            string[] aListed = null;
            try
            {
                OpenNode(cPalette, "Node_InfraPro_Asset");
                CAnpInfraProAssetDesignTools cTools = Program.g_cIPAssetDesignToolsDlg;
                CommandHost.Input = new StringReader("0,0,0\n10,0,0\n10,10,0\n");
                Field<Button>(cTools, "m_btnZone").PerformClick();
                Field<Button>(cTools, "m_btnProcessZone").PerformClick();
                Assert.Empty(Messages);

                // il cerchio del punto più caldo, le temperature massima e minima della zona
                Database db = CommandHost.ActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                    var aEnts = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Entity>().ToList();
                    Circle cCircle = Assert.Single(aEnts.OfType<Circle>());
                    Assert.Equal(new Point3d(3, 3, 0), cCircle.Center);
                    string[] aTexts = aEnts.OfType<DBText>().Select(t => t.TextString).ToArray();
                    Assert.Contains("Max T: 45°C", aTexts);
                    Assert.Contains("Min T: 20°C", aTexts);
                    tr.Commit();
                }

                Drive<MainWindow>(() => Field<Button>(cTools, "m_btnPhotos").PerformClick(),
                    d => aListed = Field<ListBox>(d, "m_lstImages").Items.Cast<string>().ToArray(), "m_btnCancel");
                Assert.Equal(new[] { "DJI_0001.jpg" }, aListed);
            }
            finally
            {
                Program.g_cIPAssetDesignToolsDlg?.Hide();
                Directory.Delete(csFolder, true);
            }
        }

        [Fact]
        public void InfraPro_folder_list_is_emptied_when_the_next_source_chosen_has_no_subfolders()
        {
            // una cartella con due voli (sottocartelle), poi una con le sole immagini
            string csFlights = Images();
            Directory.CreateDirectory(Path.Combine(csFlights, "volo1"));
            Directory.CreateDirectory(Path.Combine(csFlights, "volo2"));
            string csFlat = Images("DJI_0001.jpg");
            var cDlg = new Dialogs.CAnpInfraProDlg();
            cDlg.Show();
            try
            {
                // la cartella scelta nella dialog delle cartelle, poi OK
                Action<string> fnSource = csFolder => Drive<Form>(() => Call(cDlg, "m_btnSelectSource_Click", null, EventArgs.Empty), f =>
                {
                    var cBrowser = Field<FolderBrowserDialog>(f, "owner");
                    typeof(FolderBrowserDialog).GetField("selectedPath", Any).SetValue(cBrowser, csFolder);
                    Field<Button>(cBrowser, "okButton").PerformClick();
                }, null);
                DataGridView cGrid = Field<DataGridView>(cDlg, "m_ListFolder");
                fnSource(csFlights);
                Assert.Equal(new[] { "volo1", "volo2" }, cGrid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).OrderBy(c => c).ToArray());

                Messages.Clear();
                fnSource(csFlat);
                Assert.Equal(new[] { "There are no subfolders to process." }, Messages);
                // nessuna riga resta dei voli di prima: sposta su/giù o elimina non hanno cartelle da toccare
                Assert.Equal(0, cGrid.Rows.Count);
            }
            finally
            {
                cDlg.Close();
                Directory.Delete(csFlights, true);
                Directory.Delete(csFlat, true);
            }
        }

        [Fact]
        public void CreaSurfFromCloud_draws_the_grid_points_projected_on_the_cloud_in_the_chosen_area_and_triangulates_them()
        {
            AnpPaletteMainUc cPalette = Palette();
            // la nuvola (file .xyz a tabulazioni): griglia di passo 1 su z = 10 x + y, attorno all'area scelta
            string csCloud = Path.Combine(Path.GetTempPath(), "zenritra_piano_" + Guid.NewGuid().ToString("N") + ".xyz");
            File.WriteAllLines(csCloud, Enumerable.Range(-2, 15).SelectMany(x => Enumerable.Range(-12, 25)
                .Select(y => x + "\t" + y + "\t" + (10 * x + y))));
            Add(new PointCloudEx { ActiveFileName = csCloud });
            // l'area: inizio, fine e larghezza (un quadrato di lato 10)
            CommandHost.Input = new StringReader("0,0,0\n10,0,0\n10,10,0\n");
            try
            {
                // i punti triangolati: il modello dei punti e la dialog della superficie su di esso
                Nested.Add(typeof(AnpSurfacePlaneOnCloud));
                Nested.Add(typeof(AnpSurfaceDlg));
                string csSurface = null;
                Drive<AnpSurfaceDlg>(() => Drive<AnpSurfacePlaneOnCloud>(() => Field<ToolStripMenuItem>(cPalette, "m_mnuCreaSpFromCloud").PerformClick(), d =>
                {
                    d.m_cDistMin.Value = 1;
                    d.m_NumSampleX.Value = 2;
                    d.m_NumSampleY.Value = 2;
                    Assert.True(d.m_ckTriangulate.Checked);
                }), d =>
                {
                    csSurface = Field<TextBox>(d, "m_txtName").Text;
                    ((Button)d.Controls.Find("m_btnOk", true).First()).PerformClick();
                }, null);
                Assert.Equal("Surface Cloud Plan", csSurface);

                // i nodi della griglia di passo 2 (6 x 6) con la quota del punto della nuvola più vicino
                Assert.Equal("", typeof(AnpPaletteMainUc).GetProperty("GetError", Any).GetValue(cPalette));
                Database db = CommandHost.ActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                    var aPoints = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<DBPoint>()
                        .Where(p => p.Layer == "ANP_CLOUD_PLAN_POINTS").ToList();
                    Assert.Equal(36, aPoints.Count);
                    Assert.All(aPoints, p => Assert.Equal(10 * Math.Round(p.Position.X) + Math.Round(p.Position.Y), p.Position.Z, 6));
                    // la superficie sui punti: i 50 triangoli della griglia 6 x 6
                    Assert.Equal(50, ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Face>().Count());
                    tr.Commit();
                }
            }
            finally { Nested.Clear(); File.Delete(csCloud); }
        }
    }
}
