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
    // Profili fatti come li fa l'utente (ANPPROFILE, le voci della palette e le loro dialog): il test guarda il profilo
    // disegnato e riletto dal disegno.
    [Collection("AcadHost")]
    public class ProfileFaultTests
    {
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

        // Terreno di due facce 3D sul quadrato d x d (quota z = fnZ(x, y) ai vertici) e il modello che lo raccoglie.
        private static void Terrain(double d, Func<double, double, double> fnZ)
        {
            AnpLayerMng.Create("TERRENO", out ObjectId _);
            Func<double, double, Point3d> P = (x, y) => new Point3d(x, y, fnZ(x, y));
            Add(new Face(P(0, 0), P(d, 0), P(d, d), true, true, true, true) { Layer = "TERRENO" });
            Add(new Face(P(0, 0), P(d, d), P(0, d), true, true, true, true) { Layer = "TERRENO" });
            Assert.True(AnpModelMng.CreateModel("Rilievo", "TERRENO"));
        }

        private static ObjectId Pline(params double[] aXY)
        {
            var cPoly = new Polyline();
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

        // Le finestre di messaggio aperte durante un Drive: un timer a parte vi preme il pulsante col testo della risposta
        // data e ne annota il messaggio; il Drive le lascia stare. Dispose ferma il timer.
        private sealed class Answer : IDisposable
        {
            private static readonly Type MessageBoxForm = typeof(MessageBox).Assembly.GetTypes().Single(t => t.Name == "MessageBoxForm");
            private readonly Timer m_cTimer = new Timer { Interval = 100 };
            public readonly List<string> Texts = new List<string>();

            public Answer(DialogResult eAnswer)
            {
                Nested.Add(MessageBoxForm);
                m_cTimer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && MessageBoxForm.IsInstanceOfType(f)).ToArray())
                    {
                        Texts.Add((string)f.GetType().GetField("msgbox_text", Any).GetValue(f));
                        f.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == eAnswer.ToString()).PerformClick();
                    }
                };
                m_cTimer.Start();
            }

            public void Dispose()
            {
                m_cTimer.Dispose();
                Nested.Remove(MessageBoxForm);
            }
        }

        [Fact]
        public void Anpprofile_with_the_enel_table_retried_in_its_dialog_draws_the_enel_rows_once()
        {
            Session();
            Terrain(10, (x, y) => x / 2);
            ObjectId cAxis = Pline(1, 5, 9, 5);
            object oEnel = Setting("g_bProfiloEnel");
            // la prima scelta della polilinea annullata (Esc), la seconda fatta: il profilo in 100,100
            CommandHost.Input = new StringReader("*Cancel*\n" + cAxis.Handle + "\n100,100\n");
            try
            {
                Drive<AnpProfileDlg>(() => CommandHost.Execute("ANPPROFILE"), d =>
                {
                    Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                    Field<CheckBox>(d, "m_ckProfileEnel").Checked = true;
                    Click(d, "m_cBtnSelPolyLine");
                    Click(d, "m_cBtnSelPolyLine");
                    if (!d.IsDisposed && d.Visible) d.Close();
                }, null);
            }
            finally { Setting("g_bProfiloEnel", oEnel); }

            // le sette finche Enel, una volta sola, nel profilo riletto e nel disegno
            Program.AnpDocument.Database.LoadProfilesFromDb(out List<AnpProfile> cProfiles);
            AnpProfile cProfile = Assert.Single(cProfiles);
            Assert.Single(cProfile.Finche.FincheNuove, "N. SOSTEGNI@Orizzontale");
            Assert.Single(cProfile.Finche.FincheNuove, "COLTURE@Orizzontale");
            Assert.Single(ModelSpace<DBText>(), t => t.TextString == "N. SOSTEGNI");
        }

        [Fact]
        public void Anpprofile_enel_at_horizontal_scale_2_gives_the_design_progressives_in_metres()
        {
            Session();
            Terrain(40, (x, y) => x / 2);
            // il modello di progetto: piano a quota 10 sullo stesso quadrato
            AnpLayerMng.Create("PROGETTO", out ObjectId _);
            Add(new Face(new Point3d(0, 0, 10), new Point3d(40, 0, 10), new Point3d(40, 40, 10), true, true, true, true) { Layer = "PROGETTO" });
            Add(new Face(new Point3d(0, 0, 10), new Point3d(40, 40, 10), new Point3d(0, 40, 10), true, true, true, true) { Layer = "PROGETTO" });
            Assert.True(AnpModelMng.CreateModel("Progetto", "PROGETTO"));
            // l'asse lungo 30 m attraversa la diagonale delle facce a 15 m dall'inizio
            ObjectId cAxis = Pline(5, 20, 35, 20);
            string[] aSettings = { "g_bProfiloEnel", "g_dProfiloScalaX", "g_dProfiloScalaY", "g_bProfileViewFincaDistProgrProg", "g_bProfileViewFincaQuoteProg" };
            object[] aSaved = aSettings.Select(n => Setting(n)).ToArray();
            Setting("g_bProfileViewFincaDistProgrProg", true);
            Setting("g_bProfileViewFincaQuoteProg", false);
            CommandHost.Input = new StringReader(cAxis.Handle + "\n100,100\n");
            try
            {
                // profilo Enel in scala orizzontale 1:2000 (1 unità di disegno ogni 2 m) con le progressive del progetto (senza le sue quote)
                Drive<AnpProfileDlg>(() => CommandHost.Execute("ANPPROFILE"), d =>
                {
                    var cModels = Field<ComboBox>(d, "m_cmbModelli");
                    cModels.SelectedItem = cModels.Items.Cast<AnpModel>().Single(m => m.Name == "Rilievo");
                    var cProj = Field<ComboBox>(d, "m_cmbModelliProj");
                    cProj.SelectedItem = cProj.Items.Cast<AnpModel>().Single(m => m.Name == "Progetto");
                    Field<CheckBox>(d, "m_ckProfileEnel").Checked = true;
                    Field<NumericUpDown>(d, "m_NumScalaX").Value = 2000;
                    Field<NumericUpDown>(d, "m_NumScalaY").Value = 2000;
                    Click(d, "m_cBtnSelPolyLine");
                    if (!d.IsDisposed && d.Visible) d.Close();
                }, null);
            }
            finally
            {
                for (int i = 0; i < aSettings.Length; i++) Setting(aSettings[i], aSaved[i]);
            }

            // le progressive del progetto lungo l'asse: 0, 15 e 30 m
            string csLayer = AnpCommon.LayerProfiliProgQuot;
            List<double> cValues = ModelSpace<DBText>().Where(t => t.Layer == csLayer && t.Rotation != 0)
                .Select(t => double.Parse(t.TextString)).ToList();
            Assert.Equal(new[] { 0, 15, 30.0 }, cValues.OrderBy(v => v));
        }

        [Fact]
        public void Anpprofile_declined_on_a_polyline_off_the_model_leaves_no_profile_block_and_its_dialog_open()
        {
            Session();
            Terrain(10, (x, y) => x / 2);
            // l'asse è fuori dal terreno: alla domanda se continuare l'utente risponde No
            ObjectId cAxis = Pline(20, 5, 30, 5);
            CommandHost.Input = new StringReader(cAxis.Handle + "\n100,100\n");
            bool bStaysOpen = false;
            using (var cAnswer = new Answer(DialogResult.No))
            {
                Drive<AnpProfileDlg>(() => CommandHost.Execute("ANPPROFILE"), d =>
                {
                    Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                    Click(d, "m_cBtnSelPolyLine");
                    bStaysOpen = !d.IsDisposed && d.Visible;
                    if (bStaysOpen) d.Close();
                }, null);
                Assert.Single(cAnswer.Texts);
            }

            // nessun blocco di profilo lasciato nel disegno e la dialog resta aperta per un altro tentativo
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                Assert.DoesNotContain(bt.Cast<ObjectId>().Select(id => ((BlockTableRecord)tr.GetObject(id, OpenMode.ForRead)).Name), n => n.StartsWith("ANP_PROFILE_"));
            }
            Assert.True(bStaysOpen);
        }

        [Fact]
        public void Profile_redrawn_from_its_properties_keeps_the_stakes_in_projection_chosen_in_anpprofile()
        {
            AnpPaletteMainUc cPalette = Session();
            Terrain(10, (x, y) => x / 2);
            ObjectId cAxis = Pline(1, 5, 9, 5);
            object oProj = Setting("g_bProfiloDrawPicchProj");
            CommandHost.Input = new StringReader(cAxis.Handle + "\n100,100\n");
            try
            {
                // i picchetti in proiezione scelti in ANPPROFILE (proiettati sul profilo, non sul terreno)
                Drive<AnpProfileDlg>(() => CommandHost.Execute("ANPPROFILE"), d =>
                {
                    Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                    Field<CheckBox>(d, "m_ckDrawPicchettiProj").Checked = true;
                    Click(d, "m_cBtnSelPolyLine");
                    if (!d.IsDisposed && d.Visible) d.Close();
                }, null);
            }
            finally { Setting("g_bProfiloDrawPicchProj", oProj); }

            // il profilo ridisegnato dalla dialog delle sue proprietà
            cPalette.InitializeControl(true);
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            Func<TreeNodeCollection, IEnumerable<TreeNode>> fnAll = null;
            fnAll = c => c.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(fnAll(n.Nodes)));
            cTree.SelectedNode = fnAll(cTree.Nodes).First(n => n.Tag is AnpProfile);
            Drive<AnpProfileFromFileDlg>(() => Click(cPalette, "m_mnuProfiloFileProprieta"), d =>
            {
                Click(d, "m_btnDrawProfile");
                if (!d.IsDisposed && d.Visible) d.Close();
            }, null);

            Program.AnpDocument.Database.LoadProfilesFromDb(out List<AnpProfile> cProfiles);
            AnpProfile cProfile = Assert.Single(cProfiles);
            Assert.True(cProfile.DrawPicchettiProj);
            Assert.False(cProfile.ProjOnTerrain);
        }

        [Fact]
        public void ProfileExport_separator_picked_from_the_list_is_the_one_the_export_uses()
        {
            var cDlg = new AnpProfileExportDlg(false);
            Field<ComboBox>(cDlg, "m_cmbSeparetor").SelectedItem = ";";
            Call(cDlg, "m_btnOk_Click", null, EventArgs.Empty);
            Assert.Equal(";", cDlg.Separator);
        }
    }
}
