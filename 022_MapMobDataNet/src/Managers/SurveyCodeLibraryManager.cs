/*
 * Saves and loads survey-code library entries as JSON. SurveyCodeResult bundles a DbSurveyCode and
 * a DbJsonForm with a format version of "2.0". JsonSerializeData and SaveData work as in
 * NtripManager: null members are left out, and the text is written to a file. LoadDataFromJson
 * parses such text back, with type-name handling off and an EntityConverter registered. Each
 * method turns null or empty input into INVALID_INPUT and turns exceptions into a Result.
 */
using System;
using System.IO;

using VelriLix;

using MapMobData.Net.Entities;
using static MapMobData.Net.Utility.MobStatus;

using Newtonsoft.Json;

namespace MapMobData.Net.Managers
{
    public class SurveyCodeLibraryManager
    {
        public class SurveyCodeResult
        {
            public string Version { get; set; } = "2.0";
            public DbSurveyCode SurveyCode { get; set; }
            public DbJsonForm JsonForm { get; set; }
        }


        public Result JsonSerializeData(SurveyCodeResult cObj, out string cJsonOut)
        {
            cJsonOut = string.Empty;
            if (cObj == null)
            {
                return new Result(eStatus.INVALID_INPUT);
            }
            try
            {
                cJsonOut = JsonConvert.SerializeObject(cObj, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                return new Result();
            }
            catch (Exception e)
            {
                return new Result(e);
            }
        }

        public Result LoadDataFromJson(string csJson, out SurveyCodeResult cSurveyCodeResult)
        {
            cSurveyCodeResult = null;

            // Null and "" are both treated as invalid input.
            if (string.IsNullOrEmpty(csJson))
            {
                return new Result(eStatus.INVALID_INPUT);
            }

            try
            {
                // With TypeNameHandling.None, type names embedded in the text are not used to
                // choose classes; EntityConverter is added only to the settings for this call.
                JsonSerializerSettings cJsonSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None };
                cJsonSettings.Converters.Add(new EntityConverter());

                // Text such as "null" deserializes to null and still returns a success Result, so
                // callers need their own null check.
                cSurveyCodeResult = JsonConvert.DeserializeObject<SurveyCodeResult>(csJson, cJsonSettings);

                return new Result();
            }
            catch (Exception e)
            {
                return new Result(e);
            }
        }

        public Result SaveData(SurveyCodeResult cObj, string csFile)
        {
            if (cObj == null)
            {
                return new Result(eStatus.INVALID_INPUT);
            }
            try
            {
                Result cResult;
                cResult = JsonSerializeData(cObj, out string cJsonOut);
                if (cResult.Status != eStatus.SUCCESS)
                    return cResult;

                StreamWriter cWriter = new StreamWriter(csFile);
                cWriter.Write(cJsonOut);
                cWriter.Close();

                return cResult;

            }
            catch (Exception e)
            {
                return new Result(e);
            }
        }
    }
}
