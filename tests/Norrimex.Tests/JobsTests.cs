using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Norrimex.Tests
{
    /// <summary>
    /// The jobs behind the AN2_* commands, called as Norrimex.Commands calls them: that class holds the WPF palettes
    /// and does not load under Mono. The jobs on the Pregeo engine are in EngineJobsTests.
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
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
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
        public void PrintStartsBeldaLioFoundBesideNorrimexOnTheTemplate()
        {
            // AN2_PRINTLIB/AN2_PRINTCOORD read the survey from the engine first (below); the end of the job runs here: the
            // table handed over in the BeldaLio folder of %APPDATA% (XDG_CONFIG_HOME under Mono) and BeldaLio.exe, looked
            // for beside Norrimex, started on the template.
            string csHome = Path.Combine(Path.GetTempPath(), "norrimex_print_" + Guid.NewGuid().ToString("N"));
            string csOldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", csHome);
            string csTemplate = Path.Combine(csHome, "ANLibXYZTemplate.txd");
            int nPid = 0;
            try
            {
                Directory.CreateDirectory(csHome);
                File.WriteAllText(csTemplate, @"{\rtf1\ansi \pard Coordinate\par
\trowd\cellx2000\cellx4000\cellx6000\cellx8000\cellx10000
\pard\intbl @Table1$\cell\cell\cell\cell\cell\row
\pard\par}");
                var cTable = new DataTable("@Table1$");
                foreach (string csCol in new[] { "Nome", "Est", "Nord", "Quota", "Commento" }) cTable.Columns.Add(csCol);
                cTable.Rows.Add("101", "1000.000", "2000.000", "10.000", "spigolo");
                var cSet = new DataSet();
                cSet.Tables.Add(cTable);
                cSet.WriteXml(AnCommon.BeldaLioTablesPath);

                string csExe = AnCommon.ANTextWordPath;
                Assert.Equal(Path.Combine(AnCommon.ExecutingAssemblyFolderPath, "BeldaLio", "BeldaLio.exe"), csExe);
                AnUtility.ProcessStart(csExe, "\"" + csTemplate + "\"", false);

                string[] cArgs = null;
                for (int i = 0; i < 100 && cArgs == null; i++, Thread.Sleep(100))
                    foreach (string csDir in Directory.GetDirectories("/proc"))
                    {
                        string[] cCmd;
                        try { cCmd = File.ReadAllText(Path.Combine(csDir, "cmdline")).Split('\0'); } catch { continue; }
                        int n = Array.IndexOf(cCmd, csExe);
                        if (n >= 0 && int.TryParse(Path.GetFileName(csDir), out nPid))
                        {
                            cArgs = cCmd.Skip(n + 1).Where(a => a.Length > 0).ToArray();
                            break;
                        }
                    }
                Assert.True(cArgs != null, "BeldaLio was not started");
                Assert.Equal(new[] { csTemplate }, cArgs);
                Thread.Sleep(3000);
                Assert.False(Process.GetProcessById(nPid).HasExited, "BeldaLio stopped");
                Assert.True(File.Exists(Path.Combine(csHome, "Analist Group", "BeldaLio", "Tables.xml")));
            }
            finally
            {
                if (nPid > 0)
                    try { Process.GetProcessById(nPid).Kill(); } catch { }
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", csOldConfig);
                try { Directory.Delete(csHome, true); } catch { }
            }
        }
    }
}
