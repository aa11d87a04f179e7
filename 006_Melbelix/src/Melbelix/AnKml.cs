using System.Globalization;
using System.Security;
using Autodesk.AutoCAD.Colors;

namespace Melbelix
{
    /// <summary>
    /// Pezzi di KML del libretto per Google Earth: intestazione con gli stili, cartelle delle stazioni con i loro
    /// punti, allineamenti, poligoni. Coordinate in gradi decimali (longitudine, latitudine, quota).
    /// </summary>
    public static class AnKml
    {
        private static string F(double d) { return d.ToString("0.0000000", CultureInfo.InvariantCulture); }
        private static string X(string cs) { return SecurityElement.Escape(cs ?? ""); }

        private static string Style(string csId, string csColor, double dScale)
        {
            return "<Style id=\"" + csId + "\"><IconStyle><color>" + csColor + "</color><scale>" + F(dScale) +
                   "</scale><Icon><href>http://maps.google.com/mapfiles/kml/shapes/placemark_circle.png</href></Icon></IconStyle>" +
                   "<LabelStyle><scale>0.8</scale></LabelStyle></Style>\n";
        }

        /// <summary>
        /// Apertura del documento e stili: punto1..punto5 (tipi di punto), stazione, stazioneGps, allineamento.
        /// </summary>
        public static string WriteHeadKml()
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<kml xmlns=\"http://www.opengis.net/kml/2.2\">\n<Document>\n<name>Libretto</name>\n" +
                   Style("punto1", "ff00ffff", 0.6) + Style("punto2", "ff00ff00", 0.6) + Style("punto3", "ffffffff", 0.6) +
                   Style("punto4", "ff0000ff", 0.8) + Style("punto5", "ffff00ff", 0.6) +
                   Style("stazione", "ffff0000", 1.0) + Style("stazioneGps", "ff00a5ff", 1.0) + Style("allineamento", "ffff00ff", 0.8);
        }

        public static string WriteTailKml()
        {
            return "</Document>\n</kml>\n";
        }

        private static string Placemark(string csName, string csDescr, string csStyle, double dLat, double dLong)
        {
            return "<Placemark><name>" + X(csName) + "</name><description>" + X(csDescr) + "</description><styleUrl>#" + csStyle +
                   "</styleUrl><Point><coordinates>" + F(dLong) + "," + F(dLat) + ",0</coordinates></Point></Placemark>\n";
        }

        /// <summary>
        /// Apre la cartella della stazione (chiusa da WriteKmlCloseStation) con il segnaposto della stazione.
        /// </summary>
        public static string WriteKmlStation(string csName, string csDescr, double dLat, double dLong)
        {
            return "<Folder><name>" + X(csName) + "</name>\n" + Placemark(csName, csDescr, "stazione", dLat, dLong);
        }

        public static string WriteKmlStationGPS(string csName, string csDescr, double dLat, double dLong)
        {
            return "<Folder><name>" + X(csName) + "</name>\n" + Placemark(csName, csDescr, "stazioneGps", dLat, dLong);
        }

        public static string WriteKmlAllineamento(string csName, string csDescr, double dLat, double dLong)
        {
            return "<Folder><name>" + X(csName) + "</name>\n" + Placemark(csName, csDescr, "allineamento", dLat, dLong);
        }

        public static string WriteKmlCloseStation()
        {
            return "</Folder>\n";
        }

        /// <summary>
        /// Punto del libretto con lo stile del suo tipo (1..5).
        /// </summary>
        public static string WritekmlPoint(string csName, string csCommento, double dLat, double dLong, int nType)
        {
            return Placemark(csName, csCommento, "punto" + nType.ToString(CultureInfo.InvariantCulture), dLat, dLong);
        }

        /// <summary>
        /// Apre il poligono (contorno chiuso da WriteKmlPolyTail) col colore AutoCAD dato.
        /// </summary>
        public static string WriteKmlPolyHead(string csName, int nColore)
        {
            System.Drawing.Color c = Color.FromColorIndex(ColorMethod.ByAci, (short)(nColore <= 0 || nColore > 255 ? 7 : nColore)).ColorValue;
            string csColor = "ff" + c.B.ToString("x2") + c.G.ToString("x2") + c.R.ToString("x2");
            return "<Placemark><name>" + X(csName) + "</name><Style><LineStyle><color>" + csColor + "</color><width>2</width></LineStyle>" +
                   "<PolyStyle><color>40" + csColor.Substring(2) + "</color></PolyStyle></Style>\n<Polygon><outerBoundaryIs><LinearRing><coordinates>\n";
        }

        public static string WriteKmlVertex(double dLat, double dLong, double dAlt)
        {
            return F(dLong) + "," + F(dLat) + "," + F(dAlt) + "\n";
        }

        public static string WriteKmlPolyTail()
        {
            return "</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark>\n";
        }
    }
}
