/*
 * Converts between GPX files and the program's waypoint and track objects. The two loaders read a
 * file with XmlDocument, find elements by name, parse the lat and lon attributes and a set of
 * optional child elements, and build TrWayPoint, TrTrackSeg and TrTrack objects. WriteFileGpx goes
 * the other way with an XmlTextWriter and formats every number in invariant culture.
 */
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using System.Globalization;

namespace ReMap
{
	public class AnGpxMng
	{
		private XDocument GetGpxDoc(string sFile)
		{
			XDocument doc = XDocument.Load(sFile);
			return doc;
		}

		/// <summary>
		/// Returns the GPX 1.1 namespace.
		/// </summary>
		private XNamespace GetGpxNameSpace()
		{
			XNamespace ns = XNamespace.Get("http://www.topografix.com/GPX/1/1");
			return ns;
		}

		/// <summary>
		/// Every wpt element anywhere in the file becomes one TrWayPoint, in document order. lat
		/// and lon must be present, since a missing attribute throws. ele, time, name, desc and sym
		/// default to empty strings, and other children are ignored. Returns true when it finishes;
		/// load or parse errors come out as exceptions.
		/// </summary>
		public bool LoadGPXWaypoints(string sFile, out List<TrWayPoint> cWayPntList)
		{
			cWayPntList = new List<TrWayPoint>();

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(sFile);
			XmlNodeList wptNodeList = xmlDoc.GetElementsByTagName("wpt");

			foreach (XmlNode wptNode in wptNodeList)
			{
				string lat = wptNode.Attributes["lat"].Value;
				string lon = wptNode.Attributes["lon"].Value;

				string ele = "";
				string tim = "";
				string nam = "";
				string des = "";
				string sym = "";
				// Only direct children are read, and a repeated child overwrites the earlier one,
				// so the last ele wins.
				foreach (XmlNode node in wptNode.ChildNodes)
				{
					if (node.Name == "ele")
					{
						ele = node.InnerText;
					}
					else if (node.Name == "time")
					{
						tim = node.InnerText;
					}
					else if (node.Name == "name")
					{
						nam = node.InnerText;
					}
					else if (node.Name == "desc")
					{
						des = node.InnerText;
					}
					else if (node.Name == "sym")
					{
						sym = node.InnerText;
					}
				}
				// All three numbers go through AnpUtil.ConvertToDouble, including an empty
				// elevation when no ele was given.
				double dLat = AnpUtil.ConvertToDouble(lat);
				double dLon = AnpUtil.ConvertToDouble(lon);
				double dEle = AnpUtil.ConvertToDouble(ele);
				TrWayPoint wpt = new TrWayPoint(nam, dLat, dLon, dEle, tim);
				wpt.Descr = des;
				wpt.Sym = sym;

				cWayPntList.Add(wpt);
			}
			return true;
		}
		/// <summary>
		/// Builds one TrTrack per trk element and one TrTrackSeg per trkseg inside it, keeping file
		/// order. The track joins the list before its children are read and is filled in place.
		/// Errors come out as exceptions.
		/// </summary>
		public void LoadGPXTracks(string sFile, out List<TrTrack> cTracksList)
		{
			cTracksList = new List<TrTrack>();
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(sFile);
			XmlNodeList trkNodeList = xmlDoc.GetElementsByTagName("trk");

			foreach (XmlNode trkNode in trkNodeList)
			{
				TrTrack currentTrack = new TrTrack();
				cTracksList.Add(currentTrack);
				// The counter runs per track across all its segments and rises for every trkpt,
				// named or not. Example: three points with only the second named X are named 1, X,
				// 3.
				int iNumSeg = 1;
				foreach (XmlNode child in trkNode.ChildNodes)
				{
					if (child.Name == "name")
						currentTrack.Name = child.InnerText;

					else if (child.Name == "trkseg")
					{
						TrTrackSeg currentSegment = new TrTrackSeg();

						foreach (XmlNode node in child.ChildNodes)
						{
							// Only trkpt children of trkseg are taken as points.
							if (node.Name != "trkpt")
								continue;
							string lat = node.Attributes["lat"].Value;
							string lon = node.Attributes["lon"].Value;

							string ele = "";
							string tim = "";
							string nam = iNumSeg.ToString();
							string des = "";
							string sym = "";
							foreach (XmlNode child2 in node.ChildNodes)
							{
								if (child2.Name == "ele")
								{
									ele = child2.InnerText;
								}
								else if (child2.Name == "time")
								{
									tim = child2.InnerText;
								}
								else if (child2.Name == "name")
								{
									nam = child2.InnerText;
								}
								else if (child2.Name == "desc")
								{
									des = child2.InnerText;
								}
								else if (child2.Name == "sym")
								{
									sym = child2.InnerText;
								}
							}
							double dLat = AnpUtil.ConvertToDouble(lat);
							double dLon = AnpUtil.ConvertToDouble(lon);
							double dEle = AnpUtil.ConvertToDouble(ele);

							TrWayPoint wpt = new TrWayPoint(nam, dLat, dLon, dEle, tim);
							currentSegment.Points.Add(wpt);
							iNumSeg++;
						}
						// A segment is added even when it holds no trkpt.
						currentTrack.AddSegment(currentSegment);
					}
				}
			}
		}

		/// <summary>
		/// Writes waypoints first if bExportWayPoints, then tracks with their segments and points
		/// if bExportTracks. Waypoints carry lat, lon, time and name; track points carry lat, lon,
		/// ele and time, so descriptions, symbols and point names are not written. The file at
		/// csFilePath is created or overwritten.
		/// </summary>
		public void WriteFileGpx(string csFilePath, List<TrWayPoint> cWayPntList, List<TrTrack> cTrackstList, bool bExportWayPoints, bool bExportTracks)
		{
			XmlTextWriter tw = new XmlTextWriter(csFilePath, System.Text.Encoding.UTF8);
			tw.Formatting = Formatting.Indented;
			// The XML declaration is written with standalone set to yes.
			tw.WriteStartDocument(true);
			tw.WriteStartElement("gpx");
			tw.WriteAttributeString("version", "1.1");
			tw.WriteAttributeString("xmlns", "http://www.topografix.com/GPX/1/1");
			tw.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
			tw.WriteAttributeString("xsi:schemaLocation", @"http://www.topografix.com/GPX/1/0 http://www.topografix.com/GPX/1/0/gpx.xsd");

			if (bExportWayPoints)
			{
				foreach (TrWayPoint wpt in cWayPntList)
				{
					double dLongitude = wpt.Longitude;
					double dLatitude = wpt.Latitude;

					// Invariant culture keeps the decimal separator a dot whatever the machine's
					// regional settings.
					string lon = dLongitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
					string lat = dLatitude.ToString(System.Globalization.CultureInfo.InvariantCulture);

					tw.WriteStartElement("wpt");
					tw.WriteAttributeString("lat", lat);
					tw.WriteAttributeString("lon", lon);
					// Date and name are written as given, so an empty string still produces an
					// empty element.
					tw.WriteElementString("time", wpt.Date);
					tw.WriteElementString("name", wpt.NamePoint);
					tw.WriteEndElement();
				}
			}

			if (bExportTracks)
			{
				foreach (TrTrack track in cTrackstList)
				{
					tw.WriteStartElement("trk");
					tw.WriteElementString("name", track.Name);
					foreach (TrTrackSeg seg in track.Segments)
					{
						tw.WriteStartElement("trkseg");
						foreach (TrWayPoint wpt in seg.Points)
						{
							double dLongitude = wpt.Longitude;
							double dLatitude = wpt.Latitude;
							double dElevation = wpt.Elevation;

							string lon = dLongitude.ToString(CultureInfo.InvariantCulture);
							string lat = dLatitude.ToString(CultureInfo.InvariantCulture);
							string ele = dElevation.ToString(CultureInfo.InvariantCulture);

							tw.WriteStartElement("trkpt");
							tw.WriteAttributeString("lat", lat);
							tw.WriteAttributeString("lon", lon);
							tw.WriteElementString("ele", ele);
							tw.WriteElementString("time", wpt.Date);
							tw.WriteEndElement();
						}
						tw.WriteEndElement();
					}
					tw.WriteEndElement();
				}
			}
			// WriteEndDocument closes any still-open elements before Close flushes the output and
			// releases the file.
			tw.WriteEndDocument();
			tw.Close();
		}
	}
}
