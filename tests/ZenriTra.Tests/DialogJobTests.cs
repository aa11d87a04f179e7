using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace ZenriTra.Tests
{
    // Dialoghi di ZenriTra aperti dal loro lavoro (voce della palette): un timer trova la dialog aperta, ne imposta i
    // controlli e preme OK; il test guarda che il lavoro vada avanti fino al suo risultato.
    [Collection("AcadHost")]
    public class DialogJobTests
    {
        // Sessione nuova con la palette caricata; draw disegna prima dei prompt.
        private static AnpPaletteMainUc Session(string input, Action<Database> draw = null)
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            if (draw != null) draw(CommandHost.ActiveDocument.Database);
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            // il primo ANPPALETTE prima dell'Idle resta solo in attesa: il secondo apre la palette
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            Assert.NotNull(Program.AnpDocument);
            CommandHost.Input = new StringReader(input);
            return Program.MainPalette;
        }

        private static T Field<T>(object o, string csName) where T : class =>
            (T)o.GetType().GetField(csName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

        // Fa clic sulla voce di menu della palette; la prima dialog TForm mostrata è riempita da fill e chiusa con il
        // pulsante csOk; le altre finestre nuove (messaggi) si chiudono. Restituisce la dialog guidata.
        private static TForm Drive<TForm>(AnpPaletteMainUc cPalette, string csMenu, Action<TForm> fill, string csOk = "m_btnOk") where TForm : Form =>
            DriveCall(() => Field<ToolStripMenuItem>(cPalette, csMenu).PerformClick(), fill, csOk);

        private static TForm DriveCall<TForm>(Action fnJob, Action<TForm> fill, string csOk = "m_btnOk") where TForm : Form =>
            (TForm)DriveSteps(fnJob, (typeof(TForm), f => { fill((TForm)f); Field<Button>(f, csOk).PerformClick(); }))[typeof(TForm)];

        // Ogni dialog nuova del tipo di un passo è guidata da quel passo, una volta (anche una dialog aperta da
        // un'altra durante il suo passo); le altre finestre nuove si chiudono. Restituisce le dialog guidate.
        private static Dictionary<Type, Form> DriveSteps(Action fnJob, params (Type type, Action<Form> act)[] aSteps)
        {
            var cDriven = new Dictionary<Type, Form>();
            var cErrors = new List<Exception>();
            System.Threading.ThreadExceptionEventHandler fnError = (s, e) => cErrors.Add(e.Exception);
            Form[] cBefore = Application.OpenForms.Cast<Form>().ToArray();
            Application.ThreadException += fnError;
            try
            {
                using (var cTimer = new Timer { Interval = 100 })
                {
                    cTimer.Tick += (s, e) =>
                    {
                        foreach (Form cForm in Application.OpenForms.Cast<Form>().Except(cBefore).ToArray())
                        {
                            if (!cForm.Visible || cDriven.ContainsValue(cForm)) continue;
                            var cStep = aSteps.FirstOrDefault(st => st.type.IsInstanceOfType(cForm) && !cDriven.ContainsKey(st.type));
                            if (cStep.type != null)
                            {
                                cDriven[cStep.type] = cForm;
                                cStep.act(cForm);
                            }
                            else cForm.Close();
                        }
                    };
                    cTimer.Start();
                    fnJob();
                    cTimer.Stop();
                }
            }
            finally { Application.ThreadException -= fnError; }
            Exception cOther = cErrors.FirstOrDefault(e => !(e is EntryPointNotFoundException || e is DllNotFoundException));
            if (cOther != null) throw new InvalidOperationException("Error in the message loop: " + cOther.Message, cOther);
            foreach (var cStep in aSteps) Assert.True(cDriven.ContainsKey(cStep.type), cStep.type.Name + " not shown");
            return cDriven;
        }

        private static ObjectId Add(Database db, Entity cEnt)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                ObjectId id = ms.AppendEntity(cEnt);
                tr.AddNewlyCreatedDBObject(cEnt, true);
                if (cEnt is Polyline3d cPoly)
                    foreach (Point3d p in new[] { new Point3d(0, 0, 1), new Point3d(10, 0, 2), new Point3d(10, 10, 3) })
                    {
                        var v = new PolylineVertex3d(p);
                        cPoly.AppendVertex(v);
                        tr.AddNewlyCreatedDBObject(v, true);
                    }
                tr.Commit();
                return id;
            }
        }

        private static List<T> ModelSpace<T>(Database db) where T : Entity
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var ms = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                var cList = ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => !e.IsErased).ToList();
                tr.Commit();
                return cList;
            }
        }

        private static List<Point3d> Vertices(Polyline3d cPoly)
        {
            using (Transaction tr = cPoly.Database.TransactionManager.StartTransaction())
            {
                var cPoints = cPoly.Cast<ObjectId>().Select(id => ((PolylineVertex3d)tr.GetObject(id, OpenMode.ForRead)).Position).ToList();
                tr.Commit();
                return cPoints;
            }
        }


        // Layer con le entità date e un modello del plug-in su quel layer (come lo salva la dialog del modello).
        private static void Model(string csModel, string csLayer, params Entity[] aEnts)
        {
            Database db = CommandHost.ActiveDocument.Database;
            AnpLayerMng.Create(csLayer, out ObjectId _);
            foreach (Entity cEnt in aEnts)
            {
                cEnt.Layer = csLayer;
                Add(db, cEnt);
            }
            AnpTransactionMng.StartTransaction();
            Assert.True(AnpModelMng.CreateModelTransaction(csModel, csLayer));
            AnpTransactionMng.StopTransaction();
        }

        // Seleziona nell'albero della palette il nodo che porta l'oggetto cercato.
        private static void SelectNode(AnpPaletteMainUc cPalette, Func<object, bool> fnTag)
        {
            cPalette.InitializeControl(true);
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            TreeNode cNode = All(cTree.Nodes).First(n => n.Tag != null && fnTag(n.Tag));
            cTree.SelectedNode = cNode;
        }

        private static IEnumerable<TreeNode> All(TreeNodeCollection cNodes)
        {
            foreach (TreeNode n in cNodes)
            {
                yield return n;
                foreach (TreeNode c in All(n.Nodes)) yield return c;
            }
        }

        private static Polyline Lw(double z, params double[] aXY)
        {
            var cPoly = new Polyline { Elevation = z };
            for (int i = 0; i < aXY.Length; i += 2) cPoly.AddVertexAt(i / 2, new Point2d(aXY[i], aXY[i + 1]), 0, 0, 0);
            return cPoly;
        }

        [Fact]
        public void EditPoly3d_redraws_the_3d_polyline_with_the_vertices_edited_in_the_dialog()
        {
            string csHandle = null;
            AnpPaletteMainUc cPalette = Session("", db =>
            {
                var cPoly = new Polyline3d { Layer = "0" };
                csHandle = Add(db, cPoly).Handle.ToString();
            });
            CommandHost.Input = new StringReader(csHandle + "\n");
            var cDlg = Drive<AnpEditPoly3dDlg>(cPalette, "m_mnuEditPoly3D", d =>
                Field<DataGridView>(d, "m_dgPoints").Rows[1].Cells[3].Value = 7.5);

            Polyline3d cNew = Assert.Single(ModelSpace<Polyline3d>(CommandHost.ActiveDocument.Database));
            Assert.NotEqual(csHandle, cNew.Handle.ToString());
            Assert.Equal(new[] { 1.0, 7.5, 3.0 }, Vertices(cNew).Select(p => p.Z).ToArray());
        }

        [Fact]
        public void PolylinesTriangulate_gives_the_chosen_model_to_the_triangulation_of_its_polylines()
        {
            AnpPaletteMainUc cPalette = Session("");
            Model("Curve", "CURVE", Lw(10, 0, 0, 20, 0), Lw(12, 0, 5, 20, 5));

            var cDlg = Drive<AnpPolylinesTriangulateDlg>(cPalette, "m_mnuCreaBandeTriangles", d =>
                Field<NumericUpDown>(d, "m_numOffsetXY").Value = 2);

            Assert.Equal("Curve", cDlg.ModelSel.Name);
            Assert.Equal(2, cDlg.OffsetXY);
            // il lavoro arriva alla fine del gruppo di annullamento; le bande fra le due curve (quote 10 e 12) triangolate
            var cCom = (AcadDocumentCom)ComBridge.Unwrap(CommandHost.ActiveDocument.AcadDocument);
            Assert.Equal(1, cCom.UndoGroups);
            List<Face> cFaces = ModelSpace<Face>(CommandHost.ActiveDocument.Database);
            Assert.NotEmpty(cFaces);
            Assert.All(cFaces, f => Assert.All(Enumerable.Range(0, 3).Select(i => f.GetVertexAt((short)i)), p => Assert.Contains(p.Z, new[] { 10.0, 12.0 })));
        }

        [Fact]
        public void ModelBlock_lists_the_blocks_of_the_model_layers_and_selects_the_chosen_one()
        {
            AnpPaletteMainUc cPalette = Session("");
            Database db = CommandHost.ActiveDocument.Database;
            ObjectId cBlockId;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                var cDef = new BlockTableRecord { Name = "ALBERO" };
                cBlockId = bt.Add(cDef);
                tr.AddNewlyCreatedDBObject(cDef, true);
                tr.Commit();
            }
            Model("Verde", "ALBERI", new BlockReference(new Point3d(1, 1, 0), cBlockId), new BlockReference(new Point3d(5, 2, 0), cBlockId));
            SelectNode(cPalette, t => t is AnpModel m && m.Name == "Verde");

            Drive<ZenriTra.Dialogs.Modelli.AnpModelBlockDlg>(cPalette, "blockByModelToolStripMenuItem", d =>
            {
                ListView cList = Field<ListView>(d, "m_lvBlocks");
                Assert.Equal("ALBERO", cList.Items[0].Text);
                cList.Items[0].Selected = true;
            }, "m_btnSelect");

            Assert.Equal(2, CommandHost.ActiveDocument.Editor.SelectImplied().Value.Count);
            Assert.Contains("2 ALBERO", CommandHost.Output.ToString());
        }

        [Fact]
        public void ModelTriangulate_makes_the_surface_model_with_the_triangles_of_the_closed_outline()
        {
            AnpPaletteMainUc cPalette = Session("");
            var cClosed = Lw(10, 0, 0, 20, 0, 20, 20);
            cClosed.Closed = true;
            Model("Rilievo", "RILIEVO", cClosed);
            SelectNode(cPalette, t => t is AnpModel m && m.Name == "Rilievo");

            // la voce della palette è dietro la licenza Melbelix Plus: si parte dal lavoro che la licenza protegge
            var cDlg = DriveCall<ZenriTra.Dialogs.Modelli.AnpModelTriangulateDlg>(() =>
                typeof(AnpPaletteMainUc).GetMethod("DoTriangulateModel", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cPalette, null), d => { });

            Assert.Equal(3, cDlg.ColorIndex);
            Assert.True(AnpLayerMng.GetLayerFromName("Rilievo_Surface", out AnpLayer _));
            Program.AnpDocument.Database.LoadModelsFromDb(out List<AnpModel> cModels);
            Assert.Contains(cModels, m => m.Name == "Rilievo_Surface");
            // il contorno chiuso (un triangolo a quota 10) triangolato nel layer della superficie
            Face cFace = Assert.Single(ModelSpace<Face>(CommandHost.ActiveDocument.Database), e => e.Layer == "Rilievo_Surface");
            Assert.Equal(new[] { new Point3d(0, 0, 10), new Point3d(20, 0, 10), new Point3d(20, 20, 10) },
                Enumerable.Range(0, 3).Select(i => cFace.GetVertexAt((short)i)).Select(p => new Point3d(Math.Round(p.X, 3), Math.Round(p.Y, 3), Math.Round(p.Z, 3))).OrderBy(p => p.X).ThenBy(p => p.Y));
        }

        // Terreno inclinato z = 100 + x / 10 fatto di due facce 3D, come modello "Terreno".
        private static void SlopedModel()
        {
            Func<double, double, Point3d> P = (x, y) => new Point3d(x, y, 100 + x / 10);
            Model("Terreno", "TERRENO", new Face(P(0, 0), P(100, 0), P(100, 100), true, true, true, true),
                                        new Face(P(0, 0), P(100, 100), P(0, 100), true, true, true, true));
        }

        [Fact]
        public void ProjectsPointInPoly_gives_the_points_inside_the_polygon_the_height_of_the_model()
        {
            AnpPaletteMainUc cPalette = Session("");
            SlopedModel();
            Database db = CommandHost.ActiveDocument.Database;
            var cPoly = Lw(0, 10, 10, 60, 10, 60, 60, 10, 60);
            cPoly.Closed = true;
            ObjectId cPolyId = Add(db, cPoly);
            ObjectId cIn = Add(db, new DBPoint(new Point3d(50, 20, 0)));
            ObjectId cOut = Add(db, new DBPoint(new Point3d(80, 20, 0)));

            Drive<AnpProjectsPointInPolyDlg>(cPalette, "m_mnuProjectPointsOnPoly", d =>
                d.GetType().GetField("m_cPolyId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(d, cPolyId));

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                Assert.Equal(105, ((DBPoint)tr.GetObject(cIn, OpenMode.ForRead)).Position.Z, 6);
                Assert.Equal(0, ((DBPoint)tr.GetObject(cOut, OpenMode.ForRead)).Position.Z, 6);
            }
            Assert.Contains("1 punti proiettati sul modello", CommandHost.Output.ToString());
        }

        [Fact]
        public void IntModelCurvePolyline_draws_the_curve_sampled_at_the_step_with_the_model_heights()
        {
            AnpPaletteMainUc cPalette = Session("");
            SlopedModel();
            Database db = CommandHost.ActiveDocument.Database;
            ObjectId cLine = Add(db, new Line(new Point3d(10, 50, 0), new Point3d(40, 50, 0)));
            CommandHost.Input = new StringReader(cLine.Handle.ToString() + "\n");

            var cDlg = Drive<AnpIntModelCurvePolylineDlg>(cPalette, "m_mnuProjectPolyOnCurve", d =>
            {
                Field<NumericUpDown>(d, "m_numPasso").Value = 10;
                Field<TextBox>(d, "m_txtLayer").Text = "PROFILO";
                Field<Button>(d, "m_btnSelPoly").PerformClick();
            }, "m_btnCancel");

            Polyline3d cPoly = Assert.Single(ModelSpace<Polyline3d>(db));
            Assert.Equal("PROFILO", cPoly.Layer);
            Assert.Equal(new[] { 101.0, 102.0, 103.0, 104.0 }, Vertices(cPoly).Select(p => Math.Round(p.Z, 6)).ToArray());
        }

        [Fact]
        public void TakeOffAbaco_counts_the_selected_entities_by_layer()
        {
            AnpPaletteMainUc cPalette = Session("all\n");
            Database db = CommandHost.ActiveDocument.Database;
            AnpLayerMng.Create("PALI", out ObjectId _);
            AnpLayerMng.Create("RECINZIONE", out ObjectId _);
            Add(db, new DBPoint(new Point3d(1, 1, 0)) { Layer = "PALI" });
            Add(db, new DBPoint(new Point3d(2, 1, 0)) { Layer = "PALI" });
            var cFence = Lw(0, 0, 0, 30, 0, 30, 10);
            cFence.Layer = "RECINZIONE";
            Add(db, cFence);
            string[] aRows = null;

            Drive<ZenriTra.Dialogs.TakeOff.AnTakeOffAbacoDlg>(cPalette, "abacoToolStripMenuItem", d =>
            {
                Field<Button>(d, "m_btnSelect").PerformClick();
                aRows = Field<ListView>(d, "m_lvItems").Items.Cast<ListViewItem>()
                    .Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text))).OrderBy(r => r).ToArray();
            }, "m_btnCancel");

            Assert.Equal(new[] { "PALI 2 0.000 0.000", "RECINZIONE 0 40.000 0.000" }, aRows);
        }

        [Fact]
        public void SurfaceHoles_by_model_cuts_the_projected_hole_out_of_the_surface()
        {
            AnpPaletteMainUc cPalette = Session("");
            SlopedModel();
            var cHole = Lw(0, 20, 20, 40, 20, 40, 40, 20, 40);
            cHole.Closed = true;
            Model("Buca", "BUCA", cHole);
            Program.AnpDocument.Database.LoadModelsFromDb(out List<AnpModel> cModels);
            var cSurface = new AnpSurface { Name = "Terreno", ModelHandle = cModels.Find(m => m.Name == "Terreno").Handle, LayerName = "TERRENO" };

            // la dialog si apre dagli strumenti della superficie (azione 4): qui dal lavoro che la apre
            var cDlg = DriveCall<AnpSurfaceHolesDlg>(() =>
                typeof(AnpPaletteMainUc).GetMethod("DoHoleSurface", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cPalette, new object[] { cSurface }), d =>
                Field<ComboBox>(d, "m_cmbModelli").SelectedItem = Field<ComboBox>(d, "m_cmbModelli").Items.Cast<AnpModel>().First(m => m.Name == "Buca"));

            Assert.Equal(1, cDlg.Action);
            Assert.Equal("Buca", cDlg.SelectedModel.Name);
            Program.AnpDocument.Database.LoadModelsFromDb(out cModels);
            Assert.Contains(cModels, m => m.Name == "Buca_PRJ");
            // il buco (20 x 20) tagliato dalla superficie (100 x 100): i suoi triangoli nel layer "_INT_1", il resto
            // ricaricato nel layer della superficie
            List<Face> cFaces = ModelSpace<Face>(CommandHost.ActiveDocument.Database);
            Func<Face, double> fnArea = f => Math.Abs((f.GetVertexAt(1) - f.GetVertexAt(0)).CrossProduct(f.GetVertexAt(2) - f.GetVertexAt(0)).Z) / 2;
            Assert.Equal(400, cFaces.Where(f => f.Layer == "TERRENO_INT_1").Sum(fnArea), 2);
            Assert.Equal(9600, cFaces.Where(f => f.Layer == "TERRENO").Sum(fnArea), 2);
        }

        [Fact]
        public void AssemblyView_stores_the_new_standard_section_with_its_elements_and_axis_point()
        {
            AnpPaletteMainUc cPalette = Session("all\n5,0\n");
            Database db = CommandHost.ActiveDocument.Database;
            AnpLayerMng.Create("SEZ_TIPO", out ObjectId _);
            Add(db, new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)) { Layer = "SEZ_TIPO" });
            Add(db, new Line(new Point3d(10, 0, 0), new Point3d(12, -1, 0)) { Layer = "SEZ_TIPO" });

            Drive<AnpAssemblyViewDlg>(cPalette, "m_mnuInsertSection", d =>
            {
                Field<Button>(d, "m_btnSelEntities").PerformClick();
                Field<Button>(d, "m_btnSelPoint").PerformClick();
            });

            Program.AnpDocument.Database.LoadAssembliesFromDb(out List<AnpAssembly> cAssemblies);
            AnpAssembly cAssembly = Assert.Single(cAssemblies);
            Assert.Equal("SEZ_TIPO", cAssembly.LayerName);
            DBPoint cAxis = Assert.Single(ModelSpace<DBPoint>(db));
            Assert.Equal(new Point3d(5, 0, 0), cAxis.Position);
        }
    }
}
