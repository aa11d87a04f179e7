using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Melbelix.RTK.Dialog;
using Melbelix.RTK.Models;
using Melbelix.RTK.Processing;
using Melbelix.RTK.UC;
using ReaLTaiizor.Controls;
using Xunit;

namespace Melbelix.RTK.Tests
{
    public class FormTests
    {
        [Fact]
        public void MainUc_ShowsTheModesAndAModeChangeClearsTheInputs()
        {
            using var form = new Form();
            var uc = new MainUc(new ContextModel(ContextModel.eContextType.None));
            form.Controls.Add(uc);
            form.Show();
            Application.DoEvents();

            var modes = (CrownDropDownList)uc.Controls.Find("comboBoxPPKMode", true).Single();
            Assert.Equal(new[] { PPKModeDropDownItem.PPKMode.Kinematic, PPKModeDropDownItem.PPKMode.SlamBase, PPKModeDropDownItem.PPKMode.PPPKinematic, PPKModeDropDownItem.PPKMode.Convert },
                modes.Items.Cast<PPKModeDropDownItem>().Select(i => i.Mode).ToArray());
            Assert.Equal("Modalità", uc.Controls.Find("label1", true).Single().Text);

            uc.RoverInputFiles.Add(new GnssInputFile { Name = "a.24o", FileType = "RINEX OBS", FullPath = "/tmp/a.24o" });
            modes.SelectedItem = modes.Items[1];   // SlamBase
            Assert.Empty(uc.RoverInputFiles);
            Assert.False(uc.Controls.Find("ppkBaseInputPanel", true).Single().Visible);
            Assert.Equal("Dati Base", uc.Controls.Find("label2", true).Single().Text);
        }

        [Fact]
        public void InputFileTypes_FollowTheExtension()
        {
            var m = typeof(MainUc).GetMethod("GetInputFileType", BindingFlags.NonPublic | BindingFlags.Static);
            string Type(string f) => (string)m.Invoke(null, new object[] { f });
            Assert.Equal("RINEX OBS", Type("/d/site0100.24o"));
            Assert.Equal("RINEX NAV", Type("/d/site0100.24N"));
            Assert.Equal("RINEX NAV", Type("/d/site0100.24g"));
            Assert.Equal("ANLR", Type("/d/track.anlr"));
            Assert.Equal("UBX", Type("/d/raw.ubx"));
            Assert.Equal("", Type("/d/notes.txt"));
        }

        [Fact]
        public void ProcessingEndDialog_ConstructsWithoutAFolder()
        {
            using var dlg = new ProcessingEndDlg(null);
            dlg.Show();
            Application.DoEvents();
            Assert.Equal("Elaborazione completata.", dlg.Controls.Find("labelMessage", true).Single().Text);
        }
    }
}
