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
    // Lavori di punti e polilinee (importazione, tabella dei punti, decimazione, blocchi su polilinea) avviati come li
    // avvia l'utente: comando nell'host o voce della palette, le dialog guidate da un timer.
    [Collection("AcadHost")]
    public class PointsPolylineFaultTests
    {
        // Sessione nuova con la palette caricata.
        private static AnpPaletteMainUc Palette(string input = "")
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

        // La tabella dei punti aperta dalla voce "nuovo gruppo punti" della palette (non modale).
        private static AnpPointsCoordinateDlg OpenTable(string input = "")
        {
            AnpPaletteMainUc cPalette = Palette(input);
            Form[] cBefore = Application.OpenForms.Cast<Form>().ToArray();
            Field<ToolStripMenuItem>(cPalette, "m_mnuNewGroupPoints").PerformClick();
            return Assert.Single(Application.OpenForms.Cast<Form>().Except(cBefore).OfType<AnpPointsCoordinateDlg>());
        }

        private static List<AnpPoint> Points(AnpPointsCoordinateDlg d) => Field<List<AnpPoint>>(d, "m_cPointsList");

        // Gruppo di punti del plug-in (blocco, gruppo e punti disegnati sul layer del gruppo).
        private static void GroupPoints(string csName, params AnpPoint[] aPoints)
        {
            Static("AnpPointsMng", "CreateGroupPoints", csName, new List<AnpPoint>(), false, "");
            Program.AnpDocument.Database.LoadGroupsPointsFromDb(out List<AnpGroupPoints> cGroups);
            Static("AnpPointsMng", "ReDrawPoints", cGroups.Single(g => g.Name == csName), aPoints.ToList());
        }

        private static object Static(string csType, string csMethod, params object[] aArgs) =>
            typeof(Program).Assembly.GetType("ZenriTra." + csType, true).GetMethods(Any)
                .Single(m => m.Name == csMethod && m.GetParameters().Length == aArgs.Length).Invoke(null, aArgs);

        // Il nodo dell'albero della palette che porta l'oggetto cercato diventa quello scelto.
        private static TreeNode SelectNode(AnpPaletteMainUc cPalette, Func<object, bool> fnTag)
        {
            cPalette.InitializeControl(true);
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            var cStack = new Stack<TreeNode>(cTree.Nodes.Cast<TreeNode>());
            while (cStack.Count > 0)
            {
                TreeNode n = cStack.Pop();
                if (n.Tag != null && fnTag(n.Tag)) { cTree.SelectedNode = n; return n; }
                foreach (TreeNode c in n.Nodes) cStack.Push(c);
            }
            throw new InvalidOperationException("node not found");
        }

        private sealed class NoDialog : Form { }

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
        public void PointsCoordinate_proposes_the_next_number_after_a_point_given_a_decimal_name()
        {
            AnpPointsCoordinateDlg d = OpenTable();
            try
            {
                // il primo punto, chiamato 2.5 dall'utente; il secondo riceve il numero seguente
                Drive<AnpPointsModifyPntDlg>(() => Call(d, "m_linkAddPoint_LinkClicked", null, null), p =>
                {
                    Field<TextBox>(p, "m_txtName").Text = "2.5";
                    Field<TextBox>(p, "m_txtX").Text = "10";
                });
                string csProposed = null;
                Drive<AnpPointsModifyPntDlg>(() => Call(d, "m_linkAddPoint_LinkClicked", null, null), p =>
                {
                    csProposed = Field<TextBox>(p, "m_txtName").Text;
                    Field<TextBox>(p, "m_txtX").Text = "20";
                });

                Assert.Equal(Field<TextBox>(d, "m_txtPrefix").Text + "3", csProposed);
                Assert.Equal(new[] { 10.0, 20.0 }, Points(d).Select(p => p.Point.X).ToArray());
            }
            finally { d.Close(); }
        }

        [Fact]
        public void PointsCoordinate_leaves_out_the_point_picked_in_the_drawing_when_its_dialog_is_cancelled()
        {
            AnpPointsCoordinateDlg d = OpenTable("5,6,7\n");
            try
            {
                // "aggiungi punti dalla grafica": il punto preso nel disegno, poi Annulla nella dialog del punto
                Drive<AnpPointsModifyPntDlg>(() => Call(d, "linkLabel1_LinkClicked", null, null), p => p.DialogResult = DialogResult.Cancel, null);

                Assert.Empty(Points(d));
                Assert.True(d.Enabled);
            }
            finally { d.Close(); }
        }

        [Fact]
        public void PointsImport_keeps_in_the_group_the_points_of_every_text_file_imported_together()
        {
            Palette();
            string csFile1 = Path.Combine(Path.GetTempPath(), "zenritra_punti_a_" + Guid.NewGuid().ToString("N") + ".txt");
            string csFile2 = Path.Combine(Path.GetTempPath(), "zenritra_punti_b_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(csFile1, "10 20 1.5\n11 21 2.5\n");
            File.WriteAllText(csFile2, "30 40 3.5\n31 41 4.5\n32 42 5.5\n");
            string csGroup = null;
            try
            {
                // i due file come li elenca "Aggiungi file", importati insieme da ANPPOINTS
                Drive<AnpPointsImportDlg>(() => Assert.True(CommandHost.Execute("ANPPOINTS")), d =>
                {
                    csGroup = Field<TextBox>(d, "m_txtGroupName").Text;
                    foreach (string csFile in new[] { csFile1, csFile2 })
                    {
                        ListViewItem cItem = Field<ListView>(d, "m_lvFiles").Items.Add(Path.GetFileName(csFile));
                        cItem.Tag = csFile;
                        cItem.Checked = true;
                        foreach (string cs in new[] { "ENZ", " ", "" }) cItem.SubItems.Add(cs);
                    }
                    Field<CheckBox>(d, "m_ckTestiQuote").Checked = false;
                    Field<CheckBox>(d, "m_ckTestiNomi").Checked = false;
                    // OK fuori dal tick (il pulsante sta in un campo locale del designer); la dialog resta aperta con l'esito
                    d.BeginInvoke((Action)(() => { ((Button)d.Controls.Find("m_btnOk", true).Single()).PerformClick(); if (!d.IsDisposed && d.Visible) d.Close(); }));
                }, null);
            }
            finally
            {
                File.Delete(csFile1);
                File.Delete(csFile2);
            }

            // il gruppo di punti creato tiene i cinque punti dei due file, non solo i tre dell'ultimo
            AnpGroupPoints cGroup = Program.AnpDocument.Database.GroupPointsList.Last(g => g.Name == csGroup);
            Assert.Equal(new[] { new Point3d(10, 20, 1.5), new Point3d(11, 21, 2.5), new Point3d(30, 40, 3.5), new Point3d(31, 41, 4.5), new Point3d(32, 42, 5.5) },
                cGroup.Points.Select(p => p.Point).OrderBy(p => p.X).ToArray());
        }

        [Fact]
        public void DecimaPunti_keeps_in_the_group_the_points_outside_the_area_chosen()
        {
            AnpPaletteMainUc cPalette = Palette();
            GroupPoints("Rilievo", new AnpPoint("P1", new Point3d(10, 10, 1), AnpPointType.NONE),
                new AnpPoint("P2", new Point3d(10.1, 10.1, 1.05), AnpPointType.NONE),
                new AnpPoint("P3", new Point3d(100, 100, 2), AnpPointType.NONE));
            TreeNode cNode = SelectNode(cPalette, t => t is AnpGroupPoints g && g.Name == "Rilievo");

            // l'area da 0,0 a 50,50, distanza minima e differenza di quota 0.25: P2 vicino a P1 si nasconde, P3 è fuori
            CommandHost.Input = new StringReader("0,0\n50,50\n0.25\n0.25\n");
            Drive<NoDialog>(() => Field<ToolStripMenuItem>(cPalette, "m_mnuDecimaPoints").PerformClick(), n => { }, null, false);

            Assert.Equal(new[] { "P1", "P3" }, ((AnpGroupPoints)cNode.Tag).Points.Select(p => p.Name).OrderBy(s => s).ToArray());
        }

        // La sezione di una polilinea 3D disegnata dal suo lavoro (palette, "profilo su binario", "profilo da polilinea"):
        // i vertici della polilinea 2D disegnata a partire dal punto dato.
        private static Point3d[] Section(AnpPaletteMainUc cPalette, Point3d[] aVertices, string csPlot)
        {
            ObjectId cId = Add(new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(aVertices), false));
            List<Polyline2d> cBefore = ModelSpace<Polyline2d>();
            CommandHost.Input = new StringReader(cId.Handle + "\n" + csPlot + "\n");
            Drive<ZenriTra.Dialogs.Profili_e_Sezioni.AnpProfilesRailsDlg>(() => Call(cPalette, "profileOnRailToolStripMenuItem_Click", null, null), r => { }, "BtnProfileFromPoly");
            Polyline2d cSection = Assert.Single(ModelSpace<Polyline2d>().Where(p => !cBefore.Any(b => b.ObjectId == p.ObjectId)));
            using (Transaction tr = CommandHost.ActiveDocument.Database.TransactionManager.StartTransaction())
                return cSection.Cast<ObjectId>().Select(v => ((Vertex2d)tr.GetObject(v, OpenMode.ForRead)).Position).ToArray();
        }

        [Fact]
        public void ProfileFromPoly_draws_the_section_of_a_3d_polyline_running_north_as_of_one_running_east()
        {
            AnpPaletteMainUc cPalette = Palette();
            Point3d[] aEast = Section(cPalette, new[] { new Point3d(0, 5, 1), new Point3d(10, 5, 3), new Point3d(20, 5, 2) }, "100,200");
            // gli stessi vertici su una linea nord-sud (tutti con la stessa X): la stessa sezione, 100 più in basso
            Point3d[] aNorth = Section(cPalette, new[] { new Point3d(5, 0, 1), new Point3d(5, 10, 3), new Point3d(5, 20, 2) }, "100,100");

            Assert.Equal(3, aNorth.Length);
            Assert.Equal(aEast.Select(p => new Point3d(Math.Round(p.X, 6), Math.Round(p.Y - 100, 6), 0)), aNorth.Select(p => new Point3d(Math.Round(p.X, 6), Math.Round(p.Y, 6), 0)));
        }

        [Fact]
        public void APOLYINSBL_places_one_block_for_each_instance_asked()
        {
            var output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Output = output;
            CommandHost.Reset();
            Database db = CommandHost.ActiveDocument.Database;
            // il blocco da inserire, fuori dalla polilinea lunga 1 su cui vanno 7 istanze (passo 1/6)
            ObjectId cBlkRef;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                var def = new BlockTableRecord { Name = "PALO" };
                ObjectId defId = bt.Add(def);
                tr.AddNewlyCreatedDBObject(def, true);
                var c = new Circle(Point3d.Origin, Vector3d.ZAxis, 0.05);
                def.AppendEntity(c);
                tr.AddNewlyCreatedDBObject(c, true);
                tr.Commit();
                cBlkRef = Add(new BlockReference(new Point3d(-50, -50, 0), defId));
            }
            var cPoly = new Polyline();
            cPoly.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
            cPoly.AddVertexAt(1, new Point2d(1, 0), 0, 0, 0);
            ObjectId cPolyId = Add(cPoly);
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            CommandHost.Input = new StringReader("SETVAR\nOSMODE\n0\nANPPALETTE\nAPOLYINSBL\n" + cPolyId.Handle + "\n" + cBlkRef.Handle + "\n");

            var cHandled = new HashSet<Form>();
            Form[] cBefore = Application.OpenForms.Cast<Form>().ToArray();
            using (var cTimer = new Timer { Interval = 100 })
            {
                cTimer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Except(cBefore).ToArray())
                    {
                        if (!f.Visible || !f.Modal || !cHandled.Add(f)) continue;
                        // 7 istanze, nessun passo; il blocco preso col link "scegli blocco"
                        ((NumericUpDown)f.Controls.Find("m_NumDist2D", true).Single()).Value = 0;
                        ((NumericUpDown)f.Controls.Find("mNumInstances", true).Single()).Value = 7;
                        f.GetType().GetMethod("m_cBlkPick_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { null, null });
                        ((Button)f.Controls.Find("m_cBtnOK", true).Single()).PerformClick();
                    }
                };
                cTimer.Start();
                try { CommandHost.RunScript(); }
                finally { cTimer.Stop(); }
            }

            // sette blocchi da 0 a 1, uno per istanza: l'ultimo giro del passo arriva già alla fine
            double[] aX = ModelSpace<BlockReference>().Where(b => b.Position.Y == 0).Select(b => b.Position.X).OrderBy(x => x).ToArray();
            Assert.Equal(7, aX.Length);
            for (int i = 0; i < 7; i++) Assert.Equal(i / 6.0, aX[i], 6);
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
            SelectNode(cPalette, t => t is AnpGroupPoints g && g.Name == "Rilievo");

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
        public void MobileSupport_loads_each_survey_point_with_its_latitude_and_longitude()
        {
            Palette();
            // un punto del rilievo mobile come lo scrive l'app: X la latitudine, Y la longitudine (zona UTM 33 nord)
            string csFile = Path.Combine(Path.GetTempPath(), "zenritra_mobile_" + Guid.NewGuid().ToString("N") + ".anls");
            File.WriteAllText(csFile, "{\"Version\":\"2.1\",\"Project\":{\"EntityName\":\"project\",\"Entities\":[" +
                "{\"EntityName\":\"point\",\"Name\":\"P1\",\"X\":40.9,\"Y\":14.8,\"Z\":350}]}}");
            try
            {
                object cMobile = Activator.CreateInstance(typeof(Program).Assembly.GetType("ZenriTra.Class.Mapping.AnMobileSupport", true), true);
                Assert.True((bool)Call(cMobile, "Load", csFile));
                var cPoint = Assert.Single(Field<List<AnReportsPlug.Class.AnReportPoint>>(cMobile, "Items"));
                Assert.Equal((40.9.ToString(), 14.8.ToString()), (cPoint.Lat, cPoint.Lon));
                Assert.Equal("33N", cPoint.UTMZone);
            }
            finally { File.Delete(csFile); }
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
        public void PointsMatch_aligns_each_end_of_the_sweep_on_the_end_of_the_track_at_its_height()
        {
            Palette();
            ObjectId cCloud = Add(new DBPoint(new Point3d(100, 100, 5)));
            // traccia e sweep salgono nello stesso verso: il capo basso della sweep va su quello basso della traccia
            var cTrack = new List<Point3d> { new Point3d(0, 0, 0), new Point3d(10, 0, 1) };
            var cSweep = new List<Point3d> { new Point3d(100, 100, 5), new Point3d(100, 110, 6) };

            Assert.True(AnpPointsMatchMng.Create(cTrack, cSweep, cCloud), AnpPointsMatchMng.LastError);

            // i punti del comando ALIGN mandato al disegno: origine e destinazione di ciascuna coppia
            var cTokens = new List<string>();
            for (string cs = CommandHost.ReadAnswer(); cs != null; cs = CommandHost.ReadAnswer()) cTokens.Add(cs);
            Assert.Equal(new[] { "100.000,100.000,0.000", "0.000,0.000,0.000", "100.000,110.000,0.000", "10.000,0.000,0.000" },
                         cTokens.Where(t => t.Contains(",")));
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
