using System;
using System.Linq;

namespace ZenriTra
{
/// <summary>
/// Static helpers for angle text and WGS84 conversions. Angles in and out are radians unless a
/// method converts with GetGradi or GetRadianti; DmsToDeg, DegToDms and Sess2Deg work in degrees.
/// </summary>
public class AnConvertAngle
{
    public const double CONV_RAD_TO_GON = 63.66197724;

    /// <summary>
    /// Controlla se una stringa è numerica
    /// </summary>
    /// <param name="csExpression">Stringa da controllare</param>
    /// <returns>true se è numerica</returns>
    public static bool IsNumeric(string csExpression)
    {
        // Commas become dots and en-US parsing is used, so "12,5" and "12.5" both pass whatever
        // the machine culture is. NumberStyles.Any also admits thousands separators and currency
        // symbols. Null input throws on Replace.
        System.Globalization.NumberFormatInfo sSettings = new System.Globalization.CultureInfo("en-US").NumberFormat;
        csExpression = csExpression.Replace(',', '.');
        double dDb;
        return double.TryParse(Convert.ToString(csExpression), System.Globalization.NumberStyles.Any, sSettings, out dDb);
    }
    /// <summary>
    /// Converte una stringa in double
    /// </summary>
    /// <param name="csExpression">Stringa da convertire</param>
    /// <returns>double</returns>
    public static double ConvertToDouble(string csExpression)
    {
        System.Globalization.NumberFormatInfo sSettings = new System.Globalization.CultureInfo("en-US").NumberFormat;
        csExpression = csExpression.Replace(',', '.');
        double dDb;
        // The TryParse result is ignored: text that does not parse, including an empty string,
        // returns 0, so a missing minutes or seconds part adds nothing.
        double.TryParse(Convert.ToString(csExpression), System.Globalization.NumberStyles.Any, sSettings, out dDb);
        return dDb;
    }
    /// <summary>
    /// Converte un angolo sessagesimale in gradi
    /// </summary>
    /// <param name="csAngle">angolo sessaggesimale (dd,dddd)</param>
    /// <returns>angolo in gradi</returns>
    public static double DmsToDeg(string csAngle)
    {
        //controllo se è inserita la lat lon    
        csAngle = csAngle.Replace("N", "");
        // N and E are stripped; S or W are stripped as well and make the angle negative.
        csAngle = csAngle.Replace("E", "");
        bool bNeg = csAngle.Contains('S') || csAngle.Contains('W');
        csAngle = csAngle.Replace("S", "").Replace("W", "");

        csAngle = csAngle.TrimStart();
        csAngle = csAngle.TrimEnd();
        //controllo se nel formato non ci sono caratteri ° e '
        if (!csAngle.Contains('°') && !csAngle.Contains('�') && (csAngle.Contains(' ')))
        {
            //inserisco il carattere dei deg
            int findChar = csAngle.IndexOfAny(new char[] { ' ' });
            // Plain space-separated input becomes d°m'...: "12 30 15" gives "12°30'15", so the
            // following split finds degrees, minutes and seconds. Only the first two spaces are
            // replaced.
            if (findChar > 0)
            {
                csAngle = csAngle.Substring(0, findChar) + "°" + csAngle.Substring(findChar + 1);
            }
            //inserisco il carattere dei min
            findChar = csAngle.IndexOfAny(new char[] { ' ' });
            if (findChar > 0)
            {
                csAngle = csAngle.Substring(0, findChar) + "'" + csAngle.Substring(findChar + 1);
            }
        }
        string[] csDeg = csAngle.Split('°');
        if (csDeg.Length <= 1)
        {
            if(csAngle.Contains('�'))
            {
                csDeg = csAngle.Split('�');
            }
            else if(csAngle.Contains(':'))
            {
                        csDeg = csAngle.Split(':');
            }
        }
        string csD = string.Empty;
        //leggo deg
        csD = csDeg[0];

        //leggo min
        string[] csMin = csDeg.Length > 1 ? csDeg[1].Split('\'') : new string[0];
        string csM = string.Empty;
        if (csMin.Length >= 1) 
        {
            csM = csMin[0];
        }
        string csS = "";
        if (csMin.Length > 1)
        {
            csS = csMin[1].Replace("\"", "");
        }
        else if (csDeg.Length == 3)
        {
            csS = csDeg[2].Replace("\"", "");
        }
        double dD = ConvertToDouble(csD);
        double dM = ConvertToDouble(csM);
        double dS = ConvertToDouble(csS);
        // Example: 12°30'15" gives 12 + 30/60 + 15/3600 = 12.504166...; the sign of the degrees
        // applies to minutes and seconds as well; DegToDms output, where every part carries the
        // minus sign, reads back the same.
        double dVal = Math.Abs(dD) + Math.Abs(dM) / 60 + Math.Abs(dS) / 3600;
        if (bNeg || csD.TrimStart().StartsWith("-") || dM < 0 || dS < 0)
        {
            dVal = -dVal;
        }
        return dVal;
    }
    /// <summary>
    /// Converte un angolo in sessadecimale
    /// </summary>
    /// <param name="dAngle">angolo in gradi</param>
    /// <returns>angolo sessadecimale (dd,dddd)</returns>
    public static string DegToDms(double dAngle)
    {
        double dLoc = dAngle;
        // The casts truncate toward zero, so a negative angle yields negative minutes and seconds
        // as well: -12.5 gives -12°-30'0.00".
        double dDeg = (int)dLoc;
        double dMin1 = (dLoc - dDeg) * 60;
        double dMin = (int)dMin1;
        double dSec = (dMin1 - dMin) * 60;
        // N0 and N2 format with the current culture, so the decimal separator and grouping vary by
        // machine. Seconds rounded to 60.00 are not carried into the minutes.
        return Convert.ToString(dDeg.ToString("N0") + "°" + dMin.ToString("N0") + "'" + dSec.ToString("N2") + "\"");
    }

    /// <summary>
    /// True when degrees, minutes and seconds all parse as numbers. Missing minutes or seconds
    /// count as empty strings and are judged by IsNumeric; N and E are removed only from the
    /// seconds.
    /// </summary>
    public static bool IsDeg(string csAngle)
    {
        if (string.IsNullOrEmpty(csAngle)) return false;
        string csDeg = string.Empty;
        string csMin = string.Empty;
        string csSec = string.Empty;
        string[] tDMS;
        if (csAngle.Contains('�'))
        {
            tDMS = csAngle.Split('�');
        }
        else if (csAngle.Contains(':'))
        {
            tDMS = csAngle.Split(':');
        }
        else
        {
            tDMS = csAngle.Split('°');
        }
        if (tDMS.Length != 0)
        {
            csDeg = tDMS[0];
        }
        if (tDMS.Length > 1)
        {
            string[] sapp = tDMS[1].Split('\'');
            if (sapp.Length != 0)
            {
                csMin = sapp[0];
            }
            if (sapp.Length > 1)
            {
                string[] sapp2 = sapp[1].Split(('"'));
                if (sapp2.Length != 0)
                {
                    csSec = sapp2[0];
                }
            }
            else if (tDMS.Length == 3)
            {
                csSec = tDMS[2];
            }
        }
        if (!IsNumeric(csDeg))
            return false;
        if (!IsNumeric(csMin))
            return false;
        csSec = csSec.Replace("N", "").Replace("E", "");
        if (!IsNumeric(csSec))
            return false;

        return true;
    }

    /// <summary>
    /// Conversione da radianti a grandi
    /// </summary>
    /// <param name="dRad">angolo in radianti</param>
    /// <returns>angolo in gradi</returns>
    public static double GetGradi(double dRad)
    {
        return dRad * 180 / Math.PI;
    }
    /// <summary>
    /// Conversione da gradi a radianti 
    /// </summary>
    /// <param name="dGradi">angolo in gradi</param>
    /// <returns>angolo in radianti</returns>
    public static double GetRadianti(double dGradi)
    {
        return dGradi * Math.PI / 180;
    }

    /// <summary>
    /// Conversione da cartesiane a geocentriche WGS84
    /// </summary>
    /// <param name="dX">cartesiana</param>
    /// <param name="dY">cartesiana</param>
    /// <param name="dZ">cartesiana</param>
    /// <param name="dLong">longitudine</param>
    /// <param name="dLat">latitudine</param>
    /// <param name="dAlt">altezza</param>
    public static void ConvertCartesianeToWGS84(
    double dX, double dY, double dZ,
    out double dLong, out double dLat, out double dAlt)
    {
        const double WGS84_a = 6378137.000;
        const double WGS84_b = 6356752.31414;
        // First eccentricity squared, (a²-b²)/a², about 0.00669 for these axes.
        double csi_quad_e = (Math.Pow(WGS84_a, 2) - Math.Pow(WGS84_b, 2)) / (Math.Pow(WGS84_a, 2));
        double P = Math.Sqrt(Math.Pow(dX, 2) + Math.Pow(dY, 2));

        double dAlt2, dLat0;

        // Second eccentricity squared, (a²-b²)/b², used in the closed-form latitude below.
        double csi_2_quad_e = (Math.Pow(WGS84_a, 2) - Math.Pow(WGS84_b, 2)) / (Math.Pow(WGS84_b, 2));
        // Parametric latitude used as the starting angle for a single-step latitude estimate; it
        // divides by P, so a point on the polar axis gives an infinite ratio.
        dAlt2 = Math.Atan((dZ * WGS84_a) / (P * WGS84_b));
        dLat0 = Math.Atan((dZ + (csi_2_quad_e * WGS84_b * Math.Pow(Math.Sin(dAlt2), 3))) / (P - csi_quad_e * WGS84_a * Math.Pow(Math.Cos(dAlt2), 3)));
        dLat = dLat0;
        double rad;
        // Atan2 keeps the full -180°..180° range. The result stays in radians.
        rad = Math.Atan2(dY, dX);
        dLong = rad;

        double N = (WGS84_a / Math.Sqrt(1.0 - csi_quad_e * Math.Pow(Math.Sin(dLat), 2)));
        // Height as P/cos(lat) - N, which loses precision near the poles where cos(lat) tends to
        // 0.
        dAlt = (P / Math.Cos(dLat0) - N);
    }
    /// <summary>
    /// Conversione WGS84 cartesiane a geocentriche con algoritmo di Browing
    /// </summary>
    /// <param name="dX"></param>
    /// <param name="dY"></param>
    /// <param name="dZ"></param>
    /// <param name="dLong"></param>
    /// <param name="dLat"></param>
    /// <param name="dAlt"></param>
    public static void ConvertCartesianeToWGS84Browing(double dX, double dY, double dZ, out double dLong, out double dLat, out double dAlt)
    {
        const double WGS84_a = 6378137.000;
        // This semi-minor axis differs from the other methods in the last digits, so results can
        // differ slightly between the two conversions.
        const double WGS84_b = 6356752.3142;

        double ex2 = (WGS84_a * WGS84_a - WGS84_b * WGS84_b) / (WGS84_a * WGS84_a);
        // Atan2 keeps the full -180°..180° range, unlike Atan(dY/dX) above.
        dLong = Math.Atan2(dY, dX);

        double dep = ex2 * Math.Pow((WGS84_a / WGS84_b), 2.0);
        double dLocP = Math.Sqrt(dX * dX + dY * dY);
        double dLocR = Math.Sqrt(dLocP * dLocP + dZ * dZ);

        double dLocTheta = Math.Atan(WGS84_b * dZ * (1.0 + dep * WGS84_b / dLocR) / (WGS84_a * dLocP));
        dLat = Math.Atan((dZ + dep * WGS84_b * Math.Pow(Math.Sin(dLocTheta), 3.0)) / (dLocP - ex2 * WGS84_a * Math.Pow(Math.Cos(dLocTheta), 3.0)));
        double dLocN = WGS84_a / Math.Sqrt(1.0 - ex2 * Math.Pow(Math.Sin(dLat), 2.0));
        // Height from P·cos(lat) + Z·sin(lat) - a²/N, which stays well-defined at the poles.
        // Unlike ConvertCartesianeToWGS84, latitude and longitude are returned in degrees.
        dAlt = ((dLocP * Math.Cos(dLat)) + (dZ * Math.Sin(dLat)) - (WGS84_a * WGS84_a / dLocN));
        dLat = GetGradi(dLat);
        dLong = GetGradi(dLong);
    }
    /// <summary>
    /// Conversione da coordinate geocentriche a cartesiane WGS84
    /// </summary>
    /// <param name="dLong">longitudine</param>
    /// <param name="dLat">latitudine</param>
    /// <param name="dAlt">altezza</param>
    /// <param name="dX">cartesiana</param>
    /// <param name="dY">cartesiana</param>
    /// <param name="dZ">cartesiana</param>
    public static void ConvertWGS84ToCartesiane(double dLong, double dLat, double dAlt, out double dX, out double dY, out double dZ)
    {
        const double WGS84_a = 6378137.000;
        const double WGS84_b = 6356752.31414;
        double csi_quad_e = (Math.Pow(WGS84_a, 2) - Math.Pow(WGS84_b, 2)) / (Math.Pow(WGS84_a, 2));

        // Inputs are in radians: N is the prime-vertical radius, a at the equator and a/√(1-e²) at
        // the poles.
        double N = (WGS84_a / Math.Sqrt(1 - csi_quad_e * Math.Pow(Math.Sin(dLat), 2)));
        dX = (N + dAlt) * Math.Cos(dLat) * Math.Cos(dLong);
        dY = (N + dAlt) * Math.Cos(dLat) * Math.Sin(dLong);
        dZ = ((N * (1 - csi_quad_e) + dAlt) * Math.Sin(dLat));
    }

    public static void Geo2Car(double dX, double dY, double dZ, ref double dLat, ref double dLong)
    {
        // Returns before computing when dX is 0, which leaves dLat and dLong at the values passed
        // in.
        if (dX == 0) return;
        const double WGS84_a = 6378137.000;
        const double WGS84_b = 6356752.3142;
        double csi_quad_e = (Math.Pow(WGS84_a, 2) - Math.Pow(WGS84_b, 2)) / (Math.Pow(WGS84_a, 2));
        double P = Math.Sqrt(Math.Pow(dX, 2) + Math.Pow(dY, 2));

        double dAlt2, dLat0;

        double csi_2_quad_e = (Math.Pow(WGS84_a, 2) - Math.Pow(WGS84_b, 2)) / (Math.Pow(WGS84_b, 2));
        dAlt2 = Math.Atan((dZ * WGS84_a) / (P * WGS84_b));
        dLat0 = Math.Atan((dZ + (csi_2_quad_e * WGS84_b * Math.Pow(Math.Sin(dAlt2), 3))) / (P - csi_quad_e * WGS84_a * Math.Pow(Math.Cos(dAlt2), 3)));
        dLat = dLat0;
        double rad;
        rad = Math.Atan2(dY, dX);
        dLong = rad;

        double N = (WGS84_a / Math.Sqrt(1.0 - csi_quad_e * Math.Pow(Math.Sin(dLat), 2)));
        // The height is computed but not returned.
        double dAlt = (P / Math.Cos(dLat0) - N);

    }

    /// <summary>
    /// Conversione da angolo sessagesimale (ddd°mm'ss") a radianti
    /// </summary>
    /// <param name="csAngle">Angolo sessadecimale</param>
    /// <param name="dAng">Angolo in radianti</param>
    /// <returns></returns>
    public static bool Car2Geo(string csAngle, ref double dAng)
    {
        string[] Angle = csAngle.Split('°');
        string csDeg = string.Empty;
        if (Angle.Length > 1)
        {
            csDeg = Angle[0];
        }
        else
        {
            return false;
        }

        string[] sDD = Angle[1].Split('\'');
        string csMin = string.Empty;
        if (sDD.Length > 1)
        {
            csMin = sDD[0];
        }
        else
        {
            return false;
        }

        string[] csDDD = sDD[1].Split('\"');
        string csSec = string.Empty;
        if (csDDD.Length > 0)
        {
            csSec = csDDD[0];
        }
        else return false;

        if (!IsNumeric(csDeg) || !IsNumeric(csMin) || !IsNumeric(csSec))
        {
            return false;
        }
        double dDeg = ConvertToDouble(csDeg);
        double dMin = ConvertToDouble(csMin);
        dAng = ConvertToDouble(csSec);

        dAng = dDeg + dMin / 60 + dAng / 3600;

        // Example: 45°0'0" gives 45 degrees, then 45/180·π = 0.7854 rad.
        dAng = dAng / 180 * Math.PI; //angolo in radianti


        return true;
    }

    /// <summary>
    /// Conversione da gradi sessadecimali a gradi
    /// </summary>
    /// <param name="dAngle">angolo sessadecimale</param>
    /// <returns>angolo in gradi</returns>
    public static double Sess2Deg(double dAngle)
    {
        // Reads dd.mmss: 12.3015 gives minutes 30 and seconds 15, so 12 + (30 + 0.25)/60 =
        // 12.50416...; the fraction is taken in decimal so the integer minutes keep their value.
        int deg = (int)dAngle;

        int tMin = (int)dAngle;
        double dApp = (double)(((decimal)dAngle - tMin) * 100);
        int dSec = (int)dApp;
        double dMin1 = ((double)(dApp - dSec)) / 0.60;
        double dMin = dSec + dMin1;
        dMin = dMin / 60;
        dAngle = deg + dMin;

        return dAngle;
    }
}
}
