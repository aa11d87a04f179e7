/*
 * Imports vector outlines from an XML file. For each child of every "Analist-Vector" element, each
 * grandchild's "d" attribute is drawn as a closed polyline on layer "0". A "d" value is a flat
 * comma-separated list of x,y pairs, and each coordinate is divided by dScale. Any exception is
 * stored in LastError and makes DoImport return false.
 */
using ZenriTra;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;


namespace ZenriTra.Matterport
{
    class MTDic
    {
        public MTDic()
        {
            // New entries default to the Equal action.
            Action = MTAction.Equal;
        }
        public string Word { get; set; }
        public string Trasl { get; set; }
        public MTAction Action { get; set; }
    }
    public class MTVectorImport
    {
        public string LastError;

        private bool RenderPolygon(string csData, bool bClose)
        {
            if (string.IsNullOrEmpty(csData)) return false;
            var pureData = csData.Split(',');
            List<Point3d> ptsList = new List<Point3d>();
            // Each pass reads two entries, x then y, so "10,20,30,40" gives two points, the first
            // about (0.5611, 1.1222, 0) after dividing by 17.8216.
            for (var i = 0; i < pureData.Count(); i++)
            {
                var valueX = AnpCommon.ConvertToDouble(pureData[i]);
                i++;
                var valueY = AnpCommon.ConvertToDouble(pureData[i]);
                Point3d pt1 = new Point3d(valueX/dScale, valueY/dScale, 0);
                ptsList.Add(pt1);
            }

            // A two-point shape 0.001 long or shorter is not drawn.
            if (ptsList.Count() == 2)
            {
                var dist = ptsList[0].DistanceTo(ptsList[1]);
                if (dist <= 0.001) return false;
            }
            var pol = AnpPromptMng.AddPolyline(ptsList, "0", bClose);
            return true;
        }

        /// <summary>
        /// Divisor applied to every imported x and y.
        /// </summary>
        double dScale = 17.8216;
        public bool DoImport(string csFileName)
        {
            try
            {
                XmlDocument doc2 = new XmlDocument();
                // With no resolver, external resources the XML refers to are not fetched while
                // loading.
                doc2.XmlResolver = null;
                doc2.Load(csFileName);
                foreach (XmlNode avgNode in doc2.GetElementsByTagName("Analist-Vector"))
                {
                    foreach (XmlNode l in avgNode.ChildNodes)
                    {
                        // PolyHatch is reset for each child, then set true only when its "c"
                        // attribute is "2".
                        PolyHatch = false;
                        var attr = l.Attributes["c"];
                        if (attr != null)
                        {
                            if (attr.Value == "2") PolyHatch = true;
                        }

                        foreach (XmlNode w in l.ChildNodes)
                        {
                            // Nodes without a "d" attribute are skipped.
                            var vettore = w.Attributes["d"];
                            if (vettore != null)
                            {
                                var data = vettore.Value;
                                RenderPolygon(data, true);
                            }
                        }
                    }
                }

                return true;
            }

            catch (System.Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        public bool PolyHatch { get; set; }
    }
}
