/*
 * Converts angles between decimal degrees and degree-minute-second text, between radians and
 * degrees, and between WGS84 longitude/latitude/height and Earth-centred Cartesian coordinates.
 * All members are static and share no state. DmsToDeg and DegToDms round-trip up to the
 * two-decimal rounding of seconds. The WGS84 methods take and return radians and metres, so
 * GetRadianti and GetGradi are applied around them when degrees are wanted.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
    public class AnpConvertAngle
    {
        public AnpConvertAngle()
        {

        }

        /// <summary>
        /// Splits on the degree sign, the minute quote and then the double quote, so 45°30'36"
        /// gives 45 + 30/60 + 36/3600 = 45.51. An empty string, or one lacking either of the first
        /// two separators, yields 0; text after the seconds quote is ignored.
        /// </summary>
        public static double DmsToDeg(string csAngle)
        {
            if (csAngle.Length == 0)
                return 0d;

            string[] pszAngle = csAngle.Split(new char[] { '°' });

            string pszDeg = String.Empty;
            if (pszAngle.Length > 1)
                pszDeg = pszAngle[0];
            else
                return 0d;

            pszAngle = pszAngle[1].Split(new char[] { '\'' });

            string pszPrimi = String.Empty;
            if (pszAngle.Length > 1)
                pszPrimi = pszAngle[0];
            else
                return 0d;

            pszAngle = pszAngle[1].Split(new char[] { '"' });

            string pszSecondi = String.Empty;
            if (pszAngle.Length > 0)
                pszSecondi = pszAngle[0];
            else
                return 0d;

            double dGradi = AnpUtil.ConvertToDouble(pszDeg);
            double dPrimi = AnpUtil.ConvertToDouble(pszPrimi);
            double dSecondi = AnpUtil.ConvertToDouble(pszSecondi);

            // The sign of the degrees applies to minutes and seconds as well; DegToDms output, where
            // every part carries the minus sign, reads back the same.
            double dAngolo = Math.Abs(dGradi) + Math.Abs(dPrimi) / 60d + Math.Abs(dSecondi) / 3600d;
            // Testing the raw degree text keeps the sign of "-0°30'0"", whose degree value
            // converts to zero.
            if (pszDeg.TrimStart().StartsWith("-") || dPrimi < 0 || dSecondi < 0)
                dAngolo = -dAngolo;

            return dAngolo;
        }

        /// <summary>
        /// Truncates toward zero: 45.51 gives 45 degrees, 30.6 minutes, 30 whole minutes and 36
        /// seconds, written as 45°30'36.00" in the current culture's number format.
        /// </summary>
        public static string DegToDms(double dAngle)
        {
            double dDeg = dAngle;

            double dGradi = (int)dDeg;

            double dPrimi = (dDeg - dGradi) * 60d;

            double dIntPrimi = (int)dPrimi;
            double dSecondi = (dPrimi - dIntPrimi) * 60d;

            string csAngle = dGradi.ToString("N0") + "°" + dIntPrimi.ToString("N0") + "'" + dSecondi.ToString("N2") + "\"";

            // Near-zero angles become an empty string, which DmsToDeg reads back as 0.
            if (csAngle == "0°0'0.00\"")
                csAngle = "";

            return csAngle;
        }

        /// <summary>
        /// A piece whose separator is absent stays empty and is still passed to AnpUtil.IsNumeric.
        /// </summary>
        public static bool IsDeg(string csAngle)
        {

            if (string.IsNullOrEmpty(csAngle))
                return false;

            string csGradi = string.Empty;
            string csPrimi = string.Empty;
            string csSecondi = string.Empty;

            string[] pszAngle = csAngle.Split(new char[] { '°' });

            if (pszAngle.Length > 0)
                csGradi = pszAngle[0];

            if (pszAngle.Length > 1)
            {
                pszAngle = pszAngle[1].Split(new char[] { '\'' });

                if (pszAngle.Length > 0)
                    csPrimi = pszAngle[0];

                if (pszAngle.Length > 1)
                {
                    pszAngle = pszAngle[1].Split(new char[] { '"' });

                    if (pszAngle.Length > 0)
                        csSecondi = pszAngle[0];

                }
            }

            if (!AnpUtil.IsNumeric(csGradi))
                return false;

            if (!AnpUtil.IsNumeric(csPrimi))
                return false;

            if (!AnpUtil.IsNumeric(csSecondi))
                return false;

            return true;
        }

        /// <summary>
        /// π radians gives 180 degrees.
        /// </summary>
        public static double GetGradi(double dRad)
        {
            return dRad * 180.0 / Math.PI;
        }

        public static double GetRadianti(double dGradi)
        {
            return dGradi * Math.PI / 180.0;
        }

        /// <summary>
        /// Latitude comes from a closed form through the auxiliary angle dTheta, without iteration.
        /// Example: (6378137, 0, 0) gives latitude 0, longitude 0, N = a, altitude a − a = 0.
        /// </summary>
        public static void ConvertCartesianeToWGS84(double dX, double dY, double dZ,
            out double dLong, out double dLat, out double dAlt)
        {
            double dSemiAsseMaggiore = 6378137.0;
            double dSemiAsseMinore = 6356752.314;

            // First eccentricity squared, (a² − b²)/a², about 0.00669 here.
            double dExcentricitaPrimitiva = (Math.Pow(dSemiAsseMaggiore, 2d) - Math.Pow(dSemiAsseMinore, 2d)) / Math.Pow(dSemiAsseMaggiore, 2d);

            double dRadice = Math.Sqrt(Math.Pow(dX, 2d) + Math.Pow(dY, 2d));

            double dExcentricitaSeconda = (Math.Pow(dSemiAsseMaggiore, 2d) - Math.Pow(dSemiAsseMinore, 2d)) / Math.Pow(dSemiAsseMinore, 2d);

            double dTheta = Math.Atan((dZ * dSemiAsseMaggiore) / (dRadice * dSemiAsseMinore));

            double dLat2 = Math.Atan((dZ + dExcentricitaSeconda * dSemiAsseMinore * Math.Pow(Math.Sin(dTheta), 3d)) / (dRadice - dExcentricitaPrimitiva * dSemiAsseMaggiore * Math.Pow(Math.Cos(dTheta), 3d)));

            dLat = dLat2;

            // Atan2(y, x) uses the signs of both coordinates, so longitude covers the full −π..π
            // range.
            double dLong2 = Math.Atan2(dY, dX);
            dLong = dLong2;

            // Prime-vertical radius of curvature; altitude is the distance along the normal beyond
            // it.
            double dN = dSemiAsseMaggiore / Math.Sqrt(1d - dExcentricitaPrimitiva * Math.Pow(Math.Sin(dLat), 2d));

            dAlt = dRadice / Math.Cos(dLat2) - dN;
        }

        /// <summary>
        /// At latitude 0, longitude 0, height 0, N equals a, giving X = 6378137 and Y = Z = 0.
        /// </summary>
        public static void ConvertWGS84ToCartesiane(double dLong, double dLat, double dAlt,
            out double dX, out double dY, out double dZ)
        {
            double dSemiAsseMaggiore = 6378137.0;
            double dSemiAsseMinore = 6356752.314;

            double dExcentricitaPrimitiva = (Math.Pow(dSemiAsseMaggiore, 2d) - Math.Pow(dSemiAsseMinore, 2d)) / Math.Pow(dSemiAsseMaggiore, 2d);

            double dN = dSemiAsseMaggiore / Math.Sqrt(1d - dExcentricitaPrimitiva * Math.Pow(Math.Sin(dLat), 2d));

            dX = (dN + dAlt) * Math.Cos(dLat) * Math.Cos(dLong);
            dY = (dN + dAlt) * Math.Cos(dLat) * Math.Sin(dLong);
            // At the pole N(1 − e²) equals b, the minor semi-axis.
            dZ = (dN * (1.0 - dExcentricitaPrimitiva) + dAlt) * Math.Sin(dLat);
        }

    }
}
