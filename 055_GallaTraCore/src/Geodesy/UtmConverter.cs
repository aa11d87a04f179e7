/*
 * Converts WGS84 geographic coordinates in decimal degrees to UTM easting and northing and back,
 * using transverse Mercator series. GeograficheToUtm finds the six-degree zone and its central
 * meridian from longitude, projects through Project, then adds the southern false northing.
 * UtmToGeografiche removes that offset, rebuilds the same central meridian and inverts through
 * Unproject, with both directions sharing the ellipsoid constants and scale factor.
 */
namespace GallaTra.Core.Geodesy;

/// <summary>
/// Conversioni UTM (sistema coordinate standardizzato usati nei rilievi) e geografiche in queste geodetico. Algoritmi UTM esatti
/// (proiezione di Transverse Mercator con i dispacciamenti), no tangenziale.
/// </summary>
public static class UtmConverter
{
    private const double A = 6_378_137.0;                 // semiasse maggiore WGS84
    private const double F = 1.0 / 298.257223563;          // appiattimento
    private const double K0 = 0.9996;
    private const double FalseEasting = 500_000.0;
    private const double FalseNorthingSouth = 10_000_000.0;

    /// <summary>
    /// First and second eccentricity squared, derived from the flattening on each access rather
    /// than stored.
    /// </summary>
    private static double E2 => F * (2 - F);
    private static double Ep2 => E2 / (1 - E2);

    /// <summary>
    /// Geografiche (gradi decimali, WGS84) in UTM. La zona è scelta dal meridiano
    /// del centro della zona tramite la formulazione standard di Transverse
    /// Mercator.
    /// </summary>
    public static (double Easting, double Northing, int Zone, bool North) GeograficheToUtm(double latDeg, double lonDeg)
    {
        // Zones are 6° wide starting at -180°. For longitude 12.5, (12.5+180)/6 = 32.08, which
        // floors to 32, giving zone 33 with central meridian 32*6-180+3 = 15°.
        int zone = (int)Math.Floor((lonDeg + 180.0) / 6.0) + 1;
        double lonOrigin = (zone - 1) * 6.0 - 180.0 + 3.0;
        (double easting, double northing) = Project(latDeg, lonDeg, lonOrigin);
        // A latitude of exactly 0 counts as north, so no false northing is added on the equator.
        bool north = latDeg >= 0.0;
        if (!north) northing += FalseNorthingSouth;   // emisfero sud, false northing UTM
        return (easting, northing, zone, north);
    }

    /// <summary>
    /// UTM in geografiche (gradi decimali, WGS84).
    /// </summary>
    public static (double LatDeg, double LonDeg) UtmToGeografiche(double easting, double northing, int zone, bool north)
    {
        // Must match the central meridian formula in GeograficheToUtm, or a round trip would not
        // return the input longitude.
        double lonOrigin = (zone - 1) * 6.0 - 180.0 + 3.0;
        // Removing the offset hands Unproject the negative northing that Project produced south of
        // the equator.
        double n = north ? northing : northing - FalseNorthingSouth;
        return Unproject(easting, n, lonOrigin);
    }

    private static (double easting, double northing) Project(double latDeg, double lonDeg, double lonOriginDeg)
    {
        double lat = DegToRad(latDeg), lon = DegToRad(lonDeg), lonO = DegToRad(lonOriginDeg);
        double e2 = E2, ep2 = Ep2;

        // n is the prime vertical radius, t is tan², c is the second-eccentricity term, and d is
        // the longitude offset from the central meridian in radians scaled by cos lat; m is the
        // meridian arc from the equator in metres.
        double n = A / Math.Sqrt(1 - e2 * Math.Sin(lat) * Math.Sin(lat));
        double t = Math.Tan(lat) * Math.Tan(lat);
        double c = ep2 * Math.Cos(lat) * Math.Cos(lat);
        double d = Math.Cos(lat) * (lon - lonO);
        double m = A * ((1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256) * lat
                      - (3 * e2 / 8 + 3 * e2 * e2 / 32 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(2 * lat)
                      + (15 * e2 * e2 / 256 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(4 * lat)
                      - (35 * e2 * e2 * e2 / 3072) * Math.Sin(6 * lat));

        // On the central meridian d is 0, so easting is exactly 500,000 and northing reduces to K0
        // times the meridian arc.
        double easting = K0 * n * (d + (1 - t + c) * Math.Pow(d, 3) / 6.0
                                   + (5 - 18 * t + t * t + 72 * c - 58 * ep2) * Math.Pow(d, 5) / 120.0) + FalseEasting;
        double northing = K0 * (m + n * Math.Tan(lat)
                                  * (d * d / 2.0 +
                                     (5 - t + 9 * c + 4 * c * c) * Math.Pow(d, 4) / 24.0 +
                                     (61 - 58 * t + t * t + 600 * c - 330 * ep2) * Math.Pow(d, 6) / 720.0));
        return (easting, northing);
    }

    private static (double latDeg, double lonDeg) Unproject(double easting, double northing, double lonOriginDeg)
    {
        double e2 = E2, ep2 = Ep2;
        double en = (1 - Math.Sqrt(1 - e2)) / (1 + Math.Sqrt(1 - e2));
        double x = easting - FalseEasting;
        // m here is an angle in radians (the rectifying latitude), obtained by dividing the
        // unscaled northing by the arc coefficient used in Project.
        double m = northing / K0 / (A * (1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256));
        // lat1 is the footpoint latitude on the central meridian. The following lines correct it
        // for the easting offset.
        double lat1 = m + (3 * en / 2 - 27 * Math.Pow(en, 3) / 32) * Math.Sin(2 * m)
                       + (21 * en * en / 16 - 55 * Math.Pow(en, 4) / 32) * Math.Sin(4 * m)
                       + (151 * Math.Pow(en, 3) / 96) * Math.Sin(6 * m)
                       + (1097 * Math.Pow(en, 4) / 512) * Math.Sin(8 * m);

        double n1 = A / Math.Sqrt(1 - e2 * Math.Sin(lat1) * Math.Sin(lat1));
        double t1 = Math.Tan(lat1) * Math.Tan(lat1);
        double c1 = ep2 * Math.Cos(lat1) * Math.Cos(lat1);
        // r1 is the meridian radius of curvature at the footpoint; d is the easting offset divided
        // by the scaled prime vertical radius.
        double r1 = A * (1 - e2) / Math.Pow(1 - e2 * Math.Sin(lat1) * Math.Sin(lat1), 1.5);
        double d = x / (n1 * K0);

        double lat = lat1 - (n1 * Math.Tan(lat1) / r1) *
                     (d * d / 2.0 -
                      (5 + 3 * t1 + 10 * c1 - 4 * c1 * c1 - 9 * ep2) * Math.Pow(d, 4) / 24.0 +
                      (61 + 90 * t1 + 298 * c1 + 45 * t1 * t1 - 252 * ep2 - 3 * c1 * c1) * Math.Pow(d, 6) / 720.0);
        // Longitude is measured from the given zone's central meridian, so a wrong zone number
        // shifts the result by multiples of 6°.
        double lon = DegToRad(lonOriginDeg)
                     + (d - (1 + 2 * t1 + c1) * Math.Pow(d, 3) / 6.0 +
                        (5 - 2 * c1 + 28 * t1 - 3 * c1 * c1 + 8 * ep2 + 24 * t1 * t1) * Math.Pow(d, 5) / 120.0)
                       / Math.Cos(lat1);
        return (RadToDeg(lat), RadToDeg(lon));
    }

    private static double DegToRad(double deg) => deg * Math.PI / 180.0;
    private static double RadToDeg(double rad) => rad * 180.0 / Math.PI;
}
