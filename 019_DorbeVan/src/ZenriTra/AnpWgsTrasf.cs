using System;

namespace ZenriTra
{
	/// <summary>
	/// Classe per la trasformazione dei punti da WGS84 a sistema locale.
	/// </summary>
	public class AnpWgsTrasf
	{
		#region parametri di base 

		// scala derivata tra WGS_84 e sistema locale
		private double m_dScale;

		// angolo di rotazione derivata tra WGS_84 e sistema locale
		private double m_dAngleRot;

		// coordinata asse x dello stazionamento nel sistema WGS_84 in metri
		private double m_dStazX;

		// coordinata asse y dello stazionamento nel sistema WGS_84 in metri
		private double m_dStazY;

		// coordinata asse z dello stazionamento nel sistema WGS_84 in metri
		private double m_dStazZ;

		// coordinate locali del primo punto, origine del sistema locale
		private double m_DiffX, m_DiffY;

		// trasformatore eulero base
		private AnEuleroTrasf m_cEuBaseTrasf=new AnEuleroTrasf();

		#endregion

		#region procedure

		// Scala tra sistema locale e WGS_84
		// Dopo la creazione si possono effettuare le mappature in coordinate x-y-z
		// Posizione dell'osservatore sullo spazio locale in WGS-84 x-y-z


		/// <summary>
		///	Procedura di Creazione trasformazione da coordinate locali a WGS84, passando le coordinate
		/// x-y-z del sistema locale relative ad una posizione in WGS84 (posizione dell'osservatore)
		/// </summary>
		/// <param name="csWGSPoint1Lat">Stringa. Latitudine del primo punto in formato WGS84</param>
		/// <param name="csWGSPoint1Long">Stringa. Longitudine del primo punto in formato WGS84</param>
		/// <param name="csWGSPoint2Lat">Stringa. Latitudine del secondo punto in formato WGS84</param>
		/// <param name="csWGSPoint2Long">Stringa. Longitudine del secondo punto in formato WGS84</param>
		/// <param name="pt1x">Dreno unico. Longitudine del primo punto del sistema locale</param>
		/// <param name="pt1y">Dreno unico. Latitudine del primo punto del sistema locale</param>
		/// <param name="pt2x">Dreno unico. Longitudine del secondo punto del sistema locale</param>
		/// <param name="pt2y">Dreno unico. Latitudine del secondo punto del sistema locale</param>
		/// <returns>0 = OK, 1 = Impossibile calcolare la scala tra i sistemi, 2 = Impossibile calcolare l'angolo di rotazione tra i sistemi</returns>
		public int Create(string csWGSPoint1Lat, string csWGSPoint1Long, string csWGSPoint2Lat, string csWGSPoint2Long, double pt1x, double pt1y, double pt2x, double pt2y, double dH1, double dH2)
		{
			// Strings are converted by Car2Geo into the values the double overload takes.
			double dLat1 = 0, dLat2 = 0, dLong1 = 0, dLong2 = 0;
			AnpConvertAngle.Car2Geo(csWGSPoint1Lat, ref dLat1);
			AnpConvertAngle.Car2Geo(csWGSPoint1Long, ref dLong1);
			AnpConvertAngle.Car2Geo(csWGSPoint2Lat, ref dLat2);
			AnpConvertAngle.Car2Geo(csWGSPoint2Long, ref dLong2); 
			return Create(dLat1, dLong1, dLat2, dLong2, pt1x, pt1y, pt2x, pt2y, dH1, dH2);
		}

		/// <summary>
		/// Procedura di Creazione trasformazione da coordinate locali a WGS84, passando le coordinate
		/// x-y-z del sistema locale relative ad una posizione in WGS84 (posizione dell'osservatore)
		/// </summary>
		/// <param name="dLat1">Latitudine del primo punto in formato WGS84 (Espressa in radianti)</param>
		/// <param name="dLong1">Longitudine del primo punto in formato WGS84 (Espressa in radianti)</param>
		/// <param name="dLat2">Latitudine del secondo punto in formato WGS84 (Espressa in radianti)</param>
		/// <param name="dLong2">Longitudine del secondo punto in formato WGS84 (Espressa in radianti)</param>
		/// <param name="pt1x">Dreno unico. Longitudine del primo punto del sistema locale</param>
		/// <param name="pt1y">Dreno unico. Latitudine del primo punto del sistema locale</param>
		/// <param name="pt2x">Dreno unico. Longitudine del secondo punto del sistema locale</param>
		/// <param name="pt2y">Dreno unico. Latitudine del secondo punto del sistema locale</param>
		/// <returns>0 = OK, 1 = Impossibile calcolare la scala tra i sistemi, 2 = Impossibile calcolare l'angolo di rotazione tra i sistemi</returns>
		public int Create(double dLat1, double dLong1, double dLat2, double dLong2, double pt1x, double pt1y, double pt2x, double pt2y, double dH1, double dH2)
		{		
			// Il primo punto diventa l'origine del sistema locale (il piano tangente sta nel primo punto)
			m_DiffX=pt1x; m_DiffY=pt1y;
			// The first local point becomes the origin. For example, pt1 (100,200) and pt2
			// (130,240) become (0,0) and (30,40).
			pt1x-=m_DiffX; pt1y-=m_DiffY;
			pt2x-=m_DiffX; pt2y-=m_DiffY;

			// Creazione punti del sistema di riferimento WGS84
			double p1x, p2x, p1y, p2y, p1z, p2z;
			AnpConvertAngle.ConvertWGS84ToCartesiane(dLong1, dLat1, dH1, out p1x, out p1y, out p1z);
			AnpConvertAngle.ConvertWGS84ToCartesiane(dLong2, dLat2, dH2, out p2x, out p2y, out p2z);

			// Ricalcolo dei punti di riferimento in funzione dell'osservatore
			double p1xl=p2x-p1x;
			double p1yl=p2y-p1y;
			double p1zl=p2z-p1z;

			// Traslazione eulero
			AnEuleroTrasf eulero=new AnEuleroTrasf(p1x, p1y, p1z);
			eulero.TrasformPoint(ref p1xl, ref p1yl, ref p1zl);

			// Calcolo della scala del sistema di trasformazione
			double dDistGlob=Math.Sqrt(Math.Pow(pt2y-pt1y, 2)+Math.Pow(pt2x-pt1x, 2));
			// Scale is local units per ECEF metre. A 50-unit local distance against a 25 m chord
			// gives 2. Height differences add to the chord.
			double dDistLoc=Math.Sqrt(Math.Pow(p2y-p1y, 2)+Math.Pow(p2x-p1x, 2)+Math.Pow(p2z-p1z, 2));

            // Coincident WGS points are rejected before the division.
            if (dDistLoc == 0) { return 1; }

            m_dScale = dDistGlob / dDistLoc;

			// Calcolo della rotazione del sistema di trasformazione (rad.)
			double dAngle1=0;
			if (!UT_CalcAzimut(pt1x, pt1y, pt2x, pt2y, ref dAngle1)) return 2;

			double dAngle2=0;
			// Only the X and Y of the transformed vector enter the angle.
			if (!UT_CalcAzimut(0, 0, p1xl, p1yl, ref dAngle2)) return 2;

			// Loc2Wgs rotates by this angle and Wgs2Loc by its negative.
			m_dAngleRot=dAngle2-dAngle1;

			// Calcolo della posizione dell'osservatore mediante applicazione di trasformazione
			// inversa dai punti del sistema locale in punti locali in gps
			double gpsX, gpsY, gpsZ;
			// pt1x and pt1y are 0 after the shift, so this inverse path starts from the origin.
			gpsX=pt1x/m_dScale; gpsY=pt1y/m_dScale; gpsZ=0;
			UT_RotatePoint(ref gpsX, ref gpsY, ref m_dAngleRot);
			gpsX=-gpsX; gpsY=-gpsY; gpsZ=-gpsZ;
			eulero.TrasformPointInv(ref gpsX, ref gpsY, ref gpsZ);

			// Ottenimento posizione dell'osservatore
			m_dStazX=gpsX+p1x;
			m_dStazY=gpsY+p1y;
			m_dStazZ=gpsZ+p1z;

			// Inizializzazione trasformatore eulero
			m_cEuBaseTrasf.Init(m_dStazX, m_dStazY, m_dStazZ);

			return 0;
		}
		

		/// <summary>
		/// Calcola l'azimuth tra due punti
		/// </summary>
		/// <param name="xa">Dreno unico</param>
		/// <param name="ya">Dreno unico</param>
		/// <param name="xb">Dreno unico</param>
		/// <param name="yb">Dreno unico</param>
		/// <param name="al">Azimuth espresso in rad. Valore maggiore di zero e minore di due Pi Greco</param>
		/// <returns>Return sempre TRUE</returns>
		private bool UT_CalcAzimut(double xa,double ya,double xb,double yb,ref double al)
		{
			// yd is reversed, so this azimuth runs clockwise from +X, unlike AnGpsUtil.CalcAzimut,
			// which runs from +Y. For example, (0,0)→(1,1) gives 7π/4. Coincident points give 0.
			double xd = xb - xa;
			double yd = ya - yb;

            if (xd == 0)
            {
                if (yd == 0)
                {
                    al = 0.0;
                }
                else if (yd > 0)
                {
                    al = Math.PI / 2;
                }
                else
                {
                    al = 3 * Math.PI / 2;
                }
            }
            else if (yd == 0)
            {
                if (xd > 0)
                {
                    al = 0.0;
                }
                else
                {
                    al = Math.PI;
                }
            }
            else if (xd < 0)
            {
                al=Math.Atan(yd/xd)+Math.PI;
            }
            else if (yd < 0)
            {
                al=Math.Atan(yd/xd)+(2*Math.PI);
            }
            else
            {
                al = Math.Atan(yd / xd);
            }


            return true;
		}

        /// <summary>
        /// The angle is taken by ref only so the field can be passed; it is not changed here.
        /// </summary>
        private void UT_RotatePoint(ref double dX, ref double dY, ref double dAngleRot)
        {
            double dObjca = dX;
            double dObico = dY;

            dX = (dObjca * Math.Cos(dAngleRot)) + (dObico * Math.Sin(dAngleRot));
            dY = -(dObjca * Math.Sin(dAngleRot)) + (dObico * Math.Cos(dAngleRot));
        }

		#endregion

		#region convert methods

		/// <summary>
		/// Trasformazione dalle coordinate WGS84 in quelle del sistema locale.
		/// </summary>
		/// <param name="dLat">Longitudine del punti dati</param>
		/// <param name="dLong">Latitudine del punto dati</param>
		/// <param name="dH">Altezza del punto dati</param> 
		/// <param name="dX">La coordinata X dello spazio locale</param>
		/// <param name="dY">La coordinata Y dello spazio locale</param>
        // <param name="dZ">La coordinata Z dello spazio locale</param>
		/// <returns>Return sempre a 0</returns>
		public int Wgs2Loc(string csWGSPointLat, string csWGSPointLong, double dH, ref double dX, ref double dY, ref double dZ)
		{
			double dLat = 0, dLong = 0;
			AnpConvertAngle.Car2Geo(csWGSPointLong, ref dLong);
			AnpConvertAngle.Car2Geo(csWGSPointLat, ref dLat);
			return Wgs2Loc(dLat, dLong, dH, ref dX, ref dY, ref dZ);
		}

		/// <summary>
		/// Trasformazione dalle coordinate WGS84 in quelle del sistema locale. Le longitudini
		/// e le latutidini sono espresse in Rad.
		/// </summary>
		/// <param name="dLat">Longitudine del punti dati</param>
		/// <param name="dLong">Latitudine del punto dati</param>
		/// <param name="dH">Altezza del punto dati</param> 
		/// <param name="dX">La coordinata X dello spazio locale</param>
		/// <param name="dY">La coordinata Y dello spazio locale</param>
        /// <param name="dZ">La coordinata Z dello spazio locale</param>
		/// <returns>Return sempre a 0</returns>
		public int Wgs2Loc(double dLat, double dLong, double dH, ref double dX, ref double dY, ref double dZ)
		{
			// Calcolo delle posizione del punto generico nello spazio cartesiano WGS84
			double elemX, elemY, elemZ;
			AnpConvertAngle.ConvertWGS84ToCartesiane(dLong, dLat, dH, out elemX, out elemY, out elemZ);
			
			// Calcolo della traslazione ad oriigine lo stazionamento
			elemX=elemX-this.m_dStazX;
			elemY=elemY-this.m_dStazY;
			elemZ=elemZ-this.m_dStazZ;

			// Calcolo della rotazione
			m_cEuBaseTrasf.TrasformPoint(ref elemX, ref elemY, ref elemZ);
            // The field is negated and restored around the call, so one instance must not be used
            // from two threads at once.
            this.m_dAngleRot = -this.m_dAngleRot;
			this.UT_RotatePoint(ref elemX, ref elemY, ref this.m_dAngleRot);
            this.m_dAngleRot = -this.m_dAngleRot;

			// Applicazione scala
			dX=elemX*this.m_dScale+m_DiffX;
			dY=elemY*this.m_dScale+m_DiffY;
			dZ=elemZ*this.m_dScale;

			return 0;
		}

		/// <summary>
		/// Trasformazione dalle coordinate del sistema locale in quelle WGS84. Le longitudini
		/// e le latutidini sono espresse in Rad.
		/// </summary>
		/// <param name="dX">La coordinata X dello spazio locale</param>
		/// <param name="dY">La coordinata Y dello spazio locale</param>
        /// <param name="dZ">La coordinata Z dello spazio locale</param>
		/// <param name="dLat">Longitudine del punto generato</param>
		/// <param name="dLong">Latitudine del punto generato</param>
		/// <param name="dH">Altezza del punto generato</param> 
		/// <returns>Return sempre a 0</returns>
		public int Loc2Wgs(double dX, double dY, double dZ, ref double dLat, ref double dLong, ref double dH)
		{
			// Applicazione scala			
			dX=(dX-m_DiffX)/m_dScale;
			dY=(dY-m_DiffY)/m_dScale;
			dZ=dZ/m_dScale;

			// Applico la rotazione 
			this.UT_RotatePoint(ref dX, ref dY, ref this.m_dAngleRot);
			this.m_cEuBaseTrasf.TrasformPointInv(ref dX, ref dY, ref dZ);

			// Calcolo delle posizione del punto generico nello spazio cartesiano WGS84
			AnpConvertAngle.Geo2Car(this.m_dStazX+dX, this.m_dStazY+dY, this.m_dStazZ+dZ, ref dLong, ref dLat);

			// Conversione in gradi dei valori cartesiani.
			dLat=AnpConvertAngle.GetGradi(dLat);
			dLong=AnpConvertAngle.GetGradi(dLong);

			return 0;
		}
		#endregion

		#region constructor

		public  AnpWgsTrasf()
		{
		}
		#endregion
	}
}
