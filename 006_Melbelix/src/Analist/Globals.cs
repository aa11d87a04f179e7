/*
 * Fetches terrain elevations for geographic points from web elevation services and returns copies
 * of the points with Z set to the elevation. It also declares thin Win32 GDI imports. Process
 * batches latitude/longitude pairs into Google Elevation XML queries and sends each batch through
 * ProcessWebRequest. ProcessResult then matches every returned location to the point it came from,
 * and Process appends the matched copies as one list to Polyline. ProcessMicrosoftPoints and
 * ProcessAzureElevationPoints instead send one request per point and build new points that keep X,
 * Y, latitude and longitude. Requests are synchronous, and Process and the Azure method sleep
 * before each request.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Net;
using System;
using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace Analist
{

    public class APGEKml
    {
        /// <summary>
        /// Sent as the key query parameter of Google requests; batches flushed inside Process's
        /// loop leave the parameter out when this is null or empty.
        /// </summary>
        private string m_csGoogleKey;
        /// <summary>
        /// Each Process call that reaches its end appends one inner list holding that call's
        /// elevation points, so the outer list grows by one per completed run.
        /// </summary>
        public List<List<AnPoint>> Polyline
        {
            get { return m_cPolyline; }
            set { m_cPolyline = value; }
        }
        public List<List<AnPoint>> Polygon
        {
            get { return m_cPolygon; }
            set { m_cPolygon = value; }
        }
        public string GoogleKey
        {
            get
            {
                return this.m_csGoogleKey;
            }
            set
            {
                this.m_csGoogleKey = value;
            }
        }
        private List<List<AnPoint>> m_cPolyline = new List<List<AnPoint>>();
        private List<List<AnPoint>> m_cPolygon = new List<List<AnPoint>>();

        public APGEKml(string csGoogleKey)
        {
            this.GoogleKey = csGoogleKey;
        }

        /// <summary>
        /// Leaves GoogleKey null, so batches flushed inside Process's loop carry no key parameter.
        /// </summary>
        public APGEKml()
        {
        }

        /// <summary>
        /// Converts a string to an array of bytes.
        /// </summary>
        /// <param name="str">The string to be converted</param>
        /// <returns>The new array of bytes</returns>
        static byte[] GetBytes(string str)
        {
            // Copies the raw UTF-16 code units in machine byte order, two bytes per char with no
            // encoding step; for example "AB" becomes 4 bytes.
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Converts an array of bytes to a string.
        /// </summary>
        /// <param name="bytes">The array of bytes to be converted</param>
        /// <returns>The new string</returns>
        static string GetString(byte[] bytes)
        {
            // Inverse of GetBytes: the byte count is halved, so an odd-length input leaves the
            // char buffer one byte short and BlockCopy throws; 4 bytes give 2 chars.
            char[] chars = new char[bytes.Length / sizeof(char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }
        /// <summary>
        /// Gets the Google elevation points.
        /// </summary>
        /// <param name="csResponse">The Google results.</param>
        /// <param name="cRefPoints">The reference points.</param>
        /// <param name="cPoints">The Google Elevation Points.</param>
        /// <returns></returns>
        public AnCommon.Status ProcessResult(string csResponse, List<AnPoint> cRefPoints, ref List<AnPoint> cPoints)
        {
            if (string.IsNullOrEmpty(csResponse))
                return AnCommon.Status.InvalidInput;
            if (cPoints == null)
                return AnCommon.Status.InvalidInput;

            string lcsTag = "<status>";
            string lcsCloseTag = "</status>";
            int liStart = csResponse.IndexOf(lcsTag);
            int liEnd = csResponse.IndexOf(lcsCloseTag);
            // The status text is cut out by position before any XML parsing: for
            // "<status>OK</status>" starting at index 0, the close tag sits at 10, so the
            // substring starts at 0+8 and runs 10-0-9+1 = 2 chars, giving "OK".
            string lcsStatus = csResponse.Substring(liStart + lcsTag.Length, liEnd - liStart - lcsCloseTag.Length + 1);
            lcsStatus = lcsStatus.ToUpper();
            // Quota exhaustion is reported separately so Process can stop sending batches; every
            // other non-OK status becomes GoogleServerError, and nothing is added to cPoints.
            if (lcsStatus == "OVER_QUERY_LIMIT")
                return AnCommon.Status.GoogleErrorRequestLimit;

            if (lcsStatus != "OK")
                return AnCommon.Status.GoogleServerError;
            // The response is parsed as XML only once the status is OK; each result element holds
            // a location with lat and lng and an elevation.
            System.Xml.XmlDocument lxmlDoc = new System.Xml.XmlDocument();
            lxmlDoc.LoadXml(csResponse);
            System.Xml.XmlNodeList lNodeList = lxmlDoc.GetElementsByTagName("result");

            string lcsname = string.Empty;
            string lcsLat = string.Empty;
            string lcsLon = string.Empty;
            string lcsElev = string.Empty;

            foreach (System.Xml.XmlNode lnode in lNodeList)
            {
                lcsname = lnode.Value;
                foreach (System.Xml.XmlNode lnodeRes in lnode.ChildNodes)
                {
                    if (lnodeRes.Name == "name")
                        lcsname = lnodeRes.InnerText;
                    if (lnodeRes.Name == "location")
                    {
                        foreach (System.Xml.XmlNode lnodeLoc in lnodeRes.ChildNodes)
                        {
                            if (lnodeLoc.Name == "lat")
                                lcsLat = lnodeLoc.InnerText;
                            if (lnodeLoc.Name == "lng")
                                lcsLon = lnodeLoc.InnerText;
                        }
                    }
                    if (lnodeRes.Name == "elevation")
                        lcsElev = lnodeRes.InnerText;
                }
                // The returned coordinates are turned back into numbers so the result can be tied
                // to the requested point it belongs to.
                double ldX = AnCommon.ConvertToDouble(lcsLon);
                double ldY = AnCommon.ConvertToDouble(lcsLat);

                foreach (AnPoint lPoint in cRefPoints)
                {
                    // A result is matched when latitude and longitude both differ by less than
                    // 1e-7 degrees. A result with no matching reference point is dropped, and when
                    // several reference points match, only the first gets a copy because of the
                    // break below.
                    if (Math.Abs(ldY - lPoint.Latitude) < 0.0000001 && Math.Abs(ldX - lPoint.Longitude) < 0.0000001)
                    {
                        //We found the matching reference point, let's copy we create the plot point with the same X and Y
                        // from the reference point and override then Z with the Google Elevation Result
                        AnPoint lNewKMLPoint = lPoint.Clone();
                        lNewKMLPoint.Z = AnCommon.ConvertToDouble(lcsElev);
                        cPoints.Add(lNewKMLPoint);
                        ///We don't want to process the same point twice
                        break;
                    }
                }
            }
            return AnCommon.Status.Ok;
        }
        /// <summary>
        /// Process the web request.
        /// </summary>
        /// <param name="csRequest">The request: url + request.</param>
        /// <param name="csWebResponse">The web response.</param>
        /// <returns>Status of the operation.</returns>
        public AnCommon.Status ProcessWebRequest(string csRequest, ref string csWebResponse)
        {
            if (string.IsNullOrEmpty(csRequest))
                return AnCommon.Status.InvalidInput;

            // Any exception while creating the request, connecting or reading becomes
            // GoogleServerError, also for the non-Google URLs this method serves; csWebResponse
            // then keeps the value it had on entry.
            try
            {
                WebRequest lRequest = WebRequest.Create(csRequest);
                WebResponse lResponse = lRequest.GetResponse();
                Stream lDataStream = lResponse.GetResponseStream();
                StreamReader lReader = new StreamReader(lDataStream);
                // The whole body is read as text using StreamReader's default encoding with
                // byte-order-mark detection.
                string lcsResponseFromServer = lReader.ReadToEnd();
                csWebResponse = lcsResponseFromServer;
                lReader.Close();
                lResponse.Close();
            }
            catch (Exception)
            {
                return AnCommon.Status.GoogleServerError;
            }
            return AnCommon.Status.Ok;
        }

        /// <summary>
        /// Requires a non-empty list. Matched copies from all batches are appended to Polyline as
        /// one list. The return is the parse status of the final leftover batch, or Ok when there
        /// was none or its request failed.
        /// </summary>
        public AnCommon.Status Process(List<AnPoint> cPointsList)
        {
            if (cPointsList == null)
                return AnCommon.Status.InvalidInput;
            if (cPointsList.Count == 0)
                return AnCommon.Status.InvalidInput;
            // Shows the wait cursor while the blocking requests run; the normal path restores the
            // default cursor at the end.
            Cursor.Current = Cursors.WaitCursor;
            List<AnPoint> clPointPolyline = new List<AnPoint>();
            AnCommon.Status leFinalStatus = AnCommon.Status.Ok;
            string lcsURI = "https://maps.googleapis.com/maps/api/elevation/xml?locations=";
            string lcsLocations = string.Empty;
            // Holds the reference points of the current batch only; ProcessResult matches returned
            // locations against these, and the list is cleared after each batch is sent.
            List<AnPoint> lcbRefPoints = new List<AnPoint>();
            foreach (AnPoint lPoint in cPointsList)
            {
                // Each point adds "lat,lng|" in the invariant culture, so decimals use a point; a
                // locale decimal comma would split the pair wrongly.
                lcsLocations += lPoint.Latitude.ToString(CultureInfo.InvariantCulture) + "," + lPoint.Longitude.ToString(CultureInfo.InvariantCulture) + "|";
                lcbRefPoints.Add(lPoint);
                // The batch is flushed once the text passes 1760 characters, and the check runs
                // after appending. With 18-char entries such as "-33.8688,151.2093|", 97 points
                // give 1746 characters, and the 98th brings it to 1764 and triggers the send.
                if (lcsLocations.Length > 1760)
                {
                    //Remove the last "|":
                    lcsLocations = lcsLocations.Substring(0, lcsLocations.Length - 1);
                    if (string.IsNullOrEmpty(GoogleKey))
                        lcsURI += lcsLocations;
                    else
                        lcsURI += lcsLocations + "&key=" + GoogleKey;

                    //Send Query;
                    string lcsResponse = string.Empty;
                    //Google limit 10queries per second, lets force a minimum time between calls
                    System.Threading.Thread.Sleep(500);
                    AnCommon.Status lRealStatus = ProcessWebRequest(lcsURI, ref lcsResponse);
                    if (lRealStatus == AnCommon.Status.Ok)
                    {
                        // Statuses of intermediate batches other than quota exhaustion are not
                        // kept; only the final batch sets the value returned.
                        AnCommon.Status lStatus = ProcessResult(lcsResponse, lcbRefPoints, ref clPointPolyline);
                        //Google give you a 2500requests/day limit:
                        if (lStatus == AnCommon.Status.GoogleErrorRequestLimit)
                        {
                            MessageBox.Show("Warnig! You have exceeded your daily request quota for this API.");
                            // Quota exhaustion ends the run at once: the points gathered so far
                            // are not added to Polyline, and the remaining points are not sent.
                            return lStatus;
                        }
                    }
                    else
                    {
                        // A failed request only shows a message; that batch's points are skipped
                        // and the loop goes on to the next batch.
                        MessageBox.Show("Error importing altitude. Status: " + lRealStatus.ToString());
                    }
                    // Resetting the batch list, the location text and the base URI keeps the next
                    // request from carrying this batch's locations.
                    lcbRefPoints.Clear();
                    lcsLocations = string.Empty;
                    lcsURI = "https://maps.googleapis.com/maps/api/elevation/xml?locations=";
                }
            }
            // Sends the leftover points that never crossed the threshold; the check skips this
            // when the last flush in the loop left the text empty.
            if (lcsLocations.Length > 1)
            {
                //Remove the last "|":
                lcsLocations = lcsLocations.Substring(0, lcsLocations.Length - 1);
                lcsURI += lcsLocations + "&key=" + GoogleKey;

                //Send Query;
                string lcsResponse = string.Empty;

                //Google limit 10queries per second, lets force a minimum time between calls
                System.Threading.Thread.Sleep(500);
                AnCommon.Status lRealStatus = ProcessWebRequest(lcsURI, ref lcsResponse);
                if (lRealStatus == AnCommon.Status.Ok)
                {

                    // The status of the last batch is returned once its points are stored.
                    leFinalStatus = ProcessResult(lcsResponse, lcbRefPoints, ref clPointPolyline);
                }
                else
                {
                    MessageBox.Show("Error importing altitude. Status :" + lRealStatus.ToString());
                }
                lcbRefPoints.Clear();
                lcsLocations = string.Empty;
                lcsURI = "https://maps.googleapis.com/maps/api/elevation/xml?locations=";
            }
            // The list is added even when no point matched, so a run with all requests failing
            // still adds an empty list.
            Polyline.Add(clPointPolyline);
            Cursor.Current = Cursors.Default;

            return leFinalStatus;

        }

        /// <summary>
        /// Sends one request per point. The result keeps X and Y and replaces Z with the parsed
        /// elevation, or 0 when the request or parsing fails; the parse status is not checked, and
        /// the method always returns Ok.
        /// </summary>
        public AnCommon.Status ProcessMicrosoftPoints(List<AnPoint> cPointsList, out List<AnPoint> cResultPointsList)
        {
            // The output list is created before any request, so an empty input yields an empty
            // list.
            cResultPointsList = new List<AnPoint>();
            string lcURIFormat = "http://dev.virtualearth.net/REST/v1/Elevation/List?points=<POINTS>&key=YOUR_BING_MAPS_KEY";

            string lcsPoint = string.Empty;
            string lcUri = string.Empty;
            string lcsResponse = string.Empty;
            double ldZ = 0;
            foreach(AnPoint Point in cPointsList)
            {
                lcsPoint = $"{Point.Latitude.ToString(CultureInfo.InvariantCulture)},{Point.Longitude.ToString(CultureInfo.InvariantCulture)}";
                lcUri= lcURIFormat.Replace("<POINTS>", lcsPoint);
                // Reset for each point so a point whose request fails gets elevation 0 rather than
                // the previous point's value; a failed request also leaves lcsResponse unchanged,
                // but it is not parsed then.
                ldZ = 0;
                if (ProcessWebRequest(lcUri, ref lcsResponse) == AnCommon.Status.Ok)
                    ProcessResultMicrosoft(lcsResponse, out ldZ);
                // A new point is built from the input's X and Y, and the fetched elevation becomes
                // Z; latitude and longitude are copied over separately.
                AnPoint lcNewPoint = new AnPoint(Point.X, Point.Y, ldZ);
                lcNewPoint.Latitude = Point.Latitude;
                lcNewPoint.Longitude = Point.Longitude;
                cResultPointsList.Add(lcNewPoint);
            }
            Cursor.Current = Cursors.Default;

            return AnCommon.Status.Ok;
        }

        /// <summary>
        /// Sends one request per point and keeps only points whose request succeeds and whose body
        /// parses as a plain number. The result can therefore be shorter than the input, with no
        /// sign of which points were dropped. The returned status is that of the last request only,
        /// and an empty input returns Ok.
        /// </summary>
        public AnCommon.Status ProcessAzureElevationPoints(List<AnPoint> cPointsList, out List<AnPoint> cResultPointsList)
        {
            cResultPointsList = new List<AnPoint>();
            AnCommon.Status leStatus = AnCommon.Status.Ok;
            string lcResponse = string.Empty;
            foreach (AnPoint i in cPointsList)
            {
                string url = $"https://www.elevation-api.eu/v1/elevation/{i.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture)}/{i.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture)}";
                // The pause comes before every request, including the first, so 10 points take at
                // least 4 seconds.
                System.Threading.Thread.Sleep(400);//Server Limited 3 Calls per Second
                leStatus = ProcessWebRequest(url, ref lcResponse);
                double ldZ;
                // The body is parsed with the invariant culture, so a decimal point is read the
                // same on every machine.
                if (leStatus == AnCommon.Status.Ok && double.TryParse(lcResponse, NumberStyles.Float, CultureInfo.InvariantCulture, out ldZ))
                {
                    AnPoint lcNewPoint = new AnPoint(i.X, i.Y, ldZ);
                    lcNewPoint.Latitude = i.Latitude;
                    lcNewPoint.Longitude = i.Longitude;
                    cResultPointsList.Add(lcNewPoint);
                }
            }
            return leStatus;
        }

        /// <summary>
        /// Reads results[0].elevation from a JSON body and returns 0 when the array is missing or
        /// empty or the field is absent; a body that is not JSON makes JsonDocument.Parse throw.
        /// </summary>
        private double ParseAzureElevation(string jsonResponse)
        {
            var jsonDoc = JsonDocument.Parse(jsonResponse);
            JsonElement resultsArray;
            if (jsonDoc.RootElement.TryGetProperty("results", out resultsArray) && resultsArray.GetArrayLength() > 0)
            {
                JsonElement elevation;
                if (resultsArray[0].TryGetProperty("elevation", out elevation))
                    return elevation.GetDouble();
            }
            return 0;
        }

        /// <summary>
        /// Reads the first elevation of the first resource in the first resource set. The value
        /// passes through a long before parsing, so the elevation returned is always a whole
        /// number.
        /// </summary>
        private AnCommon.Status ProcessResultMicrosoft(string csJsonResponse, out double dElevation)
        {
            dElevation = 0;
            dynamic results = Newtonsoft.Json.Linq.JObject.Parse(csJsonResponse);
            var resultsPoints = results.resourceSets[0].resources[0].elevations;

            if (!double.TryParse(((long)resultsPoints[0].Value).ToString(), out dElevation))
                return AnCommon.Status.Error;
           
            return AnCommon.Status.Ok;

        }
    }

    /// <summary>
    /// Win32 GDI entry points for copying pixels between device contexts. Handles from
    /// CreateCompatibleDC and CreateCompatibleBitmap are GDI resources that must be released with
    /// DeleteDC and DeleteObject.
    /// </summary>
    public class GDI32
    {

        /// <summary>
        /// Raster-operation code for BitBlt's last argument that copies source pixels directly to
        /// the destination; it equals 0x00CC0020.
        /// </summary>
        public const int SRCCOPY = 13369376;

        [DllImport("gdi32.dll")]
        public static extern IntPtr DeleteDC(IntPtr hDc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr DeleteObject(IntPtr hDc);

        /// <summary>
        /// Copies a wDest by hDest block from the source device context at (xSrc, ySrc) to the
        /// destination at (xDest, yDest), and returns false on failure.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest, IntPtr hdcSource, int xSrc, int ySrc, int RasterOp);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        /// <summary>
        /// Returns the object that was selected before; by GDI convention it is selected back
        /// before the device context is deleted.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr bmp);



    }

}
