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
    // La tabella dei punti (AnpPointsCoordinateDlg, aperta dalla voce "nuovo gruppo punti" della palette) e le dialog
    // che aprono i suoi pulsanti: un timer trova la dialog aperta, ne imposta i controlli e preme OK.
    [Collection("AcadHost")]
    public class PointsTableDialogTests
    {
        // Sessione nuova con la palette caricata; la voce della palette apre la tabella dei punti (non modale).
        private static AnpPointsCoordinateDlg OpenTable(string input = "")
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            Assert.True(CommandHost.Execute("ANPPALETTE"));
            CommandHost.Input = new StringReader(input);
            Form[] cBefore = Application.OpenForms.Cast<Form>().ToArray();
            Field<ToolStripMenuItem>(Program.MainPalette, "m_mnuNewGroupPoints").PerformClick();
            return Assert.Single(Application.OpenForms.Cast<Form>().Except(cBefore).OfType<AnpPointsCoordinateDlg>());
        }

        private static List<AnpPoint> Points(AnpPointsCoordinateDlg d) => Field<List<AnpPoint>>(d, "m_cPointsList");

        // "Aggiungi punto": la dialog del punto riceve il nome proposto e le coordinate date.
        private static AnpPointsModifyPntDlg AddPoint(AnpPointsCoordinateDlg d, string x, string y, string z) =>
            Drive<AnpPointsModifyPntDlg>(() => Call(d, "m_linkAddPoint_LinkClicked", null, null), p =>
            {
                Field<TextBox>(p, "m_txtX").Text = x;
                Field<TextBox>(p, "m_txtY").Text = y;
                Field<TextBox>(p, "m_txtZ").Text = z;
            });

        [Fact]
        public void PointsCoordinate_opens_from_the_palette_with_the_next_free_group_name_and_an_empty_table()
        {
            AnpPointsCoordinateDlg d = OpenTable();
            try
            {
                Assert.True(d.Visible);
                Assert.Equal(typeof(Program).Assembly.GetType("ZenriTra.Properties.AnpCustomResource").GetProperty("lblGroupPoints", Any).GetValue(null) + "1", Field<TextBox>(d, "m_txtGroupName").Text);
                Assert.True(Field<TextBox>(d, "m_txtGroupName").Enabled);
                Assert.Empty(Points(d));
                // al caricamento la tabella prepara le sue scelte di stampa (immagini, blocchi, codici)
                Assert.Equal(3, Field<ComboBox>(d, "m_cmbPrint").Items.Count);
            }
            finally { d.Close(); }
        }

        [Fact]
        public void PointsModifyPnt_adds_the_point_named_after_the_highest_number_with_the_coordinates_given()
        {
            AnpPointsCoordinateDlg d = OpenTable();
            try
            {
                Field<TextBox>(d, "m_txtPrefix").Text = "P";
                AddPoint(d, "10", "20", "5.5");
                AddPoint(d, "11", "21", "6");

                Assert.Equal(new[] { "P1 10 20 5.5", "P2 11 21 6" },
                    Points(d).Select(p => p.Name + " " + p.Point.X + " " + p.Point.Y + " " + p.Point.Z).ToArray());
            }
            finally { d.Close(); }
        }

        [Fact]
        public void SelPointName_numbers_the_drawing_points_imported_into_the_table_from_the_number_chosen()
        {
            AnpPointsCoordinateDlg d = OpenTable("all\n");
            try
            {
                Field<TextBox>(d, "m_txtPrefix").Text = "Q";
                Add(new DBPoint(new Point3d(1, 2, 3)));
                Add(new DBPoint(new Point3d(4, 5, 6)));
                int nProposed = 0;
                Drive<AnpSelPointNameDlg>(() => Call(d, "m_linkImpGraphic_LinkClicked", null, null), n =>
                {
                    nProposed = n.NumPoint;
                    Field<NumericUpDown>(n, "m_numPoint").Value = 7;
                });

                Assert.Equal(1, nProposed);
                // la selezione si legge dall'ultima: l'ultimo punto preso ha il primo numero
                Assert.Equal(new[] { "Q7 4 5 6", "Q8 1 2 3" },
                    Points(d).Select(p => p.Name + " " + p.Point.X + " " + p.Point.Y + " " + p.Point.Z).ToArray());
                Assert.True(d.Visible);
            }
            finally { d.Close(); }
        }

        [Fact]
        public void PointReport_saves_the_footer_rows_then_stops_without_an_anlz_file()
        {
            AnpPointsCoordinateDlg d = OpenTable();
            var cs1 = (string)Setting("g_csPointsReportFooterRow1");
            var cs2 = (string)Setting("g_csPointsReportFooterRow2");
            try
            {
                ComboBox cPrint = Field<ComboBox>(d, "m_cmbPrint");
                object oPrim = cPrint.Items.Cast<object>().First(t => (string)t.GetType().GetProperty("TAG", Any).GetValue(t) == "PRIM");
                Drive<AnpPointReportDlg>(() => cPrint.SelectedItem = oPrim, r =>
                {
                    Field<TextBox>(r, "m_txtFooterRow1").Text = "Rilievo di prova";
                    Field<TextBox>(r, "m_txtFooterRow2").Text = "Tecnico: Rossi";
                });

                Assert.Equal("Rilievo di prova", Setting("g_csPointsReportFooterRow1"));
                Assert.Equal("Tecnico: Rossi", Setting("g_csPointsReportFooterRow2"));
            }
            finally
            {
                Setting("g_csPointsReportFooterRow1", cs1 ?? "");
                Setting("g_csPointsReportFooterRow2", cs2 ?? "");
                d.Close();
            }
        }

        [Fact]
        public void PointMetadata_attaches_the_file_to_the_point_selected_in_the_table()
        {
            AnpPointsCoordinateDlg d = OpenTable();
            try
            {
                AddPoint(d, "1", "1", "1");
                AddPoint(d, "2", "2", "2");
                DataGridView cGrid = Field<DataGridView>(d, "m_dgPoints");
                cGrid.ClearSelection();
                cGrid.Rows[1].Selected = true;
                string csShown = null;
                Drive<ZenriTra.Dialogs.Punti.AnpPointMetadataDlg>(() => Call(d, "m_lnkAttach_LinkClicked", null, null), m =>
                {
                    csShown = Field<Label>(m, "m_lblPoint").Text;
                    Field<TextBox>(m, "m_txtAttach").Text = " C:\\foto\\p2.jpg ";
                });

                Assert.StartsWith(Points(d)[1].Name + " ", csShown);
                Assert.Equal("C:\\foto\\p2.jpg", Points(d)[1].Attach);
                Assert.True(string.IsNullOrEmpty(Points(d)[0].Attach));
            }
            finally { d.Close(); }
        }
    }
}
