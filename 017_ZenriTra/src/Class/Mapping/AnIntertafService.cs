/*
 * Looks up a location for a slash-separated identifier from the intertaf.com web service, through
 * either an XML endpoint or a JSON endpoint. Results come back through ref strings. Both methods
 * build a URL, send the request through GetWebRequest and read the whole body before parsing it.
 * Neither catches exceptions, so network, HTTP and parse errors reach the caller.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Xml;

namespace ZenriTra.Class.Mapping
{
    public class AnIntertafService
    {
        private static readonly string FindInterTafUrl = "https://www.intertaf.com/SearchPF2.aspx?csPF={0}&csFoglio={1}&csCom={2}";
        /// <summary>
        /// Returns true whenever the response is read, even if no Lat or Long text was found. In
        /// that case the ref values keep whatever the caller passed in.
        /// </summary>
        public static bool GetLocationByName(string csPfName, ref string csLat, ref string csLong)
        {
            // The first three parts fill the csPF, csFoglio and csCom query slots in that order,
            // and any further parts are ignored.
            string[] pfparts = csPfName.Split('/');
            if (pfparts.Length < 3)
            {
                return false;
            }
            string url = string.Format(CultureInfo.InvariantCulture, FindInterTafUrl, pfparts[0], pfparts[1], pfparts[2]);

            var response = (HttpWebResponse)GetWebRequest(url).GetResponse();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return false;
            }
            using (StreamReader sr = new StreamReader(response.GetResponseStream()))
            {
                XmlTextReader xreader = new XmlTextReader(new StringReader(sr.ReadToEnd()));
                // With no resolver, the reader does not fetch external resources that the document
                // references.
                xreader.XmlResolver = null;
                // Remembers the latest element name so the next text node can be matched to it. If
                // Lat or Long appears more than once, the last value wins.
                var csCurrent = "";
                while (xreader.Read())
                {
                    switch (xreader.NodeType)
                    {
                        case XmlNodeType.Element:
                            csCurrent = xreader.Name;
                            break;
                        case XmlNodeType.Text:
                            if (csCurrent == "Lat")
                            {
                                csLat = xreader.Value;
                            }
                            else if (csCurrent == "Long")
                            {
                                csLong = xreader.Value;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            break;
                    }
                }
            }
            return true;
        }
        static public bool GetLocationByNameJson(string csPfName, ref string csLat, ref string csLong, ref string csEst, ref string csNord)
        {
            string[] pfparts = csPfName.Split('/');
            if (pfparts.Length < 3)
            {
                return false;
            }
            // Unlike the XML variant, the whole identifier goes into the query. The three-part
            // check above only decides whether the call is made.
            string url = $"https://www.intertaf.com/searchpf.php?query={csPfName}";
            var response = (HttpWebResponse)GetWebRequest(url).GetResponse();
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return false;
            }
            using (StreamReader sr = new StreamReader(response.GetResponseStream()))
            {
                var json = sr.ReadToEnd();
                JObject rss = JObject.Parse(json);
                var markers = (JArray)rss["markers"];
                // cp counts matched properties across all markers and is never reset per marker.
                // Once the first marker has supplied all four, the next unmatched property ends
                // that marker's scan. Later markers still overwrite the outputs, because cp is
                // then above 4 and the break no longer fires.
                int cp = 0;
                foreach (JObject marker in markers.Children<JObject>())
                {
                    foreach (JProperty prop in marker.Properties())
                    {
                        if (prop.Name == "latitude")
                        {
                            csLat = (string)prop.Value;
                            cp++;
                        }
                        else if (prop.Name == "longitude")
                        {
                            csLong = (string)prop.Value;
                            cp++;
                        }
                        else if (prop.Name == "x")
                        {
                            csEst = (string)prop.Value;
                            cp++;
                        }
                        else if (prop.Name == "y")
                        {
                            csNord = (string)prop.Value;
                            cp++;
                        }
                        else
                        {
                            if (cp == 4)
                                break;
                        }
                    }
                }
            }
            return true;
        }
        private static HttpWebRequest GetWebRequest(string formattedUri)
        {
            // UriKind.Absolute makes a relative string throw rather than be resolved.
            return (HttpWebRequest)WebRequest.Create(new Uri(formattedUri, UriKind.Absolute));
        }
    }
}
