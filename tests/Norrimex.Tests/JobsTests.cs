using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Norrimex.Tests
{
    /// <summary>
    /// The jobs behind the AN2_* commands, called as Norrimex.Commands calls them: that class holds the WPF palettes
    /// and does not load under Mono. The Pregeo engine (analistjobs.dll) can't be had here.
    /// </summary>
    [Collection("AcadHost")]
    public class JobsTests
    {
        [Fact]
        public void InitializeLoadsTheListsWithoutTheEngine()
        {
            Program.Initialize();
            Assert.NotEmpty(Program.Province);
            Assert.NotEmpty(Program.TipoAggiornamenti);
            Assert.Equal(".", System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        }

        [Fact]
        public void GeoCalcOpensTheGeoCalcWindow()
        {
            AnMenuController.StartGeoCalc();
            Form form = Application.OpenForms.OfType<GeoCalc.GcMainForm>().Single();
            Assert.True(form.Visible);
            form.Close();
        }

        /// <summary>Runs a job that opens InterTAF modally and gives the title of the window it showed (then closes it).</summary>
        private static string InterTafTitle(Action job)
        {
            string title = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.OfType<InterTAF.ItfMainFrm>().FirstOrDefault();
                if (f == null || !f.Visible) return;
                timer.Stop();
                title = f.Text;
                f.Close();
            };
            timer.Start();
            job();
            return title;
        }

        [Fact]
        public void MonografiaOpensInterTafOnTheMonografie()
        {
            Assert.Equal("InterTAF - Monografie", InterTafTitle(() => AnTAFMng.StartMonograf(IntPtr.Zero)));
        }

        [Fact]
        public void InterTafOpensTheInterTafWindow()
        {
            Assert.Equal("InterTAF", InterTafTitle(() => AnTAFMng.StartInterTAF(IntPtr.Zero)));
        }

        [Fact]
        public void EngineJobsStopAtTheMissingEngine()
        {
            // PRINTCOORD and DIAG_DIVIDENTI (like INSMODCENS and every libretto job) read the survey from analistjobs.dll first.
            Assert.Throws<DllNotFoundException>(() => AnMenuController.PrintCoordinate());
            Assert.Throws<DllNotFoundException>(() => Program.EngineMng.DiagnosticaDividenti());
        }
    }
}
