namespace ZenriTra
{
    using System;
    /// <summary>
    /// Angle format conversions and WGS84 point transformations: the members this part calls, as in
    /// 014_ReMap/src/ZenriTra/AnpConvertAngle.cs (the fuller copy, which needs GlobalMapper and ReMap).
    /// </summary>
    public class AnpConvertAngle
    {
        public static string DegToDms(double dAngle)
        {
            double dVal = dAngle;
            double dDegrees = (int)dVal;
            double dTempPrimi = (dVal - dDegrees) * 60;
            double dMinuti = (int)dTempPrimi;
            double dTempSecondi = (dTempPrimi - dMinuti) * 60;
            string csAngle = dDegrees.ToString("N0") + "°" + dMinuti.ToString("N0") + "'" + dTempSecondi.ToString("N2") + "\"";
            if (csAngle == "0°0'0.00\"")
                csAngle = "";
            return csAngle;
        }

        public static double GetGradi(double dRad)
        {
            return dRad * 180 / Math.PI;
        }

        public static double GetRadianti(double dGradi)
        {
            return dGradi * Math.PI / 180;
        }

        public static void ConvertWGS84ToCartesiane(double dLong, double dLat, double dAlt, out double dX, out double dY, out double dZ)
        {
            double a = 6378137;
            double b = 6356752.314;
            double e2 = (Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(a, 2);
            double N = (a) / (Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(dLat), 2)));

            dX = (N + dAlt) * Math.Cos(dLat) * Math.Cos(dLong);
            dY = (N + dAlt) * Math.Cos(dLat) * Math.Sin(dLong);
            dZ = ((N * (1 - e2)) + dAlt) * Math.Sin(dLat);
        }

        /// <summary>ECEF X, Y, Z to latitude and longitude in radians; a zero dX leaves both unchanged.</summary>
        public static void Geo2Car(double dX, double dY, double dZ, ref double dLat, ref double dLong)
        {
            if (dX == 0) return;
            double a = 6378137;
            double b = 6356752.3142;
            double e2 = (Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(a, 2);
            double dp = Math.Sqrt(Math.Pow(dX, 2) + Math.Pow(dY, 2));
            double e2b = (Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(b, 2);
            double theta = Math.Atan((dZ * a) / (dp * b));
            dLat = Math.Atan((dZ + e2b * b * Math.Pow(Math.Sin(theta), 3)) / (dp - e2 * a * Math.Pow(Math.Cos(theta), 3)));
            dLong = Math.Atan(dY / dX);
        }

        /// <summary>Text such as 12°30'15" to radians; false when a mark is missing.</summary>
        public static bool Car2Geo(string csAngle, ref double dAng)
        {
            string[] arrDeg = csAngle.Split('°');
            String csGradi = String.Empty;
            if (arrDeg.GetLength(0) > 1)
                csGradi = arrDeg[0];
            else
                return false;
            string[] arrMin = arrDeg[1].Split('\'');
            string csMinuti = String.Empty;
            if (arrMin.GetLength(0) > 1)
                csMinuti = arrMin[0];
            else
                return false;
            string[] arrSec = arrMin[1].Split('"');
            string csSecondi = String.Empty;
            if (arrSec.GetLength(0) > 0)
                csSecondi = arrSec[0];
            else
                return false;
            double dGradi = System.Convert.ToDouble(csGradi);
            double dMin = System.Convert.ToDouble(csMinuti);
            dAng = System.Convert.ToDouble(csSecondi);
            dAng = dGradi + dMin / 60 + dAng / 3600;
            dAng = dAng / 180 * Math.PI;
            return true;
        }
    }
}
