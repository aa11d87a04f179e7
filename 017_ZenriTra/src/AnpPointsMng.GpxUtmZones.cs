/*
 * Imports survey geometry into the drawing by projecting WGS84 coordinates to UTM with
 * ConvertWGS84ToUTM. GPX files are read as XML, with fallbacks in order from track segments to the
 * route to waypoints, and drawn directly as 3D polylines or points on one layer. MapMob project
 * entities (points, polylines and polygons, possibly nested in layer entities) become AnpPoint and
 * AnpPolyline items appended to the caller's _points and cEntItems lists. Before loading them, the
 * coordinates are tallied per UTM zone. If more than one zone appears, the user picks a zone and
 * every coordinate is forced into it; otherwise a per-entity first-point flag is passed to the
 * converter. ImportFileJsonMelbelixRtk chooses the path by file extension, first unpacking .anlz
 * archives through DoProcessAnlz.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AnGdalNet;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Dynamic;
using System.Globalization;
using System.Numerics;
using System.Linq;
using ZenriTra.Class.Utility;
using ZenriTra.Dialogs.GeoMap;
using ZenriTra.Class.AnpBase;

namespace ZenriTra
{
    /// <summary>
    /// Gestione oggetti punti
    /// </summary>
    internal partial class AnpPointsMng
    {

        /// <summary>
        /// Returns false when the file is missing, when no usable geometry is found, or when any
        /// exception occurs; each of these cases writes a message to the prompt. Track segments win
        /// over the route, and the route wins over waypoints.
        /// </summary>
        public static bool ImportGpx11Ex(string csFilePath)
        {
            string csLayer = "PNT_GPX";

            // The layer is requested before the file-existence check, so it is created even when
            // the import then fails.
            AnpLayerMng.CreateLayer(csLayer, 2, out ObjectId nOutLayerId, false);

            if (!File.Exists(csFilePath))
            {
                AnpPromptMng.WriteMessage("File not found " + csFilePath);
                return false;
            }

            try
            {
                var waitCursor = Cursors.WaitCursor;
                {
                    Cursor.Current = waitCursor;

                    // Runs once per import before any coordinate conversion below.
                    AnGdalNet.AnGdalNet.SetVariablesEx();

                    // Carica XML GPX
                    var xmlDoc = new XmlDocument();
                    // Malformed XML throws here and ends in the catch below, which reports the
                    // message and returns false.
                    xmlDoc.Load(csFilePath);

                    var nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
                    // The XPath queries only match elements in the namespace bound to the gpx
                    // prefix, so a file whose elements use another namespace finds nothing and
                    // ends with the "nothing found" message.
                    nsmgr.AddNamespace("gpx", "http://www.topografix.com/GPX/1/1");

                    // <trk>
                    var trkNodes = xmlDoc.SelectNodes("//gpx:trk/gpx:trkseg", nsmgr);
                    // The route is tried only when there is no track segment, and its result is
                    // returned directly, so the Regen and ZoomExtents calls further down are not
                    // reached on this path.
                    if (trkNodes == null || trkNodes.Count == 0)
                    {
                        // fallback route
                        var rtePt = xmlDoc.SelectNodes("//gpx:rte/gpx:rtept", nsmgr);
                        if (rtePt != null && rtePt.Count > 0)
                        {
                            return ImportPointNodesAsPolyline(rtePt, csLayer, nsmgr);
                        }
                    }

                    // Reached when there are no segments and no route points; waypoints are the
                    // last fallback, and that helper does its own regen and zoom.
                    if (trkNodes == null || trkNodes.Count == 0)
                    {
                        // fallback punti singoli
                        var pts = xmlDoc.SelectNodes("//gpx:wpt", nsmgr);
                        if (pts != null && pts.Count > 0)
                        {
                            return ImportWaypointsAsPoints(pts, csLayer, nsmgr);
                        }

                        AnpPromptMng.WriteMessage("Nessun segmento/route/waypoint trovato nel GPX.");
                        return false;
                    }

                    bool any = false;
                    // Each trkseg becomes its own polyline; segments with fewer than two trkpt are
                    // skipped silently, and any records whether at least one polyline was drawn.
                    foreach (XmlNode nSegs in trkNodes)
                    {
                        var pts = nSegs.SelectNodes("gpx:trkpt", nsmgr);
                        if (pts == null || pts.Count < 2)
                            continue;

                        // first is reset per segment, so the converter receives true only for the
                        // first point of each segment.
                        bool first = true;
                        var poly = new List<Point3d>();
                        foreach (XmlNode nPtr in pts)
                        {
                            // Missing lat or lon attributes and a missing ele child fall back to
                            // the text "0.0" instead of throwing.
                            string csLat = nPtr.Attributes?["lat"]?.InnerText ?? "0.0";
                            string csLon = nPtr.Attributes?["lon"]?.InnerText ?? "0.0";
                            var nEleNode = nPtr.SelectSingleNode("gpx:ele", nsmgr);
                            string csEle = nEleNode?.InnerText ?? "0.0";

                            // Only the out values are used; the return value of IsNumeric is
                            // ignored.
                            AnpCommon.IsNumeric(csLat, out double lat);
                            AnpCommon.IsNumeric(csLon, out double lon);
                            AnpCommon.IsNumeric(csEle, out double z);

                            double dX = 0, dY = 0;
                            ConvertWGS84ToUTM(lat, lon, out dX, out dY, first);
                            first = false;

                            poly.Add(new Point3d(dX, dY, z));
                        }

                        // Because every trkpt adds one vertex and the segment already has at least
                        // two, this check passes for every segment that reaches it.
                        if (poly.Count >= 2)
                        {
                            AnpPromptMng.Add3DPoly(poly, csLayer);
                            any = true;
                        }
                    }

                    if (!any)
                    {
                        AnpPromptMng.WriteMessage("Nessun segmento con almeno 2 punti.");
                        return false;
                    }

                    // Regenerates and zooms only after at least one segment was drawn.
                    AnpPromptMng.Regen();
                    AnpPromptMng.ZoomExtents();
                }

                return true;
            }
            catch (Exception e)
            {
                AnpPromptMng.WriteMessage("Error import GPX: " + e.Message);
                return false;
            }
        }
        /// <summary>
        /// Builds one 3D polyline from an ordered node list (the route points here), using the same
        /// attribute defaults and conversion as track points; it returns true only when at least
        /// two vertices were added.
        /// </summary>
        private static bool ImportPointNodesAsPolyline(XmlNodeList nodes, string csLayer, XmlNamespaceManager nsmgr)
        {
            if (nodes == null || nodes.Count == 0)
                return false;

            bool first = true;
            var poly = new List<Point3d>();
            foreach (XmlNode nPtr in nodes)
            {
                string csLat = nPtr.Attributes?["lat"]?.InnerText ?? "0.0";
                string csLon = nPtr.Attributes?["lon"]?.InnerText ?? "0.0";
                var nEleNode = nPtr.SelectSingleNode("gpx:ele", nsmgr);
                string csEle = nEleNode?.InnerText ?? "0.0";

                AnpCommon.IsNumeric(csLat, out double lat);
                AnpCommon.IsNumeric(csLon, out double lon);
                AnpCommon.IsNumeric(csEle, out double z);

                double dX = 0, dY = 0;
                ConvertWGS84ToUTM(lat, lon, out dX, out dY, first);
                first = false;

                poly.Add(new Point3d(dX, dY, z));
            }

            if (poly.Count >= 2)
            {
                AnpPromptMng.Add3DPoly(poly, csLayer);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Draws each waypoint as a point; a waypoint with a non-empty name child also gets a
        /// right-aligned text label. Returns true for any non-empty list, and then regenerates and
        /// zooms.
        /// </summary>
        private static bool ImportWaypointsAsPoints(XmlNodeList nodes, string csLayer, XmlNamespaceManager nsmgr)
        {
            if (nodes == null || nodes.Count == 0)
                return false;

            // The converter receives true only for the first waypoint of the list.
            bool first = true;
            foreach (XmlNode nPtr in nodes)
            {
                string csLat = nPtr.Attributes?["lat"]?.InnerText ?? "0.0";
                string csLon = nPtr.Attributes?["lon"]?.InnerText ?? "0.0";
                var nEleNode = nPtr.SelectSingleNode("gpx:ele", nsmgr);
                string csEle = nEleNode?.InnerText ?? "0.0";
                string csName = nPtr.SelectSingleNode("gpx:name", nsmgr)?.InnerText ?? "";

                AnpCommon.IsNumeric(csLat, out double lat);
                AnpCommon.IsNumeric(csLon, out double lon);
                AnpCommon.IsNumeric(csEle, out double z);

                double dX = 0, dY = 0;
                ConvertWGS84ToUTM(lat, lon, out dX, out dY, first);
                first = false;

                AnpPromptMng.DrawPoint(new Point3d(dX, dY, z), csLayer, out ObjectId nObjId);
                if (!string.IsNullOrEmpty(csName))
                {
                    // The label sits 0.5 units up and right of the point at the same elevation;
                    // for example, a point at (500000, 4500000, 12) gets its label at (500000.5,
                    // 4500000.5, 12).
                    AnpPromptMng.DrawDbText(csName, new Point3d(dX + 0.5, dY + 0.5, z), 0.5, 0.0, TextHorizontalMode.TextRight, csLayer);
                }
            }

            AnpPromptMng.Regen();
            AnpPromptMng.ZoomExtents();
            return true;
        }
        /// <summary>
        /// Filters coordinates before zone counting. NaN and infinite values fail, as does
        /// longitude outside -180..180 or latitude outside the -80..84 range that UTM zones cover.
        /// The exact origin also fails, because it is treated as an empty value. For example,
        /// (12.5, 45.4) passes, while (0, 0) and latitude 85 fail.
        /// </summary>
        private static bool IsValidWgs84(double dLon, double dLat)
        {
            if (double.IsNaN(dLon) || double.IsNaN(dLat) ||
                double.IsInfinity(dLon) || double.IsInfinity(dLat))
                return false;

            // range WGS84
            if (dLon < -180.0 || dLon > 180.0) return false;
            if (dLat < -80.0 || dLat > 84.0) return false;

            // Se venisse 0,0 -> sospetto; può essere reale, ma spesso è un valore “vuoto”
            if (Math.Abs(dLon) < 1e-9 && Math.Abs(dLat) < 1e-9) return false;

            return true;
        }

        /// <summary>
        /// Computes the zone as floor((lon+180)/6)+1 after normalising longitude to [-180,180),
        /// then applies the Norway and Svalbard exceptions. For example, longitude 12.5 gives
        /// floor(192.5/6)+1 = 33, and longitude 180 normalises to -180 and gives zone 1.
        /// </summary>
        private static int ComputeUtmZone(double dLon, double dLat)
        {
            // normalizza longitudine in [-180,180)
            double dLonNorm = ((dLon + 180.0) % 360.0 + 360.0) % 360.0 - 180.0;

            // UTM zone standard: zona = floor((lon+180)/6)+1
            int nZone = (int)Math.Floor((dLonNorm + 180.0) / 6.0) + 1;
            // The normalised range keeps the formula at 60 or below, so this only guards against
            // floating-point rounding.
            if (nZone > 60) nZone = 60;

            // Norvegia: correzione zona 32 in alcuni punti
            if (dLat >= 56.0 && dLat < 64.0 && dLonNorm >= 3.0 && dLonNorm < 12.0)
                nZone = 32;

            // Svalbard: zone speciali
            if (dLat >= 72.0 && dLat < 84.0)
            {
                // Example: longitude 10 at latitude 78 would be zone 32 by the formula but becomes
                // 33 here; similarly, longitude 4 at latitude 60 moves from 31 to 32 in the Norway
                // rule above.
                if (dLonNorm >= 0.0 && dLonNorm < 9.0) nZone = 31;
                else if (dLonNorm >= 9.0 && dLonNorm < 21.0) nZone = 33;
                else if (dLonNorm >= 21.0 && dLonNorm < 33.0) nZone = 35;
                else if (dLonNorm >= 33.0 && dLonNorm < 42.0) nZone = 37;
            }

            return nZone;
        }

        /// <summary>
        /// Counts one occurrence of the coordinate's zone, ignoring coordinates that fail
        /// IsValidWgs84.
        /// </summary>
        private static void AddZone(double dLon, double dLat, Dictionary<int, int> cStats)
        {
            if (!IsValidWgs84(dLon, dLat)) return;
            int nZone = ComputeUtmZone(dLon, dLat);
            // For a zone not yet in the dictionary, TryGetValue leaves n at 0, so the first hit
            // stores 1.
            cStats.TryGetValue(nZone, out int n);
            cStats[nZone] = n + 1;
        }

        /// <summary>
        /// Raccoglie le coordinate WGS84 da Point, Polyline e punti.
        /// Riempie il dictionary: zona -> count.
        /// </summary>
        private static void CollectUtmZones(List<MapMobData.Net.Entities.Entity> cEnts, Dictionary<int, int> cStats)
        {
            // A null list, null entities and null vertices contribute nothing. Only the names
            // point, polyline, polygon and layer are examined, so other entity names such as
            // project are not descended into.
            if (cEnts == null) return;

            foreach (var nEnt in cEnts)
            {
                if (nEnt == null) continue;

                switch (nEnt.EntityName)
                {
                    case "point":
                        if (nEnt is MapMobData.Net.Entities.Point nPoint)
                            AddZone(nPoint.Y, nPoint.X, cStats);
                        break;

                    case "polyline":
                    case "polygon":
                        if (nEnt is MapMobData.Net.Entities.Polyline nPoly && nPoly.Points != null)
                        {
                            foreach (var nP in nPoly.Points)
                            {
                                if (nP == null) continue;
                                AddZone(nP.Y, nP.X, cStats);
                            }
                        }
                        break;

                    case "layer":
                        // ricorsivo: i layer possono contenere polyline/point
                        CollectUtmZones(nEnt.Entities, cStats);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Ritorna tutte le zone trovate con relativo conteggio:
        /// { 32, 12 } => 12 punti in zona 32
        /// </summary>
        private static Dictionary<int, int> GetUtmZoneStats(List<MapMobData.Net.Entities.Entity> cEnts)
        {
            // A new dictionary per call, so counts never carry over between calls.
            var cStats = new Dictionary<int, int>();
            CollectUtmZones(cEnts, cStats);
            return cStats;
        }

        /// <summary>
        /// Restituisce la zona dominante (quella con più occorrenze).
        /// Se 0 => nessun punto valido.
        /// </summary>
        private static int GetDominantUtmZone(List<MapMobData.Net.Entities.Entity> cEnts)
        {
            var cStats = GetUtmZoneStats(cEnts);
            // An empty tally returns 0, which is not a real zone since zones run from 1 to 60.
            // Ties go to the lower zone number; for example, {33:12, 32:12, 31:4} returns 32.
            if (cStats.Count == 0) return 0;

            // zona più frequente
            return cStats.OrderByDescending(kv => kv.Value).ThenBy(kv => kv.Key).First().Key;
        }

        /// <summary>
        /// Carica ricorsivamente entità MapMob. Forza la conversione UTM usando una zona specificata.
        /// </summary>
        private static void LoadEntitiesWithUTMZone(List<MapMobData.Net.Entities.Entity> cEnts, string csLayer, ref List<AnpPoint> _points, ref List<object> cEntItems, int nUTMZone, string csProjectPath = "")
        {
            // Same walk as LoadEntities, but every coordinate is projected into the caller's zone
            // nUTMZone, so points that lie in neighbouring zones share one grid. Only layer
            // entities are recursed into here.
            int nPointsIns = 0;
            string csLayerEnt = "0";

            foreach (var nEnt in cEnts)
            {
                // Null entities are reported and skipped; the walk continues.
                if (nEnt == null)
                {
                    AnpPromptMng.WriteMessage("\nnull entity");
                    continue;
                }

                string csType = nEnt.EntityName;

                switch (csType)
                {
                    case "point":
                        {
                            var nPoint = nEnt as MapMobData.Net.Entities.Point;
                            string csName = nEnt.Name;

                            if (!string.IsNullOrEmpty(nEnt.LayerName))
                                csLayerEnt = nEnt.LayerName;
                            else
                                csLayerEnt = "0";

                            // Whatever the branch above chose, csLayerEnt ends up as csLayer plus
                            // "PNT" for points.
                            csLayerEnt = csLayer + "PNT";

                            double dLon = nPoint.X;
                            double dLat = nPoint.Y;
                            double dZ = nPoint.Z;

                            double dX = 0, dY = 0;
                            ConvertWGS84ToUTM(dLon, dLat, out dX, out dY, nUTMZone);

                            // The point keeps the entity name; its code and description are copied
                            // to Codice and Commento.
                            var nAnpPt = new AnpPoint(csName, new Point3d(dX, dY, dZ), AnpPointType.MODELPOINT);
                            nAnpPt.Codice = nPoint.Code;
                            nAnpPt.Commento =nPoint.Description;
                            nPointsIns++;

                            cEntItems.Add(nAnpPt);
                            _points.Add(nAnpPt);
                            // Only the first attachment is used. Its {projectdir} placeholder is
                            // replaced by csProjectPath; for example, "{projectdir}/img/p1.jpg"
                            // with csProjectPath "proj" becomes "proj/img/p1.jpg".
                            if (nPoint.Attachments != null && nPoint.Attachments.Count() > 0)
                            {
                                foreach (var at in nPoint.Attachments)
                                {
                                    string csAttach = at.HyperLink;
                                    csAttach = csAttach.Replace("{projectdir}", csProjectPath);
                                    nAnpPt.Attach = csAttach;
                                    break;
                                }
                            }

                            break;
                        }

                    case "polyline":
                    case "polygon":
                        {
                            var nPln = nEnt as MapMobData.Net.Entities.Polyline;

                            // A polygon is always closed, whatever its Closed flag says; a
                            // polyline keeps its own flag.
                            bool bClosed = nPln.Closed;
                            if (nEnt.EntityName == "polygon")
                                bClosed = true;

                            var csPnts = nPln.Points;

                            // Entities with fewer than two vertices add nothing; continue moves
                            // straight to the next entity.
                            if (csPnts.Count() < 2)
                                continue;

                            // The entity's own layer name is used when set; otherwise csLayer plus
                            // "POLY" is used, so csLayer "SURV" gives "SURVPOLY".
                            if (!string.IsNullOrEmpty(nEnt.LayerName))
                                csLayerEnt = nPln.LayerName;
                            else
                                csLayerEnt = csLayer + "POLY";

                            var nAnpPoly = new AnpPolyline();
                            nAnpPoly.Closed = bClosed;
                            // StrokeColor is parsed as an HTML colour string, such as "#FF0000" or
                            // a colour name.
                            nAnpPoly.color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.ColorTranslator.FromHtml(nPln.StrokeColor));
                            nAnpPoly.Layer = csLayerEnt;
                            nAnpPoly.ExtrusionHeight = nPln.ExtrusionHeight;
                            cEntItems.Add(nAnpPoly);

                            // A conversion failure ends the vertex loop for this polyline only.
                            // The vertices added before it stay, the error is not reported, and
                            // the walk continues with the next entity.
                            try
                            {
                                foreach (var nPt in csPnts)
                                {
                                    var dLon = Convert.ToDouble(nPt.X);
                                    var dLat = Convert.ToDouble(nPt.Y);
                                    var dZ = Convert.ToDouble(nPt.Z);
                                    string csName = nPt.Name;

                                    double dX = 0, dY = 0;
                                    ConvertWGS84ToUTM(dLon, dLat, out dX, out dY, nUTMZone);

                                    nAnpPoly.Points.Add(new Point3d(dX, dY, dZ));
                                    nPointsIns++;
                                }
                            }
                            catch (Exception ex)
                            {
                                string csMsg = ex.Message;
                            }

                            break;
                        }

                    case "layer":
                        // Nested layers are loaded with the same forced zone and project path,
                        // appending to the same lists.
                        LoadEntitiesWithUTMZone(nEnt.Entities, csLayer, ref _points, ref cEntItems, nUTMZone, csProjectPath);
                        break;
                }
            }
        }

        /// <summary>
        /// Walks MapMob entities recursively, turning points into AnpPoint and polylines or
        /// polygons into AnpPolyline. It descends into both layer and project entities, and appends
        /// everything to _points and cEntItems.
        /// </summary>
        private static void LoadEntities(List<MapMobData.Net.Entities.Entity> cEnts, string csLayer, ref List<AnpPoint> _points, ref List<object> cEntItems, string csProjectPath = "")
        {
            bool bFirst = true;
            int nPointsIns = 0;
            string csLayerEnt = "0";

            foreach (var nEnt in cEnts)
            {
                if (nEnt == null)
                {
                    AnpPromptMng.WriteMessage("\nnull entity");
                    continue;
                }

                string csType = nEnt.EntityName;
                // Reset per entity, so the converter receives true for each point entity and for
                // the first vertex of each polyline, and false for the remaining vertices.
                bFirst = true;

                switch (csType)
                {
                    case "point":
                        {
                            var nPoint = nEnt as MapMobData.Net.Entities.Point;
                            string csName = nEnt.Name;

                            if (!string.IsNullOrEmpty(nEnt.LayerName))
                                csLayerEnt = nEnt.LayerName;
                            else
                                csLayerEnt = "0";

                            // As in the forced-zone walk, points always end up with csLayer plus
                            // "PNT", regardless of the entity's layer name.
                            csLayerEnt = csLayer + "PNT";

                            double dLon = nPoint.X;
                            double dLat = nPoint.Y;
                            double dZ = nPoint.Z;

                            double dX = 0, dY = 0;
                            ConvertWGS84ToUTM(dLon, dLat, out dX, out dY, bFirst);
                            bFirst = false;

                            var nAnpPt =new AnpPoint(csName, new Point3d(dX, dY, dZ), AnpPointType.MODELPOINT);
                            nAnpPt.Codice = nPoint.Code;
                            nAnpPt.Commento = nPoint.Description;
                            nPointsIns++;

                            cEntItems.Add(nAnpPt);
                            _points.Add(nAnpPt);
                            // Takes the first attachment only, resolving {projectdir} against
                            // csProjectPath.
                            if (nPoint.Attachments != null && nPoint.Attachments.Count() > 0)
                            {
                                foreach (var at in nPoint.Attachments)
                                {
                                    string csAttach = at.HyperLink;
                                    csAttach = csAttach.Replace("{projectdir}", csProjectPath);
                                    nAnpPt.Attach = csAttach;
                                    break;
                                }
                            }

                            break;
                        }

                    case "polyline":
                    case "polygon":
                        {
                            var nPln = nEnt as MapMobData.Net.Entities.Polyline;

                            bool bClosed = nPln.Closed;
                            // Polygons are forced closed.
                            if (nEnt.EntityName == "polygon")
                                bClosed = true;

                            var csPnts = nPln.Points;

                            // Polylines with fewer than two vertices are skipped without adding an
                            // item.
                            if (csPnts.Count() < 2)
                            {
                                continue;
                            }

                            if (!string.IsNullOrEmpty(nEnt.LayerName))
                                csLayerEnt = nPln.LayerName;
                            else
                                csLayerEnt = csLayer + "POLY";

                            var nAnpPoly = new AnpPolyline();
                            nAnpPoly.Closed = bClosed;
                            nAnpPoly.color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.ColorTranslator.FromHtml(nPln.StrokeColor));
                            nAnpPoly.Layer = csLayerEnt;
                            nAnpPoly.ExtrusionHeight = nPln.ExtrusionHeight;
                            cEntItems.Add(nAnpPoly);

                            // An exception here keeps the vertices converted so far and silently
                            // continues with the next entity.
                            try
                            {
                                foreach (var nPt in csPnts)
                                {
                                    var dLon = Convert.ToDouble(nPt.X);
                                    var dLat = Convert.ToDouble(nPt.Y);
                                    var dZ = Convert.ToDouble(nPt.Z);
                                    string csName = nPt.Name;

                                    double dX = 0, dY = 0;
                                    ConvertWGS84ToUTM(dLon, dLat, out dX, out dY, bFirst);
                                    bFirst = false;

                                    nAnpPoly.Points.Add(new Point3d(dX, dY, dZ));
                                    nPointsIns++;
                                }
                            }
                            catch (Exception ex)
                            {
                                string csMsg = ex.Message;
                            }

                            break;
                        }

                    case "layer":
                        LoadEntities(nEnt.Entities, csLayer, ref _points, ref cEntItems, csProjectPath);
                        break;

                    // Project entities are descended into like layers.
                    case "project":
                        LoadEntities(nEnt.Entities, csLayer, ref _points, ref cEntItems, csProjectPath);
                        break;
                }
            }
        }

        /// <summary>
        /// Unpacks an .anlz archive into a "&lt;name&gt; Data" folder beside it and returns the
        /// path of the .anls file inside. For example, "x/Site.anlz" uses the folder "x/Site Data",
        /// and the expected file is "x/Site Data/Site.anls".
        /// </summary>
        public static bool DoProcessAnlz(string csFilePath, out string csAnlsPath)
        {
            csAnlsPath = string.Empty;

            try
            {
                string csFileName = Path.GetFileNameWithoutExtension(csFilePath);
                string nFname = Path.Combine(Path.GetDirectoryName(csFilePath), csFileName + " Data");
                // A missing folder is created; an existing one is handed to AnpUtil.DeleteFolder
                // before unpacking.
                if (!Directory.Exists(nFname))
                {
                    Directory.CreateDirectory(nFname);
                }
                else
                {
                    AnpUtil.DeleteFolder(nFname);
                }
                csAnlsPath = Path.Combine(nFname, csFileName);
                csAnlsPath = Path.ChangeExtension(csAnlsPath, "anls");

                // The archive is unpacked only when the expected .anls is not already present.
                // After unpacking, exactly one .anls must exist at the top of the folder; zero or
                // several throws into the recovery path below.
                if (!File.Exists(csAnlsPath))
                {
                    bool bDecompress = AnpUtil.DecompressZip(csFilePath, nFname);

                    if (!bDecompress)
                    {
                        return false;
                    }

                    string[] fileEntries = Directory.GetFiles(nFname, "*.anls");
                    if (fileEntries.Count() == 1)
                    {
                        csAnlsPath = fileEntries[0];
                    }
                    else
                    {
                        throw new Exception("Failed to open anlz");
                    }
                }
                else
                {
                    AnpPromptMng.WriteMessage("\nOpened existing file");
                }

                return true;
            }
            catch (Exception ex)
            {
                // Recovery recomputes the same folder. It first accepts the expected file, then
                // tries unpacking again and takes the first .anls found at the top level. It
                // returns false with a message only when none turns up.
                string nFname = Path.GetDirectoryName(csFilePath);
                nFname = Path.Combine(nFname, Path.GetFileNameWithoutExtension(csFilePath) + " Data");

                if (Directory.Exists(nFname))
                {
                    var csExpected = Path.Combine(nFname, Path.GetFileNameWithoutExtension(csFilePath) + ".anls");
                    if (File.Exists(csExpected))
                    {
                        csAnlsPath = csExpected;
                        return true;
                    }


                    // A failed second unpack is reported but does not stop the search, since a
                    // .anls may already be in the folder.
                    if (!AnpUtil.DecompressZip(csFilePath, nFname))
                    {
                        AnpPromptMng.WriteMessage("\n" + ex.Message);
                    }

                    // Trova qualsiasi .anls nella cartella e restituisci il primo
                    var found = Directory.EnumerateFiles(nFname, "*.anls", SearchOption.TopDirectoryOnly).FirstOrDefault();
                    if (found != null)
                    {
                        csAnlsPath = found;
                        return true;
                    }

                    AnpPromptMng.WriteMessage("\n" + ex.Message);
                    return false;
                }
                else
                {
                    AnpPromptMng.WriteMessage("\n" + ex.Message);
                    return false;
                }

            }
        }
        /// <summary>
        /// Imports one survey file by extension: .json2 gives a single centre point, .txt and .csv
        /// give one point per line, and anything else is loaded as MapMob data (with .anlz unpacked
        /// first). Items are appended to _points and cEntItems, and the method returns false on a
        /// missing file, a cancelled zone dialog or any exception.
        /// </summary>
        public static bool ImportFileJsonMelbelixRtk(string csLayer,
                                                    string csFilePath,
                                                    List<Point3d> cPointsBorder,
                                                    bool bDrawNomi,
                                                    bool bDrawQuote,
                                                    double dHeightText,
                                                    short nColorIndex,
                                                    out long nPointsIns,
                                                    ref List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntitiesList,
                                                    double dDistMin,
                                                    ref List<AnpPoint> _points,
                                                    ref List<object> cEntItems,
                                                    bool bFeedBack = true)
        {
            // The out count is set here before the try block, so it is defined on every return
            // path.
            nPointsIns = 0;

            try
            {
                bool bFirst = true;
                int nPointsIns2 = 0;

                List<Polyline3d> nPlines = new List<Polyline3d>();
                List<DBPoint> cPnts = new List<DBPoint>();
                string csLayerEnt = csLayer;

                AnGdalNet.AnGdalNet.SetVariablesEx();

                if (!File.Exists(csFilePath))
                {
                    return false;
                }

                // Extension checks are exact, case-sensitive comparisons including the dot, so
                // ".JSON2" or ".CSV" fall through to the MapMob loader.
                if (Path.GetExtension(csFilePath) == ".json2")
                {
                    if (!string.IsNullOrEmpty(csLayer))
                    {
                        csLayerEnt = csLayer;
                    }

                    AnpLayerMng.Create(csLayerEnt, out ObjectId nLayerId);

                    List<MyPoint> nMyPoints = new List<MyPoint>();
                    using (StreamReader r = new StreamReader(csFilePath))
                    {
                        string json = r.ReadToEnd();
                        // The whole file is deserialized as a JSON array of MyPoint.
                        nMyPoints = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MyPoint>>(json);
                    }

                    // Only the first three entries' coordinates are passed to CircleBariCenter3D.
                    // With fewer than three entries the list indexer throws, and the outer catch
                    // reports it and returns false.
                    Vector3 nC = CircumcentreSolver.CircleBariCenter3D(nMyPoints[0].coordinates, nMyPoints[1].coordinates, nMyPoints[2].coordinates);
                    nPointsIns2++;

                    var nDBP = new DBPoint();
                    nDBP.SetDatabaseDefaults();
                    // The computed vector becomes a DBPoint on csLayer; an unnamed AnpPoint at the
                    // same position is appended to both output lists.
                    nDBP.Position = new Point3d(nC.X, nC.Y, nC.Z);
                    nDBP.Layer = csLayer;
                    cPnts.Add(nDBP);

                    var nAnpCentre = new AnpPoint("", nDBP.Position, AnpPointType.MODELPOINT);
                    cEntItems.Add(nAnpCentre);
                    _points.Add(nAnpCentre);
                }
                else
                {
                    bool bIsCsv = false;
                    if (Path.GetExtension(csFilePath) == ".txt" || Path.GetExtension(csFilePath) == ".csv")
                    {
                        bIsCsv = true;
                    }

                    if (!bIsCsv)
                    {
                        if (Path.GetExtension(csFilePath) == ".anlz")
                        {
                            string tmpDestPath = csFilePath;
                            if (!DoProcessAnlz(csFilePath, out tmpDestPath))
                            {
                                MessageBox.Show("Error decompressing the file " + csFilePath + "\nTry to copy on a local folder");
                            }

                            // From here csFilePath names the unpacked .anls, so
                            // Path.GetDirectoryName below gives the unpacked folder that resolves
                            // {projectdir} in attachments.
                            csFilePath = tmpDestPath;
                        }

                        MapMobData.Net.MapMobRoot nProj = MapMobData.Net.MapMobDataMngr.LoadData(csFilePath);
                        // A null load result is turned into an exception so the outer catch
                        // reports it with the file path.
                        if (nProj == null)
                        {
                            throw new Exception("Error processing " + csFilePath);
                        }

                        // A root without a Version is reloaded in the VA form and merged into a
                        // regular root before its entities are read.
                        if (string.IsNullOrEmpty(nProj.Version))
                        {
                            //Deserializzo nel caso l'oggetto sia un oggetto VA
                            var nVA = MapMobData.Net.MapMobDataMngr.LoadDataVA(csFilePath);
                            var nEnts = nVA.project.entities;
                            nProj = MapMobData.Net.MapMobDataMngr.MergeVA(nVA);
                        }


                        List<MapMobData.Net.Entities.Entity> nEnts2 = nProj.Project.Entities;
                        // The entities are tallied per zone first. For example, stats {32:40,
                        // 33:3} open a dialog listing "UTM32, UTM33"; zero or one distinct zone
                        // loads directly with per-entity first flags.
                        var nUtmStats = GetUtmZoneStats(nEnts2);
                        if (nUtmStats.Count() > 1)
                        {
                            bFirst = false;

                            string csEntElenco = string.Join(", ",
                        nUtmStats.Select(z => $"UTM{z.Key}"));
                            var nZoneDlg = new AnpUTMZoneSelectedDlg();
                            nZoneDlg.Message = string.Format(Properties.AnpCustomResource.lblMoreUTMInSurvey, csEntElenco);
                            nZoneDlg.ShowDialog();
                            // Cancelling the dialog returns false before any entity is added to
                            // the output lists.
                            if (nZoneDlg.DialogResult != DialogResult.OK)
                            {
                                return false;
                            }
                            int csZone = nZoneDlg.GetZone();

                            // Poi, ricorsivamente, processo tutto anche forzando la zona
                            LoadEntitiesWithUTMZone(nEnts2, csLayer, ref _points, ref cEntItems, csZone, Path.GetDirectoryName(csFilePath));
                        }
                        else if (nUtmStats.Count() <= 1)
                        {
                            LoadEntities(nEnts2, csLayer, ref _points, ref cEntItems, Path.GetDirectoryName(csFilePath));
                        }
                    }
                    else
                    {
                        // Each line is expected as name, easting, northing, elevation, with an
                        // optional comment.
                        string[] tokens;
                        string sName;
                        double sE, sN, sQ;

                        foreach (var csInLine in File.ReadAllLines(csFilePath))
                        {
                            // Tabs and semicolons become commas and one pass collapses doubled
                            // commas. A decimal comma therefore splits a number, since parsing
                            // uses the invariant culture and needs a dot. For example,
                            // "P1;12.5;45.4;100;fence" gives name P1, 12.5, 45.4, elevation 100
                            // and comment fence.
                            string line = csInLine.Replace("\t", ",").Replace(";", ",").Replace(",,", ",");
                            tokens = line.Split(',');

                            sName = tokens[0];
                            // A header line, a non-numeric value or fewer than four fields throws
                            // into the outer catch. Points read from earlier lines stay in the
                            // output lists.
                            sE = Convert.ToDouble(tokens[1], CultureInfo.InvariantCulture);
                            sN = Convert.ToDouble(tokens[2], CultureInfo.InvariantCulture);
                            sQ = Convert.ToDouble(tokens[3], CultureInfo.InvariantCulture);

                            double dX, dY;
                            // The second column goes first and the third second, with the flag
                            // true only for the first line of the file.
                            ConvertWGS84ToUTM(sE, sN, out dX, out dY, bFirst);
                            bFirst = false;

                            var nPointMobPoint = new AnpPoint(sName, new Point3d(dX, dY, sQ), AnpPointType.MODELPOINT);
                            if (tokens.Length > 4 && !string.IsNullOrEmpty(tokens[4]))
                            {
                                nPointMobPoint.Commento = tokens[4];
                            }
                            nPointsIns2++;
                            cEntItems.Add(nPointMobPoint);
                            _points.Add(nPointMobPoint);
                        }
                    }

                }

                return true;
            }
            catch (Exception e)
            {
                // Any failure is written to the prompt and reported as false; items appended
                // before it are not removed from the caller's lists.
                AnpPromptMng.WriteMessage(e.Message);
                return false;
            }
        }
    }

}
