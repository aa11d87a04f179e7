using System.IO;
using MapMobData.Net.Entities;
using MapMobData.Net.Managers;
using MapMobData.Net.Models;
using MapMobData.Net.Utility;
using Xunit;

namespace MapMobData.Net.Tests
{
    public class SurveyCodeLibraryTests
    {
        [Fact]
        public void SurveyCodeLibrary_FormMadeFromItsSchema_IsLoadedBackByItsEntityName()
        {
            SurveyCodeLibraryManager cMngr = new SurveyCodeLibraryManager();
            Assert.Equal(MobStatus.eStatus.SUCCESS, CommandModel.CreateJsonForm("form-1", out CommandModel cCmd).Status);
            var cLib = new SurveyCodeLibraryManager.SurveyCodeResult()
            {
                SurveyCode = new DbSurveyCode() { Name = "ALB", Command = cCmd },
                JsonForm = new DbJsonForm("{\"type\":\"object\"}", "{\"h\":2}"),
            };
            string csFile = Path.GetTempFileName();
            try
            {
                Assert.Equal(MobStatus.eStatus.SUCCESS, cMngr.SaveData(cLib, csFile).Status);
                Assert.Equal(MobStatus.eStatus.SUCCESS, cMngr.LoadDataFromJson(File.ReadAllText(csFile), out var cBack).Status);

                Assert.NotNull(cBack.JsonForm);
                Assert.Equal("{\"type\":\"object\"}", cBack.JsonForm.JsonformSchema);
                Assert.Equal("{\"h\":2}", cBack.JsonForm.JsonformData);
            }
            finally { File.Delete(csFile); }
        }
    }
}
