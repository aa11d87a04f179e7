/*
 * Converts angles between degree-minute-second text and decimal degrees or radians, and converts
 * positions between WGS84 longitude, latitude and height and Earth-centred Cartesian (ECEF)
 * coordinates. UTM and Gauss-Boaga projections are handed to the native
 * GlobalMapperDLL.GM_ProjectPoint by filling two GM_Projection_t descriptions.
 * ConvertWGS84ToCassini chains the pieces. It converts degrees with GetRadianti, passes them to
 * ConvertWGS84ToCartesiane, and rotates the offset with an AnEuleroTrasf whose Init calls back
 * into Geo2Car here. All methods are static and the class keeps no state.
 */
namespace ZenriTra
{
    using System;
    using System.Globalization;
    using ReMap;
    using GlobalMapperDLLWrapper;
    public class AnpConvertAngle
    {
        public AnpConvertAngle()
        {
        }

        /// <summary>
        /// Parses text such as 12°30'45" into decimal degrees: 12 + 30/60 + 45/3600 = 12.5125. Both
        /// the ° and ' marks are required, and empty text or a missing mark returns 0, which cannot
        /// be told apart from a real zero angle. The closing " is optional because splitting on it
        /// keeps the whole remainder as seconds.
        /// </summary>
        public static double DmsToDeg(String csAngle)
        {
            // Tolgo il segno e passo gradi in seperati
            if (csAngle.Length == 0) return 0;
            string[] arrDeg = csAngle.Split('°');

            String csDegrees = String.Empty;
            if (arrDeg.GetLength(0) > 1)
                csDegrees = arrDeg[0];
            else
                return 0;

            // Tolgo i minuti e passo i minuti in seperati
            string[] arrMin = arrDeg[1].Split('\'');

            string csMinutes = String.Empty;
            if (arrMin.GetLength(0) > 1)
                csMinutes = arrMin[0];
            else
                return 0;

            // Tolgo i secondi e passo i minuti in seperati
            string[] arrSec = arrMin[1].Split('"');

            string csSeconds = String.Empty;
            if (arrSec.GetLength(0) > 0)
                csSeconds = arrSec[0];
            else
                return 0;

            // Trasformo gradi minuti e secondi in double
            double dDegree = AnpUtil.ConvertToDouble(csDegrees);
            double dMinute = AnpUtil.ConvertToDouble(csMinutes);
            double dSecond = AnpUtil.ConvertToDouble(csSeconds);

            double dAngle = 0;
            // A negative degree part makes the minutes and seconds subtract too, so -12°30'0"
            // gives -12.5.
            if (dDegree < 0)
                dAngle = dDegree - dMinute / 60.0 - dSecond / 3600.0;
            else
                dAngle = dDegree + dMinute / 60.0 + dSecond / 3600.0;

            return dAngle;
        }

        /// <summary>
        /// Formats decimal degrees by truncating toward zero: 12.5125 gives 12, then 0.5125*60 =
        /// 30.75 gives 30 minutes, then 0.75*60 = 45.00 seconds. For a negative angle every part
        /// carries the minus sign. The N formats follow the current culture's separators, and a
        /// zero angle yields an empty string.
        /// </summary>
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

        /// <summary>
        /// Short degree-minute-second text for labels (017_ZenriTra's profile slopes): whole
        /// degrees followed by csDegSymbol, whole minutes and seconds rounded to whole numbers,
        /// e.g. 12.5125 with "°" gives 12°30'45".
        /// </summary>
        public static string DegToDmsLight(double dAngle, string csDegSymbol)
        {
            // Rounding the total seconds before splitting keeps seconds within 0..59. All the work
            // is done on the absolute value, and the sign is added back at the end.
            double dTotSec = Math.Round(Math.Abs(dAngle) * 3600);
            int nDegrees = (int)(dTotSec / 3600);
            int nMinuti = (int)((dTotSec - nDegrees * 3600) / 60);
            int nSecondi = (int)(dTotSec - nDegrees * 3600 - nMinuti * 60);
            // The minus is dropped when the angle rounds to zero, so -0.0001 gives 0°0'0" rather
            // than -0°0'0".
            string csSign = dAngle < 0 && dTotSec > 0 ? "-" : "";
            return csSign + nDegrees + csDegSymbol + nMinuti + "'" + nSecondi + "\"";
        }

        /// <summary>
        /// Each of the degree, minute and second parts must pass AnpUtil.IsNumeric. Parts missing
        /// from the text stay empty and are still checked, so whether plain 12 is accepted depends
        /// on how IsNumeric treats an empty string.
        /// </summary>
        public static bool IsDeg(String csAngle)
        {
            if (String.IsNullOrEmpty(csAngle))
                return false;

            string csDegrees = string.Empty;
            string csMinutes = string.Empty;
            string csSeconds = string.Empty;

            string[] arrDeg = csAngle.Split('°');
            if (arrDeg.GetLength(0) > 0)
                csDegrees = arrDeg[0];

            if (arrDeg.GetLength(0) > 1)
            {
                string[] arrMin = arrDeg[1].Split('\'');
                if (arrMin.GetLength(0) > 0)
                    csMinutes = arrMin[0];

                if (arrMin.GetLength(0) > 1)
                {
                    string[] arrSec = arrMin[1].Split('"');
                    if (arrSec.GetLength(0) > 0)
                        csSeconds = arrSec[0];
                }
            }

            if (!ReMap.AnpUtil.IsNumeric(csDegrees))
                return false;

            if (!ReMap.AnpUtil.IsNumeric(csMinutes))
                return false;

            if (!ReMap.AnpUtil.IsNumeric(csSeconds))
                return false;

            return true;
        }

        public static double GetGradi(double dRad)
        {
            return dRad * 180 / Math.PI;
        }

        public static double GetRadianti(double dGradi)
        {
            return dGradi * Math.PI / 180;
        }

        /// <summary>
        /// Converts ECEF metres to longitude and latitude in radians plus ellipsoidal height, with
        /// a closed, non-iterative formula. Theta is the parametric latitude, while e2 and e2b are
        /// the first and second eccentricity squared of the ellipsoid with semi-axes a and b.
        /// </summary>
        public static void ConvertCartesianeToWGS84(double dX, double dY, double dZ, out double dLong, out double dLat, out double dAlt)
        {
            double a = 6378137;
            double b = 6356752.314;
            double e2 = (Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(a, 2);
            double dp = Math.Sqrt(Math.Pow(dX, 2) + Math.Pow(dY, 2));
            double e2b = (Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(b, 2);
            double theta = Math.Atan((dZ * a) / (dp * b));

            double latGrad = Math.Atan((dZ + e2b * b * Math.Pow(Math.Sin(theta), 3)) / (dp - e2 * a * Math.Pow(Math.Cos(theta), 3)));

            dLat = latGrad;

            double dGradLong = Math.Atan2(dY, dX);
            dLong = dGradLong;

            double N = a / (Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(dLat), 2)));
            dAlt = dp / Math.Cos(latGrad) - N;
        }

        /// <summary>
        /// Inverse of ConvertCartesianeToWGS84, taking radians and metres. N is the prime-vertical
        /// radius, and Z uses N*(1 - e2) for the polar flattening. At latitude 0, longitude 0 and
        /// height 0, N equals a and the result is (6378137, 0, 0).
        /// </summary>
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

        /// <summary>
        /// Computes the same latitude and longitude as ConvertCartesianeToWGS84, without the height
        /// and with a slightly different b, both in radians. When dX is exactly 0 it returns at
        /// once, leaving dLat and dLong as the caller passed them.
        /// </summary>
        public static void Geo2Car(double dX, double dY, double dZ, ref double dLat, ref double dLong)
        {
            if (dX == 0) return;
            double a = 6378137;
            double b = 6356752.3142;
            double e2 = (Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(a, 2);
            double dp = Math.Sqrt(Math.Pow(dX, 2) + Math.Pow(dY, 2));
            double e2b = (Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(b, 2);
            double theta = Math.Atan((dZ * a) / (dp * b));

            double latGrad = Math.Atan((dZ + e2b * b * Math.Pow(Math.Sin(theta), 3)) / (dp - e2 * a * Math.Pow(Math.Cos(theta), 3)));

            dLat = latGrad;

            double longGrad = Math.Atan2(dY, dX);
            dLong = longGrad;
        }

        /// <summary>
        /// Parses D°M'S" text into radians. It accepts a comma or a point as the decimal separator
        /// by turning commas into points and parsing with the invariant culture. For example,
        /// 12°30'45" gives 12.5125°, about 0.218384 rad. It returns false and leaves dAng untouched
        /// when a mark is missing or a part is not a number.
        /// </summary>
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
            double dGradi;
            double dMin;
            double dSec;
            if (!double.TryParse(csGradi.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out dGradi)
                || !double.TryParse(csMinuti.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out dMin)
                || !double.TryParse(csSecondi.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out dSec))
                return false;
            dAng = dSec;
            dAng = dGradi + dMin / 60 + dAng / 3600;
            dAng = dAng / 180 * Math.PI;
            return true;
        }

        /// <summary>
        /// Projects WGS84 geographic coordinates in arc degrees to UTM metres in zone nFuso. The
        /// zone travels as the first projection attribute, and NumAttrs = 1 says how many attribute
        /// slots are filled. The native error code is returned as is, so check it against
        /// GM_Error_None before using the outputs.
        /// </summary>
        public static GlobalMapperDLL.GM_Error_t32 ConvertWGS84ToUTM(double aXIn, double aYIn, int nFuso, out double aXOut, out double aYOut)
        {
            aXOut = 0;
            aYOut = 0;

            GM_Projection_t ProjIn;
            GM_Projection_t ProjOut;

            // Proiezione in entrata
            ProjIn = new GM_Projection_t();
            ProjIn.ProjSys = PROJSYS.GM_PRJ_GEO;
            ProjIn.Datum = DATUM.GM_DATUM_WGS_84;
            ProjIn.Unit = UNIT.GM_PRJ_UNIT_ARC_DEGREES;

            // Proiezione in uscita
            ProjOut = new GM_Projection_t();
            ProjOut.ProjSys = PROJSYS.GM_PRJ_UTM;
            ProjOut.Datum = DATUM.GM_DATUM_WGS_84;
            ProjOut.Unit = UNIT.GM_PRJ_UNIT_METERS;

            ProjOut.Attr1.mAttr = PROJATTR.ZONE;
            ProjOut.Attr1.mValue = System.Convert.ToDouble(nFuso);
            ProjOut.NumAttrs = 1;
            
            return GlobalMapperDLL.GM_ProjectPoint(aXIn, aYIn, out aXOut, out aYOut, ref ProjIn, ref ProjOut);
        }

        /// <summary>
        /// Works the same way as ConvertWGS84ToUTM, except the target is Gauss-Boaga in zone nFuso
        /// with the output datum set to Rome 1940 instead of WGS84.
        /// </summary>
        public static GlobalMapperDLL.GM_Error_t32 ConvertWGS84ToGaussBoaga(double aXIn, double aYIn, int nFuso, out double aXOut, out double aYOut)
        {
            aXOut = 0;
            aYOut = 0;

            GM_Projection_t ProjIn;
            GM_Projection_t ProjOut;

            // Proiezione in entrata
            ProjIn = new GM_Projection_t();
            ProjIn.ProjSys = PROJSYS.GM_PRJ_GEO;
            ProjIn.Datum = DATUM.GM_DATUM_WGS_84;
            ProjIn.Unit = UNIT.GM_PRJ_UNIT_ARC_DEGREES;

            // Proiezione in uscita
            ProjOut = new GM_Projection_t();
            ProjOut.ProjSys = PROJSYS.GM_PRJ_GAUSS_BOAGA;
            ProjOut.Datum = DATUM.GM_DATUM_ROME_1940;
            ProjOut.Unit = UNIT.GM_PRJ_UNIT_METERS;
            
            ProjOut.Attr1.mAttr = PROJATTR.ZONE;
            ProjOut.Attr1.mValue = System.Convert.ToDouble(nFuso);
            ProjOut.NumAttrs = 1;
            
            return GlobalMapperDLL.GM_ProjectPoint(aXIn, aYIn, out aXOut, out aYOut, ref ProjIn, ref ProjOut);
        }

        /// <summary>
        /// Returns the east and north offsets in metres of a point from an origin, both given in
        /// decimal degrees. Both points are put at height 0 and turned into ECEF, and their
        /// difference is rotated into east-north-up axes at the origin. The up component is
        /// dropped, and a point equal to the origin gives (0, 0).
        /// </summary>
        public static void ConvertWGS84ToCassini(double dLatIn, double dLongIn, double dOrigLat, double dOrigLong, out double dX, out double dY)
        {
            // 1) calcolo le coordinate cartesiane del sistema (Sb)

            double oX = 0;
            double oY = 0;
            double oZ = 0;
            AnpConvertAngle.ConvertWGS84ToCartesiane(AnpConvertAngle.GetRadianti(dOrigLong), AnpConvertAngle.GetRadianti(dOrigLat), 0, out oX, out oY, out oZ);

            // 2) calcolo le coordinate cartesiane del sistema (Sa)
            double pX = 0;
            double pY = 0;
            double pZ = 0;
            AnpConvertAngle.ConvertWGS84ToCartesiane(AnpConvertAngle.GetRadianti(dLongIn), AnpConvertAngle.GetRadianti(dLatIn), 0, out pX, out pY, out pZ);

            // 3) calcolo la posizione del punto rispetto al sistema Sb
            double X = pX - oX;
            double Y = pY - oY;
            double Z = pZ - oZ;

            // 4) determino la matrice di rotazione tra i due sistemi
            AnEuleroTrasf Trasf = new AnEuleroTrasf();
            // Init must run before TrasformPoint, because a fresh AnEuleroTrasf holds zero
            // matrices and would map every vector to 0.
            Trasf.Init(oX, oY, oZ);

            // 5) applico la roazione matrice ai punti ECEF
            Trasf.TrasformPoint(ref X, ref Y, ref Z);

            dX = X;
            dY = Y;
        }
    }
}
