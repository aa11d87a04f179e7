using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;
using static ZenriTra.Tests.LidarAndSettingsDialogTests;

namespace ZenriTra.Tests
{
    // Finestre di strumenti (tubi, InfraPRO, volume del cumulo) aperte dalla palette e guidate come le guida
    // l'utente, su dati semplici: il test guarda il risultato del lavoro.
    [Collection("AcadHost")]
    public class DialogFaultTests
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

        // OnClick anche per i pulsanti di una finestra non in vista (PerformClick li ignora).
        private static void Click(object o, string csName)
        {
            object c = Field<object>(o, csName);
            if (c is ToolStripMenuItem cItem) cItem.PerformClick();
            else typeof(Button).GetMethod("OnClick", Any).Invoke(c, new object[] { EventArgs.Empty });
        }

        // Doppio clic su un nodo del tree della palette.
        private static void DoubleClickNode(AnpPaletteMainUc cPalette, string csNode)
        {
            TreeView cTree = Field<TreeView>(cPalette, "m_TreeViewMenu");
            cTree.SelectedNode = cTree.Nodes.Find(csNode, true).Single();
            typeof(Control).GetMethod("OnDoubleClick", Any).Invoke(cTree, new object[] { EventArgs.Empty });
        }

        private static List<T> ModelSpace<T>() where T : Entity
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
                return ((BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead)).Cast<ObjectId>()
                    .Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<T>().Where(e => !e.IsErased).ToList();
        }

        private static ObjectId Line(string csLayer, double x0, double y0, double x1, double y1) =>
            Add(new Line(new Point3d(x0, y0, 0), new Point3d(x1, y1, 0)) { Layer = csLayer });

        private static int Count(List<Line> cLines, Point3d p0, Point3d p1) =>
            cLines.Count(l => l.StartPoint.IsEqualTo(p0) && l.EndPoint.IsEqualTo(p1));

        [Fact]
        public void PipeTools_SetZ_moves_the_picked_line_once_with_or_without_a_line_ending_at_its_start()
        {
            AnpPaletteMainUc cPalette = Session();
            const string csWork = "ANP-PIP-TMP";
            AnpLayerMng.Create(csWork, out ObjectId _);
            ObjectId cFirst = Line(csWork, 0, 0, 10, 0);
            ObjectId cPicked = Line(csWork, 10, 0, 20, 0);
            Line(csWork, 5, 5, 10, 0);

            Form[] cBefore = Application.OpenForms.Cast<Form>().ToArray();
            Click(cPalette, "mnuPipeTools");
            var cDlg = Assert.Single(Application.OpenForms.Cast<Form>().Except(cBefore).OfType<Dialogs.Solid.AnpSolidPipeDlg>());
            try
            {
                // due linee finiscono dove comincia quella scelta: un solo montante e la linea rifatta a quota 2
                CommandHost.Input = new StringReader(cPicked.Handle + "\n2\n");
                Click(cDlg, "btnSetZ");
                List<Line> cLines = ModelSpace<Line>();
                Assert.DoesNotContain(cLines, l => l.ObjectId == cPicked);
                Assert.Equal(1, Count(cLines, new Point3d(10, 0, 0), new Point3d(10, 0, 2)));
                Assert.Equal(1, Count(cLines, new Point3d(10, 0, 2), new Point3d(20, 0, 2)));
                Assert.Equal(4, cLines.Count);

                // la prima linea della catena (nessuna finisce al suo inizio) va a quota 3 così com'è
                CommandHost.Input = new StringReader(cFirst.Handle + "\n3\n");
                Click(cDlg, "btnSetZ");
                cLines = ModelSpace<Line>();
                Assert.DoesNotContain(cLines, l => l.ObjectId == cFirst);
                Assert.Equal(1, Count(cLines, new Point3d(0, 0, 3), new Point3d(10, 0, 3)));
                Assert.Equal(4, cLines.Count);
            }
            finally { cDlg.Hide(); }
        }

        [Fact]
        public void InfraProTools_report_counts_the_classified_leaders_with_the_classified_texts()
        {
            AnpPaletteMainUc cPalette = Session();
            ObjectId cCircle = Add(new Circle(new Point3d(3, 3, 0), Vector3d.ZAxis, 0.5));
            Program.AnpDocument.Database.SetXData(cCircle, "INFRAPRO", "REFLECTANCE_ZONE", "A");
            Program.AnpDocument.Database.SetXData(cCircle, "INFRAPRO", "REFLECTANCE_HOTSPOT", 45.5.ToString());
            // un campione classificato con la freccia e uno con il testo, come li scrive la classificazione
            AnpLayerMng.Create("INFRAPRO_CLASS", out ObjectId _);
            var aArgs = new object[] { new Point3d(20, 20, 0), "ID[1] 41.00°", "INFRAPRO_CLASS", null };
            Assert.True((bool)typeof(Program).Assembly.GetType("ZenriTra.Class.AcadUtility.AnpLeaderMng", true)
                .GetMethod("CreateLeader", Any).Invoke(null, aArgs));
            Program.AnpDocument.Database.SetXData((ObjectId)aArgs[3], "INFRAPRO", "CLASSIFY", "Hot spot");
            ObjectId cText = Add(new DBText { TextString = "ID[2] 38.00°", Position = new Point3d(8, 8, 0) });
            Program.AnpDocument.Database.SetXData(cText, "INFRAPRO", "CLASSIFY", "Hot spot");
            string csNote = null;

            DoubleClickNode(cPalette, "Node_InfraPro_Tools");
            Dialogs.InfraPro.CAnpInfraProToolsDlg cTools = Program.g_cIPToolsDlg;
            try
            {
                Drive<Dialogs.InfraPro.CAnpInfraProReportHotspotDlg>(() => Click(cTools, "m_buttonClassifyRep"), d =>
                {
                    csNote = Field<TextBox>(d, "m_txtNote").Text;
                    d.Close();
                }, null);
            }
            finally { cTools.Hide(); }

            Assert.EndsWith("Sampled n°2 others anomalies.", csNote);
        }

        [Fact]
        public void InfraProDesignTools_opens_again_after_the_user_closes_it()
        {
            AnpPaletteMainUc cPalette = Session();
            DoubleClickNode(cPalette, "Node_InfraPro_DesignTools");
            Dialogs.InfraPro.CAnpInfraProDesignTools cTools = Program.g_cIPDesignToolsDlg;
            try
            {
                Assert.True(cTools.Visible);
                // la finestra chiusa dall'utente si nasconde e il nodo la mostra di nuovo
                cTools.Close();
                Assert.False(cTools.Visible);
                DoubleClickNode(cPalette, "Node_InfraPro_DesignTools");
                Assert.Same(cTools, Program.g_cIPDesignToolsDlg);
                Assert.True(cTools.Visible);
            }
            finally { Program.g_cIPDesignToolsDlg?.Hide(); }
        }

        [Fact]
        public void VolumeCumolo_report_shows_the_volume_of_the_selected_row()
        {
            AnpPaletteMainUc cPalette = Session();
            string csDir = Path.Combine(Path.GetTempPath(), "zenritra_cumuli_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(csDir);
            Document doc = CommandHost.ActiveDocument;
            doc.Database.Filename = Path.Combine(csDir, "cantiere.dwg");
            typeof(Document).GetProperty(nameof(Document.Name)).SetValue(doc, doc.Database.Filename);
            // la nuvola (file .xyz): griglia di passo 1 su z = x / 10; due contorni, 4 x 9 e 3 x 9
            string csCloud = Path.Combine(csDir, "cumulo.xyz");
            File.WriteAllLines(csCloud, Enumerable.Range(0, 11).SelectMany(x => Enumerable.Range(0, 11)
                .Select(y => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", x, y, x / 10.0))));
            ObjectId cCloudId = Add(new PointCloudEx { ActiveFileName = csCloud });
            AnpLayerMng.Create("CUMULO", out ObjectId _);
            var aBorders = new List<ObjectId>();
            foreach (var (x0, x1) in new[] { (0.5, 4.5), (5.5, 8.5) })
            {
                var cBorder = new Polyline { Closed = true, Layer = "CUMULO" };
                foreach (var p in new[] { new Point2d(x0, 0.5), new Point2d(x1, 0.5), new Point2d(x1, 9.5), new Point2d(x0, 9.5) })
                    cBorder.AddVertexAt(cBorder.NumberOfVertices, p, 0, 0, 0);
                aBorders.Add(Add(cBorder));
            }

            Field<ToolStripMenuItem>(cPalette, "m_mnuVolumeCumulo").PerformClick();
            var cDlg = Application.OpenForms.OfType<Dialogs.Spianamenti.AnpSpVolumeCumoloDlg>().Single(f => f.Visible);
            try
            {
                CommandHost.Input = new StringReader(string.Join(" ", aBorders.Select(id => id.Handle)) + "\n\n" + cCloudId.Handle + "\n");
                Field<Button>(cDlg, "m_btnBoundaries").PerformClick();
                Field<CheckBox>(cDlg, "m_bCheckMinimumQuota").Checked = true;
                Drive<AnpSurfaceDlg>(() => Call(cDlg, "m_btnCalcVolume_Click", cDlg, EventArgs.Empty), d => { }, null, false);
                DataGridView cGrid = Field<DataGridView>(cDlg, "m_dGVolumes");
                Assert.Equal(2, cGrid.Rows.Count);

                // il report di ogni riga: il file di dettaglio del suo volume, non dell'ultimo calcolato
                foreach (DataGridViewRow cRow in cGrid.Rows)
                {
                    cRow.Selected = true;
                    var cVolume = (Class.Spianamenti.AnpVolumeRow)cRow.DataBoundItem;
                    Class.Spianamenti.CPVReport cReport = null;
                    Drive<Dialogs.Spianamenti.AnpReportVolumeCumoloDlg>(() => Click(cDlg, "m_btnReport"), d =>
                    {
                        cReport = Field<Class.Spianamenti.CPVReport>(d, "m_cReport");
                        d.Close();
                    }, null);
                    Assert.Same(cVolume, cReport.Volume);
                    Assert.Equal(cVolume.Name + ".dat", Path.GetFileName(cReport.DetailsFileName));
                }
            }
            finally
            {
                cDlg.Close();
                Directory.Delete(csDir, true);
            }
        }
    }
}
