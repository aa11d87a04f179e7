/*
 * Turns service items, whose field values arrive Base64-encoded, into project objects with a
 * title, an integer id and, for fixed-date projects, a list of dates. The single-item CastFrom
 * decodes the fields and reads the extended-field JSON through GetJSonValue; the list overload
 * applies it to each item.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using MPRealBimClient.MPRealBimService;
using MPRealBimClient;

namespace RealBimInterface.Object
{
    public class RBProject
    {
        public String Title { get; private set; }
        public int Oid { get; private set; }

        public List<DateTime> CustomDates { get; private set; }

        public bool IsFixed { get; set; }
       
        /// <summary>
        /// Scans the Key/Value entries and returns the Value of the first one whose Key equals
        /// csKey, or an empty string when no entry matches.
        /// </summary>
        private static string GetJSonValue(JArray cFields, string csKey)
        {
            String wsRes = String.Empty;
            foreach (JToken wFild in cFields)
            {
                JObject FildJObject = (JObject)wFild;
                if (FildJObject["Key"].Value<String>() == csKey)
                {
                    wsRes = FildJObject["Value"].Value<String>();
                    break;
                }
            }
            return wsRes;
        }

        /// <summary>
        /// First throws if Title, Oid or ExtendedFields is missing, and Convert.ToInt32 throws if
        /// the decoded Oid text is not an integer.
        /// </summary>
        public static RBProject CastFrom(item cProject)
        {
            RBProject wRes = new RBProject();
            wRes.Title = MPRealBimConnection.Base64Decode(cProject.itemfields.First(foo => foo.name == "Title").value);
            wRes.Oid = Convert.ToInt32(MPRealBimConnection.Base64Decode(cProject.itemfields.First(foo => foo.name == "Oid").value));
            wRes.CustomDates = new List<DateTime>();

            dynamic wojExt = JObject.Parse(MPRealBimConnection.Base64Decode(cProject.itemfields.First(foo => foo.name == "ExtendedFields").value));
            JArray wExtentedField = wojExt.ExtensionField;
            // Only an exact "fixed" value marks the project fixed; any other or absent value
            // leaves IsFixed false and CustomDates empty.
            wRes.IsFixed = false;
            if (GetJSonValue(wExtentedField, "DateSelect") == "fixed")
                wRes.IsFixed = true;
            if (wRes.IsFixed)
            {
                String wCustomDates = GetJSonValue(wExtentedField, "DateCustomJson");
                if (!String.IsNullOrEmpty(wCustomDates))
                {
                    foreach (JToken wDateToken in JArray.Parse(wCustomDates))
                    {
                        DateTime wDT = DateTime.MinValue;
                        // The en-GB culture reads numeric dates day first, so 03/04 means day 3 of
                        // month 4.
                        var wFormat = System.Globalization.CultureInfo.GetCultureInfo("en-GB");
                        // Entries that fail to parse are skipped, so CustomDates can hold fewer
                        // dates than the JSON array.
                        if (DateTime.TryParse(wDateToken.Value<string>(), wFormat, System.Globalization.DateTimeStyles.None, out wDT))
                        {
                            wRes.CustomDates.Add(wDT);
                        }
                    }
                }
            }
            return wRes;
        }

        /// <summary>
        /// Keeps input order; an item that fails to convert throws, and no list is returned.
        /// </summary>
        public static List<RBProject> CastFrom(IEnumerable<item> cProjects)
        {
            List<RBProject> wRes = new List<RBProject>();
            foreach (item wProject in cProjects)
            {
                RBProject wRBProject = RBProject.CastFrom(wProject);
                wRes.Add(wRBProject);
            }
            return wRes;
        }
    }
}
