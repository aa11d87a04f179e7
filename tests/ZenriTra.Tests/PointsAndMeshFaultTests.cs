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
    // Punti e poligonali (testi del gruppo punti, importazione da file, allineamento della nuvola alla traccia,
    // verso di un anello) provati su dati semplici: il test guarda il risultato del lavoro.
    [Collection("AcadHost")]
    public class PointsAndMeshFaultTests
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
            Messages.Clear();
            return Program.MainPalette;
        }

        // Metodo statico di una classe interna del plug-in.
        private static object Static(string csType, string csMethod, params object[] aArgs) =>
            typeof(Program).Assembly.GetType("ZenriTra." + csType, true).GetMethods(Any)
                .Single(m => m.Name == csMethod && m.GetParameters().Length == aArgs.Length).Invoke(null, aArgs);

        private static List<T> ModelSpace<T>() where T : Entity
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => !e.IsErased).ToList();
        }

        [Fact]
        public void PointsCheckText_opens_on_the_scale_saved_for_the_group_and_keeps_it_on_ok()
        {
            AnpPaletteMainUc cPalette = Palette();
            Static("AnpPointsMng", "CreateGroupPoints", "Rilievo", new List<AnpPoint>(), false, "");
            Program.AnpDocument.Database.LoadGroupsPointsFromDb(out List<AnpGroupPoints> cGroups);
            ObjectId cBlock = cGroups.Single(g => g.Name == "Rilievo").ObjectId;
            // testi alti 2 in scala 1:500, salvati come li salva la dialog
            Program.AnpDocument.Database.SetXData(cBlock, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_HTEXT", 2.0.ToString());
            Program.AnpDocument.Database.SetXData(cBlock, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_STEXT", 0.5.ToString());
            cPalette.InitializeControl(true);
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            var cStack = new Stack<TreeNode>(cTree.Nodes.Cast<TreeNode>());
            while (cTree.SelectedNode?.Tag as AnpGroupPoints == null && cStack.Count > 0)
            {
                TreeNode n = cStack.Pop();
                if (n.Tag is AnpGroupPoints g && g.Name == "Rilievo") cTree.SelectedNode = n;
                foreach (TreeNode c in n.Nodes) cStack.Push(c);
            }

            decimal dScale = 0, dHeight = 0;
            Drive<AnpPointsCheckTextDlg>(() => Field<ToolStripMenuItem>(cPalette, "m_mnuPointsCheckText").PerformClick(), d =>
            {
                dScale = Field<NumericUpDown>(d, "m_NumScale").Value;
                dHeight = Field<NumericUpDown>(d, "m_numFontSize").Value;
                // OK fuori dal tick (il pulsante sta in un campo locale del designer)
                d.BeginInvoke((Action)(() => ((Button)d.Controls.Find("m_btnOk", true).Single()).PerformClick()));
            }, null);

            Assert.Equal(500m, dScale);
            Assert.Equal(2m, dHeight);
            Assert.True(Program.AnpDocument.Database.GetXData(cBlock, AnpCommon.AppXDataName, "ANP_GROUPPOINTS_STEXT", out string csScale));
            Assert.Equal(0.5, Convert.ToDouble(csScale));
        }

        [Fact]
        public void PointsInport_draws_each_point_of_the_file_once_whatever_the_blank_lines()
        {
            Palette();
            string csFile = Path.Combine(Path.GetTempPath(), "zenritra_punti_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(csFile, new[] { "P1 10 20 5", "", "P2 30 40 6", "" });
            try
            {
                var cDlg = new AnpPointsInportDlg();
                // il file scelto nella dialog, formato PENZ (numero, X, Y, Z) dalla lista, separatore vuoto (spazi), OK
                Field<TextBox>(cDlg, "m_txtFilePath").Text = csFile;
                Field<ComboBox>(cDlg, "m_cmbFormatFile").SelectedItem = "PENZ";
                Call(cDlg, "m_btnOk_Click", null, EventArgs.Empty);
            }
            finally { File.Delete(csFile); }

            Assert.Equal(new[] { new Point3d(10, 20, 5), new Point3d(30, 40, 6) },
                ModelSpace<DBPoint>().Select(p => p.Position).OrderBy(p => p.X).ToArray());
        }

        [Fact]
        public void PointsMatch_aligns_on_a_later_sweep_pair_when_the_first_of_the_right_length_fails_the_height()
        {
            Palette();
            ObjectId cCloud = Add(new DBPoint(new Point3d(0, 0, 0)));
            var cTrack = new List<Point3d> { new Point3d(0, 0, 0), new Point3d(10, 0, 0) };
            // il primo tratto della sweep è lungo quanto la traccia ma sale di 0.5; il secondo è lungo e piano come lei
            var cSweep = new List<Point3d> { new Point3d(0, 0, 0), new Point3d(10, 0, 0.5), new Point3d(20, 0, 0.5) };

            Assert.True(AnpPointsMatchMng.Create(cTrack, cSweep, cCloud), AnpPointsMatchMng.LastError);
        }

        [Fact]
        public void GetCCW_is_true_for_a_counter_clockwise_ring_and_false_for_a_clockwise_one()
        {
            var cCcw = new List<Point2d> { new Point2d(0, 0), new Point2d(1, 0), new Point2d(1, 1), new Point2d(0, 1) };
            var cCw = Enumerable.Reverse(cCcw).ToList();

            Assert.True((bool)Static("AnpPolylineMng", "GetCCW", cCcw));
            Assert.False((bool)Static("AnpPolylineMng", "GetCCW", cCw));
        }
    }
}
