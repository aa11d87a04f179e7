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
    // Dialog di punti, modelli, scarpate e superfici aperte dal loro lavoro (voce della palette o comando): la dialog
    // è guidata come la guiderebbe l'utente e il test guarda che il lavoro vada avanti al suo risultato.
    [Collection("AcadHost")]
    public class PointsAndModelDialogTests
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

        private static void RotoModel(AnpPaletteMainUc cPalette, Action<AnpSelModelForRotoDlg> fill)
        {
            Drive(() => Field<ToolStripMenuItem>(cPalette, "m_mnuRotoModel").PerformClick(), fill);
        }

        // Gruppo di punti del plug-in (blocco, gruppo e punti disegnati sul layer del gruppo).
        private static AnpGroupPoints GroupPoints(string csName, params AnpPoint[] aPoints)
        {
            Static("AnpPointsMng", "CreateGroupPoints", csName, new List<AnpPoint>(), false, "");
            Program.AnpDocument.Database.LoadGroupsPointsFromDb(out List<AnpGroupPoints> cGroups);
            AnpGroupPoints cGroup = cGroups.Single(g => g.Name == csName);
            Static("AnpPointsMng", "ReDrawPoints", cGroup, aPoints.ToList());
            return cGroup;
        }

        // Metodo statico di una classe interna del plug-in.
        private static object Static(string csType, string csMethod, params object[] aArgs) =>
            typeof(Program).Assembly.GetType("ZenriTra." + csType, true).GetMethods(Any)
                .Single(m => m.Name == csMethod && m.GetParameters().Length == aArgs.Length).Invoke(null, aArgs);

        private static string AnpCustomResourceText(string csKey) =>
            (string)typeof(Program).Assembly.GetType("ZenriTra.Properties.AnpCustomResource").GetProperty(csKey, Any).GetValue(null);

        private static AnpPoint Pt(string csName, double x, double y, double z) => new AnpPoint(csName, new Point3d(x, y, z), AnpPointType.NONE);

        // Il nodo dell'albero della palette che porta l'oggetto cercato diventa quello scelto.
        private static void SelectNode(AnpPaletteMainUc cPalette, Func<object, bool> fnTag)
        {
            cPalette.InitializeControl(true);
            var cStack = new Stack<TreeNode>(Field<TreeView>(cPalette, "m_TreeViewMenu").Nodes.Cast<TreeNode>());
            while (cStack.Count > 0)
            {
                TreeNode n = cStack.Pop();
                if (n.Tag != null && fnTag(n.Tag)) { Field<TreeView>(cPalette, "m_TreeViewMenu").SelectedNode = n; return; }
                foreach (TreeNode c in n.Nodes) cStack.Push(c);
            }
            throw new InvalidOperationException("node not found");
        }

        // La voce della palette apre una dialog non modale, che resta aperta dopo il clic.
        private static TForm OpenModeless<TForm>(AnpPaletteMainUc cPalette, string csMenu) where TForm : Form
        {
            Form[] cBefore = Application.OpenForms.Cast<Form>().ToArray();
            Field<ToolStripMenuItem>(cPalette, csMenu).PerformClick();
            return Assert.Single(Application.OpenForms.Cast<Form>().Except(cBefore).OfType<TForm>());
        }

        // Entità su un layer e un modello del plug-in su quel layer.
        private static void Model(string csModel, string csLayer, params Entity[] aEnts)
        {
            AnpLayerMng.Create(csLayer, out ObjectId _);
            foreach (Entity cEnt in aEnts)
            {
                cEnt.Layer = csLayer;
                Add(cEnt);
            }
            Assert.True(AnpModelMng.CreateModel(csModel, csLayer));
        }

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
        public void PointsDoppi_lists_the_near_points_of_the_group_and_deletes_the_one_chosen_from_the_drawing()
        {
            AnpPaletteMainUc cPalette = Palette();
            GroupPoints("Rilievo", Pt("P1", 10, 10, 1), Pt("P2", 10.2, 10.1, 1.1), Pt("P3", 30, 30, 2));
            SelectNode(cPalette, t => t is AnpGroupPoints g && g.Name == "Rilievo");
            CommandHost.Input = new StringReader("0.5\n");

            var d = OpenModeless<AnPointsDoppiMngDlg>(cPalette, "m_mnuPointsDouble");
            try
            {
                ListView cList = Field<ListView>(d, "m_lvPoints");
                // solo il primo punto di ogni coppia vicina
                Assert.Equal(new[] { "P1" }, cList.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
                cList.Items[0].Selected = true;
                Drive<Form>(() => Field<Button>(d, "m_btnDelete").PerformClick(), m => m.DialogResult = DialogResult.Yes, null);

                Assert.Empty(cList.Items);
                Assert.Equal(new[] { new Point3d(10.2, 10.1, 1.1), new Point3d(30, 30, 2) },
                    ModelSpace<DBPoint>().Select(p => p.Position).OrderBy(p => p.X).ToArray());
            }
            finally { d.Close(); }
        }

        [Fact]
        public void SelModelForRoto_gives_the_rototranslation_the_model_and_the_points_of_the_group_chosen()
        {
            AnpPaletteMainUc cPalette = Palette();
            Model("Rilievo", "TERRENO", new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)));
            Model("Progetto", "PROGETTO", new Line(new Point3d(0, 0, 0), new Point3d(0, 10, 0)));
            GroupPoints("Base", Pt("B1", 1, 1, 0));
            GroupPoints("Arrivo", Pt("A1", 100, 100, 5), Pt("A2", 100, 110, 5));
            string[] aModels = null, aGroups = null;

            RotoModel(cPalette, d =>
            {
                aModels = Field<ComboBox>(d, "m_cmbModel").Items.Cast<string>().ToArray();
                aGroups = Field<ComboBox>(d, "m_cmbGroup").Items.Cast<string>().ToArray();
                Field<ComboBox>(d, "m_cmbModel").SelectedItem = "Progetto";
                Field<ComboBox>(d, "m_cmbGroup").SelectedItem = "Arrivo";
            });

            var cRoto = Assert.Single(Application.OpenForms.OfType<AnpModelRotraslateDlg>());
            try
            {
                Assert.Equal(new[] { "Progetto", "Rilievo" }, aModels.OrderBy(c => c));
                Assert.Equal(new[] { "Arrivo", "Base" }, aGroups.OrderBy(c => c));
                // la rototraslazione è del modello scelto, verso i punti letti dal disegno del gruppo scelto
                Assert.EndsWith(" - Progetto", cRoto.Text);
                Assert.Equal(new[] { "A1", "A2" }, Field<ComboBox>(cRoto, "m_cmbPointTo").Items.Cast<string>().OrderBy(c => c));
            }
            finally { cRoto.Close(); }
        }

        [Fact]
        public void ModelRotraslate_moves_the_model_onto_the_points_picked_and_keeps_the_parameters_on_the_info_block()
        {
            AnpPaletteMainUc cPalette = Palette();
            Model("Rilievo", "TERRENO", new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)));
            GroupPoints("Arrivo", Pt("A1", 100, 100, 5), Pt("A2", 100, 110, 5));
            RotoModel(cPalette, d => { });
            var cRoto = Assert.Single(Application.OpenForms.OfType<AnpModelRotraslateDlg>());
            string csAngle = null;
            try
            {
                // per ogni punto di arrivo il punto del modello indicato nel disegno
                var cTo = Field<ComboBox>(cRoto, "m_cmbPointTo");
                cTo.SelectedItem = "A1";
                CommandHost.Input = new StringReader("0,0,0\n");
                Field<Button>(cRoto, "m_btnPick").PerformClick();
                cTo.SelectedItem = "A2";
                CommandHost.Input = new StringReader("10,0,0\n");
                Field<Button>(cRoto, "m_btnPick").PerformClick();
                Assert.Equal(2, Field<ListView>(cRoto, "m_lvPairs").Items.Count);

                Drive<AnpPointsRotResultDlg>(() => Field<Button>(cRoto, "m_btnOk").PerformClick(), r =>
                {
                    csAngle = Field<TextBox>(r, "m_txtAngolo").Text;
                    r.Close();
                }, null);
            }
            finally { cRoto.Close(); }

            Assert.Equal(90.0, double.Parse(csAngle, System.Globalization.CultureInfo.CurrentCulture), 3);
            Line cLine = Assert.Single(ModelSpace<Line>());
            Assert.True(cLine.StartPoint.IsEqualTo(new Point3d(100, 100, 5), new Tolerance(1e-6, 1e-6)), cLine.StartPoint.ToString());
            Assert.True(cLine.EndPoint.IsEqualTo(new Point3d(100, 110, 5), new Tolerance(1e-6, 1e-6)), cLine.EndPoint.ToString());
            // i parametri restano sul blocco d'informazione, da cui li legge il resoconto della rototraslazione
            BlockReference cInfo = Assert.Single(ModelSpace<BlockReference>().Where(b => b.Name == "ANP_UTILITY_ROTOINFO"));
            Assert.True(Program.AnpDocument.Database.GetXData(cInfo.ObjectId, AnpCommon.AppXDataName, "ANP_POINTS_ROTOPNTSTO", out string csTo));
            Assert.Equal("A1;100;100;5$A2;100;110;5", csTo);
        }

        [Fact]
        public void PolyRapprScarpate_draws_long_and_short_ticks_from_the_crest_to_the_toe_on_the_layer_given()
        {
            Palette();
            ObjectId cCiglio = Add(new Line(new Point3d(0, 10, 0), new Point3d(10, 10, 0)));
            ObjectId cPiede = Add(new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)));
            CommandHost.Input = new StringReader(cCiglio.Handle + "\n" + cPiede.Handle + "\n");

            // dopo ogni scarpata disegnata il comando ripropone la dialog: la seconda volta si chiude
            Drive<AnpPolyRapprScarpateDlg>(() => Assert.True(CommandHost.Execute("DDESC")), d =>
            {
                Field<TextBox>(d, "m_txtLayer").Text = "SCARPATE";
                Field<NumericUpDown>(d, "m_numPasso").Value = 2.5m;
                Field<NumericUpDown>(d, "m_numCorto").Value = 50;
                d.VisibleChanged += (s, e) => { if (d.Visible) d.BeginInvoke((Action)(() => Field<Button>(d, "m_btnCancel").PerformClick())); };
            });

            List<Line> cTicks = ModelSpace<Line>().Where(l => l.Layer == "SCARPATE").OrderBy(l => l.StartPoint.X).ToList();
            Assert.Equal(new[] { 0.0, 2.5, 5, 7.5, 10 }, cTicks.Select(l => l.StartPoint.X));
            Assert.All(cTicks, l => Assert.Equal(10, l.StartPoint.Y, 9));
            // lunghi fino al piede, corti a metà
            Assert.Equal(new[] { 0.0, 5, 0, 5, 0 }, cTicks.Select(l => Math.Round(l.EndPoint.Y, 9)));
        }

        [Fact]
        public void PointsView_shows_the_points_of_the_chosen_group_read_from_the_drawing()
        {
            AnpPaletteMainUc cPalette = Palette();
            GroupPoints("Base", Pt("B1", 1, 1, 0));
            GroupPoints("Rilievo", Pt("P1", 10, 20, 1.5), Pt("P2", 11, 21, 2.25));
            SelectNode(cPalette, t => t is AnpGroupPoints g && g.Name == "Rilievo");

            var d = OpenModeless<AnpPointsViewDlg>(cPalette, "m_mnuPointsView");
            try
            {
                // la dialog è quella che Program tiene, così la voce non ne apre un'altra mentre è aperta
                Assert.Same(d, Program.DlgPointsView);
                Assert.Equal(new[] { "P1 10.000 20.000 1.500", "P2 11.000 21.000 2.250" },
                    Field<ListView>(d, "m_lvPoints").Items.Cast<ListViewItem>().OrderBy(i => i.Text)
                        .Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(4).Select(c => c.Text))).ToArray());
                Field<Button>(d, "m_btnCancel").PerformClick();
                Assert.False(d.Visible);
            }
            finally { d.Close(); }
        }

        [Fact]
        public void GeorefBaricentrica_moves_the_extract_onto_the_survey_and_reopens_with_the_pairs_kept_in_the_drawing()
        {
            AnpPaletteMainUc cPalette = Palette();
            // l'estratto sul layer dove lo mette "carica estratto"
            AnpLayerMng.Create(AnpCommon.LayerEstrattiImage, out ObjectId _);
            ObjectId cLine = Add(new Line(new Point3d(0, 0, 0), new Point3d(10, 0, 0)) { Layer = AnpCommon.LayerEstrattiImage });
            ObjectId s1 = Add(new DBPoint(new Point3d(100, 200, 0)));
            ObjectId s2 = Add(new DBPoint(new Point3d(100, 210, 0)));

            var d = OpenModeless<AnpGeorefBaricentricaDlg>(cPalette, "m_mnuGeorefBaricentrica");
            try
            {
                // coppie: punto dell'estratto, punto del rilievo
                CommandHost.Input = new StringReader("0,0\n" + s1.Handle + "\n10,0\n" + s2.Handle + "\n\n");
                Field<Button>(d, "m_btnGetPoints").PerformClick();
                Field<Button>(d, "m_btnGeoref").PerformClick();
            }
            finally { d.Close(); }

            Line cMoved = ModelSpace<Line>().Single(l => l.ObjectId == cLine);
            Assert.True(cMoved.StartPoint.DistanceTo(new Point3d(100, 200, 0)) < 1e-6, cMoved.StartPoint.ToString());
            Assert.True(cMoved.EndPoint.DistanceTo(new Point3d(100, 210, 0)) < 1e-6, cMoved.EndPoint.ToString());
            // riaperta, la dialog ha le coppie che ZenriTra rilegge dal disegno
            d = OpenModeless<AnpGeorefBaricentricaDlg>(cPalette, "m_mnuGeorefBaricentrica");
            try
            {
                Assert.Equal(new[] { "1", "2" }, Field<ListView>(d, "m_cLVPoints").Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(c => c));
                Assert.All(Field<ListView>(d, "m_cLVPoints").Items.Cast<ListViewItem>(), i => Assert.True(i.Checked));
                // il punto dell'estratto dove era prima di spostarlo, quello del rilievo
                ListViewItem cFirst = Field<ListView>(d, "m_cLVPoints").Items.Cast<ListViewItem>().Single(i => i.Text == "1");
                Assert.Equal(new[] { "0.000", "0.000", "100.000", "200.000" },
                    cFirst.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(c => c.Text.Replace(",", ".")));
            }
            finally { d.Close(); }
        }

        [Fact]
        public void OffsetPoly3d_draws_the_offset_of_the_chosen_3d_polyline_by_the_distances_given()
        {
            AnpPaletteMainUc cPalette = Palette();
            ObjectId cSource = Add(new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(new[] { new Point3d(0, 0, 2), new Point3d(10, 0, 2), new Point3d(10, 10, 4) }), false));
            CommandHost.Input = new StringReader(cSource.Handle + "\n");

            Drive<ZenriTra.Dialogs.Utility.AnpOffsetPoly3dDlg>(() => Field<ToolStripMenuItem>(cPalette, "m_mnuOffsetPoly3D").PerformClick(), d =>
            {
                Field<NumericUpDown>(d, "m_NumDist2D").Value = 1;
                Field<NumericUpDown>(d, "m_NumDist3D").Value = 0.5m;
                Field<TextBox>(d, "m_cLayerName").Text = "OFFSET ";
                Field<NumericUpDown>(d, "m_nLayerColor").Value = 3;
            });

            // la polilinea scelta passa sul layer dato, l'offset (a sinistra, in quota di 0.5) nasce sul suo layer
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                List<Polyline3d> cPolys = ModelSpace<Polyline3d>();
                Assert.Equal(2, cPolys.Count);
                Assert.All(cPolys, p => Assert.Equal("OFFSET", p.Layer));
                Polyline3d cOffset = cPolys.Single(p => p.ObjectId != cSource);
                List<Point3d> cVertices = cOffset.Cast<ObjectId>().Select(id => ((PolylineVertex3d)tr.GetObject(id, OpenMode.ForRead)).Position).ToList();
                tr.Commit();
                Assert.False(cOffset.Closed);
                Point3d[] aExpected = { new Point3d(0, 1, 2.5), new Point3d(9, 1, 2.5), new Point3d(9, 10, 4.5) };
                Assert.Equal(aExpected.Length, cVertices.Count);
                for (int i = 0; i < aExpected.Length; i++)
                    Assert.True(cVertices[i].IsEqualTo(aExpected[i], new Tolerance(1e-6, 1e-6)), cVertices[i].ToString());
            }
        }

        [Fact]
        public void SurfaceUnion_joins_the_faces_of_the_layer_chosen_to_the_model_in_a_new_surface()
        {
            AnpPaletteMainUc cPalette = Palette();
            Model("Rilievo", "TERRENO", new Face(new Point3d(0, 0, 0), new Point3d(10, 0, 1), new Point3d(10, 10, 2), true, true, true, true),
                                         new Face(new Point3d(0, 0, 0), new Point3d(10, 10, 2), new Point3d(0, 10, 1), true, true, true, true));
            AnpLayerMng.Create("STRADA", out ObjectId _);
            Add(new Face(new Point3d(20, 0, 0), new Point3d(30, 0, 0), new Point3d(30, 10, 0), true, true, true, true) { Layer = "STRADA" });
            Messages.Clear();
            string csName = null;
            string[] aLayers = null;

            Drive<AnpSurfaceUnionDlg>(() => Field<ToolStripMenuItem>(cPalette, "m_mnuSurfaceUnion").PerformClick(), d =>
            {
                csName = Field<TextBox>(d, "m_txtName").Text;
                var cLayers = Field<CheckedListBox>(d, "m_clbLayers");
                aLayers = cLayers.Items.Cast<string>().ToArray();
                cLayers.SetItemChecked(cLayers.Items.IndexOf("STRADA"), true);
                Field<NumericUpDown>(d, "m_numColor").Value = 5;
                Field<CheckBox>(d, "m_chkIncludeSurfaces").Checked = true;
            });
            // nome libero proposto; i layer offerti sono quelli fuori dal modello
            Assert.Equal(AnpCustomResourceText("msgSupUn") + "1", csName);
            Assert.Equal(new[] { "0", "STRADA" }, aLayers.OrderBy(c => c));
            // la superficie: blocco con i suoi dati e gruppo con i triangoli del modello e le facce del layer scelto, sul suo layer
            string csLayer = AnpCommon.LayerSuperfici + "_" + csName.ToUpper();
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord cBlock = bt.Cast<ObjectId>().Select(id => (BlockTableRecord)tr.GetObject(id, OpenMode.ForRead))
                    .Single(b => b.Name.StartsWith("ANP_SUPERFICIE_" + csName.ToUpper() + "_"));
                var db2 = Program.AnpDocument.Database;
                Assert.True(db2.GetXData(cBlock.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_NAME", out string csSurf));
                Assert.Equal(csName, csSurf);
                db2.GetXData(cBlock.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERNAME", out string csSurfLayer);
                Assert.Equal(csLayer, csSurfLayer);
                db2.GetXData(cBlock.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEX", out string csColor);
                Assert.Equal("5", csColor);
                db2.GetXData(cBlock.ObjectId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_GPID", out string csGroup);
                var cGroups = (DBDictionary)tr.GetObject(db.GroupDictionaryId, OpenMode.ForRead);
                Group cGroup = cGroups.Cast<DBDictionaryEntry>().Select(e => (Group)tr.GetObject(e.Value, OpenMode.ForRead))
                    .Single(g => g.Handle.Value.ToString() == csGroup);
                List<Face> cFaces = cGroup.GetAllEntityIds().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Face>().ToList();
                Assert.Equal(3, cFaces.Count);
                Assert.All(cFaces, f => Assert.Equal(csLayer, f.Layer));
                Assert.Contains(cFaces, f => f.GetVertexAt(0) == new Point3d(20, 0, 0) && f.GetVertexAt(2) == new Point3d(30, 10, 0));
                Assert.Contains(cFaces, f => f.GetVertexAt(1) == new Point3d(0, 10, 1));
                tr.Commit();
            }
        }
    }
}
