using System;
using System.Linq;
using System.Windows.Forms;
using DalvoVel.WinForms;
using Xunit;

namespace DalvoVel.WinForms.Tests
{
    /// <summary>The alignment dialog opened with its two frames: it auto-calibrates on load (AwME's estimate, then the score's climb).</summary>
    public class AutoCalibrationTests : IDisposable
    {
        readonly AwAlignmentTests m_cFrames = new AwAlignmentTests();
        public void Dispose() => m_cFrames.Dispose();

        [Fact]
        public void Open_EstimatesTheShift_AndOkReturnsIt()
        {
            using (var dlg = new AwAlignment())
            {
                dlg.Nir_Image = m_cFrames.MakeFrame("nir.png", 0, 0);
                dlg.Vis_Image = m_cFrames.MakeFrame("vis.png", 8, 4);

                dlg.Show();
                Application.DoEvents();

                Assert.True(dlg.Visible);
                Assert.Equal(8, dlg.x);
                Assert.Equal(4, dlg.y);
                Assert.Equal("8", dlg.Controls.Find("textBoxXc", true).Single().Text);
                Assert.Equal(100.0, dlg.FindMatch(dlg.x, dlg.y), 6);
                ((Button)dlg.Controls.Find("buttonOk", true).Single()).PerformClick();
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
                Assert.Equal(4, dlg.y);
            }
        }
    }
}
