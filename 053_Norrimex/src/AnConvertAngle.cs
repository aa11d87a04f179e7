/*
 * Static helpers for angles and coordinates with no shared state. They parse sexagesimal strings
 * to degrees or radians, format degrees as D°M'S", convert between degrees and radians, and
 * convert between geocentric X, Y, Z and latitude, longitude and height on the WGS84 ellipsoid.
 * The geocentric to geodetic conversions use a closed-form, one-step formula, and they differ in
 * units and in the small axis they use.
 */
namespace Norrimex
{
	/// <summary>
	/// Classe deputata alla gestione della conversione delle coordinate da Rad a Dms, Grad, Cartesiane ecc...
	/// </summary>
	public class AnConvertAngle
	{
		/// <summary>
		/// Radians times this gives gons, since 2π rad is 400 gon: 1 rad ≈ 63.662 gon.
		/// </summary>
		public const double CONV_RAD_TO_GON = 63.66197724;

		/// <summary>
		/// Converts a DMS string to decimal degrees. "12°30'36\"" gives 12 + 30/60 + 36/3600 =
		/// 12.51. N and E letters are removed first; S and W are removed too and make the angle
		/// negative.
		/// </summary>
		public static double DmsToDeg(string csAngle)
		{
			csAngle = csAngle.Replace("N", "");
			csAngle = csAngle.Replace("E", "");
			bool bNeg = csAngle.Contains("S") || csAngle.Contains("W");
			csAngle = csAngle.Replace("S", "").Replace("W", "");
			
			// An empty char array makes TrimStart and TrimEnd remove white space.
			csAngle = csAngle.TrimStart(new char[0]);
			csAngle = csAngle.TrimEnd(new char[0]);

			// A space-separated form such as "12 30 36" becomes "12°30'36": the first space turns
			// into the degree sign and the second into the minute mark.
			if (!csAngle.Contains("°") && !csAngle.Contains("�") && csAngle.Contains(" "))
			{
				int nPos = csAngle.IndexOfAny(new char[] { ' ' });
				if (nPos > 0)
					csAngle = csAngle.Substring(0, nPos) + "°" + csAngle.Substring(nPos + 1);
				nPos = csAngle.IndexOfAny(new char[] { ' ' });
				if(nPos > 0)
					csAngle = csAngle.Substring(0, nPos) + "'" + csAngle.Substring(nPos + 1);
			}

			string[] atoks = csAngle.Split(new char[] { '°' });
			// Without a degree sign it falls back to the alternate separator or ':'. "12:30:36"
			// gives three tokens, and the seconds come from the third one below, for 12.51.
			if (atoks.Length <= 1)
			{
				if (csAngle.Contains("�"))
					atoks = csAngle.Split(new char[] { '�' });
				else if (csAngle.Contains(":"))
					atoks = csAngle.Split(new char[] { ':' });
			}

			string csdddd = string.Empty;
			csdddd = atoks[0];

			// A bare number has no second token: it is read as degrees only.
			string[] atoks1 = atoks.Length > 1 ? atoks[1].Split(new char[] { '\'' }) : new string[0];
			string csmmmm = string.Empty;
			if (atoks1.Length > 0)
				csmmmm = atoks1[0];

			string csssss = "";
			if (atoks1.Length > 1)
				csssss = atoks1[1].Replace("\"", "");
			else if (atoks.Length == 3)
				csssss = atoks[2].Replace("\"", "");

			// Calcolo il numero di angoli in Gradi
			double dd = AnUtility.ConvertToDouble(csdddd);
			double mm = AnUtility.ConvertToDouble(csmmmm);
			double ss = AnUtility.ConvertToDouble(csssss);
			// The sign of the degrees applies to minutes and seconds as well; DegToDms output, where
			// each part carries the minus sign, reads back the same.
			double dDegrees = System.Math.Abs(dd) + System.Math.Abs(mm) / 60 + System.Math.Abs(ss) / 3600;
			// "-0°30'" gives -0.5: dd is 0, so the sign is taken from the leading "-" of the text
			// rather than from the number.
			if (bNeg || csdddd.TrimStart().StartsWith("-") || mm < 0 || ss < 0)
				dDegrees = -dDegrees;

			return dDegrees;
		}

		/// <summary>
		/// The parts are truncated toward zero: 12.51 gives 12, then 30.6 gives 30, then 36
		/// seconds, so "12°30'36.00"". The number formats follow the current culture.
		/// </summary>
		public static string DegToDms(double dAngle)
		{
			double dAngolo = dAngle;
			double dGradi = (int)dAngolo;
			double dPrimi = ((dAngolo - dGradi) * 60);
			double dPrimi1 = (int)dPrimi;
			double dSecondi = (dPrimi - dPrimi1) * 60;
			string csRes = dGradi.ToString("N0") + "°" + dPrimi1.ToString("N0") + "'" + dSecondi.ToString("N2") + "\"";
			return csRes;
		}

		/// <summary>
		/// Checks that each of the degrees, minutes and seconds parts passes AnUtility.IsNumber. It
		/// tries the alternate separator first, then ':', then the degree sign, and it does not
		/// accept the space-separated form that DmsToDeg takes.
		/// </summary>
		public static bool IsDeg(string csAngle)
		{
			if (string.IsNullOrEmpty(csAngle))
				return false;

			string csdddd = string.Empty;
			string csmmmm = string.Empty;
			string csssss = string.Empty;

			string[] atoks;
			if (csAngle.Contains("�"))
				atoks = csAngle.Split(new char[] { '�' });
			else if (csAngle.Contains(":"))
				atoks = csAngle.Split(new char[] { ':' });
			else
				atoks = csAngle.Split(new char[] { '°' });
		
			if (atoks.Length > 0)
				csdddd = atoks[0];

			if (atoks.Length > 1)
			{
				string[] atoks1 = atoks[1].Split(new char[] { '\'' });
				if (atoks1.Length > 0)
					csmmmm = atoks1[0];

				if (atoks1.Length > 1)
				{
					string[] atoks2 = atoks1[1].Split(new char[] { '"' });
					if (atoks2.Length > 0)
						csssss = atoks2[0];
				}
				else if (atoks.Length == 3)
					csssss = atoks[2];
			}

			if (!AnUtility.IsNumber(csdddd))
				return false;

			if (!AnUtility.IsNumber(csmmmm))
				return false;

			// Only N and E are stripped here, from the seconds part.
			csssss = csssss.Replace("N", "").Replace("E", "");
			if (!AnUtility.IsNumber(csssss))
				return false;

			return true;
		}

		public static double GetGradi(double dRad)
		{
			return dRad * 180 / System.Math.PI;
		}

		public static double GetRadianti(double dGradi)
		{
			return dGradi * System.Math.PI / 180;
		}

		/// <summary>
		/// Converts geocentric X, Y, Z on the WGS84 ellipsoid to latitude, longitude and height,
		/// with angles in radians. dE is the first eccentricity squared and dP the second.
		/// Longitude comes from Atan2(Y, X), so it covers the full circle.
		/// </summary>
		public static void ConvertCartesianeToWGS84(double dX, double dY, double dZ,
			out double dLong, out double dLat, out double dAlt)
		{
			double dRg = 6378137;
			double dRs = 6356752.31400;
			double dE = (System.Math.Pow(dRg, 2) - System.Math.Pow(dRs, 2)) / System.Math.Pow(dRg, 2);
			double dLam = System.Math.Sqrt((System.Math.Pow(dX, 2)) + (System.Math.Pow(dY, 2)));
			double dP = (System.Math.Pow(dRg, 2) - System.Math.Pow(dRs, 2)) / System.Math.Pow(dRs, 2);
			// A first angle from Z and the horizontal distance, scaled by the axis ratio, is
			// corrected once to give the latitude. Height is the horizontal distance over
			// cos(latitude) minus the prime vertical radius.
			double dTheta1 = System.Math.Atan((dZ * dRg) / (dLam * dRs));
			double dTheta = System.Math.Atan((dZ + dP * dRs * (System.Math.Pow(System.Math.Sin(dTheta1), 3))) /
				(dLam - dE * dRg * (System.Math.Pow(System.Math.Cos(dTheta1), 3))));
			dLat = dTheta;
			double dLong1 = System.Math.Atan2(dY, dX);
			dLong = dLong1;

			double dN = dRg / (System.Math.Sqrt(1 - dE * (System.Math.Pow(System.Math.Sin(dLat), 2))));
			dAlt = (dLam / (System.Math.Cos(dTheta))) - dN;
		}

		/// <summary>
		/// Same kind of conversion, but it uses a slightly different small axis, an extra factor in
		/// the first angle and the height formula Rxy·cos φ + Z·sin φ − a²/N. It returns latitude
		/// and longitude in degrees, not radians.
		/// </summary>
		public static void ConvertCartesianeToWGS84Browing(double dX, double dY, double dZ,
			out double dLong, out double dLat, out double dAlt)
		{
			double dRg = 6378137;
			double dRs = 6356752.31420;
			double dE2 = (dRg * dRg - dRs * dRs) / (dRg * dRg);
			dLong = System.Math.Atan2(dY, dX);
			double dEp2 = dE2 * System.Math.Pow((dRg / dRs),2);
			double dRxy = System.Math.Sqrt(dX * dX + dY * dY);
			double dRxyz = System.Math.Sqrt(dRxy * dRxy + dZ * dZ);
			double dTheta3 = System.Math.Atan((dRs * dZ) * (1 + dEp2 * (dRs / dRxyz)) / (dRg * dRxy));
			double dLat1 = System.Math.Atan((dZ + dEp2 * dRs * System.Math.Pow(System.Math.Sin(dTheta3), 3)) /
				(dRxy - dE2 * dRg * System.Math.Pow(System.Math.Cos(dTheta3), 3)));
			dLat = dLat1;
			double dRe = dRg / (System.Math.Sqrt(1 - dE2 * (System.Math.Pow(System.Math.Sin(dLat), 2))));
			dAlt = dRxy * System.Math.Cos(dLat) + dZ * System.Math.Sin(dLat) - dRg * dRg / dRe;
			dLat = GetGradi(dLat);
			dLong = GetGradi(dLong);
		}

		/// <summary>
		/// Inverse conversion with angles in radians. Latitude 0, longitude 0 and height 0 give X =
		/// 6378137, Y = 0, Z = 0.
		/// </summary>
		public static void ConvertWGS84ToCartesiane(double dLong, double dLat, double dAlt,
			out double dX, out double dY, out double dZ)
		{
			double dRg = 6378137;
			double dRs = 6356752.31400;
			double dE = (System.Math.Pow(dRg, 2) - System.Math.Pow(dRs, 2)) / System.Math.Pow(dRg, 2);

			double dN = dRg / (System.Math.Sqrt(1 - dE * (System.Math.Pow((System.Math.Sin(dLat)), 2))));

			dX = (dN + dAlt) * System.Math.Cos(dLat) * (System.Math.Cos(dLong));
			dY = (dN + dAlt) * System.Math.Cos(dLat) * (System.Math.Sin(dLong));
			dZ = ((dN * (1 - dE)) + dAlt) * System.Math.Sin(dLat);
		}

		/// <summary>
		/// Writes latitude and longitude in radians from geocentric X, Y, Z with the same one-step
		/// formula. When dX is 0 it returns at once and leaves both ref values unchanged.
		/// </summary>
		public static void Geo2Car(double dX, double dY, double dZ,
			ref double dLat, ref double dLong)
		{
			if (dX == 0)
				return;

			double dRg = 6378137;
			double dRs = 6356752.31420;
			double dE2 = (dRg * dRg - dRs * dRs) / (dRg * dRg);
			double dLam = System.Math.Sqrt(dX * dX + dY * dY);
			double dEp2 = (dRg * dRg - dRs * dRs) / (dRs * dRs);
			double dTheta = System.Math.Atan((dZ * dRg) / (dLam * dRs));
			double dLat1 = System.Math.Atan((dZ + dEp2 * dRs * System.Math.Pow(System.Math.Sin(dTheta), 3)) /
				(dLam - dE2 * dRg * System.Math.Pow(System.Math.Cos(dTheta), 3)));
			dLat = dLat1;
			double dLong1 = System.Math.Atan2(dY, dX);
			dLong = dLong1;

			double dN = dRg / (System.Math.Sqrt(1 - dE2 * (System.Math.Pow(System.Math.Sin(dLat), 2))));
			double dAlt = dLam / System.Math.Cos(dTheta) - dN;
		}

		// Assume input in sessagesiamal
		public static bool Car2Geo(string csAngle, ref double dAng)
		{
			string[] atoks = csAngle.Split(new char[] { '°' });
			string csdddd = string.Empty;
			if (atoks.Length > 1)
				csdddd = atoks[0];
			else
				return false;

			string[] atoks1 = atoks[1].Split(new char[] { '\'' });
			string csmmmm = string.Empty;
			if (atoks1.Length > 1)
				csmmmm = atoks1[0];
			else
				return false;

			// "12°30'" leaves an empty seconds token; TryParse rejects it, so the result is false.
			string[] atoks2 = atoks1[1].Split(new char[] { '"' });
			string csssss = string.Empty;
			if (atoks2.Length > 0)
				csssss = atoks2[0];
			else
				return false;

			// Calcolo il numero di angoli in Radianti
			double dd, mm, ss;
			// Commas become points and parsing uses the invariant culture, so "36,5" and "36.5"
			// both read as 36.5.
			if (!double.TryParse(csdddd.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dd) ||
				!double.TryParse(csmmmm.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out mm) ||
				!double.TryParse(csssss.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out ss))
				return false;
			dAng = dd + (mm / 60) + (ss / 3600);
			dAng = (dAng / 180) * System.Math.PI;

			return true;
		}

		public static double Sess2Deg(double dAngle)
		{
			// The input is in d.mmss form. 45.2930 gives 45 degrees, 29 minutes and 0.30/0.6 = 0.5
			// minute from the seconds, so 45 + 29.5/60 ≈ 45.4917.
			int nDeg = (int)dAngle;
			int nPrim = (int)dAngle;
			// The fraction is taken in decimal, so the integer minutes keep their value (45.29 gives 29).
			double dSess = (double)(((decimal)dAngle - nPrim) * 100);
			int nSec = (int)dSess;
			double dTriSec = (dSess - nSec) / (0.6);
			double dSec = (nSec + dTriSec) / 60;
			dAngle = nDeg + dSec;

			return dAngle;
		}
	}
}
