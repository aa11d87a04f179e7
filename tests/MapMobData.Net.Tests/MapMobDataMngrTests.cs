using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using MapMobData.Net;
using MapMobData.Net.Entities;
using MapMobData.Net.Models;
using MapMobData.Net.Utility;
using Newtonsoft.Json.Linq;
using Xunit;
using MobPoint = MapMobData.Net.Entities.Point;

namespace MapMobData.Net.Tests
{
    public class MapMobDataMngrTests : IDisposable
    {
        private readonly string m_csDir = Path.Combine(Path.GetTempPath(), "mapmob_" + Guid.NewGuid().ToString("N"));

        public MapMobDataMngrTests()
        {
            Directory.CreateDirectory(m_csDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_csDir, true);
        }

        private static MapMobRoot MakeRoot()
        {
            MapMobRoot cRoot = new MapMobRoot() { Project = new MapMobProject() { Name = "rilievo" } };
            cRoot.Project.Entities.Add(new MobPoint(45.5, 9.25, 120) { Name = "P1", LayerName = "L1" });
            Polyline cPl = new Polyline() { Name = "F1", LayerName = "L2", Closed = true, StrokeColor = "#ff00ff00" };
            cPl.Points.Add(new MobPoint(45.0, 9.0, 0));
            cPl.Points.Add(new MobPoint(45.0, 9.1, 0));
            cPl.Points.Add(new MobPoint(45.1, 9.1, 0));
            cRoot.Project.Entities.Add(cPl);
            return cRoot;
        }

        [Fact]
        public void SaveData_ThenLoadData_RestoresTypedEntitiesAndXData()
        {
            MapMobRoot cRoot = MakeRoot();
            MobPoint cPt = (MobPoint)cRoot.Project.Entities[0];
            cPt.GnssData = new PositionDataModel() { Latitude = 45.5, NSats = 12 };
            cPt.GnssData.HAccuracy = 0.02f; // changed on the cached object, written by OnSerializing
            cPt.Hyperlink = "http://example.invalid/p1";
            Layer cLayer = new Layer() { Name = "L3" };
            cLayer.Entities.Add(new MobPoint(1, 2, 3));
            cRoot.Project.Entities.Add(cLayer);
            cRoot.Project.AddressData = new AddressDataModel() { City = "Roma" };

            string csFile = Path.Combine(m_csDir, "p.json");
            Assert.True(MapMobDataMngr.SaveData(cRoot, csFile));
            MapMobRoot cBack = MapMobDataMngr.LoadData(csFile);

            Assert.Equal("2.0", cBack.Version);
            MobPoint cPtBack = Assert.IsType<MobPoint>(cBack.Project.Entities[0]);
            Assert.Equal(9.25, cPtBack.Y);
            Assert.Equal(12, cPtBack.GnssData.NSats);
            Assert.Equal(0.02f, cPtBack.GnssData.HAccuracy);
            Assert.Equal("http://example.invalid/p1", cPtBack.Hyperlink);
            Polyline cPlBack = Assert.IsType<Polyline>(cBack.Project.Entities[1]);
            Assert.Equal(3, cPlBack.Points.Count);
            Layer cLayerBack = Assert.IsType<Layer>(cBack.Project.Entities[2]);
            Assert.IsType<MobPoint>(cLayerBack.Entities[0]);
            Assert.Equal("Roma", cBack.Project.AddressData.City);

            Assert.Null(MapMobDataMngr.LoadData(Path.Combine(m_csDir, "missing.json")));
            Assert.False(string.IsNullOrEmpty(MapMobDataMngr.LastError));
        }

        [Fact]
        public void JsonSerializeData_StampsVersion()
        {
            MapMobRoot cRoot = MakeRoot();
            JObject cJson = JObject.Parse(MapMobDataMngr.JsonSerializeData(cRoot, "3.1"));
            Assert.Equal("3.1", (string)cJson["Version"]);
            Assert.Equal("polyline", (string)cJson["Project"]["Entities"][1]["EntityName"]);
            Assert.Equal(string.Empty, MapMobDataMngr.JsonSerializeData(null));
            Assert.False(MapMobDataMngr.SaveData(null, Path.Combine(m_csDir, "x.json")));
        }

        [Fact]
        public void LoadDataVA_ThenMergeVA_ConvertsTheOlderFormat()
        {
            string csFile = Path.Combine(m_csDir, "va.json");
            File.WriteAllText(csFile, @"{""project"":{""name"":""vecchio"",""data"":""{\""MATTERPORT\"":\""m1\""}"",""entities"":[
                {""entity"":""point"",""name"":""A"",""x"":1.5,""y"":2.5,""z"":3.5},
                {""entity"":""polyline"",""name"":""B"",""points"":[{""x"":1,""y"":1,""z"":0},{""x"":2,""y"":2,""z"":0},null,{""x"":9,""y"":9,""z"":0}]},
                {""entity"":""layer"",""name"":""C""},
                {""entity"":""unknown""}]}}");

            var cVA = MapMobDataMngr.LoadDataVA(csFile);
            Assert.Equal(4, cVA.project.entities.Count);
            MapMobRoot cMob = MapMobDataMngr.MergeVA(cVA);

            Assert.Equal("1.0", cMob.Version);
            Assert.Equal(2, cMob.Project.Entities.Count);
            MobPoint cPt = Assert.IsType<MobPoint>(cMob.Project.Entities[0]);
            Assert.Equal("A", cPt.Name);
            Assert.Equal(2.5, cPt.Y);
            Polyline cPl = Assert.IsType<Polyline>(cMob.Project.Entities[1]);
            Assert.Equal(2, cPl.Points.Count);
            Assert.Equal("#ffff0000", cPl.StrokeColor);
            Assert.Equal("m1", cMob.Project.Matterport);
        }

        [Fact]
        public void ExportGeoJson_WritesAFeatureCollection()
        {
            MapMobRoot cRoot = MakeRoot();
            string csFile = Path.Combine(m_csDir, "out.geojson");
            Assert.True(MapMobDataMngr.ExportGeoJson(cRoot, csFile));

            JObject cGeo = JObject.Parse(File.ReadAllText(csFile));
            JArray cFeatures = (JArray)cGeo["features"];
            Assert.Equal(2, cFeatures.Count);
            Assert.Equal("Point", (string)cFeatures[0]["geometry"]["type"]);
            Assert.Equal(new[] { 9.25, 45.5 }, cFeatures[0]["geometry"]["coordinates"].Select(t => (double)t));
            Assert.Equal("Polygon", (string)cFeatures[1]["geometry"]["type"]);
            Assert.Equal(3, cFeatures[1]["geometry"]["coordinates"][0].Count());
            Assert.Equal(2, (int)cFeatures[1]["properties"]["id"]);

            MapMobRoot cEmpty = new MapMobRoot() { Project = new MapMobProject() };
            Assert.False(MapMobDataMngr.ExportGeoJson(cEmpty, Path.Combine(m_csDir, "empty.geojson")));
        }

        [Fact]
        public void GetLayers_ListsEntityLayersAndTheMobLayers()
        {
            Assert.Equal(new[] { "L1", "L2", "MOB-7-PNT", "MOB-7-POLY" }, MapMobDataMngr.GetLayers(MakeRoot(), "7"));
            Assert.Equal("MOB-1-PNT", MapMobDataMngr.GetLayers(MakeRoot(), "")[2]);
        }

        [Fact]
        public void ExtractAnlz_ExtractsIntoTheFolderAndFindsTheAnls()
        {
            string csZip = Path.Combine(m_csDir, "rilievo.anlz");
            using (ZipArchive cZip = ZipFile.Open(csZip, ZipArchiveMode.Create))
            {
                using (StreamWriter w = new StreamWriter(cZip.CreateEntry("rilievo.ANLS").Open())) w.Write("{}");
                using (StreamWriter w = new StreamWriter(cZip.CreateEntry("media/foto.txt").Open())) w.Write("x");
            }
            string csDest = Path.Combine(m_csDir, "out");

            MobStatus.Result cRes = MapMobDataMngr.ExtractAnlz(csZip, csDest, out string csAnls);

            Assert.Equal(MobStatus.eStatus.SUCCESS, cRes.Status);
            Assert.True(File.Exists(csAnls));
            Assert.Equal(Path.Combine(csDest, "rilievo.ANLS"), csAnls);
            Assert.True(File.Exists(Path.Combine(csDest, "media", "foto.txt")));
        }

        [Fact]
        public void ExtractAnlz_ExtractsAnArchiveWithFolderEntries()
        {
            // Archivers store each folder as an entry of its own ("media/") ahead of its files.
            string csZip = Path.Combine(m_csDir, "rilievo.anlz");
            using (ZipArchive cZip = ZipFile.Open(csZip, ZipArchiveMode.Create))
            {
                cZip.CreateEntry("media/");
                using (StreamWriter w = new StreamWriter(cZip.CreateEntry("media/foto.txt").Open())) w.Write("x");
                using (StreamWriter w = new StreamWriter(cZip.CreateEntry("rilievo.anls").Open())) w.Write("{}");
            }
            string csDest = Path.Combine(m_csDir, "out");

            MobStatus.Result cRes = MapMobDataMngr.ExtractAnlz(csZip, csDest, out string csAnls);

            Assert.Equal(MobStatus.eStatus.SUCCESS, cRes.Status);
            Assert.True(File.Exists(Path.Combine(csDest, "media", "foto.txt")));
            Assert.Equal(Path.Combine(csDest, "rilievo.anls"), csAnls);
            Assert.True(File.Exists(csAnls));
        }

        [Fact]
        public void ExtractAnlz_RefusesEntriesLeavingTheFolderAndBadInput()
        {
            string csZip = Path.Combine(m_csDir, "evil.anlz");
            using (ZipArchive cZip = ZipFile.Open(csZip, ZipArchiveMode.Create))
            {
                using (StreamWriter w = new StreamWriter(cZip.CreateEntry("../fuori.txt").Open())) w.Write("x");
            }

            Assert.Equal(MobStatus.eStatus.INVALID_INPUT, MapMobDataMngr.ExtractAnlz(csZip, Path.Combine(m_csDir, "out"), out string csAnls).Status);
            Assert.False(File.Exists(Path.Combine(m_csDir, "fuori.txt")));
            Assert.Equal(MobStatus.eStatus.INVALID_INPUT, MapMobDataMngr.ExtractAnlz("", m_csDir, out csAnls).Status);
            Assert.Equal(MobStatus.eStatus.INVALID_INPUT, MapMobDataMngr.ExtractAnlz((FileStream)null, m_csDir, out csAnls).Status);
            Assert.Equal(MobStatus.eStatus.ERROR, MapMobDataMngr.ExtractAnlz(Path.Combine(m_csDir, "none.anlz"), m_csDir, out csAnls).Status);
        }
    }
}
