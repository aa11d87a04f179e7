using System;
using System.Globalization;

namespace Melbelix
{
	/// <summary>
	/// Metodi utilizzati per il calcolo del'orientamento del record in base al suo angolo formato DMS
	/// </summary>
	public class AnConvertAngle
	{
		public AnConvertAngle()
		{

		}

        /// <summary>
        /// Longitude and latitude are taken in radians, altitude in metres; the result is
        /// geocentric metres on the WGS84 ellipsoid.
        /// </summary>
        public static void ConvertWGS84ToCartesiane(double dLong, double dLat, double dAlt, out double dX, out double dY, out double dZ)
        {
            //Equatorial Radius  ? , a = 6378.137Km
            double dAxisA = 6378137.0;
            //Derived polar radius, b = 6356.752314Km
            double dAxisB = 6356752.314;
            // Ellipticity  ?(?) = sqrt(1 ? (b/a) E 2)
            double dEllipticity = (Math.Pow(dAxisA, 2.0) - Math.Pow(dAxisB, 2.0)) / Math.Pow(dAxisA, 2.0);
            // Earth radii N F = a / sqrt(1 ? E 2 E sin 2 (lat))
            double h = dAxisA / Math.Sqrt(1 - dEllipticity * Math.Pow(Math.Sin(dLat), 2.0));
            // Latitude longitude to Cartesian conversion X  = (h + alt ) E cos(lat) E cos(long) Y  = (h + alt ) E cos(lat) E sin(long) Z  = [h E (1 ? E 2 ) + alt ] E sin(lat)
            dX = (h + dAlt) * Math.Cos(dLat) * Math.Cos(dLong);
            dY = (h + dAlt) * Math.Cos(dLat) * Math.Sin(dLong);
            dZ = (h * (1 - dEllipticity) + dAlt) * Math.Sin(dLat);
        }

        /// <summary>
        /// Returns latitude and longitude in radians. With X equal to 0 it leaves both ref values
        /// untouched to avoid dividing by zero.
        /// </summary>
        public static void Geo2Car(double dX, double dY, double dZ, ref double dLat, ref double dLong)
        {
            if (dX == 0) return;
        
	        //Equatorial Radius  ? , a = 6378.137Km
	        double dAxisA= 6378137.0;
	        //Derived polar radius, b = 6356.752314Km
	        double dAxisB = 6356752.3142;
	        // Ellipticity  ?(?) = sqrt(1 ? (b/a) E 2)
	        double dEllipticity = (Math.Pow(dAxisA,2.0) - Math.Pow(dAxisB, 2.0) )/Math.Pow(dAxisA,2.0);		
        	
		        double dChiX = Math.Sqrt( Math.Pow(dX , 2.0) + Math.Pow(dY , 2.0));
                // Second eccentricity squared, (a²−b²)/b², used by the closed-form latitude step.
                double dChiXeq = ((Math.Pow(dAxisA, 2.0) - Math.Pow(dAxisB, 2.0)) / Math.Pow(dAxisB, 2.0));
                double dTheta = Math.Atan((dZ * dAxisA) / (dChiX * dAxisB));
                double dChiLat = Math.Atan((dZ + dChiXeq * dAxisB * Math.Pow(Math.Sin(dTheta), 3.0)) / (dChiX - dEllipticity * dAxisA * Math.Pow(Math.Cos(dTheta), 3.0)));
                dLat = dChiLat;
	        // Atan2 of Y and X covers the full −180°..180° range of longitude.
	        double dChiLong = Math.Atan2(dY, dX);		
		        dLong = dChiLong;
        }


        /// <summary>
        /// Converte un valore DMS in Radianti (valori momentaneamente hard code)
        /// </summary>
        /// <param name="csAngle">Stringa in formato DMS</param>
        /// <returns>True se la conversione è riuscita</returns>
        public static bool Car2Geo(string csAngle, ref double dAng)
        {
            string csA = string.Empty;
            string csB = string.Empty;
            string csC = string.Empty;
            string[] csRootData = csAngle.Split(new Char[] { '°' });
            if (csRootData.Length > 1) csA = csRootData[0];
            else return false;
            string[] csFirstData = csRootData[1].Split(new Char[] { '\'' });
            if (csFirstData.Length > 1) csB = csFirstData[0];
            else return false;
            string[] csSecondData = csFirstData[1].Split(new Char[] { '"' });
            if (csSecondData.Length > 0) csC = csSecondData[0];
            else return false;
        
            double dGradi, dPrimi, dSecondi;
            if (!double.TryParse(csA.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out dGradi) || !double.TryParse(csB.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out dPrimi) || !double.TryParse(csC.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out dSecondi)) return false;
            dAng = dSecondi;
            dAng = (dGradi + (dPrimi / 60) + (dAng / 3600));
            dAng = (dAng / 180) * Math.PI;
            return true;
        }
        /// <summary>
        /// Converte un valore in DMS e lo restituisce sotto forma di numerico
        /// </summary>
        /// <param name="dAngle">Stringa in formato DMS</param>
        /// <returns>Numerico</returns>
        public static double DmsToDeg(string csAngle)
        {
            if (csAngle.Length == 0) return 0.0;
            string csA = string.Empty;
            string csB = string.Empty;
            string csC = string.Empty;
            string[] csRootData = csAngle.Split(new Char[] { '°' });
            if (csRootData.Length > 1) csA = csRootData[0];
            else return 0.0;
            string[] csFirstData = csRootData[1].Split(new Char[] { '\'' });
            if (csFirstData.Length > 1) csB = csFirstData[0];
            else return 0.0;
            string[] csSecondData = csFirstData[1].Split(new Char[] { '"' });
            if (csSecondData.Length > 0) csC = csSecondData[0];
            else return 0.0;

            double dG = AnUtil.ConvertToDouble(csA);
            double dP = AnUtil.ConvertToDouble(csB);
            double dS = AnUtil.ConvertToDouble(csC);
            // The sign of the degrees applies to minutes and seconds as well; DegToDms output, where
            // every part carries the minus sign, reads back the same.
            double dVal = Math.Abs(dG) + (Math.Abs(dP) / 60) + (Math.Abs(dS) / 3600);
            return (csA.TrimStart().StartsWith("-") || dP < 0 || dS < 0) ? -dVal : dVal;
        }
        /// <summary>
        /// Converte un valore double in DMS
        /// </summary>
        /// <param name="dAngle">Addol in formato 0.00000</param>
        /// <returns>Addol convertito</returns>
        public static string DegToDms(double dAngle)
        {
            // Splits by truncation toward zero, so for negative angles minutes and seconds also
            // come out negative.
            double csAmountIn = dAngle;
            double csAmountApp = (int)csAmountIn;
            double csAmountAppR = (csAmountIn - csAmountApp) * 60;
            double csAmountAppGR = (int)csAmountAppR;
            double csAmountAppGD = (csAmountAppR - csAmountAppGR) * 60;
            // N0 and N2 use the current culture, so seconds may have a comma decimal and thousands
            // separators can appear. Rounding can print 60.00 seconds.
            string csOut = csAmountApp.ToString("N0") + "\xB0" + csAmountAppGR.ToString("N0") + "'" + csAmountAppGD.ToString("N2") + "\"";
            // A zero angle is returned as an empty string.
            if (csOut == "0°0'0.00\"") csOut = "";
            return csOut;
        }
        /// <summary>
        /// Determina se la stringa è in valori DMS
        /// </summary>
        /// <param name="csAngle">Stringa da analizzare</param>
        /// <returns>True o False</returns>
        public static bool IsDeg(string csAngle)
        {
            if (string.IsNullOrEmpty(csAngle)) return false;
            string csA = string.Empty;
            string csB = string.Empty;
            string csC = string.Empty;
            // Missing parts stay as empty strings, so success depends on how IsNumeric treats
            // empty text.
            string[] csRootData = csAngle.Split(new Char[] { '°' });
            if (csRootData.Length > 0) csA = csRootData[0];
            if (csRootData.Length > 1)
            {
                string[] csFirstData = csRootData[1].Split(new Char[] { '\'' });
                if (csFirstData.Length > 0) csB = csFirstData[0];
                if (csFirstData.Length > 1)
                {
                    string[] csSecondData = csFirstData[1].Split(new Char[] { '"' });
                    if (csSecondData.Length > 0) csC = csSecondData[0];
                }
            }
            //Chek data format
            if (!AnUtil.IsNumeric(csA)) return false;
            if (!AnUtil.IsNumeric(csB)) return false;
            if (!AnUtil.IsNumeric(csC)) return false;
            return true;
        }
        /// <summary>
        /// Converte dai radianti ai gradi
        /// </summary>
        /// <param name="dRad">Radianti</param>
        /// <returns>Gradi</returns>
        public static double GetGradi(double dRad)
        {
            return dRad * (180 / Math.PI);
        }
        /// <summary>
        /// Converte dai gradi ai radianti
        /// </summary>
        /// <param name="dGradi">Gradi</param>
        /// <returns>Radianti</returns>
        public static double GetRadianti(double dGradi)
        {
            return (dGradi * Math.PI) / 180;
        }


        /// <summary>
        /// Inverse of ConvertWGS84ToCartesiane, using the same closed-form latitude.
        /// </summary>
        public static void ConvertCartesianeToWGS84(double dX, double dY, double dZ, out double dLong, out double dLat, out double dAlt)
        {
            //Equatorial Radius  ? , a = 6378.137Km
            double dAxisA = 6378137.0;
	        //Derived polar radius, b = 6356.752314Km
	        double dAxisB = 6356752.314;
	        // Ellipticity  ?(?) = sqrt(1 ? (b/a) E 2)
            double dEllipticity = (Math.Pow(dAxisA, 2.0) - Math.Pow(dAxisB, 2.0)) / Math.Pow(dAxisA, 2.0);		

	        double dChiX = Math.Sqrt ( Math.Pow(dX, 2.0) + Math.Pow(dY, 2.0));
                double dChiXeq = ((Math.Pow(dAxisA, 2.0) - Math.Pow(dAxisB, 2.0)) / Math.Pow(dAxisB, 2.0));
                double dTheta = Math.Atan((dZ * dAxisA) / (dChiX * dAxisB));
                double dChiLat = Math.Atan((dZ + dChiXeq * dAxisB * Math.Pow(Math.Sin(dTheta), 3.0)) / (dChiX - dEllipticity * dAxisA * Math.Pow(Math.Cos(dTheta), 3.0)));
                dLat = dChiLat;
	        double dChiLong = Math.Atan2(dY, dX);		
		        dLong = dChiLong;
		        double dChiN = dAxisA / Math.Sqrt ( 1 - dEllipticity * Math.Pow (Math.Sin(dLat), 2.0));
		        // Height above the ellipsoid from horizontal distance; this becomes unstable near
		        // the poles, where cos(latitude) tends to 0.
		        dAlt = dChiX / Math.Cos(dChiLat) - dChiN;
        }
    }
}
