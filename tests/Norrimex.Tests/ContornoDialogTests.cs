using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AnJobs;
using Autodesk.AutoCAD.StandIn;
using Norrimex.Dialogs.Libretto;
using Xunit;

namespace Norrimex.Tests
{
    /// <summary>
    /// The WinForms contorno dialog, opened new (default constructor) on the libretto of EngineJobsTests.
    /// </summary>
    [Collection("AcadHost")]
    public class ContornoDialogTests
    {
        private static T Find<T>(Form f, string csName) where T : Control => (T)f.Controls.Find(csName, true).Single();

        [Fact]
        public void PointsAddedToANewContornoAreListedAndDrawnAtOk()
        {
            AnEngineMng cEngine = EngineJobsTests.OpenLibretto();
            using (var dlg = new AnContornoWfDlg())
            {
                dlg.Show();
                Find<TextBox>(dlg, "m_txtName").Text = "Confine";
                DataGridView cGrid = Find<DataGridView>(dlg, "m_dgPoints");
                foreach (string csName in new[] { "100", "101", "102" })
                {
                    // Each point goes after the row the user selects, the last one.
                    if (cGrid.Rows.Count > 0)
                        cGrid.Rows[cGrid.Rows.Count - 1].Selected = true;
                    Find<TextBox>(dlg, "m_txtPointName").Text = csName;
                    Find<Button>(dlg, "m_btnAdd").PerformClick();
                }
                Assert.Equal(3, cGrid.Rows.Count);

                Find<Button>(dlg, "m_btnOk").PerformClick();
            }

            cEngine.GetLibretto(out List<AnObject> cLibretto);
            Assert.Equal("Confine", cLibretto.OfType<AnPolygon>().Single().Name);
        }

        [Fact]
        public void ModelJigGoesOnAfterUndoColourAndLineAndEndsOnClose()
        {
            var output = new StringWriter();
            CommandHost.Output = output;
            CommandHost.Input = new StringReader("");
            CommandHost.Reset();
            // primo punto, un punto, U, C, L, un punto, poi CL: dopo Chiudi il jig non chiede altro
            CommandHost.Input = new StringReader("0,0\n10,0\nU\nC\nL\n20,0\nCL\n30,0\n");
            Norrimex.Class.JIG_Interactive.PolylineJig.RunModelJig();
            Assert.Equal(6, System.Text.RegularExpressions.Regex.Matches(output.ToString(), "Prossimo punto").Count);
            Assert.Equal("30,0", CommandHost.ReadAnswer());
        }
    }
}
