using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace ZenriTra.Tests
{
    // Comandi di punti, modelli, superfici, volumi, tracciati, profili e sezioni digitati nell'host sostitutivo;
    // le dialog modali che aprono sono compilate da un timer come farebbe l'utente.
    [Collection("AcadHost")]
    public class ModelCommandTests
    {
        // Dialog aperte durante un comando: la prima azione il cui tipo corrisponde la compila e la chiude;
        // le altre finestre (messaggi) sono annotate e chiuse.
        private sealed class Modal
        {
            private readonly List<KeyValuePair<Type, Action<Form>>> m_cActions = new List<KeyValuePair<Type, Action<Form>>>();
            public readonly List<Form> Shown = new List<Form>();
            public readonly List<Exception> Errors = new List<Exception>();
            public readonly List<string> Messages = new List<string>();
            private readonly HashSet<Form> m_cBusy = new HashSet<Form>();

            public Modal On<T>(Action<T> fnAct) where T : Form
            {
                m_cActions.Add(new KeyValuePair<Type, Action<Form>>(typeof(T), f => fnAct((T)f)));
                return this;
            }

            public void Run(Action fnCommand)
            {
                Form[] cBefore = Application.OpenForms.Cast<Form>().ToArray();
                System.Threading.ThreadExceptionEventHandler fnError = (s, e) => Errors.Add(e.Exception);
                Application.ThreadException += fnError;
                var cTries = new Dictionary<Form, int>();
                try
                {
                    using (var cTimer = new Timer { Interval = 50 })
                    {
                        cTimer.Tick += (s, e) =>
                        {
                            foreach (Form cForm in Application.OpenForms.Cast<Form>().Except(cBefore).ToArray())
                            {
                                if (!cForm.Visible) continue;
                                if (m_cBusy.Contains(cForm)) continue;
                                cTries[cForm] = cTries.TryGetValue(cForm, out int n) ? n + 1 : 1;
                                if (n > 5) { cForm.Hide(); continue; }
                                if (n > 0) { cForm.Close(); continue; }
                                Shown.Add(cForm);
                                var cText = cForm.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                                if (cText != null) Messages.Add((string)cText.GetValue(cForm));
                                int i = m_cActions.FindIndex(a => a.Key.IsInstanceOfType(cForm));
                                if (i < 0) { cForm.Close(); continue; }
                                Action<Form> fnAct = m_cActions[i].Value;
                                m_cActions.RemoveAt(i);
                                // fuori dal tick, così i messaggi che la dialog apre sono chiusi dai tick seguenti
                                m_cBusy.Add(cForm);
                                cForm.BeginInvoke(new Action(() =>
                                {
                                    try { fnAct(cForm); } catch (Exception ex) { Errors.Add(ex); cForm.Close(); }
                                    finally { m_cBusy.Remove(cForm); }
                                }));
                            }
                        };
                        cTimer.Start();
                        fnCommand();
                        cTimer.Stop();
                    }
                }
                finally { Application.ThreadException -= fnError; }
            }
        }

        private static T Ctl<T>(Control cParent, string csName) where T : Control
        {
            return (T)cParent.Controls.Find(csName, true).First();
        }

        private static void Click(Control cParent, string csName)
        {
            Ctl<Button>(cParent, csName).PerformClick();
        }

        // La finestra "Salva con nome" (SaveFileDialog) di Mono: nome del file e pulsante Save.
        private static void SaveAs(Form cDlg, string csFile)
        {
            var cAll = new List<Control>();
            Action<Control> fnWalk = null;
            fnWalk = c => { foreach (Control k in c.Controls) { cAll.Add(k); fnWalk(k); } };
            fnWalk(cDlg);
            cAll.Where(c => c.GetType() == typeof(ComboBox)).ElementAt(1).Text = csFile;
            cAll.OfType<Button>().First(b => b.Text == "Save").PerformClick();
        }

        private static StringWriter Start(Action<Database> fnDraw = null)
        {
            var cOutput = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Output = cOutput;
            CommandHost.Reset();
            fnDraw?.Invoke(CommandHost.ActiveDocument.Database);
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            // il documento e la palette, come ogni comando del plug-in; alla seconda volta la palette già fatta
            // riempie il suo tree (modelli, profili...), come la trova chi la usa
            Assert.True(CommandHost.Execute("PROJECT"));
            Assert.True(CommandHost.Execute("PROJECT"));
            return cOutput;
        }

        private static void Add(Database db, string csLayer, params Entity[] cEntities)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                if (!lt.Has(csLayer))
                {
                    var ltr = new LayerTableRecord { Name = csLayer };
                    lt.Add(ltr);
                    tr.AddNewlyCreatedDBObject(ltr, true);
                }
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                foreach (Entity cEnt in cEntities)
                {
                    cEnt.Layer = csLayer;
                    ms.AppendEntity(cEnt);
                    tr.AddNewlyCreatedDBObject(cEnt, true);
                }
                tr.Commit();
            }
        }

        // Terreno di 4 facce 3D su un quadrato 10x10, quota z = x / 2 (piano inclinato).
        private static void DrawTerrain(Database db, string csLayer)
        {
            Func<double, double, Point3d> P = (x, y) => new Point3d(x, y, x / 2);
            Add(db, csLayer,
                new Face(P(0, 0), P(5, 0), P(5, 10), true, true, true, true),
                new Face(P(0, 0), P(5, 10), P(0, 10), true, true, true, true),
                new Face(P(5, 0), P(10, 0), P(10, 10), true, true, true, true),
                new Face(P(5, 0), P(10, 10), P(5, 10), true, true, true, true));
        }

        // Area in pianta delle facce 3D per layer (solo le facce i cui vertici soddisfano fnVertex, se dato).
        private static Dictionary<string, double> FaceAreas(Func<Point3d, bool> fnVertex = null)
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Face>()
                    .Where(f => fnVertex == null || Enumerable.Range(0, 3).All(i => fnVertex(f.GetVertexAt((short)i))))
                    .GroupBy(f => f.Layer)
                    .ToDictionary(g => g.Key, g => g.Sum(f => Math.Abs((f.GetVertexAt(1) - f.GetVertexAt(0)).CrossProduct(f.GetVertexAt(2) - f.GetVertexAt(0)).Z) / 2));
        }

        private static List<AnpModel> Models()
        {
            Program.AnpDocument.Database.LoadModelsFromDb(out List<AnpModel> cModels);
            return cModels;
        }

        [Fact]
        public void Anpmodel_creates_the_model_with_the_layers_checked_in_its_dialog()
        {
            Start(db => { DrawTerrain(db, "TERRENO"); Add(db, "ALTRO", new Line(Point3d.Origin, new Point3d(1, 1, 0))); });
            var cModal = new Modal().On<AnpModelDlg>(dlg =>
            {
                foreach (ListViewItem item in Ctl<ListView>(dlg, "m_cLVLayers").Items)
                    item.Checked = item.Text == "TERRENO";
                Click(dlg, "m_btnOk");
            });
            cModal.Run(() => Assert.True(CommandHost.Execute("ANPMODEL")));

            Assert.Empty(cModal.Errors);
            AnpModel cModel = Assert.Single(Models());
            Assert.Equal(new[] { "TERRENO" }, cModel.Layers.Select(l => l.Name));
        }

        [Fact]
        public void Anploadmodels_lists_the_drawing_models_under_the_models_node()
        {
            Start(db => DrawTerrain(db, "TERRENO"));
            Assert.True(AnpModelMng.CreateModel("Rilievo", "TERRENO"));

            Assert.True(CommandHost.Execute("ANPLOADMODELS"));

            var cTree = Ctl<TreeView>(Program.MainPalette, "m_TreeViewMenu");
            TreeNode cNode = Assert.Single(cTree.Nodes[0].Nodes["Node_Models"].Nodes.Cast<TreeNode>());
            Assert.Equal("Rilievo", cNode.Text);
            Assert.Contains("TERRENO", cNode.ToolTipText);
        }

        [Fact]
        public void Anexpobj_writes_the_model_faces_chosen_in_its_dialog_to_an_obj_file()
        {
            string csFile = Path.Combine(Path.GetTempPath(), "zenritra_modello.obj");
            File.Delete(csFile);
            try
            {
                Start(db => DrawTerrain(db, "TERRENO"));
                Assert.True(AnpModelMng.CreateModel("Rilievo", "TERRENO"));
                var cModal = new Modal()
                    .On<AnOneRenderExportDlg>(dlg => Click(dlg, "m_btnOk"))
                    .On<Form>(dlg => SaveAs(dlg, csFile));
                cModal.Run(() => Assert.True(CommandHost.Execute("ANEXPOBJ")));

                Assert.Empty(cModal.Errors);
                string[] cRows = File.ReadAllLines(csFile);
                Assert.Equal(12, cRows.Count(r => r.StartsWith("v ")));
                Assert.Equal(4, cRows.Count(r => r.StartsWith("f ")));
            }
            finally
            {
                File.Delete(csFile);
            }
        }

        [Fact]
        public void Anpvolumi_asks_to_save_the_drawing_before_computing_volumes()
        {
            Start(db => DrawTerrain(db, "TERRENO"));
            Assert.True(AnpModelMng.CreateModel("Stato di fatto", "TERRENO"));
            Assert.True(AnpModelMng.CreateModel("Progetto", "TERRENO"));
            var cModal = new Modal();
            cModal.Run(() => Assert.True(CommandHost.Execute("ANPVOLUMI")));

            Assert.Empty(cModal.Errors);
            Assert.Equal(new[] { "Prima di procedere al calcolo dei volumi, salva il file." }, cModal.Messages);
            Assert.DoesNotContain(cModal.Shown, f => f is AnpSpPrintModelsVolDlg);
        }

        [Fact]
        public void Asection_first_makes_the_missing_model_then_opens_the_section_dialog()
        {
            StringWriter cLog = Start(db => DrawTerrain(db, "TERRENO"));
            var cModal = new Modal().On<AnpModelDlg>(dlg =>
            {
                foreach (ListViewItem item in Ctl<ListView>(dlg, "m_cLVLayers").Items)
                    item.Checked = item.Text == "TERRENO";
                Click(dlg, "m_btnOk");
            });
            cModal.Run(() => Assert.True(CommandHost.Execute("ASECTION")));

            Assert.Empty(cModal.Errors);
            Assert.Equal(new[] { "TERRENO" }, Assert.Single(Models()).Layers.Select(l => l.Name));
            Assert.True(cModal.Shown.Any(f => f is AnpSectionSingleDraw), cLog.ToString());
        }

        [Fact]
        public void Anppoints_imports_the_points_file_listed_in_its_dialog_into_a_group()
        {
            string csFile = Path.Combine(Path.GetTempPath(), "zenritra_punti.txt");
            File.WriteAllText(csFile, "10 20 1.5\n11 21 2.5\n12 22 3.5\n");
            try
            {
                StringWriter cLog = Start();
                var cModal = new Modal().On<AnpPointsImportDlg>(dlg =>
                {
                    // la riga che "Aggiungi file" elenca: nome, formato, separatore, punti
                    ListViewItem cItem = Ctl<ListView>(dlg, "m_lvFiles").Items.Add(Path.GetFileName(csFile));
                    cItem.Tag = csFile;
                    cItem.Checked = true;
                    cItem.SubItems.Add("ENZ");
                    cItem.SubItems.Add(" ");
                    cItem.SubItems.Add("3");
                    // senza testi: le quote vanno su "_QUOTE", ma l'importazione crea "_ALT" (vedi il resoconto)
                    Ctl<CheckBox>(dlg, "m_ckTestiQuote").Checked = false;
                    Ctl<CheckBox>(dlg, "m_ckTestiNomi").Checked = false;
                    Click(dlg, "m_btnOk");
                });
                cModal.Run(() => Assert.True(CommandHost.Execute("ANPPOINTS")));

                Assert.Empty(cModal.Errors);
                var cPoints = new List<DBPoint>();
                Database db = CommandHost.ActiveDocument.Database;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                    foreach (ObjectId id in (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead))
                        if (tr.GetObject(id, OpenMode.ForRead) is DBPoint p) cPoints.Add(p);
                // i punti nel gruppo del disegno dato al gruppo di punti
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var cGroups = (DBDictionary)tr.GetObject(db.GroupDictionaryId, OpenMode.ForRead);
                    Group cGroup = Assert.Single(cGroups.Cast<DBDictionaryEntry>().Select(e => tr.GetObject(e.Value, OpenMode.ForRead)).OfType<Group>());
                    Assert.Equal(cPoints.Select(p => p.ObjectId).OrderBy(id => id.Handle.Value), cGroup.GetAllEntityIds().OrderBy(id => id.Handle.Value));
                }
                Assert.Equal(new[] { new Point3d(10, 20, 1.5), new Point3d(11, 21, 2.5), new Point3d(12, 22, 3.5) }, cPoints.Select(p => p.Position));
            }
            finally
            {
                File.Delete(csFile);
            }
        }

        [Fact]
        public void Anpsurface_triangulates_the_chosen_model()
        {
            // punti quotati del rilievo, vertici di un piano inclinato
            StringWriter cLog = Start(db => Add(db, "PUNTI", new DBPoint(new Point3d(0, 0, 0)), new DBPoint(new Point3d(10, 0, 5)),
                                                 new DBPoint(new Point3d(10, 10, 5)), new DBPoint(new Point3d(0, 10, 0)), new DBPoint(new Point3d(5, 5, 2.5))));
            Assert.True(AnpModelMng.CreateModel("Rilievo", "PUNTI"));
            var cModal = new Modal().On<AnpSurfaceDlg>(dlg =>
            {
                Ctl<ComboBox>(dlg, "m_cmbModelli").SelectedIndex = 0;
                Click(dlg, "m_btnOk");
            });
            cModal.Run(() => Assert.True(CommandHost.Execute("ANPSURFACE")));

            Assert.Empty(cModal.Errors);
            Program.AnpDocument.Database.LoadSurfacesFromDb(out List<AnpSurface> cSurfaces);
            Assert.Single(cSurfaces);
            // i cinque punti triangolati: quattro triangoli attorno al centro, sul piano z = x / 2
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                List<Face> cFaces = ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Face>().ToList();
                Assert.Equal(4, cFaces.Count);
                Assert.All(cFaces, f => Assert.Contains(new Point3d(5, 5, 2.5), Enumerable.Range(0, 3).Select(i => f.GetVertexAt((short)i))));
                Assert.All(cFaces, f => Assert.All(Enumerable.Range(0, 4).Select(i => f.GetVertexAt((short)i)), p => Assert.Equal(p.X / 2, p.Z, 6)));
            }
        }

        [Fact]
        public void Anptracciato_makes_the_alignment_on_the_polyline_picked_from_its_dialog()
        {
            var cAxis = new Polyline();
            cAxis.AddVertexAt(0, new Point2d(0, 5), 0, 0, 0);
            cAxis.AddVertexAt(1, new Point2d(10, 5), 0, 0, 0);
            StringWriter cLog = Start(db => { DrawTerrain(db, "TERRENO"); Add(db, "ASSE", cAxis); });
            Assert.True(AnpModelMng.CreateModel("Rilievo", "TERRENO"));
            CommandHost.Input = new StringReader(cAxis.Handle + "\n");
            var cModal = new Modal().On<AnpTracciatoDlg>(dlg =>
            {
                Ctl<ComboBox>(dlg, "m_cmbModelli").SelectedIndex = 0;
                Click(dlg, "m_cBtnSelPolyLine");
            });
            cModal.Run(() => Assert.True(CommandHost.Execute("ANPTRACCIATO")));

            Assert.Empty(cModal.Errors);
            Assert.True(Program.AnpDocument.Database.LoadTracciatiFromDb(), cLog.ToString());
            AnpTracciato cTrack = Assert.Single(Program.AnpDocument.Database.Tracciati);
            Assert.Equal(cAxis.ObjectId, cTrack.PolyId);
            Assert.Equal(Assert.Single(Models()).Handle, cTrack.ModelHandle);
        }

        [Fact]
        public void Prorail_draws_the_profile_of_the_rails_between_the_two_axes()
        {
            var cAx1 = new Polyline();
            var cAx2 = new Polyline();
            for (int i = 0; i < 3; i++)
            {
                cAx1.AddVertexAt(i, new Point2d(5 * i, 0), 0, 0, 0);
                cAx2.AddVertexAt(i, new Point2d(5 * i, 2), 0, 0, 0);
            }
            // traversine alte 1.5 attraverso i due assi, a x = 0 e x = 5
            StringWriter cLog = Start(db => Add(db, "BINARI", cAx1, cAx2,
                new Line(new Point3d(0, -3, 1.5), new Point3d(0, 5, 1.5)), new Line(new Point3d(5, -3, 1.5), new Point3d(5, 5, 1.5))));
            CommandHost.Input = new StringReader(cAx1.Handle + "\n" + cAx2.Handle + "\n100,100\n");
            var cModal = new Modal();
            cModal.Run(() => Assert.True(CommandHost.Execute("PRORAIL")));
            Assert.Empty(cModal.Errors);
            Assert.DoesNotContain("not available in the stand-in", cLog.ToString());
            // sulle due sezioni: la linea dei punti più alti (le traversine) e quella dei centri fra gli assi
            var cPolys = new List<Point3d[]>();
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                foreach (ObjectId id in (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead))
                    if (tr.GetObject(id, OpenMode.ForRead) is Polyline3d p3)
                        cPolys.Add(p3.Cast<ObjectId>().Select(v => ((PolylineVertex3d)tr.GetObject(v, OpenMode.ForRead)).Position).ToArray());
            Assert.Contains(cPolys, p => p.SequenceEqual(new[] { new Point3d(0, 1, 1.5), new Point3d(5, 1, 1.5) }));
            Assert.Contains(cPolys, p => p.SequenceEqual(new[] { new Point3d(0, 1, 0), new Point3d(5, 1, 0) }));
            // il profilo disegnato al punto dato: 5 di sviluppo
            Assert.Contains(cPolys, p => p.SequenceEqual(new[] { new Point3d(100, 91, 0), new Point3d(105, 91, 0) }));
        }

        [Fact]
        public void Anppaved_levels_the_model_inside_the_polyline_picked_from_its_dialog()
        {
            var cBorder = new Polyline { Closed = true };
            cBorder.AddVertexAt(0, new Point2d(2, 2), 0, 0, 0);
            cBorder.AddVertexAt(1, new Point2d(8, 2), 0, 0, 0);
            cBorder.AddVertexAt(2, new Point2d(8, 8), 0, 0, 0);
            cBorder.AddVertexAt(3, new Point2d(2, 8), 0, 0, 0);
            StringWriter cLog = Start(db => { DrawTerrain(db, "TERRENO"); Add(db, "BORDO", cBorder); });
            Assert.True(AnpModelMng.CreateModel("Rilievo", "TERRENO"));
            CommandHost.Input = new StringReader(cBorder.Handle + "\n");
            var cModal = new Modal().On<AnpSpianamentoDlg>(dlg =>
            {
                Ctl<ComboBox>(dlg, "m_cmbModelli").SelectedIndex = 0;
                Ctl<CheckBox>(dlg, "m_ckSpianOrizz").Checked = false;
                // scarpate a 64°: sul terreno 10 x 10 arrivano tutte al terreno (a 45° quelle dei lati in basso e in alto ne escono)
                Ctl<NumericUpDown>(dlg, "m_numAngleStart").Value = Ctl<NumericUpDown>(dlg, "m_numAngleEnd").Value = 64;
                Click(dlg, "m_cBtnSelPolyLine");
            });
            cModal.Run(() => Assert.True(CommandHost.Execute("ANPPAVED")));
            Assert.Empty(cModal.Errors);
            // le scarpate: dal bordo (quota 0) fino al terreno (z = x / 2)
            var cSlopes = new List<Line>();
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                foreach (ObjectId id in (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead))
                    if (tr.GetObject(id, OpenMode.ForRead) is Line l && l.Layer == "ANP_SPIANAMENTI") cSlopes.Add(l);
            Assert.NotEmpty(cSlopes);
            Assert.All(cSlopes, l =>
            {
                Assert.Equal(0, cBorder.GetClosestPointTo(l.StartPoint, false).DistanceTo(l.StartPoint), 6);
                Assert.Equal(l.EndPoint.X / 2, l.EndPoint.Z, 6);
            });
                        // il terreno (100 m²) diviso lungo l'impronta dello spianamento: fuori ("_HOST") e dentro ("_TER"); la
            // superficie di progetto ("_PRJ") copre l'impronta; la sua parte piana (quota 0) sta nel quadrato dello spianamento
            Dictionary<string, double> cAreas = FaceAreas();
            Assert.Equal(100, cAreas["Rilievo_HOST"] + cAreas["Spianamento 1_TER"], 1e-4);
            Assert.Equal(cAreas["Spianamento 1_TER"], cAreas["Spianamento 1_PRJ"], 1e-4);
            double dFlat = FaceAreas(p => Math.Abs(p.Z) < 1e-4)["Spianamento 1_PRJ"];
            Assert.Equal(dFlat, FaceAreas(p => p.X > 2 - 1e-4 && p.X < 8 + 1e-4 && p.Y > 2 - 1e-4 && p.Y < 8 + 1e-4 && Math.Abs(p.Z) < 1e-4)["Spianamento 1_PRJ"], 1e-4);
            Assert.InRange(dFlat, 35, 36);
        }

        [Fact]
        public void Anpgradoni_makes_the_stepped_surface_on_the_polyline_picked_from_its_dialog()
        {
            var cBorder = new Polyline { Closed = true };
            cBorder.AddVertexAt(0, new Point2d(2, 2), 0, 0, 0);
            cBorder.AddVertexAt(1, new Point2d(8, 2), 0, 0, 0);
            cBorder.AddVertexAt(2, new Point2d(8, 8), 0, 0, 0);
            cBorder.AddVertexAt(3, new Point2d(2, 8), 0, 0, 0);
            StringWriter cLog = Start(db => { DrawTerrain(db, "TERRENO"); Add(db, "BORDO", cBorder); });
            Assert.True(AnpModelMng.CreateModel("Rilievo", "TERRENO"));
            CommandHost.Input = new StringReader(cBorder.Handle + "\n");
            var cModal = new Modal().On<AnpSpSurfGradoniDlg>(dlg =>
            {
                Ctl<ComboBox>(dlg, "m_cmbModelli").SelectedIndex = 0;
                Ctl<NumericUpDown>(dlg, "m_numQuotaStart").Value = 1;
                Click(dlg, "m_cBtnSelPolyLine");
            });
            cModal.Run(() => Assert.True(CommandHost.Execute("ANPGRADONI")));
            Assert.Empty(cModal.Errors);
            // la superficie a gradoni salvata con il contorno, il modello e la quota d'inizio scelti
            Program.AnpDocument.Database.LoadSuperficiGradoniFromDb(out List<AnpSurfaceGradoni> cSurfaces);
            AnpSurfaceGradoni cSurface = Assert.Single(cSurfaces);
            Assert.Equal(cBorder.ObjectId, cSurface.PolyId);
            Assert.Equal(Models().Single(m => m.Name == "Rilievo").Handle, cSurface.ModelHandle);
            Assert.Equal(1, cSurface.QuotaStart);
                        // i gradoni triangolati dentro il contorno (6 x 6), il resto del terreno nel layer "_EXT"
            Dictionary<string, double> cAreas = FaceAreas();
            Assert.Equal(36, cAreas["ANP_GRADONIGRADONI 1"], 6);
            Assert.Equal(64, cAreas["ANP_GRADONIGRADONI 1_EXT"], 6);
            // il primo gradino, fra il contorno e la sua parallela interna, è in piano alla quota d'inizio
            using (Transaction tr = CommandHost.ActiveDocument.Database.TransactionManager.StartTransaction())
            {
                List<Face> cInner = ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(CommandHost.ActiveDocument.Database), OpenMode.ForRead))
                    .Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Face>().Where(f => f.Layer == "ANP_GRADONIGRADONI 1").ToList();
                Assert.True(cInner.Count(f => Enumerable.Range(0, 3).All(k => Math.Abs(f.GetVertexAt((short)k).Z - 1) < 1e-9)) > cInner.Count / 2);
            }
        }

        [Fact]
        public void Anpprofile_draws_the_terrain_profile_of_the_polyline_picked_from_its_dialog()
        {
            var cAxis = new Polyline();
            cAxis.AddVertexAt(0, new Point2d(1, 5), 0, 0, 0);
            cAxis.AddVertexAt(1, new Point2d(9, 5), 0, 0, 0);
            Start(db => { DrawTerrain(db, "TERRENO"); Add(db, "ASSE", cAxis); });
            Assert.True(AnpModelMng.CreateModel("Rilievo", "TERRENO"));
            CommandHost.Input = new StringReader(cAxis.Handle + "\n100,100\n");
            var cModal = new Modal().On<AnpProfileDlg>(dlg =>
            {
                Ctl<ComboBox>(dlg, "m_cmbModelli").SelectedIndex = 0;
                Click(dlg, "m_cBtnSelPolyLine");
            });
            cModal.Run(() => Assert.True(CommandHost.Execute("ANPPROFILE")));
            Assert.Empty(cModal.Errors);
            Assert.Empty(cModal.Messages);
            Program.AnpDocument.Database.LoadProfilesFromDb(out List<AnpProfile> cProfiles);
            AnpProfile cProfile = Assert.Single(cProfiles);
            Assert.Equal(new Point3d(100, 100, 0), cProfile.PlotPoint);
            // il profilo del terreno (z = x / 2) disegnato dal punto dato: vertici sui lati delle facce attraversate,
            // in x la progressiva, in y la quota sopra quella d'inizio (0.5)
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var cTerr = (Polyline2d)tr.GetObject(cProfile.PolylineProfileId, OpenMode.ForRead);
                var cVertices = cTerr.Cast<ObjectId>().Select(id => ((Vertex2d)tr.GetObject(id, OpenMode.ForRead)).Position).ToList();
                Assert.Equal(new[] { 0, 1.5, 4, 6.5, 8 }, cVertices.Select(p => Math.Round(p.X - 100, 6)));
                Assert.All(cVertices, p => Assert.Equal((p.X - 99) / 2 - 0.5, p.Y - 100, 6));
            }
        }
    }
}
