using System.Drawing;
using System.Drawing.Imaging;
using CalneDor.Base.Math.Graphs;
using Xunit;

namespace CalneDor.Base.Tests
{
    public class GraphTests
    {
        [Fact]
        public void GraphDrawsOnlyTheEdgesThatWereAdded()
        {
            // Built like the segment cut's debug graph: room for more edges than are added.
            var nodes = new[] { new GraphNode(0, 0, -1, -1), new GraphNode(0, 0, -1, -1), new GraphNode(0, 0, -1, -1) };
            var graph = new Graph(nodes, 4);
            graph.AddSymmetricEdge(1, 2, 5);

            using (var bitmap = new Bitmap(120, 120, PixelFormat.Format24bppRgb))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    graph.Draw(graphics, new[] { 10, 100, 100 }, new[] { 100, 10, 100 }, false, false);

                // Nodes 0 and 2 share no edge, so the row between them stays white.
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(55, 100).ToArgb());
                Assert.NotEqual(Color.White.ToArgb(), bitmap.GetPixel(100, 55).ToArgb());
            }
        }
    }
}
