/*
 * Loads a WFS GML document and turns each polygon found under a multi-surface of each member
 * feature into a GmlMapPolygon holding its X/Y pairs. The constructor loads the file and hands the
 * feature collections to Process. Process walks the member, feature, property, multi-surface,
 * surface member and polygon levels by exact element name and appends one polygon per ring to
 * Items. Each ring's text goes through ConvertiStringaInCoordinate, which pairs the numbers in
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace GmlStudio
{
    internal class GmlMap
    {

        /// <summary>
        /// Process only appends, so each call adds to whatever earlier calls put here.
        /// </summary>
        public List<GmlMapItem> Items = new List<GmlMapItem>();

        /// <summary>
        /// Splits on single spaces, parses each token with the invariant culture, drops tokens that
        /// fail, then groups the surviving numbers two by two. Because parsing happens before
        /// pairing, "1 x 2 3" yields (1, 2), and the lone 3 is dropped by the Count check. An empty
        /// string yields an empty list.
        /// </summary>
        private List<(double X, double Y)> ConvertiStringaInCoordinate(string input)
        {
            return input.Split(' ')
                .Select(s => double.TryParse(s, System.Globalization.NumberStyles.Any,
                System.Globalization.CultureInfo.InvariantCulture, out var val) ? val : (double?)null)
                .Where(v => v.HasValue).Select(v => v.Value)
                .Select((val, index) => new { val, index })
                .GroupBy(x => x.index / 2)
                .Where(g => g.Count() == 2)
                .Select(g => (g.ElementAt(0).val, g.ElementAt(1).val))
                .ToList();
        }

        public GmlMap(string csPath)
        {
		XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(csPath);
            XmlNamespaceManager nsManager = new XmlNamespaceManager(xmlDoc.NameTable);
            nsManager.AddNamespace("gml", "http://www.opengis.net/gml");
            nsManager.AddNamespace("CP", "http://mapserver.gis.umn.edu/mapserver");

            // GetElementsByTagName matches the qualified name as written, so only elements using
            // the wfs prefix are found.
            XmlNodeList featureNodes = xmlDoc.GetElementsByTagName("wfs:FeatureCollection");
            Process(featureNodes, nsManager);
        }

        /// <summary>
        /// Holds the node list from the most recent Process call.
        /// </summary>
        XmlNodeList featureNodes;

        public void Process(XmlNodeList featureNodes, XmlNamespaceManager nsManager)
        {
            this.featureNodes = featureNodes;

            foreach (XmlNode featureCollection in featureNodes)
            {
                foreach (XmlNode node in featureCollection.ChildNodes)
                {
                    string name = node.Name;
                    // Names here and below are compared with their prefix included, so a document
                    // using other prefixes yields no items.
                    if (name == "wfs:member")
                    {
                        XmlNode msGeometry = node.SelectSingleNode(".//CP:msGeometry", nsManager);

                        XmlNodeList MyNodes = node.ChildNodes;
                        XmlNode polygon = node.SelectSingleNode(".//gml:Polygon", nsManager);
                        foreach (XmlNode feature in MyNodes)
                        {
                            XmlAttribute? featureId = feature.Attributes["gml:id"];
                            foreach (XmlNode property in feature.ChildNodes)
                            {
                                name = property.Name;
                                foreach (XmlNode surface in property.ChildNodes)
                                {
                                    name = surface.Name;
                                    // Only multi-surface geometry is read, and other children of a
                                    // property are skipped.
                                    if (name == "gml:MultiSurface")
                                    {
                                        foreach (XmlNode surfaceMember in surface.ChildNodes)
                                        {
                                            name = surfaceMember.Name;
                                            foreach (XmlNode surfacePolygon in surfaceMember.ChildNodes)
                                            {
                                                // Only the exterior ring text is read when present, so each
                                                // child of a surface member becomes one polygon without holes.
                                                string ringText = (surfacePolygon["gml:exterior"] ?? surfacePolygon).InnerText;

                                                List<(double X, double Y)> coordinates = ConvertiStringaInCoordinate(ringText);

                                                // Each ring becomes its own item, added in document
                                                // order.
                                                GmlMapPolygon pol = new GmlMapPolygon();
                                                pol.Items = coordinates;
                                                this.Items.Add(pol);
                                            }
                                        }

                                    }
                                }
                            }

                        }

                    }
                }
            }
        }
    }

    public class GmlMapItem
    {
        public string Tag { get; set; }
        public string Reference { get; set; }
    }

    public class GmlMapPolygon : GmlMapItem
    {
        /// <summary>
        /// Points in the order they appear in the ring text, with X first in each pair.
        /// </summary>
        public List<(double X, double Y)> Items;
    }
}
