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
using static ZenriTra.Tests.LidarAndSettingsDialogTests;

namespace ZenriTra.Tests
{
    // Altre dialog di ZenriTra aperte dal loro lavoro: un timer trova la dialog aperta, ne imposta i controlli e
    // preme OK; il test guarda che il lavoro vada avanti con ciò che la dialog gli dà.
    [Collection("AcadHost")]
    public class TrianglesAndCurvesDialogTests
    {
        // fnJob apre la dialog TForm: fill la riempie e si preme csOk (null: fill la chiude da sé); le altre finestre nuove (messaggi) si chiudono.
        private static TForm Drive<TForm>(Action fnJob, Action<TForm> fill, string csOk = "m_btnOk") where TForm : Form
        {
            TForm cDriven = null;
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
                            if (!cForm.Visible || cForm == cDriven) continue;
                            if (cForm is TForm cDlg && cDriven == null)
                            {
                                cDriven = cDlg;
                                try { fill(cDlg); if (csOk != null) ((Button)cDlg.Controls.Find(csOk, true).First()).PerformClick(); }
                                catch (Exception ex) { cErrors.Add(ex); cDlg.Close(); }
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
            Assert.Empty(cErrors.Where(e => !(e is EntryPointNotFoundException || e is DllNotFoundException)));
            Assert.True(cDriven != null, typeof(TForm).Name + " not shown");
            return cDriven;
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
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                foreach (Entity cEnt in cEntities)
                {
                    cEnt.Layer = csLayer;
                    ms.AppendEntity(cEnt);
                    tr.AddNewlyCreatedDBObject(cEnt, true);
                }
                tr.Commit();
            }
        }

        // Sessione nuova: il terreno di 4 facce 3D (z = x / 2) sul layer TERRENO, il modello "Rilievo" e la palette.
        private static AnpPaletteMainUc Terrain()
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            Func<double, double, Point3d> P = (x, y) => new Point3d(x, y, x / 2);
            Add(CommandHost.ActiveDocument.Database, "TERRENO",
                new Face(P(0, 0), P(5, 0), P(5, 10), true, true, true, true),
                new Face(P(0, 0), P(5, 10), P(0, 10), true, true, true, true),
                new Face(P(5, 0), P(10, 0), P(10, 10), true, true, true, true),
                new Face(P(5, 0), P(10, 10), P(5, 10), true, true, true, true));
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            Assert.True(AnpModelMng.CreateModel("Rilievo", "TERRENO"));
            return Program.MainPalette;
        }

        private static IEnumerable<TreeNode> All(TreeNodeCollection cNodes)
        {
            foreach (TreeNode n in cNodes)
            {
                yield return n;
                foreach (TreeNode c in All(n.Nodes)) yield return c;
            }
        }

        [Fact]
        public void Point_on_triangles_draws_the_picked_point_raised_by_the_offset_given_in_its_dialog()
        {
            AnpPaletteMainUc cPalette = Terrain();
            Drive<AnpSurfaceDlg>(() => Assert.True(CommandHost.Execute("ANPSURFACE")), dlg => Field<ComboBox>(dlg, "m_cmbModelli").SelectedIndex = 0);
            cPalette.InitializeControl();
            var cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            cTree.SelectedNode = All(cTree.Nodes).First(n => n.Tag is AnpSurface);
            string csLayer = ((AnpSurface)cTree.SelectedNode.Tag).Name + "_OFFSET";

            // il punto 3,5 sul terreno (quota 1.5); alla fine dell'input la scelta del punto seguente è annullata
            CommandHost.Input = new StringReader("3,5\n");
            var cDlg = Drive<ZenriTra.Dialogs.Superfici.AnpSurfacePointOnSurfaceDlg>(
                () => Field<ToolStripMenuItem>(cPalette, "m_mnuSurfacePointonTriangles").PerformClick(),
                dlg => dlg.Offset = 1);
            Assert.Equal("1.500", Field<TextBox>(cDlg, "m_txtZ").Text);
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                DBPoint cPoint = Assert.Single(ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<DBPoint>().Where(p => p.Layer == csLayer));
                Assert.Equal(new Point3d(3, 5, 2.5), cPoint.Position);
            }
        }
        [Fact]
        public void Automatic_curves_put_an_arc_of_the_radius_given_in_its_dialog_on_each_bend_of_the_alignment()
        {
            AnpPaletteMainUc cPalette = Terrain();
            var cAxis = new Polyline();
            cAxis.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
            cAxis.AddVertexAt(1, new Point2d(100, 0), 0, 0, 0);
            cAxis.AddVertexAt(2, new Point2d(100, 100), 0, 0, 0);
            Add(CommandHost.ActiveDocument.Database, "ASSE", cAxis);
            CommandHost.Input = new StringReader(cAxis.Handle + "\n");
            Drive<AnpTracciatoDlg>(() => Assert.True(CommandHost.Execute("ANPTRACCIATO")), dlg =>
            {
                Field<ComboBox>(dlg, "m_cmbModelli").SelectedIndex = 0;
                ((Button)dlg.Controls.Find("m_cBtnSelPolyLine", true).First()).PerformClick();
            }, null);
            cPalette.InitializeControl();
            var cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            cTree.SelectedNode = All(cTree.Nodes).First(n => n.Tag is AnpTracciato);

            Drive<AnpTracciatoRadiusDlg>(() => Field<ToolStripMenuItem>(cPalette, "m_mnuTrackCurveAuto").PerformClick(),
                dlg => Field<NumericUpDown>(dlg, "m_numRaggio").Value = 10);
            Assert.Equal(10, Program.Raggio);
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var ms = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                Arc cArc = Assert.Single(ms.Cast<ObjectId>().Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<Arc>().Where(a => !a.IsErased));
                Assert.Equal(10, cArc.Radius, 3);
                // tangente ai due lati della piega in 100,0: centro a 10 da entrambi
                Assert.True(cArc.Center.DistanceTo(new Point3d(90, 10, 0)) < 1e-3, cArc.Center.ToString());
            }
        }
    }
}
