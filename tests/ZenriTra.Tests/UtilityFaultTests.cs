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
using static ZenriTra.Tests.SectionsProfilesJobTests;

namespace ZenriTra.Tests
{
    // Testi, file del catasto, proiezione su un piano: lavori avviati come li avvia l'utente (comando nell'host o
    // pulsante della dialog, le dialog guidate da un timer); il test guarda il risultato del lavoro nel disegno.
    // Sessione e lettura del disegno sono quelle di SectionsProfilesJobTests.
    [Collection("AcadHost")]
    public class UtilityFaultTests
    {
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
