using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace ReMap.Tests
{
    /// <summary>The waypoints dialog of IMPORTA_FILEGPX.</summary>
    public class GpxAndWayPointsTests : IDisposable
    {
        public void Dispose() => CommandHost.Reset();

        /// <summary>A track point unticked in the list is still listed, unticked, once the list is rebuilt, so it can be ticked again.</summary>
        [Fact]
        public void WayPointsDlg_UntickedPointStaysListed()
        {
            Session.Start();
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "remap_gpx_pdf")).FullName;
            string gpx = Path.Combine(dir, "remap_waypoints.gpx");
            File.WriteAllText(gpx, "<?xml version=\"1.0\"?>\n<gpx version=\"1.1\" creator=\"test\" xmlns=\"http://www.topografix.com/GPX/1/1\">\n" +
                "<wpt lat=\"45.004\" lon=\"11.006\"><name>P1</name></wpt>\n<wpt lat=\"45.006\" lon=\"11.008\"><name>P2</name></wpt>\n" +
                "<trk><name>Giro</name><trkseg><trkpt lat=\"45.001\" lon=\"11.001\"></trkpt><trkpt lat=\"45.002\" lon=\"11.003\"></trkpt></trkseg></trk>\n</gpx>\n");
            string[] rows = null;

            var field = Program.m_cMainPalette.GetType().GetField("openFileGpx", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            ((FileDialog)field.GetValue(Program.m_cMainPalette)).InitialDirectory = dir;
            Session.TypeWithDialogs(new[] { "IMPORTA_FILEGPX" }, Session.AnswerFile(gpx), f =>
            {
                var tree = (TreeView)f.Controls.Find("m_cTreeView", true)[0];
                var list = (ListView)f.Controls.Find("m_LVWaypoints", true)[0];
                tree.SelectedNode = tree.Nodes[1].Nodes[0];
                list.Items[0].Checked = false;
                tree.SelectedNode = tree.Nodes[0];
                tree.SelectedNode = tree.Nodes[1].Nodes[0];
                rows = list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + (i.Checked ? " ticked" : " unticked")).ToArray();
                f.Close();
            });

            Assert.Equal(new[] { "1 unticked", "2 ticked" }, rows);
        }
    }
}
