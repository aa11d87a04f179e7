/*
 * Converts between geocentric ECEF coordinates and WGS84 latitude, longitude and ellipsoidal
 * height. It uses these to edit an AnGlobalStationGPS whose VertexBX/BY/BZ hold a vector from a
 * base point given in ECEF. Reading goes base plus vector, then ECEF to geographic. Writing goes
 * geographic to ECEF, minus the base, rounded to millimetres.
 */
using System;

namespace Norrimex.Class
{
  internal static class Wgs84EditSupport
  {
    public const double DegTol = 0.000000005;
    public const double MetTol = 0.0005;
    public const double MaxBaselineWarn = 20000.0;
    private static readonly double WgsE2 = 0.0066943799901413165;
    private const double WgsA = 6378137.0;
    private const double WgsF = 0.0033528106647474805;

    public static void EcefToWgs84(double x, double y, double z, out double latDeg, out double lonDeg, out double h)
    {
      double r = Math.Sqrt(x * x + y * y);
      double lonRad = Math.Atan2(y, x);
      // Latitude starts from the value it would have on the ellipsoid surface. It is then refined
      // by fixed-point iteration for at most 20 passes, stopping once a pass changes it by less
      // than 1e-14 radians.
      double lat = Math.Atan2(z, r * (1.0 - WgsE2));
      for (int i = 0; i < 20; i++)
      {
        double s = Math.Sin(lat);
        double n = WgsA / Math.Sqrt(1.0 - WgsE2 * s * s);
        double next = Math.Atan2(z + WgsE2 * n * s, r);
        bool converged = Math.Abs(next - lat) < 1e-14;
        lat = next;
        if (converged)
          break;
      }
      double sinLat = Math.Sin(lat);
      double cosLat = Math.Cos(lat);
      // This form of the height needs no division by cos(lat), so it stays defined at the poles.
      h = r * cosLat + z * sinLat - WgsA * Math.Sqrt(1.0 - WgsE2 * sinLat * sinLat);
      latDeg = lat * 180.0 / Math.PI;
      lonDeg = lonRad * 180.0 / Math.PI;
    }

    public static void Wgs84ToEcef(double latDeg, double lonDeg, double h, out double x, out double y, out double z)
    {
      double lat = latDeg * Math.PI / 180.0;
      double lon = lonDeg * Math.PI / 180.0;
      double sinLat = Math.Sin(lat);
      double n = WgsA / Math.Sqrt(1.0 - WgsE2 * sinLat * sinLat);
      // Example: lat 0, lon 0, h 0 gives x = 6378137, y = 0, z = 0.
      x = (n + h) * Math.Cos(lat) * Math.Cos(lon);
      y = (n + h) * Math.Cos(lat) * Math.Sin(lon);
      z = (n * (1.0 - WgsE2) + h) * sinLat;
    }

    public static double RoundMm(double v)
    {
      return Math.Round(v, 3, MidpointRounding.AwayFromZero);
    }

    public static void VectorToWgs(AnGlobalStationGPS pt, double bx, double by, double bz, out double latDeg, out double lonDeg, out double h)
    {
      VectorToWgs(pt.VertexBX, pt.VertexBY, pt.VertexBZ, bx, by, bz, out latDeg, out lonDeg, out h);
    }

    public static void VectorToWgs(double dx, double dy, double dz, double bx, double by, double bz, out double latDeg, out double lonDeg, out double h)
    {
      EcefToWgs84(bx + dx, by + dy, bz + dz, out latDeg, out lonDeg, out h);
    }

    public static void WgsToVector(AnGlobalStationGPS pt, double latDeg, double lonDeg, double h, double bx, double by, double bz)
    {
      double x, y, z;
      Wgs84ToEcef(latDeg, lonDeg, h, out x, out y, out z);
      // Writes into pt. Each component is rounded to three decimals, so reading the point back can
      // differ from the entered position by up to half a millimetre per axis.
      pt.VertexBX = RoundMm(x - bx);
      pt.VertexBY = RoundMm(y - by);
      pt.VertexBZ = RoundMm(z - bz);
    }

    public static double BaselineLength(AnGlobalStationGPS pt)
    {
      // Euclidean length of the stored vector; for example, (3, 4, 0) gives 5.
      return Math.Sqrt(pt.VertexBX * pt.VertexBX + pt.VertexBY * pt.VertexBY + pt.VertexBZ * pt.VertexBZ);
    }

    public static bool IsValid(double lat, double lon, double h, out string reason)
    {
      reason = string.Empty;
      // Checks run in order, and only the first failing one sets reason. The bounds are inclusive,
      // so lat 90 and h 9000 pass.
      if (double.IsNaN(lat) || double.IsNaN(lon) || double.IsNaN(h) || double.IsInfinity(lat) || double.IsInfinity(lon) || double.IsInfinity(h))
      {
        reason = "valore non numerico";
        return false;
      }
      if (lat < -90.0 || lat > 90.0)
      {
        reason = "la latitudine deve essere compresa tra -90 e +90 gradi";
        return false;
      }
      if (lon < -180.0 || lon > 180.0)
      {
        reason = "la longitudine deve essere compresa tra -180 e +180 gradi";
        return false;
      }
      if (h < -500.0 || h > 9000.0)
      {
        reason = "quota ellissoidica fuori dall'intervallo ammesso (-500 / +9000 m)";
        return false;
      }
      return true;
    }
  }
}
