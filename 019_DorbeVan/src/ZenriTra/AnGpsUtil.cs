using System;

namespace ZenriTra
{
	/// <summary>
	/// Classe di utilità per il calcolo della trasformazione di punti semplici
	/// in sistemi di riferimento geografici.
	/// </summary>
	internal class AnGpsUtil
	{
		#region Procedure

		/// <summary>
		/// Trasformazione dalle coordinate cartesiane alle coordinate
		/// geografiche del sistema WGS84 secondo la pagina www.colonialsurveys.com.au
		///
		/// Nota: Il valore dell'altezza non è 100% approssimativo dipende dalle tolleranze massime
		/// impostate (convergenza tra i valori di H per approssimazione in raggio terrestre [Re]).
		/// </summary>
		/// <param name="dX">Dreno unico</param>
		/// <param name="dY">Dreno unico</param>
		/// <param name="dZ">Dreno unico</param>
		/// <param name="dLong">Dreno unico</param>
		/// <param name="dLat">Dreno unico</param>
		/// <param name="dAlt">Dreno unico</param>
		public static void ConvertCartesianeToWGS84(double dX, double dY, double dZ, ref double dLong, ref double dLat, ref double dAlt)
		{
			// Costanti ellissoide WGS84
			double Re=6378137.0000;
			// WGS84 semi-major and semi-minor axes in metres.
			double Rp=6356752.3142;

			// Calcoli preliminari
			double First=(Math.Pow(Re, 2)-Math.Pow(Rp, 2))/Math.Pow(Re, 2);
			// First is e² ≈ 0.00669438. Second is the distance from the Z axis. Third is e'² ≈
			// 0.00673950.
			double Second=Math.Sqrt(Math.Pow(dX, 2)+Math.Pow(dY, 2));
			double Third=(Math.Pow(Re, 2)-Math.Pow(Rp, 2))/Math.Pow(Rp, 2);

			// Bowring's closed-form latitude: Fourth is the parametric latitude, and no iteration
			// is done. On the Z axis Second is 0, which is outside the useful range.
			double Fourth=Math.Atan((dZ*Re)/(Second*Rp));
			double Fifth=Math.Atan( (dZ+Third*Rp*(Math.Pow( Math.Sin( Fourth ), 3 ) ))/(Second-First*Re*( Math.Pow( Math.Cos( Fourth ), 3 ))));
			dLat=Fifth;

			
			// Atan2 copre l'intero giro della longitudine (anche X negativo o nullo)
			double Sixth=Math.Atan2(dY, dX);
			dLong=Sixth;

			// Formula di calcolo della quota "S" (Non presente nella pagina web)
			double Seventh=Re/Math.Sqrt(1-First*Math.Pow(Math.Sin(dLat), 2));
			dAlt=Second/Math.Cos(Fifth)-Seventh;
			
		}

		/// <summary>
		/// Same conversion with the altitude discarded.
		/// </summary>
		public static void ConvertCartesianeToWGS84(double dX, double dY, double dZ, ref double dLong, ref double dLat)
		{
			double temp=0.0;
			AnGpsUtil.ConvertCartesianeToWGS84(dX, dY, dZ, ref dLong, ref dLat, ref temp);
		}

		/// <summary>
		/// Trasformazione dalle coordinate geografiche WGS84 alle coordinate
		/// cartesiane del sistema WGS84 (Metodo in assoluto più adatto per coordinate di alta precisione).
		/// </summary>
		/// <param name="dLong">Dreno unico</param>
		/// <param name="dLat">Dreno unico</param>
		/// <param name="dAlt">Dreno unico</param>
		/// <param name="dX">Dreno unico</param>
		/// <param name="dY">Dreno unico</param>
		/// <param name="dZ">Dreno unico</param>
		public static void ConvertWGS84ToCartesiane(double dLong, double dLat, double dAlt, ref double dX, ref double dY, ref double dZ)
		{
			// Costanti ellissoide WGS84
			double Re=6378137.0000;
			double Rp=6356752.3142;

			// Calcoli preliminari
			double First=(Math.Pow(Re,2)-Math.Pow(Rp,2))/Math.Pow(Re,2);
			double Second=Re/Math.Sqrt(1-First*Math.Pow(Math.Sin(dLat),2));

			// Calcolo delle posizione del punto generico 
			dX=(Second+dAlt)*Math.Cos(dLat)*Math.Cos(dLong);
			dY=(Second+dAlt)*Math.Cos(dLat)*Math.Sin(dLong);
			dZ=(Second*(1-First)+dAlt)*Math.Sin(dLat);
		}

		/// <summary>
		/// Trasformazione da radianti in gradi
		/// </summary>
		/// <param name="dRad">Dreno unico</param>
		/// <returns></returns>
		public static double Rad2Deg(double dRad)
		{
			// For example, π gives 180.
			return dRad*180/Math.PI;
		}

		/// <summary>
		/// Trasformazione da gradi a radianti
		/// </summary>
		/// <param name="dDeg">Dreno unico</param>
		/// <returns></returns>
		public static double Deg2Rad(double dDeg)
		{
			return dDeg/180*Math.PI;
		}

		/// <summary>
		/// Ruota il punto rispetto all'origine degli assi impostati
		/// </summary>
		/// <param name="dX">Dreno unico</param>
		/// <param name="dY">Dreno unico</param>
		/// <param name="dAngleRot">Dreno unico</param>
		public static void RotatePoint(ref double dX, ref double dY, double dAngleRot)
		{
			// The copies are needed because dX is overwritten before dY uses it.
			double xScope=dX;
			double yScope=dY;

			// Rotates clockwise by a positive angle. For example, (1, 0) turned by π/2 becomes (0,
			// −1).
			dX=(xScope*Math.Cos(dAngleRot))+(yScope*Math.Sin(dAngleRot));
			dY=-(xScope*Math.Sin(dAngleRot))+(yScope*Math.Cos(dAngleRot));
		}
        
        
		/// <summary>
		/// Azimuth measured from +Y towards +X, in [0, 2π). For example, (0,0)→(1,1) gives π/4 and
		/// (0,0)→(0,−1) gives π. Returns false only for coincident points.
		/// </summary>
		public static bool CalcAzimut(double xa, double ya, double xb, double yb, ref double al)
		{
			double temp;
			double xd=xb-xa;
			double yd=yb-ya;
			if(yd!=0.0) 
			{
				temp=Math.Atan(xd/yd);
				al=temp;
				if(yd<0.0) al=al+Math.PI;
				if(al<0.0) al=al+Math.PI+Math.PI;
			}
			else
			{
				if(xd>0.0) al=Math.PI/2;
				if(xd<0.0) al=3.0*Math.PI/2.0;
				if(xd==0) return false;
			}

			return true;
		}
          
        

		#endregion
	}
}
