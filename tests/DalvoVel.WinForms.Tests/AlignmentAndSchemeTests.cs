using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalvoVel.WinForms;
using Xunit;

namespace DalvoVel.WinForms.Tests
{
    public class AlignmentAndSchemeTests : IDisposable
    {
        readonly string m_file = Path.Combine(Path.GetTempPath(), "ndvi_" + Guid.NewGuid().ToString("N") + ".ass");
        public void Dispose() { if (File.Exists(m_file)) File.Delete(m_file); }

        [Fact]
        public void AlignmentWithoutImages_ScoresZero()
        {
            using (var dlg = new AwAlignment())
            {
                Assert.Equal(0.0, dlg.FindMatch(0, 0));
            }
        }

        [Fact]
        public void ReloadedSettingsWithACustomScheme_BandsStillSelectsBandMode()
        {
            string[] names = { "DeepNDVI", "NASA", "Mapir", "Mapir2", "Mine" };
            File.WriteAllText(m_file, "<BriridexAppSettings><NDVISchemeList>" +
                string.Concat(names.Select(n => "<Table name=\"" + n + "\"><Index Color=\"Color [A=255, R=0, G=51, B=0]\" From=\"0.95\" To=\"1\" /></Table>")) +
                "</NDVISchemeList></BriridexAppSettings>");

            using (var dlg = new AwColorSetting(true) { ProfileSetting = m_file })
            {
                dlg.Show();
                var combo = (ComboBox)dlg.Controls.Find("comboBoxNdviScheme", true).Single();

                combo.SelectedItem = "Bands";
                Assert.True(dlg.IsBand);

                combo.SelectedItem = "Mine";
                Assert.Equal(0.95, dlg.curent_color_list.Single().IndexFrom);
                dlg.Close();
            }
        }
    }
}
