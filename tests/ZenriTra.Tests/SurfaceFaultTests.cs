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
    // Lavori delle superfici (voci della palette sulla superficie scelta) provati come li avvia l'utente, su un
    // terreno semplice: il test guarda ciò che il lavoro lascia nel disegno e nel documento.
    [Collection("AcadHost")]
    public class SurfaceFaultTests
    {
        // Sessione nuova: il terreno di 2 facce 3D (z = x / 2) sul quadrato 10 x 10 nel layer TERRENO, il modello
        // "Rilievo", la sua superficie fatta con ANPSURFACE (senza contorno) e scelta nell'albero della palette.
        private static AnpPaletteMainUc Surface(out AnpSurface cSurface)
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            AnpPaletteMainUc cPalette = Program.MainPalette;
            AnpLayerMng.Create("TERRENO", out ObjectId _);
            Func<double, double, Point3d> P = (x, y) => new Point3d(x, y, x / 2);
            Add(new Face(P(0, 0), P(10, 0), P(10, 10), true, true, true, true) { Layer = "TERRENO" });
            Add(new Face(P(0, 0), P(10, 10), P(0, 10), true, true, true, true) { Layer = "TERRENO" });
            Assert.True(AnpModelMng.CreateModel("Rilievo", "TERRENO"));
            Drive<AnpSurfaceDlg>(() => Assert.True(CommandHost.Execute("ANPSURFACE")), d =>
            {
                Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                ((Button)d.Controls.Find("m_btnOk", true).First()).PerformClick();
            }, null);
            cPalette.InitializeControl(true);
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            Func<TreeNodeCollection, IEnumerable<TreeNode>> fnAll = null;
            fnAll = c => c.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(fnAll(n.Nodes)));
            cTree.SelectedNode = fnAll(cTree.Nodes).First(n => n.Tag is AnpSurface);
            cSurface = (AnpSurface)cTree.SelectedNode.Tag;
            Messages.Clear();
            return cPalette;
        }

        // Una dialog che nessun lavoro apre: il Drive con questa chiude soltanto i messaggi (il loro testo in Messages).
        private sealed class NoDialog : Form { }

        private static void Click(AnpPaletteMainUc cPalette, string csMenu) => Field<ToolStripMenuItem>(cPalette, csMenu).PerformClick();

        private static List<T> ModelSpace<T>() where T : Entity
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => !e.IsErased).ToList();
        }

        [Fact]
        public void PointOnTriangles_picked_outside_the_surface_ends_without_a_point_at_the_not_found_elevation()
        {
            AnpPaletteMainUc cPalette = Surface(out AnpSurface cSurface);

            // il punto 50,50 (quota 0) è fuori dai triangoli: nessuna quota, nessuna dialog dell'offset, nessun punto
            CommandHost.Input = new StringReader("50,50\n");
            var cDlg = Drive<ZenriTra.Dialogs.Superfici.AnpSurfacePointOnSurfaceDlg>(() => Click(cPalette, "m_mnuSurfacePointonTriangles"),
                d => d.Offset = 1, bMustShow: false);
            Assert.Null(cDlg);
            Assert.DoesNotContain(ModelSpace<DBPoint>(), p => p.Layer == cSurface.Name + "_OFFSET");
            Assert.DoesNotContain(ModelSpace<DBPoint>(), p => p.Position.Z < -9000);
        }

        [Fact]
        public void DeletePointsOnBorder_of_a_surface_without_border_leaves_no_undo_mark_open()
        {
            AnpPaletteMainUc cPalette = Surface(out AnpSurface _);
            var cAcadDoc = (AcadDocumentCom)ComBridge.Unwrap(CommandHost.ActiveDocument.AcadDocument);
            int nOpen = cAcadDoc.OpenUndoMarks;

            // la superficie non ha contorno: il lavoro lo dice e finisce, chiudendo il gruppo di annullamento aperto
            Drive<NoDialog>(() => Click(cPalette, "m_mnuDelPointsOnBorder"), d => { }, null, false);
            Assert.Single(Messages);
            Assert.Equal(nOpen, cAcadDoc.OpenUndoMarks);
        }

        [Fact]
        public void TrianglesArea_cancelled_at_the_labels_question_leaves_no_transaction_open()
        {
            AnpPaletteMainUc cPalette = Surface(out AnpSurface _);

            // aree dei triangoli della superficie: alla domanda sui testi l'utente risponde Annulla (la finestra si chiude)
            Drive<NoDialog>(() => Click(cPalette, "m_mnuSurfCalcAreeTriangles"), d => { }, null, false);
            Assert.Single(Messages);
            Assert.Null(AnpTransactionMng.m_ta);
        }
    }
}
