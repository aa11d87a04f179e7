/*
 * Reads the first coordinate from a KML file and writes KML files of lines, points and text
 * labels. The two readers load the whole file as XML, take the first coordinates element in the
 * KML 2.2 namespace and parse its first lon,lat,alt triplet with invariant culture. The three
 * writers build the document text by hand. Each first calls AnGdalNet.SetVariablesEx and
 * AnpPromptMng.ZoneLoad, then passes every input X/Y pair with that zone number to
 * AnpPointsMng.ConvertUTMToWGS84 and writes the returned longitude and latitude with the input
 * altitude. KmlPolylineFromPoints turns AutoCAD points into the KmlPolyline input of the writers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra.Class.KmlHelper
{
    public static class KmlHelper
    {
        /// <summary>
        /// Estrae Latitudine e Longitudine dalla PRIMA coordinata presente in un KML.
        /// </summary>
        /// <param name="kmlFilePath">Percorso del file KML</param>
        /// <returns>(Latitudine, Longitudine) o (null, null) se non trovato</returns>
        public static (double? lat, double? lon) GetFirstCoordinates(string kmlFilePath)
        {
            try
            {
                XDocument kml = XDocument.Load(kmlFilePath);
                // Only coordinates elements in this namespace match, so a KML with another
                // namespace or none yields (null, null).
                XNamespace ns = "http://www.opengis.net/kml/2.2";

                var coordinatesElement = kml.Descendants(ns + "coordinates").FirstOrDefault();

                if (coordinatesElement != null && !string.IsNullOrWhiteSpace(coordinatesElement.Value))
                {
                    // Space, newline and carriage return separate triplets, so the first token is
                    // the first triplet. Tabs are not treated as separators.
                    string firstTriplet = coordinatesElement.Value
                        .Trim()
                        .Split(new[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries)[0];

                    string[] parts = firstTriplet.Split(',');
                    // Longitude and latitude are both needed. An altitude, if present, is ignored.
                    if (parts.Length >= 2)
                    {
                        // Invariant culture keeps '.' as the decimal separator whatever the
                        // machine's locale.
                        bool lonOk = double.TryParse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out double lon);
                        bool latOk = double.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out double lat);

                        if (latOk && lonOk)
                        {
                            return (lat, lon);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Errore durante la lettura del KML: " + ex.Message);
            }

            return (null, null);
        }

        /// <summary>
        /// Estrae la longitudine dalla prima coordinata presente nel file KML.
        /// </summary>
        /// <param name="kmlFilePath">Percorso del file KML</param>
        /// <returns>Valore double o null se non trovato</returns>
        public static double? GetFirstLongitude(string kmlFilePath)
        {
            XDocument kml = XDocument.Load(kmlFilePath);
            XNamespace ns = "http://www.opengis.net/kml/2.2";

            // Cerca il primo elemento <coordinates>
            var coordinatesElement = kml.Descendants(ns + "coordinates").FirstOrDefault();
            if (coordinatesElement != null && !string.IsNullOrWhiteSpace(coordinatesElement.Value))
            {
                // Pulizia e split per coordinate multiple (es: "lon,lat,alt lon lat alt ...")
                string firstCoordinateTriplet = coordinatesElement.Value.Trim().Split(new[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries)[0];
                string[] parts = firstCoordinateTriplet.Split(',');

                if (parts.Length >= 2 &&
                    double.TryParse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out double longitude))
                {
                    return longitude;
                }
            }

            return null;
        }

        /// <summary>
        /// Writes one red line Placemark and overwrites any existing file. Each point's X and Y are
        /// converted from UTM in the loaded zone, and Z is written as altitude. An empty list
        /// produces an empty coordinates element.
        /// </summary>
        public static void CreatePolylineKml(string filePath, List<Autodesk.AutoCAD.Geometry.Point3d> points, string name = "Polyline")
        {
            AnGdalNet.AnGdalNet.SetVariablesEx();

            // The single zone number returned here is applied to every point.
            AnpPromptMng.ZoneLoad(out var iZoneNum, true);

            var coordText = new StringBuilder();
            foreach (var p in points)
            {
                AnpPointsMng.ConvertUTMToWGS84(p.X, p.Y, out var lon, out var lat, iZoneNum);
                // Invariant formatting keeps '.' decimals so commas only separate values. For
                // example, lon 12.5, lat 41.9 and Z 3 give "12.5,41.9,3".
                coordText.AppendLine(FormattableString.Invariant($"          {lon},{lat},{p.Z}"));
            }

            var kml = new StringBuilder();
            kml.AppendLine(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
            kml.AppendLine(@"<kml xmlns=""http://www.opengis.net/kml/2.2"">");
            kml.AppendLine("  <Document>");
            // The name is escaped, so characters such as '<' or '&' in it stay valid XML.
            kml.AppendLine($"    <name>{System.Security.SecurityElement.Escape(name)}</name>");
            kml.AppendLine("    <Placemark>");
            kml.AppendLine($"      <name>{System.Security.SecurityElement.Escape(name)}</name>");
            kml.AppendLine("      <Style>");
            kml.AppendLine("        <LineStyle>");
            // KML colours are aabbggrr, so ff0000ff is opaque red. The width is 3 pixels.
            kml.AppendLine("          <color>ff0000ff</color>");
            kml.AppendLine("          <width>3</width>");
            kml.AppendLine("        </LineStyle>");
            kml.AppendLine("      </Style>");
            kml.AppendLine("      <LineString>");
            kml.AppendLine("        <tessellate>1</tessellate>");
            // Absolute mode places each vertex at its altitude above sea level rather than on the
            // ground.
            kml.AppendLine("        <altitudeMode>absolute</altitudeMode>");
            kml.AppendLine("        <coordinates>");
            kml.Append(coordText);
            kml.AppendLine("        </coordinates>");
            kml.AppendLine("      </LineString>");
            kml.AppendLine("    </Placemark>");
            kml.AppendLine("  </Document>");
            kml.AppendLine("</kml>");

            // Encoding.UTF8 writes a byte order mark before the text.
            File.WriteAllText(filePath, kml.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Lon and Lat hold whatever the caller stores. The writers pass them to ConvertUTMToWGS84
        /// as X and Y, and KmlPolylineFromPoints fills them with projected X and Y.
        /// </summary>
        public class KmlPolyline
        {
            public string Name { get; set; } = "Path";
            public List<(double Lon, double Lat, double Alt)> Points { get; set; } = new();
        }

        /// <summary>
        /// Writes one Placemark per polyline in list order, all with the same red style. The list
        /// must not be null, since the foreach dereferences it.
        /// </summary>
        public static void CreatePolylinesKml(string filePath, List<KmlPolyline> polylines)
        {
            AnGdalNet.AnGdalNet.SetVariablesEx();

            AnpPromptMng.ZoneLoad(out var iZoneNum, true);

            var kml = new StringBuilder();

            kml.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            kml.AppendLine("<kml xmlns=\"http://www.opengis.net/kml/2.2\">");
            kml.AppendLine("  <Document>");
            kml.AppendLine("    <name>Polyline Export</name>");

            foreach (var poly in polylines)
            {
                var points = poly.Points;

                kml.AppendLine("    <Placemark>");
                kml.AppendLine($"      <name>{System.Security.SecurityElement.Escape(poly.Name)}</name>");

                // Stile per forzare visibilità e colore rosso
                kml.AppendLine("      <Style>");
                kml.AppendLine("        <LineStyle>");
                kml.AppendLine("          <color>ff0000ff</color>"); // ABGR -> Red
                kml.AppendLine("          <width>3</width>");
                kml.AppendLine("        </LineStyle>");
                kml.AppendLine("      </Style>");

                kml.AppendLine("      <LineString>");
                kml.AppendLine("        <tessellate>1</tessellate>");
                kml.AppendLine("        <altitudeMode>absolute</altitudeMode>");
                kml.AppendLine("        <coordinates>");

                foreach (var p in points)
                {
                    // Lon and Lat go in as X and Y, and the converted longitude and latitude come
                    // out.
                    AnpPointsMng.ConvertUTMToWGS84(p.Lon, p.Lat, out var lon, out var lat, iZoneNum);
                    kml.AppendLine(FormattableString.Invariant($"          {lon},{lat},{p.Alt}"));
                }

                kml.AppendLine("        </coordinates>");
                kml.AppendLine("      </LineString>");
                kml.AppendLine("    </Placemark>");
            }

            kml.AppendLine("  </Document>");
            kml.AppendLine("</kml>");

            File.WriteAllText(filePath, kml.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Copies values without conversion. For example, point (500000, 4640000, 12) becomes Lon
        /// 500000, Lat 4640000, Alt 12, which the writers convert later.
        /// </summary>
        public static KmlPolyline KmlPolylineFromPoints(List<Autodesk.AutoCAD.Geometry.Point3d> points, string name = "Path")
        {
            var poly = new KmlPolyline { Name = name };

            foreach (var p in points)
                poly.Points.Add((p.X, p.Y, p.Z));

            return poly;
        }



        /// <summary>
        /// Same convention as KmlPolyline: Lon and Lat are converted as X and Y before writing.
        /// </summary>
        public class KmlPoint
        {
            public double Lon { get; set; }
            public double Lat { get; set; }
            public double Alt { get; set; }
            public string Name { get; set; } = "Point";
        }
        /// <summary>
        /// Height sets the label scale, divided by 10, and Rotation is written as gx:rotation.
        /// </summary>
        public class KmlText
        {
            public double Lon { get; set; }
            public double Lat { get; set; }
            public double Alt { get; set; }
            public double Rotation { get; set; }
            public string Text { get; set; } = "Label";
            public double Height { get; set; } = 10d;
        }


        /// <summary>
        /// A null list is skipped, and the sections are written in the order points, polylines,
        /// texts. Any exception, from conversion or the file write, is shown in a message box and
        /// returns false. True comes only after the file is written.
        /// </summary>
        public static bool CreateKml(string filePath, List<KmlPolyline> polylines, List<KmlPoint> points, List<KmlText> texts)
        {
            try
            {
                AnGdalNet.AnGdalNet.SetVariablesEx();

                AnpPromptMng.ZoneLoad(out var iZoneNum, true);

                var kml = new StringBuilder();
                kml.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                // The gx namespace is declared for the gx:rotation element written with text
                // labels.
                kml.AppendLine("<kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\">");
                kml.AppendLine("  <Document>");
                kml.AppendLine("    <name>KML Export</name>");

                // ----------------------------
                // POINTS
                // ----------------------------
                if (points != null)
                {
                    foreach (var p in points)
                    {
                        AnpPointsMng.ConvertUTMToWGS84(p.Lon, p.Lat, out var lon, out var lat, iZoneNum);

                        kml.AppendLine("    <Placemark>");
                        kml.AppendLine($"      <name>{System.Security.SecurityElement.Escape(p.Name)}</name>");

                        kml.AppendLine("      <Style>");
                        kml.AppendLine("        <IconStyle>");
                        // ff00ff00 in aabbggrr order is opaque green.
                        kml.AppendLine("          <color>ff00ff00</color>");
                        kml.AppendLine("          <scale>1.2</scale>");
                        kml.AppendLine("          <Icon>");
                        kml.AppendLine("            <href>http://maps.google.com/mapfiles/kml/paddle/grn-circle.png</href>");
                        kml.AppendLine("          </Icon>");
                        kml.AppendLine("        </IconStyle>");
                        kml.AppendLine("      </Style>");

                        kml.AppendLine("      <Point>");
                        kml.AppendLine("        <altitudeMode>absolute</altitudeMode>");
                        kml.AppendLine(FormattableString.Invariant($"        <coordinates>{lon},{lat},{p.Alt}</coordinates>"));
                        kml.AppendLine("      </Point>");

                        kml.AppendLine("    </Placemark>");
                    }
                }

                // ----------------------------
                // POLYLINES
                // ----------------------------
                if (polylines != null)
                {
                    foreach (var poly in polylines)
                    {
                        kml.AppendLine("    <Placemark>");
                        kml.AppendLine($"      <name>{System.Security.SecurityElement.Escape(poly.Name)}</name>");

                        kml.AppendLine("      <Style>");
                        kml.AppendLine("        <LineStyle>");
                        kml.AppendLine("          <color>ff0000ff</color>");
                        kml.AppendLine("          <width>3</width>");
                        kml.AppendLine("        </LineStyle>");
                        kml.AppendLine("      </Style>");

                        kml.AppendLine("      <LineString>");
                        kml.AppendLine("        <tessellate>1</tessellate>");
                        kml.AppendLine("        <altitudeMode>absolute</altitudeMode>");
                        kml.AppendLine("        <coordinates>");

                        foreach (var pt in poly.Points)
                        {
                            AnpPointsMng.ConvertUTMToWGS84(pt.Lon, pt.Lat, out var lon, out var lat, iZoneNum);
                            kml.AppendLine(FormattableString.Invariant($"          {lon},{lat},{pt.Alt}"));
                        }

                        kml.AppendLine("        </coordinates>");
                        kml.AppendLine("      </LineString>");
                        kml.AppendLine("    </Placemark>");
                    }
                }

                // ----------------------------
                // TEXTS
                // ----------------------------
                if (texts != null)
                {
                    foreach (var t in texts)
                    {
                        AnpPointsMng.ConvertUTMToWGS84(t.Lon, t.Lat, out var lon, out var lat, iZoneNum);
                        kml.AppendLine(FormattableString.Invariant($"          {lon},{lat},{t.Alt}"));

                        kml.AppendLine("    <Placemark>");
                        kml.AppendLine($"      <name>{System.Security.SecurityElement.Escape(t.Text)}</name>");

                        kml.AppendLine("      <Style>");
                        kml.AppendLine("        <LabelStyle>");
                        // The default height of 10 gives "1.00", and 25 gives "2.50".
                        kml.AppendLine(FormattableString.Invariant($"          <scale>{(t.Height / 10.0):F2}</scale>"));
                        kml.AppendLine("          <color>ffffffff</color>"); // bianco
                        kml.AppendLine("        </LabelStyle>");

                        // Icona invisibile ma presente (meglio compatibilità Google Earth)
                        kml.AppendLine("        <IconStyle>");
                        // A zero icon scale hides the marker and leaves only the label text.
                        kml.AppendLine("          <scale>0</scale>");
                        kml.AppendLine("        </IconStyle>");

                        kml.AppendLine("      </Style>");

                        kml.AppendLine("      <Point>");
                        kml.AppendLine("        <altitudeMode>absolute</altitudeMode>");
                        kml.AppendLine(FormattableString.Invariant($"        <coordinates>{lon},{lat},{t.Alt}</coordinates>"));
                        kml.AppendLine("      </Point>");

                        // Written with invariant culture so the decimal separator is '.'.
                        kml.AppendLine(FormattableString.Invariant($"      <gx:rotation>{t.Rotation}</gx:rotation>"));
                        kml.AppendLine("    </Placemark>");
                    }
                }

                kml.AppendLine("  </Document>");
                kml.AppendLine("</kml>");

                File.WriteAllText(filePath, kml.ToString(), Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error creating KML: " + ex.Message);
                return false;
            }
        }


    }
}
