/*
 * Looks up named points through a remote HTTP search page and parses the XML it returns. A name is
 * split at '/' into three parts that fill the query string. The reply is read into memory and
 * walked node by node, keeping the last element name so each text node can be credited to Lat,
 * Long or Nome. One method keeps the last pair seen, another collects one PF per pair, and
 * GetLatLongByName converts the single result to doubles.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

namespace ReMap
{
	class AnIntertafService
	{
		/// <summary>
		/// Returns false when the name has fewer than three '/'-separated parts or the status is
		/// not OK. Otherwise it returns true after parsing, even if the reply held no Lat or Long,
		/// and the ref arguments then keep their incoming values. Example: 'A/B/C' fills the
		/// placeholders with A, B and C; extra parts are ignored.
		/// </summary>
		public static bool GetLocationByName(string csPfName, ref string csLat, ref string csLong)
		{
			string[] csList = csPfName.Split('/');
			if (csList.Length < 3)
				return false;

			// Create the web request
			string url = string.Format(CultureInfo.InvariantCulture, FindInterTafUrl, csList[0], csList[1], csList[2]);
			HttpWebRequest request = GetWebRequest(url);

			// Get response  
			HttpWebResponse response = (HttpWebResponse) request.GetResponse();
			if (response.StatusCode != HttpStatusCode.OK)
				return false;

			string strReceive = string.Empty;
			using (StreamReader sr = new StreamReader(response.GetResponseStream()))
			{
				// Read the response into a Stream object.
				strReceive = sr.ReadToEnd();

				TextReader rdr = new StringReader(strReceive);
				XmlTextReader xmlReader = new XmlTextReader(rdr);
				// A null resolver stops the reader from fetching external entities or DTDs named
				// in the reply.
				xmlReader.XmlResolver = null;

				// Parse the file and display each of the nodes.
				string nodeName = "";
				while (xmlReader.Read())
				{
					switch (xmlReader.NodeType)
					{
						case XmlNodeType.Element:
							// Only the latest start tag is tracked, so text goes to the element
							// opened just before it; a repeated Lat leaves the later value.
							nodeName = xmlReader.Name;
							break;
						case XmlNodeType.Text:
							if (nodeName == "Lat")
								csLat = xmlReader.Value;
							else if (nodeName == "Long")
								csLong = xmlReader.Value;
							break;
						case XmlNodeType.EndElement:
							break;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Converts the strings from GetLocationByName to doubles; any exception, including a
		/// network failure, becomes false.
		/// </summary>
		public static bool GetLatLongByName(string csPFName, out double dLatitude, out double dLongitude)
		{
			dLatitude = 0.0;
			dLongitude = 0.0;

			try
			{
				string lat = "";
				string Long = "";

				bool bFound = GetLocationByName(csPFName, ref lat, ref Long);

				dLatitude = AnpUtil.ConvertToDouble(lat);
				dLongitude = AnpUtil.ConvertToDouble(Long);
				return bFound;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// On success the list holds one PF per complete pair, in reply order; when the name is
		/// malformed the list is empty, not null.
		/// </summary>
		public static bool GetListOfPFByName(string csPfName, out List<PF> cPFList)
		{
			cPFList = new List<PF>();

			string[] csList = csPfName.Split('/');
			if (csList.Length < 3)
				return false;

			// Create the web request
			string url = string.Format(CultureInfo.InvariantCulture, FindInterTafUrl, csList[0], csList[1], csList[2]);
			HttpWebRequest request = GetWebRequest(url);

			// Get response
			HttpWebResponse response = (HttpWebResponse) request.GetResponse();
			if (response.StatusCode != HttpStatusCode.OK)
				return false;

			string strReceive = string.Empty;
			cPFList = new List<PF>();
			using (StreamReader sr = new StreamReader(response.GetResponseStream()))
			{
				// Read the response into a Stream object.
				strReceive = sr.ReadToEnd();

				TextReader rdr = new StringReader(strReceive);
				XmlTextReader xmlReader = new XmlTextReader(rdr);
				xmlReader.XmlResolver = null;

				// Parse the file and display each of the nodes.
				string nodeName = "";
				string dLatitude = string.Empty;
				string dLongitude = string.Empty;
				string nome = string.Empty;
				while (xmlReader.Read())
				{
					switch (xmlReader.NodeType)
					{
						case XmlNodeType.Element:
							nodeName = xmlReader.Name;
							break;
						case XmlNodeType.Text:
							if (nodeName == "Lat")
								dLatitude = xmlReader.Value;
							else if (nodeName == "Nome")
								nome = xmlReader.Value;
							else if (nodeName == "Long")
								dLongitude = xmlReader.Value;
							break;
						case XmlNodeType.EndElement:
							break;
					}
					// A PF is added as soon as both coordinates have been seen, in either order,
					// using the last Nome read. Nome is never cleared, so it must come before the
					// pair's second coordinate, or the point takes the previous name.
					if (!string.IsNullOrEmpty(dLatitude) && !string.IsNullOrEmpty(dLongitude))
					{
						PF cPoint = new PF(dLatitude, dLongitude, nome);
						cPFList.Add(cPoint);
						dLatitude = string.Empty;
						dLongitude = string.Empty;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Get a http web request for a formatted URI string
		/// </summary>
		/// <param name="formattedUri">the formatted URI string</param>
		/// <returns>the HTTP web request</returns>
		private static HttpWebRequest GetWebRequest(string formattedUri)
		{
			// UriKind.Absolute makes a malformed URL throw UriFormatException here.
			Uri uri = new Uri(formattedUri, UriKind.Absolute);
			return (HttpWebRequest) WebRequest.Create(uri);
		}
		
		/// <summary>
		/// Placeholders {0}, {1} and {2} take the three parts of the split name, in order.
		/// </summary>
		private const string FindInterTafUrl = "http://www.intertaf.com/SearchPF2.aspx?csPF={0}&csFoglio={1}&csCom={2}";
	}
}
