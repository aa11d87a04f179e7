using System;
using System.Collections.Generic;
using System.IO;
using MapMobData.Net;
using MapMobData.Net.Entities;
using MapMobData.Net.Managers;
using MapMobData.Net.Models;
using MapMobData.Net.Utility;
using Newtonsoft.Json.Linq;
using Xunit;
using MobPoint = MapMobData.Net.Entities.Point;

namespace MapMobData.Net.Tests
{
    public class ManagersTests
    {
        [Fact]
        public void NtripManager_SaveData_WritesProfileWithMountPoint()
        {
            DbNtripProfile cProfile = new DbNtripProfile() { Name = "rete", Host = "caster.example", Port = "2101" };
            cProfile.MountPointData = new MountPointDataModel() { Mountpoint = "VRS", Bitrate = 9600 };
            string csFile = Path.GetTempFileName();
            try
            {
                MobStatus.Result cRes = new NtripManager().SaveData(new NtripManager.NtripProfileResult() { NtripProfile = cProfile }, csFile);

                Assert.Equal(MobStatus.eStatus.SUCCESS, cRes.Status);
                JObject cJson = JObject.Parse(File.ReadAllText(csFile));
                Assert.Equal("2.0", (string)cJson["Version"]);
                DbNtripProfile cBack = cJson["NtripProfile"].ToObject<DbNtripProfile>();
                Assert.Equal("VRS", cBack.MountPointData.Mountpoint);
                Assert.Equal(9600, cBack.MountPointData.Bitrate);
            }
            finally { File.Delete(csFile); }

            Assert.Equal(MobStatus.eStatus.INVALID_INPUT, new NtripManager().SaveData(null, csFile).Status);
        }

        [Fact]
        public void SurveyCodeLibrary_SaveThenLoad_RestoresCodeAndForm()
        {
            SurveyCodeLibraryManager cMngr = new SurveyCodeLibraryManager();
            Assert.Equal(MobStatus.eStatus.SUCCESS, CommandModel.CreateJsonForm("form-1", out CommandModel cCmd).Status);
            var cLib = new SurveyCodeLibraryManager.SurveyCodeResult()
            {
                SurveyCode = new DbSurveyCode() { Name = "ALB", Command = cCmd },
                JsonForm = new DbJsonForm("{\"type\":\"object\"}") { EntityName = "jsonForm", HashCode = "h" },
            };
            string csFile = Path.GetTempFileName();
            try
            {
                Assert.Equal(MobStatus.eStatus.SUCCESS, cMngr.SaveData(cLib, csFile).Status);
                MobStatus.Result cRes = cMngr.LoadDataFromJson(File.ReadAllText(csFile), out var cBack);

                Assert.Equal(MobStatus.eStatus.SUCCESS, cRes.Status);
                Assert.Equal("ALB", cBack.SurveyCode.Name);
                Assert.Equal(CommandModel.Commands.JSONFORM, cBack.SurveyCode.Command.Command);
                Assert.Equal("form-1", cBack.SurveyCode.Command.XParams[CommandModel.PARAM_JSONFORM_IDENTIFIER]);
                Assert.Equal("{\"type\":\"object\"}", cBack.JsonForm.JsonformSchema);
            }
            finally { File.Delete(csFile); }
        }

        [Fact]
        public void SurveyCodeLibrary_And_CreateJsonForm_RejectBadInput()
        {
            SurveyCodeLibraryManager cMngr = new SurveyCodeLibraryManager();
            Assert.Equal(MobStatus.eStatus.INVALID_INPUT, cMngr.LoadDataFromJson("", out var cBack).Status);
            Assert.Null(cBack);
            MobStatus.Result cRes = cMngr.LoadDataFromJson("{ not json", out cBack);
            Assert.Equal(MobStatus.eStatus.ERROR, cRes.Status);
            Assert.NotNull(cRes.Error);
            Assert.Equal(MobStatus.eStatus.INVALID_INPUT, cMngr.JsonSerializeData(null, out string csJson).Status);

            cRes = CommandModel.CreateJsonForm("", out CommandModel cCmd);
            Assert.Equal(MobStatus.eStatus.INVALID_INPUT, cRes.Status);
            Assert.Equal("Message empty on create JSONFORM command", cRes.Error.Message);
            Assert.Null(cCmd);
        }

        [Fact]
        public void ProjectXData_PropertiesTravelInsideXData()
        {
            MapMobProject cProj = new MapMobProject();
            cProj.EntityStates = EntityStateModel.DefaultNoteStates;
            cProj.Matterport = "https://matterport.example/m";
            cProj.AddressData = new AddressDataModel() { City = "Milano", Zip = "20100" };

            MapMobProject cCopy = new MapMobProject() { XData = cProj.XData };

            Assert.Equal(6, cCopy.EntityStates.Count);
            Assert.Equal(100, cCopy.EntityStates[4].Code);
            Assert.Equal("https://matterport.example/m", cCopy.Matterport);
            Assert.Equal("20100", cCopy.AddressData.Zip);
        }

        [Fact]
        public void ExistPoly_MatchesLayerBarycentreAndArea()
        {
            MapMobProject cProj = new MapMobProject();
            Polyline cPl = new Polyline() { LayerName = "L", Bary = new MobPoint(10, 20, 0) };
            cPl.Area = 50;
            cProj.Entities.Add(cPl);

            Assert.True(cProj.ExistPoly("L", new MobPoint(10.005, 20, 0), 50.001));
            Assert.False(cProj.ExistPoly("L", new MobPoint(10, 20, 0), 51));
            Assert.False(cProj.ExistPoly("X", new MobPoint(10, 20, 0), 50));
            Assert.False(cProj.ExistPoly("L", new MobPoint(10, 20.02, 0), 50));
        }
    }
}
