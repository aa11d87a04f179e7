using System;
using System.Linq;
using System.Xml.Linq;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace Virtual.Tests
{
    /// <summary>r3dNavigate's scene export of a plain AutoCAD ground surface (a layer of 3DFACEs).</summary>
    public class SceneFacesTests : IDisposable
    {
        public void Dispose() => CommandHost.Reset();

        [Fact]
        public void Navigate_WritesEachFaceOfTheSurfaceOnce()
        {
            Drawing.New();
            Drawing.Ground();

            XDocument cXml = Drawing.ExportScene(out bool bResult);

            Assert.True(bResult);
            XElement cSurface = cXml.Root.Element("Surfaces").Elements("Surface").Single();
            Assert.Equal(new[] { "1 2 3", "2 4 3" }, cSurface.Descendants("F").Select(f => f.Value).ToArray());
            Assert.Equal(4, cSurface.Descendants("P").Count());
        }
    }
}
