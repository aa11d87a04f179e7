using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Xml;

namespace Melbelix
{
    /// <summary>
    /// Coordinate dei punti fiduciali dal servizio InterTAF, per nome "PF/foglio/comune" (es. "PF01/0000/A220");
    /// gli errori del servizio diventano false.
    /// </summary>
    internal class AnFiducialiMng
    {
        // Segnaposti nell'ordine: punto, foglio, comune.
        private const string FindInterTafUrl = "http://www.intertaf.com/SearchPF2.aspx?csPF={0}&csFoglio={1}&csCom={2}";

        public bool GetLatLongByName(string csPFName, out double dLatitude, out double dLongitude)
        {
            dLatitude = 0.0;
            dLongitude = 0.0;
            try
            {
                string[] csList = csPFName.Split('/');
                if (csList.Length < 3) return false;
                string url = string.Format(CultureInfo.InvariantCulture, FindInterTafUrl, csList[0], csList[1], csList[2]);
                string csLat = "", csLong = "";
                using (HttpWebResponse response = (HttpWebResponse)WebRequest.Create(new Uri(url, UriKind.Absolute)).GetResponse())
                {
                    if (response.StatusCode != HttpStatusCode.OK) return false;
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        XmlTextReader xmlReader = new XmlTextReader(new StringReader(sr.ReadToEnd()));
                        xmlReader.XmlResolver = null;
                        string nodeName = "";
                        while (xmlReader.Read())
                        {
                            if (xmlReader.NodeType == XmlNodeType.Element) nodeName = xmlReader.Name;
                            else if (xmlReader.NodeType == XmlNodeType.Text)
                            {
                                if (nodeName == "Lat") csLat = xmlReader.Value;
                                else if (nodeName == "Long") csLong = xmlReader.Value;
                            }
                        }
                    }
                }
                dLatitude = AnUtil.ConvertToDouble(csLat);
                dLongitude = AnUtil.ConvertToDouble(csLong);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Tutti i punti che il servizio restituisce per il nome (una coppia Lat/Long per punto, nell'ordine
        /// della risposta); false se il servizio non risponde o non trova punti.
        /// </summary>
        public bool GetLatLongListByName(string csPFName, out List<PF> cListPF)
        {
            cListPF = new List<PF>();
            try
            {
                string[] csList = csPFName.Split('/');
                if (csList.Length < 3) return false;
                string url = string.Format(CultureInfo.InvariantCulture, FindInterTafUrl, csList[0], csList[1], csList[2]);
                using (HttpWebResponse response = (HttpWebResponse)WebRequest.Create(new Uri(url, UriKind.Absolute)).GetResponse())
                {
                    if (response.StatusCode != HttpStatusCode.OK) return false;
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        XmlTextReader xmlReader = new XmlTextReader(new StringReader(sr.ReadToEnd()));
                        xmlReader.XmlResolver = null;
                        string nodeName = "", csLat = null;
                        while (xmlReader.Read())
                        {
                            if (xmlReader.NodeType == XmlNodeType.Element) nodeName = xmlReader.Name;
                            else if (xmlReader.NodeType == XmlNodeType.Text)
                            {
                                if (nodeName == "Lat") csLat = xmlReader.Value;
                                else if (nodeName == "Long" && csLat != null)
                                {
                                    cListPF.Add(new PF(csLat, xmlReader.Value, csPFName));
                                    csLat = null;
                                }
                            }
                        }
                    }
                }
                return cListPF.Count > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Vero se il servizio risponde per un punto fiduciale noto.
        /// </summary>
        public bool VerifyConnection()
        {
            double dLat, dLong;
            return GetLatLongByName("PF01/0000/A220", out dLat, out dLong);
        }
    }
}
