using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using MapMobData.Net;
using MapMobData.Net.Entities;
using Newtonsoft.Json.Linq;
using Xunit;
using MobPoint = MapMobData.Net.Entities.Point;

namespace MapMobData.Net.Tests
{
    /// <summary>GeoJSON export (017's model export calls it) of a project whose first entity is a layer, under an Italian locale.</summary>
    public class GeoJsonExportTests
    {
        [Fact]
        public void ExportGeoJson_WithALayerFirst_UnderItalianLocale_WritesValidGeoJson()
        {
            string csFile = Path.Combine(Path.GetTempPath(), "mapmob_" + Guid.NewGuid().ToString("N") + ".geojson");
            CultureInfo cOld = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            try
            {
                MapMobRoot cRoot = new MapMobRoot() { Project = new MapMobProject() { Name = "rilievo" } };
                cRoot.Project.Entities.Add(new Layer() { Name = "L1" });
                cRoot.Project.Entities.Add(new MobPoint(45.5, 9.25, 120) { Name = "P1" });
                Polyline cPl = new Polyline() { Name = "F1", StrokeWidth = 1500 };
                cPl.Points.Add(new MobPoint(4500000.5, 1234567.25, 0));
                cPl.Points.Add(new MobPoint(4500010.5, 1234577.25, 0));
                cRoot.Project.Entities.Add(cPl);

                Assert.True(MapMobDataMngr.ExportGeoJson(cRoot, csFile));

                JArray cFeatures = (JArray)JObject.Parse(File.ReadAllText(csFile))["features"];
                Assert.Equal(2, cFeatures.Count);
                Assert.Equal(new[] { 9.25, 45.5 }, cFeatures[0]["geometry"]["coordinates"].Select(t => (double)t));
                Assert.Equal(new[] { 1234567.25, 4500000.5 }, cFeatures[1]["geometry"]["coordinates"][0].Select(t => (double)t));
                Assert.Equal(2, (int)cFeatures[1]["properties"]["id"]);
                Assert.Equal(1500, (int)cFeatures[1]["properties"]["line-width"]);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cOld;
                File.Delete(csFile);
            }
        }
    }
}
