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
    // Lavori della palette e comandi di disegno (retini, gruppi, modelli, sezioni del profilo) provati come li
    // avvia l'utente, su dati semplici: il test guarda il risultato del lavoro.
    [Collection("AcadHost")]
    public class PaletteModelFaultTests
    {
        /// <summary>Una sessione senza palette: fnDraw fa il disegno e restituisce ciò che l'utente digita.</summary>
        private static string Run(Func<Database, string> fnDraw)
        {
            var output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Output = output;
            CommandHost.Reset();
            string script = fnDraw(CommandHost.ActiveDocument.Database);
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            CommandHost.Input = new StringReader(script);
            CommandHost.RunScript();
            return output.ToString();
        }

        private static ObjectId Pline(bool bClosed, params double[] aXY)
        {
            var cPoly = new Polyline { Closed = bClosed };
            for (int i = 0; i < aXY.Length; i += 2) cPoly.AddVertexAt(i / 2, new Point2d(aXY[i], aXY[i + 1]), 0, 0, 0);
            return Add(cPoly);
        }

        private static List<T> ModelSpace<T>() where T : Entity
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => !e.IsErased).ToList();
        }

        // Sessione nuova con la palette caricata.
        private static AnpPaletteMainUc Session()
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            Messages.Clear();
            return Program.MainPalette;
        }

        private static void Click(object o, string csName)
        {
            object c = Field<object>(o, csName);
            if (c is ToolStripMenuItem cItem) cItem.PerformClick();
            else ((Button)c).PerformClick();
        }

        private static void Ok(Form d) => ((Button)d.Controls.Find("m_btnOk", true).Single()).PerformClick();

        // Terreno di due facce 3D sul quadrato d x d (quota z = fnZ(x, y) ai vertici) e il modello che lo raccoglie.
        private static void Terrain(double d, Func<double, double, double> fnZ)
        {
            AnpLayerMng.Create("TERRENO", out ObjectId _);
            Func<double, double, Point3d> P = (x, y) => new Point3d(x, y, fnZ(x, y));
            Add(new Face(P(0, 0), P(d, 0), P(d, d), true, true, true, true) { Layer = "TERRENO" });
            Add(new Face(P(0, 0), P(d, d), P(0, d), true, true, true, true) { Layer = "TERRENO" });
            Assert.True(AnpModelMng.CreateModel("Rilievo", "TERRENO"));
        }

        private static IEnumerable<TreeNode> All(TreeNodeCollection cNodes) => cNodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        // Sceglie nel tree della palette (rifatto) il nodo del primo oggetto del tipo dato.
        private static void SelectNode<T>(AnpPaletteMainUc cPalette)
        {
            cPalette.InitializeControl(true);
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            cTree.SelectedNode = All(cTree.Nodes).First(n => n.Tag is T);
        }

        // Il profilo del terreno lungo l'asse, fatto da ANPPROFILE e disegnato in 100,100.
        private static AnpProfile Profile(ObjectId cAxis)
        {
            CommandHost.Input = new StringReader(cAxis.Handle + "\n100,100\n");
            Drive<AnpProfileDlg>(() => CommandHost.Execute("ANPPROFILE"), d =>
            {
                Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                Click(d, "m_cBtnSelPolyLine");
                if (!d.IsDisposed && d.Visible) d.Close();
            }, null);
            Program.AnpDocument.Database.LoadProfilesFromDb(out List<AnpProfile> cProfiles);
            return Assert.Single(cProfiles);
        }

        // La dialog delle sezioni del profilo: ogni 10, larghe 5 per lato; OK fuori dal tick.
        private static void FillSectionsGroup(AnpSectionsGroupDlg d)
        {
            Field<NumericUpDown>(d, "m_NumDist").Value = 10;
            Field<NumericUpDown>(d, "m_NumProfSin").Value = 5;
            Field<NumericUpDown>(d, "m_NumProfDex").Value = 5;
            d.BeginInvoke((Action)(() => Ok(d)));
        }

        // Finestre di un altro tipo aperte durante un Drive: un timer a parte le guida, una volta ciascuna; il Drive le
        // lascia stare. Dispose ferma il timer.
        private sealed class Also<TForm> : IDisposable where TForm : Form
        {
            private readonly Timer m_cTimer = new Timer { Interval = 100 };
            private readonly HashSet<Form> m_cDone = new HashSet<Form>();

            public Also(Action<TForm> fnAct)
            {
                Nested.Add(typeof(TForm));
                m_cTimer.Tick += (s, e) =>
                {
                    foreach (TForm f in Application.OpenForms.OfType<TForm>().Where(f => f.Visible && m_cDone.Add(f)).ToArray()) fnAct(f);
                };
                m_cTimer.Start();
            }

            public void Dispose()
            {
                m_cTimer.Dispose();
                Nested.Remove(typeof(TForm));
            }
        }

        [Fact]
        public void Hatch2pline_keeps_a_hatch_whose_only_loop_gives_no_outline()
        {
            string log = Run(db =>
            {
                // il retino di un contorno aperto: il suo unico loop non è chiuso e non dà polilinea
                ObjectId cEdge = Pline(false, 0, 0, 4, 0, 4, 3);
                var h = new Hatch();
                Add(h);
                h.AppendLoop(HatchLoopTypes.External | HatchLoopTypes.NotClosed, new ObjectIdCollection(new[] { cEdge }));
                return "HATCH2PLINE\n";
            });

            // nessuna polilinea fatta, quindi il retino resta nel disegno e non è contato fra i convertiti
            Assert.Contains("Completato: 0 hatch → 0 polilinee. (1 loop ignorati)", log);
            Assert.Single(ModelSpace<Hatch>());
        }

        [Fact]
        public void CreateSections_stores_each_section_at_its_progressive_along_the_profile()
        {
            AnpPaletteMainUc cPalette = Session();
            Terrain(40, (x, y) => x / 2);
            AnpProfile cProfile = Profile(Pline(false, 5, 20, 35, 20));
            SelectNode<AnpProfile>(cPalette);
            Drive<AnpSectionsGroupDlg>(() => Click(cPalette, "m_MnuCreaSections"), FillSectionsGroup, null);

            // le sezioni rilette dal disegno stanno a 0, 10, 20 e 30 lungo l'asse lungo 30
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out List<AnpSection> cSections);
            Assert.Equal(new[] { 0.0, 10.0, 20.0, 30.0 }, cSections.Select(s => Math.Round(s.Progressive, 6)).OrderBy(p => p));
        }

        [Fact]
        public void Raggruppa_gives_the_new_group_a_name_no_group_of_the_drawing_has()
        {
            ObjectId cOld = ObjectId.Null;
            Run(db =>
            {
                string a = Add(new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0))).Handle.ToString();
                string b = Add(new Line(new Point3d(0, 1, 0), new Point3d(1, 1, 0))).Handle.ToString();
                cOld = Add(new Line(new Point3d(0, 2, 0), new Point3d(1, 2, 0)));
                // il disegno ha già un gruppo "Gruppo2" (il "Gruppo1" di prima è stato tolto)
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var cGroups = (DBDictionary)tr.GetObject(db.GroupDictionaryId, OpenMode.ForWrite);
                    var cGroup = new Group("", true);
                    cGroups.SetAt("Gruppo2", cGroup);
                    tr.AddNewlyCreatedDBObject(cGroup, true);
                    cGroup.Name = "Gruppo2";
                    cGroup.Append(new ObjectIdCollection(new[] { cOld }));
                    tr.Commit();
                }
                return "RAGGRUPPA\n" + a + " " + b + "\n";
            });

            // le due linee scelte vanno in un gruppo nuovo, "Gruppo3"; il "Gruppo2" resta con la sua sola linea
            Database cDb = CommandHost.ActiveDocument.Database;
            using (Transaction tr = cDb.TransactionManager.StartTransaction())
            {
                var cGroups = (DBDictionary)tr.GetObject(cDb.GroupDictionaryId, OpenMode.ForRead);
                Assert.Equal(new[] { cOld }, ((Group)tr.GetObject(cGroups.GetAt("Gruppo2"), OpenMode.ForRead)).GetAllEntityIds());
                Assert.True(cGroups.Contains("Gruppo3"));
                Assert.Equal(2, ((Group)tr.GetObject(cGroups.GetAt("Gruppo3"), OpenMode.ForRead)).GetAllEntityIds().Length);
            }
        }

        [Fact]
        public void Anpmodel_refused_for_an_empty_name_leaves_no_transaction_open()
        {
            Session();
            // OK senza nome: la dialog lo rifiuta con un avviso, poi l'utente la chiude
            Drive<AnpModelDlg>(() => CommandHost.Execute("ANPMODEL"), d =>
            {
                Field<TextBox>(d, "m_txtName").Text = "";
                d.BeginInvoke((Action)(() => { Ok(d); d.Close(); }));
            }, null);

            // nessun modello fatto e nessuna transazione lasciata aperta sul disegno
            Assert.NotEmpty(Messages);
            Program.AnpDocument.Database.LoadModelsFromDb(out List<AnpModel> cModels);
            Assert.Empty(cModels);
            Assert.Equal(0, CommandHost.ActiveDocument.Database.TransactionManager.NumberOfActiveTransactions);
        }

        [Fact]
        public void Anpmodel_refused_for_an_empty_name_stays_open_and_makes_the_model_once_named()
        {
            Session();
            AnpLayerMng.Create("TERRENO", out ObjectId _);
            bool bOpen = false;
            // OK senza nome fuori dal tick, così l'avviso si chiude; poi, se la dialog resta aperta (nessun esito
            // dato), il nome e di nuovo OK
            Drive<AnpModelDlg>(() => CommandHost.Execute("ANPMODEL"), d =>
            {
                foreach (ListViewItem item in Field<ListView>(d, "m_cLVLayers").Items)
                    item.Checked = item.Text == "TERRENO";
                Field<TextBox>(d, "m_txtName").Text = "";
                d.BeginInvoke((Action)(() =>
                {
                    Ok(d);
                    bOpen = d.DialogResult == DialogResult.None;
                    if (!bOpen) return;
                    Field<TextBox>(d, "m_txtName").Text = "Rilievo";
                    Ok(d);
                }));
            }, null);

            // il modello è fatto con il nome dato e il layer scelto
            Assert.Single(Messages);
            Assert.True(bOpen);
            Program.AnpDocument.Database.LoadModelsFromDb(out List<AnpModel> cModels);
            AnpModel cModel = Assert.Single(cModels);
            Assert.Equal("Rilievo", cModel.Name);
            Assert.Equal(new[] { "TERRENO" }, cModel.Layers.Select(l => l.Name));
        }

        [Fact]
        public void DrawSections_draws_the_sections_the_user_makes_when_the_profile_had_none()
        {
            AnpPaletteMainUc cPalette = Session();
            Terrain(40, (x, y) => x / 2);
            AnpProfile cProfile = Profile(Pline(false, 5, 20, 35, 20));
            SelectNode<AnpProfile>(cPalette);
            CommandHost.Input = new StringReader("200,0\n");

            // il profilo non ha sezioni: "Disegna sezioni" apre la dialog che le crea, poi quella che le disegna
            using (new Also<AnpSectionsGroupDlg>(FillSectionsGroup))
                Drive<AnpSectionsDrawDlg>(() => Click(cPalette, "m_MnuDrawSections"), d => Ok(d), null);

            // le quattro sezioni create sono disegnate dal punto scelto
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out List<AnpSection> cSections);
            Assert.Equal(4, cSections.Count);
            Assert.All(cSections, s => Assert.NotEqual(Point3d.Origin, s.PointRef));
        }
    }
}
