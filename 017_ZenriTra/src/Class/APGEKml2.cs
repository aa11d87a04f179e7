/*
 * Loads KML content through APGEKmlAI and keeps its points, polylines and polygons as three lists,
 * each element with a layer, a name, an optional System.Drawing color and AutoCAD Point3d
 * coordinates. Process must run before the lists are read; until then the properties return null
 * unless they are set from outside.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra.Class
{
    public class APGEKml2
    {
        private List<APGEKmlPoint> m_cPoints;
        private List<APGEKmlPolyline> m_cPolyline;
        private List<APGEKmlPolygon> m_cPolygon;

        public List<APGEKmlPoint> Points { get => m_cPoints; set => m_cPoints = value; }
        public List<APGEKmlPolyline> Polylines { get => m_cPolyline; set => m_cPolyline = value; }
        public List<APGEKmlPolygon> Polygons { get => m_cPolygon; set => m_cPolygon = value; }

        /// <summary>
        /// Legge il file KML con i layer e i colori dei suoi elementi (vedi APGEKmlAI.Process).
        /// </summary>
        public AnpCommon.Status Process(string csFile, int nUtmZone)
        {
            APGEKmlAI cReader = new APGEKmlAI();
            AnpCommon.Status eRes = cReader.Process(csFile, nUtmZone);
            // A null list from the reader becomes an empty one, so after Process callers can
            // iterate all three lists without null checks, even when the returned status reports a
            // failure.
            m_cPoints = cReader.Points ?? new List<APGEKmlPoint>();
            m_cPolyline = cReader.Polylines ?? new List<APGEKmlPolyline>();
            m_cPolygon = cReader.Polygons ?? new List<APGEKmlPolygon>();
            return eRes;
        }
    }

    public class APGEKmlPoint
    {
        public String Layer { get; set; }
        public String Name { get; set; }
        public Nullable<Color> Layercolor { get; set; }
        public Point3d Point { get; set; }
    }

    public class APGEKmlPolyline
    {
        public String Name { get; set; }
        public String Layer { get; set; }
        public Nullable<Color> Layercolor { get; set; }
        public List<Point3d> Points { get; set; }

        /// <summary>
        /// Starting with an empty vertex list lets callers add points at once; the polygon
        /// constructor does the same.
        /// </summary>
        public APGEKmlPolyline()
        {
            Points = new List<Point3d>();
        }
    }

    public class APGEKmlPolygon
    {
        public String Name { get; set; }
        public String Layer { get; set; }
        public Nullable<Color> Layercolor { get; set; }
        public List<Point3d> Points { get; set; }
        public APGEKmlPolygon()
        {
            Points = new List<Point3d>();
        }
    }
}
