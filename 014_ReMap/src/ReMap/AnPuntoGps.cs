/*
 * Holds one named point with two sets of coordinates: latitude, longitude and altitude, and planar
 * Est, Nord and Quota values, plus the text fields Codice, SiglaProv and Descrizione. It has no
 * logic; fields start as empty strings and zeros, and each constructor fills only what it is
 * given.
 */
namespace ReMap
{
	/// <summary>
	///     PUNTO GPS
	/// </summary>
	public class AnPuntoGps
	{
		/// <summary>
		/// Strings start empty rather than null, so a getter returns null only if a setter stored
		/// it.
		/// </summary>
		private string m_csName = "";
		private string m_csSiglaProv = "";
		private string m_csDescrizione = "";
		private string m_csCodice = "";
		private double m_dLatitudine = 0.0;
		private double m_dLongitudine = 0.0;
		private double m_dAltitudine = 0.0;
		private double m_dNord = 0.0;
		private double m_dEst = 0.0;
		private double m_dQuota = 0.0;

		#region properties
		public string Nome
		{
			get
			{
				return m_csName;
			}
			set
			{
				m_csName = value;
			}
		}
		public string SiglaProv
		{
			get
			{
				return m_csSiglaProv;
			}
			set
			{
				m_csSiglaProv = value;
			}
		}
		public string Descrizione
		{
			get
			{
				return m_csDescrizione;
			}
			set
			{
				m_csDescrizione = value;
			}
		}
		public string Codice
		{
			get
			{
				return m_csCodice;
			}
			set
			{
				m_csCodice = value;
			}
		}
		public double Latitudine
		{
			get
			{
				return m_dLatitudine;
			}
			set
			{
				m_dLatitudine = value;
			}
		}
		public double Longitudine
		{
			get
			{
				return m_dLongitudine;
			}
			set
			{
				m_dLongitudine = value;
			}
		}
		public double Altitudine
		{
			get
			{
				return m_dAltitudine;
			}
			set
			{
				m_dAltitudine = value;
			}
		}
		public double Nord
		{
			get
			{
				return m_dNord;
			}
			set
			{
				m_dNord = value;
			}
		}
		public double Est
		{
			get
			{
				return m_dEst;
			}
			set
			{
				m_dEst = value;
			}
		}
		public double Quota
		{
			get
			{
				return m_dQuota;
			}
			set
			{
				m_dQuota = value;
			}
		}
		#endregion properties

		#region Constructors
		public AnPuntoGps()
		{
		}

		/// <summary>
		/// Sets only name, latitude and longitude; the planar values and altitude stay 0.
		/// </summary>
		public AnPuntoGps(string csName, double dLat, double dLong)
		{
			m_csName = csName;
			m_dLatitudine = dLat;
			m_dLongitudine = dLong;
		}

		/// <summary>
		/// dX fills Est, dY fills Nord and dZ fills Quota, so x is the east value and y the north
		/// value; SiglaProv and Descrizione stay empty.
		/// </summary>
		public AnPuntoGps(string csName, double dX, double dY, double dZ, double dLat, double dLong, double dAlt, string csCode)
		{
			m_csName = csName;
			m_dEst = dX;
			m_dNord = dY;
			m_dQuota = dZ;
			m_dLatitudine = dLat;
			m_dLongitudine = dLong;
			m_dAltitudine = dAlt;
			m_csCodice = csCode;
		}
		#endregion Constructors
	}
}
