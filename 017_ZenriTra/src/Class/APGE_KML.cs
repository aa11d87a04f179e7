/*
 * Reads a KML file into three in-memory lists of named points, polylines and polygons, each with a
 * layer name and a colour, ready to be drawn in AutoCAD. Process checks the path, optionally sets
 * up a WGS84-to-UTM transform through AnGdalNet, loads the XML and calls ExtractPlacemarks once
 * for the first Document and once for each Folder. ExtractPlacemarks appends to the lists that
 * Process has just recreated, so it depends on Process running first. Each coordinate tuple is
 * read as lon,lat[,alt] with invariant culture. Its altitude may be replaced through the static
 * ElevationProvider, and it is projected when a UTM zone is given. VeryfyGoogleKey separately
 * looks for a Google key in settings or the registry and, when the key comes from settings, tests
 * it with one elevation request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AnGdalNet;
using ZenriTra;
using System.Text.Json;
using System.Threading;
using ZenriTra.Class.Service;
using Microsoft.Win32;
using System.Data;
using System.Globalization;
namespace ZenriTra.Class
{
    /// <summary>
    /// Classe per la gestione della importazione dei dati in AutoCAD contenuti nel file di input in formato "Keyhole Markup Language".
    /// </summary>  
    /// 
    internal class APGEKmlAI
    {

        #region Private members variables

        /// <summary>
        /// Point placemarks found by ExtractPlacemarks; Process replaces this with a new empty list
        /// on each call that passes its input checks.
        /// </summary>
        private List<APGEKmlPoint> m_cPoints;
        /// <summary>
        /// Receives polylines from LineString placemarks and from every LineString and every
        /// Polygon ring inside a MultiGeometry.
        /// </summary>
        private List<APGEKmlPolyline> m_cPolyline;
        /// <summary>
        /// Receives polygons from single Polygon placemarks only; polygons inside a MultiGeometry
        /// go to m_cPolyline instead.
        /// </summary>
        private List<APGEKmlPolygon> m_cPolygon;


        #endregion


        #region Public properties 

        /// <summary>
        ///Gets and sets the Points
        /// </summary>
        public List<APGEKmlPoint> Points
        {
            // This is null until a Process call gets past its input checks.
            get { return m_cPoints; }
            set { m_cPoints = value; }
        }
        /// <summary>
        ///Gets and sets the Polylines
        /// </summary>
        public List<APGEKmlPolyline> Polylines
        {
            get { return m_cPolyline; }
            set { m_cPolyline = value; }
        }
        /// <summary>
        ///Gets and sets the Polygons
        /// </summary>
        public List<APGEKmlPolygon> Polygons
        {
            get { return m_cPolygon; }
            set { m_cPolygon = value; }
        }
        /// <summary>
        /// Shared by all instances. When it is set and the elevation setting is on,
        /// ExtractPlacemarks asks it for the altitude of every coordinate whose altitude is zero or
        /// negative.
        /// </summary>
        public static IElevationProvider ElevationProvider { get; set; }
        #endregion


        #region Methods

        /// <summary>
        /// Processa il file KML
        /// </summary>       
        public AnpCommon.Status Process(string filePath, int nUtmZone)
        {
            try
            {
                // An empty path and a missing file both return InvalidInput before any state
                // changes, so the lists keep their previous contents.
                if (string.IsNullOrEmpty(filePath))
                    return AnpCommon.Status.InvalidInput;

                if (!File.Exists(filePath))
                    return AnpCommon.Status.InvalidInput;

                // A zone of zero or less keeps coordinates in longitude/latitude degrees. A
                // positive zone prepares the transform that ApplyTrasform in ExtractPlacemarks
                // then applies to every point.
                if (nUtmZone > 0)
                {
                    AnGdalNet.AnGdalNet.SetVariablesEx();
                    AnGdalNet.AnGdalNet.OgrCreateTrasformEx(AnpPromptMng.WGS84_EPSG, nUtmZone);
                }


                // The finally block restores the default cursor on every exit path, exceptions
                // included.
                Cursor.Current = Cursors.WaitCursor;

                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs or entities that the file references are not
                // fetched.
                doc.XmlResolver = null;
                doc.Load(filePath);

                // Gestione namespace KML
                string ns = doc.DocumentElement.NamespaceURI;
                // KML elements sit in the root's default namespace, so XPath needs a prefix for
                // it. Whatever namespace URI the root element declares is bound to the prefix kml.
                XmlNamespaceManager nsMgr = new XmlNamespaceManager(doc.NameTable);
                nsMgr.AddNamespace("kml", ns);

                // The lists are recreated on every run, so results from a previous file are
                // discarded.
                m_cPoints = new List<APGEKmlPoint>();
                m_cPolyline = new List<APGEKmlPolyline>();
                m_cPolygon = new List<APGEKmlPolygon>();


                // Punti nel livello root (tutti i Document/Folder)
                XmlNode rootDoc = doc.SelectSingleNode("//kml:Document", nsMgr);
                // Only the first Document is taken, and ExtractPlacemarks reads only its direct
                // Placemark children. Placemarks inside folders are picked up by the Folder loop
                // below.
                if (rootDoc != null)
                {
                    ExtractPlacemarks(rootDoc, "Document (root)", nsMgr, nUtmZone);
                }

                // Tutti i Folder
                foreach (XmlNode folder in doc.SelectNodes("//kml:Folder", nsMgr))
                {
                    // //kml:Folder also returns nested folders, and each one is handled under its
                    // own name. That name becomes the layer of its placemarks; a folder without a
                    // name gets "Unnamed".
                    string folderName = folder.SelectSingleNode("kml:name", nsMgr)?.InnerText ?? "Unnamed";
                    ExtractPlacemarks(folder, folderName, nsMgr, nUtmZone);
                }


                // Reaching here means every Document and Folder pass finished without throwing.
                return AnpCommon.Status.Ok;
            }
            catch (Exception)
            {
                // Any exception, such as malformed XML or an unparsable coordinate, ends the whole
                // import with Error. The lists keep whatever was added before the failure.
                return AnpCommon.Status.Error;
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }


        /// <summary>
        /// Returns true when a usable key was found and puts the key in csGoogleKey. A key read
        /// from settings is tested with one live elevation request. A key read from the registry is
        /// accepted as soon as it is non-empty, with no request.
        /// </summary>
        public static bool VeryfyGoogleKey(out string csGoogleKey)
        {
            bool bResult = true;
            

            // recupero la chiave di accaeso ai servizi google dai settings
            csGoogleKey = Settings.Default.g_csGoogleKey;
            // The registry is consulted only when the settings key is empty. A missing registry
            // key or an empty GKEY value gives false.
            if (string.IsNullOrEmpty(csGoogleKey))
            {
                // altrimenti la recupero dal registro
                RegistryKey myKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Melbelix Group\\Melbelix\\CurrentVersion", 
                                                                    false);
                if (myKey != null)
                {
                    csGoogleKey = Convert.ToString(myKey.GetValue("GKEY", string.Empty));
                    if (string.IsNullOrEmpty(csGoogleKey))
                        bResult = false;
                }
                else
                {
                    bResult = false;
                }
            }
            else
            {
                // Builds an XML elevation request for one fixed location; it is made only to see
                // whether the service accepts the key.
                string csUrl = "https://maps.googleapis.com/maps/api/elevation/xml?locations=";
                string csCoordinate = "40.9135248,14.7875118";
                csUrl += csCoordinate + "&key=" + csGoogleKey;
                string csResult = string.Empty;
                if (APGEKml.ProcessWebRequest(csUrl, ref csResult) == AnpCommon.Status.Ok)
                {
                    // The status element of the reply is extracted with a regex. A reply without
                    // one counts as failure and returns at once, skipping the pause below.
                    var match = Regex.Match(csResult ?? string.Empty, @"<status>\s*([A-Z_]+)\s*</status>", RegexOptions.IgnoreCase);
                    if (!match.Success)
                    {
                        bResult = false;
                        return bResult;
                    }

                    // Only the status OK means the key works; any other status text gives false.
                    string status = match.Groups[1].Value.ToUpperInvariant();
                    if (status == "OK")
                        bResult = true;
                    else 
                        bResult = false;
                    // Pauses half a second after a completed exchange, before returning.
                    Thread.Sleep(500);
                }
                else
                {
                    bResult = false;
                }
            }
            return bResult;
        }
        #endregion
      
       #region Supporting  functions
       /// <summary>
       /// Turns each direct Placemark child of container into a point, polyline or polygon appended
       /// to the class lists. The layer is folderName, except that for the root Document a
       /// non-empty resolved style URL is used instead; Polygon placemarks are not subject to that
       /// exception. The colour comes from the placemark's own LineStyle, otherwise from the style
       /// its styleUrl resolves to.
       /// </summary>
       private void ExtractPlacemarks(XmlNode container, string folderName, XmlNamespaceManager nsMgr, int nUtmZone)
        {
            // ptPoint and ptCollection are reused across placemarks, and ptCollection is recreated
            // before each use.
            Point3d ptPoint = Point3d.Origin;
            List<Point3d> ptCollection = null;
            System.Drawing.Color clr;

            // Crea un dizionario per associare gli ID degli Style agli elementi
            Dictionary<string, string> styleMap = new Dictionary<string, string>();
            // Trova tutti gli elementi StyleMap e estrai l'ID e il percorso dello stile
            var styleMaps = container.SelectNodes("//kml:StyleMap", nsMgr);
            // The //kml:StyleMap query is absolute, so it collects StyleMaps from the whole
            // document whatever container is. Each one maps "#id" to the styleUrl of its normal
            // pair; for example, StyleMap m1 whose normal pair points to #s1 gives "#m1" → "#s1".
            foreach (XmlNode node in styleMaps)
            {
                var id = node.Attributes?["id"]?.Value;
                var styleUrl = node.SelectSingleNode("kml:Pair[kml:key='normal']/kml:styleUrl", nsMgr)?.InnerText;

                if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(styleUrl))
                {
                    styleMap["#" + id] = styleUrl;
                }
            }

            // Carica anche tutti gli stili (Style) con LineStyle
            Dictionary<string, string> styleDetails = new Dictionary<string, string>();
            // Style colours are collected only when at least one StyleMap exists. Without
            // StyleMaps, a placemark gets a colour only from an inline LineStyle.
            if (styleMap.Count > 0)
            {
                foreach (XmlNode sNode in container.SelectNodes("//kml:Style", nsMgr))
                {
                    var id = sNode.Attributes?["id"]?.Value;
                    // Only LineStyle colours are recorded; a Style without a LineStyle colour is
                    // left out of styleDetails.
                    var lineColor = sNode.SelectSingleNode(".//kml:LineStyle/kml:color", nsMgr)?.InnerText;
                    if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(lineColor))
                    {
                        styleDetails["#" + id] = lineColor;
                    }
                }
            }
            // The relative path matches only direct children of container, so the Document pass
            // and the Folder passes do not pick up the same placemark.
            foreach (XmlNode pm in container.SelectNodes("kml:Placemark", nsMgr))
            {
                ptCollection = new List<Point3d>();

                string styleUrl = pm.SelectSingleNode("kml:styleUrl", nsMgr)?.InnerText ?? "";

                // Risolvi lo styleUrl se è un riferimento indiretto
                string resolvedStyleUrl = styleUrl;
                // A StyleMap reference is replaced by its normal style. A plain Style reference,
                // or an empty styleUrl, stays unchanged.
                if (styleMap.ContainsKey(styleUrl))
                {
                    resolvedStyleUrl = styleMap[styleUrl];
                }

                string name = pm.SelectSingleNode("kml:name", nsMgr)?.InnerText ?? "Unnamed";
                string coord = "";
                string geometryType = "";

                // Determina il tipo di geometria
                var pointNode = pm.SelectSingleNode(".//kml:Point/kml:coordinates", nsMgr);
                var lineStringNode = pm.SelectSingleNode(".//kml:LineString/kml:coordinates", nsMgr);
                var polygonNode = pm.SelectSingleNode(".//kml:Polygon//kml:coordinates", nsMgr);
                // All four searches look at descendants and so can match inside a MultiGeometry.
                // The chain below therefore gives Point priority, and lets LineString or Polygon
                // win only when there is no MultiGeometry.
                var multiGeometryNode = pm.SelectSingleNode(".//kml:MultiGeometry", nsMgr);




                // Estrai il colore della linea (se presente)
                string styleColor = pm.SelectSingleNode(".//kml:LineStyle/kml:color", nsMgr)?.InnerText ?? "";
                // Colour lookup order is the inline LineStyle inside the placemark first, then the
                // LineStyle of the resolved style. KmlToDrawingColor turns an empty result into
                // white.
                if (string.IsNullOrEmpty(styleColor) &&
                    styleDetails.ContainsKey(resolvedStyleUrl))
                {
                    styleColor = styleDetails[resolvedStyleUrl];
                }

                clr = KmlToDrawingColor(styleColor);

                // Determina il tipo e le coordinate
                if (pointNode != null)
                {
                    coord = pointNode.InnerText.Trim();
                    geometryType = "Point";
                }
                else if (lineStringNode != null && multiGeometryNode == null)
                {
                    coord = lineStringNode.InnerText.Trim();
                    geometryType = "LineString";
                }
                else if (polygonNode != null && multiGeometryNode == null)
                {
                    coord = polygonNode.InnerText.Trim();
                    geometryType = "Polygon";
                }
                else if (multiGeometryNode != null)
                {
                    // Gestione MultiGeometry: processa ogni LineString
                    geometryType = "MultiGeometry";
                    // Each LineString in the MultiGeometry becomes its own polyline with the
                    // placemark's name, layer and colour. An empty coordinates element still adds
                    // a polyline with no points.
                    foreach (XmlNode lineStr in multiGeometryNode.SelectNodes(".//kml:LineString/kml:coordinates", nsMgr))
                    {
                        ptCollection = new List<Point3d>(); // una nuova lista per OGNI LineString
                        coord = lineStr.InnerText.Trim();
                        if (!string.IsNullOrEmpty(coord))
                        {
                            coord = coord.Replace("\r\n", " "); // a volte c'è spazio/newline
                            // Tuples are separated by whitespace and their parts by commas. For
                            // example, "12.5,41.9,30 12.6,42.0" gives two points, the second with
                            // altitude 0 before any elevation lookup.
                            string[] points = coord.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string p in points)
                            {
                                string[] coords = p.Split(',');
                                // A token with fewer than two comma parts is skipped.
                                if (coords.Length >= 2)
                                {
                                    double lon = double.Parse(coords[0], System.Globalization.CultureInfo.InvariantCulture);
                                    double lat = double.Parse(coords[1], System.Globalization.CultureInfo.InvariantCulture);

                                    double alt = 0;
                                    if (coords.Length > 2)
                                    {
                                        alt = double.Parse(coords[2], System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    double dbAltSea = alt;
                                    // Note: quota may be "0.0" even if GX__altitudeMode="relativeToSeaFloor" is set in the KML.
                                    // For this reason we must use the elevation service if the quota is 0 or less.


                                    double r = 0;

                                    // A lookup happens only for altitude zero or less, with the
                                    // setting on and a provider set. If the lookup fails, the
                                    // value from the file stays.
                                    if (alt <= 0 && Settings.Default.g_bUseElevationGoogleService && ElevationProvider != null)
                                    {
                                        if (ElevationProvider.TryGetElevation(lat, lon, out r))
                                            dbAltSea= r;
                                    }
                                    if (nUtmZone>0)
                                    {
                                        double dbUtmX, dbUtmY;
                                        // Projected X/Y replace longitude/latitude, and the
                                        // altitude is carried over unchanged.
                                        AnGdalNet.AnGdalNet.ApplyTrasform(lon, lat, out dbUtmX, out dbUtmY);
                                        ptPoint = new Point3d(dbUtmX, dbUtmY, dbAltSea);
                                    }
                                    else
                                    {
                                        ptPoint = new Point3d(lon, lat, dbAltSea);
                                    }
                                    ptCollection.Add(ptPoint);
                                }
                            }
                        }
                        // Save each MultiGeometry LineString separately
                        var LinePolyline = new APGEKmlPolyline
                        {
                            Name = name,
                            Layer = !string.IsNullOrEmpty(resolvedStyleUrl) && folderName == "Document (root)"
                                ? resolvedStyleUrl
                                : folderName,
                            Points = ptCollection, // solo questa LineString!
                            Layercolor = clr
                        };
                        m_cPolyline.Add(LinePolyline);

                    }

                    // Process MultiGeometry polygons
                    foreach (XmlNode polyNode in multiGeometryNode.SelectNodes(".//kml:Polygon//kml:coordinates", nsMgr))
                    {
                        // Rings are matched through //kml:coordinates, so the outer ring and each
                        // inner ring become separate polylines rather than polygon entries.
                        ptCollection = new List<Point3d>(); // una nuova lista per OGNI Polygon
                        coord = polyNode.InnerText.Trim();
                        if (!string.IsNullOrEmpty(coord))
                        {
                            coord = coord.Replace("\r\n", " "); // a volte c'è spazio/newline
                            string[] points = coord.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string p in points)
                            {
                                string[] coords = p.Split(',');
                                if (coords.Length >= 2)
                                {
                                    double lon = double.Parse(coords[0], System.Globalization.CultureInfo.InvariantCulture);
                                    double lat = double.Parse(coords[1], System.Globalization.CultureInfo.InvariantCulture);

                                    double alt = 0;
                                    if (coords.Length > 2)
                                    {
                                        alt = double.Parse(coords[2], System.Globalization.CultureInfo.InvariantCulture);
                                    }

                                    // Note: quota may be "0.0" even if GX__altitudeMode="relativeToSeaFloor" is set in the KML.
                                    // For this reason we must use the elevation service if the quota is 0 or less.
                                    double dbAltSea = alt;

                                    double r = 0;

                                    if (alt <= 0 && Settings.Default.g_bUseElevationGoogleService && ElevationProvider != null)
                                    {
                                        if (ElevationProvider.TryGetElevation(lat, lon, out r))
                                            dbAltSea = r;
                                    }

                                    if (nUtmZone > 0)
                                    {
                                        double dbUtmX, dbUtmY;
                                        AnGdalNet.AnGdalNet.ApplyTrasform(lon, lat, out dbUtmX, out dbUtmY);
                                        ptPoint = new Point3d(dbUtmX, dbUtmY, dbAltSea);
                                    }
                                    else
                                    {
                                        ptPoint = new Point3d(lon, lat, dbAltSea);
                                    }
                                    
                                    ptCollection.Add(ptPoint);
                                }
                            }
                        }
                        // Save each MultiGeometry Polygon separately as a polyline
                        var LinePolyline = new APGEKmlPolyline
                        {
                            Name = name,
                            Layer = !string.IsNullOrEmpty(resolvedStyleUrl) && folderName == "Document (root)"
                                ? resolvedStyleUrl
                                : folderName,
                            Points = ptCollection, // solo questo Polygon!
                            Layercolor = clr
                        };
                        m_cPolyline.Add(LinePolyline);

                    }
                }

                // Processa le coordinate se presenti (per Point, LineString o Polygon)
                if (!string.IsNullOrEmpty(coord) && geometryType != "MultiGeometry")
                {
                    // Shared parsing path for a single Point, LineString or Polygon. For a
                    // Polygon, the earlier descendant search returned only the first coordinates
                    // element in document order.
                    ptCollection = new List<Point3d>();
                    coord = coord.Replace("\r\n", " "); // a volte c'è spazio/newline
                    string[] points = coord.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string p in points)
                    {
                        string[] coords = p.Split(',');
                        if (coords.Length >= 2)
                        {
                            double lon = double.Parse(coords[0], System.Globalization.CultureInfo.InvariantCulture);
                            double lat = double.Parse(coords[1], System.Globalization.CultureInfo.InvariantCulture);

                            double alt = 0;
                            if (coords.Length > 2)
                            {
                                alt = double.Parse(coords[2], System.Globalization.CultureInfo.InvariantCulture);
                            }

                            // Note: quota may be "0.0" even if GX__altitudeMode="relativeToSeaFloor" is set in the KML.
                            // For this reason we must use the elevation service if the quota is 0 or less.
                            double dbAltSea = alt;

                            double r = 0;

                            if (alt <= 0 && Settings.Default.g_bUseElevationGoogleService && ElevationProvider != null)
                            {
                                if (ElevationProvider.TryGetElevation(lat, lon, out r))
                                    dbAltSea = r;
                            }

                            if (nUtmZone > 0)
                            {
                                double dbUtmX, dbUtmY;
                                AnGdalNet.AnGdalNet.ApplyTrasform(lon, lat, out dbUtmX, out dbUtmY);
                                ptPoint = new Point3d(dbUtmX, dbUtmY, dbAltSea);
                            }
                            else
                            {
                                ptPoint = new Point3d(lon, lat, dbAltSea);
                            }

                            ptCollection.Add(ptPoint);
                            // A Point keeps only its first valid tuple.
                            if (geometryType == "Point")
                                break; // Solo primo punto per Point
                        }
                    }
                }

                // The geometry type decides which list receives the result. A placemark with none
                // of the recognised geometries adds nothing.
                if (geometryType == "Point")
                {
                    var apgData = new APGEKmlPoint
                    {
                        Name = name,
                        Layer = !string.IsNullOrEmpty(resolvedStyleUrl) && folderName == "Document (root)"
                            ? resolvedStyleUrl
                            : folderName,
                        Point = ptCollection[0],
                        Layercolor = clr
                    };
                    m_cPoints.Add(apgData);
                }
                // Polygons always take folderName as their layer, unlike points and polylines from
                // the root Document.
                if (geometryType == "Polygon")
                {
                    var apgData = new APGEKmlPolygon
                    {
                        Name = name,
                        Layer = folderName,
                        Points = ptCollection,
                        Layercolor = clr
                    };
                    this.m_cPolygon.Add(apgData);
                }
                if (geometryType == "LineString")
                {
                    var apgData = new APGEKmlPolyline
                    {
                        Name = name,
                        Layer = !string.IsNullOrEmpty(resolvedStyleUrl) && folderName == "Document (root)"
                            ? resolvedStyleUrl
                            : folderName,
                        Points = ptCollection,
                        Layercolor = clr
                    };
                    this.m_cPolyline.Add(apgData);
                }
            }
        }
        /// <summary>
        /// KML colours are hex in alpha, blue, green, red order. For example, "ff0000ff" gives
        /// A=255, B=0, G=0, R=255, which is opaque red. Any text that is not exactly 8 characters
        /// long, including empty text, yields white, and non-hex characters throw FormatException.
        /// </summary>
        public static System.Drawing.Color KmlToDrawingColor(string kmlColor)
        {
            // KML: aabbggrr
            // Drawing.Color: argb
            if (string.IsNullOrWhiteSpace(kmlColor) || kmlColor.Length != 8)
                return System.Drawing.Color.White; // fallback

            byte aa = Convert.ToByte(kmlColor.Substring(0, 2), 16);
            byte bb = Convert.ToByte(kmlColor.Substring(2, 2), 16);
            byte gg = Convert.ToByte(kmlColor.Substring(4, 2), 16);
            byte rr = Convert.ToByte(kmlColor.Substring(6, 2), 16);
            // Convert from AABBGGRR to ARGB
            return System.Drawing.Color.FromArgb(aa, rr, gg, bb);
        }

        #endregion


    }

    /// <summary>
    /// Plain holder for a folder, a name, colour text, a coordinate list and a geometry type;
    /// ExtractPlacemarks does not use it.
    /// </summary>
    public class KmlEntity
    {
        public string Folder { get; set; }
        public string Name { get; set; }     // Point or Line name
        public string StyleColor { get; set; }// Style color
        public List<Point3d> Coordinates { get; set; }
        public string GeometryType { get; set; } // "Point" or "LineString"
    }
}
