/*
 * Holds one feature line as plain data: a start and an end reference point, each stored as X, Y
 * and Z values that begin at zero and are read or set through pass-through properties, plus a
 * name, a code and a point list.
 */
using System.Collections;

namespace Virtual 
{
	/// <summary>
	/// Summary description for RensavikFeatureLine.
	/// </summary>
	internal class RensavikFeatureLine
	{
		//Coordinate di riferimento nel visualizzatore.
		private double m_nPuntoStartRifX = 0;
		private double m_nPuntoStartRifY = 0;
		private double m_nPuntoStartRifZ = 0;
		
		/// <summary>
		/// The end triple mirrors the start triple, and nothing ties the two together.
		/// </summary>
		private double m_nPuntoEndRifX = 0;
		private double m_nPuntoEndRifY = 0;
		private double m_nPuntoEndRifZ = 0;
		
		//Property
		public double PuntoStartRifX
		{
			get { return m_nPuntoStartRifX; }
			set { m_nPuntoStartRifX = value; }
		}
		
		public double PuntoStartRifY
		{
			get { return m_nPuntoStartRifY; }
			set { m_nPuntoStartRifY = value; }
		}
		
		public double PuntoStartRifZ
		{
			get { return m_nPuntoStartRifZ; }
			set { m_nPuntoStartRifZ = value; }
		}
		
		public double PuntoEndRifX
		{
			get { return m_nPuntoEndRifX; }
			set { m_nPuntoEndRifX = value; }
		}
		
		public double PuntoEndRifY
		{
			get { return m_nPuntoEndRifY; }
			set { m_nPuntoEndRifY = value; }
		}
		
		public double PuntoEndRifZ
		{
			get { return m_nPuntoEndRifZ; }
			set { m_nPuntoEndRifZ = value; }
		}
		
		
		//Variabili pubbliche.
		public string Name;
		public string Code;
		/// <summary>
		/// Name, Code and Points stay null until assigned, and the ArrayList holds untyped
		/// elements.
		/// </summary>
		public ArrayList Points;
	}
}
