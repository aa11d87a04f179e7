using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Xunit;
using static ZenriTra.Tests.DialogJobTests2;

namespace ZenriTra.Tests
{
    // Tracciati e curve, testi, file del catasto: lavori avviati come li avvia l'utente (comando nell'host o voce della
    // palette, le dialog guidate da un timer); il test guarda il risultato del lavoro nel disegno.
    [Collection("AcadHost")]
    public class UtilityFaultTests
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

        // Terreno piano di due facce 3D sul quadrato d x d e il modello che lo raccoglie.
        private static void Terrain(double d)
        {
            AnpLayerMng.Create("TERRENO", out ObjectId _);
            Add(new Face(new Point3d(0, 0, 0), new Point3d(d, 0, 0), new Point3d(d, d, 0), true, true, true, true) { Layer = "TERRENO" });
            Add(new Face(new Point3d(0, 0, 0), new Point3d(d, d, 0), new Point3d(0, d, 0), true, true, true, true) { Layer = "TERRENO" });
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

        private static LayerTableRecord Layer(string csName)
        {
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var cTable = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                return (LayerTableRecord)tr.GetObject(cTable[csName], OpenMode.ForRead);
            }
        }

        // Il tracciato "Nord" fatto da ANPTRACCIATO sulla polilinea data, con le progressive ogni nProgr; nella dialog
        // delle curve che segue si fa fnCurves (poi Annulla, che la chiude). Restituisce il tracciato riletto dal disegno.
        private static AnpTracciato Tracciato(ObjectId cAxis, int nProgr, string csPicks, Action<AnpTracciatoCurveDlg> fnCurves)
        {
            CommandHost.Input = new StringReader(cAxis.Handle + "\n" + csPicks);
            Nested.Add(typeof(AnpTracciatoDlg));
            var cTimer = new Timer { Interval = 100 };
            bool bDone = false;
            cTimer.Tick += (s, e) =>
            {
                AnpTracciatoDlg d = Application.OpenForms.OfType<AnpTracciatoDlg>().FirstOrDefault(f => f.Visible);
                if (d == null || bDone) return;
                bDone = true;
                Field<TextBox>(d, "m_txtName").Text = "Nord";
                Field<ComboBox>(d, "m_cmbModelli").SelectedIndex = 0;
                Field<NumericUpDown>(d, "m_numProgressive").Value = nProgr;
                Click(d, "m_cBtnSelPolyLine");
            };
            cTimer.Start();
            try { Drive(() => Assert.True(CommandHost.Execute("ANPTRACCIATO")), fnCurves, "m_btnCancel"); }
            finally { cTimer.Dispose(); Nested.Remove(typeof(AnpTracciatoDlg)); }
            Assert.True(Program.AnpDocument.Database.LoadTracciatiFromDb());
            return Assert.Single(Program.AnpDocument.Database.Tracciati);
        }

        [Fact]
        public void Anptracciato_puts_the_curve_layer_in_the_curve_colour_of_the_alignment()
        {
            Session();
            Terrain(400);
            ObjectId cAxis = Pline(0, 0, 300, 0, 300, 300);
            AnpTracciato cTrack = Tracciato(cAxis, 25, "300,0\n", c =>
            {
                Field<NumericUpDown>(c, "m_NumRaggio").Value = 100;
                Click(c, "m_cBtnSelPolyLine");
            });

            Assert.Single(ModelSpace<Arc>());
            LayerTableRecord cLayer = Layer(AnpCommon.LayerTracciati + "_NORD_CURVE");
            Assert.False(cLayer.Color.IsByLayer);
            Assert.Equal(cTrack.ColorCurveIndex, cLayer.Color.ColorIndex);
        }

        [Fact]
        public void Anptracciato_labels_the_chainages_with_three_digit_metres()
        {
            Session();
            Terrain(1200);
            Tracciato(Pline(0, 0, 1100, 0), 25, "", c => { });

            // una progressiva ogni 50 (due tacche da 25) e in fondo la lunghezza
            List<string> cLabels = ModelSpace<DBText>().Select(t => t.TextString).Where(s => s.Contains("+")).ToList();
            Assert.Contains("0+050", cLabels);
            Assert.Contains("1+050", cLabels);
            Assert.Contains("1+100", cLabels);
            Assert.DoesNotContain("0+50", cLabels);
        }

        [Fact]
        public void Redrawing_an_alignment_whose_curve_no_longer_fits_keeps_the_whole_path()
        {
            Session();
            Terrain(400);
            ObjectId cAxis = Pline(0, 0, 300, 0, 300, 300);
            Tracciato(cAxis, 25, "300,0\n", c =>
            {
                Field<NumericUpDown>(c, "m_NumRaggio").Value = 100;
                Click(c, "m_cBtnSelPolyLine");
            });
            Assert.Single(ModelSpace<Arc>());

            // l'ultimo vertice portato a 50 dalla curva (il raggio 100 non ci sta più): il tracciato si ridisegna da sé
            Database db = CommandHost.ActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                ((Polyline)tr.GetObject(cAxis, OpenMode.ForWrite)).SetPointAt(2, new Point2d(300, 50));
                tr.Commit();
            }

            Assert.Empty(ModelSpace<Arc>());
            // la progressiva finale è la lunghezza del percorso intero, 300 + 50, e le tacche seguono i due lati
            List<string> cLabels = ModelSpace<DBText>().Select(t => t.TextString).Where(s => s.Contains("+")).ToList();
            Assert.True(cLabels.Contains("0+350"), string.Join(" ", cLabels));
            Assert.Contains(ModelSpace<Line>(), l => l.StartPoint.IsEqualTo(new Point3d(299.25, 50, 0)));
        }

        [Fact]
        public void Load_emp_draws_a_parcel_of_ten_vertices_and_the_parcel_after_it()
        {
            Session();
            // dieci punti fiduciali sul cerchio e due particelle: la prima di dieci vertici, tutti sulla sua riga
            var cLines = new List<string> { "0|EMP|1|A001|0001" };
            for (int i = 1; i <= 10; i++)
                cLines.Add(FormattableString.Invariant($"8|P{i}|{Math.Round(100 * Math.Cos(i * Math.PI / 5), 3)}|{Math.Round(100 * Math.Sin(i * Math.PI / 5), 3)}"));
            cLines.Add("7|10|" + string.Join("|", Enumerable.Range(1, 10).Select(i => "P" + i)) + "|NC|12");
            cLines.Add("7|3|P1|P4|P7|NC|13");
            string csFile = Path.Combine(Path.GetTempPath(), "g5_fogli.emp");
            File.WriteAllLines(csFile, cLines);
            // il caricamento che la voce "LOAD EMP" della dialog del catasto fa sul file scelto
            try { Assert.True((bool)typeof(Program).Assembly.GetType("ZenriTra.Class.Mapping.AnCxfMng", true).GetMethod("LoadEmp", Any).Invoke(null, new object[] { csFile })); }
            finally { File.Delete(csFile); }

            List<Polyline> cParcels = ModelSpace<Polyline>().Where(p => p.Layer == "CC_A001_0_0001_BORDER").ToList();
            Assert.Equal(new[] { 10, 3 }, cParcels.Select(p => p.NumberOfVertices).OrderByDescending(n => n));
            Assert.Equal(new[] { "12", "13" }, ModelSpace<DBText>().Select(t => t.TextString).OrderBy(s => s));
        }

        [Fact]
        public void Project_onto_plane_draws_the_two_point_line_and_the_last_run_of_a_code()
        {
            Session();
            // punti del libretto sul piano verticale y = 0: una coppia "2" (linea di due punti), poi tre punti "A"
            AnpLayerMng.Create("RILPunti", out ObjectId _);
            var aPoints = new[] { (1.0, 1.0, "2"), (2.0, 2.0, "2"), (4.0, 1.0, "A"), (5.0, 2.0, "A"), (6.0, 1.0, "A") };
            for (int i = 0; i < aPoints.Length; i++)
            {
                ObjectId cId = Add(new DBPoint(new Point3d(aPoints[i].Item1, 0, aPoints[i].Item2)) { Layer = "RILPunti" });
                Program.AnpDocument.Database.SetXData(cId, "NORRIMEX", "AN_POINT_NAME", "P" + (i + 1));
                Program.AnpDocument.Database.SetXData(cId, "NORRIMEX", "AN_POINT_COMM", aPoints[i].Item3);
                Program.AnpDocument.Database.SetXData(cId, "NORRIMEX", "AN_POINT_NUM", (i + 1).ToString());
            }

            // "Proietta" della dialog degli strumenti di progetto: asse da 0,0 a 10,0, disegno in 100,100; la dialog dei
            // punti proiettati si conferma
            CommandHost.Input = new StringReader("0,0,0\n10,0,0\n100,100,0\n");
            var cTools = new Dialogs.Project.CSoldaDorToolsDlg();
            try { Drive<Dialogs.Punti.AnpPointsProjectDlg>(() => Call(cTools, "BtnProject_Click", null, EventArgs.Empty), d => { }, "button1"); }
            finally { cTools.Dispose(); }

            List<Curve> cLines = ModelSpace<Curve>().Where(c => c.Layer == "PLANE_LINE").ToList();
            Assert.Equal(new[] { 2, 3 }, cLines.Select(c => (int)Math.Round(c.EndParam) + 1).OrderBy(n => n));
        }

        [Fact]
        public void Ctext_changes_single_line_texts_as_well_as_mtexts()
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            Add(new DBText { TextString = "A", Position = new Point3d(1, 1, 0), Height = 1 });
            Add(new MText { Contents = "B", Location = new Point3d(5, 1, 0), TextHeight = 1 });
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            // altezza, poi due volte il fattore di larghezza: vale l'ultimo dato
            CommandHost.Input = new StringReader("SETVAR\nOSMODE\n0\nANPPALETTE\n" +
                "CTEXT\nAutomatica\nAltezza\n2.5\nCTEXT\nAutomatica\nLargh\n0.8\nCTEXT\nAutomatica\nLargh\n1.2\n");
            CommandHost.RunScript();

            DBText cText = Assert.Single(ModelSpace<DBText>());
            Assert.Equal(2.5, cText.Height);
            Assert.Equal(1.2, cText.WidthFactor);
            MText cMText = Assert.Single(ModelSpace<MText>());
            Assert.Equal(2.5, cMText.TextHeight);
            Assert.Equal(0, cMText.LineSpaceDistance);
            Assert.Equal("B", cMText.Text);
            Assert.Equal(new[] { "1.2" }, System.Text.RegularExpressions.Regex.Matches(cMText.Contents, @"\\W([0-9.]+);")
                .Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value));
        }
    }
}
