using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using Melbelix.RTK.Models;
using Melbelix.RTK.Processing;
using Melbelix.RTK.UC;
using Xunit;

namespace Melbelix.RTK.Tests
{
    public class RoverFilesTests
    {
        [Fact]
        public void MainUc_RemovingTwoSelectedRoverFiles_RemovesThoseTwo()
        {
            using var form = new Form();
            var uc = new MainUc(new ContextModel(ContextModel.eContextType.None));
            form.Controls.Add(uc);
            form.Show();
            foreach (var name in new[] { "a.24o", "b.24o", "c.24o" })
                uc.RoverInputFiles.Add(new GnssInputFile { Name = name, FileType = "RINEX OBS", FullPath = "/tmp/" + name });
            Application.DoEvents();

            var grid = (GridView)typeof(MainUc).GetField("roverGridView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(uc);
            grid.SelectRow(0);
            grid.SelectRow(1);
            typeof(MainUc).GetMethod("roverFileButtonEdit_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(uc, new object[] { null, System.EventArgs.Empty });

            Assert.Equal(new[] { "c.24o" }, uc.RoverInputFiles.Select(f => f.Name).ToArray());
        }
    }
}
