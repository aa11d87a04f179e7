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
    // Lavori che passano per AnpPromptMng (finestre strumenti dei solidi e di Agro/InfraPRO), avviati come li avvia
    // l'utente: voce o nodo della palette, pulsante della finestra, punti e selezioni scritti sulla riga di comando.
    [Collection("AcadHost")]
    public class PromptFaultTests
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
            Messages.Clear();
            return Program.MainPalette;
        }

        // Pulsante di una finestra, anche se non in vista (PerformClick lo ignorerebbe).
        private static void Click(Control cOwner, string csName) =>
            typeof(Button).GetMethod("OnClick", Any).Invoke(Field<Button>(cOwner, csName), new object[] { EventArgs.Empty });

        // Doppio clic su un nodo del tree della palette.
        private static void DoubleClickNode(AnpPaletteMainUc cPalette, string csNode)
        {
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            cTree.SelectedNode = cTree.Nodes.Find(csNode, true).Single();
            typeof(Control).GetMethod("OnDoubleClick", Any).Invoke(cTree, new object[] { EventArgs.Empty });
        }

        // Nessuna dialog da guidare: le finestre che il lavoro apre (messaggi) si chiudono.
        private sealed class NoDialog : Form { }

        private static void Run(Action fnJob) => Drive<NoDialog>(fnJob, d => { }, null, false);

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

        [Fact]
        public void SolidTools_fillet_uses_the_radius_set_in_the_window()
        {
            AnpPaletteMainUc cPalette = Session("");
            ObjectId a = Add(new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)));
            ObjectId b = Add(new Line(new Point3d(12, 2, 0), new Point3d(12, 10, 0)));
            Field<ToolStripMenuItem>(cPalette, "m_mnuSolidTools").PerformClick();
            var cTools = Application.OpenForms.OfType<Dialogs.Solid.AnpSolidToolsDlg>().Single();
            try
            {
                // raggio 0.5 nel pannello delle opzioni, poi Raccorda sulle due linee scelte
                Field<NumericUpDown>(cTools, "m_numSweepCircle").Value = 0.5m;
                Click(cTools, "m_cPnlBtnOK");
                CommandHost.Input = new StringReader(a.Handle + " " + b.Handle + "\n");
                Run(() => Click(cTools, "btnFillet"));

                Assert.Equal(0.5, CommandHost.ActiveDocument.Database.Filletrad);
            }
            finally { cTools.Hide(); }
        }

        [Fact]
        public void InfraProTools_measure_loads_the_missing_temperature_map_and_writes_the_temperature_picked()
        {
            AnpPaletteMainUc cPalette = Session("");
            // disegno salvato, nessuna mappa di temperatura ancora scelta
            CommandHost.ActiveDocument.Database.Filename = CommandHost.ActiveDocument.Name;
            AnpPromptMng.SetIRReflectanceMap(string.Empty);
            var csPalette = (string)Setting("g_cInfraProColorPalette");
            var csCam = (string)Setting("g_csDJI_CAM");
            Setting("g_cInfraProColorPalette", "Grayscale");
            Setting("g_csDJI_CAM", "");
            string csDir = Path.Combine(Path.GetTempPath(), "zenritra_prompt_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(csDir);
            // la mappa: 8 x 4 pixel a 42 gradi, in UTM 33N
            string csMap = Path.Combine(csDir, "termica.tif");
            using (var cBmp = new System.Drawing.Bitmap(8, 4))
            {
                for (int x = 0; x < 8; x++)
                    for (int y = 0; y < 4; y++)
                        cBmp.SetPixel(x, y, System.Drawing.Color.FromArgb(42, 0, 0));
                cBmp.Save(csMap, System.Drawing.Imaging.ImageFormat.Tiff);
            }
            File.WriteAllText(csMap + ".aux.xml", "<PAMDataset><SRS>" + PaletteLeafJobTests.Utm33N + "</SRS></PAMDataset>");
            // la foto termica nel disegno, 8 x 4 unità dall'origine, con la sua posizione ma senza mappa
            string csPhoto = Path.Combine(csDir, "foto.png");
            using (var cBmp = new System.Drawing.Bitmap(8, 4)) cBmp.Save(csPhoto, System.Drawing.Imaging.ImageFormat.Png);
            Program.AnpDocument.ActiveAcadDatabase.ModelSpace.AddRaster(csPhoto, new double[] { 0, 0, 0 }, 8, 0);
            RasterImage cPhotoImage = Assert.Single(ModelSpace<RasterImage>());
            // la sua misura nel disegno, che AutoCAD dà all'immagine (AddRaster della sostituta non la scrive)
            cPhotoImage.Width = 8;
            cPhotoImage.Height = 4;
            ObjectId cPhoto = cPhotoImage.ObjectId;
            foreach (var (csKey, dValue) in new[] { ("POSITION_X", 0.0), ("POSITION_Y", 0.0), ("POSITION_Z", 0.0), ("WIDTH", 8.0),
                                                    ("HEIGHT", 4.0), ("IM_WIDTH", 8.0), ("IM_HEIGHT", 4.0) })
                Program.AnpDocument.Database.SetXData(cPhoto, "INFRAPRO", "REFLECTANCE_IMAGE_" + csKey, dValue.ToString());
            DoubleClickNode(cPalette, "Node_InfraPro_Tools");
            Form cTools = Application.OpenForms.OfType<Dialogs.InfraPro.CAnpInfraProToolsDlg>().Single();
            try
            {
                // Misura: il punto 2,1 sulla foto; la mappa che manca si sceglie nella finestra dei file
                CommandHost.Input = new StringReader("2,1\n");
                using (var cChooser = new PaletteTabDialogTests.FileChooser(csMap))
                {
                    Run(() => Click(cTools, "m_btnMeasure"));
                    Assert.Equal(1, cChooser.Shown);
                }

                // la temperatura letta nella mappa, scritta nel punto
                DBText cText = Assert.Single(ModelSpace<DBText>(), t => t.Layer == "ANP_IR_TEMP_MEASURE");
                Assert.Equal("42.0", cText.TextString);
                Assert.Equal(new Point3d(2, 1, 0), cText.Position);
            }
            finally
            {
                cTools.Hide();
                Setting("g_cInfraProColorPalette", csPalette);
                Setting("g_csDJI_CAM", csCam);
                Directory.Delete(csDir, true);
            }
        }

        [Fact]
        public void AutoShelf_classify_raises_the_polygon_to_the_most_frequent_height_of_the_cloud_points_inside()
        {
            AnpPaletteMainUc cPalette = Session("");
            var dMinZ = (decimal)Setting("g_CutMinZ");
            var dMaxZ = (decimal)Setting("g_CutMaxZ");
            string csDir = Path.Combine(Path.GetTempPath(), "zenritra_prompt_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(csDir);
            // la nuvola già ridotta (.rid) della nuvola scelta: nel quadrato 5 punti a 1, 3 a 1.1 e uno a 3; fuori uno a 2
            string csCloud = Path.Combine(csDir, "scaffale.las");
            File.WriteAllLines(Path.Combine(csDir, "scaffale.rid"), new[] {
                "1 1 1.0", "2 1 1.0", "3 1 1.0", "1 2 1.0", "2 2 1.0", "3 2 1.1", "1 3 1.1", "2 3 1.1", "3 3 3.0", "9 9 2.0" });
            AnpPromptMng.WriteToDbDictionary("CUR-CLOUD-MT", csCloud);
            DoubleClickNode(cPalette, "Node_DT_SCHELF");
            Form cShelf = Application.OpenForms.OfType<Dialogs.MelbelixPlus.AnpMtpThrowSolidDlg>().Single();
            try
            {
                // quote di taglio 0.5 - 10 nella finestra dei parametri
                Drive<Dialogs.Matterport.AnMtClassifyParamDlg>(() => Call(cShelf, "linkProp_LinkClicked", null, null), d =>
                {
                    Field<NumericUpDown>(d, "CtrlMinZ").Value = 0.5m;
                    Field<NumericUpDown>(d, "CtrlMaxZ").Value = 10m;
                }, "button1");
                // il poligono dello scaffale, 4 x 4, nel modello dei poligoni; poi Classifica
                var cPoly = new Polyline { Closed = true, Layer = "ANP_POLYGON" };
                foreach (var p in new[] { new Point2d(0, 0), new Point2d(4, 0), new Point2d(4, 4), new Point2d(0, 4) })
                    cPoly.AddVertexAt(cPoly.NumberOfVertices, p, 0, 0, 0);
                Add(cPoly);
                Run(() => Click(cShelf, "Classify"));

                // alto quanto la quota più frequente tra i punti vicini alla media (1), non quella vicina alla massima (3)
                Assert.Equal(new[] { "S:16.0 H:1.0" },
                             ModelSpace<DBText>().Where(t => t.Layer == "ANP_SOLID" && t.TextString.StartsWith("S:")).Select(t => t.TextString));
            }
            finally
            {
                cShelf.Hide();
                Setting("g_CutMinZ", dMinZ);
                Setting("g_CutMaxZ", dMaxZ);
                Directory.Delete(csDir, true);
            }
        }

        [Fact]
        public void GetObjectIdByHandle_finds_nothing_for_the_handle_of_an_erased_label()
        {
            Session("");
            // l'etichetta di un punto, la cui maniglia il plug-in scrive nei dati del punto come numero decimale
            ObjectId cLabel = Add(new DBText { TextString = "P1" });
            string csStored = cLabel.Handle.Value.ToString();
            // il disegno cresce fino all'oggetto la cui maniglia esadecimale si scrive con le stesse cifre
            ObjectId cOther;
            do cOther = Add(new Line(Point3d.Origin, new Point3d(1, 0, 0)));
            while (cOther.Handle.Value < Convert.ToInt64(csStored, 16));
            // l'utente cancella l'etichetta
            using (Transaction tr = CommandHost.ActiveDocument.Database.TransactionManager.StartTransaction())
            {
                tr.GetObject(cLabel, OpenMode.ForWrite).Erase();
                tr.Commit();
            }

            Assert.False(AnpPromptMng.GetObjectIdByHandle(csStored, out ObjectId cId), "found " + cId.Handle);
        }
    }
}
