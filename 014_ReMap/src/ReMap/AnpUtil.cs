using System;
using System.Globalization;
using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
    /// <summary>
    /// Utilità numeriche e geometriche.
    /// </summary>
    public class AnpUtil
    {
        /// <summary>
        /// Numero da testo con '.' o ',' come separatore decimale; 0 se non è un numero.
        /// </summary>
        public static double ConvertToDouble(string csExpression)
        {
            double dValue = 0;
            if (string.IsNullOrEmpty(csExpression)) return 0;
            double.TryParse(csExpression.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out dValue);
            return dValue;
        }

        public static double GetRadianti(double dGradi)
        {
            return dGradi * Math.PI / 180.0;
        }

        /// <summary>
        /// Vero se il testo è un numero (con '.' o ','); il testo vuoto conta come numero.
        /// </summary>
        public static bool IsNumeric(string csValue)
        {
            if (string.IsNullOrEmpty(csValue)) return true;
            double dValue;
            return double.TryParse(csValue.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out dValue);
        }

        /// <summary>
        /// Vero (1) se p cade in pianta nel triangolo a,b,c, bordo compreso; 0 se fuori.
        /// </summary>
        public static int PointInTriangle(Point3d a, Point3d b, Point3d c, Point3d p)
        {
            const double dTol = 1e-9;
            double d1 = Cross(a, b, p), d2 = Cross(b, c, p), d3 = Cross(c, a, p);
            bool bNeg = d1 < -dTol || d2 < -dTol || d3 < -dTol;
            bool bPos = d1 > dTol || d2 > dTol || d3 > dTol;
            return (bNeg && bPos) ? 0 : 1;
        }

        /// <summary>
        /// Vero se p sta (in pianta) sul segmento da s a e.
        /// </summary>
        public static bool PointInSegment(Point3d p, Point3d s, Point3d e)
        {
            const double dTol = 1e-6;
            if (Math.Abs(Cross(s, e, p)) > dTol * Math.Max(1.0, s.DistanceTo(e))) return false;
            return p.X >= Math.Min(s.X, e.X) - dTol && p.X <= Math.Max(s.X, e.X) + dTol
                && p.Y >= Math.Min(s.Y, e.Y) - dTol && p.Y <= Math.Max(s.Y, e.Y) + dTol;
        }

        private static double Cross(Point3d a, Point3d b, Point3d p)
        {
            return (b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X);
        }
    }
}
