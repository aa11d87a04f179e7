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
    }
}
