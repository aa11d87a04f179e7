// Stand-in for SharpKml (SharpKml.Base / SharpKml.Dom): a small KML 2.2 object model, written from the callers
// in 017_ZenriTra. Each element writes itself as KML XML.
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace SharpKml.Base
{
    // A geographic position: latitude and longitude in degrees, altitude in metres.
    public class Vector
    {
        public Vector(double latitude, double longitude, double altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }

        // KML order: longitude,latitude,altitude
        internal string ToKml()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", Longitude, Latitude, Altitude);
        }
    }
}

namespace SharpKml.Dom
{
    using SharpKml.Base;

    public abstract class Element
    {
        internal abstract void Write(XmlWriter w);
    }

    public class Kml : Element
    {
        public Feature Feature { get; set; }

        internal override void Write(XmlWriter w)
        {
            w.WriteStartElement("kml", KmlNamespace);
            if (Feature != null)
                Feature.Write(w);
            w.WriteEndElement();
        }

        internal const string KmlNamespace = "http://www.opengis.net/kml/2.2";
    }

    public abstract class Feature : Element
    {
        public string Name { get; set; }

        protected void WriteName(XmlWriter w)
        {
            if (Name != null)
                w.WriteElementString("name", Kml.KmlNamespace, Name);
        }
    }

    public class Document : Feature
    {
        private readonly List<Feature> m_cFeatures = new List<Feature>();

        public IEnumerable<Feature> Features
        {
            get { return m_cFeatures; }
        }

        public void AddFeature(Feature feature)
        {
            m_cFeatures.Add(feature);
        }

        internal override void Write(XmlWriter w)
        {
            w.WriteStartElement("Document", Kml.KmlNamespace);
            WriteName(w);
            foreach (Feature f in m_cFeatures)
                f.Write(w);
            w.WriteEndElement();
        }
    }

    public class Placemark : Feature
    {
        public Geometry Geometry { get; set; }

        internal override void Write(XmlWriter w)
        {
            w.WriteStartElement("Placemark", Kml.KmlNamespace);
            WriteName(w);
            if (Geometry != null)
                Geometry.Write(w);
            w.WriteEndElement();
        }
    }

    public abstract class Geometry : Element
    {
    }

    public class CoordinateCollection : List<Vector>
    {
        internal void Write(XmlWriter w)
        {
            w.WriteStartElement("coordinates", Kml.KmlNamespace);
            var parts = new List<string>();
            foreach (Vector v in this)
                parts.Add(v.ToKml());
            w.WriteString(string.Join(" ", parts));
            w.WriteEndElement();
        }
    }

    public class Point : Geometry
    {
        public Vector Coordinate { get; set; }

        internal override void Write(XmlWriter w)
        {
            w.WriteStartElement("Point", Kml.KmlNamespace);
            if (Coordinate != null)
                w.WriteElementString("coordinates", Kml.KmlNamespace, Coordinate.ToKml());
            w.WriteEndElement();
        }
    }

    public class LineString : Geometry
    {
        public CoordinateCollection Coordinates { get; set; }

        internal override void Write(XmlWriter w)
        {
            w.WriteStartElement("LineString", Kml.KmlNamespace);
            if (Coordinates != null)
                Coordinates.Write(w);
            w.WriteEndElement();
        }
    }

    public class LinearRing : Geometry
    {
        public CoordinateCollection Coordinates { get; set; }

        internal override void Write(XmlWriter w)
        {
            w.WriteStartElement("LinearRing", Kml.KmlNamespace);
            if (Coordinates != null)
                Coordinates.Write(w);
            w.WriteEndElement();
        }
    }

    public class OuterBoundary : Element
    {
        public LinearRing LinearRing { get; set; }

        internal override void Write(XmlWriter w)
        {
            w.WriteStartElement("outerBoundaryIs", Kml.KmlNamespace);
            if (LinearRing != null)
                LinearRing.Write(w);
            w.WriteEndElement();
        }
    }

    public class Polygon : Geometry
    {
        public OuterBoundary OuterBoundary { get; set; }

        internal override void Write(XmlWriter w)
        {
            w.WriteStartElement("Polygon", Kml.KmlNamespace);
            if (OuterBoundary != null)
                OuterBoundary.Write(w);
            w.WriteEndElement();
        }
    }
}
