using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Melbelix.RTK.Models;
using Melbelix.RTK.Processing;
using Melbelix.RTK.Tests;
using Melbelix.RTK.UC;
using Xunit;
using ZenteTix.Dialog;

namespace ZenteTix.Tests
{
    public class ElaborationDialogTests
    {
        static void Click(Control c) => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });

        [Fact]
        public void PpkDialog_ProcessesRoverAgainstBase_AndReturnsTheProjectFile()
        {
            string dir = GnssFixture.TempDir();
            var basePos = GnssFixture.Ecef(45.0, 9.0, 200);
            var fx = new GnssFixture(basePos);
            fx.WriteNav(Path.Combine(dir, "base.24n"));
            fx.WriteObs(Path.Combine(dir, "base.24o"), 10, i => basePos, 1e-4, basePos);
            fx.WriteObs(Path.Combine(dir, "rover.24o"), 10, i => GnssFixture.Ecef(45.001, 9.0 + i * 1e-5, 205), 3e-4, null);
            GnssInputFile In(string name, string type) => new GnssInputFile { Name = name, FileType = type, FullPath = Path.Combine(dir, name) };

            using var dlg = new AnpPpkElaborationDlg();
            dlg.Show();
            Application.DoEvents();
            var uc = dlg.Controls.Find("MainUc", true).OfType<MainUc>().Single();
            uc.RoverInputFiles.Add(In("rover.24o", "RINEX OBS"));
            uc.BaseInputFiles.Add(In("base.24o", "RINEX OBS"));
            uc.BaseInputFiles.Add(In("base.24n", "RINEX NAV"));

            // "Elabora", as the user clicks it, then wait for the processing to finish
            var process = uc.Controls.Find("btnPpkProcess", true).Single();
            Click(process);
            var sw = Stopwatch.StartNew();
            while (!process.Enabled && sw.Elapsed < TimeSpan.FromSeconds(30)) Application.DoEvents();
            Assert.True(process.Enabled, "processing did not finish");
            Assert.Equal(10, uc.SolutionFiles.Single().Points.Count);

            // Melbelix context: the result goes back through "Apri in Melbelix"
            var back = uc.Controls.Find("melbelixButton", true).Single();
            Assert.True(back.Visible);
            Click(back);
            Application.DoEvents();

            Assert.Equal(DialogResult.OK, dlg.DialogResult);
            Assert.Same(uc.Result, dlg.Result);
            Assert.EndsWith("rover.anls", dlg.AnlsPath);
            Assert.True(File.Exists(dlg.AnlsPath));
        }

        [Fact]
        public void PpkDialog_ResultWithoutProjectFile_ClosesWithNoPath()
        {
            using var dlg = new AnpPpkElaborationDlg();
            dlg.Show();
            Application.DoEvents();
            var uc = dlg.Controls.Find("MainUc", true).OfType<MainUc>().Single();
            // a result that holds a solution (.pos) file but no .anls project file
            uc.Result = new GnssResult { OutputFiles = { new GnssOutputFile { Path = "rover.pos", DataType = GnssOutputFile.eDataType.NONE } } };

            Click(uc.Controls.Find("melbelixButton", true).Single());
            Application.DoEvents();

            // the dialog closes with OK and no path, which its caller reports as "anls file not available"
            Assert.Equal(DialogResult.OK, dlg.DialogResult);
            Assert.Null(dlg.AnlsPath);
        }

        [Fact]
        public void Bootstrap_PutsTheProbingFoldersFirstOnPath()
        {
            // Bootstrap.Init is the assembly's module initializer; Mono 6.8 runs module initializers
            // only on some paths (LoadFrom, reflection), so it is called here directly.
            var init = typeof(AnpPpkElaborationDlg).Assembly.GetType("ZenteTix.Class.Bootstrap").GetMethod("Init", BindingFlags.NonPublic | BindingFlags.Static);
            string before = Environment.GetEnvironmentVariable("PATH");
            init.Invoke(null, null);
            Assert.StartsWith(@"C:\Melbelix Group\Shared\Melbelix.RTK;C:\Melbelix Group\Shared\Dev25.1;", Environment.GetEnvironmentVariable("PATH"));
            Assert.EndsWith(before, Environment.GetEnvironmentVariable("PATH"));
            // an assembly in none of the folders is left to the runtime
            Assert.Throws<FileNotFoundException>(() => Assembly.Load("No.Such.Assembly"));
        }
    }
}
